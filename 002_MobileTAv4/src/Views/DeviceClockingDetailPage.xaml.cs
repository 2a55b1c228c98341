/*
 * Shows one clocking record, fetched by log id, as a read-only detail page that is its own binding
 * context. The constructor sets up a static map and starts a fire-and-forget load. The load checks
 * a local picture cache, calls the API, then fills the bindable properties on the main thread.
 * Many setters cascade: a text value sets a Has/Show flag, which sets a GridLength so its XAML row
 * collapses to 0 when the value is empty. When the record has coordinates, the map gets a pin and
 * an optional radius circle, and tapping the map opens a GPS detail page for the same record.
 */
using Plugin.DeviceInfo;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

using MobileTAv4.Helpers;
using MobileTAv4.Resources;
using MobileTAv4.Services;

using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DeviceClockingDetailPage : ContentPage, IPageManager
    {
        /// <summary>
        /// Every property below follows the same pattern: store the backing field, then raise
        /// OnPropertyChanged so XAML bound to this page (BindingContext = this) refreshes.
        /// </summary>
        string _pageTitle;
        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value; OnPropertyChanged(nameof(PageTitle)); }
        }

        /// <summary>
        /// Set true while the log loads and false as soon as the API call returns, whether it
        /// succeeded or not; SetPageLoading also writes it.
        /// </summary>
        bool _isLoading = false;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }

        int? _deviceType;
        public int? DeviceType
        {
            get { return _deviceType; }
            set { _deviceType = value; OnPropertyChanged(nameof(DeviceType)); }
        }

        ImageSource _facePicture;
        public ImageSource FacePicture
        {
            get { return _facePicture; }
            set { _facePicture = value; OnPropertyChanged(nameof(FacePicture)); }
        }

        bool _showFacepicture;
        public bool ShowFacepicture
        {
            get { return _showFacepicture; }
            set { _showFacepicture = value; OnPropertyChanged(nameof(ShowFacepicture)); }
        }

        Color _clockingBackColor;
        public Color ClockingBackColor
        {
            get { return _clockingBackColor; }
            set { _clockingBackColor = value; OnPropertyChanged(nameof(ClockingBackColor)); }
        }

        string _clockingText;
        public string ClockingText
        {
            get { return _clockingText; }
            set { _clockingText = value; OnPropertyChanged(nameof(ClockingText)); }
        }

        string _employeeId;
        public string EmployeeId
        {
            get { return _employeeId; }
            set { _employeeId = value; OnPropertyChanged(nameof(EmployeeId)); }
        }

        string _employeeName;
        public string EmployeeName
        {
            get { return _employeeName; }
            set { _employeeName = value; OnPropertyChanged(nameof(EmployeeName)); }
        }

        string _dateTimeText;
        public string DateTimeText
        {
            get { return _dateTimeText; }
            set { _dateTimeText = value; OnPropertyChanged(nameof(DateTimeText)); }
        }

        /// <summary>
        /// Chains into DeviceRowHeight: true gives a 50-unit row and false gives 0. The row height
        /// field starts at 50 on its own, so the flag and the height only agree once this setter
        /// has run.
        /// </summary>
        bool _showDeviceName = false;
        public bool ShowDeviceName
        {
            get { return _showDeviceName; }
            set { _showDeviceName = value; DeviceRowHeight = value ? new GridLength(50) : new GridLength(0); OnPropertyChanged(nameof(ShowDeviceName)); }
        }


        GridLength _deviceRowHight = new GridLength(50);
        public GridLength DeviceRowHeight
        {
            get { return _deviceRowHight; }
            set { _deviceRowHight = value; OnPropertyChanged(nameof(DeviceRowHeight)); }
        }


        /// <summary>
        /// Setting the reader name drives the whole device row, e.g. "" → ShowDeviceName false →
        /// DeviceRowHeight 0, while "Gate A" → ShowDeviceName true → height 50.
        /// </summary>
        string _readerName;
        public string ReaderName
        {
            get { return _readerName; }
            set { _readerName = value; ShowDeviceName = !string.IsNullOrEmpty(value); OnPropertyChanged(nameof(ReaderName)); }
        }

        /// <summary>
        /// Backed by _typeIcon, declared further down, which holds "fas-clock" until the load
        /// replaces it with the record's GetIcon() result.
        /// </summary>
        public string TypeIcon
        {
            get { return _typeIcon; }
            set { _typeIcon = value; OnPropertyChanged(nameof(TypeIcon)); }
        }

        string _clockingTypeName;
        public string ClockingTypeName
        {
            get { return _clockingTypeName; }
            set { _clockingTypeName = value; OnPropertyChanged(nameof(ClockingTypeName)); }
        }
        string _typeIcon = "fas-clock";

        /// <summary>
        /// Same chain as ReaderName: a non-empty project name sets HasProject, which opens a fixed
        /// 50-unit project row; null or "" collapses it.
        /// </summary>
        string projectName;
        public string ProjectName
        {
            get { return projectName; }
            set { projectName = value; HasProject = !string.IsNullOrEmpty(value); OnPropertyChanged(nameof(ProjectName)); }
        }

        bool _hasProject = false;
        public bool HasProject
        {
            get { return _hasProject; }
            set { _hasProject = value; ProjectRowHeight = value ? new GridLength(50) : new GridLength(0); OnPropertyChanged(nameof(HasProject)); }
        }

        GridLength _projectRowHeight = new GridLength(0);
        public GridLength ProjectRowHeight
        {
            get { return _projectRowHeight; }
            set { _projectRowHeight = value; OnPropertyChanged(nameof(ProjectRowHeight)); }
        }

        string _presetLocationName;
        public string PresetLocationName
        {
            get { return _presetLocationName; }
            set { _presetLocationName = value; HasPreset = !string.IsNullOrEmpty(value); OnPropertyChanged(nameof(PresetLocationName)); }
        }

        /// <summary>
        /// Unlike the fixed 50-unit rows, the preset, remark and location rows use GridLength.Auto
        /// when shown, so their height follows the content.
        /// </summary>
        bool _hasPreset = false;
        public bool HasPreset
        {
            get { return _hasPreset; }
            set { _hasPreset = value; PresetRowHeight = value ? GridLength.Auto : new GridLength(0); OnPropertyChanged(nameof(HasPreset)); }
        }

        GridLength _presetRowHeight = new GridLength(0);
        public GridLength PresetRowHeight
        {
            get { return _presetRowHeight; }
            set { _presetRowHeight = value; OnPropertyChanged(nameof(PresetRowHeight)); }
        }

        string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; HasRemark = !string.IsNullOrEmpty(value); OnPropertyChanged(nameof(Remark)); }
        }

        bool _hasRemark = false;
        public bool HasRemark
        {
            get { return _hasRemark; }
            set { _hasRemark = value; RemarkRowHeight = value ? GridLength.Auto : new GridLength(0); OnPropertyChanged(nameof(HasRemark)); }
        }

        GridLength _remarkRowHeight = new GridLength(0);
        public GridLength RemarkRowHeight
        {
            get { return _remarkRowHeight; }
            set { _remarkRowHeight = value; OnPropertyChanged(nameof(RemarkRowHeight)); }
        }

        string _location;
        public string Location
        {
            get { return _location; }
            set { _location = value; OnPropertyChanged(nameof(Location)); }
        }

        /// <summary>
        /// Set from the record's coordinates, not from the Location text, so the location row can
        /// be visible while the Location string is empty.
        /// </summary>
        bool _hasLocation = false;
        public bool HasLocation
        {
            get { return _hasLocation; }
            set { _hasLocation = value; LocationRowHeight = value ? GridLength.Auto : new GridLength(0); OnPropertyChanged(nameof(HasLocation)); }
        }

        GridLength _locationRowHeight = new GridLength(0);
        public GridLength LocationRowHeight
        {
            get { return _locationRowHeight; }
            set { _locationRowHeight = value; OnPropertyChanged(nameof(LocationRowHeight)); }
        }

        /// <summary>
        /// Only ShowSetDate writes this row height: 50 when the record has a set date, 0 otherwise.
        /// </summary>
        GridLength _setDateRowHeight = new GridLength(0);
        public GridLength SetDateRowHeight
        {
            get { return _setDateRowHeight; }
            set { _setDateRowHeight = value; OnPropertyChanged(nameof(SetDateRowHeight)); }
        }

        /// <summary>
        /// Raw picture bytes of the loaded record, either from the API or from the local cache;
        /// null when there is no picture, which makes ViewImageCommand do nothing.
        /// </summary>
        byte[] _pictureByte;

        /// <summary>
        /// Each read of this property builds a new Command. It converts the stored bytes to base64
        /// for ImagePage and pushes that page modally. The push is not awaited, so the try/catch
        /// only covers exceptions thrown synchronously by PushModalAsync.
        /// </summary>
        public ICommand ViewImageCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (_pictureByte != null)
                    {
                        try
                        {
                            Navigation.PushModalAsync(new ImagePage(Convert.ToBase64String(_pictureByte)));
                        }
                        catch (Exception)
                        {

                        }
                    }
                });
            }
        }

        /// <summary>
        /// Uses the same path as a map tap, so both entry points share ViewLocation's guard.
        /// </summary>
        public ICommand LocationCommand
        {
            get
            {
                return new Command(() =>
                {
                    ViewLocation();
                });
            }
        }


        /// <summary>
        /// Only the constructor sets this: true only when the access mode is AdminHR and
        /// disableEdit is false.
        /// </summary>
        bool _canEdit = false;
        public bool CanEdit
        {
            get { return _canEdit; }
            set { _canEdit = value; OnPropertyChanged(nameof(CanEdit)); }
        }

        /// <summary>
        /// Holds the formatted set date, or the localized "Unspecified" text when the record has no
        /// set date.
        /// </summary>
        string _logDate;
        public string LogDate
        {
            get { return _logDate; }
            set { _logDate = value; OnPropertyChanged(nameof(LogDate)); }
        }

        bool _showSetDate;
        public bool ShowSetDate
        {
            get { return _showSetDate; }
            set { _showSetDate = value; SetDateRowHeight = _showSetDate ? new GridLength(50) : new GridLength(0); OnPropertyChanged(nameof(ShowSetDate)); }
        }

        string _temperature;
        public string Temperature
        {
            get { return _temperature; }
            set { _temperature = value; OnPropertyChanged(nameof(Temperature)); }
        }

        /// <summary>
        /// Like the other fixed rows, true opens a 50-unit temperature row and false collapses it.
        /// </summary>
        bool _temperatureVisible;
        public bool TemperatureVisible
        {
            get { return _temperatureVisible; }
            set { _temperatureVisible = value; TemperatureRowHeight = value ? new GridLength(50) : new GridLength(0); OnPropertyChanged(nameof(TemperatureVisible)); }
        }

        /// <summary>
        /// The backing field is named _hasMask, but it drives MaskVisible and, through it,
        /// MaskRowHeight.
        /// </summary>
        bool _hasMask = false;
        public bool MaskVisible
        {
            get { return _hasMask; }
            set { _hasMask = value; MaskRowHeight = value ? new GridLength(50) : new GridLength(0); OnPropertyChanged(nameof(MaskVisible)); }
        }

        GridLength _TemperatureRowHeight = new GridLength(0); 
        public GridLength TemperatureRowHeight
        {
            get { return _TemperatureRowHeight; }
            set { _TemperatureRowHeight = value; OnPropertyChanged(nameof(TemperatureRowHeight)); }
        }

        GridLength _maskRowHeight = new GridLength(0); 
        public GridLength MaskRowHeight
        {
            get { return _maskRowHeight; }
            set { _maskRowHeight = value; OnPropertyChanged(nameof(MaskRowHeight)); }
        }

        string _maskStatus;
        public string MaskStatus
        {
            get { return _maskStatus; }
            set { _maskStatus = value; OnPropertyChanged(nameof(MaskStatus)); }
        }


        /// <summary>
        /// The record from the last successful load. It stays null until then, and also when the
        /// API returns no data; ViewLocation reads its coordinates.
        /// </summary>
        ClockingViewDTO _baseClocking;
        FlowAccessMode _flowAccessMode;

        /// <summary>
        /// Default camera position, used until a record with coordinates replaces it.
        /// </summary>
        Position _camaraPos = new Position(13.743947, 100.562841);
        Distance _mapDistance = Distance.FromMeters(250);

        /// <summary>
        /// InitializeComponent must run first because map, absLayout and loading are created by the
        /// XAML. RaiseChild puts the loading indicator above the other children of absLayout.
        /// LoadingLogAsync is async void, so the constructor returns before any data arrives.
        /// Example: AdminHR with disableEdit false gives CanEdit true, while Owner always gives
        /// false.
        /// </summary>
        public DeviceClockingDetailPage(int logId, FlowAccessMode flowAccess = FlowAccessMode.Owner, bool disableEdit = false)
        {
            InitializeComponent();

            InitialMapSetting();

            absLayout.RaiseChild(loading);
            BindingContext = this;
            PageTitle = AppResource.Clocking;
            _flowAccessMode = flowAccess;
            CanEdit = (!disableEdit && flowAccess == FlowAccessMode.AdminHR);
            LoadingLogAsync(logId);
        }

        /// <summary>
        /// Turns off every gesture and control so the map acts as a fixed preview. It also empties
        /// pins and circles, so the only pin and circle shown are the ones the load adds.
        /// Map_MapClicked remains the way to interact with it.
        /// </summary>
        private void InitialMapSetting()
        {
            map.UiSettings.RotateGesturesEnabled = false;
            map.UiSettings.ZoomGesturesEnabled = false;
            map.UiSettings.TiltGesturesEnabled = false;
            map.UiSettings.TiltGesturesEnabled = false;
            map.UiSettings.ScrollGesturesEnabled = false;
            map.UiSettings.ZoomControlsEnabled = false;
            map.UiSettings.CompassEnabled = false;
            map.Pins.Clear();
            map.Circles.Clear();
        }



        /// <summary>
        /// The cache lookup decides whether the API is asked for the picture. On a cache hit,
        /// loadPic is false, the API call skips the picture, and the cached bytes are copied onto
        /// the result. On a miss, loadPic is true and the API supplies the picture. Because the
        /// method is async void, an exception here is not observed by the caller.
        /// </summary>
        private async void LoadingLogAsync(int logId)
        {
            IsLoading = true;
            var logPicCache = await LogPictureServices.GetLogPictureCacheAsync(logId, true);
            bool loadPic = logPicCache == null;
            var response = await APIv4.GetClockingAsync(logId, loadPic);
            IsLoading = false;

            // A failed response and a successful response with null data both end in the same
            // alert showing response.ResultMessage.
            if (response.IsSuccess)
            {
                var clockingResult = response.ResultData;
                _baseClocking = clockingResult;
                if (clockingResult != null)
                {
                    if (!loadPic)
                    {
                        clockingResult.picture = logPicCache.picture;
                    }
                    // The display name is computed before dispatching. An empty result makes the
                    // title fall back to the plain Clocking text, e.g. "" → "Clocking", otherwise
                    // "ClockingBy <type>".
                    string displayClockingType = Utility.GetDisplayDeviceClockingType(clockingResult.clockingType);

                    // All bound properties and map changes are applied inside a main-thread
                    // callback. The lambda is async so the camera delay and move can be awaited
                    // without blocking the UI thread.
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        PageTitle = string.IsNullOrEmpty(displayClockingType) ? AppResource.Clocking : $"{AppResource.ClockingBy} {displayClockingType}";
                        EmployeeId = clockingResult.employeeId;
                        EmployeeName = Utility.FormatAndLocalizeEmployeeName(clockingResult.employeeFullName, clockingResult.employeeLocalFullName, App.GetLang());
                        DeviceType = clockingResult.deviceTypeId;
                        DateTimeText = Utility.ToDateTimeFormat(clockingResult.dateTime.DateTime, "");
                        ReaderName = clockingResult.deviceName;
                        // inoutMode is compared with the enum names as strings: "IN" gives green
                        // with ClockIn, "OUT" gives red with ClockOut, and any other value gives
                        // gray with "Unassign". Both expressions must keep the same comparisons to
                        // stay consistent.
                        ClockingBackColor = (clockingResult.inoutMode == InOutModes.IN.ToString())
                            ? (Color)Application.Current.Resources["pixelGreen"]
                            : (clockingResult.inoutMode == InOutModes.OUT.ToString()) ? (Color)Application.Current.Resources["pixelRed"] : (Color)Application.Current.Resources["pixelGray"];
                        ClockingText = (clockingResult.inoutMode == InOutModes.IN.ToString())
                            ? AppResource.ClockIn
                            : (clockingResult.inoutMode == InOutModes.OUT.ToString()) ? AppResource.ClockOut : "Unassign";

                        _pictureByte = clockingResult.picture;
                        // Three cases decide the picture. With bytes, the picture is shown. With
                        // no bytes but a device type id, the picture area is hidden. With neither,
                        // the picture area is shown and an empty base64 string is passed, leaving
                        // the "profile_generic.png" fallback to Utility.
                        if (clockingResult.picture != null)
                        {
                            ShowFacepicture = true;
                            FacePicture = Utility.ImageBase64toImageSource(Convert.ToBase64String(clockingResult.picture), "profile_generic.png");
                        }
                        else if (clockingResult.deviceTypeId != null)
                        {
                            ShowFacepicture = false;
                        }
                        else
                        {
                            ShowFacepicture = true;
                            FacePicture = Utility.ImageBase64toImageSource(string.Empty, "profile_generic.png");
                        }


                        TypeIcon = clockingResult.GetIcon();
                        ClockingTypeName = clockingResult.clockingTypeName;
                        ProjectName = clockingResult.projectName;
                        PresetLocationName = clockingResult.presetLocationName;

                        // Treated as false when the user profile or its mobile settings are
                        // missing.
                        bool allowTemperature = (App.UserProfile != null && App.UserProfile.mobileSettings != null) ? App.UserProfile.mobileSettings.inputClockingTemperature : false;
                        bool isTempUse = clockingResult.clockingType == ClockingTypes.CheckInTemp.ToString() || clockingResult.clockingType == ClockingTypes.TempChecking.ToString();
                        // Temperature appears for an EmpTempReading record that has a temperature,
                        // or for CheckInTemp and TempChecking records when the user's settings
                        // allow temperature input. Example: a TempChecking record with
                        // allowTemperature false stays hidden even if it carries a value.
                        TemperatureVisible = (clockingResult.hasTemp && clockingResult.clockingType == ClockingTypes.EmpTempReading.ToString()) || (isTempUse && allowTemperature);
                        // "N1" gives one decimal place using the current culture, e.g. 36.54 →
                        // "36.5"; a null temperature gives an empty string.
                        Temperature = clockingResult.temperature.HasValue ? string.Format("{0:N1}", clockingResult.temperature.Value) : string.Empty;

                        // Mask status is shown only for EmpTempReading records that report a mask
                        // value; the text comes from GetMaskStatusText.
                        MaskVisible = clockingResult.hasMask && clockingResult.clockingType == ClockingTypes.EmpTempReading.ToString();
                        MaskStatus = clockingResult.mask.HasValue ? GetMaskStatusText(clockingResult.mask.Value) : string.Empty;


                        Remark = clockingResult.remark;
                        // Both latitude and longitude must be present; a record with only one of
                        // them gets no map pin and no location row.
                        HasLocation = (clockingResult.latitude.HasValue && clockingResult.longitude.HasValue);
                        Location = clockingResult.location;
                        ShowSetDate = clockingResult.setDate.HasValue;
                        LogDate = !clockingResult.setDate.HasValue ? AppResource.Unspecified :Utility.ToDateFormat(clockingResult.setDate.Value, "");

                        // The pin and the camera both use the record's position. Label and Address
                        // fall back to "" when there is no location text.
                        if (HasLocation)
                        {
                            _camaraPos = new Position(clockingResult.latitude.Value, clockingResult.longitude.Value);
                            map?.Pins?.Add(
                                new Pin
                                {
                                    Type = PinType.Place,
                                    Label = string.IsNullOrEmpty(Location) ? "" : Location,
                                    Address = string.IsNullOrEmpty(Location) ? "" : Location,
                                    Tag = "DeviceLocation",
                                    Icon = BitmapDescriptorFactory.DefaultMarker(Color.Red),
                                    Position = _camaraPos
                                }
                            );

                            // A circle is drawn only for a positive radius in meters, e.g. radius
                            // 100 gives a 100 m circle, while a null or 0 radius draws none.
                            if (clockingResult.radius.HasValue && clockingResult.radius.Value > 0)
                            {
                                map?.Circles?.Add(
                                    new Circle
                                    {
                                        Tag = "DeviceArea",
                                        StrokeWidth = 2f,
                                        StrokeColor = Color.FromRgba(33, 163, 0, 255),
                                        FillColor = Color.FromRgba(153, 255, 128, 127),
                                        Center = _camaraPos,
                                        Radius = Distance.FromMeters(clockingResult.radius.Value)
                                    }
                                );
                            }

                            // After a 500 ms wait, the camera is centered with NewPosition, which
                            // changes only the position, not the zoom, so the circle is not fitted
                            // to the view.
                            await Task.Delay(500);
                            await map.MoveCamera(CameraUpdateFactory.NewPosition(_camaraPos));
                        }
                    });
                }
                else
                {
                    await DisplayAlert(AppResource.DailogTitle, response.ResultMessage, AppResource.Close);
                }

            }
            else
            {
                await DisplayAlert(AppResource.DailogTitle, response.ResultMessage, AppResource.Close);
            }
        }

        /// <summary>
        /// Maps the record's mask code to localized text: 0 → NoMask, 1 → WearingMask, 2 →
        /// NotDetect; any other value, e.g. 3, gives an empty string.
        /// </summary>
        private string GetMaskStatusText(int value)
        {
            switch (value)
            {
                case 0:
                    return AppResource.NoMask;
                case 1:
                    return AppResource.WearingMask;
                case 2:
                    return AppResource.NotDetect;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// A tap anywhere on the map goes through the same guard as LocationCommand.
        /// </summary>
        private void Map_MapClicked(object sender, MapClickedEventArgs e)
        {
            ViewLocation();
        }

        /// <summary>
        /// The coordinates are checked again on _baseClocking, so a tap before the load finishes,
        /// or on a record without coordinates, does nothing. Otherwise the whole record is handed
        /// to GPSClockingDetailPage and pushed onto the navigation stack without awaiting.
        /// </summary>
        private void ViewLocation()
        {
            if (HasLocation && _baseClocking != null && _baseClocking.latitude.HasValue && _baseClocking.longitude.HasValue)
            {
                var page = new GPSClockingDetailPage(_baseClocking);
                Navigation.PushAsync(page);
            }
        }



        /// <summary>
        /// IPageManager access to the loading state; SetPageLoading writes through IsLoading so the
        /// bound indicator updates too.
        /// </summary>
        public bool IsPageLoading()
        {
            return IsLoading;
        }

        public void SetPageLoading(bool flag)
        {
            IsLoading = flag;
        }
    }
}
