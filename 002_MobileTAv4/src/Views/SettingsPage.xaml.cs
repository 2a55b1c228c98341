/*
 * A settings screen that serves as its own binding context. Each bindable property raises a change
 * notification when set. The constructor fills them from app-wide state on App: app, device and
 * display info, the stored SettingData and the UserProfile. Signed-in users get their language
 * list and push-notification state from the server through BindDataAsync, while guests get a fixed
 * two-locale list. The ERP role switches write through to App.SettingData and persist it, but only
 * when a value differs from what is stored. Picking a different language updates the preference,
 * sets the app language and replaces MainPage with a fresh navigation stack.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq; 
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;



namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage, IPageManager
    {
        /// <summary>
        /// Filled once in the constructor from App.AppInfo as "Version X Build Y".
        /// </summary>
        string _versionInfo;
        public string VersionInfo { get => _versionInfo; set { _versionInfo = value; OnPropertyChanged(nameof(VersionInfo)); } }

        /// <summary>
        /// Items for whichever language picker is active. BindDataAsync sets this to null when the
        /// server request fails or returns no language list.
        /// </summary>
        List<LangItem> _langs = new List<LangItem>();
        public List<LangItem> Langs { get => _langs; set { _langs = value; OnPropertyChanged(nameof(Langs)); } }

        List<HomepageItem> _Homepage = new List<HomepageItem>();
        public List<HomepageItem> Homepage { get => _Homepage; set { _Homepage = value; OnPropertyChanged(nameof(Homepage)); } }

        List<DroidRenderItem> _droidMode = new List<DroidRenderItem>();
        public List<DroidRenderItem> DroidMode { get => _droidMode; set { _droidMode = value; OnPropertyChanged(nameof(DroidMode)); } }
  

        int _RequireDebugTapCount = 7;
 
        bool _onDebugMode = false;
        /// <summary>
        /// Also drives ShowDeviceId and recomputes HasCompanyCode. The company code row shows only
        /// when debug mode is on and a non-empty code is present. The constructor sets this from
        /// App.SettingData.DevModeOn.
        /// </summary>
        public bool OnDebugMode { get => _onDebugMode; set { _onDebugMode = value; ShowDeviceId = value; HasCompanyCode = (!string.IsNullOrEmpty(_companyCode)) && value; OnPropertyChanged(nameof(OnDebugMode)); } }

        string _deviceId;
        public string DeviceId { get => _deviceId; set { _deviceId = value; OnPropertyChanged(nameof(DeviceId)); } }

        string _token;
        public string Token { get => _token; set { _token = value; OnPropertyChanged(nameof(Token)); } }

        /// <summary>
        /// A new Command instance is built on every read. Executing it copies Token through the
        /// clipboard plugin and shows an alert without awaiting it.
        /// </summary>
        public ICommand CopyTokenCommand => new Command(() => { Plugin.Clipboard.CrossClipboard.Current.SetText(Token); this.DisplayAlert("Token Copied", "", "Close"); });

        string _displayInfo;
        public string DisplayInfo { get => _displayInfo; set { _displayInfo = value; OnPropertyChanged(nameof(DisplayInfo)); } }

        bool _showDeviceId;
        public bool ShowDeviceId { get => _showDeviceId; set { _showDeviceId = value; OnPropertyChanged(nameof(ShowDeviceId)); } }

        string _companyCode;
        /// <summary>
        /// Applies the same rule as OnDebugMode from the other side, so the order in which the two
        /// are set does not matter. For example, code "X" with debug on gives HasCompanyCode true,
        /// and with debug off gives false; a null or empty code always gives false.
        /// </summary>
        public string CompanyCode { get => _companyCode; set { _companyCode = value; HasCompanyCode = (!string.IsNullOrEmpty(value)) && _onDebugMode; OnPropertyChanged(nameof(CompanyCode)); } }

        bool _hasCompany = false;
        public bool HasCompanyCode { get => _hasCompany; set { _hasCompany = value; OnPropertyChanged(nameof(HasCompanyCode)); } }


        string _dnsIp;
        public string DnsIp { get => _dnsIp; set { _dnsIp = value; OnPropertyChanged(nameof(DnsIp)); } }

        bool _isLoading = false;
        /// <summary>
        /// Also sets the page's IsBusy, so any busy indicator bound to it follows the loading
        /// state.
        /// </summary>
        public bool IsLoading { get => _isLoading; set { _isLoading = value; IsBusy = value; OnPropertyChanged(nameof(IsLoading)); } }

        TimeSpan _debugTapInterval = TimeSpan.FromMilliseconds(1000);

        DateTime? _DebugTapTimeStamp;
        int _DebugTapCount = 0;

        bool _isGuest = false;
        /// <summary>
        /// Switches between the guest and user layouts. Exactly one of GuestRowHeight and
        /// UserRowHeight is 50 absolute units and the other is 0, which collapses the rows that
        /// don't apply.
        /// </summary>
        public bool IsGuest
        {
            get => _isGuest;
            set
            {

                _isGuest = value;
                GuestRowHeight = (value) ? new GridLength(50, GridUnitType.Absolute) : new GridLength(0, GridUnitType.Absolute);
                UserRowHeight = (!value) ? new GridLength(50, GridUnitType.Absolute) : new GridLength(0, GridUnitType.Absolute);
                OnPropertyChanged(nameof(IsGuest));
            }
        }

        bool _isDroid = false;
        /// <summary>
        /// Backed by _isDroid. True shows the calendar render mode row at height 50 and its button
        /// row at Auto height; false collapses both to 0.
        /// </summary>
        public bool ShowCalendarRenderMode
        {
            get => _isDroid;
            set
            {

                _isDroid = value;
                DroidRowHeight = (value) ? new GridLength(50, GridUnitType.Absolute) : new GridLength(0, GridUnitType.Absolute);
                DroidButtonRowHeight = (value) ? (GridLength.Auto) : new GridLength(0, GridUnitType.Absolute);
                OnPropertyChanged(nameof(ShowCalendarRenderMode));
            }
        }


        GridLength _userRowHeight;
        public GridLength UserRowHeight { get => _userRowHeight; set { _userRowHeight = value; OnPropertyChanged(nameof(UserRowHeight)); } }

        GridLength _guestRowHeight;
        public GridLength GuestRowHeight { get => _guestRowHeight; set { _guestRowHeight = value; OnPropertyChanged(nameof(GuestRowHeight)); } }

        GridLength _droidRowHeight;
        public GridLength DroidRowHeight { get => _droidRowHeight; set { _droidRowHeight = value; OnPropertyChanged(nameof(DroidRowHeight)); } }

        GridLength _droidButtonRowHeight;
        public GridLength DroidButtonRowHeight { get => _droidButtonRowHeight; set { _droidButtonRowHeight = value; OnPropertyChanged(nameof(DroidButtonRowHeight)); } }

        string _playstoreURL = "https://play.google.com/store/apps/details?id=<PLAYSTORE_APP_ID>";
        string _appstoreURL = "https://apps.apple.com/th/app/cloud-ta/id<APPSTORE_APP_ID>";
        string _playstoreAppId = "<PLAYSTORE_APP_ID>";
        string _appstoreAppId = "<APPSTORE_APP_ID>";

        List<HomepageItem> _homePages = new List<HomepageItem>();


        #region For ERP Support Role
        bool _useCustomRoleForERP;
        /// <summary>
        /// Write-through pattern: the backing field is always updated, but storage is touched only
        /// when the value differs from the stored flag. A missing SettingData or ERPRoleConfig
        /// makes the stored side null, which never equals a bool, so creation and a save always
        /// follow in that case.
        /// </summary>
        public bool UseCustomRoleForERP { get => _useCustomRoleForERP; set
            {
                _useCustomRoleForERP = value;
                bool isEmpty = false;

                if(value != App.SettingData?.ERPRoleConfig?.UseCustomRole)
                {
                   if(App.SettingData == null)
                   {
                            // A SettingsData created here has DevModeOn set to true alongside the
                            // new role config.
                            App.SettingData = new MobileTAv4.Models.SettingsData()
                         {
                              DevModeOn = true,
                             ERPRoleConfig = new ERPRoleConfigData() { UseCustomRole = value}
                         };
                   }
                   else
                   {
                        if(App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { UseCustomRole = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.UseCustomRole = value;
                        }
                   }

                   // Turning the custom role off clears all seven stored role flags before the
                   // save below, so they are persisted as cleared.
                   if(!value)
                   {
                        isEmpty = true;
                        App.SettingData.ERPRoleConfig.IsERPAdmin = false;
                        App.SettingData.ERPRoleConfig.IsERPUnitAdmin = false;
                        App.SettingData.ERPRoleConfig.IsERPAssetOfficer = false;
                        App.SettingData.ERPRoleConfig.IsERPDivisionDirector = false;
                        App.SettingData.ERPRoleConfig.IsERPOrganizationDirector = false;
                        App.SettingData.ERPRoleConfig.IsERPGeneralDirector = false;
                        App.SettingData.ERPRoleConfig.IsERPCountingOfficer = false;
                   }

                   // Not awaited, so the setter returns before the save completes.
                   UpdateSettingDataAsync();

                }

                // isEmpty is set only when the switch actually changed to off. Backing fields are
                // written directly and notifications raised so the seven role switches redraw as
                // off without running their own compare-and-save logic.
                if (isEmpty)
                {
                    _isERPAdmin = false;
                    _isERPUnitAdmin = false;
                    _isERPAssetOfficer =  false;
                    _isERPDivisionDirector = false;
                    _isERPOrganizationDirector= false;
                    _isERPGeneralDirector= false;
                    _isERPCountingOfficer = false;

                    OnPropertyChanged(nameof(IsERPAdmin));
                    OnPropertyChanged(nameof(IsERPUnitAdmin));
                    OnPropertyChanged(nameof(IsERPAssetOfficer));
                    OnPropertyChanged(nameof(IsERPDivisionDirector));
                    OnPropertyChanged(nameof(IsERPOrganizationDirector));
                    OnPropertyChanged(nameof(IsERPGeneralDirector));
                    OnPropertyChanged(nameof(IsERPCountingOfficer));
                }

                OnPropertyChanged(nameof(UseCustomRoleForERP));
            }
        }

        bool _isERPAdmin;
        /// <summary>
        /// Same write-through pattern as UseCustomRoleForERP, for one flag. Worked case: with
        /// ERPRoleConfig null and value false, false != null holds, so a new config carrying only
        /// this flag is created and saved. A later identical value then compares equal and skips
        /// the save.
        /// </summary>
        public bool IsERPAdmin
        {
            get => _isERPAdmin;
            set
            {
                _isERPAdmin = value;

                if (value != App.SettingData?.ERPRoleConfig?.IsERPAdmin)
                {
                    if (App.SettingData == null)
                    {
                        App.SettingData = new MobileTAv4.Models.SettingsData()
                        {
                            DevModeOn = true,
                            ERPRoleConfig =  new ERPRoleConfigData(){ IsERPAdmin = value }
                        };
                    }
                    else
                    {
                        if (App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { IsERPAdmin = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.IsERPAdmin = value;
                        }
                    }

                    UpdateSettingDataAsync();
                }

                OnPropertyChanged(nameof(IsERPAdmin));
            }
        }

        bool _isERPUnitAdmin;
        /// <summary>
        /// Same compare, create-or-update and save sequence as IsERPAdmin, applied to the
        /// IsERPUnitAdmin flag.
        /// </summary>
        public bool IsERPUnitAdmin
        {
            get => _isERPUnitAdmin;
            set
            {
                _isERPUnitAdmin = value;

                if (value != App.SettingData?.ERPRoleConfig?.IsERPUnitAdmin)
                {
                    if (App.SettingData == null)
                    {
                        App.SettingData = new MobileTAv4.Models.SettingsData()
                        {
                            DevModeOn = true,
                            ERPRoleConfig = new ERPRoleConfigData() { IsERPUnitAdmin = value }
                        };
                    }
                    else
                    {
                        if (App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { IsERPUnitAdmin = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.IsERPUnitAdmin = value;
                        }
                    }

                    UpdateSettingDataAsync();
                }

                OnPropertyChanged(nameof(IsERPUnitAdmin));
            }
        }

        bool _isERPAssetOfficer;
        /// <summary>
        /// Same compare, create-or-update and save sequence as IsERPAdmin, applied to the
        /// IsERPAssetOfficer flag.
        /// </summary>
        public bool IsERPAssetOfficer
        {
            get => _isERPAssetOfficer;
            set
            {
                _isERPAssetOfficer = value;

                if (value != App.SettingData?.ERPRoleConfig?.IsERPAssetOfficer)
                {
                    if (App.SettingData == null)
                    {
                        App.SettingData = new MobileTAv4.Models.SettingsData()
                        {
                            DevModeOn = true,
                            ERPRoleConfig = new ERPRoleConfigData() { IsERPAssetOfficer = value }
                        };
                    }
                    else
                    {
                        if (App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { IsERPAssetOfficer = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.IsERPAssetOfficer = value;
                        }
                    }

                    UpdateSettingDataAsync();
                }

                OnPropertyChanged(nameof(IsERPAssetOfficer));
            }
        }

        bool _isERPDivisionDirector;
        /// <summary>
        /// Same compare, create-or-update and save sequence as IsERPAdmin, applied to the
        /// IsERPDivisionDirector flag.
        /// </summary>
        public bool IsERPDivisionDirector
        {
            get => _isERPDivisionDirector;
            set
            {
                _isERPDivisionDirector = value;

                if (value != App.SettingData?.ERPRoleConfig?.IsERPDivisionDirector)
                {
                    if (App.SettingData == null)
                    {
                        App.SettingData = new MobileTAv4.Models.SettingsData()
                        {
                            DevModeOn = true,
                            ERPRoleConfig = new ERPRoleConfigData() { IsERPDivisionDirector = value }
                        };
                    }
                    else
                    {
                        if (App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { IsERPDivisionDirector = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.IsERPDivisionDirector = value;
                        }
                    }

                    UpdateSettingDataAsync();
                }

                OnPropertyChanged(nameof(IsERPDivisionDirector));
            }
        }

        bool _isERPOrganizationDirector;
        /// <summary>
        /// Same compare, create-or-update and save sequence as IsERPAdmin, applied to the
        /// IsERPOrganizationDirector flag.
        /// </summary>
        public bool IsERPOrganizationDirector
        {
            get => _isERPOrganizationDirector;
            set
            {
                _isERPOrganizationDirector = value;

                if (value != App.SettingData?.ERPRoleConfig?.IsERPOrganizationDirector)
                {
                    if (App.SettingData == null)
                    {
                        App.SettingData = new MobileTAv4.Models.SettingsData()
                        {
                            DevModeOn = true,
                            ERPRoleConfig = new ERPRoleConfigData() { IsERPOrganizationDirector = value }
                        };
                    }
                    else
                    {
                        if (App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { IsERPOrganizationDirector = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.IsERPOrganizationDirector = value;
                        }
                    }

                    UpdateSettingDataAsync();
                }

                OnPropertyChanged(nameof(IsERPOrganizationDirector));
            }
        }

        bool _isERPGeneralDirector;
        /// <summary>
        /// Same compare, create-or-update and save sequence as IsERPAdmin, applied to the
        /// IsERPGeneralDirector flag.
        /// </summary>
        public bool IsERPGeneralDirector
        {
            get => _isERPGeneralDirector;
            set
            {
                _isERPGeneralDirector = value;

                if (value != App.SettingData?.ERPRoleConfig?.IsERPGeneralDirector)
                {
                    if (App.SettingData == null)
                    {
                        App.SettingData = new MobileTAv4.Models.SettingsData()
                        {
                            DevModeOn = true,
                            ERPRoleConfig = new ERPRoleConfigData() { IsERPGeneralDirector = value }
                        };
                    }
                    else
                    {
                        if (App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { IsERPGeneralDirector = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.IsERPGeneralDirector = value;
                        }
                    }

                    UpdateSettingDataAsync();
                }

                OnPropertyChanged(nameof(IsERPGeneralDirector));
            }
        }

        bool _isERPCountingOfficer;
        /// <summary>
        /// Same compare, create-or-update and save sequence as IsERPAdmin, applied to the
        /// IsERPCountingOfficer flag.
        /// </summary>
        public bool IsERPCountingOfficer
        {
            get => _isERPCountingOfficer;
            set
            {
                _isERPCountingOfficer = value;

                if (value != App.SettingData?.ERPRoleConfig?.IsERPCountingOfficer)
                {
                    if (App.SettingData == null)
                    {
                        App.SettingData = new MobileTAv4.Models.SettingsData()
                        {
                            DevModeOn = true,
                            ERPRoleConfig = new ERPRoleConfigData() { IsERPCountingOfficer = value }
                        };
                    }
                    else
                    {
                        if (App.SettingData.ERPRoleConfig == null)
                        {
                            App.SettingData.ERPRoleConfig = new ERPRoleConfigData() { IsERPCountingOfficer = value };
                        }
                        else
                        {
                            App.SettingData.ERPRoleConfig.IsERPCountingOfficer = value;
                        }
                    }

                    UpdateSettingDataAsync();
                }

                OnPropertyChanged(nameof(IsERPCountingOfficer));
            }
        }

        /// <summary>
        /// Saves the whole App.SettingData object under the SettingData key, showing the loading
        /// state around the save. Callers don't wait for it, so several setters changed in a row
        /// each start their own save of the same object.
        /// </summary>
        async void UpdateSettingDataAsync()
        {
            IsLoading = true;
            await App.SavePropertierDataAsync(AppLocalDataType.SettingData, App.SettingData);
            IsLoading = false;
        }


        /// <summary>
        /// Reads the role flags from App rather than from this page's properties. It adds one fixed
        /// label per true flag in a fixed order and joins them with new lines. When no flag is set,
        /// the alert body is empty.
        /// </summary>
        public ICommand CheckRoleCommand => new Command(() =>
        {
            List<string> roles = new List<string>();

            if (App.IsERPAdmin)
            {
                roles.Add("- เจ้าหน้าที่ดูแลระบบ (1)");
            }
            if (App.IsERPUnitAdmin)
            {
                roles.Add("- เจ้าหน้าที่ธุรการสำนัก (5)");
            }
            if (App.IsERPAssetOfficer)
            {
                roles.Add("- เจ้าหน้าที่ครุภัณฑ์ (8)");
            }
            if (App.IsERPDivisionDirector)
            {
                roles.Add("- ผู้อำนวยการส่วน (9)");
            }
            if (App.IsERPOrganizationDirector)
            {
                roles.Add("- ผู้อำนวยการสำนัก (10)");
            }
            if (App.IsERPGeneralDirector)
            {
                roles.Add("- อธิบดี (100)");
            }
            if (App.IsERPCountingOfficer)
            {
                roles.Add("- เจ้าหน้าที่ตรวจนับครุภัณฑ์ (20)");
            }

            DisplayAlert("สิทธิ์การใช้งาน", string.Join(Environment.NewLine, roles), "ปิด");
        });
        #endregion

        /// <summary>
        /// The page is treated as a guest page when asked to be, or when there is no profile, or
        /// when the profile has an empty employeeId.
        /// </summary>
        public SettingsPage(bool isGuest = false)
        {

            InitializeComponent();


            IsGuest = isGuest || App.UserProfile == null || string.IsNullOrEmpty(App.UserProfile.employeeId);
            // Moves both loading views to the top of absLayout's child order so they draw over the
            // page content.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);


            VersionInfo = $"Version {App.AppInfo.AppVersion} Build {App.AppInfo.BuildNo}";

            DeviceId = $"Device Id {App.DeviceInfo.DeviceId}";

            Token = App.DeviceInfo.NotificationToken;

            OnDebugMode = App.SettingData.DevModeOn;

            // The page binds to itself. Values assigned above are picked up when the context is
            // set.
            this.BindingContext = this;



            // Refreshes App.Display first, so DisplayInfo below reads current pixel, dpi and scale
            // values.
            App.UpdateDisplayProperty();

            DisplayInfo = $"Size px : {App.Display.WidthPx} / {App.Display.HeightPx} , Dpi : {App.Display.Xdpi} / {App.Display.Ydpi} , Size by Scale : {App.Display.WidthByScale} / {App.Display.HeightByScale} , Scale : {App.Display.Scale}";

            // Runs without being awaited, so the constructor finishes while server data loads. The
            // guest check above guarantees a profile with a non-empty employeeId on this path.
            if (!IsGuest)
                BindDataAsync();
            else
            {
               
                HasCompanyCode = false;
                // The guest list is fixed, and each item uses the same string as its code, text
                // and locale. The preselected item is the one whose Locale equals App.GetLang(),
                // or null if none matches. Both language handlers return early when the selection
                // equals the current language, so preselecting does not trigger a change.
                Langs = new List<LangItem>() { new LangItem() { LangCode = "en-GB", LangText = "en-GB", Locale = "en-GB" }, new LangItem() { LangCode = "th-TH", LangText = "th-TH", Locale = "th-TH" } };
                pkAppLang.ItemsSource = Langs;
                var appLang = App.GetLang();
                var curLang = Langs?.FirstOrDefault(x => x.Locale == appLang);
                pkAppLang.SelectedItem = curLang;
            }

            // Both calls run for guests and signed-in users alike.
            GetIpAsync();
            BindingERPROleSetting();
        }


        /// <summary>
        /// Loads the stored flags through the setters, custom role first. Values equal to what is
        /// stored cause no save. If ERPRoleConfig is null, the first assignment creates it, clears
        /// the roles and saves. After that, every role setter sees false equal to the stored false
        /// and skips saving.
        /// </summary>
        void BindingERPROleSetting()
        {
            UseCustomRoleForERP = App.SettingData?.ERPRoleConfig?.UseCustomRole ?? false;


            IsERPAdmin = App.SettingData?.ERPRoleConfig?.IsERPAdmin ?? false;
            IsERPUnitAdmin = App.SettingData?.ERPRoleConfig?.IsERPUnitAdmin ?? false;
            IsERPAssetOfficer = App.SettingData?.ERPRoleConfig?.IsERPAssetOfficer ?? false;
            IsERPDivisionDirector = App.SettingData?.ERPRoleConfig?.IsERPDivisionDirector ?? false;
            IsERPOrganizationDirector = App.SettingData?.ERPRoleConfig?.IsERPOrganizationDirector ?? false;
            IsERPGeneralDirector = App.SettingData?.ERPRoleConfig?.IsERPGeneralDirector ?? false;
            IsERPCountingOfficer = App.SettingData?.ERPRoleConfig?.IsERPCountingOfficer ?? false;
        }

        /// <summary>
        /// Shows progress text right away, then posts the result to the main thread. A null or
        /// empty result shows a failure message instead of an address.
        /// </summary>
        public async void GetIpAsync()
        {
            DnsIp = "Getting ip address ...";
            var networkIPService = new NetworkIPService();

            var ipResult = await networkIPService.GetNetWorkIPAsync();
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!string.IsNullOrEmpty(ipResult))
                {
                    DnsIp = ipResult;
                }
                else
                {
                    DnsIp = "!Getting ip address failed.";
                }
            });
        }

        /// <summary>
        /// The loading flag and every control update are marshalled to the main thread. The two
        /// awaits between them run in order: the cached auth data supplies the company code, and
        /// the server call supplies the languages and push state.
        /// </summary>
        async void BindDataAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
            });
            var cacheAuthen = await App.GetPropertierDataAsync<CacheAuthenData>(AppLocalDataType.CacheAuthenData);
            // Server settings are requested only when employeeId is non-empty; otherwise settings
            // stays null, and the language list and push toggle fall back below.
            var settings = (!string.IsNullOrEmpty(App.UserProfile.employeeId)) ? await APIv4.GetSettingPageData(App.UserProfile.employeeId) : null;
            Device.BeginInvokeOnMainThread(() =>
            {

                IsLoading = false;
                CompanyCode = cacheAuthen?._CompanyCode;
                // Each server language string is trimmed and used for code, text and locale. For
                // example, " th-TH " becomes "th-TH" in all three fields. A failed request or a
                // null list leaves Langs null, so the picker has no items and no selection.
                Langs = (settings != null && settings.IsSuccess) ? settings.ResultData.DefaultLanguageSelection?.Select(x => new LangItem() { LangCode = x.Trim(), LangText = x.Trim(), Locale = x.Trim() }).ToList() : null;
                pkLang.ItemsSource = Langs;
                var appLang = App.GetLang();
                var curLang = Langs?.FirstOrDefault(x => x.Locale == appLang);
                pkLang.SelectedItem = curLang;


                // The toggle is on only for a successful response whose PushNotification is true.
                // It is visible whenever a response object exists, even a failed one, and hidden
                // when no request was made.
                pushNoti.IsToggled = settings != null && settings.IsSuccess ? settings.ResultData.PushNotification : false;
                pushNoti.IsEnabled = true;
                pushNoti.IsVisible = settings != null;
            });

        }


        /// <summary>
        /// Handler for the guest picker. With a profile, the server preference is updated first; on
        /// failure an alert is shown and the language is left unchanged. Without a profile, a 500
        /// ms pause with the loading state stands in for that call. Either way, the language is
        /// then set and MainPage replaced, which discards the current navigation stack, this page
        /// included.
        /// </summary>
        async void pkAppLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newLang = pkAppLang.SelectedItem as LangItem;
            if (newLang != null && (newLang.Locale != App.GetLang()))
            {
                if (App.UserProfile != null)
                {
                    IsLoading = true;
                    var prefer = await APIv4.UpdatePreferLanguageAsync(newLang.Locale);
                    IsLoading = false;

                    if (!prefer.IsSuccess)
                    {
                        await DisplayAlert(AppResource.DailogTitle, prefer.ResultMessage, AppResource.Close);
                        return;
                    }
                    App.UserProfile.preferLanguage = newLang.Locale;
                }
                else
                {
                    IsLoading = true;
                    await Task.Delay(500);
                    IsLoading = false;
                }
                App.SetLang(newLang.Locale);
                Application.Current.MainPage = new NavigationPage(new MINOZOMainPage());
            }
        }

        /// <summary>
        /// Handler for the signed-in picker. It always calls the server. On success, the new locale
        /// is written to the profile and the profile is saved locally before the language is set
        /// and MainPage rebuilt. On failure, only the server's message is shown.
        /// </summary>
        async void pkLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newLang = pkLang.SelectedItem as LangItem;
            if (newLang != null && (newLang.Locale != App.GetLang()))
            {
                IsLoading = true;
                var prefer = await APIv4.UpdatePreferLanguageAsync(newLang.Locale);
                IsLoading = false;

                if (prefer.IsSuccess)
                {
                    var prof = App.UserProfile;
                    prof.preferLanguage = newLang.Locale;
                    await App.SavePropertierDataAsync(AppLocalDataType.ProfileData, prof);
                    App.SetLang(newLang.Locale);
                    Application.Current.MainPage = new NavigationPage(new MINOZOMainPage());
                }
                else
                {
                    await DisplayAlert(AppResource.DailogTitle, prefer.ResultMessage, AppResource.Close);
                }



            }
        }


    }


}
