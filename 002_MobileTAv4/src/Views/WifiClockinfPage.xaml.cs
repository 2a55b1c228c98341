/*
 * Runs a clocking screen that waits for the phone to join a known Wi-Fi access point and then
 * opens a clocking page. StartScan loads the access-point list and the server time, starts a
 * one-second timer that advances that time and animates three signal bars, and then subscribes to
 * the Wi-Fi service's connection events. A match whose entry has a favorite first needs location
 * permission and a position inside the favorite's radius; any other match navigates at once.
 * StopScan and RefreshCommand tear down both subscriptions, and _lockWifi makes the Wi-Fi and
 * position handlers run one at a time.
 */
using MobileTAv4.API;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using Plugin.Permissions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Geolocator.Abstractions;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WifiClockinfPage : ContentPage, IPageLifecycle
    {
        /// <summary>
        /// Filled only by a successful LoadingAndInitialData with a non-empty list;
        /// WifiConnectionChanged matches the connected access point against each entry's bssid.
        /// </summary>
        public List<WifiData> lstWifi { get { return _lstWifi; } set { _lstWifi = value; } }
        private List<WifiData> _lstWifi;
        /// <summary>
        /// Server local time, advanced one second per timer tick. Null means no valid time: the
        /// timer ends on its next tick and a navigation attempt becomes a ServerTimeError stop.
        /// StopScan clears it.
        /// </summary>
        private DateTime? ServerTime
        {
            get { return _serverTime; }
            set
            {
                _serverTime = value;
                OnPropertyChanged("ServerTime");
            }
        }
        private DateTime? _serverTime;
        #region Signal Icon Display Properties
        /// <summary>
        /// True while a scan is active. StopScan does nothing unless it is true, RefreshCommand
        /// ignores taps while it is true, and SetSignalDisplay animates only while it is true.
        /// </summary>
        public bool IsFinding
        {
            get { return _isFinding; }
            set
            {
                _isFinding = value;
                OnPropertyChanged("IsFinding");
            }
        }
        private bool _isFinding = false;
        /// <summary>
        /// Setting a bar's visibility also sets its color, dark gray when shown and transparent
        /// when hidden, so the bar's appearance follows this flag through its SigColor binding.
        /// </summary>
        public bool SigVisible1
        {
            get { return _sigVisible1; }
            set
            {
                _sigVisible1 = value;
                SigColor1 = _sigVisible1 == true ? Color.FromHex("#404040") : Color.Transparent;
                OnPropertyChanged("SigVisible1");
            }
        }
        private bool _sigVisible1 = false;
        public bool SigVisible2
        {
            get { return _sigVisible2; }
            set
            {
                _sigVisible2 = value;
                SigColor2 = _sigVisible2 == true ? Color.FromHex("#606060") : Color.Transparent;
                OnPropertyChanged("SigVisible2");
            }
        }
        private bool _sigVisible2 = false;
        public bool SigVisible3
        {
            get { return _sigVisible3; }
            set
            {
                _sigVisible3 = value;
                SigColor3 = _sigVisible3 == true ? Color.FromHex("#808080") : Color.Transparent;
                OnPropertyChanged("SigVisible3");
            }
        }
        private bool _sigVisible3 = false;
        public Color SigColor1
        {
            get { return _sigColor1; }
            set
            {
                _sigColor1 = value;
                OnPropertyChanged("SigColor1");
            }
        }
        private Color _sigColor1 = Color.Transparent;
        public Color SigColor2
        {
            get { return _sigColor2; }
            set
            {
                _sigColor2 = value;
                OnPropertyChanged("SigColor2");
            }
        }
        private Color _sigColor2 = Color.Transparent;
        public Color SigColor3
        {
            get { return _sigColor3; }
            set
            {
                _sigColor3 = value;
                OnPropertyChanged("SigColor3");
            }
        }
        private Color _sigColor3 = Color.Transparent;
        /// <summary>
        /// IsLoading, LoadingText, LoadingBackColor and IsLoadingTextVisible drive the status
        /// banner: gray while working, red for an error followed by "tap to retry", and green after
        /// a stop without an error.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }
        private bool _isLoading;
        public string LoadingText
        {
            get { return _loadingText; }
            set
            {
                _loadingText = value;
                OnPropertyChanged("LoadingText");
            }
        }
        private string _loadingText;
        public Color LoadingBackColor
        {
            get { return _loadingBackColor; }
            set
            {
                _loadingBackColor = value;
                OnPropertyChanged("LoadingBackColor");
            }
        }
        private Color _loadingBackColor;
        public bool IsLoadingTextVisible
        {
            get { return _isLoadingTextVisible; }
            set
            {
                _isLoadingTextVisible = value;
                OnPropertyChanged("IsLoadingTextVisible");
            }
        }
        private bool _isLoadingTextVisible;
        #endregion
        #region Wifi
        /// <summary>
        /// The matched access point whose favorite defines the target area; the position handler
        /// reads it on every position update, and StopScan clears it on the main thread.
        /// </summary>
        public WifiData CurrentwifiData { get { return _CurrentwifiData; } set { _CurrentwifiData = value; } }
        private WifiData _CurrentwifiData;
        #endregion
        #region Location
        /// <summary>
        /// Latest reported position, used only for the distance check; cleared by StopScan and by
        /// RefreshCommand.
        /// </summary>
        private Position _lastPosition = null;
        /// <summary>
        /// The pending location-permission request; RefreshCommand waits for it before restarting,
        /// and StopScan clears it.
        /// </summary>
        private Task<bool> _permissionTask;
        #endregion

        /// <summary>
        /// Held by WifiConnectionChanged and CrossLocationManager_PositionChanged, so the
        /// _isNavigated check and NavigateToPhotoPage's setting of it happen as one step and two
        /// events cannot both navigate.
        /// </summary>
        private object _lockWifi = new object();
        /// <summary>
        /// Set by NavigateToPhotoPage. While it is true, appearing or resuming starts no scan, so
        /// after returning from the clocking page the screen stays idle until the user taps to
        /// refresh.
        /// </summary>
        private bool _isNavigated;
        // True between appearing (or resume) and disappearing (or sleep).
        private bool _isShown;
        // True while the one-second timer runs, so a second load starts no second timer.
        private bool _isTimerRunning;
        /// <summary>
        /// Platform service resolved through DependencyService; it reports the current connection
        /// and raises the connection-change events.
        /// </summary>
        private ICheckWifiService _checkWifiService;

        public WifiClockinfPage()
        {
            InitializeComponent();
            // RaiseChild moves each view to the top in turn, so loading_layout, raised last, is
            // drawn above the others.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(finding_img_layout);
            absLayout.RaiseChild(btm_layout);
            absLayout.RaiseChild(loading_layout);
            _checkWifiService = DependencyService.Get<ICheckWifiService>();
            // The page is its own binding source, so the XAML binds directly to the properties
            // declared here.
            BindingContext = this;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _isShown = true;
            // A page that has already navigated does not rescan automatically; RefreshCommand
            // clears the flag.
            if (!_isNavigated) StartScan();
        }
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            _isShown = false;
            // Leaving the page ends the scan; when nothing is being found this call changes
            // nothing.
            StopScan();
        }

        /// <summary>
        /// Sleep and resume mirror disappearing and appearing, so monitoring stops while the app is
        /// in the background.
        /// </summary>
        public void OnSleep()
        {
            _isShown = false;
            StopScan();
        }

        public void OnResume()
        {
            _isShown = true;
            if (!_isNavigated) StartScan();
        }

        private void WifiConnectionLost(object sender, EventArgs e)
        {
            // Stops only the service's monitoring; the event subscription and the banner are left
            // as they are.
            _checkWifiService.StopMonitoringWifi();
        }
        /// <summary>
        /// Three outcomes: a known access point with a favorite moves on to the location stage, a
        /// known one without a favorite navigates at once, and an unknown one leaves monitoring
        /// running with a mismatch message. A null or disconnected event ends the scan.
        /// </summary>
        private void WifiConnectionChanged(object sender, Models.WifiModel e)
        {
            lock (_lockWifi)
            {
                if (e != null && e.IsConnected)
                {
                    var wifiData = lstWifi.FirstOrDefault(x => x.bssid == e.AccsessPointMaccAddress);
                    if (wifiData != null)
                    {
                        // A favorite means the phone must also be inside the favorite's area
                        // before clocking.
                        if (wifiData.favorite != null)//clocking project
                        {
                            CurrentwifiData = wifiData;
                            // If listening already runs, its PositionChanged subscription keeps
                            // working, so only the banner is refreshed.
                            if (!CrossLocationManager.IsListening)
                            {
                                // Not awaited: the permission prompt and the start of listening
                                // continue after the lock is released.
                                RequestPermissionAsync(true);
                            }
                            else
                            {
                                Device.BeginInvokeOnMainThread(() => {
                                    this.IsLoading = false;
                                    this.LoadingText = LocaleResource.WaitingForEnteredPresetAreas;
                                    LoadingBackColor = Color.Gray;
                                    this.IsLoadingTextVisible = true;
                                    this.IsFinding = true;
                                });
                            }
                        }
                        else
                        {
                            //If is not navigate to Photo page.
                            if (!_isNavigated)
                            {
                                // A known access point without a favorite clocks at the current
                                // server time with no location check.
                                if (ServerTime != null)
                                {
                                    NavigateToPhotoPage(wifiData, ServerTime.Value);
                                }
                                else
                                {
                                    StopScan(LocaleResource.ServerTimeError);
                                }
                            }
                        }
                    }
                    else
                    {
                        // Monitoring stays on and IsFinding stays true, so joining a listed
                        // network later still triggers navigation.
                        Device.BeginInvokeOnMainThread(() => {
                            IsLoading = false;
                            LoadingText = LocaleResource.CurrentConnectionNotMacth;
                            LoadingBackColor = Color.Gray;
                            IsLoadingTextVisible = true;
                            IsFinding = true;
                        });
                    }
                }
                else
                {
                    // Losing the connection ends the whole scan and shows a red banner.
                    StopScan(LocaleResource.NoWifiConnection);
                }
            }
        }
        private async void StartScan()
        {
            // IsFinding is untouched here, so a tap on the banner can start a new scan through
            // RefreshCommand.
            if (!_checkWifiService.HasWifiConnection())
            {
                Device.BeginInvokeOnMainThread(() => {
                    IsLoading = false;
                    IsLoadingTextVisible = true;
                    LoadingText = LocaleResource.NoWifiConnection + Environment.NewLine + LocaleResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            // The page can be left while this await runs; the _isShown check below covers that
            // case.
            var taskResult = await LoadingAndInitialData();
            // The text was already made visible by LoadingAndInitialData, so only the message and
            // color change.
            if (!taskResult.Result)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    LoadingText = taskResult.Message + Environment.NewLine + LocaleResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            // The IsMonitoring guard keeps a second StartScan from attaching WifiConnectionChanged
            // twice. A double handler would raise two navigations for one connection event. A page
            // that left while the data loaded starts nothing; appearing again starts a new scan.
            if (!_checkWifiService.IsMonitoring && _isShown)
            {
                _checkWifiService.StartMonitoringWifi(1000);
                _checkWifiService.WifiConnectionChanged += WifiConnectionChanged;
                // Cleared here as well, so a scan started from OnResume or RefreshCommand can
                // navigate again.
                _isNavigated = false;
                Device.BeginInvokeOnMainThread(() => {
                    IsLoading = false;
                    IsLoadingTextVisible = true;
                    LoadingText = LocaleResource.FindingWifi;
                    LoadingBackColor = Color.Gray;
                    IsFinding = true;
                });
            }
        }
        /// <summary>
        /// Has effect only while IsFinding is true. A blank error gives a green "tap to scan"
        /// banner; any other error gives red text with the error, a line break and "tap to retry".
        /// Clearing ServerTime ends the timer on its next tick.
        /// </summary>
        private async void StopScan(string error = "")
        {
            if (IsFinding)
            {
                CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                CrossLocationManager.PositionError -= CrossLocationManager_PositionError;

                _checkWifiService.StopMonitoringWifi();
                _checkWifiService.WifiConnectionChanged -= WifiConnectionChanged;
                // Awaited so that listening has stopped before the main-thread block resets the
                // state and sets IsFinding to false.
                await CrossLocationManager.StopListeningAsync();

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    ServerTime = null;
                    _lastPosition = null;
                    LoadingText = string.IsNullOrWhiteSpace(error) ? LocaleResource.TapToScan : string.Join(Environment.NewLine, new string[] { error, LocaleResource.TapToRetry });
                    LoadingBackColor = string.IsNullOrWhiteSpace(error) ? Color.Green : Color.Red;
                    IsLoadingTextVisible = true;
                    IsFinding = false;
                    _permissionTask = null;
                    CurrentwifiData = null;
                });
            }
        }
        /// <summary>
        /// Any location error ends the scan with a red banner.
        /// </summary>
        private void CrossLocationManager_PositionError(object sender, PositionErrorEventArgs e)
        {
            StopScan(LocaleResource.LocationError);
        }
        /// <summary>
        /// Navigates once the reported position lies within the favorite's radius in meters. For
        /// example, a distance of 0.12 km gives 120 m, which passes for a radius of "150" and fails
        /// for "100". If the radius, latitude or longitude does not parse, no position ever passes
        /// and the page keeps waiting.
        /// </summary>
        private void CrossLocationManager_PositionChanged(object sender, PositionEventArgs e)
        {
            lock (_lockWifi)
            {
                //If is not navigate to Photo page.
                if (!_isNavigated)
                {
                    _lastPosition = e.Position;
                    if (CurrentwifiData.favorite != null &&//should not be null.
                             Double.TryParse(CurrentwifiData.favorite.radius, out var radius) &&
                             Double.TryParse(CurrentwifiData.favorite.gpsLat, out var lat) &&
                             Double.TryParse(CurrentwifiData.favorite.gpsLong, out var lon) &&
                             GeolocatorUtils.CalculateDistance(_lastPosition.Latitude, _lastPosition.Longitude, lat, lon, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 <= radius)
                    {
                        if (ServerTime != null)
                        {
                            NavigateToPhotoPage(CurrentwifiData, ServerTime.Value);
                        }
                        else
                        {
                            StopScan(LocaleResource.ServerTimeError);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The flag is set before the page is pushed, so later events seen under _lockWifi skip
        /// navigation. A faceVerifyMode of "client", compared without regard to case, selects
        /// LuxandClockingPage; any other value, or no profile, selects BLEClockingPhotoPage.
        /// </summary>
        private void NavigateToPhotoPage(WifiData wifi, DateTime serverTime)
        {
            _isNavigated = true;

            if (App.ProfileData != null
                && !string.IsNullOrEmpty(App.ProfileData.faceVerifyMode)
                && App.ProfileData.faceVerifyMode.Equals("client", StringComparison.InvariantCultureIgnoreCase))
            {
                // Null when there is no favorite or the stored coordinate is empty or does not
                // parse; the same rule applies to longitude.
                double? lat = wifi != null
                        && wifi.favorite != null
                        && !string.IsNullOrEmpty(wifi.favorite.gpsLat)
                        && double.TryParse(wifi.favorite.gpsLat, out var _lat)
                    ? (double?)_lat : null;

                double? lon = wifi != null
                        && wifi.favorite != null
                        && !string.IsNullOrEmpty(wifi.favorite.gpsLong)
                        && double.TryParse(wifi.favorite.gpsLong, out var _lon)
                    ? (double?)_lon : null;

                Navigation.PushAsync(new LuxandClockingPage(
                    clockingType: (int)CloudTAAPIv4.Constant.ClockingTypes.Wifi,
                    clockingTime: serverTime,
                    latitude: lat,
                    longitude: lon,
                    address: wifi?.favorite?.gpsLocation ?? string.Empty,
                    serialNo: wifi?.deviceId,
                    deviceTitle: $"{LocaleResource.SSID} {wifi?.name ?? "-"}",
                    isRequirePic: App.ProfileData.iBeaconPicture,
                    showProject: App.ProfileData.useClockingProject,
                    enableFaceVerification: App.ProfileData.detectFace,
                    enableLiveness: App.ProfileData.enableLiveness,
                    similarThresold: App.ProfileData.faceVerifyThreshold / 100d,
                    livenessThresold: App.ProfileData.livenessThreshold,
                    faceWidthRatioMin: App.ProfileData.minFaceWidthRatio,
                    faceWidthRatioMax: App.ProfileData.maxFaceWidthRatio,
                    faceCenterOffsetRatio: App.ProfileData.faceCenterOffsetRatio));
            }
            else
            {
                Navigation.PushAsync(new BLEClockingPhotoPage(wifi, serverTime));
            }
        }

        /// <summary>
        /// Checks permission first. If it is granted and startIfAllGrant is set, listening starts
        /// with a one-second interval and the handlers are subscribed. Otherwise permission is
        /// requested and the request is kept in _permissionTask.
        /// </summary>
        private async void RequestPermissionAsync(bool startIfAllGrant = false)
        {
            bool result = await Helpers.Utility.CheckPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
            // The IsListening check keeps a second call from subscribing the position handlers
            // twice.
            if (result && startIfAllGrant && !CrossLocationManager.IsListening)
            {
                if (await CrossLocationManager.StartListeningAsync(TimeSpan.FromSeconds(1), 1))
                {
                    CrossLocationManager.PositionChanged += CrossLocationManager_PositionChanged;
                    CrossLocationManager.PositionError += CrossLocationManager_PositionError;
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                        LoadingText = LocaleResource.WaitingForEnteredPresetAreas;
                        LoadingBackColor = Color.Gray;
                        IsLoadingTextVisible = true;
                        IsFinding = true;
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                        LoadingText = LocaleResource.StartFindingLocationFail + Environment.NewLine + LocaleResource.TapToRetry;
                        LoadingBackColor = Color.Red;
                    });
                }
            }
            else if (!result)
            {
                _permissionTask = Helpers.Utility.RequestPermissionsAsync(Plugin.Permissions.Abstractions.Permission.Location);
                bool _result = await _permissionTask;
                if (!_result)
                {
                    // After a denial, iOS offers the settings screen, while other platforms offer
                    // a retry, which calls this method again, or a cancel, which ends the scan.
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        // The alert appears only while this page is the current one, so a denial
                        // that arrives after leaving the page shows nothing.
                        if (App.CurrentPageIs(typeof(WifiClockinfPage)))
                        {
                            if (await Application.Current?.MainPage?.DisplayAlert(LocaleResource.PermissionDenied, LocaleResource.msgTryAgain, LocaleResource.GoToSettings, LocaleResource.Cancel))
                            {
                                CrossPermissions.Current.OpenAppSettings();
                            }
                        }
                    }
                    else
                    {
                        if (App.CurrentPageIs(typeof(WifiClockinfPage)))
                        {
                            if (await Application.Current.MainPage.DisplayAlert(LocaleResource.Warning, LocaleResource.msgLocationPermissionRequire, LocaleResource.msgTryAgain, LocaleResource.Cancel))
                            {
                                RequestPermissionAsync(startIfAllGrant);
                            }
                            else
                            {
                                StopScan(LocaleResource.ServerTimeError);
                            }
                        }
                    }
                }
                else if (_result && startIfAllGrant)
                {
                    // A grant obtained through the request starts listening in this call only on
                    // iOS.
                    if (Device.RuntimePlatform == Device.iOS && !CrossLocationManager.IsListening)
                    {
                        if (await CrossLocationManager.StartListeningAsync(TimeSpan.FromSeconds(1), 1))
                        {
                            CrossLocationManager.PositionChanged += CrossLocationManager_PositionChanged;
                            CrossLocationManager.PositionError += CrossLocationManager_PositionError;
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsLoading = false;
                                LoadingText = LocaleResource.WaitingForEnteredPresetAreas;
                                LoadingBackColor = Color.Gray;
                                IsLoadingTextVisible = true;
                                IsFinding = true;
                            });
                        }
                        else
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsLoading = false;
                                LoadingText = LocaleResource.StartFindingLocationFail + Environment.NewLine + LocaleResource.TapToRetry;
                                LoadingBackColor = Color.Red;
                            });
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Loads the access-point list first and the server time second; each failure returns a
        /// TaskResult carrying its message, and StartScan shows that message. The time is parsed
        /// with en-US culture rules, so month-first dates are expected.
        /// </summary>
        private async Task<Models.TaskResult> LoadingAndInitialData()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
                IsLoadingTextVisible = true;
                LoadingText = LocaleResource.LoadingInitData;
                LoadingBackColor = Color.Gray;
            });

            var statusWifi = await MobileTA_API_Service.Wifi_get();
            // An empty list or missing data counts as failure, so a scan never runs with no access
            // points to match.
            if (statusWifi.Data is List<WifiData> lstResult && lstResult.Count > 0)
            {
                lstWifi = lstResult;
            }
            else
            {
                return new Models.TaskResult(false, LocaleResource.WifiNotFound);
            }
            var statusServerTime = await MobileTA_API_Service.GetServerTime();
            if (!statusServerTime.Success)
            {
                return new Models.TaskResult(false, LocaleResource.LoadingInitDataFail);
            }
            if (statusServerTime.Data is ServerTimeData _ServerTime && DateTime.TryParse(_ServerTime.localTime, new CultureInfo("en-US"), DateTimeStyles.None, out var serverTime))
            {
                ServerTime = serverTime;
                // The timer starts here unless one still runs, which then counts on from this
                // time.
                StartTimer();
                return new Models.TaskResult(true);
            }
            return new Models.TaskResult(false, LocaleResource.LoadingInitDataFail);
        }
        /// <summary>
        /// The flag keeps repeated loads from stacking timers. Returning true from the callback
        /// schedules another tick one second later; once ServerTime is null, the callback clears
        /// the flag and stops, so a later load can start a fresh timer.
        /// </summary>
        private void StartTimer()
        {
            if (_isTimerRunning) return;
            _isTimerRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), () =>
            {
                if (ServerTime != null)
                {
                    ServerTime = ServerTime.Value + TimeSpan.FromSeconds(1);
                    SetSignalDisplay();
                    return true;
                }
                SetSignalDisplay();
                _isTimerRunning = false;
                return false;
            });
        }
        /// <summary>
        /// Steps the bars once per tick: none, then one, then two, then three, then back to none, a
        /// four-second cycle. Any other combination also resets to none, and every bar is hidden
        /// when no scan is active.
        /// </summary>
        private void SetSignalDisplay()
        {
            if (IsFinding)
            {
                if (!SigVisible1 && !SigVisible2 && !SigVisible3)
                {
                    SigVisible1 = true;
                }
                else if (SigVisible1 && !SigVisible2 && !SigVisible3)
                {
                    SigVisible2 = true;
                }
                else if (SigVisible1 && SigVisible2 && !SigVisible3)
                {
                    SigVisible3 = true;
                }
                else
                {
                    SigVisible1 = SigVisible2 = SigVisible3 = false;
                }
            }
            else
            {
                SigVisible1 = SigVisible2 = SigVisible3 = false;
            }
        }
        /// <summary>
        /// A new Command is built on each read. Taps are ignored while a scan runs; otherwise both
        /// branches tear down location and Wi-Fi monitoring and start a fresh scan.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    //If started finding ignore clicking.
                    if (!IsFinding)
                    {
                        _isNavigated = false;
                        // Task.IsCompleted is also true for faulted and canceled tasks, so this
                        // test passes only while the permission request is still pending.
                        if (_permissionTask != null &&
                            !_permissionTask.IsFaulted &&
                            !_permissionTask.IsCompleted &&
                            !_permissionTask.IsCanceled)
                        {
                            // Waits for the user to answer the permission prompt, so the restart
                            // below does not overlap with it.
                            await Task.WhenAll(_permissionTask);

                            await CrossLocationManager.StopListeningAsync();
                            CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                            CrossLocationManager.PositionError -= CrossLocationManager_PositionError;

                            _checkWifiService.StopMonitoringWifi();
                            _checkWifiService.WifiConnectionChanged -= WifiConnectionChanged;
                            _lastPosition = null;
                            StartScan();
                        }
                        else
                        {
                            await CrossLocationManager.StopListeningAsync();
                            CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                            CrossLocationManager.PositionError -= CrossLocationManager_PositionError;

                            _checkWifiService.StopMonitoringWifi();
                            _checkWifiService.WifiConnectionChanged -= WifiConnectionChanged;
                            _lastPosition = null;
                            StartScan();
                        }
                    }
                });
            }
        }
    }
}
