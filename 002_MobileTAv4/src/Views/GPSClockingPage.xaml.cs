/*
 * Runs a map-based GPS clocking screen. The page acts as its own binding source, so every property
 * raises PropertyChanged for the XAML. The constructor sets the layer order and the map, then
 * flags that location monitoring must start. StartMonitoringLocationUpdateAsync clears earlier
 * state, checks the location permission and GPS, loads initial data and subscribes to position
 * events. The address commands read the shared _currentPosition and write the chosen address,
 * preset and timezone back into it.
 */
using CloudTAAPIv4.Models;
using FFImageLoading;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using static Xamarin.Essentials.Permissions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.PlatformConfiguration;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using Newtonsoft.Json;
using System.Transactions;
using Position = Xamarin.Forms.GoogleMaps.Position;
namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GPSClockingPage : ContentPage, INotifyPropertyChanged, Services.IPageManager,Services.IPageLifecycle
    {
        /// <summary>
        /// Backs IsClockingMode; the constructor sets it to true.
        /// </summary>
        bool _isClockingView;
        public bool IsClockingMode { get => _isClockingView; set { _isClockingView = value; OnPropertyChanged(nameof(IsClockingMode)); } }


        string _dateTimeText;
        public string DateTimeText { get => _dateTimeText; set { _dateTimeText = value; OnPropertyChanged(nameof(DateTimeText)); } }


        bool _projectVisible;
        public bool ProjectVisible { get => _projectVisible; set { _projectVisible = value; OnPropertyChanged(nameof(ProjectVisible)); } }

        string _projectFullname;
        public string ProjectFullname { get => _projectFullname; set { _projectFullname = value;OnPropertyChanged(nameof(ProjectFullname)); } }

        bool _titleAddressVisible;
        public bool TitleAddressVisible { get => _titleAddressVisible; set { _titleAddressVisible = value; OnPropertyChanged(nameof(TitleAddressVisible)); } }

        string _titleAddress;
        public string TitleAddress { get => _titleAddress; set { _titleAddress = value;OnPropertyChanged(nameof(TitleAddress)); } }


        string _addressText;
        public string AddressText { get => _addressText; set { _addressText = value; OnPropertyChanged(nameof(AddressText)); } }


        Color _loadingBackColor;
        public Color LoadingBackColor { get => _loadingBackColor; set { _loadingBackColor = value; OnPropertyChanged(nameof(LoadingBackColor)); } }


        string _loadingText;
        public string LoadingText { get => _loadingText; set { _loadingText = value; OnPropertyChanged(nameof(LoadingText)); } }

        bool _isLoading;
        public bool IsLoading { get => _isLoading; set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); } }

        bool _canClocking;
        public bool CanClocking { get => _canClocking; set { _canClocking = value; OnPropertyChanged(nameof(CanClocking)); } }

        bool _hasAlterAddress;
        public bool HasAlterAddress { get => _hasAlterAddress; set { _hasAlterAddress = value; OnPropertyChanged(nameof(HasAlterAddress)); } }

        bool _hasAddress;
        public bool HasAddress { get => _hasAddress; set { _hasAddress = value; OnPropertyChanged(nameof(HasAddress)); } }

        List<GeoModel> _geoList;
        public List<GeoModel> GeoList { get => _geoList; set { _geoList = value; OnPropertyChanged(nameof(GeoList)); } }

        bool _onSelectAddress;
        public bool OnSelectAddress { get => _onSelectAddress;set { _onSelectAddress = value; OnPropertyChanged(nameof(OnSelectAddress)); } }

        bool _isDebugOn;
        public bool IsDebugOn { get => _isDebugOn; set { _isDebugOn =value; OnPropertyChanged(nameof(IsDebugOn)); } }

        string _debugLog;
        /// <summary>
        /// Each assignment flips DebugColor between red and blue, so the colour changes with every
        /// new log text even when the text repeats.
        /// </summary>
        public string DebugLog { get => _debugLog; set 
            { 
                _debugLog = value; 
                if(DebugColor == Color.Red)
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
        Color _debugColor = Color.Red;
        public Color DebugColor { get => _debugColor; set { _debugColor = value; OnPropertyChanged(nameof(DebugColor)); } }

        bool _canFillDetail;
        public bool CanFillDetail { get => _canFillDetail; set { _canFillDetail = value; OnPropertyChanged(nameof(CanFillDetail)); } }

        bool _showDetail;
        /// <summary>
        /// Keeps the icon in step with the state: expanded shows "fas-chevron-down", collapsed
        /// shows "fas-chevron-up". The icon change is raised before ShowDetail's own change.
        /// </summary>
        public bool ShowDetail { get => _showDetail; set { _showDetail = value;ShowDataIcon = value ? "fas-chevron-down" : "fas-chevron-up"; OnPropertyChanged(nameof(ShowDetail)); } }

        string _showDataIcon = "fas-chevron-up";
        public string ShowDataIcon { get => _showDataIcon; set { _showDataIcon = value; OnPropertyChanged(nameof(ShowDataIcon)); } }

        string _detail;
        public string Detail
        {
            get => _detail; set
            {
                // Null or empty counts as length 0. A value longer than 200 characters is not
                // stored, but the remaining count is still computed from it and the change is
                // still raised. For example, 250 characters keeps the old _detail and sets
                // RemaingDetailLength to "-50".
                var d = value;int l = 0;
                if(!string.IsNullOrEmpty(d))
                {
                    l = d.Length;
                }
                if (l <= 200)
                {
                    _detail = value;
                }
                var r = 200 - l; RemaingDetailLength = r.ToString();
                OnPropertyChanged(nameof(Detail));
            }
        }

        /// <summary>
        /// Starts at "200", which matches an empty Detail under the 200-character limit.
        /// </summary>
        string _remaingDetailLength = "200";
        public string RemaingDetailLength
        {
            get => _remaingDetailLength; set
            {
                _remaingDetailLength = value;
                OnPropertyChanged(nameof(RemaingDetailLength));
            }
        }

        bool _projectInputVisible;
        public bool ProjectInputVisible { get => _projectInputVisible; set { _projectInputVisible = value; OnPropertyChanged(nameof(ProjectInputVisible)); } }

        string _projectName;
        public string ProjectName { get => _projectName; set { _projectName = value; OnPropertyChanged(nameof(ProjectName)); } }

        string _projectIcon = "fas-search";
        public string ProjectIcon { get => _projectIcon; set { _projectIcon = value; OnPropertyChanged(nameof(ProjectIcon)); } }

        Color _projectIconColor = Color.DimGray;
        public Color ProjectIconColor { get => _projectIconColor; set { _projectIconColor = value;OnPropertyChanged(nameof(ProjectIconColor)); } }

        string _temperature;
        public string Temperature { get => _temperature; set { _temperature = value; OnPropertyChanged(nameof(Temperature)); } }

        bool _inputClockingTemperature;
        public bool TemperatureVisible { get => _inputClockingTemperature; set { _inputClockingTemperature = value; OnPropertyChanged(nameof(TemperatureVisible)); } }

        /// <summary>
        /// Returns null when Temperature is empty or does not parse as a double under the current
        /// culture. Otherwise it returns the parsed value, so "36.5" gives 36.5 where "." is the
        /// decimal separator.
        /// </summary>
        double? GetTemperature
        {
            get
            {
                if (string.IsNullOrEmpty(Temperature))
                {
                    return null;
                }
                else
                {
                    double temp;
                    if (double.TryParse(Temperature,out temp))
                    {
                        return temp;
                    }
                    else
                    {
                        return null;
                    }
                }
            }
        }

        /// <summary>
        /// Each read of these command properties builds a new Command instance.
        /// </summary>
        public ICommand ProjectEntryCommand => new Command(() => { PushProjectPage(); });

        public ICommand ProjectIconCommand => new Command(() => { ProjectIconTab(); });

        /// <summary>
        /// The project icon works as a toggle. With a project chosen, a tap clears the id and name
        /// and restores the search icon in Gray, not the initial DimGray. With no project chosen, a
        /// tap opens the search page.
        /// </summary>
        void ProjectIconTab() 
        {
            if (_projectId.HasValue)
            {
                ProjectName = string.Empty; _projectId = null; ProjectIcon = "fas-search";ProjectIconColor = Color.Gray;
            }
            else
            {
                PushProjectPage(); 
            }
            
        }

        void PushProjectPage()
        {
            // The handler is attached before the push, so a selection made on the search page
            // reaches SearchProjectPage_ProjectSelected.
            var page = new SearchProjectPage();
            page.ProjectSelected += SearchProjectPage_ProjectSelected;
            this.Navigation.PushAsync(page);
        }

        private void SearchProjectPage_ProjectSelected(object sender, ProjectViewDTO e)
        {
            // Stores the chosen id and switches the icon to a red "fas-times", so the next icon
            // tap clears the project instead of searching.
            _projectId = e.id;
            ProjectName = e.projectName;
            ProjectIcon = "fas-times";
            ProjectIconColor = Color.Red;
        }

        bool _isOnsite;
        /// <summary>
        /// After raising its own change, the setter calls UpdateCanClocking, so toggling on-site
        /// can change whether clocking is allowed.
        /// </summary>
        public bool IsOnsite { get => _isOnsite; set { _isOnsite = value; OnPropertyChanged(nameof(IsOnsite)); UpdateCanClocking(); } }
        
        bool _enableOnsite;
        public bool EnableOnsite { get => _enableOnsite; set { _enableOnsite = value; OnPropertyChanged(nameof(EnableOnsite)); } }

        bool _isWfh;
        public bool IsWfh { get => _isWfh; set { _isWfh = value; OnPropertyChanged(nameof(IsWfh)); } }

        Pin _myLocationPin;
        /// <summary>
        /// Re-centres the map on the last known position with the 500 m radius, animated. It does
        /// nothing until _currentPosition has been set.
        /// </summary>
        public ICommand RefreshCommand => new Command(() => { if(_currentPosition != null) { map?.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(_currentPosition.currentPosition.Latitude, _currentPosition.currentPosition.Longitude), _mapDistance), true); } });

        public ICommand HistoryCommand => new Command(() => { this.Navigation.PushAsync(new ClockingHistoryPage()); });

        DateTime? _debugTapTimeStamp;
        int _debugTapCount = 0;
        /// <summary>
        /// Selects the page's own location pin, or deselects it if it is already selected. Nothing
        /// happens while the pin is null, which StartMonitoringLocationUpdateAsync and
        /// InitialMapSetting set it to.
        /// </summary>
        public ICommand CommentToggleCommand => new Command(() =>
        {
            if(_myLocationPin != null)
            {
                if (map.SelectedPin == _myLocationPin)
                {
                    map.SelectedPin = null;
                }
                else
                {
                    map.SelectedPin = _myLocationPin;
                }
            }
        });

        /// <summary>
        /// The 500 m radius is used for every MoveToRegion call here. The 1000 interval and 1 m
        /// distance are passed to StartMonitoringLocationAsync. The 50 m threshold decides in
        /// PopSelectAddressCommand when addresses must be fetched again.
        /// </summary>
        Distance _mapDistance = Distance.FromMeters(500);
        int _updateLocationInterval = 1000;
        int _updateLocationDistanceMeters = 1;
        double _distanceToRequestGeoMeters = 50;


        int _requireDebugTapCount = 5;
        TimeSpan _debugTapInterval = TimeSpan.FromMilliseconds(1000);
        int _defaultOffset = 0;

        /// <summary>
        /// Each fill colour has alpha 127, about half transparent, and each stroke colour is
        /// opaque.
        /// </summary>
        Color _favAreaFillColor = Color.FromRgba(133, 200, 255, 127);
        Color _favAreaStrokeColor = Color.FromRgba(0, 101, 184, 255);
        Color _favAreaEnteredFillColor = Color.FromRgba(153, 255, 128, 127);
        Color _favAreaEnteredStrokeColor = Color.FromRgba(33, 163, 0, 255);
        List<LocationMonotoringCache> _cacheLocationUpdate = new List<LocationMonotoringCache>();
        string _modeIn = "IN";
        string _modeOut = "OUT";

        DateTime? _serverUtcTime;
        DateTime? ServerUtcTime
        {
            get => _serverUtcTime;
            set
            {
                _serverUtcTime = value;
                // The offset is taken in seconds, from the current position or from _defaultOffset
                // when there is no position yet. For example, 08:00 UTC with an offset of 28800
                // displays 16:00. Setting null clears DateTimeText.
                var offset = _currentPosition != null ? _currentPosition.timezoneOffset : _defaultOffset;
                var dt = _serverUtcTime.HasValue ? _serverUtcTime.Value + TimeSpan.FromSeconds(offset) : (DateTime?)null;
                DateTimeText = dt.HasValue ? $"{AppResource.DateTime} : {Utility.ToDateTimeFormat(dt.Value, "")}" : string.Empty;
                OnPropertyChanged(nameof(ServerUtcTime));
            }
        }

        /// <summary>
        /// Each RaiseChild call brings that child to the top, so the last one raised,
        /// selected_address_Layout, ends up above all the others.
        /// </summary>
        public GPSClockingPage()
        {
            InitializeComponent();
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(info_layout);
            absLayout.RaiseChild(btm_layout);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(popupBackGround);
            absLayout.RaiseChild(selected_address_Layout);
            lstAddress.ItemTemplate = CreateAddressItemTemplate();
            // Binding the page to itself lets the XAML bind directly to the properties declared
            // here.
            BindingContext = this;
            IsClockingMode = true;
            // IsClockingMode is set to true just before, so the branch below always sets
            // _needStartMonitoring in this constructor.
            InitialMapSetting();
            if (IsClockingMode)
            {
                _needStartMonitoring = true;
            }
        }

        void InitialMapSetting()
        {
            map.UiSettings.ZoomControlsEnabled = false;
            map.UiSettings.CompassEnabled = false;
            map.Pins.Clear();
            map.Circles.Clear();
            App.UpdateDisplayProperty();
            // Converts the screen height from pixels to device-independent units, for example 2400
            // px at scale 3 gives 800.
            _pageHeigth = App.Display.HeightPx / App.Display.Scale;
            _myLocationPin = null;
            // Reads the cached clocking data off the UI thread. If a cache exists, the map move is
            // marshalled back to the main thread, without animation, so the map opens near the
            // last cached location.
            Task.Run(async () =>
            {
                var cache = await App.GetPropertierDataAsync<CacheClockingData>(AppLocalDataType.CacheClockingData);
                if (cache != null)
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        map?.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(cache.Latitude, cache.Longitude), _mapDistance), false);
                    });
                }
            });
        }


        #region AddMapArea

        double _pageHeigth = 0;
        List<PresetLocationViewDTO> _presetAreas = new List<PresetLocationViewDTO>();
        int _locationUpdateCount = 0;
        ProfileViewDTO _userProfile = null;
        bool _onDisappear = false;
        bool _needStartMonitoring = false;
        GPSClockingPageData _gpsSetting;
        int? _projectId;
        bool _onRequestPermission;
        /// <summary>
        /// _lastGettingPosition is the point PopSelectAddressCommand measures the current position
        /// against. _onRequestPermission is true only while the permission request below is
        /// awaited.
        /// </summary>
        Services.LocationManager2 _locationManager;
        DateTime? _serverTimeUtcInit;
        int _currentTimerTickTimeStamp;
        CurrentLocationData2 _currentPosition;
        int _updateAddressCount;
        Services.LocationManager2.CTALocation _lastGettingPosition;
        bool _onGetAddress;
        #endregion

        #region enter address

        public ICommand PopSelectAddressCommand => new Command(() => 
        {
            // Ignored while loading or before any position has arrived.
            if(!IsLoading && _currentPosition != null)
            {
                // Addresses are fetched again when there are none, when there is no earlier
                // position to compare with, or when the device has moved past the threshold. The
                // distance comes back in kilometres and is scaled to metres, so 0.06 km becomes 60
                // m, which is over 50 and triggers a fetch.
                if(_currentPosition.geoAddresses == null || _currentPosition.geoAddresses.Count == 0 || _lastGettingPosition == null ||Plugin.Geolocator.Abstractions.GeolocatorUtils.CalculateDistance(_currentPosition.currentPosition.Latitude,_currentPosition.currentPosition.Longitude,_lastGettingPosition.Latitude,_lastGettingPosition.Longitude, Plugin.Geolocator.Abstractions.GeolocatorUtils.DistanceUnits.Kilometers) * 1000 > _distanceToRequestGeoMeters)
                {
                    GetGeoBeforeSelectAsync();
                }
                else
                {
                    UpdateGeoList();
                }
            }
        });
        DateTime? _lastEnteringTime;
        /// <summary>
        /// Joins the entered preset areas with the geo addresses. Presets sort first, because true
        /// orders before false under descending order, then items sort by distance from the current
        /// position. The popup opens only when there are at least two candidates; with zero or one
        /// it stays closed and nothing is applied.
        /// </summary>
        void UpdateGeoList()
        {
            var list = new List<GeoModel>();
            if (_currentPosition.enteredPresets != null && _currentPosition.enteredPresets.Count > 0)
            {
                list.AddRange(_currentPosition.enteredPresets);
            }
            if (_currentPosition.geoAddresses != null && _currentPosition.geoAddresses.Count > 0)
            {
                list.AddRange(_currentPosition.geoAddresses);
            }
            if (list.Count > 1)
            {
                GeoList = list?.OrderByDescending(x=>x.IsPreset).ThenBy(x => Plugin.Geolocator.Abstractions.GeolocatorUtils.CalculateDistance(x.latitude, x.longitude, _currentPosition.currentPosition.Latitude, _currentPosition.currentPosition.Longitude, Plugin.Geolocator.Abstractions.GeolocatorUtils.DistanceUnits.Kilometers))?.ToList();
                OnSelectAddress = true;
            }
            else
            {
                OnSelectAddress = false;
            }
        }

        /// <summary>
        /// Closes the popup and drops the candidate list.
        /// </summary>
        public ICommand CancelSelectAddressCommand => new Command(() => { OnSelectAddress = false; GeoList = null; });

        public ICommand SelectAddressCommand => new Command(() => 
        {
            // Takes the first item flagged IsSelected; when none is flagged, only the popup
            // closes.
            var selected = GeoList != null && GeoList.Count > 0 ? GeoList.FirstOrDefault(x => x.IsSelected) : null;
            if(selected != null)
            {
                // A preset and a plain address are exclusive: picking one clears the other's flag,
                // and a plain address clears the preset.
                if(selected.IsPreset)
                {
                    _currentPosition.preset = selected.presetLocation;
                    _currentPosition.presetSelected = true;
                    _currentPosition.locationSelected = false;
                }
                else
                {
                    _currentPosition.preset = null;
                    _currentPosition.locationSelected = true;
                    _currentPosition.presetSelected = false;
                }                
                TitleAddressVisible = !string.IsNullOrEmpty(selected.title);
                TitleAddress = selected.title;
                AddressText = selected.address;
                _currentPosition.timezoneId = selected.tzId;
                // The stored offset is the raw offset plus the daylight-saving offset, for example
                // 3600 + 3600 = 7200 seconds. The ServerUtcTime setter uses it the next time it is
                // assigned.
                _currentPosition.timezoneOffset = selected.tzRawOffset + selected.tzDstOffset;
                SetPresetAreaEntered(selected);
                map?.MoveToRegion(MapSpan.FromCenterAndRadius(new Position(selected.latitude, selected.longitude), _mapDistance), true);
            }
            OnSelectAddress = false;
        });
        #endregion

        #region Start monitoring

        /// <summary>
        /// The method is async void, so callers cannot await it or catch its exceptions. The reset
        /// below is queued to the main thread rather than awaited, so it can run after the
        /// permission request has begun.
        /// </summary>
        async void StartMonitoringLocationUpdateAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _onDisappear = false;
                _myLocationPin = null;
                map?.Pins?.Clear();
                map?.Circles?.Clear();
                IsLoading = true;
                CanClocking = false;
                _currentPosition = null;
                LoadingText = MobileTAv4.Resources.AppResource.CheckingPermission;
                LoadingBackColor = Color.Gray;
                ServerUtcTime = null;
                _defaultOffset = 0;
                _presetAreas = new List<PresetLocationViewDTO>();
                _lastGettingPosition = null;
                _updateAddressCount = 0;
            });
            // The flag is raised around the permission request so other code can tell that a
            // system permission prompt is in progress.
            _onRequestPermission = true;
            var locationallowed = await Utility.CheckAndRequestPermissionAsync(new LocationWhenInUse());
            _onRequestPermission = false;
            // Each failed check shows a red message that invites a tap to retry, then returns
            // before any location events are subscribed.
            if (locationallowed != PermissionStatus.Granted)
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    CanClocking = false;
                    LoadingText = AppResource.PlsAllowLocationPermission + Environment.NewLine + AppResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            if (!Services.LocationManagerServices.IsGeoLocatorEnable() || !Services.LocationManagerServices.IsGeoLocatorAvailable())
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    CanClocking = false;
                    LoadingText = AppResource.PlsTurnOnGPS + Environment.NewLine + AppResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
                CanClocking = false;
                LoadingText = AppResource.LoadDataFromServer;
                LoadingBackColor = Color.Gray;
            });
            _userProfile = App.UserProfile;
            // On failure the server's message is shown with the retry hint, and monitoring is not
            // started.
            var initTaksRes = await LoadingAndInitialDataAsync();
            if(!initTaksRes.Result)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    CanClocking = false;
                    LoadingText = initTaksRes.Message + Environment.NewLine + AppResource.TapToRetry;
                    LoadingBackColor = Color.Red;
                });
                return;
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true; LoadingText = AppResource.StartLocationMonitoring;
                LoadingBackColor = Color.Gray;
                CanClocking = false;
            });
            // The update counter is reset before monitoring starts, so counting starts fresh from
            // the new session.
            _locationUpdateCount = 0;
            await Services.LocationManagerServices.StartMonitoringLocationAsync(_updateLocationInterval, _updateLocationDistanceMeters, true, true);
            // The handlers are attached only after monitoring has started. CanClocking stays false
            // here and is left for later updates to enable.
            Services.LocationManagerServices.PositionChanged += CrossLocationManager_PositionChanged;
            Services.LocationManagerServices.PositionError += CrossLocationManager_PositionError;
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                LoadingText = AppResource.WaitForLoactionUpdate;
                LoadingBackColor = Color.Gray;
                CanClocking = false;
            });
        }
        #endregion
    }
}
