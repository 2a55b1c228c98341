/*
 * Translates between menu item types and the strings stored as the app's home page choice.
 * AppHomePage parses a stored string into a HomepageItem, which pairs a menu type with localized
 * display text. ToHomePageString turns that item's menu type back into the stored string. Only
 * three strings are recognized, and the leader flag decides which dashboard a stored "Dashboard"
 * opens.
 */
using System;

namespace MobileTAv4.Models
{
    public class HomepageItem
    {
        public MenuItemType Key { get; set; }
        public string HomePageText { get; set; }

        /// <summary>
        /// Returns the stored form of Key, or null when the menu type cannot be a home page.
        /// Dashboard and TeamDashboard both return the same "Dashboard" string, so the team variant
        /// is lost when the value is saved. It is chosen again when the value is parsed with
        /// isLeader set to true.
        /// </summary>
        public string ToHomePageString()
        {
            switch (Key)
            {
                case MenuItemType.Calendar:
                    return AppHomePage.Calendar;
                case MenuItemType.Dashboard: return AppHomePage.Dashboard;
                case MenuItemType.TeamDashboard: return AppHomePage.Dashboard;
                case MenuItemType.ClockingGPS: return AppHomePage.GPSClocking;
                case MenuItemType.ClockingBLE:
                case MenuItemType.ClockingWifi:
                case MenuItemType.Clocking:
                case MenuItemType.MyQRCode:
                case MenuItemType.TakeLeave:
                case MenuItemType.Onsite:
                case MenuItemType.Project:
                case MenuItemType.LeaveType:
                case MenuItemType.TimeEntry:
                case MenuItemType.Overtime:
                case MenuItemType.Approval:
                case MenuItemType.Members:
                case MenuItemType.RequestHistory:
                case MenuItemType.ClockingHistory:
                case MenuItemType.Announcement:
                case MenuItemType.OrganizationHoliday:
                case MenuItemType.FiscalYear:
                case MenuItemType.LeaveQuotaTemplate:
                case MenuItemType.Notification:
                case MenuItemType.PresetLocation:
                case MenuItemType.Settings:
                case MenuItemType.Profile:
                case MenuItemType.ChangePassword:
                case MenuItemType.Login:
                case MenuItemType.Test:
                case MenuItemType.TestSwipeList:
                case MenuItemType.TestChart:
                case MenuItemType.TestAPIv4:
                case MenuItemType.LocalNoti:
                case MenuItemType.MasterData:
                case MenuItemType.AdminApproval:
                case MenuItemType.AdminTakeLeave:
                case MenuItemType.AdminOverTime:
                case MenuItemType.AdminOnsite:
                case MenuItemType.AdminTimeEntry:
                case MenuItemType.AdminMoveShift:
                case MenuItemType.Employee:
                case MenuItemType.CheckWiFi:
                case MenuItemType.RoleMember:
                case MenuItemType.SystemSetting:
                case MenuItemType.AssignSetting:
                case MenuItemType.General:
                case MenuItemType.Request:
                case MenuItemType.RequestForMember:
                case MenuItemType.RequestForEmployee:
                case MenuItemType.Manager:
                case MenuItemType.ManagerTakeLeave:
                case MenuItemType.ManagerOverTime:
                case MenuItemType.ManagerOnsite:
                case MenuItemType.ManagerTimeEntry:
                case MenuItemType.ManagerMoveShift:
                case MenuItemType.HRStaff:
                case MenuItemType.HRStaffApproval:
                case MenuItemType.HRStaffTakeLeave:
                case MenuItemType.HRStaffOverTime:
                case MenuItemType.HRStaffOnsite:
                case MenuItemType.HRStaffTimeEntry:
                case MenuItemType.HRStaffMoveShift:
                case MenuItemType.EmployeeInOut:
                case MenuItemType.Administrator:
                case MenuItemType.Other:
                case MenuItemType.History:
                case MenuItemType.Register:
                case MenuItemType.GuestSetting:
                case MenuItemType.HRTimeAttendance:
                case MenuItemType.HRAddTimeAttendance:
                case MenuItemType.HRHistoryTimeAttendance:
                case MenuItemType.Approver:
                case MenuItemType.TimezoneAndLocation:
                case MenuItemType.HRLeave:
                case MenuItemType.MoveShift:
                case MenuItemType.Logout:
                    // The listed types and any unlisted value all give null, so callers must treat
                    // null as "no home page".
                    return null;
                default:
                    return null;
            }
        }
    }

    /// <summary>
    /// Holds the fixed strings that name each possible home page, plus the parser that turns one of
    /// them back into a HomepageItem.
    /// </summary>
    public static class AppHomePage
    {
        /// <summary>
        /// These values are what ToHomePageString produces and what ToHomePageItem matches against,
        /// so changing one changes which stored choices are recognized.
        /// </summary>
        public const string Calendar = "Calendar";
        public const string GPSClocking = "GPS Clocking";
        public const string Dashboard = "Dashboard";

        public static HomepageItem ToHomePageItem(string value, bool isLeader)
        {
            // A null or empty value means no home page is set, so the result is null instead of an
            // item.
            if (string.IsNullOrEmpty(value))
            {
                return null;
            }

            // The value is trimmed before matching, so " Calendar " is accepted. A value of only
            // spaces trims to empty and falls through to null. Matching is case-sensitive, so
            // "calendar" also gives null.
            switch (value.Trim())
            {
                case Calendar:
                    // HomePageText comes from the localized resources, while Key is the
                    // language-independent part that ToHomePageString reads.
                    return new HomepageItem() { Key = Models.MenuItemType.Calendar, HomePageText = Resources.AppResource.Calendar };
                case GPSClocking:
                    return new HomepageItem() { Key = Models.MenuItemType.ClockingGPS, HomePageText = Resources.AppResource.ClockingGPS };
                case Dashboard:
                    // The same stored "Dashboard" opens the personal dashboard for non-leaders and
                    // the team dashboard for leaders.
                    if (!isLeader)
                    {
                        return new HomepageItem() { Key = Models.MenuItemType.Dashboard, HomePageText = Resources.AppResource.Dashboard };
                    }
                    else
                    {
                        return new HomepageItem() { Key = Models.MenuItemType.TeamDashboard, HomePageText = Resources.AppResource.Dashboard };
                    }
                default:
                    return null;
            }
        }
    }
}
