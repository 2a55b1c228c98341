/*
 * Keeps setting names as string constants, one per configurable option, covering notifications,
 * approvals, overtime, clocking methods, images, languages, time zones and server addresses. The
 * string value, not the constant name, is the key, and values are worded with spaces, hyphens and
 * mixed case, so referring to the constant avoids spelling drift. Because each is const, its value
 * is copied into every assembly compiled against it, so a changed value reaches that assembly only
 * after it is rebuilt.
 */
namespace CloudTAAPIv4.Constant
{
    public static class SettingsKeys
    {
        /// <summary>
        /// EmailNotification and PushNotification are general keys, separate from the per-flow
        /// notification keys that follow.
        /// </summary>
        public const string EmailNotification = "Email Notification";
        public const string PushNotification = "Push Notification";
        public const string AllowOvertime = "Allow Overtime";
        public const string EnableMobileApp = "Enable Mobile App";
        public const string RequireGPSPicture = "Require GPS Picture";
        public const string RequireBLEPicture = "Require BLE Picture";
        public const string AllowProfilePictureChanging = "Allow Profile Picture Changing";
        public const string EnableMobileFaceVerification = "Enable Mobile Face Verification";
        public const string DefaultTimeZone = "Default Time Zone";
        public const string WorkingHours = "Working Hours";
        public const string OTRateList = "OT Rate List";
        public const string DefaultLanguage = "Default Language";
        public const string PrimaryLanguage = "Primary Language";
        public const string SecondaryLanguage = "Secondary Language";
        public const string DefaultLatitude = "Default Latitude";
        public const string DefaultLongitude = "Default Longitude";
        public const string LeaveRequiredApproval = "Leave Required Approval";
        public const string LeaveMobileNotification = "Leave Mobile Notification";
        /// <summary>
        /// The E-mail keys for leave, OT, time entry, on-site and move shift spell it with a
        /// hyphen, while EmailNotification holds Email without one.
        /// </summary>
        public const string LeaveEmailNotification = "Leave E-mail Notification";
        public const string OTRequiredApproval = "OT Required Approval";
        public const string OTMobileNotification = "OT Mobile Notification";
        public const string OTEmailNotification = "OT E-mail Notification";
        public const string TimeEntryRequiredApproval = "Time Entry Required Approval";
        public const string TimeEntryMobileNotification = "Time Entry Mobile Notification";
        public const string TimeEntryEmailNotification = "Time Entry E-mail Notification";
        /// <summary>
        /// The on-site keys write On-Site with a hyphen, unlike the OnSite in the constant names.
        /// </summary>
        public const string UseProjectForOnSite = "Use Project for On-Site";
        public const string UseProjectForOT = "Use Project for OT";
        public const string UseProjectForClocking = "Use Project for Clocking";
        public const string OnSiteRequiredApproval = "On-Site Required Approval";
        public const string OnSiteMobileNotification = "On-Site Mobile Notification";
        public const string OnSiteEmailNotification = "On-Site E-mail Notification";
        public const string OTInterval = "OT Interval";
        public const string FixedShiftPadding = "Fixed Shift Padding";
        /// <summary>
        /// ShiftPaddingMinutes and DefaultShiftPaddingMinutes are two separate keys next to
        /// FixedShiftPadding.
        /// </summary>
        public const string ShiftPaddingMinutes = "Shift Padding Minutes";
        public const string DefaultShiftPaddingMinutes = "Default Shift Padding Minutes";
        public const string SmtpServer = "Smtp Server";
        /// <summary>
        /// RequireWiFiPicture holds WiFi without a hyphen, while UseWiFi holds Wi-Fi, so the
        /// spelling differs between related keys.
        /// </summary>
        public const string RequireWiFiPicture = "Require WiFi Picture";
        public const string MinimumOTMinutes = "Minimum OT Minutes";
        public const string AdvanceOTRequest = "Advance OT Request";
        public const string OTNoticePeriod = "OT Notice Period";
        public const string OTRequireApproveRemark = "OT Require Approve Remark";
        public const string OTStep = "OT Step";
        /// <summary>
        /// WebAppUrl and MobileBaseURL hold values worded unlike their names: Web App Base Url and
        /// Mobile API Base Url.
        /// </summary>
        public const string WebAppUrl = "Web App Base Url";
        public const string DirectActionFromMail = "Direct Action From Mail";
        public const string MaxWeeklyOTHours = "Max Weekly OT Hours";
        public const string MaxMonthlyOTHours = "Max Monthly OT Hours";
        public const string MaxAttachmentSize = "Max Attachment Size";
        public const string ApprovedByAnyOrganizations = "Approved by Any Organizations";
        /// <summary>
        /// The value reads Late and Early although the constant name says LateEarly.
        /// </summary>
        public const string CompensateOTForLateEarly = "Compensate OT for Late and Early";
        public const string OnlyPresetLocation = "Only Preset Location";
        public const string UseGPS = "Use GPS";
        public const string UseBLE = "Use BLE";
        public const string UseWiFi = "Use Wi-Fi";
        public const string FaceVerificationMode = "Face Verification Mode";
        public const string ProfileLength = "Profile Length";
        public const string AllowSelfTimeEntry = "Allow Self Time Entry";
        public const string FaceVerificationThreshold = "Face Verification Threshold";
        public const string UseQRCode = "Use QR Code";
        public const string LastLogDataProcessedId = "Last LogData Processed Id";
        public const string MobileBaseURL = "Mobile API Base Url";
        /// <summary>
        /// FssServer holds the value Finger Scan Server.
        /// </summary>
        public const string FssServer = "Finger Scan Server";
        public const string ClockingMobileNotification = "Clocking Mobile Notification";
        /// <summary>
        /// This value has two spaces between Processed and LogData, so only the constant reproduces
        /// it exactly; it is a separate key from LastLogDataProcessedId.
        /// </summary>
        public const string LastNotifyProcessedLogDataId = "Last Notify Processed  LogData Id";
        public const string ReportTotalAsTimespan = "Report Total as Timespan";
        public const string EnableAttendanceNotification = "Enable Attendance Notification";
        public const string AttendanceNotification = "Attendance Notification";
        public const string AdminFirstLogin = "Admin First Login";
        public const string MoveShiftRequiredApproval = "Move Shift Required Approval";
        public const string MoveShiftMobileNotification = "Move Shift Mobile Notification";
        public const string MoveShiftEmailNotification = "Move Shift E-mail Notification";
        /// <summary>
        /// The value is plural, Move Shift Settings, although the constant name is singular.
        /// </summary>
        public const string MoveShiftSetting = "Move Shift Settings";
        public const string MoveShiftNoticePeriod = "Move Shift Notice Period";
        public const string OTAutoSetDate = "OT Auto Set Date";
        /// <summary>
        /// Clocking images and verify images each have a quality key and a size key, four keys in
        /// all.
        /// </summary>
        public const string ClockingImageQuality = "Clocking Image Quality";
        public const string ClockingImageSize = "Clocking Image Size";
        public const string VerifyImageQuality = "Verify Image Quality";
        public const string VerifyImageSize = "Verify Image Size";
        public const string InputClockingTemperature = "Input Clocking Temperature";
        public const string ShowClockingTemperature = "Show Clocking Temperature";
        public const string OverworkAfterWorkTimeOnly = "Overwork After Work Time Only";
        public const string DefaultOTStartAfterWork = "Default OT Start After Work";
        public const string AppHomePage = "App Home Page";
    }
}
