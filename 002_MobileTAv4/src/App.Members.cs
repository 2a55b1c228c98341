using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.API;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Views;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace MobileTAv4
{
    /// <summary>
    /// The app-wide state that pages and view models share: the signed-in user, device and
    /// display facts, settings, the filters the history and approval pages keep between visits,
    /// and the string-keyed storage helpers of the older pages.
    /// </summary>
    public partial class App
    {
        #region Signed-in user and device

        /// <summary>
        /// Profile of the CloudTA v4 user; null until the main page loads it after log-in.
        /// </summary>
        public static ProfileViewDTO UserProfile { get; set; }

        /// <summary>
        /// Profile in the older API's shape, used by the older pages.
        /// </summary>
        public static ProfileData ProfileData { get; set; }

        public static TeamProfileData TeamProfile { get; set; }

        /// <summary>
        /// The ERP user signed in to the asset server; null until the ERP log-in succeeds.
        /// </summary>
        public static ErpUser ERPUser { get; set; }

        public static SettingsData SettingData { get; set; }

        public static DeviceInfo DeviceInfo { get; set; }

        public static DisplayProperty Display { get; set; }

        public static ApplicationInfo AppInfo { get; set; }

        public static string Version => AppInfo?.AppVersion;

        public static string Build => AppInfo?.BuildNo;

        public static int WidthPx => Display?.WidthPx ?? 0;

        public static bool IsAnimationEnable { get; set; }

        /// <summary>
        /// Set once push registration has run, so the notification token can be read.
        /// </summary>
        public static bool _firebaseInitialed;

        /// <summary>
        /// Whether the iOS device's chip renders the calendars fast enough (A10 or later).
        /// </summary>
        public static bool _iosFastRender;

        /// <summary>
        /// The Android render choice; null when none was made, which counts as fast.
        /// </summary>
        public static bool? _backAndroidFastRender;

        /// <summary>
        /// The locale chosen on the older settings page.
        /// </summary>
        public static string Locale { get; set; } = string.Empty;

        /// <summary>
        /// A Google key that overrides the built-in one; empty means the built-in key is used.
        /// </summary>
        public static string GoogleApiKey { get; set; } = string.Empty;

        /// <summary>
        /// Sends the ERP requests to the development server with its fixed test user.
        /// </summary>
        public static bool IsTestERPUser { get; set; }

        /// <summary>
        /// Asks the agreement service for its test agreements.
        /// </summary>
        public static bool _TestAgreement { get; set; }

        /// <summary>
        /// The last known position, used to centre the map before a fix arrives.
        /// </summary>
        public static Plugin.Geolocator.Abstractions.Position CachePosition { get; set; }

        public static bool OnNeedAuthen { get; set; }

        /// <summary>
        /// True until the older main page has been built once.
        /// </summary>
        public static bool _onInitial = true;

        public static Color NavBarBackgroundColor { get; set; } = Color.FromHex("#0178d7");

        public static Color BarTextColor { get; set; } = Color.White;

        #endregion

        #region Filters kept between visits

        public static DateTime HistoryRequestStartDate { get; set; }
        public static DateTime HistoryRequestEndDate { get; set; }

        public static DateTime HistoryCheckInOutStartDate { get; set; }
        public static DateTime HistoryCheckInOutEndDate { get; set; }

        public static bool ApprovalSearchWithDate { get; set; }
        public static bool ApprovalRequest { get; set; }
        public static DateTime ApprovalStartDate { get; set; }
        public static DateTime ApprovalEndDate { get; set; }

        /// <summary>
        /// Empty asks for the signed-in manager's whole team.
        /// </summary>
        public static string ApprovalEmployeeId { get; set; } = string.Empty;

        /// <summary>
        /// The employee filter text shown on the approval pages.
        /// </summary>
        public static string ApprovalEmployee { get; set; } = string.Empty;

        #endregion

        #region Settings of the older pages, stored under their own keys

        static bool? _testModeOn;
        public static bool testModeOn
        {
            get => (_testModeOn ?? (_testModeOn = ReadStored<bool>("APP_PROP_TEST_MODE_KEY"))).Value;
            set => _testModeOn = value;
        }

        static bool? _showNotification;
        public static bool showNotification
        {
            get => (_showNotification ?? (_showNotification = ReadStored<bool?>("APP_PROP_SHOW_NOTIFICATION_KEY") ?? true)).Value;
            set => _showNotification = value;
        }

        static bool? _showAnnouncement;
        public static bool showAnnouncement
        {
            get => (_showAnnouncement ?? (_showAnnouncement = ReadStored<bool?>("APP_PROP_SHOW_ANNOUNCEMENT_KEY") ?? true)).Value;
            set => _showAnnouncement = value;
        }

        static string _homepageKeyData;
        public static string HomepageKeyData
        {
            get => _homepageKeyData ?? (_homepageKeyData = ReadStored<string>("APP_PROP_HOMEPAGE_KEY"));
            set => _homepageKeyData = value;
        }

        static List<FCMData> _cacheFCMDataList;
        public static List<FCMData> CacheFCMDataList
        {
            get => _cacheFCMDataList ?? (_cacheFCMDataList = ReadStored<List<FCMData>>("APP_PROP_CACHE_FCMDATA_KEY") ?? new List<FCMData>());
            set => _cacheFCMDataList = value;
        }

        /// <summary>
        /// A value stored by SavePropertierData(string, ...), or the default when there is none or
        /// it cannot be read.
        /// </summary>
        static T ReadStored<T>(string key)
        {
            try
            {
                var props = Current?.Properties;
                return props != null && props.ContainsKey(key) ? JsonConvert.DeserializeObject<T>(props[key].ToString()) : default(T);
            }
            catch
            {
                return default(T);
            }
        }

        public static Task<T> GetPropertierDataAsync<T>(string key)
        {
            return Task.FromResult(ReadStored<T>(key));
        }

        /// <summary>
        /// Stores the value as JSON under the key and saves the properties.
        /// </summary>
        public static async Task SavePropertierData<T>(string key, T obj)
        {
            try
            {
                Current.Properties[key] = JsonConvert.SerializeObject(obj);
                await Current.SavePropertiesAsync();
            }
            catch
            {
            }
        }

        /// <summary>
        /// The older settings page's language change: code and locale are kept, and the locale
        /// becomes the app language.
        /// </summary>
        public static Task SetLang(string langCode, string locale)
        {
            Locale = locale;
            SetLang(string.IsNullOrEmpty(locale) ? langCode : locale);
            return Task.CompletedTask;
        }

        #endregion

        #region Pages

        /// <summary>
        /// True when the page the user sees (the top of the modal or navigation stack, through
        /// flyout details and tabs) is of the given type.
        /// </summary>
        public static bool CurrentPageIs(Type pageType)
        {
            Page page = Current?.MainPage;
            while (page != null)
            {
                var modal = page.Navigation?.ModalStack?.LastOrDefault();
                if (modal != null && modal != page)
                {
                    page = modal;
                    continue;
                }
                if (page is NavigationPage nav) page = nav.CurrentPage;
                else if (page is MasterDetailPage md) page = md.Detail;
                else if (page is TabbedPage tab) page = tab.CurrentPage;
                else break;
            }
            return page != null && page.GetType() == pageType;
        }

        public static void SetMainPage(Page page)
        {
            Current.MainPage = page;
        }

        /// <summary>
        /// The customer-specific request pages (AOT*) belong to another build; this one uses the
        /// standard request pages.
        /// </summary>
        public static bool IsAotWellario()
        {
            return false;
        }

        public static bool IsAotAvsec()
        {
            return false;
        }

        /// <summary>
        /// Reads the number of requests waiting and shows it on the older main page's approval
        /// menu entry.
        /// </summary>
        public static async void UpdateRequestBadge()
        {
            try
            {
                var result = await APIv4.GetEmployeeReqHistoryCount();
                if (result != null && result.IsSuccess && Current?.MainPage is MainPage mainPage)
                {
                    mainPage.UpdateRequestBadge((int)result.ResultData);
                }
            }
            catch
            {
            }
        }

        #endregion

        #region Push token

        /// <summary>
        /// Reads the device again and reports it, with its notification token, to the server.
        /// </summary>
        public static void UpdateNotifyToken()
        {
            UpdateDeviceInfo();
            CheckDeviceInfoChangeAsync();
        }

        /// <summary>
        /// Reports the device to the server without a notification token, so no push reaches it.
        /// </summary>
        public static async Task DeleteNotifyToken()
        {
            if (DeviceInfo == null) return;
            await APIv4.UpdateUserDeviceAsync(new UserDeviceUpdateDTO
            {
                currentDeviceId = DeviceInfo.DeviceId,
                deviceSpecs = DeviceInfo.Model,
                notificationToken = null,
                platform = DeviceInfo.Platform,
                version = DeviceInfo.OSVersion,
                appversion = $"{AppInfo?.AppVersion}_{AppInfo?.BuildNo}"
            });
        }

        #endregion
    }
}
