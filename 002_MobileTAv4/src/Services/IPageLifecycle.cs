/*
 * Declares OnSleep and OnResume hooks for an implementer to handle.
 */
namespace MobileTAv4.Services
{
    public interface IPageLifecycle
    {
        void OnSleep();

        void OnResume();
    }
}
