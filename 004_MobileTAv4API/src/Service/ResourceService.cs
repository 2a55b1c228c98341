/*
 * Gives typed, localized access to message strings stored in an embedded resource set. One
 * ResourceManager is built in the constructor for the LocaleResource base name in this class's own
 * assembly. Every public property is a one-line getter that hands a fixed key to GetResource.
 * GetResource looks the key up for the culture held in _cultureInfo, which starts as en-US and is
 * replaced by SetLocale. The culture is read on each property access, so SetLocale must run before
 * the messages it should affect are read.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
namespace MobileTAv4.API.Service
{
    public class ResourceService
    { 
        /// <summary>
        /// Base name of the resources, not a file path: ResourceManager appends .resources to form
        /// the manifest resource name for the neutral culture and looks in satellite assemblies for
        /// culture-specific ones, so this must match the embedded resource's namespace-qualified
        /// name exactly or lookups fail.
        /// </summary>
        private const String ResourceId = "MobileTAv4.API.Resources.LocaleResource";
        /// <summary>
        /// Assigned only in the constructor and afterwards only read, so every getter and every
        /// locale goes through the same manager and its per-culture cache.
        /// </summary>
        private ResourceManager _resourceManager;

        /// <summary>
        /// Every property from here down follows one pattern: the key string is spelled the same as
        /// the property name, so a new message needs both a getter here and a resource entry with
        /// that exact key; a key found in no culture on the fallback chain makes the getter return
        /// null rather than throw.
        /// </summary>
        public String AddApproverFail
        {
            get { return GetResource("AddApproverFail"); }
        }
        public String AddApproverSuccess
        {
            get { return GetResource("AddApproverSuccess"); }
        }
        public String AddClockingFail
        {
            get { return GetResource("AddClockingFail"); }
        }
        public String AddClockingSuccess
        {
            get { return GetResource("AddClockingSuccess"); }
        }
        public String AddEmployeeFail
        {
            get { return GetResource("AddEmployeeFail"); }
        }
        public String AddEmployeeSuccess
        {
            get { return GetResource("AddEmployeeSuccess"); }
        }
        public String AddHolidayFail
        {
            get { return GetResource("AddHolidayFail"); }
        }
        public String AddHolidaySuccess
        {
            get { return GetResource("AddHolidaySuccess"); }
        }
        public String AddLeaveFail
        {
            get { return GetResource("AddLeaveFail"); }
        }
        public String AddLeaveSuccess
        {
            get { return GetResource("AddLeaveSuccess"); }
        }
        public String AddOnsiteFail
        {
            get { return GetResource("AddOnsiteFail"); }
        }
        public String AddOnsiteSuccess
        {
            get { return GetResource("AddOnsiteSuccess"); }
        }
        public String AddOrganizationFail
        {
            get { return GetResource("AddOrganizationFail"); }
        }
        public String AddOrganizationSuccess
        {
            get { return GetResource("AddOrganizationSuccess"); }
        }
        public String AddOvertimeFail
        {
            get { return GetResource("AddOvertimeFail"); }
        }
        public String AddOvertimeSuccess
        {
            get { return GetResource("AddOvertimeSuccess"); }
        }
        public String AddProjectFail
        {
            get { return GetResource("AddProjectFail"); }
        }
        public String AddProjectSuccess
        {
            get { return GetResource("AddProjectSuccess"); }
        }
        public String AddTimeEntryFail
        {
            get { return GetResource("AddTimeEntryFail"); }
        }
        public String AddTimeEntrySuccess
        {
            get { return GetResource("AddTimeEntrySuccess"); }
        }
        public String AddTimeEntryTypeFail
        {
            get { return GetResource("AddTimeEntryTypeFail"); }
        }
        public String AddTimeEntryTypeSuccess
        {
            get { return GetResource("AddTimeEntryTypeSuccess"); }
        }
        /// <summary>
        /// Delete keys cover most of the Add entities, without Clocking and with NotifyToken added,
        /// and each still comes as a Fail and Success pair.
        /// </summary>
        public String DeleteApproverFail
        {
            get { return GetResource("DeleteApproverFail"); }
        }
        public String DeleteApproverSuccess
        {
            get { return GetResource("DeleteApproverSuccess"); }
        }
        public String DeleteEmployeeFail
        {
            get { return GetResource("DeleteEmployeeFail"); }
        }
        public String DeleteEmployeeSuccess
        {
            get { return GetResource("DeleteEmployeeSuccess"); }
        }
        public String DeleteHolidayFail
        {
            get { return GetResource("DeleteHolidayFail"); }
        }
        public String DeleteHolidaySuccess
        {
            get { return GetResource("DeleteHolidaySuccess"); }
        }
        public String DeleteLeaveFail
        {
            get { return GetResource("DeleteLeaveFail"); }
        }
        public String DeleteLeaveSuccess
        {
            get { return GetResource("DeleteLeaveSuccess"); }
        }
        public String DeleteNotifyTokenFail
        {
            get { return GetResource("DeleteNotifyTokenFail"); }
        }
        public String DeleteNotifyTokenSuccess
        {
            get { return GetResource("DeleteNotifyTokenSuccess"); }
        }
        public String DeleteOnsiteFail
        {
            get { return GetResource("DeleteOnsiteFail"); }
        }
        public String DeleteOnsiteSuccess
        {
            get { return GetResource("DeleteOnsiteSuccess"); }
        }
        public String DeleteOrganizationFail
        {
            get { return GetResource("DeleteOrganizationFail"); }
        }
        public String DeleteOrganizationSuccess
        {
            get { return GetResource("DeleteOrganizationSuccess"); }
        }
        public String DeleteOvertimeFail
        {
            get { return GetResource("DeleteOvertimeFail"); }
        }
        public String DeleteOvertimeSuccess
        {
            get { return GetResource("DeleteOvertimeSuccess"); }
        }
        public String DeleteProjectFail
        {
            get { return GetResource("DeleteProjectFail"); }
        }
        public String DeleteProjectSuccess
        {
            get { return GetResource("DeleteProjectSuccess"); }
        }
        public String DeleteTimeEntryFail
        {
            get { return GetResource("DeleteTimeEntryFail"); }
        }
        public String DeleteTimeEntrySuccess
        {
            get { return GetResource("DeleteTimeEntrySuccess"); }
        }
        public String DeleteTimeEntryTypeFail
        {
            get { return GetResource("DeleteTimeEntryTypeFail"); }
        }
        public String DeleteTimeEntryTypeSuccess
        {
            get { return GetResource("DeleteTimeEntryTypeSuccess"); }
        }
        /// <summary>
        /// The Get keys form the largest group; like all the others each is a lookup with no
        /// arguments, so a message holds no per-request values unless the caller formats the
        /// returned string.
        /// </summary>
        public String GetBeaconFail
        {
            get { return GetResource("GetBeaconFail"); }
        }
        public String GetBeaconSuccess
        {
            get { return GetResource("GetBeaconSuccess"); }
        }
        /// <summary>
        /// This key is the literal string GetAnnoncementFail while its Success partner uses
        /// GetAnnouncementSuccess; each getter only finds text if the resource file has an entry
        /// spelled exactly as its own key.
        /// </summary>
        public String GetAnnoncementFail
        {
            get { return GetResource("GetAnnoncementFail"); }
        }
        public String GetAnnouncementSuccess
        {
            get { return GetResource("GetAnnouncementSuccess"); }
        }
        public String GetApprovalFail
        {
            get { return GetResource("GetApprovalFail"); }
        }
        /// <summary>
        /// Getters are matched to resources by key, not by position, so the order of properties in
        /// this class has no effect on what is returned.
        /// </summary>
        public String GetShiftTimeSuccess
        {
                get { return GetResource("GetShiftTimeSuccess"); }
        }
        public String GetShiftTimeFail
        {
            get { return GetResource("GetShiftTimeFail"); }
        }
        public String GetApprovalSuccess
        {
            get { return GetResource("GetApprovalSuccess"); }
        }
        public String GetApproverFail
        {
            get { return GetResource("GetApproverFail"); }
        }
        public String GetApproverSuccess
        {
            get { return GetResource("GetApproverSuccess"); }
        }
        public String GetCalendarFail
        {
            get { return GetResource("GetCalendarFail"); }
        }
        public String GetCalendarSuccess
        {
            get { return GetResource("GetCalendarSuccess"); }
        }
        public String GetClockingFail
        {
            get { return GetResource("GetClockingFail"); }
        }
        public String GetClockingSuccess
        {
            get { return GetResource("GetClockingSuccess"); }
        }
        public String GetEmployeeFail
        {
            get { return GetResource("GetEmployeeFail"); }
        }
        public String GetEmployeeSuccess
        {
            get { return GetResource("GetEmployeeSuccess"); }
        }
        public String GetExtensionKeyFail
        {
            get { return GetResource("GetExtensionKeyFail"); }
        }
        public String GetExtensionKeySuccess
        {
            get { return GetResource("GetExtensionKeySuccess"); }
        }
        public String GetHolidayFail
        {
            get { return GetResource("GetHolidayFail"); }
        }
        public String GetHolidaySuccess
        {
            get { return GetResource("GetHolidaySuccess"); }
        }
        public String GetLeaveFail
        {
            get { return GetResource("GetLeaveFail"); }
        }
        public String GetLeaveStatisticFail
        {
            get { return GetResource("GetLeaveStatisticFail"); }
        }
        public String GetLeaveStatisticSuccess
        {
            get { return GetResource("GetLeaveStatisticSuccess"); }
        }
        public String GetLeaveSuccess
        {
            get { return GetResource("GetLeaveSuccess"); }
        }
        public String GetLeaveTypeFail
        {
            get { return GetResource("GetLeaveTypeFail"); }
        }
        public String GetLeaveTypeSuccess
        {
            get { return GetResource("GetLeaveTypeSuccess"); }
        }
        public String GetMobileClockingFail
        {
            get { return GetResource("GetMobileClockingFail"); }
        }
        public String GetMobileClockingSuccess
        {
            get { return GetResource("GetMobileClockingSuccess"); }
        }
        public String GetOnsiteFail
        {
            get { return GetResource("GetOnsiteFail"); }
        }
        public String GetOnsiteSuccess
        {
            get { return GetResource("GetOnsiteSuccess"); }
        }
        public String GetOrganizationFail
        {
            get { return GetResource("GetOrganizationFail"); }
        }
        public String GetOrganizationSuccess
        {
            get { return GetResource("GetOrganizationSuccess"); }
        }
        public String GetOvertimeFail
        {
            get { return GetResource("GetOvertimeFail"); }
        }
        public String GetOvertimeSuccess
        {
            get { return GetResource("GetOvertimeSuccess"); }
        }
        /// <summary>
        /// This key ends in Failed, unlike the Fail suffix of its neighbours, so the resource entry
        /// must carry the Failed spelling for the lookup to succeed.
        /// </summary>
        public String GetProfileFailed
        {
            get { return GetResource("GetProfileFailed"); }
        }
        public String GetProfileSuccess
        {
            get { return GetResource("GetProfileSuccess"); }
        }
        public String GetProjectFail
        {
            get { return GetResource("GetProjectFail"); }
        }
        public String GetProjectSuccess
        {
            get { return GetResource("GetProjectSuccess"); }
        }
        public String GetServerTimeFail
        {
            get { return GetResource("GetServerTimeFail"); }
        }
        public String GetServerTimeSuccess
        {
            get { return GetResource("GetServerTimeSuccess"); }
        }
        public String GetTeamMemberFail
        {
            get { return GetResource("GetTeamMemberFail"); }
        }
        public String GetTeamMemberSuccess
        {
            get { return GetResource("GetTeamMemberSuccess"); }
        }
        public String GetTeamProfileFail
        {
            get { return GetResource("GetTeamProfileFail"); }
        }
        public String GetTeamProfileSuccess
        {
            get { return GetResource("GetTeamProfileSuccess"); }
        }
        public String GetTimeEntryFail
        {
            get { return GetResource("GetTimeEntryFail"); }
        }
        public String GetTimeEntrySuccess
        {
            get { return GetResource("GetTimeEntrySuccess"); }
        }
        public String GetTimeEntryTypeFail
        {
            get { return GetResource("GetTimeEntryTypeFail"); }
        }
        public String GetTimeEntryTypeSuccess
        {
            get { return GetResource("GetTimeEntryTypeSuccess"); }
        }
        public String LoginFail
        {
            get { return GetResource("LoginFail"); }
        }
        public String LoginSuccess
        {
            get { return GetResource("LoginSuccess"); }
        }
        public String LogoutFail
        {
            get { return GetResource("LogoutFail"); }
        }
        public String LogoutSuccess
        {
            get { return GetResource("LogoutSuccess"); }
        }
        /// <summary>
        /// NeedReAuthen and RequestFail have no paired counterpart in this class.
        /// </summary>
        public String NeedReAuthen
        {
            get { return GetResource("NeedReAuthen"); }
        }
        public String RequestFail
        {
            get { return GetResource("RequestFail"); }
        }
        /// <summary>
        /// Update keys cover eight entities: Approval, Employee, Holiday, NotifyToken,
        /// Organization, Profile, Project and TimeEntryType, each as a Fail and Success pair.
        /// </summary>
        public String UpdateApprovalFail
        {
            get { return GetResource("UpdateApprovalFail"); }
        }
        public String UpdateApprovalSuccess
        {
            get { return GetResource("UpdateApprovalSuccess"); }
        }
        public String UpdateEmployeeFail
        {
            get { return GetResource("UpdateEmployeeFail"); }
        }
        public String UpdateEmployeeSuccess
        {
            get { return GetResource("UpdateEmployeeSuccess"); }
        }
        public String UpdateHolidayFail
        {
            get { return GetResource("UpdateHolidayFail"); }
        }
        public String UpdateHolidaySuccess
        {
            get { return GetResource("UpdateHolidaySuccess"); }
        }
        public String UpdateNotifyTokenFail
        {
            get { return GetResource("UpdateNotifyTokenFail"); }
        }
        public String UpdateNotifyTokenSuccess
        {
            get { return GetResource("UpdateNotifyTokenSuccess"); }
        }
        public String UpdateOrganizationFail
        {
            get { return GetResource("UpdateOrganizationFail"); }
        }
        public String UpdateOrganizationSuccess
        {
            get { return GetResource("UpdateOrganizationSuccess"); }
        }
        public String UpdateProfileFail
        {
            get { return GetResource("UpdateProfileFail"); }
        }
        public String UpdateProfileSuccess
        {
            get { return GetResource("UpdateProfileSuccess"); }
        }
        public String UpdateProjectFail
        {
            get { return GetResource("UpdateProjectFail"); }
        }
        public String UpdateProjectSuccess
        {
            get { return GetResource("UpdateProjectSuccess"); }
        }
        public String UpdateTimeEntryTypeFail
        {
            get { return GetResource("UpdateTimeEntryTypeFail"); }
        }
        public String UpdateTimeEntryTypeSuccess
        {
            get { return GetResource("UpdateTimeEntryTypeSuccess"); }
        }
        /// <summary>
        /// Another unpaired key; most of the following pairs list Success before Fail, which
        /// affects only readability.
        /// </summary>
        public String UserNameOrPasswordInvalid
        {
            get { return GetResource("UserNameOrPasswordInvalid"); }
        }
        public String GetEmployeePictureSuccess
        {
            get { return GetResource("GetEmployeePictureSuccess"); }
        }
        public String GetEmployeePictureFail
        {
            get { return GetResource("GetEmployeePictureFail"); }
        }
        public String GetWifiSuccess
        {
            get { return GetResource("GetWifiSuccess"); }
        }
        public String GetWifiFail
        {
            get { return GetResource("GetWifiFail"); }
        }
        public String GetFavoriteAreasSuccess
        {
            get { return GetResource("GetFavoriteAreasSuccess"); }
        }
        public String GetFavoriteAreasFail
        {
            get { return GetResource("GetFavoriteAreasFail"); }
        }
        public String GetGeocodersSuccess
        {
            get { return GetResource("GetGeocodersSuccess"); }
        }
        public String GetGeocodersFail
        {
            get { return GetResource("GetGeocodersFail"); }
        }
        public String ChangePasswordSuccess
        {
            get { return GetResource("ChangePasswordSuccess"); }
        }
        public String ChangePasswordFail
        {
            get { return GetResource("ChangePasswordFail"); }
        }
        public String GetEULASuccess
        {
            get { return GetResource("GetEULASuccess"); }
        }
        public String GetEULAFail
        {
            get { return GetResource("GetEULAFail"); }
        }
        public String AcceptEULASuccess
        {
            get { return GetResource("AcceptEULASuccess"); }
        }
        public String AcceptEULAFail
        {
            get { return GetResource("AcceptEULAFail"); }
        }
        public String GetAzureFaceKeyFail
        {
            get { return GetResource("GetAzureFaceKeyFail"); }
        }
        public String GetAzureFaceKeySuccess
        {
            get { return GetResource("GetAzureFaceKeySuccess"); }
        }
        /// <summary>
        /// Starts as en-US, so lookups made before any SetLocale call resolve against en-US,
        /// falling back to en and then the neutral resources when an en-US entry is absent.
        /// </summary>
        private CultureInfo _cultureInfo = new CultureInfo("en-US");
        /// <summary>
        /// Only records where to look; ResourceManager does not open the resources until the first
        /// GetString, so a wrong base name or an unembedded resource surfaces as an exception on
        /// the first property read, not here. The assembly is the one that defines ResourceService,
        /// so the neutral resources must be embedded in it and satellite assemblies must be found
        /// relative to it.
        /// </summary>
        public ResourceService()
        {
            _resourceManager = new ResourceManager(
                ResourceId, typeof(ResourceService).GetTypeInfo().Assembly);
        }

        /// <summary>
        /// Replaces the culture for every later property read on this instance; for example
        /// SetLocale("fr-FR") makes lookups try fr-FR, then fr, then the neutral resources. The
        /// CultureInfo is constructed before the assignment, so a null name (ArgumentNullException)
        /// or any name the constructor rejects throws and leaves the previous culture in place. The
        /// field is written without synchronization, so callers sharing one instance read under
        /// whichever locale was set last.
        /// </summary>
        public void SetLocale(String lc)
        {
            _cultureInfo = new CultureInfo(lc);
        }

        /// <summary>
        /// Passes the culture explicitly, so the thread's CurrentUICulture plays no part in which
        /// strings come back. ResourceManager walks the culture's parent chain down to the neutral
        /// resources and returns the first match, or null if no culture has the key; it throws
        /// MissingManifestResourceException only when no usable resource set can be found at all.
        /// </summary>
        private String GetResource(String name)
        {
            return _resourceManager.GetString(name, _cultureInfo);
        }
    }
}
