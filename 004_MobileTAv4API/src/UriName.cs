/*
 * Lists the URI path segment for each API resource as a compile-time constant, named to match the
 * codes in UriAttr. Most segments are the member name in lowercase. Some are camelCase and a few
 * differ from the name, so the strings must be kept exactly as written. ShiftDailyWork has no
 * UriAttr counterpart. Like the other constant holders, the class is sealed and has a private
 * constructor.
 */
namespace MobileTAv4.API
{
    internal sealed class UriName
    {
        internal const string Login                     = "login";

        internal const string Profiles                  = "profiles";

        internal const string Employees                 = "employees";

        internal const string Organizations             = "organizations";

        internal const string Teamprofiles              = "teamprofiles";

        internal const string Teammembers               = "teammembers";

        internal const string Holidays                  = "holidays";

        internal const string Projects                  = "projects";

        internal const string Clockings                 = "clockings";

        internal const string Mobileclockings           = "mobileclockings";

        internal const string Servertimes               = "servertimes";

        internal const string Ibeaconreaders            = "ibeaconreaders";

        internal const string Leaves                    = "leaves";

        internal const string Leavetypes                = "leavetypes";

        internal const string Onsites                   = "onsites";

        internal const string Overtimes                 = "overtimes";

        internal const string Entries                   = "entries";

        internal const string Entrytypes                = "entrytypes";

        internal const string Calendars                 = "calendars";

        internal const string Approvers                 = "approvers";

        /// <summary>
        /// leaveSummaries is camelCase, as are shiftTimes, employeePictures, deviceLogs,
        /// favoriteAreas and azureFaceKeys, while the rest are all lowercase. Keep the case as
        /// written.
        /// </summary>
        internal const string LeaveSummaries            = "leaveSummaries";

        internal const string Approvals                 = "approvals";

        internal const string Extensionkeys             = "extensionkeys";

        internal const string NotifyTokens              = "notifytokens";
        
        /// <summary>
        /// The member name is singular but the segment is plural.
        /// </summary>
        internal const string Announcement              = "announcements";

        internal const string ShiftTime                 = "shiftTimes";

        internal const string EmployeePictures          = "employeePictures";

        /// <summary>
        /// The segment wifireaders has a suffix that the member name Wifi lacks.
        /// </summary>
        internal const string Wifi                      = "wifireaders";

        internal const string DeviceLogs                = "deviceLogs";

        internal const string FavoriteAreas             = "favoriteAreas";

        internal const string Geocoders                 = "geocoders";

        internal const string EULA                      = "eula";

        internal const string AzureFaceKeys             = "azureFaceKeys";

        /// <summary>
        /// This is the only member here with no same-named code in UriAttr.
        /// </summary>
        internal const string ShiftDailyWork            = "shiftdailywork";

        private UriName()
        {
        }
    }
}
