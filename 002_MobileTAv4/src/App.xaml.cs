/*
 * Boots the Xamarin.Forms application: it sets language and theme, records app, device, display
 * and animation facts in static state, loads stored settings and shows the main page inside a
 * navigation page. On start it registers Firebase push handlers that keep the notification token
 * in step with the server and route opened notifications to an alert or a detail page. Static role
 * properties decide ERP permissions from a custom config or from the user's role list. Helpers
 * store JSON-serialized objects in Application.Properties under keys built from a type plus
 * optional suffixes, and ClearAppData resets that store and the session state.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using FaceSDK;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Newtonsoft.Json;
using Plugin.DeviceInfo;
using Plugin.FirebasePushNotification;
using Plugin.FirebasePushNotification.Abstractions;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace MobileTAv4
{
    public partial class App : Application
    {
        public static LuxandService _luxandService;

        public static bool IsTH
        {
            get
            {
                // Null-safe, case-insensitive prefix test: "th-TH" or "TH" gives true, "en-US"
                // gives false.
                return GetLang()?.ToLower()?.StartsWith("th") == true;
            }
        }
        public static MINOZOMainPage RootPage;

        public static bool IsFastCPU
        {
            get
            {
                // Any platform other than Android, not just iOS, falls to the iOS flag.
                if (Device.RuntimePlatform == "Android") return _AndroidFastRender;
                else return _iosFastRender;
            }
        }
        public static bool _AndroidFastRender
        {
            get
            {
                // When nothing has set the Android flag, the device is treated as fast.
                if (_backAndroidFastRender == null) return true;
                return _backAndroidFastRender.GetValueOrDefault();
            }
        }

        #region ERP Role

        public static bool IsERPAdmin
        {
            get
            {
                // The same pattern holds for every role property below: when the stored settings
                // ask for a custom role, its flag wins outright; otherwise the role's enum value,
                // cast to long, is looked up in the ERP user's role list, and a missing user or
                // list gives false.
                if (SettingData?.ERPRoleConfig?.UseCustomRole == true)
                    return SettingData.ERPRoleConfig.IsERPAdmin;

                return ERPUser?.AllRole?.Contains((long)Role.ERPAdmin) == true;
            }
        }

        public static bool IsERPUnitAdmin
        {
            get
            {
                if (SettingData?.ERPRoleConfig?.UseCustomRole == true)
                    return SettingData.ERPRoleConfig.IsERPUnitAdmin;

                return ERPUser?.AllRole?.Contains((long)Role.EquipmentUnitAdmin) == true;
            }
        }

        public static bool IsERPAssetOfficer
        {
            get
            {
                if (SettingData?.ERPRoleConfig?.UseCustomRole == true)
                    return SettingData.ERPRoleConfig.IsERPAssetOfficer;

                return ERPUser?.AllRole?.Contains((long)Role.AssetPerson) == true;
            }
        }

        public static bool IsERPDivisionDirector
        {
            get
            {
                if (SettingData?.ERPRoleConfig?.UseCustomRole == true)
                    return SettingData.ERPRoleConfig.IsERPDivisionDirector;

                return ERPUser?.AllRole?.Contains((long)Role.DivisionDirector) == true;
            }
        }

        public static bool IsERPOrganizationDirector
        {
            get
            {
                if (SettingData?.ERPRoleConfig?.UseCustomRole == true)
                    return SettingData.ERPRoleConfig.IsERPOrganizationDirector;

                return ERPUser?.AllRole?.Contains((long)Role.OrganizationDirector) == true;
            }
        }

        public static bool IsERPGeneralDirector
        {
            get
            {
                if (SettingData?.ERPRoleConfig?.UseCustomRole == true)
                    return SettingData.ERPRoleConfig.IsERPGeneralDirector;

                return ERPUser?.AllRole?.Contains((long)Role.GeneralDirector) == true;
            }
        }

        public static bool IsERPCountingOfficer
        {
            get
            {
                if (SettingData?.ERPRoleConfig?.UseCustomRole == true)
                    return SettingData.ERPRoleConfig.IsERPCountingOfficer;

                return ERPUser?.AllRole?.Contains((long)Role.UpdateCounter) == true;
            }
        }

        #endregion ERP Role

        public App()
        {
            InitializeComponent();
            // Subscribed before Init so that the culture set during start-up already reaches
            // AppResource through Current_PropertyChanged.
            LocalizationResourceManager.Current.PropertyChanged += Current_PropertyChanged;
            LocalizationResourceManager.Current.Init(MobileTAv4.Resources.AppResource.ResourceManager);
            // Applies the profile language, then the stored one, then "th-TH", in that order of
            // preference.
            SetLang(GetLang());
            Current.UserAppTheme = OSAppTheme.Light;

            _luxandService = new LuxandService();

            // Device, display, animation and settings state are filled before InitialApp so the
            // first page can read them.
            UpdateAppInfo();
            UpdateDeviceInfo();
            UpdateDisplayProperty();
            UpdateAnimationEnable();
            UpdateSettingData();
            InitialApp();
        }

        private void InitialApp()
        {
            RootPage = new MINOZOMainPage();
            MainPage =  new NavigationPage( RootPage);
        }

        protected override void OnStart()
        {
            // Push registration and its handlers are set up here, after the constructor has built
            // the main page.
            InitialFirebaseEvent();
        }

        private void InitialFirebaseEvent()
        {
            // Register for Push Notitications
            CrossFirebasePushNotification.Current.RegisterForPushNotifications();
            // Set before the handlers and before the UpdateDeviceInfo call below, so that call
            // copies the Firebase token and CheckDeviceInfoChangeAsync is allowed to reach the
            // server.
            _firebaseInitialed = true;
            // Handle Token Refresh event
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) => {
                // A refreshed token is pushed to the server at once; empty tokens are ignored.
                if (!string.IsNullOrWhiteSpace(p.Token))
                {
                    DeviceInfo.NotificationToken = p.Token;
                    CheckDeviceInfoChangeAsync();
                }
            };
            // Handle Notification Received event
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                var fcm = new FCMViewDTO(p.Data);
                if(fcm!= null)
                {
                    // Only the badge count is updated for a notification received while the app is
                    // running.
                    RootPage?.SetNotificationBadge(fcm.notificationBadge);
                }
            };

            // Handle Notification Opened event
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                if (p != null && p.Data != null)
                {
                    // A notification is acted on only when it carries both a title and a body,
                    // either as plain keys or as the flattened iOS "aps.alert" keys.
                    if (p.Data.ContainsKey("title") || p.Data.ContainsKey("aps.alert.title"))
                    {
                        if (p.Data.ContainsKey("body") || p.Data.ContainsKey("aps.alert.body"))
                        {
                            var fcm = new FCMViewDTO(p.Data);
                            if (fcm != null)
                                ManageFCMDataAction(fcm);
                        }
                    }
                }
            };
            CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) =>
            {
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    foreach (var data in p.Data)
                    {
                    }
                }
            };
            // Re-read now that the flag is set, so DeviceInfo picks up the current push token
            // before it is sent.
            UpdateDeviceInfo();
            CheckDeviceInfoChangeAsync();
        }

        private void ManageFCMDataAction(FCMViewDTO fCM)
        {
            // The type number from the payload is compared with the hash code of each
            // NotificationType member; information-only messages show an alert, navigation
            // messages open the detail page directly, and any other type is ignored.
            if (fCM.notificationType == CloudTAAPIv4.Constant.NotificationType.InformationOnly.GetHashCode())
            {
                DisplayFCMAlert(fCM);
            }
            else if (fCM.notificationType == CloudTAAPIv4.Constant.NotificationType.Navigation.GetHashCode())
            {
                RootPage?.NavigateToViewDetialPage(fCM);
            }
        }

        private async void DisplayFCMAlert(FCMViewDTO fCM)
        {
            // DisplayAlert returns true only when the accept button, here "See detail", is
            // pressed.
            var seeDetail = await App.Current.MainPage.DisplayAlert(fCM.title, fCM.body, MobileTAv4.Resources.AppResource.SeeDetail, MobileTAv4.Resources.AppResource.Close);
            if (seeDetail)
            {
                RootPage?.NavigateToViewDetialPage(fCM);
            }
        }

        public static string GetLang()
        {
            // A non-empty language on the loaded user profile overrides the stored device
            // language.
            if (UserProfile != null && !string.IsNullOrEmpty(UserProfile.preferLanguage))
                return UserProfile.preferLanguage;

            if (Application.Current.Properties.ContainsKey(AppLocalDataType.AppLang.ToString()))
            {
                var lang = Application.Current.Properties[AppLocalDataType.AppLang.ToString()].ToString();
                // A stored key holding an empty value is treated like a missing one.
                if (string.IsNullOrEmpty(lang))
                {
                    return "th-TH";
                }
                return lang;
                    
            }

            return "th-TH";
        }

        public static void SetLang(string lang)
        {
            var language = !string.IsNullOrEmpty(lang) ? lang : "th-TH";
            // An unknown culture name makes this constructor throw, so callers must pass a valid
            // culture code.
            CultureInfo cultureInfo = new CultureInfo(language);
            // update current Thread 
            Thread.CurrentThread.CurrentCulture = cultureInfo;
            Thread.CurrentThread.CurrentUICulture = cultureInfo;
            // Called after an await (sign-in, Settings), the lines above change only the caller's
            // async context, which is dropped when it returns: the main thread takes it itself.
            Device.BeginInvokeOnMainThread(() => { Thread.CurrentThread.CurrentCulture = cultureInfo; Thread.CurrentThread.CurrentUICulture = cultureInfo; });
            // Setting this raises PropertyChanged, which makes Current_PropertyChanged copy the
            // culture to AppResource.
            LocalizationResourceManager.Current.CurrentCulture = new CultureInfo(language);
            APIv4.SetLocale(language);
            // Kept in Properties for GetLang on the next call; no explicit SavePropertiesAsync is
            // made here.
            Application.Current.Properties[AppLocalDataType.AppLang.ToString()] = language;

            ResourceHelper helper = new ResourceHelper();
            // Refreshes the font resources after the culture change.
            helper.UpdateFontResource();
        }

        void Current_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MobileTAv4.Resources.AppResource.Culture = LocalizationResourceManager.Current.CurrentCulture;
        }

        public static void UpdateAppInfo()
        {
            AppInfo = new ApplicationInfo()
            {
                AppVersion = DependencyService.Get<IApplication>()?.GetVersion(),
                BuildNo = DependencyService.Get<IApplication>()?.GetBuild(),
            };
        }

        public static void UpdateDeviceInfo()
        {
            // Replaced as a whole object on every call, so the token is set again below rather
            // than kept from the last object.
            DeviceInfo = new DeviceInfo
            {
                DeviceId = CrossDeviceInfo.Current.Id,
                Model = CrossDeviceInfo.Current.Model,
                DeviceName = CrossDeviceInfo.Current.DeviceName,
                Platform = CrossDeviceInfo.Current.Platform.ToString(),
                OSVersion = CrossDeviceInfo.Current.Version,
            };

            if (_firebaseInitialed)
                DeviceInfo.NotificationToken = CrossFirebasePushNotification.Current?.Token;

            if (Device.RuntimePlatform == "iOS")
            {
                // On iOS the platform service supplies a model name and decides the fast-render
                // flag from the chip; without the service both stay as they were.
                var res = DependencyService.Get<IOSModel>();
                if (res != null)
                {
                    DeviceInfo.Model = res.GetModel();
                    _iosFastRender = res.ChipHigherThanA10();
                }
            }
        }

        public static void UpdateDisplayProperty()
        {

            // Reads the display from the XLabs resolver; the per-inch values are the sizes that
            // one inch of screen needs.
            IDisplay d = Resolver.Resolve<IDevice>().Display;
            Display = new DisplayProperty
            {
                HeightPx = d.Height,
                WidthPx = d.Width,
                Scale = d.Scale,
                Xdpi = d.Xdpi,
                Ydpi = d.Ydpi,
                WidthPerInches = d.WidthRequestInInches(1),
                HeightPerInches = d.HeightRequestInInches(1),
                HeightInInches = d.ScreenHeightInches(),
                SizeInInches = d.ScreenSizeInches(),
                WidthInInches = d.ScreenWidthInches(),
            };
        }

        private void UpdateAnimationEnable()
        {
            var anima = DependencyService.Get<IAnimation>();
            // With no animation service registered, animation counts as off.
            IsAnimationEnable = anima == null ? false : anima.IsAnimationEnable();
        }

        private void UpdateSettingData()
        {
            SettingsData data = GetPropertierData<SettingsData>(AppLocalDataType.SettingData);
            if (data == null)
            {
                // Falls back to default settings when nothing is stored or the stored JSON could
                // not be read.
                SettingData = Setting.GetDefaultSettings();
            }
            else
                SettingData = data;
        }

        public static async void CheckDeviceInfoChangeAsync()
        {
            DeviceInfo cacheDevice = (await GetPropertierDataAsync<DeviceInfo>(AppLocalDataType.DeviceData));
            // oldId is set only when a cached device exists with a different id: cached "A" and
            // current "B" send oldDeviceId "A", while no cache or a matching id sends null.
            var oldId = cacheDevice == null ? null : cacheDevice.DeviceId != DeviceInfo.DeviceId ? cacheDevice.DeviceId : null;
            // Before Firebase registration nothing is sent or cached.
            if (_firebaseInitialed)
            {
                var result = await APIv4.UpdateUserDeviceAsync(new UserDeviceUpdateDTO
                {
                    oldDeviceId = oldId,
                    currentDeviceId = DeviceInfo.DeviceId,
                    deviceSpecs = DeviceInfo.Model,
                    notificationToken = DeviceInfo.NotificationToken,
                    platform = DeviceInfo.Platform,
                    version = DeviceInfo.OSVersion,
                    appversion = $"{AppInfo.AppVersion}_{AppInfo.BuildNo}"
                });
                    // The cache is written only after the server accepts the update, so a failed
                    // call is retried with the same old id on the next check.
                    if (result.IsSuccess) await SavePropertierDataAsync(AppLocalDataType.DeviceData, DeviceInfo);
                
            }
            
        }

        public static T GetPropertierData<T>(AppLocalDataType type, params string[] optionals)
        {
           
            string key = null;
            // A params array is empty, not null, when no suffixes are given, so a call with only
            // the type yields "DeviceData_"; suffixes "a" and "b" yield "DeviceData_a-b"; only an
            // explicit null gives the bare type name.
            if (optionals != null)
            {
                key = $"{type.ToString()}_{string.Join("-", optionals)}";
            }
            else
            {
                key = type.ToString();
            }
            try
            {
                // A missing key returns default(T) without touching the store.
                return Application.Current.Properties.ContainsKey(key) ? JsonConvert.DeserializeObject<T>(Application.Current.Properties[key].ToString()) : default(T);
            }
            catch {
                // Unreadable JSON is deleted so later reads stop failing; the save is started
                // without waiting and default(T) is returned.
                Application.Current.Properties.Remove(key);
                _ = Application.Current.SavePropertiesAsync();
                return  default(T);
            }
        }

        public static async Task<T> GetPropertierDataAsync<T>(AppLocalDataType type, params string[] optionals)
        {
           
            string key = null;
            if (optionals != null)
            {
                key = $"{type.ToString()}_{string.Join("-", optionals)}";
            }
            else
            {
                key = type.ToString();
            }
            try
            {
                // Deserialization still runs synchronously on the caller; Task.FromResult only
                // wraps the finished value.
                return Application.Current.Properties.ContainsKey(key) ? await Task.FromResult(JsonConvert.DeserializeObject<T>(Application.Current.Properties[key].ToString())) : default(T);
            }
            catch
            {
                // Same recovery as the synchronous version, except the save of the removal is
                // awaited.
                Application.Current.Properties.Remove(key);
                await Application.Current.SavePropertiesAsync();
                return default(T);
            }
        }

        public static async Task SavePropertierDataAsync(AppLocalDataType type, object obj, params string[] optionals)
        {
  
            string key = null;
            if (optionals != null)
            {
                // Builds the key exactly as the readers do, so reads and writes must pass the same
                // type and suffixes.
                key = $"{type.ToString()}_{string.Join("-", optionals)}";
            }
            else
            {
                key = type.ToString();
            }
            try
            {
                // Serialization runs on a thread-pool task; the Properties write and save then
                // continue after the await.
                var jsonStr = await Task.Factory.StartNew(() => JsonConvert.SerializeObject(obj));
                Application.Current.Properties[key] = jsonStr;
                await Application.Current.SavePropertiesAsync();
                // After each successful save the platform is asked to keep app data out of
                // backups.
                DependencyService.Get<IApplication>().disableBackUp();
            }
            catch
            {
            }
        }

        public static async Task ClearAppData()
        {
            // Cached authentication and any alternate API URL are dropped before local storage is
            // wiped.
            APIv4.ClearCacheAuthenData();
            APIv4.SetAlterUrl(null);
            // Clears every stored key, including the language and the cached device info, so the
            // next GetLang falls back to "th-TH".
            Current.Properties.Clear();
            await Current.SavePropertiesAsync();
            UserProfile = null;
            MobileTAv4.Services.ErpApiServices.ClearERPUser();
            ERPUser = null;
            // Settings become a fresh SettingsData object rather than null, so the role properties
            // can still read them.
            SettingData = new SettingsData();
        }
    }
}
