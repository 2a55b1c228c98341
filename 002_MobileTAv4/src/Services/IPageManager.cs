/*
 * Declares a loading flag that can be both read and set.
 */
namespace MobileTAv4.Services
{
    public interface IPageManager
    {
        bool IsPageLoading();

        void SetPageLoading(bool flag);
    }
}
