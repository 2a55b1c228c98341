using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class TimeEntryPage : ContentPage
    {
        /// <summary>
        /// The signed-in user's values as this page sends them, read from the profile.
        /// </summary>
        static class Settings
        {
            public static string UserID => App.ProfileData?.companyCode;
            public static string UserCardID => App.ProfileData?.employeeId;
            public static string PositionID => App.ProfileData?.empPositionLineID;
            /// <summary>
            /// True when the user has no approver, so a time entry cannot be sent.
            /// </summary>
            public static bool HaveNoApprover { get; set; }
        }
    }
}
