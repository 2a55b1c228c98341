            /*
             * Finds the beacons configured on the server and, once the user is at one, opens a
             * clocking photo page. The constructor, OnAppearing, OnResume and RefreshCommand all
             * call StartAsync. StartAsync checks permissions, Bluetooth and GPS, then loads the
             * beacon list and the server time. After that it starts location updates, beacon
             * region monitoring and a one-second timer. A region-entered event either navigates at
             * once, for a beacon without a preset area, or adds the beacon to a waiting list that
             * each position update checks against GPS radii. _isNavigated blocks a second
             * navigation, and StopAsync removes the listeners when the page disappears, the app
             * sleeps or a position error arrives.
             */
            using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;

using MobileTAv4.API;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using MobileTAv4.Resources.Language;
using ZXing.Aztec;
using Newtonsoft.Json;
using MobileTAv4.Models;
using Plugin.BLE.Abstractions;
using Plugin.BLE;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MobileTAv4.Services.BeaconServices;
using System.Windows.Input;
using Plugin.Geolocator.Abstractions;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BLEClockingPage : ContentPage, IPageLifecycle
    {
        /// <summary>
        /// Colors of the three signal bars. They stay transparent until the matching SigVisible
        /// setter assigns a shade.
        /// </summary>
        private Color _sigColor1 = Color.Transparent;
        private Color _sigColor2 = Color.Transparent;
        private Color _sigColor3 = Color.Transparent;

        /// <summary>
        /// The timer advances this clock by one second per tick. Null means no valid server time,
        /// and the timer stops on its next tick when it sees null.
        /// </summary>
        private DateTime? _serverTime { set; get; }
        private DateTime? ServerTime
        {
            set
            {
                _serverTime = value;
                OnPropertyChanged("ServerTime");
            }
            get { return _serverTime; }
        }
        private Color _loadingBackColor;
        /// <summary>
        /// Bound through BindingContext = this. Each setter raises OnPropertyChanged with a literal
        /// name, so renaming a property means changing that string to match.
        /// </summary>
        public Color LoadingBackColor
        {
            set { _loadingBackColor = value; OnPropertyChanged("LoadingBackColor"); }
            get { return _loadingBackColor; }
        }

        private string _loadingText;
        public string LoadingText
        {
            set { _loadingText = value; OnPropertyChanged("LoadingText"); }
            get { return _loadingText; }
        }
        private bool _isLoadingTextVisible;
        public bool IsLoadingTextVisible
        {
            set { _isLoadingTextVisible = value; OnPropertyChanged("IsLoadingTextVisible"); }
            get { return _isLoadingTextVisible; }
        }
        private bool _isFinding;
        public bool IsFinding
        {
            set { _isFinding = value; OnPropertyChanged("IsFinding"); }
            get { return _isFinding; }
        }
        private bool _sigVisible1;
        /// <summary>
        /// Setting a SigVisible flag also sets its SigColor, so SetSignalDisplay animates the bars
        /// just by toggling these flags.
        /// </summary>
        public bool SigVisible1
        {
            set
            {
                _sigVisible1 = value;
                SigColor1 = _sigVisible1 ? Color.FromHex("#404040") : Color.Transparent;
                OnPropertyChanged("SigVisible1");
            }
            get { return _sigVisible1; }
        }
        private bool _sigVisible2;
        public bool SigVisible2
        {
            set
            {
                _sigVisible2 = value;
                SigColor2 = _sigVisible2 ? Color.FromHex("#606060") : Color.Transparent;
                OnPropertyChanged("SigVisible2");
            }
            get { return _sigVisible2; }
        }
        private bool _sigVisible3;
        public bool SigVisible3
        {
            set
            {
                _sigVisible3 = value;
                SigColor3 = _sigVisible3 ? Color.FromHex("#808080") : Color.Transparent;
                OnPropertyChanged("SigVisible3");
            }
            get { return _sigVisible3; }
        }
        public Color SigColor1
        {
            set { _sigColor1 = value; OnPropertyChanged("SigColor1"); }
            get { return _sigColor1; }
        }
        public Color SigColor2
        {
            set { _sigColor2 = value; OnPropertyChanged("SigColor2"); }
            get { return _sigColor2; }
        }
        public Color SigColor3
        {
            set { _sigColor3 = value; OnPropertyChanged("SigColor3"); }
            get { return _sigColor3; }
        }

        /// <summary>
        /// Each read builds a new Command. A tap while a scan or a load is in progress does
        /// nothing. StartAsync is async void and is not awaited, so the command returns straight
        /// away.
        /// </summary>
        public ICommand RefreshCommand => new Command(async () =>
        {
            if (!IsFinding && !IsLoading)
            {
                // scan
                StartAsync();
            }
        });

        private bool _isLoading;
        public bool IsLoading
        {
            set { _isLoading = value; OnPropertyChanged("IsLoading"); }
            get { return _isLoading; }
        }

        /// <summary>
        /// Shared beacon manager instance, taken from CrossBeaconManager.Current in the
        /// constructor.
        /// </summary>
        private readonly IBeaconManager _bleMangager;
        /// <summary>
        /// Replaced by LoadingAndInitialData only when the server returns a non-empty list.
        /// Otherwise the previous list is kept.
        /// </summary>
        private List<IBeaconReaderData> _beaconList = new List<IBeaconReaderData>();
        /// <summary>
        /// Reset to a fresh instance by the stop methods. The region handlers declare a local of
        /// the same name, so they never assign this field.
        /// </summary>
        private IBeaconReaderData _foundedBeacon = new IBeaconReaderData();
        /// <summary>
        /// Set to true by NavigateToPhotoPage. While it is true, region and position events are
        /// ignored and OnAppearing and OnResume do not restart. StartScan2 sets it back to false
        /// when it starts monitoring.
        /// </summary>
        private bool _isNavigated;
        private Position _lastPosition;
        /// <summary>
        /// True while the waiting alert is on screen. The timer stops counting toward the next
        /// alert during that time.
        /// </summary>
        private bool _onShowAler = false;
        private TimeSpan _alertInterval = TimeSpan.FromSeconds(30);
        /// <summary>
        /// Seconds counted since the last alert or since the last StartTimer call. It is compared
        /// against _alertInterval.
        /// </summary>
        private TimeSpan _timerSpanCount = TimeSpan.FromSeconds(0);
        private object _lockLocation = new object();
        private bool _isTimerRunning;
        /// <summary>
        /// Re-entry guard for StartAsync. Only the finally block clears it, so every early return
        /// also resets it.
        /// </summary>
        private bool _isStarting;

        /// <summary>
        /// Preset-area beacons whose region has been entered while the user is not yet confirmed
        /// inside their GPS radius. Position updates read this list and region-left events shrink
        /// it.
        /// </summary>
        private List<IBeaconReaderData> _waitEnterPresetBLE = new List<IBeaconReaderData>();

        public BLEClockingPage()
        {
            InitializeComponent();

            // RaiseChild moves a child to the top of the z-order. The raise order leaves
            // loading_layout above the other three layers.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(finding_img_layout);
            absLayout.RaiseChild(btm_layout);
            absLayout.RaiseChild(loading_layout);

            BindingContext = this;
            _bleMangager = CrossBeaconManager.Current;
            // Scanning starts from the constructor, and OnAppearing calls StartAsync again. If the
            // first run is still awaiting, the _isStarting guard makes the second call return at
            // once.
            StartAsync();
        }

        /// <summary>
        /// Each check that fails shows a red message ending in TapToRetry and returns, so a tap
        /// through RefreshCommand runs the whole sequence again. The order is Android BLE
        /// permission, location permission, Bluetooth, GPS, server data, then location listening,
        /// monitoring and the timer.
        /// </summary>
        private async void StartAsync()
        {
            if (_isStarting)
                return;
            _isStarting = true;
            try
            {
                if (Device.RuntimePlatform == "Android")
                {
                    // The Bluetooth permission request on Android goes through a platform service
                    // resolved by DependencyService. Other platforms skip this step.
                    var permissionStatus = await DependencyService.Get<IBLEPermission>().RequestPermissionAsync();
                    if (permissionStatus != Xamarin.Essentials.PermissionStatus.Granted)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsLoading = false;
                            IsLoadingTextVisible = true;
                            LoadingText = $"{LocaleResource.PermissionDenied}{Environment.NewLine}{LocaleResource.TapToRetry}";
                            LoadingBackColor = Color.Red;
                        });
                        return;
                    }
                }
                // Location permission is requested only when the check fails. A denial ends the
                // start with the same red message used for the Bluetooth permission.
                if (!(await Helpers.Utility.CheckPermissionsAsync(new Plugin.Permissions.Abstractions.Permission[] { Plugin.Permissions.Abstractions.Permission.Location })))
                {
                    if (!await Helpers.Utility.RequestPermissionsAsync(new Plugin.Permissions.Abstractions.Permission[] { Plugin.Permissions.Abstractions.Permission.Location }))
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsLoading = false;
                            IsLoadingTextVisible = true;
                            LoadingText = $"{LocaleResource.PermissionDenied}{Environment.NewLine}{LocaleResource.TapToRetry}";
                            LoadingBackColor = Color.Red;
                        });
                        return;
                    }
                }
                if (!Plugin.BLE.CrossBluetoothLE.Current.IsOn || !CrossBluetoothLE.Current.IsAvailable)
                {
                    // Wait for 1 second to evaluate the device state a second time; on Xiaomi devices the first IsOn state always returns false.
                    await Task.Delay(1000);
                    if (!Plugin.BLE.CrossBluetoothLE.Current.IsOn || !CrossBluetoothLE.Current.IsAvailable)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsLoading = false;
                            IsLoadingTextVisible = true;
                            LoadingText = $"{LocaleResource.msgPleaseTurnOnBluetooth}{Environment.NewLine}{LocaleResource.TapToRetry}";
                            LoadingBackColor = Color.Red;
                        });
                        return;
                    }
                }
                // Location services must be ready before the server data is loaded.
                if (!CrossLocationManager.IsGeolocatorReady)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                        IsLoadingTextVisible = true;
                        LoadingText = $"{LocaleResource.msgPleaseTurnOnGPS}{Environment.NewLine}{LocaleResource.TapToRetry}";
                        LoadingBackColor = Color.Red;
                    });
                    return;
                }

                // Gray marks a normal in-progress state, while red marks a failure the user can
                // retry by tapping.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = true;
                    IsLoadingTextVisible = true;
                    LoadingText = LocaleResource.LoadingInitData;
                    LoadingBackColor = Color.Gray;
                });

                // Fills _beaconList and ServerTime, and already starts the timer. A failed result
                // shows its message in red and stops here.
                TaskResult ret = await LoadingAndInitialData();

                if (!ret.Result)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                        IsLoadingTextVisible = true;
                        LoadingText = $"{ret.Message}{Environment.NewLine}{LocaleResource.TapToRetry}";
                        LoadingBackColor = Color.Red;
                    });

                    return;
                }

                if (!CrossLocationManager.IsListening)
                {
                    // Uses Plugin.Geolocator updates at most once a second and after at least one
                    // meter of movement, without heading. The handlers are attached only when
                    // listening actually starts.
                    if (await CrossLocationManager.StartListeningAsync(TimeSpan.FromSeconds(1), 1, false))
                    {
                        CrossLocationManager.PositionChanged += CrossLocationManager_PositionChanged;
                        CrossLocationManager.PositionError += CrossLocationManager_PositionError;
                    }
                }

                StartScan2();

                // The timer is already running from LoadingAndInitialData, so this call only
                // resets the alert countdown to zero.
                StartTimer();
            }
            finally
            {
                // Runs on every exit path, including exceptions, so a later StartAsync call is
                // never locked out.
                _isStarting = false;
            }
        }

        /// <summary>
        /// Removes the location handlers and stops listening, then StopScan2 stops beacon
        /// monitoring and resets the page state. Like StartAsync, it is async void and callers do
        /// not wait for it.
        /// </summary>
        private async void StopAsync()
        {
            if (CrossLocationManager.IsListening)
            {
                CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                CrossLocationManager.PositionError -= CrossLocationManager_PositionError;
                await CrossLocationManager.StopListeningAsync();
            }

            StopScan2();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // After a navigation, coming back to this page does not restart scanning. The user has
            // to tap, which reaches StartScan2 and clears _isNavigated.
            if (!_isNavigated)
                StartAsync();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Also runs when a photo page is pushed on top, so monitoring is stopped while that
            // page is shown.
            StopAsync();
        }

        /// <summary>
        /// IPageLifecycle hooks: sleep stops scanning, and resume restarts it under the same
        /// _isNavigated rule as OnAppearing.
        /// </summary>
        public void OnSleep()
        {
            StopAsync();
        }

        public void OnResume()
        {
            if (!_isNavigated)
                StartAsync();
        }

        /// <summary>
        /// Any position error stops both location updates and beacon monitoring.
        /// </summary>
        private void CrossLocationManager_PositionError(object sender, PositionErrorEventArgs e)
        {
            StopAsync();
        }

        /// <summary>
        /// Under _lockLocation, picks the nearest waiting preset beacon whose radius contains the
        /// current position. For example, with radii 100 and 50 and distances of 80 and 30 meters,
        /// both qualify and the one at 30 is chosen. Entries whose radius, latitude or longitude
        /// fail to parse are skipped.
        /// </summary>
        private void CrossLocationManager_PositionChanged(object sender, PositionEventArgs e)
        {
            lock (_lockLocation)
            {
                if (_isNavigated)
                    return;

                _lastPosition = e.Position;
                if (_waitEnterPresetBLE != null && _waitEnterPresetBLE.Count > 0)
                {
                    //Find Nearest waitEnterPresetBLE
                    double? minDist = null;
                    IBeaconReaderData found = null;
                    foreach (var item in _waitEnterPresetBLE)
                    {
                        if (item.favorite != null &&
                            double.TryParse(item.favorite.radius, out double radius) &&
                            double.TryParse(item.favorite.gpsLat, out double lat) &&
                            double.TryParse(item.favorite.gpsLong, out double @long))
                        {
                            // The distance comes in kilometers and is multiplied by 1000, so
                            // radius is compared as a number of meters.
                            double dist = GeolocatorUtils.CalculateDistance(_lastPosition.Latitude, _lastPosition.Longitude, lat, @long, GeolocatorUtils.DistanceUnits.Kilometers) * 1000;
                            if (dist <= radius)
                            {
                                if (minDist == null || minDist.Value > dist)
                                {
                                    minDist = dist;
                                    found = item;
                                }
                            }
                        }
                    }
                    // Without a server time, nothing happens, and the next position update tries
                    // again.
                    if (found != null)
                    {
                        // found in preset area
                        if (ServerTime != null)
                            NavigateToPhotoPage(found, ServerTime.Value);
                    }
                }

            }

        }

        /// <summary>
        /// Sets _isNavigated before pushing, so region and position events that arrive later return
        /// early. Profiles with faceVerifyMode "client", in any letter case, go to the
        /// face-verification page. Every other profile goes to the plain photo page.
        /// </summary>
        private void NavigateToPhotoPage(IBeaconReaderData beacon, DateTime serverTime)
        {
            _isNavigated = true;
            if (App.ProfileData != null &&
                !string.IsNullOrEmpty(App.ProfileData.faceVerifyMode) &&
                App.ProfileData.faceVerifyMode.Equals("client", StringComparison.InvariantCultureIgnoreCase))
            {
                // Latitude and longitude become null when the beacon, its favorite or the text is
                // missing, or when the text does not parse.
                double? lat = (beacon == null || beacon.favorite == null || string.IsNullOrEmpty(beacon.favorite.gpsLat) || !double.TryParse(beacon.favorite.gpsLat, out var xLat)) ? null : (double?)xLat;
                double? @long = (beacon == null || beacon.favorite == null || string.IsNullOrEmpty(beacon.favorite.gpsLong) || !double.TryParse(beacon.favorite.gpsLong, out var xLong)) ? null : (double?)xLong;
                Navigation.PushAsync(new LuxandClockingPage(
                    (int)CloudTAAPIv4.Constant.ClockingTypes.BLE,
                    serverTime,
                    null,
                    lat,
                    @long,
                    beacon?.favorite?.gpsLocation ?? string.Empty,
                    null,
                    beacon?.deviceId,
                    string.Format("{0} {1}", LocaleResource.lblBLEName, beacon?.name ?? "-"),
                    null,
                    null,
                    App.ProfileData.iBeaconPicture,
                    App.ProfileData.useClockingProject,
                    false, // useRetrieveLocation
                    App.ProfileData.detectFace,
                    App.ProfileData.enableLiveness,
                    App.ProfileData.faceVerifyThreshold / 100.0,
                    App.ProfileData.livenessThreshold,
                    App.ProfileData.minFaceWidthRatio,
                    App.ProfileData.maxFaceWidthRatio,
                    App.ProfileData.faceCenterOffsetRatio));
            }
            else
                Navigation.PushAsync(new BLEClockingPhotoPage(beacon, serverTime));
        }

        /// <summary>
        /// Follows the same steps as StartScan2: refresh the text if a scan is already running,
        /// otherwise subscribe and monitor each beacon, or report that none were found.
        /// </summary>
        private void StartScan()
        {
            if (IsFinding || CrossBeaconManager.Current.IsMonitoring)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    LoadingText = LocaleResource.OnBeaconFinding;
                    LoadingBackColor = Color.Gray;
                    IsLoadingTextVisible = true;
                    IsFinding = true;
                });

                return;
            }

            if (_beaconList != null && _beaconList.Count > 0)
            {
                _onShowAler = false;
                _isNavigated = false;

                CrossBeaconManager.Current.RegionEntered += Current_RegionEntered;
                CrossBeaconManager.Current.RegionLeft += Current_RegionLeft;

                foreach (var item in _beaconList)
                {
                    if (ushort.TryParse(item.major, out ushort x) && ushort.TryParse(item.minor, out ushort y))
                        _bleMangager.StartMonitoring(new XRegion(item.deviceId, item.uuid, x, y));
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    LoadingText = LocaleResource.OnBeaconFinding;
                    LoadingBackColor = Color.Gray;
                    IsLoadingTextVisible = true;
                    IsFinding = true;
                });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                ServerTime = null;
                LoadingText = LocaleResource.BeaconNotFound;
                LoadingBackColor = Color.Gray;
                IsLoadingTextVisible = true;
                IsFinding = false;
            });
        }

        /// <summary>
        /// If a scan is already running, only the finding message is restored. Handlers are
        /// subscribed before monitoring starts, so region events raised during setup are handled.
        /// </summary>
        private void StartScan2()
        {
            if (IsFinding || CrossBeaconManager.Current.IsMonitoring)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    LoadingText = LocaleResource.OnBeaconFinding;
                    LoadingBackColor = Color.Gray;
                    IsLoadingTextVisible = true;
                    IsFinding = true;
                });

                return;
            }

            if (_beaconList != null && _beaconList.Count > 0)
            {
                _onShowAler = false;
                _isNavigated = false;

                CrossBeaconManager.Current.RegionEntered += Current_RegionEntered;
                CrossBeaconManager.Current.RegionLeft += Current_RegionLeft;

                foreach (var item in _beaconList)
                {
                    // Major and minor must parse as ushort, 0 to 65535. A beacon with major
                    // "70000" or a blank minor is not monitored, but it can still match in the
                    // handlers.
                    if (ushort.TryParse(item.major, out ushort x) && ushort.TryParse(item.minor, out ushort y))
                        _bleMangager.StartMonitoring(new XRegion(item.deviceId, item.uuid, x, y));
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    LoadingText = LocaleResource.OnBeaconFinding;
                    LoadingBackColor = Color.Gray;
                    IsLoadingTextVisible = true;
                    IsFinding = true;
                });
                return;
            }

            // With no beacons, ServerTime is cleared, which makes the timer stop on its next tick.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                ServerTime = null;
                LoadingText = LocaleResource.BeaconNotFound;
                LoadingBackColor = Color.Gray;
                IsLoadingTextVisible = true;
                IsFinding = false;
            });
        }

        /// <summary>
        /// Runs only while a scan is in progress. Otherwise it does nothing.
        /// </summary>
        private async void StopScan(string error = "")
        {
            if (IsFinding)
            {
                await CrossLocationManager.StopListeningAsync();
                CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                CrossLocationManager.PositionError -= CrossLocationManager_PositionError;

                CrossBeaconManager.Current.StopMonitoring();
                CrossBeaconManager.Current.RegionEntered -= Current_RegionEntered;
                CrossBeaconManager.Current.RegionLeft -= Current_RegionLeft;
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    ServerTime = null;
                    _lastPosition = null;
                    LoadingText = string.IsNullOrWhiteSpace(error) ? LocaleResource.TapToScan : string.Join(Environment.NewLine, error, LocaleResource.TapToRetry);
                    LoadingBackColor = string.IsNullOrWhiteSpace(error) ? Color.Green : Color.Red;
                    IsLoadingTextVisible = true;
                    IsFinding = false;
                });
                lock (_foundedBeacon)
                    _foundedBeacon = new IBeaconReaderData();

                lock (_waitEnterPresetBLE)
                    _waitEnterPresetBLE = new List<IBeaconReaderData>();
            }
        }

        /// <summary>
        /// An empty error shows a green TapToScan prompt. Any error text shows in red, followed by
        /// TapToRetry on a new line. Clearing ServerTime stops the timer, and the waiting list and
        /// found beacon are replaced by new empty instances.
        /// </summary>
        private async void StopScan2(string error = "")
        {
            if (IsFinding || CrossBeaconManager.Current.IsRanging)
            {
                await CrossLocationManager.StopListeningAsync();
                CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                CrossLocationManager.PositionError -= CrossLocationManager_PositionError;

                CrossBeaconManager.Current.StopMonitoring();
                CrossBeaconManager.Current.RegionEntered -= Current_RegionEntered;
                CrossBeaconManager.Current.RegionLeft -= Current_RegionLeft;
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    ServerTime = null;
                    _lastPosition = null;
                    LoadingText = string.IsNullOrWhiteSpace(error) ? LocaleResource.TapToScan : string.Join(Environment.NewLine, error, LocaleResource.TapToRetry);
                    LoadingBackColor = string.IsNullOrWhiteSpace(error) ? Color.Green : Color.Red;
                    IsLoadingTextVisible = true;
                    IsFinding = false;
                });
                lock (_foundedBeacon)
                    _foundedBeacon = new IBeaconReaderData();

                lock (_waitEnterPresetBLE)
                    _waitEnterPresetBLE = new List<IBeaconReaderData>();
            }
        }

        /// <summary>
        /// Matches the region to a configured beacon by UUID, ignoring case, with major and minor
        /// compared as decimal strings. A stored major of "05" therefore does not match a region
        /// major of 5.
        /// </summary>
        private void Current_RegionEntered(object sender, MonitoredRegionEventArgs e)
        {
            if (_isNavigated)
                return;

            var _foundedBeacon = _beaconList != null && _beaconList.Count > 0 ? _beaconList.FirstOrDefault(x => x.uuid.ToLower() == e.Region.UUID.ToLower() && x.major == e.Region.Major.ToString() && x.minor == e.Region.Minor.ToString()) : null;

            if (_foundedBeacon != null)
            {
                if (_foundedBeacon.favorite != null)
                {
                    // This is PresetBLE
                    if (_waitEnterPresetBLE == null || !_waitEnterPresetBLE.Any(x => x.uuid == _foundedBeacon.uuid && x.major == _foundedBeacon.major && x.minor == _foundedBeacon.minor))
                        lock (_waitEnterPresetBLE)
                            _waitEnterPresetBLE.Add(_foundedBeacon);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                        LoadingText = LocaleResource.WaitingForEnteredPresetAreas;

                        LoadingBackColor = Color.Gray;
                        IsLoadingTextVisible = true;
                        IsFinding = true;
                    });
                }
                else if (ServerTime != null)
                {
                    //Clocking in with photo
                    NavigateToPhotoPage(_foundedBeacon, ServerTime.Value);
                }
                else
                {
                    // error
                    StopScan2(LocaleResource.ServerTimeError);
                }
            }
        }

        /// <summary>
        /// Leaving a region removes that beacon from the waiting list. While others remain, the
        /// waiting message stays, shown in green. Otherwise the page returns to the gray finding
        /// state.
        /// </summary>
        private void Current_RegionLeft(object sender, MonitoredRegionEventArgs e)
        {
            if (_isNavigated)
                return;

            var _foundedBeacon = _beaconList != null && _beaconList.Count > 0 ? _beaconList.FirstOrDefault(x => x.uuid.ToLower() == e.Region.UUID.ToLower() && x.major == e.Region.Major.ToString() && x.minor == e.Region.Minor.ToString()) : null;

            if (_foundedBeacon != null)
            {
                // remove from waiting for entered
                var found = _waitEnterPresetBLE.FirstOrDefault(x => x.uuid == _foundedBeacon.uuid && x.minor == _foundedBeacon.minor && x.major == _foundedBeacon.major);
                if (found != null)
                    lock (_waitEnterPresetBLE)
                        _waitEnterPresetBLE.Remove(found);

                if (_waitEnterPresetBLE != null && _waitEnterPresetBLE.Count > 0)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                        LoadingText = LocaleResource.WaitingForEnteredPresetAreas;

                        LoadingBackColor = Color.Green;
                        IsLoadingTextVisible = true;
                        IsFinding = true;
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;
                        LoadingText = LocaleResource.OnBeaconFinding;
                        LoadingBackColor = Color.Gray;
                        IsLoadingTextVisible = true;
                        IsFinding = true;
                    });
                }
            }
        }

        /// <summary>
        /// Fetches the beacon list, then the server time, in that order. The first failure returns
        /// a result with a message and skips the later steps. A missing or empty beacon list is
        /// reported as BeaconNotFound.
        /// </summary>
        private async Task<TaskResult> LoadingAndInitialData()
        {
            ResponseObject rsp = await MobileTA_API_Service.GetIBeaconReaders();
            if (!rsp.Success)
                return new TaskResult(false, LocaleResource.BeaconNotFound);

            if (rsp.Data is List<IBeaconReaderData> data && data.Count > 0)
            {
                _beaconList = data;
            }
            else
            {
                return new TaskResult(false, LocaleResource.BeaconNotFound);
            }

            rsp = await MobileTA_API_Service.GetServerTime();
            if (!rsp.Success)
                return new TaskResult(false, LocaleResource.LoadingInitDataFail);

            var d = rsp.Data as ServerTimeData;
            // Parsed with the en-US culture, so numeric dates are read month first, whatever the
            // device locale is.
            if (d == null || !DateTime.TryParse(d.localTime, new System.Globalization.CultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out var st))
                return new TaskResult(false, LocaleResource.LoadingInitDataFail);

            ServerTime = st;
            // The clock starts ticking here, before scanning begins, so ServerTime stays current
            // until a navigation uses it.
            StartTimer();
            return new TaskResult(true);
        }

        /// <summary>
        /// Each call resets the alert countdown, but only one device timer runs at a time. A tick
        /// that finds ServerTime null returns false, which ends the timer and clears
        /// _isTimerRunning so a later call can start a new one.
        /// </summary>
        private void StartTimer()
        {
            _timerSpanCount = TimeSpan.FromSeconds(0);
            if (_isTimerRunning)
                return;
            _isTimerRunning = true;
            Device.StartTimer(TimeSpan.FromSeconds(1), (Func<bool>)(() =>
            {
                // Counting pauses while the alert is open. After 30 ticks without an alert, the
                // count returns to zero and the alert is shown.
                if (!_onShowAler)
                {
                    _timerSpanCount += TimeSpan.FromSeconds(1);
                    if (_timerSpanCount >= _alertInterval)
                    {
                        _timerSpanCount = TimeSpan.FromSeconds(0);
                        DisplayWaitingAlert();
                    }
                }

                if (ServerTime != null)
                {
                    ServerTime = ServerTime.Value.Add(TimeSpan.FromSeconds(1));
                    SetSignalDisplay();
                    return true;
                }
                else
                {
                    SetSignalDisplay();
                    _isTimerRunning = false;
                    return false;
                }
            }));
        }

        private async void DisplayWaitingAlert()
        {
            // Shows nothing when another page is on top, for example after a navigation. The
            // message depends on whether preset-area beacons are still waiting.
            if (App.CurrentPageIs(typeof(BLEClockingPage)) && !_onShowAler)
            {
                _onShowAler = true;
                var txt = (_waitEnterPresetBLE != null && _waitEnterPresetBLE.Count > 0) ? LocaleResource.WaitingPresetTimeout : LocaleResource.WaitingBLETimeout;
                await this.DisplayAlert(LocaleResource.Warning, txt, LocaleResource.msgClose);
                _onShowAler = false;
            }
        }

        /// <summary>
        /// While finding, each tick adds one bar, going from none to one, two, then three, and then
        /// back to none, so the cycle takes four seconds. Outside a scan, all bars are hidden.
        /// </summary>
        private void SetSignalDisplay()
        {
            if (IsFinding)
            {
                if (!SigVisible1 && !SigVisible2 && !SigVisible3)
                    SigVisible1 = true;
                else if (SigVisible1 && !SigVisible2 && !SigVisible3)
                    SigVisible2 = true;
                else if (SigVisible1 && SigVisible2 && !SigVisible3)
                    SigVisible3 = true;
                else
                    SigVisible1 = SigVisible2 = SigVisible3 = false;
            }
            else
                SigVisible1 = SigVisible2 = SigVisible3 = false;
        }

        #region "IPageLifecycle"
        /// <summary>
        /// IPageLifecycle access to the same IsLoading flag that RefreshCommand checks before
        /// starting a scan.
        /// </summary>
        public bool IsPageLoading()
        {
            return IsLoading;
        }

        public void SetPageLoading(bool flag)
        {
            IsLoading = flag;
        }
        #endregion
    }
}
