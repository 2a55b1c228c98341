/*
 * Declares app-level actions: closing, version and build strings, rating, and opening location
 * settings.
 */
namespace MobileTAv4.Services
{
    public interface IApplication
    {
        void closeApplication();
        string disableBackUp();

        string GetVersion();
        string GetBuild();

        void RateApp();
        void OpenLocationSetting();
    }
}
