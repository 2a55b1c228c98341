/*
 * Enums for the app version alert level and the device platform, each numbered from 0.
 */
namespace CloudTAAPIv4.Models
{
    public enum AppVersionAlertType
    {
        UpToDate,
        NewVersion,
        ForceUpdate
    }

    public enum DevicePlatform
    {
        Android,
        IOS
    }
}
