/*
 * Declares enums for local data keys, file operation results and location monitoring stages.
 */
using System.Runtime.CompilerServices;

namespace MobileTAv4.Models
{
    /// <summary>
    /// Values run from zero in declared order, so inserting a member renumbers the ones after it.
    /// </summary>
    public enum AppLocalDataType
    {
        AppLang,
        SettingData,
        EmployeePictureList,
        TeamMemberList,
        CalendarDatas,
        HolidayDatas,
        AttendanceDatas,
        ProfileData,
        DeviceData,
        FcmList,
        CacheFaceData,
        CacheClockingData,
        SeenAnnounceMentId,
        CacheMonitorLoctionUpdate,
        LastBrightness,
        CacheAuthenData,
        CacheEmployeePicture,
        LogPictureCache,
        RenderMode,
        CheckVersionUpdate
    }

    public enum FileResultType
    {
        /// <summary>
        /// Explicit numbers make an unassigned result read as Unspecify, with Cancel below it at
        /// -1.
        /// </summary>
        Cancel = -1,
        Unspecify = 0,
        Success = 1,
        Fail = 2
    }

    public enum LocationMonotoringState
    {
        Initial,
        EnteringEvent,
        RequestGeo,
        RequestGeoComplete,
        MovingPin,
        Error
    }
}
