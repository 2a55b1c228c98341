using MobileTAv4.API;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class TimeEntryPage : ContentPage
    {
        /// <summary>
        /// The routes and text formats this page builds its requests with. The base is the mobile
        /// API's (SharedConstants.BASE_API_URL); the routes follow the mobile API's names.
        /// </summary>
        static class Constants
        {
            public static string API_URL => SharedConstants.BASE_API_URL;
            public const string API_CHECKNOTI = "servertimes";
            public const string API_ENTRYTYPE_V2 = "entrytypes";
            public const string API_CHECKSTATUS = "entries/status";
            public const string API_TIMEENTRY_PROCESS = "entries";
            public const string API_GET_TIMEROUND = "entries/timerounds";

            public const string formatFullDateTimeShort = "yyyy-MM-dd HH:mm";
            public const string formatDateType = "yyyy-MM-dd";
            public const string formatFullDateType = "dd MMMM yyyy";
            public const string formatTimeType = "HH:mm";
        }
    }
}
