// Stand-in for FFImageLoading.Work.ITransformation (package Xamarin.FFImageLoading, not served here).
namespace FFImageLoading.Work
{
    public interface ITransformation
    {
        string Key { get; }
    }
}
