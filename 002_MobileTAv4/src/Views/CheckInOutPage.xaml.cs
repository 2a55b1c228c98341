using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Plugin.Permissions.Abstractions;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using MobileTAv4.Models;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using MobileTAv4.Resources.Language;
using System.ComponentModel;
using System.Windows.Input;
using System.IO;
using System.Timers;
using Color = Xamarin.Forms.Color;
using Position = Xamarin.Forms.GoogleMaps.Position;
using System.Globalization;
using Plugin.BLE.Abstractions.EventArgs;
using Plugin.Geolocator.Abstractions;

namespace MobileTAv4.Views
{
    // Learn more about making custom code visible in the Xamarin.Forms previewer
    // by visiting https://aka.ms/xamarinforms-previewer

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CheckInOutPage : ContentPage, IMemoryCleaner, INotifyPropertyChanged,IPageLifecycle
    {
        /// <summary>
        /// Debug toggle state: _DebugTapTimeStamp holds the time of the previous tap on the debug
        /// area (null before the first tap), and _DebugTapCount counts consecutive taps that are
        /// each no more than _debugTapInterval apart. See DebugLocation_Tapped.
        /// </summary>
        private DateTime? _DebugTapTimeStamp  = null;
        private int _DebugTapCount = 0;

        /// <summary>
        /// Bound text for the date/time label. It is normally set through the CurrentTime setter,
        /// but both history-mode SetToLocation overloads assign it directly from the stored
        /// record's datetime.
        /// </summary>
        public string DisplayTime
        {
            get { return _displayTime; }
            set
            {
                _displayTime = value;
                OnPropertyChanged(nameof(DisplayTime));
            }
        }

        /// <summary>
        /// Server-derived current time held as UTC. It is filled from the server's utcTime or from
        /// a geocoder's localTime minus its offsets, and StartTimer advances it once per second.
        /// Null means no server time yet, and Clocking refuses to proceed without it.
        /// </summary>
        public DateTime? CurrentTime
        {
            get { return _currentTime; }
            set
            {
                _currentTime = value;
                if (_currentTime.HasValue)
                {
                    // Display time = UTC + tzOffset + dstOffset seconds, with each missing part
                    // counting as 0. Example: 02:00:00 UTC with tzOffset 25200 and dstOffset 0
                    // gives 09:00:00. With no _timezoneCacheData, the UTC value is shown
                    // unchanged.
                    var tz = _currentTime.Value + TimeSpan.FromSeconds((_timezoneCacheData != null ? (_timezoneCacheData.tzOffset.HasValue ? _timezoneCacheData.tzOffset.Value : 0) + (_timezoneCacheData.dstOffset.HasValue ? _timezoneCacheData.dstOffset.Value : 0) : 0));
                    // Formats with an explicit en-US culture before ToDateTimeFormat, so the
                    // intermediate string has the same layout whatever the device culture.
                    DisplayTime = string.Format("{0} {1}", LocaleResource.lblDateTime, tz.ToString(new CultureInfo("en-US")).ToDateTimeFormat(true));
                }
                else
                {
                    // With no time, the label shows only its caption.
                    DisplayTime = LocaleResource.lblDateTime;
                }
                OnPropertyChanged(nameof(CurrentTime));
            }
        }

        /// <summary>
        /// Title line above the address, used for a preset area's name. The setter keeps
        /// TitleAddressVisible in step, so clearing the title with an empty or whitespace string
        /// also hides the label.
        /// </summary>
        public string TitleAddress
        {
            get { return _titleAddress; }
            set
            {
                _titleAddress = value;
                if (string.IsNullOrWhiteSpace(_titleAddress))
                {
                    TitleAddressVisible = false;
                }
                else
                {
                    TitleAddressVisible = true;
                }
                OnPropertyChanged(nameof(TitleAddress));
            }
        }

        /// <summary>
        /// Address text shown to the user and passed to the clocking pages. Setting it also drives
        /// AddressVisible: a blank or whitespace value hides the address row.
        /// </summary>
        public string LabelAddress
        {
            get { return _labelAddress; }
            set
            {
                _labelAddress = value;
                if (string.IsNullOrWhiteSpace(_labelAddress))
                {
                    AddressVisible = false;
                }
                else
                {
                    AddressVisible = true;
                }
                OnPropertyChanged(nameof(LabelAddress));
            }
        }

        public bool ProjectVisible
        {
            get { return _projectVisible; }
            set
            {
                _projectVisible = value;
                OnPropertyChanged(nameof(ProjectVisible));
            }
        }

        public string ProjectFullname
        {
            get { return _projectFullname; }
            set
            {
                _projectFullname = value;
                OnPropertyChanged(nameof(ProjectFullname));
            }
        }

        /// <summary>
        /// Items shown in the address-selection popup. AddressSelection_Tapped replaces the whole
        /// list instead of editing it, so the binding sees a new reference and refreshes.
        /// </summary>
        public List<AddressItem> AddressList
        {
            get { return _AddressList; }
            set
            {
                _AddressList = value;
                OnPropertyChanged(nameof(AddressList));
            }
        }

        /// <summary>
        /// True when there is more than one address to choose from, as computed at the end of
        /// GetLocationDataAsync.
        /// </summary>
        public bool HasAlterAddress
        {
            get { return _HasAlterAddress; }
            set
            {
                _HasAlterAddress = value;
                OnPropertyChanged(nameof(HasAlterAddress));
            }
        }

        public bool AddressVisible
        {
            get { return _addressVisible; }
            set
            {
                _addressVisible = value;
                OnPropertyChanged(nameof(AddressVisible));
            }
        }

        public bool TitleAddressVisible
        {
            get { return _titleAddressVisible; }
            set
            {
                _titleAddressVisible = value;
                OnPropertyChanged(nameof(TitleAddressVisible));
            }
        }

        /// <summary>
        /// True while the address-selection popup is open. CrossLocationManager_PositionChanged
        /// also skips updates while this flag is set, so an open popup freezes the address and time
        /// zone data the user is choosing from.
        /// </summary>
        public bool OnSelectedAddress
        {
            get { return _OnSelectedAddress; }
            set
            {
                _OnSelectedAddress = value;
                OnPropertyChanged(nameof(OnSelectedAddress));
            }
        }

        /// <summary>
        /// Becomes true after the first successful position fix. Setting it shows or hides the
        /// button row and the info panel together. While it is false, the next fix recentres the
        /// camera and GetLocationDataAsync treats that fix as the first one.
        /// </summary>
        public bool IsReadyToClocking
        {
            get { return _IsReadyToClocking; }
            set
            {
                _IsReadyToClocking = value;
                IsBtnLayoutVisible = _IsReadyToClocking;
                IsInfoLayoutVisible = _IsReadyToClocking;
                OnPropertyChanged(nameof(IsReadyToClocking));
            }
        }

        /// <summary>
        /// History mode displays a stored record instead of tracking the device. It shows the
        /// detail layout and hides the toolbar icons, and it makes StartMonitorLocation,
        /// OnDisappearing and OnSleep do nothing.
        /// </summary>
        public bool IsHistoryMode
        {
            get { return _IsHistoryMode; }
            set
            {
                _IsHistoryMode = value;
                IsDetailLayoutVisible = _IsHistoryMode;
                IsToolbarIconVisible = !_IsHistoryMode;
                OnPropertyChanged(nameof(IsHistoryMode));
            }
        }

        public bool IsToolbarIconVisible
        {
            get { return _IsToolbarIconVisible; }
            set
            {
                _IsToolbarIconVisible = value;
                OnPropertyChanged(nameof(IsToolbarIconVisible));
            }
        }

        public bool IsInfoLayoutVisible
        {
            get { return _IsInfoLayoutVisible; }
            set
            {
                _IsInfoLayoutVisible = value;
                OnPropertyChanged(nameof(IsInfoLayoutVisible));
            }
        }

        public bool IsBtnLayoutVisible
        {
            get { return _IsBtnLayoutVisible; }
            set
            {
                _IsBtnLayoutVisible = value;
                OnPropertyChanged(nameof(IsBtnLayoutVisible));
            }
        }

        public bool IsDetailLayoutVisible
        {
            get { return _IsDetailLayoutVisible; }
            set
            {
                _IsDetailLayoutVisible = value;
                OnPropertyChanged(nameof(IsDetailLayoutVisible));
            }
        }

        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                _IsLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public string LoadingText
        {
            get { return _loadingText; }
            set
            {
                _loadingText = value;
                OnPropertyChanged(nameof(LoadingText));
            }
        }

        public bool LoadingTextVisible
        {
            get { return _loadingTextVisible; }
            set
            {
                _loadingTextVisible = value;
                OnPropertyChanged(nameof(LoadingTextVisible));
            }
        }

        public Color LoadingBackcolor
        {
            get { return _LoadingBackcolor; }
            set
            {
                _LoadingBackcolor = value;
                OnPropertyChanged(nameof(LoadingBackcolor));
            }
        }

        /// <summary>
        /// Builds the hidden debug text from three parts. The first is the last fix. The second is
        /// the distance in meters from that fix to the position where the active address cache was
        /// filled, shown against the 50 m refresh threshold. The third is the geocode, time zone
        /// and API call counters. The Google cache is used when gisEngine is blank and the API
        /// cache otherwise; with no fix or no matching cache, the distance stays 0.
        /// </summary>
        private void SetDebugLog()
        {
            string latitude = "Nan";
            string longitude = "Nan";
            double dist = 0;
            if (_lastPosition != null)
            {
                latitude = _lastPosition.Latitude.ToString(new CultureInfo("en-US"));
                longitude = _lastPosition.Longitude.ToString(new CultureInfo("en-US"));
                if (App.ProfileData != null && string.IsNullOrWhiteSpace(App.ProfileData.gisEngine) && _googleGeoCacheData != null)
                {
                    // CalculateDistance is asked for kilometers, so multiplying by 1000 gives
                    // meters, the unit of _minimumDistanceForUpdate.
                    dist = GeolocatorUtils.CalculateDistance(_lastPosition.Latitude, _lastPosition.Longitude, _googleGeoCacheData.Latitude, _googleGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000;
                }
                else if (App.ProfileData != null && !string.IsNullOrWhiteSpace(App.ProfileData.gisEngine) && _apiGeoCacheData != null)
                {
                    dist = GeolocatorUtils.CalculateDistance(_lastPosition.Latitude, _lastPosition.Longitude, _apiGeoCacheData.Latitude, _apiGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000;
                }
            }

            DebugLog = string.Format("latitude {0} , longitude {1}",latitude,longitude) + Environment.NewLine
                + string.Format("moving distance for update address {0:0.00}/{1:0.00} meters",dist,_minimumDistanceForUpdate) + Environment.NewLine
                + string.Format("geoCount {0} : timeZoneCount {1} : ApiGeoCount {2}", GoogleApiServices.countGeo, GoogleApiServices.countTimezone, _apiGeoCount);
        }

        /// <summary>
        /// Toggled by DebugLocation_Tapped. Turning it on fills DebugLog straight away; after that,
        /// PositionChanged refreshes it after each handled fix.
        /// </summary>
        public bool IsDebugOn
        {
            get
            {
                return _isDebugOn;
            }
            set
            {
                _isDebugOn = value;
                if (_isDebugOn) {
                    SetDebugLog();
                }
                OnPropertyChanged(nameof(IsDebugOn));
            }
        }

        public string DebugLog
        {
            get { return _debugLog; }
            set
            {
                _debugLog = value;
                // Each new log value flips DebugColor between red and blue, so the user can see
                // that the text was refreshed even when its content is unchanged.
                if (DebugColor == Color.Red)
                {
                    DebugColor = Color.Blue;
                }
                else
                {
                    DebugColor = Color.Red;
                }
                OnPropertyChanged(nameof(DebugLog));
            }
        }

        /// <summary>
        /// Warning shown when no fix has arrived within _warningGPSInterval. Showing it also
        /// recomputes IsBestProvider, which GoToSettings_Tapped checks before offering the location
        /// settings; _testNotBestProvider forces IsBestProvider to false.
        /// </summary>
        public bool ShowBadGPSSignal
        {
            get { return _showBadGPSSignal;  }
            set
            {
                _showBadGPSSignal = value;
                if (_showBadGPSSignal)
                {
                    IsBestProvider = !_testNotBestProvider && CrossLocationManager.IsBestProviderAvailable;
                }
                OnPropertyChanged(nameof(ShowBadGPSSignal));
            }
        }

        public bool IsBestProvider
        {
            get { return _IsBestProvider; }
            set
            {
                _IsBestProvider = value;
                OnPropertyChanged(nameof(IsBestProvider));
            }
        }

        public Color DebugColor
        {
            get { return _debugColor; }
            set
            {
                _debugColor = value;
                OnPropertyChanged(nameof(DebugColor));
            }
        }

        /// <summary>
        /// Pin image size in pixels: a sixth of the screen width, using integer division. For
        /// example, a 1080 px wide screen gives 180.
        /// </summary>
        private int _pinSize
        {
            get
            {
                return (App.WidthPx / 6);
            }
        }

        private bool _useScale
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Timing and distance settings. _updateInterval and _minimunDistance (1 second, 1 meter)
        /// are passed to StartListeningAsync. _MapDistance is the radius of the region the camera
        /// shows. _minimumDistanceForUpdate is the movement in meters after which cached address
        /// and time zone data are fetched again. _debugTapInterval and _RequireDebugTapCount
        /// control the debug gesture.
        /// </summary>
        private TimeSpan _timeout = TimeSpan.FromSeconds(20);
        private TimeSpan _updateInterval = TimeSpan.FromSeconds(1);
        private Distance _MapDistance = Distance.FromMeters(500);
        private int _RequireDebugTapCount = 5;
        private TimeSpan _debugTapInterval = TimeSpan.FromMilliseconds(1000);
        private double _minimumDistanceForUpdate = 50;
        private double _minimunDistance = 1;

        /// <summary>
        /// Circle colors for preset areas. The plain pair is for areas not selected; the entered
        /// pair is for the area currently selected by code. Fill alpha 127 keeps the map visible
        /// under the circle.
        /// </summary>
        private Color _favAreaFillColor = Color.FromRgba(133,200,255, 127);
        private Color _favAreaStrokeColor = Color.FromRgba(0, 101, 184, 255);
        private Color _favAreaEnteredFillColor = Color.FromRgba(153, 255, 128, 127);
        private Color _favAreaEnteredStrokeColor = Color.FromRgba(33, 163, 0, 255);

        /// <summary>
        /// PresetAreaDatas holds every preset area loaded from the server and is what
        /// IsInFavoriteArea tests against. _enteredPresetAreas holds the areas containing the last
        /// fix, nearest first, and feeds the address popup and HasAlterAddress.
        /// </summary>
        private List<FavoriteAreaData> PresetAreaDatas = new List<FavoriteAreaData>();
        private List<FavoriteAreaData> _enteredPresetAreas = new List<FavoriteAreaData>();

        /// <summary>
        /// Pairs a preset area with its distance from the fix, so IsInFavoriteArea can sort matches
        /// nearest first.
        /// </summary>
        public class FavoriteAreaDataWithDistace
        {
            public double distance { get; set; }
            public FavoriteAreaData favArea { get; set; }
            public FavoriteAreaDataWithDistace(double dis, FavoriteAreaData fd)
            {
                distance = dis;
                favArea = fd;
            }
        }

        /// <summary>
        /// _IsTimerOn lets the one-second clock timer keep running. _IsOnUpdateLocation is set
        /// while one fix is being processed, so later fixes are dropped instead of running
        /// GetLocationDataAsync concurrently.
        /// </summary>
        private bool _IsTimerOn;
        private bool _IsOnUpdateLocation;
        private bool _AutoPanMapCameraWhenMarkerOutOfVisibleRegion = false;
        /// <summary>
        /// The single pin for the device (live mode) or for the stored record (history mode). It is
        /// created once and afterwards moved and given a new icon.
        /// </summary>
        private Pin _myPin;
        private string _displayTime;
        /// <summary>
        /// Set before the image page is pushed modally, so the resulting disappear/appear pair does
        /// not stop and restart location monitoring.
        /// </summary>
        private bool _onModalPop = false;
        private bool _IsLoading = false;
        private Color _LoadingBackcolor = Color.DimGray;
        private string _loadingText;
        private bool _loadingTextVisible;
        private Color _debugColor = Color.Red;
        private string _debugLog;
        /// <summary>
        /// Picture shown full size when the user's pin is tapped; an empty value means the tap
        /// opens nothing.
        /// </summary>
        private string _pinImage = string.Empty;
        private bool _isDebugOn = false;
        private bool _showBadGPSSignal = false;
        private bool _IsBestProvider = false;
        private DateTime? _currentTime;
        private string _titleAddress;
        private string _labelAddress;
        private bool _projectVisible = false;
        private string _projectFullname;
        private List<AddressItem> _AddressList = new List<AddressItem>();
        /// <summary>
        /// Caches tied to the position they were fetched for. Only one of the two geocode caches is
        /// used at a time, chosen by whether App.ProfileData.gisEngine is blank. _timezoneCacheData
        /// supplies the offsets used for display and passed to the clocking page.
        /// </summary>
        private GoogleGeoCache _googleGeoCacheData;
        private ApiGeoCache _apiGeoCacheData;
        private TimezoneCache _timezoneCacheData;
        private Color _bottomPanelBackgroundColor;
        private bool _HasAlterAddress;
        private bool _addressVisible;
        private bool _titleAddressVisible;
        private bool _hasComment;
        private bool _ShowCommentIcon;
        private bool _hasImg;
        private string _comment;
        private ImageSource _checkInOutImg;
        /// <summary>
        /// Comment overlay added to absLayout only in history mode when the record has a comment;
        /// ShowCommentCommand toggles it.
        /// </summary>
        private HintView hintView;
        private bool _OnSelectedAddress = false;
        private bool _IsReadyToClocking = false;
        private bool _IsHistoryMode = false;
        private bool _IsToolbarIconVisible = false;
        private bool _IsInfoLayoutVisible = false;
        private bool _IsBtnLayoutVisible = false;
        private bool _IsDetailLayoutVisible = false;
        /// <summary>
        /// Delay before the bad-signal warning appears while the page waits for the first fix.
        /// </summary>
        private TimeSpan _warningGPSInterval = TimeSpan.FromSeconds(10);
        private const int  _retryTime = 3;
        /// <summary>
        /// Last accepted fix. It is stored only after GetLocationDataAsync succeeded for it, and
        /// Clocking uses it together with its mock-provider flag.
        /// </summary>
        private Plugin.Geolocator.Abstractions.Position _lastPosition;
        private bool onDisappear = false;
        private bool _timerWaitLocation;
        private bool _onWaitLocation = false;
        private int _apiGeoCount;
        /// <summary>
        /// Generation counters for the wait-for-location timer; see the comment in
        /// ShowBadGPSSignalLayout.
        /// </summary>
        private int _currentTimerIndex = 0;
        private int _expireTimerIndex = 0;
        /// <summary>
        /// Test switches. _testNotBestProvider forces IsBestProvider to false. _testNoGPS makes
        /// PositionChanged ignore fixes for 15 seconds after the wait timer starts, so the warning
        /// can be seen.
        /// </summary>
        private bool _testNotBestProvider = false;
        private bool _testNoGPS = false;
        /// <summary>
        /// Code of the preset area the clocking is attributed to, empty when there is none. It is
        /// sent with the clocking, required when onlyFavoriteGPS is on, and used to highlight the
        /// matching circle.
        /// </summary>
        private string _favAreaCode = string.Empty;
        /// <summary>
        /// Number of bad-signal warnings since the last accepted fix, reported in the GPS fail log.
        /// </summary>
        private int waitingCount = 0;
        /// <summary>
        /// When true, being inside a preset area makes that area's name and address the clocking
        /// address and suppresses street geocoding. It starts from ProfileData.favoriteGPS and
        /// changes with the user's choice in the address popup.
        /// </summary>
        private bool _pinOnFavArea = false;

        /// <summary>
        /// Each get returns a new Command, and the binding reads it once. Refresh recentres on the
        /// last fix, or restarts monitoring when there is no fix yet.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() => {
                    RefreshLocation();
                });
            }
        }

        /// <summary>
        /// Opens the history list only when nothing is loading, so a tap during a fetch or clocking
        /// step is ignored.
        /// </summary>
        public ICommand HistoryCommand
        {
            get
            {
                return new Command(() => {
                    if (!IsLoading)
                    {
                        Navigation.PushAsync(new HistoryCheckInOutPage());
                    }
                });
            }
        }

        public ICommand ShowCommentCommand
        {
            get
            {
                return new Command(() => {
                    if (hintView != null)
                    {
                        hintView.ToggleHintVisible();
                    }
                });
            }
        }

        public Color BottomPanelBackgroundColor
        {
            get { return _bottomPanelBackgroundColor; }
            set
            {
                _bottomPanelBackgroundColor = value;
                OnPropertyChanged(nameof(BottomPanelBackgroundColor));
            }
        }

        /// <summary>
        /// Sets the comment panel background: half-transparent white when there is a comment,
        /// transparent otherwise. Both history loaders set this to false.
        /// </summary>
        public bool HasComment
        {
            get { return _hasComment; }
            set
            {
                _hasComment = value;
                if (_hasComment)
                {
                    BottomPanelBackgroundColor = Color.FromRgba(255,255,255,127);
                }
                else
                {
                    BottomPanelBackgroundColor = Color.Transparent;
                }
                OnPropertyChanged(nameof(HasComment));
            }
        }

        public bool ShowCommentIcon
        {
            get { return _ShowCommentIcon; }
            set
            {
                _ShowCommentIcon = value;
                OnPropertyChanged(nameof(ShowCommentIcon));
            }
        }

        public bool HasImg
        {
            get { return _hasImg; }
            set
            {
                _hasImg = value;
                OnPropertyChanged(nameof(HasImg));
            }
        }

        public string Comment
        {
            get { return _comment; }
            set
            {
                _comment = value;
                OnPropertyChanged(nameof(Comment));
            }
        }

        public ImageSource CheckInOutImg
        {
            get { return _checkInOutImg; }
            set
            {
                _checkInOutImg = value;
                OnPropertyChanged(nameof(CheckInOutImg));
            }
        }

        /// <summary>
        /// Live clocking page. RaiseChild brings each overlay to the front in turn, so the loading
        /// views sit above the map and the address popup ends up above its dimming background.
        /// </summary>
        public CheckInOutPage()
        {
            InitializeComponent();
            BindingContext = this;
            absLayout2.RaiseChild(loading);
            absLayout2.RaiseChild(loading_layout);
            absLayout.RaiseChild(grid_loading_layout);
            absLayout.RaiseChild(popupBackGround);
            absLayout.RaiseChild(AddressSelection_Layout);

            IsHistoryMode = false;
            // Preset pinning follows the profile's favoriteGPS setting; with no profile it starts
            // off.
            _pinOnFavArea = App.ProfileData != null ? App.ProfileData.favoriteGPS : false;

            InitMapSetting();

            // These counters are shared statics in GoogleApiServices. Resetting them here makes
            // the debug text and device logs count only calls made since this page was created.
            GoogleApiServices.countGeo = 0;
            GoogleApiServices.countTimezone = 0;
            ProjectVisible = false;

            // The map starts on the cached or default position until the first fix arrives.
            // Location monitoring itself starts in OnAppearing.
            Device.BeginInvokeOnMainThread(() => { SetToCacheLocation(); });
        }

        /// <summary>
        /// History page for a record fetched by id. The cache position is shown first;
        /// SetToLocation(logId) then loads presets and the record asynchronously and moves the map
        /// when they arrive.
        /// </summary>
        public CheckInOutPage(string logId)
        {
            InitializeComponent();
            BindingContext = this;
            absLayout2.RaiseChild(loading);
            absLayout2.RaiseChild(loading_layout);
            absLayout.RaiseChild(grid_loading_layout);
            absLayout.RaiseChild(popupBackGround);
            absLayout.RaiseChild(AddressSelection_Layout);

            IsHistoryMode = true;
            IsInfoLayoutVisible = true;
            ProjectVisible = App.ProfileData.useClockingProject;
            InitMapSetting();

            GoogleApiServices.countGeo = 0;
            GoogleApiServices.countTimezone = 0;

            SetToCacheLocation();

            SetToLocation(logId);
        }

        /// <summary>
        /// History page for a record already in hand, with the preset areas and project supplied by
        /// the caller.
        /// </summary>
        public CheckInOutPage(MobileClockingData mobileClocking, List<FavoriteAreaData> favoriteAreaDatas = null, ProjectData project = null)
        {
            InitializeComponent();
            BindingContext = this;
            absLayout2.RaiseChild(loading);
            absLayout2.RaiseChild(loading_layout);
            absLayout.RaiseChild(grid_loading_layout);
            absLayout.RaiseChild(popupBackGround);
            absLayout.RaiseChild(AddressSelection_Layout);

            IsHistoryMode = true;
            IsInfoLayoutVisible = true;
            ProjectVisible = App.ProfileData.useClockingProject;
            InitMapSetting();
            GoogleApiServices.countGeo = 0;
            GoogleApiServices.countTimezone = 0;

            SetToLocation(mobileClocking, favoriteAreaDatas, project);
        }

        private void InitMapSetting()
        {
            map.UiSettings.ZoomControlsEnabled = false;
            map.UiSettings.CompassEnabled = false;
        }
        /// <summary>
        /// Adds a circle and a place pin for each preset area whose latitude, longitude and radius
        /// all parse as numbers and whose radius is positive; other entries are skipped silently.
        /// The circle is tagged with the area code for SetFavoriteAreaEntered, and the pin with the
        /// area itself so map_PinClicked leaves it alone. Null or empty input draws nothing.
        /// </summary>
        private void DrawPresetCircles(List<FavoriteAreaData> presetAreas)
        {
            if (presetAreas != null && presetAreas.Count > 0)
            {
                foreach (FavoriteAreaData fa in presetAreas)
                {
                    if (double.TryParse(fa.gpsLat, out double lat) && double.TryParse(fa.gpsLong, out double lng) && double.TryParse(fa.radius, out double radius) && radius > 0)
                    {
                        var circle = new Circle();
                        circle.Tag = fa.code;
                        circle.StrokeWidth = 2;
                        circle.StrokeColor = _favAreaStrokeColor;
                        circle.FillColor = _favAreaFillColor;
                        circle.Center = new Position(lat, lng);
                        circle.Radius = Distance.FromMeters(radius);
                        map.Circles.Add(circle);

                        var pin = new Pin { Type = PinType.Place, Label = fa.name, Address = fa.gpsLocation, Position = new Position(lat, lng), Tag = fa };
                        map.Pins.Add(pin);
                    }
                }
            }
        }

        /// <summary>
        /// On return from the modal image page, only the flag is cleared. Otherwise monitoring is
        /// started, which does nothing in history mode or when already listening.
        /// </summary>
        protected override void OnAppearing()
        {
            onDisappear = false;
            if (!_onModalPop)
            {
                StartMonitorLocation();
            }
            else
            {
                _onModalPop = false;
            }
            base.OnAppearing();
        }
        /// <summary>
        /// Leaving for real in live mode stops listening and the clock and drops all cached data.
        /// The next appearance therefore starts from a fresh fix, server time and address.
        /// </summary>
        protected override void OnDisappearing()
        {
            if (!_onModalPop && !IsHistoryMode)
            {
                onDisappear = true;
                StopMonitorLocation();
                StopTimer();
                ClearAllCahche();
            }
            base.OnDisappearing();
        }

        /// <summary>
        /// Called when the app goes to sleep; performs the same teardown as OnDisappearing.
        /// </summary>
        public void OnSleep()
        {
            if (!_onModalPop && !IsHistoryMode)
            {
                onDisappear = true;
                StopMonitorLocation();
                StopTimer();
                ClearAllCahche();
            }
        }

        /// <summary>
        /// Called when the app resumes; behaves like OnAppearing without the base call.
        /// </summary>
        public void OnResume()
        {
            onDisappear = false;
            if (!_onModalPop)
            {
                StartMonitorLocation();
            }
            else
            {
                _onModalPop = false;
            }
        }

        /// <summary>
        /// Resetting CurrentTime and the addresses through their setters also updates the bound
        /// labels and hides the address rows.
        /// </summary>
        private void ClearAllCahche()
        {
            _googleGeoCacheData = null;
            _timezoneCacheData = null;
            _apiGeoCacheData = null;
            CurrentTime = null;
            TitleAddress = string.Empty;
            LabelAddress = string.Empty;
            AddressList = new List<AddressItem>();
            _favAreaCode = string.Empty;
        }

        /// <summary>
        /// Recentres at zoom 16 with a 500 m radius around the last accepted fix, or starts
        /// monitoring when no fix has been accepted yet.
        /// </summary>
        private void RefreshLocation()
        {
            if (_lastPosition != null)
            {
                Position mapPos = new Position(_lastPosition.Latitude, _lastPosition.Longitude);
                map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(mapPos, 16);
                map.MoveToRegion(MapSpan.FromCenterAndRadius(mapPos, _MapDistance), true);
            }
            else
            {
                StartMonitorLocation();
            }
        }

        /// <summary>
        /// Checks location permission, then network, then GPS. Returns the message for the first
        /// failure, or an empty string when all checks pass.
        /// </summary>
        private async Task<string> IsEnviromentReady()
        {
            if (!await Utility.AllPermissionGrantedAsync(Permission.Location))
            {
                return LocaleResource.msgLocationPermissionRequire;
            }
            if (!Utility.IsNetworkEnable())
            {
                return LocaleResource.msgCheckInternetConnection;
            }
            if (!CrossLocationManager.IsGeolocatorReady)
            {
                return LocaleResource.msgPleaseTurnOnGPS;
            }
            return string.Empty;
        }

        /// <summary>
        /// Starts listening for positions, but only when not already listening and not in history
        /// mode. It resets the map and loading UI, checks the environment, subscribes the handlers
        /// and starts the wait timer. If the check fails, it shows a retry dialog whose Try again
        /// calls this method again.
        /// </summary>
        private async void StartMonitorLocation()
        {
            if (IsHistoryMode)
                return;
            if (!CrossLocationManager.IsListening)
            {
                // UI reset on the main thread. Pins and circles are removed, and _myPin is dropped
                // so a new pin is created. Preset circles come back when GetLocationDataAsync
                // reloads presets for the first fix, if the profile uses them.
                Device.BeginInvokeOnMainThread(() => {
                    map?.Pins?.Clear();
                    map?.Circles?.Clear();
                    _myPin = null;
                    ShowBadGPSSignal = false;
                    IsLoading = true;
                    IsReadyToClocking = false;
                    LoadingTextVisible = true;
                    LoadingText = LocaleResource.CheckNetworkAndGPS;
                    LoadingBackcolor = Color.DimGray;
                });
                string errmsg = await IsEnviromentReady();
                if (string.IsNullOrWhiteSpace(errmsg))
                {
                    LoadingText = LocaleResource.StartFindingLocation;
                    LoadingBackcolor = Color.DimGray;

                    // Removing each handler before adding it keeps exactly one subscription per
                    // event, even if an earlier start never unsubscribed.
                    CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                    CrossLocationManager.PositionChanged += CrossLocationManager_PositionChanged;

                    CrossLocationManager.PositionError -= CrossLocationManager_PositionError;
                    CrossLocationManager.PositionError += CrossLocationManager_PositionError;

                    if (await CrossLocationManager.StartListeningAsync(_updateInterval, _minimunDistance, false))
                    {
                        // A fresh listening session: the API call counter restarts, and
                        // _onWaitLocation marks that the first fix is awaited, which
                        // ShowBadGPSSignalLayout checks.
                        _apiGeoCount = 0;
                        _onWaitLocation = true;
                        StartTimerWaitForLocation();
                        LoadingText = LocaleResource.WaitingLocation;
                        LoadingBackcolor = Color.DimGray;
                    }
                    else
                    {
                        LoadingText = LocaleResource.StartFindingLocationFail;
                        LoadingBackcolor = Color.Red;
                    }
                }
                else
                {
                    // If listening is off at this point, the check failed before any session
                    // started, so the unavailable message is shown in red.
                    LoadingText = CrossLocationManager.IsListening ? LocaleResource.WaitingLocation : LocaleResource.NetworkOrGPSUnavailable;
                    LoadingBackcolor = Color.Red;
                    IsLoading = false;
                    DisplayRetryDialog(errmsg);
                }
            }
        }

        /// <summary>
        /// A location error ends the session. The page goes back to not-ready, and
        /// StopMonitorLocation shows the error text (caption first, then the error value) in red.
        /// </summary>
        private void CrossLocationManager_PositionError(object sender, PositionErrorEventArgs e)
        {
            IsReadyToClocking = false;
            _onWaitLocation = false;
            IsLoading = false;
            StopMonitorLocation(string.Format("{1} : {0}", e.Error.ToString(), LocaleResource.GetPositionFail));
        }

        /// <summary>
        /// Returns true and lists the active preset areas that contain the point, nearest first.
        /// Only areas marked active "yes" with a numeric latitude, longitude and positive radius
        /// count, and a point exactly on the radius is inside. Example: areas at 30 m and 80 m,
        /// each with radius 100, both match in that order; one at 120 m with radius 100 does not.
        /// When favoriteGPS is off or no presets are loaded, the out list is null and the result is
        /// false.
        /// </summary>
        private bool IsInFavoriteArea(double lat, double lng,out List<FavoriteAreaData> favoriteAreaData)
        {
            favoriteAreaData = null;
            if (App.ProfileData != null && App.ProfileData.favoriteGPS && PresetAreaDatas != null && PresetAreaDatas.Count > 0)
            {
                favoriteAreaData = new List<FavoriteAreaData>();
                List<FavoriteAreaDataWithDistace> rFavoriteAreaData = new List<FavoriteAreaDataWithDistace>();
                foreach (FavoriteAreaData fa in PresetAreaDatas)
                {
                    if(fa.active == "yes")
                    {
                        if (double.TryParse(fa.gpsLat, out double tlat) && double.TryParse(fa.gpsLong, out double tlng) && double.TryParse(fa.radius, out double radius) && radius > 0)
                        {
                            var dist = GeolocatorUtils.CalculateDistance(lat, lng, tlat, tlng, GeolocatorUtils.DistanceUnits.Kilometers) * 1000;
                            if (dist <= radius)
                            {
                                rFavoriteAreaData.Add(new FavoriteAreaDataWithDistace(dist,fa));
                            }
                        }
                    }
                }
                if (rFavoriteAreaData.Count > 0)
                {
                    foreach(FavoriteAreaDataWithDistace fad in (from x in rFavoriteAreaData orderby x.distance ascending select x))
                    {
                        favoriteAreaData.Add(fad.favArea);
                    }
                }
                return favoriteAreaData != null && favoriteAreaData.Count > 0;
            }
            return false;
        }

        /// <summary>
        /// Handles each position update. A fix is processed only when no earlier one is still in
        /// progress and the address popup is closed. It fetches the data for the point, then on the
        /// main thread places or moves the user pin, recentres on the first fix and marks the page
        /// ready. On failure, it stops monitoring and offers a retry.
        /// </summary>
        private async void CrossLocationManager_PositionChanged(object sender, PositionEventArgs e)
        {
            try
            {
                // Test-only delay: with _testNoGPS set, fixes are ignored until 5 seconds after
                // the first warning would appear.
                if (_testNoGPS && DateTime.Now - _timerStartTime < _warningGPSInterval + TimeSpan.FromSeconds(5))
                {
                    return;
                }
                ShowBadGPSSignal = false;
                
                if (!_IsOnUpdateLocation && !_OnSelectedAddress)
                {
                    // Any accepted fix ends the wait for location, so the bad-signal timer and its
                    // count are reset before the slower data fetch starts.
                    _onWaitLocation = false;
                    StopTimerWaitForLocation();
                    waitingCount = 0;
                    // Set before the await, so fixes arriving during the fetch are ignored. It is
                    // cleared after the pin is updated, or on failure.
                    _IsOnUpdateLocation = true;
                    string err = await GetLocationDataAsync(e.Position.Latitude, e.Position.Longitude);
                    if (string.IsNullOrWhiteSpace(err))
                    {
                        // Stored only after the data fetch succeeded, so a stored fix is one whose
                        // address and time data were obtained. The mock flag is kept for the check
                        // in Clocking.
                        _lastPosition = new Plugin.Geolocator.Abstractions.Position { Latitude = e.Position.Latitude, Longitude = e.Position.Longitude, IsFromMockProvider = e.Position.IsFromMockProvider };
                        Position mapPos = new Position(e.Position.Latitude, e.Position.Longitude);
                        Device.BeginInvokeOnMainThread(() => {
                            if (_myPin == null)
                            {
                                _myPin = new Pin { Type = PinType.Place, Position = mapPos, Label = LocaleResource.lblYouAreHere, Address = "", Tag = "" };
                                // The pin icon is redrawn from the profile picture each time, in
                                // gray, at _pinSize pixels.
                                MemoryStream ms = Drawing2DServices.DrawMapPinStream(App.ProfileData.picture, _pinSize, 8, MapPinModel.PinColor.Gray, _useScale);
                                _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                                map.Pins.Add(_myPin);
                            }
                            else
                            {
                                MemoryStream ms = Drawing2DServices.DrawMapPinStream(App.ProfileData.picture, _pinSize, 8, MapPinModel.PinColor.Gray, _useScale);
                                _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                                _myPin.Position = mapPos;
                            }
                            // The camera moves only on the first fix; auto-pan when the marker
                            // leaves the visible region sits behind a flag that is set to false.
                            if (!IsReadyToClocking || (_AutoPanMapCameraWhenMarkerOutOfVisibleRegion && IsMarkerOutOfVisibleRegion(mapPos, map.VisibleRegion)))
                            {
                                map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(mapPos, 16);
                                map.MoveToRegion(MapSpan.FromCenterAndRadius(mapPos, _MapDistance), true);
                            }
                            // The profile picture becomes the image opened when the user pin is
                            // tapped.
                            _pinImage = App.ProfileData.picture;
                            
                            if (!IsReadyToClocking)
                            {
                                LoadingTextVisible = false;
                                IsReadyToClocking = true;
                                IsLoading = false;
                            }
                            _IsOnUpdateLocation = false;
                        });
                    }
                    else
                    {
                        // Any error message from the fetch ends the session and offers a retry.
                        Device.BeginInvokeOnMainThread(() => {
                            IsReadyToClocking = false;
                            IsLoading = false;
                            _IsOnUpdateLocation = false;
                            StopMonitorLocation();
                            DisplayRetryDialog(err);
                        });
                    }
                    if (_isDebugOn) {
                        SetDebugLog();
                    }
                }
            }
            catch (Exception ex)
            {
                // Unexpected exceptions are handled like a failed fetch: the page becomes
                // not-ready, listening stops, and a retry is offered with the exception message.
                IsReadyToClocking = false;
                IsLoading = false;
                _IsOnUpdateLocation = false;
                StopMonitorLocation();
                DisplayRetryDialog(ex.Message);
            }
        }

        /// <summary>
        /// The retry dialog appears only while this page is the current one, so errors from a page
        /// in the background do not pop up elsewhere. Choosing Try again restarts monitoring.
        /// </summary>
        private void DisplayRetryDialog(string msg)
        {
            if (App.CurrentPageIs(typeof(CheckInOutPage)))
            {
                Device.BeginInvokeOnMainThread(async () => {
                    if (await DisplayAlert(LocaleResource.Error, msg, LocaleResource.msgTryAgain, LocaleResource.lblClose))
                    {
                        StartMonitorLocation();
                    }
                });
            }
        }

        /// <summary>
        /// Stops the wait timer first. Then, only if listening, it unsubscribes both handlers
        /// before stopping, so no late event re-enters the page. Finally it shows the given error
        /// in red, or the neutral "off" text in gray.
        /// </summary>
        private async void StopMonitorLocation(string error = null)
        {
            StopTimerWaitForLocation();
            if (CrossLocationManager.IsListening)
            {
                CrossLocationManager.PositionChanged -= CrossLocationManager_PositionChanged;
                CrossLocationManager.PositionError -= CrossLocationManager_PositionError;
                await CrossLocationManager.StopListeningAsync();
                Device.BeginInvokeOnMainThread(() => {
                    _apiGeoCount = 0;
                    ShowBadGPSSignal = false;
                    _onWaitLocation = false;
                    IsReadyToClocking = false;
                    LoadingText = string.IsNullOrEmpty(error) ? LocaleResource.LocationFindingOff : error;
                    LoadingBackcolor = string.IsNullOrEmpty(error) ? Color.Gray : Color.Red;
                });
            }
        }
        
        private void btnCheckIn_Clicked(object sender, EventArgs e)
        {
            Clocking("in");
        }

        private void btnCheckOut_Clicked(object sender, EventArgs e)
        {
            Clocking("out");
        }

        /// <summary>
        /// Starts a clock-in or clock-out for mode "in" or "out", with IsLoading blocking re-entry
        /// from a double tap. It requires an accepted fix and server time, refuses mock locations,
        /// and, when onlyFavoriteGPS is set, requires a selected preset area. It then pushes either
        /// the face-verification page (faceVerifyMode "client", in any case) or the photo page,
        /// carrying the time, position, address and offsets.
        /// </summary>
        private void Clocking(string mode)
        {
            if (!IsLoading)
            {
                IsLoading = true;
                if (_lastPosition != null && CurrentTime.HasValue)
                {
                    if (_lastPosition.IsFromMockProvider)
                    {
                        IsLoading = false;
                        DisplayAlert(LocaleResource.Warning, LocaleResource.msgMockUpLoactionDetected, LocaleResource.OK);
                        return;
                    }
                    if (App.ProfileData != null && App.ProfileData.onlyFavoriteGPS && string.IsNullOrWhiteSpace(_favAreaCode))
                    {
                        IsLoading = false;
                        DisplayAlert(LocaleResource.Warning, LocaleResource.pleaseClockingInPresetArea, LocaleResource.OK);
                        return;
                    }
                    // The device log is sent fire-and-forget; its failures are swallowed inside
                    // the method.
                    AddDeviceLogAsync(_lastPosition.Latitude, _lastPosition.Longitude);
                    int? tzoffset = null;
                    int? dstoffset = null;
                    if (_timezoneCacheData != null )
                    {
                        tzoffset = _timezoneCacheData.tzOffset;
                        dstoffset = _timezoneCacheData.dstOffset;
                    }
                    IsLoading = false;
                    if (App.ProfileData != null && !string.IsNullOrEmpty(App.ProfileData.faceVerifyMode) && App.ProfileData.faceVerifyMode.Equals("client", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // The face threshold is stored as a percentage in the profile and
                        // converted to a fraction here; for example, 80 becomes 0.8.
                        Navigation.PushAsync(new LuxandClockingPage((int)CloudTAAPIv4.Constant.ClockingTypes.GPS,CurrentTime.Value, mode,_lastPosition?.Latitude,_lastPosition?.Longitude,LabelAddress,null,null,null,null,null,App.ProfileData.gpsPicture
                            ,App.ProfileData.useClockingProject,false,App.ProfileData.detectFace, App.ProfileData.enableLiveness,(App.ProfileData.faceVerifyThreshold/100d), App.ProfileData.livenessThreshold, App.ProfileData.minFaceWidthRatio,App.ProfileData.maxFaceWidthRatio, App.ProfileData.faceCenterOffsetRatio));
                    }
                    else
                    {
                        // The photo page receives the raw offsets in seconds (either may be null)
                        // and the selected preset code, which is empty when the fix is outside
                        // every area.
                        Navigation.PushAsync(new ClockingPhotoPage(mode, CurrentTime.Value, _lastPosition.Latitude, _lastPosition.Longitude, LabelAddress, tzoffset, dstoffset, _favAreaCode));
                    }
                }
                else
                {
                    IsLoading = false;
                    // Lists every missing prerequisite, one per line with a leading dash, so a
                    // user with neither a fix nor server time sees both reasons.
                    var msg = new List<string>();
                    if (_lastPosition == null)
                    {
                        msg.Add(string.Format("- {0}", LocaleResource.msgClockingLocationNotfound));
                    }
                    if (!CurrentTime.HasValue)
                    {
                        msg.Add(string.Format("- {0}", LocaleResource.ServerTimeError));
                    }
                    DisplayAlert(LocaleResource.Warning, string.Join(Environment.NewLine, msg), LocaleResource.OK);
                }
            }
        }

        /// <summary>
        /// Sends a "Gps_debug" success record with device details, coordinates, Google service
        /// availability and the call counters. Any exception is caught and ignored, so logging
        /// never interrupts clocking.
        /// </summary>
        private async void AddDeviceLogAsync(double lat, double lng)
        {
            try
            {
                string pCompanycode = await App.GetPropertierDataAsync<string>("APP_PROP_COMPANYCODE");
                IGoogle gservice = DependencyService.Get<IGoogle>(DependencyFetchTarget.GlobalInstance);
                bool availlable = gservice != null ? gservice.IsGoogleServiceAvialable() : false;

                DeviceLog dlog = new DeviceLog();
                dlog.category = "Gps_debug";
                dlog.device = App.DeviceInfo != null ? App.DeviceInfo.DeviceId : string.Empty;
                dlog.os = App.DeviceInfo != null ? App.DeviceInfo.OSVersion : string.Empty;
                dlog.platform = App.DeviceInfo != null ? App.DeviceInfo.Platform : string.Empty;
                dlog.specs = App.DeviceInfo != null ? App.DeviceInfo.Model : string.Empty;
                dlog.message = string.Format("Result:{0},GoogleService:{1},EmployeeId:{2},CompanyCode:{3},Lat:{4},Lng:{5},GeoCount:{6},TimezoneCount:{7},AppVersion:{8}", "success", availlable, App.ProfileData != null ? App.ProfileData.employeeId : string.Empty, !string.IsNullOrWhiteSpace(pCompanycode) ? pCompanycode : string.Empty, lat, lng, GoogleApiServices.countGeo, GoogleApiServices.countTimezone, App.Version);
                await MobileTA_API_Service.AddDeviceLog(dlog);
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Fills in address, server time and time zone for a fix, returning an empty string on
        /// success or a message for the first step that failed. The first fix on a not-ready page
        /// also reloads preset areas when favoriteGPS is on. Inside a preset area, the area's name,
        /// address and possibly fixed offset are used; outside, the address comes from the Google
        /// or API geocoder, depending on gisEngine. Cached results are reused until the device
        /// moves at least _minimumDistanceForUpdate meters from where they were fetched.
        /// </summary>
        private async Task<string> GetLocationDataAsync(double lat, double lng)
        {
            bool hasFavoriteArea = false;
            bool needServertime = false;
            bool needGoogleAddess = false;
            bool needGoogleTZ = false;
            bool isOuttingPreset = false;

            // The first fix shows the loading overlay and decides whether presets must be
            // reloaded.
            if (!IsReadyToClocking)
            {
                IsLoading = true;
                needServertime = true;
                hasFavoriteArea = App.ProfileData.favoriteGPS;
            }

            // Whatever the branch above set, server time is fetched exactly when none is held yet;
            // after ClearAllCahche, that is the case again.
            needServertime = !CurrentTime.HasValue;

            if (hasFavoriteArea)
            {
                // Presets are reset before the call, so a failed or empty response leaves no stale
                // areas behind for IsInFavoriteArea.
                PresetAreaDatas = new List<FavoriteAreaData>();
                LoadingText = LocaleResource.GetPresetAreas;
                LoadingBackcolor = Color.DimGray;
                var ret = await MobileTA_API_Service.GetFavoriteAreas();
                if (ret.Success)
                {
                    if (ret.Data != null && ret.Data is List<FavoriteAreaData>)
                    {
                        var presetAreaDatas = ret.Data as List<FavoriteAreaData>;
                        PresetAreaDatas = presetAreaDatas != null ? presetAreaDatas : new List<FavoriteAreaData>();
                        DrawPresetCircles(PresetAreaDatas);
                    }
                }
                else
                {
                    LoadingText = LocaleResource.GetPresetAreasFail;
                    LoadingBackcolor = Color.Red;
                    return LocaleResource.GetPresetAreasFail;
                }
            }

            // favad lists the active areas that contain the fix, nearest first.
            if (IsInFavoriteArea(lat,lng,out var favad))
            {
                _enteredPresetAreas = favad;
                if (_pinOnFavArea && favad != null && favad.Count > 0)
                {
                    // The selection changes only when no area is selected yet or the selected one
                    // no longer contains the fix. A user's choice of a farther overlapping area
                    // therefore survives later fixes inside it; otherwise the nearest area is
                    // taken.
                    if (string.IsNullOrWhiteSpace(_favAreaCode) || !favad.Any(x => x.code == _favAreaCode))
                    {
                        var fad = favad.First();
                        TitleAddress = fad.name;
                        LabelAddress = fad.gpsLocation;
                        // An area with fixedUtcOffset "yes" and a numeric tzUtcOffset uses that
                        // offset; otherwise the country table is tried, which writes into the same
                        // r. A fixed offset means no time zone lookup, with DST counted as 0.
                        if ((fad.fixedUtcOffset == "yes" && int.TryParse(fad.tzUtcOffset, out int r)) || IsCountryFixOffset(fad.countryCode, out r))
                        {
                            if (_timezoneCacheData == null)
                            {
                                _timezoneCacheData = new TimezoneCache();
                            }
                            _timezoneCacheData.Latitude = lat;
                            _timezoneCacheData.Longitude = lng;
                            _timezoneCacheData.tzOffset = r;
                            _timezoneCacheData.dstOffset = 0;
                        }
                        else
                        {
                            // Without a fixed offset, a lookup is needed when there is no cached
                            // time zone or the fix has moved at least 50 m from where it was
                            // fetched.
                            needGoogleTZ = _timezoneCacheData == null || GeolocatorUtils.CalculateDistance(lat, lng, _timezoneCacheData.Latitude, _timezoneCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate;
                        }

                        _favAreaCode = fad.code;
                        SetFavoriteAreaEntered(_favAreaCode);
                    }
                }
                // The conditional binds after &&: the Google cache is checked when the profile
                // exists and gisEngine is blank, and the API cache otherwise. The value is true
                // when that cache is empty or at least 50 m away.
                bool distanceCheck = App.ProfileData != null && string.IsNullOrWhiteSpace(App.ProfileData.gisEngine) ? _googleGeoCacheData == null || GeolocatorUtils.CalculateDistance(lat, lng, _googleGeoCacheData.Latitude, _googleGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate : _apiGeoCacheData == null || GeolocatorUtils.CalculateDistance(lat, lng, _apiGeoCacheData.Latitude, _apiGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate;

                // Inside an area, a street address is fetched only when preset pinning is off, the
                // cache is stale, and the profile allows non-preset addresses.
                needGoogleAddess = !_pinOnFavArea && distanceCheck && !App.ProfileData.onlyFavoriteGPS;
            }
            else
            {
                // The fix is outside every area. If an area was selected before, the exit is
                // recorded here, and the title and code are cleared at the end, after the new
                // address data has been fetched.
                _enteredPresetAreas = new List<FavoriteAreaData>();
                if(!string.IsNullOrWhiteSpace(_favAreaCode))
                {
                    isOuttingPreset = true;
                }
                if (string.IsNullOrWhiteSpace(App.ProfileData.gisEngine))
                {
                    // Google mode: geocode again when there is no label, no cache, or the fix
                    // moved 50 m or more; otherwise reuse the first cached address and clear any
                    // preset title.
                    if (string.IsNullOrWhiteSpace(LabelAddress) || _googleGeoCacheData == null || GeolocatorUtils.CalculateDistance(lat, lng, _googleGeoCacheData.Latitude, _googleGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate)
                    {
                        needGoogleAddess = true;
                    }
                    else
                    {
                        TitleAddress = string.Empty;
                        LabelAddress = _googleGeoCacheData.Addresses.First().formatted_address;
                    }
                }
                else
                {
                    // API mode: one GetGeocodes call supplies both address and time zone, so a
                    // stale cache requests both.
                    if (_apiGeoCacheData == null || _apiGeoCacheData.GeoDatas == null || GeolocatorUtils.CalculateDistance(lat, lng, _apiGeoCacheData.Latitude, _apiGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate)
                    {
                        needGoogleAddess = true;
                        needGoogleTZ = true;
                    }
                    else
                    {
                        TitleAddress = string.Empty;
                        LabelAddress = _apiGeoCacheData.GeoDatas != null && _apiGeoCacheData.GeoDatas.Count > 0 ? _apiGeoCacheData.GeoDatas.First().gpsLocation : string.Empty;
                    }
                }
            }
            // Google path: separate calls for server time, geocode and time zone, in that order,
            // because the time zone request needs a timestamp.
            if (App.ProfileData != null && string.IsNullOrWhiteSpace(App.ProfileData.gisEngine))
            {
                if (needServertime)
                {
                    LoadingText = LocaleResource.GetServerTime;
                    LoadingBackcolor = Color.DimGray;
                    var ret = await MobileTA_API_Service.GetServerTime();
                    if (ret.Success)
                    {
                        // utcTime is parsed with the en-US culture; a value that does not parse is
                        // treated like a failed request.
                        string utctimestr = (ret.Data as ServerTimeData).utcTime;
                        DateTime utctime = DateTime.Now;
                        if (DateTime.TryParse(utctimestr, new CultureInfo("en-US"), DateTimeStyles.None, out utctime))
                        {
                            CurrentTime = utctime;
                            // The ticking timer starts only once; later calls do nothing while it
                            // is running.
                            StartTimer();
                        }
                        else
                        {
                            LoadingText = LocaleResource.GetServerTimeFail;
                            LoadingBackcolor = Color.Red;
                            return LocaleResource.msgGetServerTimeFail;
                        }
                    }
                    else
                    {
                        LoadingText = LocaleResource.GetServerTimeFail;
                        LoadingBackcolor = Color.Red;
                        return LocaleResource.msgGetServerTimeFail;
                    }
                }
                if (needGoogleAddess)
                {
                    LoadingText = LocaleResource.GetAddressInfo;
                    LoadingBackcolor = Color.DimGray;
                    var ret = await GoogleApiServices.GetGeoCodeResult(lat, lng, App.ProfileData.language);
                    if (ret != null && string.IsNullOrWhiteSpace(ret.error_message))
                    {
                        if (ret.results != null && ret.results.Count > 0)
                        {
                            if (_googleGeoCacheData == null)
                            {
                                _googleGeoCacheData = new GoogleGeoCache();
                            }
                            _googleGeoCacheData.Latitude = lat;
                            _googleGeoCacheData.Longitude = lng;
                            _googleGeoCacheData.Addresses = ret.results.ToList();
                            // Prefers a result typed street_address, then route, then the first
                            // result. All results stay in the cache for the address popup.
                            Models.GoogleGeocodeModel.GoogleGeocode street_address = ret.results.Any(t => t.types.Contains("street_address")) ? ret.results.FirstOrDefault(t => t.types.Contains("street_address")) : ret.results.Any(t => t.types.Contains("route")) ? ret.results.FirstOrDefault(t => t.types.Contains("route")) : ret.results.FirstOrDefault();
                            if (street_address != null)
                            {
                                LabelAddress = street_address.formatted_address;
                                // For countries in the fixed-offset table, the offset is stored
                                // directly with DST 0 and no time zone request is made. Other
                                // countries trigger a request when the cache is missing or at
                                // least 50 m away.
                                if (IsCountryFixOffset(street_address.CountryCode, out var offset))
                                {
                                    if (_timezoneCacheData == null)
                                    {
                                        _timezoneCacheData = new TimezoneCache();
                                    }
                                    _timezoneCacheData.Latitude = lat;
                                    _timezoneCacheData.Longitude = lng;
                                    _timezoneCacheData.tzOffset = offset;
                                    _timezoneCacheData.dstOffset = 0;
                                }
                                else
                                {
                                    needGoogleTZ = _timezoneCacheData == null || GeolocatorUtils.CalculateDistance(lat, lng, _timezoneCacheData.Latitude, _timezoneCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate;
                                }
                            }
                            else
                            {
                                _googleGeoCacheData = null;
                                LabelAddress = string.Empty;
                                LoadingText = LocaleResource.GetAddressInfoFail;
                                LoadingBackcolor = Color.Red;
                                return ret.error_message;
                            }
                        }
                        else
                        {
                            _googleGeoCacheData = null;
                            LabelAddress = string.Empty;
                            LoadingText = LocaleResource.GetAddressInfoFail;
                            LoadingBackcolor = Color.Red;
                            return ret.error_message;
                        }
                    }
                    else
                    {
                        _googleGeoCacheData = null;
                        LabelAddress = string.Empty;
                        LoadingText = LocaleResource.GetAddressInfoFail;
                        LoadingBackcolor = Color.Red;
                        return ret.error_message;
                    }
                }
                if (needGoogleTZ)
                {
                    // The time zone request needs a timestamp, so if server time is still unknown
                    // it is fetched first here.
                    if (!CurrentTime.HasValue)
                    {
                        LoadingText = LocaleResource.GetServerTime;
                        LoadingBackcolor = Color.DimGray;
                        var sret = await MobileTA_API_Service.GetServerTime();
                        if (sret.Success)
                        {
                            string utctimestr = (sret.Data as ServerTimeData).utcTime;
                            DateTime utctime = DateTime.Now;
                            if (DateTime.TryParse(utctimestr, new CultureInfo("en-US"), DateTimeStyles.None, out utctime))
                            {
                                CurrentTime = utctime;
                                StartTimer();
                            }
                            else
                            {
                                LoadingText = LocaleResource.GetServerTimeFail;
                                LoadingBackcolor = Color.Red;
                                return LocaleResource.msgGetServerTimeFail;
                            }
                        }
                        else
                        {
                            LoadingText = LocaleResource.GetServerTimeFail;
                            LoadingBackcolor = Color.Red;
                            return LocaleResource.msgGetServerTimeFail;
                        }
                    }
                    LoadingText = LocaleResource.GetLocationTimezone;
                    LoadingBackcolor = Color.DimGray;
                    // Coordinates are formatted with the en-US culture so the decimal separator in
                    // the request is a dot.
                    var utctimestamp = CurrentTime.Value.ToUnixTimeSeconds();
                    var ret = await GoogleApiServices.GetOffset(lat.ToString(new CultureInfo("en-US")), lng.ToString(new CultureInfo("en-US")), utctimestamp.ToString());
                    if (ret != null)
                    {
                        if (_timezoneCacheData == null)
                        {
                            _timezoneCacheData = new TimezoneCache();
                        }
                        _timezoneCacheData.Latitude = lat;
                        _timezoneCacheData.Longitude = lng;
                        // The cache keeps both parts separately; display and clocking add them
                        // together.
                        _timezoneCacheData.tzOffset = ret.rawOffset;
                        _timezoneCacheData.dstOffset = ret.dstOffset;
                    }
                    else
                    {
                        LoadingText = LocaleResource.GetLocationTimezoneFail;
                        LoadingBackcolor = Color.Red;
                        return LocaleResource.GetLocationTimezoneFail;
                    }
                }
            }
            else if (App.ProfileData != null)
            {
                // API path: one GetGeocodes call when either the address or the time zone is
                // stale. The call counter feeds the debug text.
                if (needGoogleAddess | needGoogleTZ)
                {
                    LoadingText = LocaleResource.GettingGeocoders;
                    LoadingBackcolor = Color.DimGray;
                    _apiGeoCount++;
                    var ret = await MobileTA_API_Service.GetGeocodes(lat.ToString(new CultureInfo("en-US")), lng.ToString(new CultureInfo("en-US")), App.ProfileData.gisEngine, "", "yes");
                    if (ret.Success && ret.Data != null)
                    {
                        var geos = ret.Data as List<GeocoderData>;
                        if (geos == null)
                        {
                            geos = new List<GeocoderData>();
                        }
                        var firstGeocode = geos.FirstOrDefault();
                        // The cache is replaced wholesale, even with an empty list, so the 50 m
                        // check starts from this fix.
                        _apiGeoCacheData = new ApiGeoCache { Latitude = lat, Longitude = lng, GeoDatas = geos };
                        if (needServertime)
                        {
                            if (firstGeocode != null)
                            {
                                // The geocoder reports local time, so UTC is local time minus the
                                // raw and DST offsets. Example: localTime 14:00:00 with
                                // tzRawOffset 25200 and tzDstOffset 0 gives 07:00:00 UTC, which
                                // the CurrentTime setter turns back into 14:00:00 for display.
                                CurrentTime = firstGeocode.localTime - TimeSpan.FromSeconds((firstGeocode.tzRawOffset + firstGeocode.tzDstOffset));
                                StartTimer();
                            }
                            else
                            {
                                // With no geocoder result the local time is unknown, so server
                                // time is fetched as in the Google path.
                                LoadingText = LocaleResource.GetServerTime;
                                LoadingBackcolor = Color.DimGray;
                                var sret = await MobileTA_API_Service.GetServerTime();
                                if (sret.Success)
                                {
                                    string utctimestr = (sret.Data as ServerTimeData).utcTime;
                                    DateTime utctime = DateTime.Now;
                                    if (DateTime.TryParse(utctimestr, new CultureInfo("en-US"), DateTimeStyles.None, out utctime))
                                    {
                                        CurrentTime = utctime;
                                        StartTimer();
                                    }
                                    else
                                    {
                                        LoadingText = LocaleResource.GetServerTimeFail;
                                        LoadingBackcolor = Color.Red;
                                        return LocaleResource.msgGetServerTimeFail;
                                    }
                                }
                                else
                                {
                                    LoadingText = LocaleResource.GetServerTimeFail;
                                    LoadingBackcolor = Color.Red;
                                    return LocaleResource.msgGetServerTimeFail;
                                }
                            }
                        }
                        if (firstGeocode != null)
                        {
                            // The time zone comes from the first geocoder result. With no result,
                            // both offsets are null, and display and clocking use UTC.
                            _timezoneCacheData = new TimezoneCache { dstOffset = firstGeocode.tzDstOffset, tzOffset = firstGeocode.tzRawOffset };
                        }
                        else
                        {
                            _timezoneCacheData = new TimezoneCache { dstOffset = null, tzOffset = null };
                        }
                        // The label changes only when an address was requested; a refresh for the
                        // time zone alone keeps the current address.
                        if (needGoogleAddess)
                        {
                            LabelAddress = firstGeocode != null ? firstGeocode.gpsLocation : string.Empty;
                        }                    }
                    else
                    {
                        // A failed or empty geocoder response is logged to the server and ends the
                        // fetch with an error.
                        AddGisErrorLogAsync(ret.Success, lat, lng);
                        _apiGeoCacheData = null;
                        LoadingText = LocaleResource.GetGeocodersFail;
                        LoadingBackcolor = Color.Red;
                        return LocaleResource.GetGeocodersFail;
                    }
                }
                else if(needServertime)
                {
                    // API mode with fresh cached geocodes but no server time yet.
                    LoadingText = LocaleResource.GetServerTime;
                    LoadingBackcolor = Color.DimGray;
                    var sret = await MobileTA_API_Service.GetServerTime();
                    if (sret.Success)
                    {
                        string utctimestr = (sret.Data as ServerTimeData).utcTime;
                        DateTime utctime = DateTime.Now;
                        if (DateTime.TryParse(utctimestr, new CultureInfo("en-US"), DateTimeStyles.None, out utctime))
                        {
                            CurrentTime = utctime;
                            StartTimer();
                        }
                        else
                        {
                            LoadingText = LocaleResource.GetServerTimeFail;
                            LoadingBackcolor = Color.Red;
                            return LocaleResource.msgGetServerTimeFail;
                        }
                    }
                    else
                    {
                        LoadingText = LocaleResource.GetServerTimeFail;
                        LoadingBackcolor = Color.Red;
                        return LocaleResource.msgGetServerTimeFail;
                    }
                }
            }
            // Applies the exit from a preset area recorded earlier: the title and code are
            // cleared, and all circles return to the plain colors.
            if(isOuttingPreset)
            {
                TitleAddress = string.Empty;
                _favAreaCode = string.Empty;
                SetFavoriteAreaEntered(_favAreaCode);
            }
            var cpa = _enteredPresetAreas != null ? _enteredPresetAreas.Count : 0;
            var cag = _googleGeoCacheData != null && _googleGeoCacheData.Addresses != null ? _googleGeoCacheData.Addresses.Count : 0;
            var cbg = _apiGeoCacheData != null && _apiGeoCacheData.GeoDatas != null ? _apiGeoCacheData.GeoDatas.Count : 0;
            // With onlyFavoriteGPS, only preset areas can be chosen, so an alternative exists when
            // the fix lies in two or more of them. Otherwise, any entered area, or more than one
            // geocoded address across both caches, is enough. Examples: 0 areas and 3 Google
            // results gives true; 0 areas and 1 result gives false; 1 area and 0 results gives
            // true.
            HasAlterAddress = App.ProfileData.onlyFavoriteGPS ? cpa > 1 : cpa > 0 || (cag + cbg) > 1;
            return string.Empty;
        }

        /// <summary>
        /// Applies the address chosen in the popup: title, address, preset code, and whether preset
        /// pinning stays on. Choosing a street address turns pinning off, so later fixes inside an
        /// area no longer replace the address, and street geocoding resumes. In API mode, an item
        /// carrying both offsets replaces the time zone cache. Closing the popup lets position
        /// updates through again.
        /// </summary>
        private void SelectNearestLocationAsync(AddressItem addressItem)
        {
            if (addressItem == null)
                return;
            
            TitleAddress = addressItem.Title;
            LabelAddress = addressItem.Address;
            _favAreaCode = addressItem.PresetCode;
            _pinOnFavArea = addressItem.IsPreset;

            SetFavoriteAreaEntered(_favAreaCode);

            if (_apiGeoCacheData != null)
            {
                if (addressItem.rawOffset.HasValue)
                {
                    if (addressItem.dstOffset.HasValue)
                    {
                        _timezoneCacheData = new TimezoneCache() { dstOffset = addressItem.dstOffset.Value, tzOffset = addressItem.rawOffset.Value };
                    }
                }
            }

            OnSelectedAddress = false;
        }

        /// <summary>
        /// Starts one repeating one-second timer that advances CurrentTime. The callback returns
        /// _IsTimerOn to decide whether to repeat, so StopTimer ends the timer at its next tick.
        /// </summary>
        private void StartTimer()
        {
            if (!_IsTimerOn)
            {
                _IsTimerOn = true;
                Device.StartTimer(TimeSpan.FromSeconds(1), () => {
                    if (CurrentTime.HasValue)
                    {
                        CurrentTime = CurrentTime.Value + TimeSpan.FromSeconds(1);
                    }
                    return _IsTimerOn;
                });
            }
        }

        private void StopTimer()
        {
            if (_IsTimerOn)
            {
                _IsTimerOn = false;
            }
        }

        /// <summary>
        /// Start time of the current wait for location, used by the _testNoGPS check.
        /// </summary>
        private DateTime _timerStartTime = DateTime.Now;

        /// <summary>
        /// Arms the timer that calls ShowBadGPSSignalLayout after _warningGPSInterval. Each arming
        /// increments _currentTimerIndex, and the callback returns _timerWaitLocation to decide
        /// whether it repeats.
        /// </summary>
        private void StartTimerWaitForLocation()
        {
            if (!_timerWaitLocation)
            {
                _timerStartTime = DateTime.Now;
                _currentTimerIndex++;
                Device.StartTimer(_warningGPSInterval, ()=> { ShowBadGPSSignalLayout();return _timerWaitLocation; });
            }
        }

        private void StopTimerWaitForLocation()
        {
            // Marks every timer armed so far as expired, so their pending callbacks do nothing.
            _expireTimerIndex = _currentTimerIndex;
            if (_timerWaitLocation)
            {
                _timerWaitLocation = false;
            }
        }

        /// <summary>
        /// Timer callback. When the page is ready or no longer waiting, it hides the warning and
        /// stops repeating. Otherwise, if this timer has not expired, it shows the warning, counts
        /// it and sends a fail log.
        /// </summary>
        private void ShowBadGPSSignalLayout()
        {
            if (IsReadyToClocking || !_onWaitLocation)
            {
                _timerWaitLocation = false;
                Device.BeginInvokeOnMainThread(() => {
                    ShowBadGPSSignal = false;
                });
            }
            else
            {
                // Each start of the wait timer increments _currentTimerIndex, and each stop
                // sets _expireTimerIndex to it. A callback from a timer that has already been
                // stopped finds the indexes equal and exits without showing the warning.
                if (_currentTimerIndex <= _expireTimerIndex)
                {
                    return;
                }
                Device.BeginInvokeOnMainThread(() => {
                    ShowBadGPSSignal = true;
                });
                waitingCount++;
#pragma warning disable RECS0165
                AddGpsFailLogAsync();
#pragma warning restore RECS0165
            }
        }

        /// <summary>
        /// Sends a "Gps_debug" fail record with the number of warnings shown so far, device details
        /// and the call counters.
        /// </summary>
        private async void AddGpsFailLogAsync()
        {
            string pCompanycode = await App.GetPropertierDataAsync<string>("APP_PROP_COMPANYCODE");
            IGoogle gservice = DependencyService.Get<IGoogle>(DependencyFetchTarget.GlobalInstance);
            bool availlable = gservice != null ? gservice.IsGoogleServiceAvialable() : false;

            DeviceLog dlog = new DeviceLog();
            dlog.category = "Gps_debug";
            dlog.device = App.DeviceInfo != null ? App.DeviceInfo.DeviceId : string.Empty;
            dlog.os = App.DeviceInfo != null ? App.DeviceInfo.OSVersion : string.Empty;
            dlog.platform = App.DeviceInfo != null ? App.DeviceInfo.Platform : string.Empty;
            dlog.specs = App.DeviceInfo != null ? App.DeviceInfo.Model : string.Empty;
            dlog.message = string.Format("Result:{0},Count:{1},GoogleService:{2},EmployeeId:{3},CompanyCode:{4},GeoCount:{5},TimezoneCount:{6},AppVersion:{7}", "fail", waitingCount, availlable, App.ProfileData != null ? App.ProfileData.employeeId : string.Empty, !string.IsNullOrWhiteSpace(pCompanycode) ? pCompanycode : string.Empty, GoogleApiServices.countGeo, GoogleApiServices.countTimezone, App.Version);
            await MobileTA_API_Service.AddDeviceLog(dlog);
        }

        /// <summary>
        /// Centres the map on App.CachePosition when it is set, otherwise on a fixed default
        /// position. It also clears the address and time so no stale values show while waiting.
        /// </summary>
        private void SetToCacheLocation()
        {
            Position mapPos = new Position(13.743947, 100.562841);
            if (App.CachePosition != null)
            {
                mapPos = new Position(App.CachePosition.Latitude, App.CachePosition.Longitude);
            }
            LabelAddress = string.Empty;
            CurrentTime = null;
            Device.BeginInvokeOnMainThread(() => {
                map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(mapPos, 16);
                map.MoveToRegion(MapSpan.FromCenterAndRadius(mapPos, _MapDistance), false);
            });
        }

        /// <summary>
        /// Fills the history view from a supplied record. It needs non-empty latitude and longitude
        /// strings; without them it shows an error and falls back to the cache position. The time
        /// is shown as stored, without offsets from _timezoneCacheData.
        /// </summary>
        private void SetToLocation(MobileClockingData mobileClocking, List<FavoriteAreaData> favoriteAreaDatas, ProjectData project)
        {
            if (mobileClocking != null && !string.IsNullOrEmpty(mobileClocking.gpsLat) && !string.IsNullOrEmpty(mobileClocking.gpsLong))
            {
                HasComment = false;
                if (!string.IsNullOrEmpty(mobileClocking.comment))
                {
                    ShowCommentIcon = true;
                    // The comment becomes an overlay raised above the other children of absLayout.
                    hintView = new HintView(new List<HintData>() { new HintData() { Detail = mobileClocking.comment } });
                    absLayout.Children.Add(hintView);
                    absLayout.RaiseChild(hintView);
                }

                HasImg = !string.IsNullOrEmpty(mobileClocking.picture);
                
                AddressVisible = !string.IsNullOrEmpty(mobileClocking.gpsLocation);
                Comment = mobileClocking.comment;
                CheckInOutImg = Utility.ImageBase64toImageSource(mobileClocking.picture);
                Position mapPos = new Position(Convert.ToDouble(mobileClocking.gpsLat), Convert.ToDouble(mobileClocking.gpsLong));

                DisplayTime = string.Format("{0} {1}", LocaleResource.lblDateTime, mobileClocking.datetime.ToDateTimeFormat(true));
                
                if (favoriteAreaDatas != null && favoriteAreaDatas.Count > 0)
                {
                    DrawPresetCircles(favoriteAreaDatas);
                    // The record's favoriteCode selects the area to name and highlight; no match
                    // leaves the title empty and all circles plain.
                    FavoriteAreaData fad = favoriteAreaDatas.FirstOrDefault(x => x.code == mobileClocking.favoriteCode);
                    if (fad != null)
                    {
                        TitleAddress = fad.name;
                        SetFavoriteAreaEntered(fad.code);
                    }
                }
                if (project != null)
                {
                    ProjectFullname = string.Format("{0} : {1}",project.projectCode,project.projectName);
                }
                else
                {
                    ProjectFullname = "-";
                }

                LabelAddress = mobileClocking.gpsLocation;

                map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(mapPos, 16);
                map.MoveToRegion(MapSpan.FromCenterAndRadius(mapPos, _MapDistance), false);
                if (_myPin == null)
                {
                    _myPin = new Pin { Type = PinType.Place, Position = mapPos, Label = mobileClocking.mode, Address = "" };
                    // Pin color shows the direction: green for "in" in any case, red for
                    // everything else. The stored picture is drawn into the pin.
                    if (mobileClocking.mode.ToLower() == "in")
                    {
                        MemoryStream ms = Drawing2DServices.DrawMapPinStream(mobileClocking.picture, _pinSize, 8, MapPinModel.PinColor.Green, _useScale);
                        _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                    }
                    else
                    {
                        MemoryStream ms = Drawing2DServices.DrawMapPinStream(mobileClocking.picture, _pinSize, 8, MapPinModel.PinColor.Red, _useScale);
                        _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                    }
                    map.Pins.Add(_myPin);
                }
                else
                {
                    if (mobileClocking.mode.ToLower() == "in")
                    {
                        MemoryStream ms = Drawing2DServices.DrawMapPinStream(mobileClocking.picture, _pinSize, 8, MapPinModel.PinColor.Green, _useScale);
                        _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                    }
                    else
                    {
                        MemoryStream ms = Drawing2DServices.DrawMapPinStream(mobileClocking.picture, _pinSize, 8, MapPinModel.PinColor.Red, _useScale);
                        _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                    }
                    _myPin.Position = mapPos;
                }
                _pinImage = mobileClocking.picture;
            }
            else
            {
                DisplayAlert(LocaleResource.Error, LocaleResource.msgClockingLocationNotfound, LocaleResource.OK);
                SetToCacheLocation();
            }
        }

        /// <summary>
        /// Loads a history record by id. Preset areas are fetched first, so circles are drawn and
        /// the record's favoriteCode can be resolved to a name. Then the record is fetched,
        /// followed by its project when it has a project code. Any failure shows an error (only
        /// while this page is current) and returns the map to the cache position.
        /// </summary>
        private async void SetToLocation(string logId)
        {
            IsLoading = true;
            IsInfoLayoutVisible = false;

            PresetAreaDatas = new List<FavoriteAreaData>();
            var rp = await MobileTA_API_Service.GetFavoriteAreas();
            if (rp.Success)
            {
                if (rp.Data != null && rp.Data is List<FavoriteAreaData>)
                {
                    var presetAreaDatas = rp.Data as List<FavoriteAreaData>;
                    PresetAreaDatas = presetAreaDatas != null ? presetAreaDatas : new List<FavoriteAreaData>();
                    DrawPresetCircles(PresetAreaDatas);
                }
            }
            else
            {
                IsLoading = false;
                if (App.CurrentPageIs(typeof(CheckInOutPage)))
                {
                    await DisplayAlert(LocaleResource.Error, rp.Message, LocaleResource.OK);
                }
                SetToCacheLocation();
                return;
            }

            var ret = await MobileTA_API_Service.GetMobileClocking(logId);
            if (ret.Success)
            {
                var mClocking = ret.Data as MobileClockingData;
                if (!string.IsNullOrEmpty(mClocking.gpsLat) && !string.IsNullOrEmpty(mClocking.gpsLong))
                {
                    IsInfoLayoutVisible = true;
                    HasComment = false;
                    if (!string.IsNullOrEmpty(mClocking.comment))
                    {
                        ShowCommentIcon = true;
                        hintView = new HintView(new List<HintData>() { new HintData() { Detail = mClocking.comment } });
                        absLayout.Children.Add(hintView);
                        absLayout.RaiseChild(hintView);
                    }
                    if (!string.IsNullOrEmpty(mClocking.projectCode))
                    {
                        // Looks up the project by code; the first returned project is shown as
                        // "code : name", or "-" when there is none.
                        var ret2 = await MobileTA_API_Service.GetProjects(mClocking.projectCode);
                        IsLoading = false;
                        if (ret2 != null && ret2.Success && ret2.Data != null)
                        {
                            var projects = ret2.Data as List<ProjectData>;
                            var activeProject = projects != null && projects.Count > 0 ? projects.First() : null;
                            if (activeProject != null)
                            {
                                ProjectFullname = string.Format("{0} : {1}", activeProject.projectCode, activeProject.projectName);
                            }
                            else {
                                ProjectFullname = "-";
                            }
                        }
                    }
                    else
                    {
                        ProjectFullname = "-";
                        IsLoading = false;
                    }

                    HasImg = !string.IsNullOrEmpty(mClocking.picture);
                    
                    AddressVisible = !string.IsNullOrEmpty(mClocking.gpsLocation);
                    Comment = mClocking.comment;
                    CheckInOutImg = Utility.ImageBase64toImageSource(mClocking.picture);
                    Position mapPos = new Position(Convert.ToDouble(mClocking.gpsLat), Convert.ToDouble(mClocking.gpsLong));

                    DisplayTime = string.Format("{0} {1}",LocaleResource.lblDateTime, mClocking.datetime.ToDateTimeFormat(true));

                    LabelAddress = mClocking.gpsLocation;

                    // The area name is shown only when the code matches a loaded preset.
                    if (!string.IsNullOrWhiteSpace(mClocking.favoriteCode) && PresetAreaDatas != null && PresetAreaDatas.Count > 0 && PresetAreaDatas.Any(x => x.code == mClocking.favoriteCode))
                    {
                        var fad = PresetAreaDatas.First(x => x.code == mClocking.favoriteCode);
                        TitleAddress = fad.name;
                        SetFavoriteAreaEntered(fad.code);
                    }
                    // Camera moves are queued on the main thread because this code runs after
                    // awaits.
                    Device.BeginInvokeOnMainThread(()=> { 
                        map.InitialCameraUpdate = CameraUpdateFactory.NewPositionZoom(mapPos, 16);
                        map.MoveToRegion(MapSpan.FromCenterAndRadius(mapPos, _MapDistance), false);
                    });
                    if (_myPin == null)
                    {
                        _myPin = new Pin { Type = PinType.Place, Position = mapPos, Label = mClocking.mode, Address = "" };
                        if (mClocking.mode.ToLower() == "in")
                        {
                            MemoryStream ms = Drawing2DServices.DrawMapPinStream(mClocking.picture, _pinSize, 8, MapPinModel.PinColor.Green, _useScale);
                            _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                        }
                        else
                        {
                            MemoryStream ms = Drawing2DServices.DrawMapPinStream(mClocking.picture, _pinSize, 8, MapPinModel.PinColor.Red, _useScale);
                            _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                        }
                        map.Pins.Add(_myPin);
                    }
                    else
                    {
                        if (mClocking.mode.ToLower() == "in")
                        {
                            MemoryStream ms = Drawing2DServices.DrawMapPinStream(mClocking.picture, _pinSize, 8, MapPinModel.PinColor.Green, _useScale);
                            _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                        }
                        else
                        {
                            MemoryStream ms = Drawing2DServices.DrawMapPinStream(mClocking.picture, _pinSize, 8, MapPinModel.PinColor.Red, _useScale);
                            _myPin.Icon = BitmapDescriptorFactory.FromStream(ms);
                        }
                        _myPin.Position = mapPos;
                    }
                    _pinImage = mClocking.picture;

                    if (!string.IsNullOrWhiteSpace(mClocking.favoriteCode))
                    {
                        SetFavoriteAreaEntered(mClocking.favoriteCode);
                    }
                }
                else
                {
                    IsLoading = false;
                    if (App.CurrentPageIs(typeof(CheckInOutPage)))
                    {
                        await DisplayAlert(LocaleResource.Error, LocaleResource.msgClockingLocationNotfound, LocaleResource.OK);
                    }
                    SetToCacheLocation();
                }
            }
            else
            {
                IsLoading = false;
                if (App.CurrentPageIs(typeof(CheckInOutPage)))
                {
                    await DisplayAlert(LocaleResource.Error, ret.Message, LocaleResource.OK);
                }
                SetToCacheLocation();
            }
        }

        /// <summary>
        /// Taps on preset pins (tagged with FavoriteAreaData) get the default map behavior. A tap
        /// on the user or record pin clears its label so no info window shows, deselects it, and
        /// opens the pin picture in a modal page. _onModalPop is set first so the lifecycle
        /// handlers skip their teardown and restart.
        /// </summary>
        private void map_PinClicked(object sender, PinClickedEventArgs e)
        {
            if (!(e.Pin.Tag is FavoriteAreaData))
            {
                e.Pin.Label = null;
                e.Pin.Address = null;
                e.Handled = false;
                map.SelectedPin = null;
                if (!string.IsNullOrWhiteSpace(_pinImage))
                {
                    _onModalPop = true;
                    Navigation.PushModalAsync(new ImagePage(_pinImage));
                }
            }
        }

        /// <summary>
        /// Hidden debug gesture: taps no more than 1000 ms apart are counted, and every fifth
        /// consecutive tap toggles IsDebugOn. Example: taps at 0, 300, 600, 900 and 1200 ms make
        /// counts 1 to 5 and turn debug on; a gap over 1000 ms restarts the count at 1.
        /// </summary>
        void DebugLocation_Tapped(object sender, EventArgs e)
        {
            var now = DateTime.Now;
            if (_DebugTapTimeStamp == null)
            {
                _DebugTapCount = 1;
                _DebugTapTimeStamp = now;
                return;
            }
            var interval = now - (DateTime)_DebugTapTimeStamp;
            _DebugTapTimeStamp = now;
            if(interval <= _debugTapInterval)
            {
                _DebugTapCount++;
                if (_DebugTapCount % _RequireDebugTapCount == 0)
                {
                    IsDebugOn = !IsDebugOn;
                }
            }
            else
            {
                _DebugTapCount = 1;
            }
        }

        /// <summary>
        /// Builds the visible bounds from the region centre plus or minus half its spans and
        /// reports whether the point lies outside them. Example: centre (10, 100) with spans of
        /// 0.02 by 0.04 degrees gives corners (9.99, 99.98) and (10.01, 100.02).
        /// </summary>
        public bool IsMarkerOutOfVisibleRegion(Position point, MapSpan visibleRegion)
        {
            var mapBounds = new Bounds(GetMapVisibleSouthWest(visibleRegion), GetMapVisibleNorthEast(visibleRegion));
            if (mapBounds.Contains(point))
            {
                return false;
            }
            return true;
        }
        private Position GetMapVisibleSouthWest(MapSpan visibleRegion)
        {
            var latRadius = visibleRegion.LatitudeDegrees / 2;
            var lngRadius = visibleRegion.LongitudeDegrees / 2;
            var west = visibleRegion.Center.Longitude - lngRadius;
            return new Position(visibleRegion.Center.Latitude - latRadius, west);
        }
        private Position GetMapVisibleNorthEast(MapSpan visibleRegion)
        {
            var latRadius = visibleRegion.LatitudeDegrees / 2;
            var lngRadius = visibleRegion.LongitudeDegrees / 2;
            var east = visibleRegion.Center.Longitude + lngRadius;
            return new Position(visibleRegion.Center.Latitude + latRadius, east);
        }

        /// <summary>
        /// Memory cleanup hook from IMemoryCleaner; it only asks the garbage collector to run.
        /// </summary>
        public void CleanupPage()
        {
            GC.Collect();
        }

        /// <summary>
        /// Opens the address popup. If non-preset addresses are allowed and the active geocode
        /// cache is missing or at least 50 m from the last fix, it refreshes that cache first. The
        /// list then holds the entered preset areas first, followed by the geocoded addresses (API
        /// items also carry their offsets), and is scrolled to the top.
        /// </summary>
        async void AddressSelection_Tapped(object sender, EventArgs e)
        {
            // Uses the same engine choice as GetLocationDataAsync: the Google cache when gisEngine
            // is blank, the API cache otherwise.
            var distanceCheck = App.ProfileData != null && string.IsNullOrWhiteSpace(App.ProfileData.gisEngine) ? _googleGeoCacheData == null || GeolocatorUtils.CalculateDistance(_lastPosition.Latitude, _lastPosition.Longitude, _googleGeoCacheData.Latitude, _googleGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate : _apiGeoCacheData == null || GeolocatorUtils.CalculateDistance(_lastPosition.Latitude, _lastPosition.Longitude, _apiGeoCacheData.Latitude, _apiGeoCacheData.Longitude, GeolocatorUtils.DistanceUnits.Kilometers) * 1000 >= _minimumDistanceForUpdate;
            if (App.ProfileData != null && !App.ProfileData.onlyFavoriteGPS && distanceCheck)
            {
                if (App.ProfileData != null && string.IsNullOrWhiteSpace(App.ProfileData.gisEngine))
                {
                    IsLoading = true;
                    var ret = await GoogleApiServices.GetGeoCodeResult(_lastPosition.Latitude, _lastPosition.Longitude, App.ProfileData.language);
                    IsLoading = false;
                    if (ret != null && string.IsNullOrWhiteSpace(ret.error_message))
                    {
                        if (ret.results != null && ret.results.Count > 0)
                        {
                            if (_googleGeoCacheData == null)
                            {
                                _googleGeoCacheData = new GoogleGeoCache();
                            }
                            _googleGeoCacheData.Latitude = _lastPosition.Latitude;
                            _googleGeoCacheData.Longitude = _lastPosition.Longitude;
                            _googleGeoCacheData.Addresses = ret.results.ToList();
                        }
                    }
                }
                else
                {
                    var lat = _lastPosition.Latitude;
                    var lng = _lastPosition.Longitude;
                    IsLoading = true;
                    _apiGeoCount++;
                    var ret = await MobileTA_API_Service.GetGeocodes(lat.ToString(new CultureInfo("en-US")), lng.ToString(new CultureInfo("en-US")), App.ProfileData.gisEngine, "", "yes");
                    IsLoading = false;
                    if (ret.Success && ret.Data != null)
                    {
                        var geos = ret.Data as List<GeocoderData>;
                        if (geos == null)
                        {
                            geos = new List<GeocoderData>();
                        }
                        _apiGeoCacheData = new ApiGeoCache { Latitude = _lastPosition.Latitude, Longitude = _lastPosition.Longitude, GeoDatas = geos };
                    }
                    else
                    {
                        // A failed refresh is logged, and the popup still opens with whatever was
                        // cached.
                        AddGisErrorLogAsync(ret.Success, lat, lng);
                    }
                }
            }
            var list = new List<AddressItem>();
            if (_enteredPresetAreas != null && _enteredPresetAreas.Count > 0)
            {
                list.AddRange((from t in _enteredPresetAreas select new AddressItem { IsPreset = true, Address = t.gpsLocation, CountryCode = t.countryCode, PresetCode = t.code, Title = t.name }).ToList());
            }
            if (!App.ProfileData.onlyFavoriteGPS)
            {
                if (App.ProfileData != null && string.IsNullOrWhiteSpace(App.ProfileData.gisEngine))
                {
                    if (_googleGeoCacheData != null && _googleGeoCacheData.Addresses != null && _googleGeoCacheData.Addresses.Count > 0)
                    {
                        list.AddRange((from t in _googleGeoCacheData.Addresses select new AddressItem { IsPreset = false, Address = t.formatted_address, CountryCode = t.CountryCode, PresetCode = string.Empty, Title = string.Empty }));
                    }
                }
                else
                {
                    if (_apiGeoCacheData != null && _apiGeoCacheData.GeoDatas != null && _apiGeoCacheData.GeoDatas.Count > 0)
                    {
                        list.AddRange((from t in _apiGeoCacheData.GeoDatas select new AddressItem { IsPreset = false, Address = t.gpsLocation, CountryCode = t.countryCode, PresetCode = string.Empty,rawOffset = t.tzRawOffset, dstOffset = t.tzDstOffset, Title = string.Empty }));
                    }
                }
            }
            AddressList = list;
            // Opening the popup also pauses position processing until it is closed.
            OnSelectedAddress = true;
            if (lstAddress.ItemsSource != null)
            {
                var firstOrDefault = lstAddress.ItemsSource.Cast<object>().FirstOrDefault();
                lstAddress.ScrollTo(firstOrDefault, ScrollToPosition.Start, false);
            }
        }

        /// <summary>
        /// Sends a "GIS_Error" record with the request result, coordinates, engine and company
        /// details.
        /// </summary>
        private async void AddGisErrorLogAsync(bool result, double lat, double lng)
        {
            DeviceLog dlog = new DeviceLog();
            dlog.category = "GIS_Error";
            dlog.device = App.DeviceInfo != null ? App.DeviceInfo.DeviceId : string.Empty;
            dlog.os = App.DeviceInfo != null ? App.DeviceInfo.OSVersion : string.Empty;
            dlog.platform = App.DeviceInfo != null ? App.DeviceInfo.Platform : string.Empty;
            dlog.specs = App.DeviceInfo != null ? App.DeviceInfo.Model : string.Empty;
            dlog.message = string.Format("Result:{0},EmployeeId:{1},CompanyName:{2},Engine:{3},Lat:{4},Lng:{5},AppVersion:{6}", result, App.ProfileData != null ? App.ProfileData.employeeId : string.Empty, App.ProfileData != null ? App.ProfileData.companyName : string.Empty, App.ProfileData != null ? App.ProfileData.gisEngine : string.Empty, lat, lng, App.Version);
            await MobileTA_API_Service.AddDeviceLog(dlog);
        }

        /// <summary>
        /// Applies the list's selected item; with nothing selected, the button does nothing.
        /// </summary>
        void select_Clicked(object sender, EventArgs e)
        {
            if (lstAddress.SelectedItem is AddressItem)
            {
                AddressItem item = lstAddress.SelectedItem as AddressItem;
                SelectNearestLocationAsync(item);
            }
        }

        /// <summary>
        /// Highlights the circle whose tag equals the code and resets every other circle; an empty
        /// code resets all of them.
        /// </summary>
        private void SetFavoriteAreaEntered(string code)
        {
            if (map.Circles != null && map.Circles.Count > 0)
            {
                foreach (var cir in map.Circles)
                {
                    if (cir.Tag != null && cir.Tag is string && !string.IsNullOrWhiteSpace(code) && (string)cir.Tag == code)
                    {
                        cir.StrokeColor = _favAreaEnteredStrokeColor;
                        cir.FillColor = _favAreaEnteredFillColor;
                    }
                    else
                    {
                        cir.StrokeColor = _favAreaStrokeColor;
                        cir.FillColor = _favAreaFillColor;
                    }
                }
            }
        }

        /// <summary>
        /// Closing the popup without choosing keeps the current address and resumes position
        /// processing.
        /// </summary>
        void cancel_Clicked(object sender, EventArgs e)
        {
            OnSelectedAddress = false;
        }

        void popupBackGround_Tapped(object sender, EventArgs e)
        {
            OnSelectedAddress = false;
        }

        /// <summary>
        /// Keeps a single IsSelected item in AddressList for the row highlight; the choice takes
        /// effect only through select_Clicked.
        /// </summary>
        void lstAddress_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem is AddressItem)
            {
                AddressItem item = e.SelectedItem as AddressItem;
                if (item != null)
                {
                    var current = AddressList.FirstOrDefault(x => x.IsSelected);
                    if (current != null)
                    {
                        current.IsSelected = false;
                    }
                    item.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Maps listed two-letter country codes to fixed UTC offsets in seconds, matched
        /// case-insensitively. Blank or unlisted codes return false with offset -1 and then need a
        /// time zone lookup. Callers store the offset with DST 0. Example: "th" becomes "TH" and
        /// gives 25200 s, which is 7 hours.
        /// </summary>
        private bool IsCountryFixOffset(string countryCode,out int offset)
        {
            offset = -1;
            if (string.IsNullOrWhiteSpace(countryCode))
            {
                return false;
            }
            switch (countryCode.ToUpper())
            {
                case "AS":
                case "NU":
                    offset = -39600;
                    return true;
                case "CK":
                    offset = -36000;
                    return true;
                case "PN":
                    offset = -28800;
                    return true;
                case "BZ":
                case "CR":
                case "GT":
                case "HN":
                case "NI":
                case "SV":
                    offset = -21600;
                    return true;
                case "CO":
                case "JM":
                case "KY":
                case "PA":
                case "PE":
                    offset = -18000;
                    return true;
                case "AG":
                case "AI":
                case "AW":
                case "BB":
                case "BL":
                case "BO":
                case "BQ":
                case "CW":
                case "DM":
                case "DO":
                case "GD":
                case "GP":
                case "GY":
                case "KN":
                case "LC":
                case "MF":
                case "MQ":
                case "MS":
                case "PR":
                case "SX":
                case "TT":
                case "VC":
                case "VG":
                case "VI":
                    offset = -14400;
                    return true;
                case "FK":
                case "GF":
                case "SR":
                    offset = -10800;
                    return true;
                case "GS":
                    offset = -7200;
                    return true;
                case "CV":
                    offset = -3600;
                    return true;
                case "BF":
                case "CI":
                case "GH":
                case "GM":
                case "GN":
                case "GW":
                case "IS":
                case "LR":
                case "ML":
                case "MR":
                case "SH":
                case "SL":
                case "SN":
                case "TG":
                    offset = 0;
                    return true;
                case "AO":
                case "BJ":
                case "CF":
                case "CG":
                case "CM":
                case "DZ":
                case "GA":
                case "GQ":
                case "NE":
                case "NG":
                case "TD":
                case "TN":
                    offset = 3600;
                    return true;
                case "BI":
                case "BW":
                case "LS":
                case "MW":
                case "MZ":
                case "RW":
                case "SZ":
                case "ZA":
                case "ZM":
                case "ZW":
                    offset = 7200;
                    return true;
                case "BH":
                case "DJ":
                case "ER":
                case "ET":
                case "KE":
                case "KM":
                case "KW":
                case "MG":
                case "QA":
                case "SA":
                case "SO":
                case "SS":
                case "TZ":
                case "UG":
                case "YE":
                case "YT":
                    offset = 10800;
                    return true;
                case "AE":
                case "GE":
                case "OM":
                    offset = 14400;
                    return true;
                case "AF":
                    offset = 16200;
                    return true;
                case "MV":
                case "TF":
                case "TJ":
                case "TM":
                case "UZ":
                    offset = 18000;
                    return true;
                // Offsets need not be whole hours: 19800 s is 5 h 30 min, 20700 s below is 5 h 45
                // min, and 23400 s is 6 h 30 min.
                case "IN":
                case "LK":
                    offset = 19800;
                    return true;
                case "NP":
                    offset = 20700;
                    return true;
                case "IO":
                case "KG":
                    offset = 21600;
                    return true;
                case "CC":
                case "MM":
                    offset = 23400;
                    return true;
                case "CX":
                case "KH":
                case "LA":
                case "TH":
                case "VN":
                    offset = 25200;
                    return true;
                case "BN":
                case "HK":
                case "MO":
                case "MY":
                case "PH":
                case "SG":
                case "TW":
                    offset = 28800;
                    return true;
                case "JP":
                case "KR":
                case "PW":
                case "TL":
                    offset = 32400;
                    return true;
                case "GU":
                case "MP":
                    offset = 36000;
                    return true;
                case "NC":
                case "SB":
                case "VU":
                    offset = 39600;
                    return true;
                case "MH":
                case "NR":
                case "TV":
                case "WF":
                    offset = 43200;
                    return true;
                case "TK":
                    offset = 46800;
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Opens the device location settings only while the page is not ready and the best
        /// location provider is unavailable. The platform service is resolved through
        /// DependencyService.
        /// </summary>
        void GoToSettings_Tapped(object sender, EventArgs e)
        {
            if (IsReadyToClocking || IsBestProvider)
                return;
            var iApp = DependencyService.Get<IApplication>(DependencyFetchTarget.GlobalInstance);
            if (iApp != null)
            {
                iApp.OpenLocationSetting();
            }
        }
    }
}
