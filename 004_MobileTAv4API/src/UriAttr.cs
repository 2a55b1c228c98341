/*
 * Gives each API resource a three-letter uppercase code as a compile-time constant. Every member
 * here has a same-named member in UriName, so a caller can take a resource's code from this class
 * and its path segment from UriName with one identifier. UriName's ShiftDailyWork is the only
 * resource with no code here. All 33 codes differ from each other. The class is sealed and has a
 * private constructor, so it is used only through its constants.
 */
namespace MobileTAv4.API
{
    internal sealed class UriAttr
    {
        internal const string Login                     = "LGN";

        internal const string Profiles                  = "PFL";

        internal const string Employees                 = "EMP";

        internal const string Organizations             = "ORG";

        internal const string Teamprofiles              = "TPF";

        internal const string Teammembers               = "TMB";

        internal const string Holidays                  = "HLD";

        internal const string Projects                  = "PRJ";

        internal const string Clockings                 = "CLK";

        internal const string Mobileclockings           = "MBC";

        internal const string Servertimes               = "SVT";

        internal const string Ibeaconreaders            = "IBC";

        internal const string Leaves                    = "LVE";

        internal const string Leavetypes                = "LVT";

        internal const string Onsites                   = "OST";

        internal const string Overtimes                 = "OVT";

        internal const string Entries                   = "ENT";

        /// <summary>
        /// ETP and ENT, like LVT and LVE, share their first letters, so codes must be compared
        /// whole.
        /// </summary>
        internal const string Entrytypes                = "ETP";

        internal const string Calendars                 = "CAL";

        internal const string Approvers                 = "APR";

        internal const string LeaveSummaries            = "LVS";

        internal const string Approvals                 = "APL";

        internal const string Extensionkeys             = "EXK";

        internal const string NotifyTokens              = "NTK";

        internal const string Announcement              = "ANO";

        internal const string ShiftTime                 = "SFT";

        internal const string EmployeePictures          = "EPC";

        internal const string Wifi                      = "WIF";

        internal const string DeviceLogs                = "DVL";

        internal const string FavoriteAreas             = "FVA";

        /// <summary>
        /// GIS is not built from the letters of Geocoders, so codes can't be derived from member
        /// names and must be read from this list.
        /// </summary>
        internal const string Geocoders                 = "GIS";

        internal const string EULA                      = "EUL";

        internal const string AzureFaceKeys             = "AZK";

        private UriAttr()
        {
        }
    }
}
