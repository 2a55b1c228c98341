/*
 * Shows one clocking record: bindable properties feed the XAML labels and their visibility flags,
 * and a Google map shows a pin at the clocking position with an optional green circle. There are
 * two ways in. One takes a log id and fetches the record from APIv4, reusing a cached picture when
 * there is one. The other takes a DTO that is already loaded. Both paths end in
 * BindClockingDetail, which fills the properties on the main thread, draws the pin icon, adds a
 * circle and then moves the camera after a short delay. Tapping the pin pushes an ImagePage with
 * the stored picture.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using Xamarin.Forms.GoogleMaps;

namespace MobileTAv4.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GPSClockingDetailPage : ContentPage, IPageManager {

        string _pageTitle = AppResource.Location;
        /// <summary>
        /// Every setter here raises OnPropertyChanged; because BindingContext is this page, the
        /// XAML bindings update whenever BindClockingDetail assigns a value.
        /// </summary>
        public string PageTitle {
            get { return _pageTitle; }
            set {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        bool _isLoading;

        /// <summary>
        /// True only while LoadingLogAsync waits on the API; outside code can also read and set it
        /// through IPageManager.
        /// </summary>
        public bool IsLoading {
            get { return _isLoading; }
            set {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        string _employeeDetail;

        public string EmployeeDetail {
            get { return _employeeDetail; }
            set {
 
                 _employeeDetail = value;
                OnPropertyChanged(nameof(EmployeeDetail));
            }
        }

        string _dateTimeText;

        public string DateTimeText {
            get { return _dateTimeText; }
            set {
                _dateTimeText = value;
                OnPropertyChanged(nameof(DateTimeText));
            }
        }

        string _addressText;

        public string AddressText {
            get { return _addressText; }
            set {
                _addressText = value;
                OnPropertyChanged(nameof(AddressText));
            }
        }

        bool _titleAddressVisible;

        public bool TitleAddressVisible {
            get { return _titleAddressVisible; }
            set {
                _titleAddressVisible = value;
                OnPropertyChanged(nameof(TitleAddressVisible));
            }
        }

        string _titleAddress;

        /// <summary>
        /// Setting this also sets TitleAddressVisible, so a null or empty preset location name
        /// hides its row.
        /// </summary>
        public string TitleAddress {
            get { return _titleAddress; }
            set {
                _titleAddress = value;
                TitleAddressVisible = !string.IsNullOrEmpty(value);
                OnPropertyChanged(nameof(TitleAddress));
            }
        }

        bool _projectVisible;

        public bool ProjectVisible {
            get { return _projectVisible; }
            set {
                _projectVisible = value;
                OnPropertyChanged(nameof(ProjectVisible));
            }
        }


        string _projectFullName;

        /// <summary>
        /// Also sets ProjectVisible, so the project row shows only when a project name is present.
        /// </summary>
        public string ProjectFullname {
            get { return _projectFullName; }
            set {
                _projectFullName = value;
                ProjectVisible = !string.IsNullOrEmpty(value);
                OnPropertyChanged(nameof(ProjectFullname));
            }
        }

        bool _hasRemark;

        /// <summary>
        /// Not derived from Remark by the setter; BindClockingDetail sets both from the same remark
        /// value.
        /// </summary>
        public bool HasRemark {
            get { return _hasRemark; }
            set {
                _hasRemark = value;
                OnPropertyChanged(nameof(HasRemark));
            }
        }

        string _remark;

        public string Remark {
            get { return _remark; }
            set {
                _remark = value;
                OnPropertyChanged(nameof(Remark));
            }
        }

        string _temperature;

        /// <summary>
        /// Always carries the label prefix, even when the record has no temperature; whether it
        /// shows depends on TemperatureVisible, which comes from user settings rather than from the
        /// record.
        /// </summary>
        public string Temperature {
            get { return _temperature; }
            set {
                _temperature = value;
                OnPropertyChanged(nameof(Temperature));
            }
        }

        bool _temperatureVisible;

        public bool TemperatureVisible {
            get { return _temperatureVisible; }
            set {
                _temperatureVisible = value;
                OnPropertyChanged(nameof(TemperatureVisible));
            }
        }

        private bool _canEdit;

        /// <summary>
        /// Set only in the constructors: true only in the edit flow for AdminHR access when
        /// disableEdit is false.
        /// </summary>
        public bool CanEdit {
            get {
                return _canEdit;
            }
            set {
                _canEdit = value;
                OnPropertyChanged(nameof(CanEdit));
            }
        }

        private bool _showSetDate;

        /// <summary>
        /// True when the record has a setDate; SetDateText is still built either way, falling back
        /// to Unspecified.
        /// </summary>
        public bool ShowSetDate {
            get { return _showSetDate; }
            set {
                _showSetDate = value;
                OnPropertyChanged(nameof(ShowSetDate));
            }
        }

        private string _setDateText;

        public string SetDateText {
            get { return _setDateText; }
            set {
                _setDateText = value;
                OnPropertyChanged(nameof(SetDateText));
            }
        }

        bool _isWfh;

        public bool IsWfh {
            get { return _isWfh; }
            set {
                _isWfh = value;
                OnPropertyChanged(nameof(IsWfh));
            }
        }

        bool _isOnsite;

        public bool IsOnsite {
            get { return _isOnsite; }
            set {
                _isOnsite = value;
                OnPropertyChanged(nameof(IsOnsite));
            }
        }

        Distance _mapDistance = Distance.FromMeters(500);
        /// <summary>
        /// Camera target used when the record has no latitude/longitude, because BindClockingDetail
        /// moves the camera even then.
        /// </summary>
        Position _camaraPos = new Position(13.743947, 100.562841);
        /// <summary>
        /// Picture bytes from the last bound record; map_PinClicked reads them to open the image.
        /// </summary>
        byte[] _clockingPicture;

        /// <summary>
        /// Holds the record as bound. In the edit flow it is the same object whose picture is later
        /// filled from cache, so it includes that picture.
        /// </summary>
        ClockingViewDTO _clockingViewDTO;

        /// <summary>
        /// Edit flow
        /// </summary>
        public GPSClockingDetailPage(int logId, FlowAccessMode flowAccess = FlowAccessMode.Owner, bool disableEdit = false) {
            InitializeComponent();
            // Brings the loading overlay above the other children of the absolute layout.
            absLayout.RaiseChild(loading_layout);
            // Editing needs both AdminHR access and no disableEdit flag; Owner access, the
            // default, never allows it.
            CanEdit = !disableEdit && flowAccess == FlowAccessMode.AdminHR;

            // Guarded chain: false when the profile or its mobile settings are null.
            TemperatureVisible = App.UserProfile != null &&
                App.UserProfile.mobileSettings != null &&
                App.UserProfile.mobileSettings.inputClockingTemperature;

            BindingContext = this;

           
            InitialMapSetting();
            // LoadingLogAsync is async void, so the constructor returns before the record arrives
            // and the page first shows empty values.
            LoadingLogAsync(logId);
        }

        /// <summary>
        /// View flow
        /// </summary>
        public GPSClockingDetailPage(ClockingViewDTO clocking) {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            // Records passed in directly are always read-only.
            CanEdit = false;

            TemperatureVisible = App.UserProfile != null &&
                App.UserProfile.mobileSettings != null &&
                App.UserProfile.mobileSettings.inputClockingTemperature;

            BindingContext = this;

            _clockingViewDTO = clocking;
           
            InitialMapSetting();
            BindClockingDetail(clocking);
        }

        private void InitialMapSetting()
        {
            // Hide zoom control
            map.UiSettings.ZoomControlsEnabled = false;

            // Hide compas
            map.UiSettings.CompassEnabled = false;

            // Hide predefine pin and circle
            map.Pins.Clear();
            // Starts from empty collections; the pin-count check in BindClockingDetail relies on
            // this to decide between adding and updating the pin.
            map.Circles.Clear();
        }

        async void LoadingLogAsync(int logId)
        {
            IsLoading = true;
            // The picture cache is checked first so the picture need not be downloaded again.
            var logPicCache = await LogPictureServices.GetLogPictureCacheAsync(logId, true);
            // Asks the API for the picture only on a cache miss. Example: with a cache hit,
            // loadPic is false, the API is called without the picture, and the cached bytes are
            // copied into the result below.
            var loadPic = (logPicCache == null);
            var result = await APIv4.GetClockingAsync(logId, loadPic);
            // Cleared before handling the result, so any alert appears without the loading
            // overlay.
            IsLoading = false;
            if (result.IsSuccess)
            {
                var r = result.ResultData;

                // Stored even when null; the null case only shows the message.
                _clockingViewDTO = r; // Keep origin data

                if (r != null)
                {
                    if (!loadPic)
                        r.picture = logPicCache.picture;

                    BindClockingDetail(r);
                }
                else
                {
                    // A successful call that returns no data is treated like a failure and shows
                    // the API's message.
                    await DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.Close);
                }

            }
            else
            {
                await DisplayAlert(AppResource.DailogTitle, result.ResultMessage, AppResource.Close);
            }
        }

        void BindClockingDetail(ClockingViewDTO clockingViewDTO)
        {
            if (clockingViewDTO != null)
            {
                // All property and map changes are queued onto the UI thread, so either
                // constructor path can call this.
                Device.BeginInvokeOnMainThread(() => {

                    // Case-insensitive match on "GPS" picks the GPS title; any other type keeps
                    // the Location title.
                    PageTitle = clockingViewDTO.clockingType.Equals(ClockingTypes.GPS.ToString(), 
                        StringComparison.InvariantCultureIgnoreCase) ? 
                        AppResource.ClockingGPS : AppResource.Location;

                    // Chooses between the full name and the local full name according to the
                    // current app language.
                    var employeeName = Utility.FormatAndLocalizeEmployeeName(
                        clockingViewDTO.employeeFullName,
                        clockingViewDTO.employeeLocalFullName,
                        App.GetLang()
                    );

                    EmployeeDetail = $"{clockingViewDTO.employeeId} : {employeeName}";
                    // The clocking time's DateTime part is formatted by Utility.ToDateTimeFormat
                    // after the localized label.
                    DateTimeText = $"{AppResource.DateTime} : {Utility.ToDateTimeFormat(clockingViewDTO.dateTime.DateTime)}";
                    ShowSetDate = (clockingViewDTO.setDate != null);
                    SetDateText = $"{AppResource.SetDate} : {(clockingViewDTO.setDate == null ? AppResource.Unspecified : Utility.ToDateFormat(clockingViewDTO.setDate.Value))}";
                    AddressText = clockingViewDTO.location;
                    TitleAddress = clockingViewDTO.presetLocationName;
                    ProjectFullname = clockingViewDTO.projectName;
                    HasRemark = !string.IsNullOrEmpty(clockingViewDTO.remark);
                    // The "0.#" format shows at most one decimal, e.g. 36.0 gives "36" and 37.5
                    // gives "37.5"; a null temperature leaves only the label.
                    Temperature = $"{AppResource.TemperatureC} : " + (clockingViewDTO.temperature == null ? "" : string.Format("{0:0.#}", clockingViewDTO.temperature.Value));
                    Remark = clockingViewDTO.remark;
                    _clockingPicture = clockingViewDTO.picture;

                    // Pin, circle and camera target are set only when both coordinates exist.
                    if (clockingViewDTO.latitude != null && clockingViewDTO.longitude != null)
                    {
                        // The icon is one sixth of the screen width in pixels, e.g. 1080 px gives
                        // 180.
                        var iconSize = App.Display.WidthPx / 6;

                        // Pin background colour: green for IN, red for OUT, gray for any other
                        // mode, compared case-insensitively.
                        var backgroundColorHex =
                            clockingViewDTO.inoutMode.Equals(InOutModes.IN.ToString(), StringComparison.InvariantCultureIgnoreCase) ?
                            (Color)Application.Current.Resources["pixelGreen"] :
                            clockingViewDTO.inoutMode.Equals(InOutModes.OUT.ToString(), StringComparison.InvariantCultureIgnoreCase) ?
                            (Color)Application.Current.Resources["pixelRed"] : (Color)Application.Current.Resources["pixelGray"];

                        // The picture is passed as Base64, or as an empty string when there is
                        // none.
                        var stream = Drawing2DServices.DrawMapPinStream(
                            clockingViewDTO.picture != null ? Convert.ToBase64String(clockingViewDTO.picture) : string.Empty,
                            iconSize, 8, Utility.ColorToHexString(backgroundColorHex), false);


                        // The first bind adds the pin. Later binds find it by its tag and replace
                        // its position and icon. The tag string must match the one checked in
                        // map_PinClicked.
                        if (map.Pins == null || map.Pins.Count == 0)
                        {
                            var pin = new Pin
                            {
                                Type = PinType.Place,
                                Label = AppResource.Remark,
                                Address = clockingViewDTO.remark,
                                Position = new Position(clockingViewDTO.latitude.Value, clockingViewDTO.longitude.Value),
                                Tag = "ClockingLoaction",
                                Icon = BitmapDescriptorFactory.FromStream(stream)
                            };
                       
                            map?.Pins.Add(pin);
                        }
                        else
                        {
                            map.Pins.FirstOrDefault(x => x.Tag.ToString() == "ClockingLoaction").Position =
                                new Position(clockingViewDTO.latitude.Value, clockingViewDTO.longitude.Value);

                            map.Pins.FirstOrDefault(x => x.Tag.ToString() == "ClockingLoaction").Icon =
                                BitmapDescriptorFactory.FromStream(stream);
                        }

                        _camaraPos = new Position(clockingViewDTO.latitude.Value, clockingViewDTO.longitude.Value);

                        // A preset geofence (coordinates plus a positive radius) takes precedence
                        // over the clocking's own radius; a radius of zero or null draws no
                        // circle.
                        if (clockingViewDTO.presetLatitude != null && clockingViewDTO.presetLongtitude != null
                            && clockingViewDTO.presetRadius != null && clockingViewDTO.presetRadius > 0)
                        {
                            var circle = new Circle();
                            // Each circle is tagged with the record's logId.
                            circle.Tag = clockingViewDTO.logId;
                            circle.StrokeWidth = 2.0f;
                            circle.StrokeColor = Color.FromRgba(0x21, 0xA3, 0x00, 0xFF); //dark green
                            circle.FillColor = Color.FromRgba(0x99, 0xFF, 0x80, 0x7F);   // light green
                            circle.Center = new Position(clockingViewDTO.presetLatitude.Value, clockingViewDTO.presetLongtitude.Value);
                            circle.Radius = Distance.FromMeters(clockingViewDTO.presetRadius.Value);
                            map.Circles.Add(circle);

                        }
                        else if (clockingViewDTO.radius != null && clockingViewDTO.radius > 0)
                        {
                            var circle = new Circle();
                            circle.Tag = clockingViewDTO.logId;
                            circle.StrokeWidth = 2.0f;
                            circle.StrokeColor = Color.FromRgba(0x21, 0xA3, 0x00, 0xFF); //dark green
                            circle.FillColor = Color.FromRgba(0x99, 0xFF, 0x80, 0x7F);   // light green
                            // With no preset geofence, the circle is centred on the clocking
                            // position itself.
                            circle.Center = new Position(clockingViewDTO.latitude.Value, clockingViewDTO.longitude.Value);
                            circle.Radius = Distance.FromMeters(clockingViewDTO.radius.Value);

                            map.Circles.Add(circle);

                        }
                    }
                    
                    IsOnsite = clockingViewDTO.isOnsite;
                    IsWfh = clockingViewDTO.isWfh;

                    // Runs last, so the camera goes to the clocking position when there is one and
                    // to the default position otherwise.
                    MoveCameraAsync(_camaraPos);
                });
            }
            
            
        }

        /// <summary>
        /// Waits 500 ms, then moves the camera to the given position; BindClockingDetail starts it
        /// without awaiting it.
        /// </summary>
        async void MoveCameraAsync(Position camaraPos) {
            await Task.Delay(500);
            await map.MoveCamera(CameraUpdateFactory.NewPosition(camaraPos));
        }


        #region IPageManager implementation

        public bool IsPageLoading() {
            return IsLoading;
        }

        public void SetPageLoading(bool flag) {
            IsLoading = flag;
        }

        #endregion

        private void map_PinClicked(object sender, PinClickedEventArgs e)
        {
            // Only the clocking pin reacts; the null check keeps Tag.ToString from failing on pins
            // without a tag.
            if (e.Pin.Tag != null && e.Pin.Tag.ToString() == "ClockingLoaction")
            {
                // Label and Address are cleared and the selection removed, so the pin drops the
                // remark text once tapped.
                e.Pin.Label = null;
                e.Pin.Address = null;

                e.Handled = false;
                map.SelectedPin = null;

                if (_clockingPicture != null)
                {
                    // Opens only when picture bytes exist; the picture is passed as Base64 and the
                    // push is not awaited.
                    Navigation.PushModalAsync(new ImagePage(Convert.ToBase64String(_clockingPicture)));
                }



            }
        }
    }
}
