// Stand-in for FFImageLoading.Transformations.CircleTransformation (package
// Xamarin.FFImageLoading.Transformations, not served here): it names the transformation only.
using FFImageLoading.Work;

namespace FFImageLoading.Transformations
{
    public class CircleTransformation : ITransformation
    {
        public string Key => "CircleTransformation";
    }
}
