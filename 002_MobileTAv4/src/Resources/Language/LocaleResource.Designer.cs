namespace MobileTAv4.Resources.Language {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    // Generated from LocaleResource.resx, in the shape ResGen writes.
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class LocaleResource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal LocaleResource() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("MobileTAv4.Resources.Language.LocaleResource", typeof(LocaleResource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string Accept {
            get {
                return ResourceManager.GetString("Accept", resourceCulture);
            }
        }
        public static string AfternoonShift {
            get {
                return ResourceManager.GetString("AfternoonShift", resourceCulture);
            }
        }
        public static string ApprovedRequestText {
            get {
                return ResourceManager.GetString("ApprovedRequestText", resourceCulture);
            }
        }
        public static string Approver1 {
            get {
                return ResourceManager.GetString("Approver1", resourceCulture);
            }
        }
        public static string Approver2 {
            get {
                return ResourceManager.GetString("Approver2", resourceCulture);
            }
        }
        public static string AzureDetectSuccess {
            get {
                return ResourceManager.GetString("AzureDetectSuccess", resourceCulture);
            }
        }
        public static string AzureFaceDetect400BadArgument {
            get {
                return ResourceManager.GetString("AzureFaceDetect400BadArgument", resourceCulture);
            }
        }
        public static string AzureFaceDetect400Default {
            get {
                return ResourceManager.GetString("AzureFaceDetect400Default", resourceCulture);
            }
        }
        public static string AzureFaceDetect400InvalidImageClocking {
            get {
                return ResourceManager.GetString("AzureFaceDetect400InvalidImageClocking", resourceCulture);
            }
        }
        public static string AzureFaceDetect400InvalidImageProfile {
            get {
                return ResourceManager.GetString("AzureFaceDetect400InvalidImageProfile", resourceCulture);
            }
        }
        public static string AzureFaceDetect400InvalidImageSizeClocking {
            get {
                return ResourceManager.GetString("AzureFaceDetect400InvalidImageSizeClocking", resourceCulture);
            }
        }
        public static string AzureFaceDetect400InvalidImageSizeProfile {
            get {
                return ResourceManager.GetString("AzureFaceDetect400InvalidImageSizeProfile", resourceCulture);
            }
        }
        public static string AzureFaceDetect400InvalidURLClocking {
            get {
                return ResourceManager.GetString("AzureFaceDetect400InvalidURLClocking", resourceCulture);
            }
        }
        public static string AzureFaceDetect400InvalidURLProfile {
            get {
                return ResourceManager.GetString("AzureFaceDetect400InvalidURLProfile", resourceCulture);
            }
        }
        public static string AzureFaceDetect401 {
            get {
                return ResourceManager.GetString("AzureFaceDetect401", resourceCulture);
            }
        }
        public static string AzureFaceDetect403 {
            get {
                return ResourceManager.GetString("AzureFaceDetect403", resourceCulture);
            }
        }
        public static string AzureFaceDetect404 {
            get {
                return ResourceManager.GetString("AzureFaceDetect404", resourceCulture);
            }
        }
        public static string AzureFaceDetect408 {
            get {
                return ResourceManager.GetString("AzureFaceDetect408", resourceCulture);
            }
        }
        public static string AzureFaceDetect415 {
            get {
                return ResourceManager.GetString("AzureFaceDetect415", resourceCulture);
            }
        }
        public static string AzureFaceDetect429 {
            get {
                return ResourceManager.GetString("AzureFaceDetect429", resourceCulture);
            }
        }
        public static string AzureFaceDetectException {
            get {
                return ResourceManager.GetString("AzureFaceDetectException", resourceCulture);
            }
        }
        public static string AzureFaceDetectHttpRequestException {
            get {
                return ResourceManager.GetString("AzureFaceDetectHttpRequestException", resourceCulture);
            }
        }
        public static string AzureFaceDetectNoFaceClocking {
            get {
                return ResourceManager.GetString("AzureFaceDetectNoFaceClocking", resourceCulture);
            }
        }
        public static string AzureFaceDetectNoFaceProfile {
            get {
                return ResourceManager.GetString("AzureFaceDetectNoFaceProfile", resourceCulture);
            }
        }
        public static string AzureFaceDetectUnknownCode {
            get {
                return ResourceManager.GetString("AzureFaceDetectUnknownCode", resourceCulture);
            }
        }
        public static string AzureFaceVerify400 {
            get {
                return ResourceManager.GetString("AzureFaceVerify400", resourceCulture);
            }
        }
        public static string AzureFaceVerify401 {
            get {
                return ResourceManager.GetString("AzureFaceVerify401", resourceCulture);
            }
        }
        public static string AzureFaceVerify403 {
            get {
                return ResourceManager.GetString("AzureFaceVerify403", resourceCulture);
            }
        }
        public static string AzureFaceVerify404Default {
            get {
                return ResourceManager.GetString("AzureFaceVerify404Default", resourceCulture);
            }
        }
        public static string AzureFaceVerify404FaceNotFound {
            get {
                return ResourceManager.GetString("AzureFaceVerify404FaceNotFound", resourceCulture);
            }
        }
        public static string AzureFaceVerify404LargePersonGroupNotFound {
            get {
                return ResourceManager.GetString("AzureFaceVerify404LargePersonGroupNotFound", resourceCulture);
            }
        }
        public static string AzureFaceVerify404PersonGroupNotFound {
            get {
                return ResourceManager.GetString("AzureFaceVerify404PersonGroupNotFound", resourceCulture);
            }
        }
        public static string AzureFaceVerify404PersonNotFound {
            get {
                return ResourceManager.GetString("AzureFaceVerify404PersonNotFound", resourceCulture);
            }
        }
        public static string AzureFaceVerify415 {
            get {
                return ResourceManager.GetString("AzureFaceVerify415", resourceCulture);
            }
        }
        public static string AzureFaceVerify429 {
            get {
                return ResourceManager.GetString("AzureFaceVerify429", resourceCulture);
            }
        }
        public static string AzureFaceVerifyException {
            get {
                return ResourceManager.GetString("AzureFaceVerifyException", resourceCulture);
            }
        }
        public static string AzureFaceVerifyHttpRequestException {
            get {
                return ResourceManager.GetString("AzureFaceVerifyHttpRequestException", resourceCulture);
            }
        }
        public static string AzureFaceVerifyNoResult {
            get {
                return ResourceManager.GetString("AzureFaceVerifyNoResult", resourceCulture);
            }
        }
        public static string AzureFaceVerifyNotIdentical {
            get {
                return ResourceManager.GetString("AzureFaceVerifyNotIdentical", resourceCulture);
            }
        }
        public static string AzureFaceVerifyUnknownCode {
            get {
                return ResourceManager.GetString("AzureFaceVerifyUnknownCode", resourceCulture);
            }
        }
        public static string AzureVerifySuccess {
            get {
                return ResourceManager.GetString("AzureVerifySuccess", resourceCulture);
            }
        }
        public static string BSSID {
            get {
                return ResourceManager.GetString("BSSID", resourceCulture);
            }
        }
        public static string BeaconNotFound {
            get {
                return ResourceManager.GetString("BeaconNotFound", resourceCulture);
            }
        }
        public static string BtnAuto {
            get {
                return ResourceManager.GetString("BtnAuto", resourceCulture);
            }
        }
        public static string BtnCancel {
            get {
                return ResourceManager.GetString("BtnCancel", resourceCulture);
            }
        }
        public static string BtnOk {
            get {
                return ResourceManager.GetString("BtnOk", resourceCulture);
            }
        }
        public static string BtnSetTime {
            get {
                return ResourceManager.GetString("BtnSetTime", resourceCulture);
            }
        }
        public static string Calendar_DateMenuLabel {
            get {
                return ResourceManager.GetString("Calendar_DateMenuLabel", resourceCulture);
            }
        }
        public static string Cancel {
            get {
                return ResourceManager.GetString("Cancel", resourceCulture);
            }
        }
        public static string CheckNetworkAndGPS {
            get {
                return ResourceManager.GetString("CheckNetworkAndGPS", resourceCulture);
            }
        }
        public static string CheckWifi {
            get {
                return ResourceManager.GetString("CheckWifi", resourceCulture);
            }
        }
        public static string ClcokingByQrCode {
            get {
                return ResourceManager.GetString("ClcokingByQrCode", resourceCulture);
            }
        }
        public static string ClockingByFaceVerify {
            get {
                return ResourceManager.GetString("ClockingByFaceVerify", resourceCulture);
            }
        }
        public static string ConfirmCloseApps {
            get {
                return ResourceManager.GetString("ConfirmCloseApps", resourceCulture);
            }
        }
        public static string CurrentConnectionNotMacth {
            get {
                return ResourceManager.GetString("CurrentConnectionNotMacth", resourceCulture);
            }
        }
        public static string Detail {
            get {
                return ResourceManager.GetString("Detail", resourceCulture);
            }
        }
        public static string EULATitle {
            get {
                return ResourceManager.GetString("EULATitle", resourceCulture);
            }
        }
        public static string Error {
            get {
                return ResourceManager.GetString("Error", resourceCulture);
            }
        }
        public static string FindingWifi {
            get {
                return ResourceManager.GetString("FindingWifi", resourceCulture);
            }
        }
        public static string GetAddressInfo {
            get {
                return ResourceManager.GetString("GetAddressInfo", resourceCulture);
            }
        }
        public static string GetAddressInfoFail {
            get {
                return ResourceManager.GetString("GetAddressInfoFail", resourceCulture);
            }
        }
        public static string GetBeaconDataFail {
            get {
                return ResourceManager.GetString("GetBeaconDataFail", resourceCulture);
            }
        }
        public static string GetGeocodersFail {
            get {
                return ResourceManager.GetString("GetGeocodersFail", resourceCulture);
            }
        }
        public static string GetLocationTimezone {
            get {
                return ResourceManager.GetString("GetLocationTimezone", resourceCulture);
            }
        }
        public static string GetLocationTimezoneFail {
            get {
                return ResourceManager.GetString("GetLocationTimezoneFail", resourceCulture);
            }
        }
        public static string GetPositionFail {
            get {
                return ResourceManager.GetString("GetPositionFail", resourceCulture);
            }
        }
        public static string GetPresetAreas {
            get {
                return ResourceManager.GetString("GetPresetAreas", resourceCulture);
            }
        }
        public static string GetPresetAreasFail {
            get {
                return ResourceManager.GetString("GetPresetAreasFail", resourceCulture);
            }
        }
        public static string GetServerTime {
            get {
                return ResourceManager.GetString("GetServerTime", resourceCulture);
            }
        }
        public static string GetServerTimeFail {
            get {
                return ResourceManager.GetString("GetServerTimeFail", resourceCulture);
            }
        }
        public static string GettingGeocoders {
            get {
                return ResourceManager.GetString("GettingGeocoders", resourceCulture);
            }
        }
        public static string GoToSettings {
            get {
                return ResourceManager.GetString("GoToSettings", resourceCulture);
            }
        }
        public static string LeaveDay {
            get {
                return ResourceManager.GetString("LeaveDay", resourceCulture);
            }
        }
        public static string LeaveHour {
            get {
                return ResourceManager.GetString("LeaveHour", resourceCulture);
            }
        }
        public static string Loading {
            get {
                return ResourceManager.GetString("Loading", resourceCulture);
            }
        }
        public static string LoadingInitData {
            get {
                return ResourceManager.GetString("LoadingInitData", resourceCulture);
            }
        }
        public static string LoadingInitDataFail {
            get {
                return ResourceManager.GetString("LoadingInitDataFail", resourceCulture);
            }
        }
        public static string LocationError {
            get {
                return ResourceManager.GetString("LocationError", resourceCulture);
            }
        }
        public static string LocationFindingOff {
            get {
                return ResourceManager.GetString("LocationFindingOff", resourceCulture);
            }
        }
        public static string MessageConfrimTimeEntryIn {
            get {
                return ResourceManager.GetString("MessageConfrimTimeEntryIn", resourceCulture);
            }
        }
        public static string MessageConfrimTimeEntryOut {
            get {
                return ResourceManager.GetString("MessageConfrimTimeEntryOut", resourceCulture);
            }
        }
        public static string MorningShift {
            get {
                return ResourceManager.GetString("MorningShift", resourceCulture);
            }
        }
        public static string MsgDateToday {
            get {
                return ResourceManager.GetString("MsgDateToday", resourceCulture);
            }
        }
        public static string MsgDisTimeRound {
            get {
                return ResourceManager.GetString("MsgDisTimeRound", resourceCulture);
            }
        }
        public static string MsgFail {
            get {
                return ResourceManager.GetString("MsgFail", resourceCulture);
            }
        }
        public static string MsgText {
            get {
                return ResourceManager.GetString("MsgText", resourceCulture);
            }
        }
        public static string MsgWorifyServerNoApget {
            get {
                return ResourceManager.GetString("MsgWorifyServerNoApget", resourceCulture);
            }
        }
        public static string NetworkOrGPSUnavailable {
            get {
                return ResourceManager.GetString("NetworkOrGPSUnavailable", resourceCulture);
            }
        }
        public static string NightShift {
            get {
                return ResourceManager.GetString("NightShift", resourceCulture);
            }
        }
        public static string No {
            get {
                return ResourceManager.GetString("No", resourceCulture);
            }
        }
        public static string NoWifiConnection {
            get {
                return ResourceManager.GetString("NoWifiConnection", resourceCulture);
            }
        }
        public static string NotHaveManager {
            get {
                return ResourceManager.GetString("NotHaveManager", resourceCulture);
            }
        }
        public static string Notification {
            get {
                return ResourceManager.GetString("Notification", resourceCulture);
            }
        }
        public static string OK {
            get {
                return ResourceManager.GetString("OK", resourceCulture);
            }
        }
        public static string OnBeaconFinding {
            get {
                return ResourceManager.GetString("OnBeaconFinding", resourceCulture);
            }
        }
        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        public static string PermissionDenied {
            get {
                return ResourceManager.GetString("PermissionDenied", resourceCulture);
            }
        }
        public static string ProjectOnSitePage {
            get {
                return ResourceManager.GetString("ProjectOnSitePage", resourceCulture);
            }
        }
        public static string QrCodeExpire {
            get {
                return ResourceManager.GetString("QrCodeExpire", resourceCulture);
            }
        }
        public static string QrCodeWillExpire {
            get {
                return ResourceManager.GetString("QrCodeWillExpire", resourceCulture);
            }
        }
        public static string RemainRequestQuotaText {
            get {
                return ResourceManager.GetString("RemainRequestQuotaText", resourceCulture);
            }
        }
        public static string RequestHistoryPageStatusEnd {
            get {
                return ResourceManager.GetString("RequestHistoryPageStatusEnd", resourceCulture);
            }
        }
        public static string RequestHistoryPageStatusStart {
            get {
                return ResourceManager.GetString("RequestHistoryPageStatusStart", resourceCulture);
            }
        }
        public static string RequestHistoryStatusApprove {
            get {
                return ResourceManager.GetString("RequestHistoryStatusApprove", resourceCulture);
            }
        }
        public static string RequestHistoryStatusCancel {
            get {
                return ResourceManager.GetString("RequestHistoryStatusCancel", resourceCulture);
            }
        }
        public static string RequestHistoryStatusPending {
            get {
                return ResourceManager.GetString("RequestHistoryStatusPending", resourceCulture);
            }
        }
        public static string RequestHistoryStatusReject {
            get {
                return ResourceManager.GetString("RequestHistoryStatusReject", resourceCulture);
            }
        }
        public static string SSID {
            get {
                return ResourceManager.GetString("SSID", resourceCulture);
            }
        }
        public static string ServerTimeError {
            get {
                return ResourceManager.GetString("ServerTimeError", resourceCulture);
            }
        }
        public static string StartFindingLocation {
            get {
                return ResourceManager.GetString("StartFindingLocation", resourceCulture);
            }
        }
        public static string StartFindingLocationFail {
            get {
                return ResourceManager.GetString("StartFindingLocationFail", resourceCulture);
            }
        }
        public static string Success {
            get {
                return ResourceManager.GetString("Success", resourceCulture);
            }
        }
        public static string TapToRetry {
            get {
                return ResourceManager.GetString("TapToRetry", resourceCulture);
            }
        }
        public static string TapToScan {
            get {
                return ResourceManager.GetString("TapToScan", resourceCulture);
            }
        }
        public static string WaitRequestText {
            get {
                return ResourceManager.GetString("WaitRequestText", resourceCulture);
            }
        }
        public static string WaitingBLETimeout {
            get {
                return ResourceManager.GetString("WaitingBLETimeout", resourceCulture);
            }
        }
        public static string WaitingForEnteredPresetAreas {
            get {
                return ResourceManager.GetString("WaitingForEnteredPresetAreas", resourceCulture);
            }
        }
        public static string WaitingLocation {
            get {
                return ResourceManager.GetString("WaitingLocation", resourceCulture);
            }
        }
        public static string WaitingPresetTimeout {
            get {
                return ResourceManager.GetString("WaitingPresetTimeout", resourceCulture);
            }
        }
        public static string Warning {
            get {
                return ResourceManager.GetString("Warning", resourceCulture);
            }
        }
        public static string WifiNotFound {
            get {
                return ResourceManager.GetString("WifiNotFound", resourceCulture);
            }
        }
        public static string WordOk {
            get {
                return ResourceManager.GetString("WordOk", resourceCulture);
            }
        }
        public static string WorkingTime {
            get {
                return ResourceManager.GetString("WorkingTime", resourceCulture);
            }
        }
        public static string Yes {
            get {
                return ResourceManager.GetString("Yes", resourceCulture);
            }
        }
        public static string btnLogout {
            get {
                return ResourceManager.GetString("btnLogout", resourceCulture);
            }
        }
        public static string btnSubmit {
            get {
                return ResourceManager.GetString("btnSubmit", resourceCulture);
            }
        }
        public static string calendarDotInOut {
            get {
                return ResourceManager.GetString("calendarDotInOut", resourceCulture);
            }
        }
        public static string calendarDotIncomplete {
            get {
                return ResourceManager.GetString("calendarDotIncomplete", resourceCulture);
            }
        }
        public static string calendarDotLateEarly {
            get {
                return ResourceManager.GetString("calendarDotLateEarly", resourceCulture);
            }
        }
        public static string calendarDotLeave {
            get {
                return ResourceManager.GetString("calendarDotLeave", resourceCulture);
            }
        }
        public static string calendarDotOnsite {
            get {
                return ResourceManager.GetString("calendarDotOnsite", resourceCulture);
            }
        }
        public static string changePassword {
            get {
                return ResourceManager.GetString("changePassword", resourceCulture);
            }
        }
        public static string confirmPassword {
            get {
                return ResourceManager.GetString("confirmPassword", resourceCulture);
            }
        }
        public static string filterEmployee {
            get {
                return ResourceManager.GetString("filterEmployee", resourceCulture);
            }
        }
        public static string helpTextAfterLogin {
            get {
                return ResourceManager.GetString("helpTextAfterLogin", resourceCulture);
            }
        }
        public static string helpTextLanguage {
            get {
                return ResourceManager.GetString("helpTextLanguage", resourceCulture);
            }
        }
        public static string hours {
            get {
                return ResourceManager.GetString("hours", resourceCulture);
            }
        }
        public static string lbDescribeOnSitePage {
            get {
                return ResourceManager.GetString("lbDescribeOnSitePage", resourceCulture);
            }
        }
        public static string lbDescribeOvertimePage {
            get {
                return ResourceManager.GetString("lbDescribeOvertimePage", resourceCulture);
            }
        }
        public static string lbEndDateOnSitePage {
            get {
                return ResourceManager.GetString("lbEndDateOnSitePage", resourceCulture);
            }
        }
        public static string lbEndDateOvertimePage {
            get {
                return ResourceManager.GetString("lbEndDateOvertimePage", resourceCulture);
            }
        }
        public static string lbIncludeHolidaysOnSitePage {
            get {
                return ResourceManager.GetString("lbIncludeHolidaysOnSitePage", resourceCulture);
            }
        }
        public static string lbPictureLeavePage {
            get {
                return ResourceManager.GetString("lbPictureLeavePage", resourceCulture);
            }
        }
        public static string lbPlaceOnSitePage {
            get {
                return ResourceManager.GetString("lbPlaceOnSitePage", resourceCulture);
            }
        }
        public static string lbProjectOvertimePage {
            get {
                return ResourceManager.GetString("lbProjectOvertimePage", resourceCulture);
            }
        }
        public static string lbSendToOnSitePage {
            get {
                return ResourceManager.GetString("lbSendToOnSitePage", resourceCulture);
            }
        }
        public static string lbSendToOvertimePage {
            get {
                return ResourceManager.GetString("lbSendToOvertimePage", resourceCulture);
            }
        }
        public static string lbStartDateOnSitePage {
            get {
                return ResourceManager.GetString("lbStartDateOnSitePage", resourceCulture);
            }
        }
        public static string lbStartDateOvertimePage {
            get {
                return ResourceManager.GetString("lbStartDateOvertimePage", resourceCulture);
            }
        }
        public static string lblAddress {
            get {
                return ResourceManager.GetString("lblAddress", resourceCulture);
            }
        }
        public static string lblBLEClockIn {
            get {
                return ResourceManager.GetString("lblBLEClockIn", resourceCulture);
            }
        }
        public static string lblBLEClockOut {
            get {
                return ResourceManager.GetString("lblBLEClockOut", resourceCulture);
            }
        }
        public static string lblBLEName {
            get {
                return ResourceManager.GetString("lblBLEName", resourceCulture);
            }
        }
        public static string lblClockingBy {
            get {
                return ResourceManager.GetString("lblClockingBy", resourceCulture);
            }
        }
        public static string lblClockingData {
            get {
                return ResourceManager.GetString("lblClockingData", resourceCulture);
            }
        }
        public static string lblClose {
            get {
                return ResourceManager.GetString("lblClose", resourceCulture);
            }
        }
        public static string lblDateTime {
            get {
                return ResourceManager.GetString("lblDateTime", resourceCulture);
            }
        }
        public static string lblDeviceName {
            get {
                return ResourceManager.GetString("lblDeviceName", resourceCulture);
            }
        }
        public static string lblRemark {
            get {
                return ResourceManager.GetString("lblRemark", resourceCulture);
            }
        }
        public static string lblSelectedDate {
            get {
                return ResourceManager.GetString("lblSelectedDate", resourceCulture);
            }
        }
        public static string lblShowPassword {
            get {
                return ResourceManager.GetString("lblShowPassword", resourceCulture);
            }
        }
        public static string lblTodayDate {
            get {
                return ResourceManager.GetString("lblTodayDate", resourceCulture);
            }
        }
        public static string lblYouAreHere {
            get {
                return ResourceManager.GetString("lblYouAreHere", resourceCulture);
            }
        }
        public static string menuAnnouncement {
            get {
                return ResourceManager.GetString("menuAnnouncement", resourceCulture);
            }
        }
        public static string menuApproval {
            get {
                return ResourceManager.GetString("menuApproval", resourceCulture);
            }
        }
        public static string menuApprovalAOT {
            get {
                return ResourceManager.GetString("menuApprovalAOT", resourceCulture);
            }
        }
        public static string menuBLEClocking {
            get {
                return ResourceManager.GetString("menuBLEClocking", resourceCulture);
            }
        }
        public static string menuCalendar {
            get {
                return ResourceManager.GetString("menuCalendar", resourceCulture);
            }
        }
        public static string menuClockings {
            get {
                return ResourceManager.GetString("menuClockings", resourceCulture);
            }
        }
        public static string menuEtc {
            get {
                return ResourceManager.GetString("menuEtc", resourceCulture);
            }
        }
        public static string menuGPSClocking {
            get {
                return ResourceManager.GetString("menuGPSClocking", resourceCulture);
            }
        }
        public static string menuGeneral {
            get {
                return ResourceManager.GetString("menuGeneral", resourceCulture);
            }
        }
        public static string menuHistory {
            get {
                return ResourceManager.GetString("menuHistory", resourceCulture);
            }
        }
        public static string menuMembers {
            get {
                return ResourceManager.GetString("menuMembers", resourceCulture);
            }
        }
        public static string menuMyQRCode {
            get {
                return ResourceManager.GetString("menuMyQRCode", resourceCulture);
            }
        }
        public static string menuMyTeam {
            get {
                return ResourceManager.GetString("menuMyTeam", resourceCulture);
            }
        }
        public static string menuNotification {
            get {
                return ResourceManager.GetString("menuNotification", resourceCulture);
            }
        }
        public static string menuOnsite {
            get {
                return ResourceManager.GetString("menuOnsite", resourceCulture);
            }
        }
        public static string menuOvertime {
            get {
                return ResourceManager.GetString("menuOvertime", resourceCulture);
            }
        }
        public static string menuRequestForms {
            get {
                return ResourceManager.GetString("menuRequestForms", resourceCulture);
            }
        }
        public static string menuRequests {
            get {
                return ResourceManager.GetString("menuRequests", resourceCulture);
            }
        }
        public static string menuRequestsAOT {
            get {
                return ResourceManager.GetString("menuRequestsAOT", resourceCulture);
            }
        }
        public static string menuSetting {
            get {
                return ResourceManager.GetString("menuSetting", resourceCulture);
            }
        }
        public static string menuTakeLeave {
            get {
                return ResourceManager.GetString("menuTakeLeave", resourceCulture);
            }
        }
        public static string menuTakeLeaveAOT {
            get {
                return ResourceManager.GetString("menuTakeLeaveAOT", resourceCulture);
            }
        }
        public static string menuTimeEntry {
            get {
                return ResourceManager.GetString("menuTimeEntry", resourceCulture);
            }
        }
        public static string menuWifiClocking {
            get {
                return ResourceManager.GetString("menuWifiClocking", resourceCulture);
            }
        }
        public static string minutes {
            get {
                return ResourceManager.GetString("minutes", resourceCulture);
            }
        }
        public static string msgCheckInternetConnection {
            get {
                return ResourceManager.GetString("msgCheckInternetConnection", resourceCulture);
            }
        }
        public static string msgClearAllException {
            get {
                return ResourceManager.GetString("msgClearAllException", resourceCulture);
            }
        }
        public static string msgClockingLocationNotfound {
            get {
                return ResourceManager.GetString("msgClockingLocationNotfound", resourceCulture);
            }
        }
        public static string msgClose {
            get {
                return ResourceManager.GetString("msgClose", resourceCulture);
            }
        }
        public static string msgExceptionNotfound {
            get {
                return ResourceManager.GetString("msgExceptionNotfound", resourceCulture);
            }
        }
        public static string msgGetDataFail {
            get {
                return ResourceManager.GetString("msgGetDataFail", resourceCulture);
            }
        }
        public static string msgGetServerTimeFail {
            get {
                return ResourceManager.GetString("msgGetServerTimeFail", resourceCulture);
            }
        }
        public static string msgLangChange {
            get {
                return ResourceManager.GetString("msgLangChange", resourceCulture);
            }
        }
        public static string msgLocationPermissionRequire {
            get {
                return ResourceManager.GetString("msgLocationPermissionRequire", resourceCulture);
            }
        }
        public static string msgLogoutConfirm {
            get {
                return ResourceManager.GetString("msgLogoutConfirm", resourceCulture);
            }
        }
        public static string msgMockUpLoactionDetected {
            get {
                return ResourceManager.GetString("msgMockUpLoactionDetected", resourceCulture);
            }
        }
        public static string msgNoAnnouncement {
            get {
                return ResourceManager.GetString("msgNoAnnouncement", resourceCulture);
            }
        }
        public static string msgOverQuotaDepartment {
            get {
                return ResourceManager.GetString("msgOverQuotaDepartment", resourceCulture);
            }
        }
        public static string msgPleaseEnterDetail {
            get {
                return ResourceManager.GetString("msgPleaseEnterDetail", resourceCulture);
            }
        }
        public static string msgPleaseSelectEntryType {
            get {
                return ResourceManager.GetString("msgPleaseSelectEntryType", resourceCulture);
            }
        }
        public static string msgPleaseTurnOnBluetooth {
            get {
                return ResourceManager.GetString("msgPleaseTurnOnBluetooth", resourceCulture);
            }
        }
        public static string msgPleaseTurnOnGPS {
            get {
                return ResourceManager.GetString("msgPleaseTurnOnGPS", resourceCulture);
            }
        }
        public static string msgSeeDetail {
            get {
                return ResourceManager.GetString("msgSeeDetail", resourceCulture);
            }
        }
        public static string msgTryAgain {
            get {
                return ResourceManager.GetString("msgTryAgain", resourceCulture);
            }
        }
        public static string newPassword {
            get {
                return ResourceManager.GetString("newPassword", resourceCulture);
            }
        }
        public static string oldPassword {
            get {
                return ResourceManager.GetString("oldPassword", resourceCulture);
            }
        }
        public static string pleaseClockingInPresetArea {
            get {
                return ResourceManager.GetString("pleaseClockingInPresetArea", resourceCulture);
            }
        }
        public static string refresh {
            get {
                return ResourceManager.GetString("refresh", resourceCulture);
            }
        }
        public static string resx {
            get {
                return ResourceManager.GetString("resx", resourceCulture);
            }
        }
        public static string settingSubtitleNotSupportString {
            get {
                return ResourceManager.GetString("settingSubtitleNotSupportString", resourceCulture);
            }
        }
        public static string tabSetting {
            get {
                return ResourceManager.GetString("tabSetting", resourceCulture);
            }
        }
        public static string titleClockingAtReader {
            get {
                return ResourceManager.GetString("titleClockingAtReader", resourceCulture);
            }
        }
        public static string titleSearchEmployee {
            get {
                return ResourceManager.GetString("titleSearchEmployee", resourceCulture);
            }
        }
    }
}
