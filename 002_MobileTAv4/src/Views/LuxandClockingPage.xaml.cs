/*
 * A Xamarin.Forms page that records one time-attendance clocking. It either saves without a photo,
 * saves a shutter photo, or hands over to Luxand face verification. The constructor copies its
 * arguments into fields and sets the bound properties. It then starts InitialDataForClockingAsync
 * without awaiting it; that method downloads the employee's profile picture, extracts a face
 * template and feeds it with the thresholds to FacesProcessor.SetVerifyParameter. ClockingCommand
 * runs ValidateClocking before ClockingAsync. Verification results come back through the
 * _cameraView event handlers, and a success passes the face image to SaveClockingAsync. Opening
 * the camera is gated by three permission checks and sets IsCameraAvailable, whose setter can
 * itself start verification.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using static MobileTAv4.Helpers.Extensions;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using FaceSDK;
using SkiaSharp.Views.Forms;
using SkiaSharp;
using Luxand;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LuxandClockingPage : ContentPage {
        #region FaceVerify Param:

        /// <summary>
        /// Verification thresholds and face-framing ratios. The defaults match the constructor
        /// defaults and are overwritten there. InitialDataForClockingAsync then passes them to
        /// FacesProcessor.SetVerifyParameter in the order liveness, similarity, width min, width
        /// max, center offset.
        /// </summary>
        private double _similarThresold = 0.95;
        private double _livenessThreshold = 0.70;
        private double _faceWidthRatioMin = 0.5;
        private double _faceWidhtRatioMax = 0.8;
        private double _faceCenterOffsetRatio = 0.1;
        private int _clockingImageQuality = 70;
        private int _clockingImageSize = 480;
        /// <summary>
        /// Pinch state: the three scale fields are reset to 1 when a pinch starts. _startZoom holds
        /// the camera zoom captured when a pan starts.
        /// </summary>
        private double _startScale;
        private double _currentScale;
        private double _lastScale;
        private double _startZoom;
        /// <summary>
        /// _FalseComparingCount is incremented by _cameraView_VerifyFailed for every failed
        /// verification.
        /// </summary>
        private int _FalseComparingToShowExtend = 3;
        private int _FalseComparingCount = 0;
        /// <summary>
        /// Reset to false at the end of OpenCameraAsync, including when the camera was already
        /// open.
        /// </summary>
        private bool _onFaceComparing = false;

        private object _lockFaceComapairing = new object();
        private object _lockPostClockiing = new object();
        private object _lockFaceFounded = new object();
        private bool _onPostClocking = false;
        private DateTime _lastComparing = DateTime.MinValue;
        private TimeSpan _comparingInterval= TimeSpan.FromSeconds(1.5);
        private string _livenessDebugInfo = string.Empty;
        private string _verifyDebugInfo = string.Empty;
        /// <summary>
        /// Template taken from the profile picture; it stays null when no face is found, and that
        /// null is still passed to SetVerifyParameter.
        /// </summary>
        private byte[] _currentFaceTemplate;
        #endregion

        /// <summary>
        /// Null means no project is chosen; ValidateClocking rejects that while the project row is
        /// visible.
        /// </summary>
        private int? _projectId = null;
        private string _clockingTitle ;
        public string ClockingTitle { get => _clockingTitle;
            set {
                _clockingTitle = value;
                OnPropertyChanged(nameof(ClockingTitle));
            }
        }


        private string _dislayClockingTime;
        public string DisplayClockingTime {
            get => _dislayClockingTime;
            set {
                _dislayClockingTime = value;
                OnPropertyChanged(nameof(DisplayClockingTime));
            }
        }

        /// <summary>
        /// Non-empty _fixedInOutMode selects the single-button layout and the IN/OUT button style;
        /// _selectedInOutMode is replaced only by a non-empty command parameter in ClockingAsync.
        /// </summary>
        private string _fixedInOutMode;
        private int _clockingType;
        private DateTimeOffset _clockingTime;
        private double? _latitude;
        private double? _longitude;
        private string _address;
        private string _timezoneId;
        private string _serialNo;
        private string _deviceLocation;
        private string _deviceTimezoneId;
        private string _selectedInOutMode;
        private bool _isRequirePic;
        private bool _enableFaceVerification;
        private bool _enableLiveness;
        /// <summary>
        /// Both flags are set by InitialDataForClockingAsync and block clocking in ValidateClocking
        /// only when face verification is enabled.
        /// </summary>
        private bool _isNoProfilePic = false;
        private bool _isProfileNoFace = false;
        /// <summary>
        /// Fixed-detail mode hides the detail toggle and data panel, makes cancel pop the page, and
        /// lets a newly available camera start verification at once.
        /// </summary>
        private bool _fixDetailMode = false;
        private bool _isWfh = false;
        private bool _isOnsite = false;
        private PresetLocationViewDTO _preset = null;

        private bool _hasDeviceTitle;
        public bool HasDeviceTitle
        {
            get => _hasDeviceTitle;
            set
            {
                _hasDeviceTitle = value;
                OnPropertyChanged(nameof(HasDeviceTitle));
            }
        }


        private string _deviceTitle;
        /// <summary>
        /// HasDeviceTitle is updated before this property's own change notice, so a null or empty
        /// title hides the title row.
        /// </summary>
        public string DeviceTitle { get => _deviceTitle; 
            set {
                _deviceTitle = value;
                HasDeviceTitle = !string.IsNullOrEmpty(value);
                OnPropertyChanged(nameof(DeviceTitle));
            }
        }

        private string _detail ;
        public string Detail
        {
            get => _detail;
            set
            {
                // A null value counts as length 0, so the counter shows "200".
                var len = value?.Length ?? 0;
                // Values over 200 characters are not stored, but the counter is still computed
                // from their length: a 205-character value keeps the previous text and shows "-5".
                if (len <= 200)
                {
                    _detail = value;
                }

                var remaining = 200 - len;
                RemaingDetailLength = remaining.ToString();
                OnPropertyChanged(nameof(Detail));
            }
        }

        /// <summary>
        /// Starts at "200" to match an empty detail.
        /// </summary>
        private string _remaingDetailLength = "200";
        public string RemaingDetailLength
        {
            get => _remaingDetailLength;
            set
            {
                _remaingDetailLength = value;
                OnPropertyChanged(nameof(RemaingDetailLength));
            }
        }

        private bool _projectVisible;
        public bool ProjectVisible { 
            get => _projectVisible;
            set {
                _projectVisible = value;
                OnPropertyChanged(nameof(ProjectVisible));
            }
        }

        private string _projectName;
        public string ProjectName { get { return _projectName; } 
            set {
                _projectName = value;
                OnPropertyChanged(nameof(ProjectName));
            }
        }

        private string _projectIcon = "fas-search";
        public string ProjectIcon
        {
            get => _projectIcon;
            set
            {
                _projectIcon = value;
                OnPropertyChanged(nameof(ProjectIcon));
            }
        }

        private Color _projectIconColor = Color.DimGray;
        public Color ProjectIconColor
        {
            get => _projectIconColor;
            set
            {
                _projectIconColor = value;
                OnPropertyChanged(nameof(ProjectIconColor));
            }
        }

        private string _temperature;
        public string Temperature
        {
            get => _temperature;
            set
            {
                _temperature = value;
          
                OnPropertyChanged(nameof(Temperature));
            }
        }

        private bool _inputClockingTemperature;
        /// <summary>
        /// Backed by _inputClockingTemperature, which ValidateClocking reads to make a temperature
        /// mandatory.
        /// </summary>
        public bool TemperatureVisible
        {
            get => _inputClockingTemperature;
            set
            {
                _inputClockingTemperature = value;
                OnPropertyChanged(nameof(TemperatureVisible));
            }
        }

        /// <summary>
        /// Parses Temperature with double.TryParse in the current culture; empty or unparseable
        /// text gives null rather than an error.
        /// </summary>
        private double? GetTemperature
        {
            get
            {
                if (string.IsNullOrEmpty(Temperature))
                    return null;
                if (double.TryParse(Temperature, out double val))
                    return val;
                return null;
            }
        }

        private Color _overlayColor = Color.Black;
        public Color OverlayColor
        {
            get => _overlayColor;
            set
            {
                _overlayColor = value;
                OnPropertyChanged(nameof(OverlayColor));
            }
        }

        private bool _onClocking;
        public bool OnClocking
        {
            get => _onClocking;
            set
            {
                _onClocking = value;
                // The detail toggle is hidden while clocking and always in fixed-detail mode.
                ShowDetailToggleIcon = !value && !_fixDetailMode;
                OnPropertyChanged(nameof(OnClocking));
            }
        }

        private bool _showDetailToggleIcon = true;
        public bool ShowDetailToggleIcon
        {
            get => _showDetailToggleIcon;
            set
            {
                _showDetailToggleIcon = value;
                OnPropertyChanged(nameof(ShowDetailToggleIcon));
            }
        }

        private bool _showData = true;
        public bool ShowData
        {
            get => _showData;
            set
            {
                _showData = value;
                // The chevron points down while the data panel is shown and up while it is hidden.
                ShowDataIcon = value ? "fas-chevron-down" : "fas-chevron-up";

                OnPropertyChanged(nameof(ShowData));
            }
        }

        private string _showDataIcon = "fas-chevron-down";
        public string ShowDataIcon
        {
            get => _showDataIcon;
            set
            {
                _showDataIcon = value;
                OnPropertyChanged(nameof(ShowDataIcon));
            }
        }

        private bool _showClocking1;
        public bool ShowClocking1
        {
            get => _showClocking1;
            set
            {
                _showClocking1 = value;
                OnPropertyChanged(nameof(ShowClocking1));
            }
        }

        private bool _showClocking2;
        public bool ShowClocking2
        {
            get => _showClocking2;
            set
            {
                _showClocking2 = value;
                OnPropertyChanged(nameof(ShowClocking2));
            }
        }

        private string _clockingButtonText=AppResource.Clocking;
        public string ClockingButtonText
        {
            get => _clockingButtonText;
            set
            {
                _clockingButtonText = value;
                OnPropertyChanged(nameof(ClockingButtonText));
            }
        }

        /// <summary>
        /// The default button style is looked up in the application resources when the page is
        /// created; the constructor swaps it for btnGreen or btnRed when the mode is fixed.
        /// </summary>
        private Style _clockingButtonStyle = (Style)Application.Current.Resources["btnBlue"];
        public Style ClockingButtonStyle
        {
            get => _clockingButtonStyle;
            set
            {
                _clockingButtonStyle = value;
                OnPropertyChanged(nameof(ClockingButtonStyle));
            }
        }

        private bool _isCameraAvailable;
        public bool IsCameraAvailable
        {
            get => _isCameraAvailable;
            set
            {
                _isCameraAvailable = value;
                CameraIcon = value ? "fas-times" : "fas-camera";
                CameraIconColor =  value ? Color.Red : Color.Gray;
                // In fixed-detail mode with face verification, the camera becoming available
                // starts verification without a button press. StartVerify runs before the change
                // notice.
                if (value && _fixDetailMode && _enableFaceVerification)
                {
                    StartVerify();
                }
                OnPropertyChanged(nameof(IsCameraAvailable));
            }
        }

        private string _cameraIcon = "fas-camera";
        public string CameraIcon
        {
            get => _cameraIcon;
            set
            {
                _cameraIcon = value;
                OnPropertyChanged(nameof(CameraIcon));
            }
        }

        private Color _cameraIconColor= Color.Gray;
        public Color CameraIconColor
        {
            get => _cameraIconColor;
            set
            {
                _cameraIconColor = value;
                OnPropertyChanged(nameof(CameraIconColor));
            }
        }


        private string _verifyInfo = AppResource.FaceNotFound;
        public string VerifyInfo
        {
            get => _verifyInfo;
            set
            {
                _verifyInfo = value;
                OnPropertyChanged(nameof(VerifyInfo));
            }
        }

        /// <summary>
        /// Semi-transparent gray written in Xamarin's #AARRGGBB form.
        /// </summary>
        private Color _InfoBackColor = Color.FromHex("#B3808080");
        public Color InfoBackColor
        {
            get => _InfoBackColor;
            set
            {
                _InfoBackColor = value;
                OnPropertyChanged(nameof(InfoBackColor));
            }
        }

        private ImageSource _clockingImage;
        public ImageSource ClockingImage
        {
            get => _clockingImage;
            set
            {
                _clockingImage = value;
                OnPropertyChanged(nameof(ClockingImage));
            }
        }

        private bool _showClockingImage;
        public bool ShowClockingImage
        {
            get => _showClockingImage;
            set
            {
                _showClockingImage = value;
                OnPropertyChanged(nameof(ShowClockingImage));
            }
        }


        private bool _isLoading;
        public bool IsLoading { get { return _isLoading; }
            set { _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool _isDebug;
        public bool IsDebug { get { return _isDebug; }
            set {
                _isDebug = value;
                OnPropertyChanged(nameof(IsDebug));
            }
        }

        private string _debugInfo;
        public string DebugInfo { 
            get => _debugInfo;
            set {
                _debugInfo = value;
                OnPropertyChanged(nameof(DebugInfo));
            }
        }

        public ICommand ProjectEntryCommand {
            // Each read of a command property builds a new Command instance.
            get => new Command(() => {
                PushProjectPage(); 
            });
        }

        public ICommand ProjectIconCommand
        {
            get => new Command(() =>
            {
                ProjectIconTab();
            });
        }

        public ICommand ClockingCommand
        {
            // The parameter is the in/out mode chosen by the button. Validation runs first, and
            // its message is shown in an alert that is not awaited.
            get => new Command<string>((mode) => {
                string vimsg;
                if (ValidateClocking(out vimsg))
                {
                    // ClockingAsync is async void, so the command returns before the clocking
                    // finishes.
                    ClockingAsync(mode);
                }
                else {
                    DisplayAlert(AppResource.DailogTitle, vimsg, AppResource.Close);
                }
            });
        }

        public ICommand CancelClockingCommand {
            get => new Command(() => {
                // Cancels verification; only in fixed-detail mode does it also leave the page.
                CancelVerify();
                if (_fixDetailMode)
                {
                    Navigation.PopAsync();
                }
            });
        }

        /// <summary>
        /// Created fresh before each shutter press and awaited by ClockingAsync. The capture result
        /// must be set on it for clocking to continue, and a null result is treated as a failed
        /// photo.
        /// </summary>
        TaskCompletionSource<MobileTAv4.CustomCamera.MediaCapturedEventArgs> MediaCapturedTask;
        private async void ClockingAsync(string mode) {
            /* take Photo */

            if (!string.IsNullOrEmpty(mode))
            {
                _selectedInOutMode = mode;
            }

            // Without an open camera the clocking is saved with a null image.
            if (!IsCameraAvailable)
            {
                SaveClockingAsync(null);
            }
            else
            {
                // With face verification the photo comes from verification instead: StartVerify
                // returns at once, and saving happens later in _cameraView_VerifySuccess.
                if (_enableFaceVerification)
                {
                    StartVerify();
                    return;
                }

                IsLoading = true;
                // The completion source must exist before Shutter is called so a fast capture
                // result has somewhere to land.
                MediaCapturedTask = new TaskCompletionSource<MobileTAv4.CustomCamera.MediaCapturedEventArgs>();
                _cameraView?.Shutter();
                var result = await MediaCapturedTask.Task;
                var mediaCapture = result;
                if (mediaCapture != null)
                {
                    var base64 = Convert.ToBase64String(mediaCapture.ImageData);
                    // Front-camera images are mirrored, so they are flipped back after rotation.
                    var flip = _cameraView.CameraOptions == CameraOptions.Front;
                  
                    string clockingImage;
                    // Android images are rotated by the rotation the capture reports, while other
                    // platforms correct EXIF orientation and resize; both calls pass 100 as the
                    // third argument.
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        clockingImage = await Task.Run(() => MobileTAv4.Services.Drawing2DServices.RotationImage(base64, (float)mediaCapture.Rotation, 100, false));
                    }
                    else {
                        clockingImage = await Task.Run(() => MobileTAv4.Services.Drawing2DServices.FixedExifRotationAndResize(base64, null, 100));
                    }

                    if (flip)
						clockingImage = await Task.Run(() => MobileTAv4.Services.Drawing2DServices.FlipImage(clockingImage, 100));

                    // On success IsLoading stays true when the image is handed to
                    // SaveClockingAsync; only the failure branch clears it here.
                    SaveClockingAsync(clockingImage);
                }
                else
                {
                    await DisplayAlert(AppResource.Warning, AppResource.TakePhotoFailed, AppResource.Close);
                    IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Checks run in a fixed order and the first failure returns its message. The order is
        /// photo required without a camera, no profile picture, no face in the profile, missing
        /// project, missing required temperature, then temperature range.
        /// </summary>
        private bool ValidateClocking(out string errorMessage)
        {
            if (_isRequirePic && !IsCameraAvailable)
            {
                errorMessage = AppResource.PhotoRequire;
                return false;
            }

            if (_enableFaceVerification && _isNoProfilePic)
            {
                errorMessage = AppResource.PleaseAddProfilePicture;
                return false;
            }

            if (_enableFaceVerification && _isProfileNoFace)
            {
                errorMessage = AppResource.NoFaceInProfilePicture;
                return false;
            }

            if (_projectVisible && !_projectId.HasValue)
            {
                errorMessage = AppResource.ProjectRequired;
                return false;
            }

            if (_inputClockingTemperature)
            {
                if (!GetTemperature.HasValue)
                {
                    errorMessage = AppResource.TemperatureRequired;
                    return false;
                }
            }

            // The range check applies whenever a value parses, even if the temperature field is
            // hidden. 35 and 40 pass while 34.9 and 40.1 fail.
            if (GetTemperature.HasValue)
            {
                var temp = GetTemperature.Value;
                if (temp < 35 || temp > 40)
                {
                    errorMessage = AppResource.TemperatureOutOfRange;
                    return false;
                }
            }

            errorMessage = null;
            return true;
        }

        /// <summary>
        /// A vertical drag changes zoom in proportion to the gesture area's height, and dragging up
        /// increases it. With a height of 400 and MaxZoom 10, dragging up 100 gives TotalY -100 and
        /// a zoom of start + 2.5.
        /// </summary>
        private void PanGestureRecognizer_PanUpdated(object sender, PanUpdatedEventArgs e)
        {
            if (_cameraView != null)
            {
                if (e.StatusType == GestureStatus.Started)
                {
                    _startZoom = _cameraView.Zoom;
                }

                if (e.StatusType == GestureStatus.Running)
                {
                    var zoomOffset = -1 * e.TotalY / cameraGesture.Height * _cameraView.MaxZoom;
                    _cameraView.Zoom = _startZoom + zoomOffset;
                }
            }
        }

        /// <summary>
        /// Scale changes are accumulated per update, and zoom is applied only once the change since
        /// the last applied step exceeds 0.05. With MaxZoom 8, two updates of 1.03 bring
        /// _currentScale to 1.06, giving a delta of 0.06 and a zoom increase of 0.48.
        /// </summary>
        private void PinchGestureRecognizer_PinchUpdated(object sender, PinchGestureUpdatedEventArgs e)
        {
            if (_cameraView != null)
            {
                if (e.Status == GestureStatus.Started)
                {
                    _startScale = 1;
                    _currentScale = 1;
                    _lastScale = 1;
                }

                if (e.Status == GestureStatus.Running)
                {
                    _currentScale += (e.Scale - 1) * _startScale;
                    var scaleDelta = _currentScale - _lastScale;
                    if (Math.Abs(scaleDelta) > 0.05)
                    {
                        _lastScale = _currentScale;
                        var zoomDelta = scaleDelta * _cameraView.MaxZoom;
                        _cameraView.Zoom += zoomDelta;
                    }
                }
            }
        }

        /// <summary>
        /// Debug mode toggles on every fifth tap when each tap comes within one second of the
        /// previous one. A longer gap restarts the count at 1, and the very first tap only records
        /// the time.
        /// </summary>
        void Debug_Tapped(object sender, EventArgs e)
        {
            
            DateTime now = DateTime.Now;
            if (!_debugTapTimeStamp.HasValue) {
                _debugTapCount = 1;
                _debugTapTimeStamp = now;
                return;
            }
            var gap = now - _debugTapTimeStamp.Value;
            _debugTapTimeStamp = now;
            if (gap <= _debugTapInterval)
            {
                _debugTapCount++;
                // The count keeps growing past 5, so the modulo lets taps 10, 15 and so on toggle
                // again without a reset.
                if (_debugTapCount % _requireDebugTapCount == 0)
                {
                    IsDebug = !IsDebug;
                    if (IsDebug)
                    {
                        // Debug info is refreshed only when switching debug on.
                        UpdateDebugInfo();
                    }
                }
            }
            else {
                _debugTapCount = 1;
            }
        }

        private void CameraToggle_Tapped(object sender, EventArgs e)
        {
            if (_cameraView != null)
            {
                // The same tap opens a closed camera or closes an open one.
                if (!_cameraView.IsCameraOpen)
                {
                    OpenCameraAsync();
                }
                else {
                    CloseCamera();
                }
            }
        }

        public ICommand ForceInitFaceSDKCommant
        {
            get => new Command(() => {
                // Initialisation is forced only when FacesProcessor.InitAsync has not yet reported
                // success.
                if (!_faceSDKInitialed)
                    ForceInitialFaceSDKAsync();
            });
        }

        private async void OpenCameraAsync()
        {
            // Camera, storage read and storage write are requested in that order. The first denial
            // shows one shared alert and returns before _onFaceComparing is reset.
            if (await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.Camera()) != PermissionStatus.Granted)
            {
                await DisplayAlert(AppResource.Warning, AppResource.CameraAndStoragePermissionRequire, AppResource.Close);
                return;
            }
            else if (await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.StorageRead()) != PermissionStatus.Granted)
            {
                await DisplayAlert(AppResource.Warning, AppResource.CameraAndStoragePermissionRequire, AppResource.Close);
                return;
            }
            else if (await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.StorageWrite()) != PermissionStatus.Granted)
            {
                await DisplayAlert(AppResource.Warning, AppResource.CameraAndStoragePermissionRequire, AppResource.Close);
                return;
            }
            else if(!_cameraView.IsCameraOpen)
            {
                // IsCameraAvailable is set only when the camera is not already open; its setter
                // updates the icon and may start verification.
                IsCameraAvailable = true;
            }

            _onFaceComparing = false; //允許開啟人臉偵測
        }

        private void _cameraView_CompairingResult(object sender, float similar)
        {
            // Each reported similarity adds to a running sum and count, so the average is
            // _similarSum / _matchingTimeCount.
            _matchingTimeCount++;
            _similarSum += similar;
        }

        private void _cameraView_VerifyFailed(object sender, EventArgs e)
        {
            _FalseComparingCount++;
            
        }

        private void _cameraView_VerifySuccess(object sender, byte[] faceData) {
            // The verified face image arrives as bytes and is saved as the clocking image in
            // base64.
            var base64 = Convert.ToBase64String(faceData);
            SaveClockingAsync(base64);
        }

        private DateTime? _debugTapTimeStamp;
        int _requireDebugTapCount = 5;
        int _debugTapCount = 0;
        TimeSpan _debugTapInterval = TimeSpan.FromMilliseconds(1000);

        /// <summary>
        /// Holds the result of FacesProcessor.InitAsync from InitialDataForClockingAsync.
        /// </summary>
        private bool _faceSDKInitialed = false;

        DateTime? _startVerifyStamp;
        int _livenessTimeCount = 0;
        float _livenessSum = 0;
        int _matchingTimeCount = 0;
        float _similarSum = 0;

        /// <summary>
        /// Parameters carry the clocking context, the feature switches and the face verification
        /// settings. Fixed-detail mode can also prefill detail, project and temperature.
        /// </summary>
        public LuxandClockingPage(int clockingType, DateTimeOffset clockingTime, string inOutMode = null,
            double? latitude = null, double? longitude = null, string address = null, string timezoneId = null, string serialNo = null,
            string deviceTitle = null, string deviceLocation = null, string deviceTimezoneId = null,
            bool isRequirePic = false, bool showProject = false, bool showTemp = false, bool enableFaceVerification = false, bool enableLiveness = false,
            double similarThresold = 0.95, double livenessThresold = 0.7, double faceWidthRatioMin = 0.5, double faceWidthRatioMax = 0.8, double faceCenterOffsetRatio = 0.1,
            int clockingImageSize = 480, int clockingImageQuality = 70,
            bool fixDetail = false, string detail = null,
            int? projectId = null, double? temperature = null, bool isWfh=false, bool isOnsite =false, PresetLocationViewDTO preset=null
            )
        {
            // InitializeComponent must run first, because the named layout elements used just
            // below are created by it.
            InitializeComponent();
            // Raises the loading view and the camera overlays to the top of their parents so they
            // draw above the camera preview.
            layout.RaiseChild(loading);
            cameraLayout.RaiseChild(overlayContainer);
            overlayContainer.RaiseChild(cameraGesture);
            overlayContainer.RaiseChild(info);
            overlayContainer.RaiseChild(cameraToolLayout);

            _clockingType = clockingType;
            _clockingTime = clockingTime;
            _fixedInOutMode = inOutMode;
            _latitude = latitude;
            _longitude = longitude;
            _address = address;
            _timezoneId = timezoneId;
            _preset = preset;
            _serialNo = serialNo;
            _deviceLocation = deviceLocation;
            _deviceTimezoneId = deviceTimezoneId;

            _isRequirePic = isRequirePic;
            _enableFaceVerification = enableFaceVerification;
            _enableLiveness = enableLiveness;
            _similarThresold = similarThresold;
            _livenessThreshold = livenessThresold;
            _faceWidthRatioMin = faceWidthRatioMin;
            _faceWidhtRatioMax = faceWidthRatioMax;
            _faceCenterOffsetRatio = faceCenterOffsetRatio;
            _clockingImageSize = clockingImageSize;
            _clockingImageQuality = clockingImageQuality;
            _fixDetailMode = fixDetail;
            _isWfh = isWfh;
            _isOnsite = isOnsite;
            // Fixed-detail mode starts with the detail toggle and data panel hidden.
            ShowDetailToggleIcon = !fixDetail;
            ShowData = !fixDetail;
            Detail = detail;
            _projectId = projectId;
            // The temperature is shown with one decimal: 36.54 becomes "36.5"; no value gives an
            // empty string, which GetTemperature reads as null.
            Temperature = temperature.HasValue ? temperature.Value.ToString("N1"): string.Empty;

            BindingContext = this;

            DisplayClockingTime = clockingTime.DateTime.ToDateTimeFormat();


            // The title is chosen by comparing the clocking type with the GetHashCode of the BLE,
            // WIFI and GPS members; any other value gets the generic title.
            ClockingTitle = _clockingType == ClockingTypes.BLE.GetHashCode() ? AppResource.ClockingBLE :
                _clockingType == ClockingTypes.WIFI.GetHashCode() ? AppResource.WifiClocking :
                _clockingType == ClockingTypes.GPS.GetHashCode() ? AppResource.ClockingGPS :
                AppResource.Clocking;

            DeviceTitle = deviceTitle;
            ProjectVisible = showProject;
            TemperatureVisible = showTemp;

            // IN and OUT are matched case-insensitively. Any other non-empty mode keeps the blue
            // style and generic text but still selects the single-button layout.
            if(!string.IsNullOrEmpty(inOutMode))
            {
                if (inOutMode.Equals("IN", StringComparison.InvariantCultureIgnoreCase))
                {
                    ClockingButtonStyle = (Style)Application.Current.Resources["btnGreen"];
                    ClockingButtonText = AppResource.ClockIn;
                }
                else if (inOutMode.Equals("OUT", StringComparison.InvariantCultureIgnoreCase))
                {
                    ClockingButtonStyle = (Style)Application.Current.Resources["btnRed"];
                    ClockingButtonText = AppResource.ClockOut;
                }
            }
            
            
            // Must run after _fixedInOutMode is set, since it picks the layout from it.
            SetButtonLayoutVisibility();

            // Started without awaiting, so the page appears before the profile template is ready.
            InitialDataForClockingAsync();
        }


        /// <summary>
        /// Loads the profile face template and initialises the face SDK. Each return path clears
        /// IsLoading, and the camera is opened only at the end when a photo is required.
        /// </summary>
        private async void InitialDataForClockingAsync() {
            IsLoading = true;

            EmployeePictureServices.LastUpdatedResult empPic = null;

            // With no logged-in profile empPic stays null, and the else branch marks the user as
            // having no profile picture.
            if (App.UserProfile != null) {
                empPic = await EmployeePictureServices.GetLastUpdatedFullPictureAsync(App.UserProfile?.employeeId);
            }

            if (empPic != null && empPic.IsSuccess)
            {
                // A successful response without a picture returns early, skipping SDK
                // initialisation and the camera even when a photo is required.
                if (empPic.Picture == null)
                {
                    _isNoProfilePic = true;
                    IsLoading = false;
                    return;
                }

                // A storage permission denial returns without a template and without initialising
                // the SDK.
                var storageRead = await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.StorageRead());
                if (storageRead != PermissionStatus.Granted)
                {
                    IsLoading = false;
                    return;
                }

                var storageWrite = await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.StorageWrite());
                if (storageWrite != PermissionStatus.Granted)
                {
                    IsLoading = false;
                    return;
                }

                var imageByteArray = empPic.Picture;
                var picFolder = FileSystem.AppDataDirectory;
                if (!Directory.Exists(picFolder))
                {
                    Directory.CreateDirectory(picFolder);
                }
                // Uses one fixed file name, so each page load overwrites the previous copy.
                var profileThumbnailPicPath = Path.Combine(picFolder, "Temp_profile.jpg");

                SaveStreamToFile(profileThumbnailPicPath, new MemoryStream(imageByteArray));

                FaceSDK.LuxandGetFaceTemplateResult resultProfileImage = await App._luxandService.GetFaceTemplateAsync(profileThumbnailPicPath);

                IsLoading = false;

                if (resultProfileImage.Success && resultProfileImage.FaceTemplate != null)
                {
                    _currentFaceTemplate = resultProfileImage.FaceTemplate;
                }
                else {
                    // A failed extraction or a null template marks the profile as having no face,
                    // which blocks clocking when face verification is on.
                    _isProfileNoFace = true;
                }

                // SetVerifyParameter is called after the template is loaded, so verification
                // compares against the current profile.
                _faceSDKInitialed = await Luxand.FacesProcessor.InitAsync();
                Luxand.FacesProcessor.SetVerifyParameter(_enableLiveness, _livenessThreshold, _similarThresold, _faceWidthRatioMin, _faceWidhtRatioMax, _faceCenterOffsetRatio, _currentFaceTemplate);

                if (_isRequirePic)
                {
                    OpenCameraAsync();
                }
            }
            else {

                // The SDK is not initialised on this path, but the camera still opens when a photo
                // is required.
                _isNoProfilePic = true;
                IsLoading = false;

                if (_isRequirePic)
                {
                    OpenCameraAsync();
                }
            }            
        }

        public void SaveStreamToFile(string fileFullPath, Stream stream)
        {
            // An empty stream returns before File.Create, so no file is written and any existing
            // file stays as it was.
            if (stream.Length == 0) return;

            // Create a FileStream object to write a stream to a file
            using (FileStream fileStream = System.IO.File.Create(fileFullPath, (int)stream.Length))
            {
                // Fill the bytes[] array with the stream data
                byte[] bytesInStream = new byte[stream.Length];
                // Reads the whole stream in one call from its current position into a buffer sized
                // to its length; a fresh MemoryStream over a byte array starts at 0.
                stream.Read(bytesInStream, 0, (int)bytesInStream.Length);

                // Use FileStream object to write to the specified file
                fileStream.Write(bytesInStream, 0, bytesInStream.Length);
            }
        }

        /// <summary>
        /// When not clocking, exactly one layout is shown, chosen by whether the in/out mode is
        /// fixed; while clocking, both are hidden.
        /// </summary>
        private void SetButtonLayoutVisibility() {
            if (!OnClocking)
            {
                ShowClocking1 = !string.IsNullOrEmpty(_fixedInOutMode);
                ShowClocking2 = string.IsNullOrEmpty(_fixedInOutMode);
            }
            else {
                ShowClocking1 = false;
                ShowClocking2 = false;
            }
        }
    }
}
