/*
 * Drives a page where the user confirms a GPS clock-in or clock-out, optionally with a live-camera
 * photo, a temperature, a remark and a project. The constructor takes the views it animates and
 * the clocking data, and converts the UTC time to local time. Initial opens the camera when the
 * settings require a picture. Clocking runs ValidateRequireData, which grabs a frame, checks the
 * photo and temperature rules, and may run face verification; that verification's state events
 * drive a three-step progress strip and a cross-fade between the profile picture and the captured
 * photo. When every check passes, a GPSClockingAddDTO is posted through APIv4, and the flags
 * _OnOpenCamera and _onSelectedProject coordinate camera opening, page lifecycle calls and the
 * project search page.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using FFImageLoading.Forms;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Plugin.Media;
using Plugin.Media.Abstractions;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Holds the page state as bindable properties; each setter stores the value and raises
    /// OnPropertyChanged with the property's name, and several setters also update dependent
    /// properties or animate the views passed to the constructor.
    /// </summary>
    public class GPSClockingPhotoPageViewModel : BaseViewModel
    {
        string _checkInOutText;
        Color _checkInOutBackColor = Color.Transparent;
        string _dateTimeText;
        string _photoBase64 = string.Empty;
        ImageSource _ProfileImageSource = Utility.ImageBase64toImageSource(string.Empty, "profile_generic.png");
        ImageSource _checkInOutImageSource = Utility.ImageBase64toImageSource(string.Empty, "profile_generic.png");
        string _addressText;

        bool _isLoading;

        /// <summary>
        /// Maximum remark length; Detail refuses longer text and RemaingDetailLength shows how much
        /// is left.
        /// </summary>
        const int TextMaxLength = 200;
        string _detail;
        /// <summary>
        /// Kept as text for binding, starting equal to TextMaxLength so the counter is right before
        /// Detail is first set.
        /// </summary>
        string _remaingDetailLength = "200";

        bool _ShowComment;
        string _temperature;
        bool _temperatureVisible;
        // Camera
        bool _IsCamaraOpen;
        string _LiveCameraIcon = "fas-camera";
        /// <summary>
        /// Chevron-up while the remark is collapsed and chevron-down while it is shown; ShowComment
        /// keeps it in step.
        /// </summary>
        string _ExpandIcon = "fas-chevron-up";
        bool _IsLeftVisible = true;
        // RightLayout
        bool _ShowDummyImage;
        bool _IsRightVisible;
        // image
        bool _ShowImgLayout = true;
        bool _IsRequirePic;
        /// <summary>
        /// The default detail layout anchors the panel at the bottom (y = 1) at full width with
        /// automatic height, the same as the clocking-mode values further down.
        /// </summary>
        AbsoluteLayoutFlags _DetailLayoutFlag = AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional;
        Rectangle _DetailLayoutBound = new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize);
       
        // FaceDetecting
        bool _IsFaceDetecting = false;
        string _faceDetectedText;
        Color _state1Backcolor = Color.FromHex("#d9d9d9");
        Color _state2Backcolor = Color.FromHex("#d9d9d9");
        Color _state3Backcolor = Color.FromHex("#d9d9d9");

        bool _projectVisible;
        string _projectName;
        string _projectIcon = "fas-search";
        Color _projectIconColor = Color.Gray;

        INavigation Navigation;
        double _gpsLat;
        double _gpsLong;
        string _mode;
        DateTimeOffset _clockingTime;
        string faceId;

        FileResultData _tpResult;
        LiveCameraView _liveCamera;

        bool _IsFadingOn;
        /// <summary>
        /// Milliseconds between fade timer ticks and also the length of each fade, so one
        /// cross-fade ends as the next tick begins.
        /// </summary>
        const int _FadeInterval = 2000;
        /// <summary>
        /// Direction of the next timer tick: false fades the profile in and the photo out, true
        /// does the reverse.
        /// </summary>
        bool _FadingFlag = false;
        Image _ProfileImage;
        Image _ClockingImage;

        View _BtmLayout;
        View _DetailRow;

        /// <summary>
        /// Set while a camera open is in progress; it blocks repeated OpenCameraAsync calls and
        /// stops OnDisappearing from closing the camera mid-open.
        /// </summary>
        bool _OnOpenCamera;

        /// <summary>
        /// Set by InitDisplaySize; decides whether the remark panel starts expanded when the camera
        /// opens.
        /// </summary>
        bool _isLongDisplay;

        /// <summary>
        /// Null until a project is picked from the search page; ProjectIconTab clears it again.
        /// </summary>
        int? _projectId;
        string _address;
        string _tzId;
        int? _presetId;

        bool _useFaceVerify;

        /// <summary>
        /// Green marks a finished face-verify step and grey a pending one; the three state colours
        /// start grey.
        /// </summary>
        Color _processedColor = Color.FromHex("#92d050");
        Color _unprocessed = Color.FromHex("#d9d9d9");

        // Display Mode
        AbsoluteLayoutFlags _clockingModeDetailFlag = AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional;
        /// <summary>
        /// With the camera closed, the detail panel uses these values to fill the whole layout:
        /// proportional (0,0,1,1) under AbsoluteLayoutFlags.All.
        /// </summary>
        AbsoluteLayoutFlags _historyModeDetailFlag = AbsoluteLayoutFlags.All;
        Rectangle _clockingModeDetailBound = new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize);
        Rectangle _historyModeDetailBound = new Rectangle(0, 0, 1, 1);

        string _faceDetectState1Text = AppResource.FaceDetecting;
        string _faceDetectState2Text = AppResource.FaceComparing;
        string _faceDetectState3Text = AppResource.FaceVerifyComplete;
        /// <summary>
        /// Page settings read throughout: photo requirement, face verification mode and keys,
        /// project and temperature options, and image sizes and qualities.
        /// </summary>
        GPSClockingPageData _gpsSetting;
        /// <summary>
        /// True from PushProjectPage until the next OnAppearing, so the trip to the project search
        /// neither closes the camera on leaving nor reopens it on return.
        /// </summary>
        bool _onSelectedProject;


        public string CheckInOutText
        {
            set
            {
                _checkInOutText = value;
                OnPropertyChanged("CheckInOutText");
            }
            get { return _checkInOutText; }
        }

        public Color CheckInOutBackColor
        {
            set
            {
                _checkInOutBackColor = value;
                OnPropertyChanged("CheckInOutBackColor");
            }
            get { return _checkInOutBackColor; }
        }

        public string DatetimeText
        {
            set
            {
                _dateTimeText = value;
                OnPropertyChanged("DatetimeText");
            }
            get { return _dateTimeText; }
        }
        /// <summary>
        /// Also rebuilds CheckInOutImageSource from the new string, falling back to the generic
        /// profile image, so the thumbnail always matches the stored photo, including when it is
        /// cleared.
        /// </summary>
        public string PhotoBase64
        {
            set
            {
                _photoBase64 = value;
                CheckInOutImageSource = Helpers.Utility.ImageBase64toImageSource(_photoBase64, "profile_generic.png");
                OnPropertyChanged("PhotoBase64");
            }
            get { return _photoBase64; }
        }
        public ImageSource ProfileImageSource
        {
            set
            {
                _ProfileImageSource = value;
                OnPropertyChanged("ProfileImageSource");
            }
            get { return _ProfileImageSource; }
        }
        public ImageSource CheckInOutImageSource
        {
            set 
            {
                _checkInOutImageSource = value;
                OnPropertyChanged("CheckInOutImageSource");
            }
            get { return _checkInOutImageSource; }
        }
        public string AddressText
        {
            set
            {
                _addressText = value;
                OnPropertyChanged("AddressText");
            }
            get { return _addressText; }
        }
        public bool IsLoading
        {
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
            get { return _isLoading; }
        }
        /// <summary>
        /// A null value resets the counter to 200. Otherwise text up to TextMaxLength is stored and
        /// the counter shows what is left, e.g. 150 characters gives "50"; a longer value is not
        /// stored, so the previous text remains.
        /// </summary>
        public string Detail
        {
            set
            {
                if (value != null)
                {
                    int textLength = value != null ? value.Length : 0;
                    if (textLength <= TextMaxLength)
                        _detail = value;
                    int remainLength = TextMaxLength - textLength;
                    RemaingDetailLength = remainLength.ToString();
                }
                else
                {
                    _detail = value;
                    RemaingDetailLength = TextMaxLength.ToString();
                }

                OnPropertyChanged("Detail");
            }
            get { return _detail; }
        }
        public string RemaingDetailLength
        {
            set 
            {
                _remaingDetailLength = value;
                OnPropertyChanged("RemaingDetailLength");
            }
            get { return _remaingDetailLength; }
        }
        /// <summary>
        /// Flips the chevron and animates the panel through TranslateDetail, which uses _DetailRow
        /// and _BtmLayout; the constructor assigns those views before Initial can set this
        /// property.
        /// </summary>
        public bool ShowComment 
        {
            set 
            {
                _ShowComment = value;
                if (_ShowComment)
                    ExpandIcon = "fas-chevron-down";
                else
                    ExpandIcon = "fas-chevron-up";

                TranslateDetail(_ShowComment);

                OnPropertyChanged("ShowComment");
            }
            get { return _ShowComment; }
        }

        /// <summary>
        /// The animations are started without being awaited, so the fade and the slide run
        /// together; the duration is 250 ms, or 0 when App.IsAnimationEnable is off, so the views
        /// jump straight to their end state.
        /// </summary>
        private void TranslateDetail(bool flag) 
        {
            uint duration = (uint)(App.IsAnimationEnable ? 250 : 0);
            if (flag)
            {
                _DetailRow.FadeTo(1.0, duration, Easing.CubicOut);
                _BtmLayout.TranslateTo(0, 0, duration, Easing.SinIn);
            }
            else
            {
                // Hiding slides the bottom layout down by the detail row's current height, e.g. a
                // 120-unit row moves it 120 units while the row fades out.
                double detailHeight = _DetailRow.Height;
                _BtmLayout.TranslateTo(0, detailHeight, duration, Easing.SinIn);
                _DetailRow.FadeTo(0, duration, Easing.CubicIn);
            }
        }

        public string Temperature
        {
            set 
            {
                _temperature = value;
                OnPropertyChanged("Temperature");
            }
            get { return _temperature; }
        }

        public bool TemperatureVisible
        {
            set 
            {
                _temperatureVisible = value;

                OnPropertyChanged("TemperatureVisible");
            }
            get { return _temperatureVisible; }
        }

        /// <summary>
        /// Parses Temperature on every read: empty or unparsable text gives null, e.g. "36.5" gives
        /// 36.5 and "abc" gives null. Parsing follows the current culture's number format.
        /// </summary>
        double? GetTemperature
        {
            get 
            {
                if (string.IsNullOrEmpty(Temperature))
                    return null;

                if (double.TryParse(Temperature, out double tmp))
                    return tmp;
                else
                    return null;
            }
        }

        /// <summary>
        /// Switching the camera also switches the display mode. Open anchors the detail panel at
        /// the bottom with auto height, hides the placeholder image and expands the remark only on
        /// long displays. Closed stretches the panel over the whole area, forces the remark open
        /// and shows the placeholder.
        /// </summary>
        public bool IsCamaraOpen
        {
            set 
            {
                _IsCamaraOpen = value;
                if (_IsCamaraOpen)
                {
                    LiveCameraIcon = "fas-times";
                    ShowComment = _isLongDisplay;

                    DetailLayoutFlag = _clockingModeDetailFlag;
                    DetailLayoutBound = _clockingModeDetailBound;

                    ShowDummyImage = false;
                }
                else
                {
                    LiveCameraIcon = "fas-camera";
                    ShowComment = true;

                    DetailLayoutFlag = _historyModeDetailFlag;
                    DetailLayoutBound = _historyModeDetailBound;

                    ShowDummyImage = true;
                }

                OnPropertyChanged("IsCamaraOpen");
            }
            get { return _IsCamaraOpen; }
        }

        public bool ShowDummyImage
        {
            set 
            {
                _ShowDummyImage = value;

                OnPropertyChanged("ShowDummyImage");
            }
            get { return _ShowDummyImage; }
        }

        public string LiveCameraIcon
        {
            set
            {
                _LiveCameraIcon = value;
                OnPropertyChanged("LiveCameraIcon");
            }
            get { return _LiveCameraIcon; }
        }

        public string ExpandIcon
        {
            set
            {
                _ExpandIcon = value;
                OnPropertyChanged("ExpandIcon");
            }
            get { return _ExpandIcon; }
        }

        /// <summary>
        /// Collapsing is allowed only with the camera open; with it closed the remark stays
        /// expanded as IsCamaraOpen set it. Each read of these expression-bodied command properties
        /// builds a new Command.
        /// </summary>
        public ICommand ExpandCommand => new Command(() =>
        {
            if (IsCamaraOpen)
                ShowComment = !ShowComment;
        });


        public bool IsLeftVisible
        {
            set 
            {
                _IsLeftVisible = value;

                OnPropertyChanged("IsLeftVisible");
            }
            get { return _IsLeftVisible; }
        }

        public bool IsRightVisible
        {
            set 
            {
                _IsRightVisible = value;

                OnPropertyChanged("IsRightVisible");
            }
            get { return _IsRightVisible; }
        }

        /// <summary>
        /// Toggles both sides independently, so they stay opposite only because they start opposite
        /// (left true, right false).
        /// </summary>
        public ICommand SwitchMenuCommand => new Command(() =>
        {
            IsLeftVisible = !IsLeftVisible;
            IsRightVisible = !IsRightVisible;
        });

        /// <summary>
        /// Works as a toggle. OpenCameraAsync is async void, so the command returns before the
        /// camera is open and IsCamaraOpen changes later.
        /// </summary>
        public ICommand LiveCameraCommand => new Command(() =>
        {
            if (IsCamaraOpen)
                CloseCamera();
            else
                OpenCameraAsync();
        });


        /// <summary>
        /// The switch and zoom commands reach the camera view only while it is open; otherwise they
        /// do nothing.
        /// </summary>
        public ICommand SwitchCommand => new Command(() =>
        {
            if (IsCamaraOpen)
                _liveCamera.Switch();
        });

        public ICommand ZoomInCommand => new Command(() =>
        {
            if (IsCamaraOpen)
                _liveCamera.ZoomIn();
        });

        public ICommand ZoomOutCommand => new Command(() =>
        {
            if (IsCamaraOpen)
                _liveCamera.ZoomOut();
        });

        /// <summary>
        /// Unlike ExpandCommand, toggles the remark panel whether or not the camera is open.
        /// </summary>
        public ICommand CommentCommand => new Command(() =>
        {
            ShowComment = !ShowComment;
        });


        /// <summary>
        /// Clocking is async void, so the command completes at once; IsLoading signals the work in
        /// progress.
        /// </summary>
        public ICommand CheckInOutCommand => new Command(() =>
        {
            Clocking();
        });


        /// <summary>
        /// Opens the captured photo full screen in a modal ImagePage; nothing happens until a photo
        /// is stored.
        /// </summary>
        public ICommand PictureCommand => new Command(() =>
        {
            if (!string.IsNullOrEmpty(PhotoBase64))
            {
                ImagePage imagePage = new ImagePage(PhotoBase64);
                Navigation.PushModalAsync(imagePage);
            }
        });

        public bool ShowImgLayout
        {
            set 
            {
                _ShowImgLayout = value;

                OnPropertyChanged("ShowImgLayout");
            }
            get { return _ShowImgLayout; }
        }

        public bool IsRequirePic
        {
            set 
            {
                _IsRequirePic = value;

                OnPropertyChanged("IsRequirePic");
            }
            get { return _IsRequirePic;}
        }

        public AbsoluteLayoutFlags DetailLayoutFlag
        {
            set 
            {
                _DetailLayoutFlag = value;

                OnPropertyChanged("DetailLayoutFlag");
            }
            get { return _DetailLayoutFlag; }
        }

        public Rectangle DetailLayoutBound
        {
            set 
            {
                _DetailLayoutBound = value;

                OnPropertyChanged("DetailLayoutBound");
            }
            get { return _DetailLayoutBound; }
        }

        public bool IsFaceDetecting
        {
            set 
            {
                _IsFaceDetecting = value;

                OnPropertyChanged("IsFaceDetecting");
            }
            get { return _IsFaceDetecting; }
        }

        public string FaceDetectingText
        {
            set 
            {
                _faceDetectedText = value;

                OnPropertyChanged("FaceDetectingText");
            }
            get { return _faceDetectedText; }
        }

        public Color State1BackColor
        {
            set 
            {
                _state1Backcolor = value;
                OnPropertyChanged("State1BackColor");
            }
            get { return _state1Backcolor; }
        }

        public Color State2BackColor
        {
            set
            {
                _state2Backcolor = value;
                OnPropertyChanged("State2BackColor");
            }
            get { return _state2Backcolor; }
        }

        public Color State3BackColor
        {
            set
            {
                _state3Backcolor = value;
                OnPropertyChanged("State3BackColor");
            }
            get { return _state3Backcolor; }
        }

        public bool ProjectVisible
        {
            set 
            {
                _projectVisible = value;
                OnPropertyChanged("ProjectVisible");
            }
            get { return _projectVisible; }
        }

        /// <summary>
        /// The icon doubles as a button: an empty or blank name shows a dim grey search icon that
        /// opens the search, and a set name shows a red cross that clears it (see ProjectIconTab).
        /// </summary>
        public string ProjectName
        {
            set 
            {
                _projectName = value;

                if (string.IsNullOrWhiteSpace(_projectName))
                {
                    ProjectIcon = "fas-search";
                    ProjectIconColor = Color.DimGray;
                }
                else
                {
                    ProjectIcon = "fas-times";
                    ProjectIconColor = Color.Red;
                }

                OnPropertyChanged("ProjectName");
            }
            get { return _projectName; }
        }

        public string ProjectIcon
        {
            set 
            {
                _projectIcon = value;

                OnPropertyChanged("ProjectIcon");            
            }
            get { return _projectIcon; }
        }

        public Color ProjectIconColor
        {
            set 
            {
                _projectIconColor = value;
                OnPropertyChanged("ProjectIconColor");
            }
            get { return _projectIconColor; }
        }

        /// <summary>
        /// Ignored while the search page is already pushed.
        /// </summary>
        public ICommand ProjectEntryCommand => new Command(() =>
        {
            if (!_onSelectedProject)
                PushProjectPage();
        });

        public ICommand ProjectIconCommand => new Command(() =>
        {
            ProjectIconTab();
        });


        /// <summary>
        /// Stores the views and clocking inputs, sets the button text and colour for "IN" or "OUT"
        /// (any other mode leaves both unset), then computes the local clocking time.
        /// InitDisplaySize must run before Initial, because Initial may open the camera and the
        /// open layout reads _isLongDisplay.
        /// </summary>
        public GPSClockingPhotoPageViewModel
            (INavigation nav, LiveCameraView cameraView, Image profileImg, Image clockingImg, View btmLayout, 
            View detail, string mode, DateTime utcTime, double gpsLat, double gpsLong, string address, string tzId, int tzOffset, 
            int? presetId, GPSClockingPageData gpsSetting)
        {
            Navigation = nav;
            _gpsSetting = gpsSetting;

            _liveCamera = cameraView;
            _ProfileImage = profileImg;
            _ClockingImage = clockingImg;

            _BtmLayout = btmLayout;
            _DetailRow = detail;

            _mode = mode;

            _gpsLat = gpsLat;
            _gpsLong = gpsLong;
            _address = address;
            _tzId = tzId;
            _presetId = presetId;

            if (_mode == "IN")
            {
                CheckInOutText = AppResource.ClockIn;
                CheckInOutBackColor = Color.FromHex("#00a000");
            }
            else if (_mode == "OUT")
            {
                CheckInOutText = AppResource.ClockOut;
                CheckInOutBackColor = Color.FromHex("#c00000");
            }

            AddressText = address;

            // Goes through the setter, so the counter starts at "200".
            Detail = string.Empty;

            // tzOffset is in seconds. The UTC fields are copied into an Unspecified DateTime so
            // the offset can be attached: e.g. 01:30 UTC with tzOffset 28800 gives 09:30 at
            // +08:00, the same instant as the UTC input.
            TimeSpan localOffset = TimeSpan.FromSeconds(tzOffset);
            DateTime localTime = new DateTime(utcTime.Year, utcTime.Month, utcTime.Day,
                                              utcTime.Hour, utcTime.Minute, utcTime.Second, utcTime.Millisecond, DateTimeKind.Unspecified) + localOffset;
            _clockingTime = new DateTimeOffset(localTime, localOffset);

            // The shown text uses the local wall-clock part of the offset time.
            DatetimeText = $"{ AppResource.DateTime } : {Helpers.Utility.ToDateTimeFormat(_clockingTime.DateTime)}";

            InitDisplaySize();
            Initial();
        }

        /// <summary>
        /// Loads the profile picture used in the face-verify cross-fade, clears any photo, and
        /// copies the page settings into bindable flags. It then opens the camera if a picture is
        /// required; otherwise it sets IsCamaraOpen to false, which applies the closed-mode layout
        /// even though the flag was already false.
        /// </summary>
        private void Initial()
        {
            ProfileViewDTO profile = App.UserProfile;
            ProfileImageSource = Helpers.Utility.ImageBase64toImageSource(profile.picture, "profile_generic.png");

            InitialImage();

            _useFaceVerify = _gpsSetting.UseFaceVerify;
            IsRequirePic = _gpsSetting.RequireGPSPicture;
            ProjectVisible = _gpsSetting.UseProject;
            TemperatureVisible = _gpsSetting.InputClockingTemperature;

            if (IsRequirePic)
                OpenCameraAsync();
            else
                IsCamaraOpen = false;
        }

        private void InitialImage()
        {
            PhotoBase64 = string.Empty;
            faceId = string.Empty;
        }

        /// <summary>
        /// Marks the display as long when height over width exceeds 1.77777, e.g. height 2400 and
        /// width 1080 give 2.22 (long), while 1280 and 800 give 1.6 (not long). A zero width skips
        /// the check, so nothing is divided by zero.
        /// </summary>
        private void InitDisplaySize()
        {
            App.UpdateDisplayProperty();

            if (App.Display.WidthPx != 0)
            {
                if (((double)App.Display.HeightPx) / ((double)App.Display.WidthPx) > 1.77777)
                    _isLongDisplay = true;
            }
        }

        /// <summary>
        /// Shows the loader, validates, then posts the clocking. On success it caches the
        /// coordinates, clears the loader without reopening the camera, shows the server message
        /// and returns to the menu. On a server failure it reopens the camera so the user can
        /// retry, and a failed validation also resets and reopens.
        /// </summary>
        private async void Clocking()
        {
            IsLoading = true;

            bool pass = await ValidateRequireData();
            if (pass)
            {
                // The photo is corrected for EXIF rotation and resized with the clocking image
                // settings, defaulting to 480 and 70 when the settings are missing. The
                // temperature is parsed again here, and the remark takes Detail as stored.
                GPSClockingAddDTO clocking = new GPSClockingAddDTO()
                {
                    employeeId = App.UserProfile?.employeeId,
                    datetime = _clockingTime,
                    deviceId = null,
                    inOutMode = _mode,
                    latitude = _gpsLat,
                    longitude = _gpsLong,
                    location = _address,
                    timezoneId = _tzId,
                    presetLocationId = _presetId,
                    projectId = _projectId,
                    picture = Drawing2DServices.FixedExifRotationAndResize(PhotoBase64, _gpsSetting?.ImageSetting?.ClockingImageSize ?? 480, _gpsSetting?.ImageSetting?.ClockingImageQuality ?? 70),
                    temperature = GetTemperature,
                    remark = Detail
                };

                // ResultMessage from this result is shown in both the success and the failure
                // branch.
                SingleResultDTO<object> clockingResult = await APIv4.AddGPSClocking(clocking);

                if (clockingResult.IsSuccess)
                {
                    // Cache clocking coords
                    await App.SavePropertierDataAsync(AppLocalDataType.CacheClockingData, new CacheClockingData()
                    {
                        Latitude = _gpsLat,
                        Longitude = _gpsLong
                    });

                    // The camera is not reopened here, since navigation to the menu follows.
                    ResetCameraAndLoadind(false);
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, clockingResult.ResultMessage, AppResource.OK);
                    App.RootPage?.PopToRootAndGoToTAMenuAsync();
                    return;
                }
                else
                {
                    ResetCameraAndLoadind(true);
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, clockingResult.ResultMessage, AppResource.OK);
                    return;
                }
            }
            ResetCameraAndLoadind();
        }

        /// <summary>
        /// When asked, reopens the live camera if a picture is required or the camera was open,
        /// holding _OnOpenCamera meanwhile so OpenCameraAsync and OnDisappearing leave it alone;
        /// IsCamaraOpen is not updated from the result. It then clears the loader and hides the
        /// face-verify strip on the main thread.
        /// </summary>
        private async void ResetCameraAndLoadind(bool reopenCamera = true)
        {
            if (reopenCamera)
            {
                if (IsRequirePic || IsCamaraOpen)
                {
                    _OnOpenCamera = true;

                    await _liveCamera.OpenCameraAsync();

                    _OnOpenCamera = false;
                }
            }

            IsLoading = false;
            Device.BeginInvokeOnMainThread(() =>
            {
                HideFaceDetectLayout();
            });
        }

        /// <summary>
        /// Checks run in order and stop at the first failure, each showing an alert: photo presence
        /// when required, temperature presence when the setting asks for it, temperature range,
        /// then face verification. A frame is grabbed only while the camera is open; otherwise
        /// PhotoBase64 becomes null, which also resets the thumbnail.
        /// </summary>
        private async Task<bool> ValidateRequireData()
        {
            if (IsCamaraOpen)
            {
                string imgStream = await _liveCamera.GetStreamAsync(_gpsSetting?.ImageSetting?.VerifyImageQuality ?? 70, _gpsSetting?.ImageSetting?.VerifyImageSize ?? 480);
                PhotoBase64 = imgStream;
            }
            else
                PhotoBase64 = null;

            if (_IsRequirePic && string.IsNullOrEmpty(PhotoBase64))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.Warning, AppResource.PhotoRequire, AppResource.OK);
                return false;
            }

            if (_gpsSetting != null && _gpsSetting.InputClockingTemperature)
            {
                if (GetTemperature == null)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.Warning, AppResource.TemperatureRequired, AppResource.OK);
                    return false;
                }
            }

            // Any entered value must lie between 35 and 40 inclusive, even when temperature input
            // is optional: 34.9 and 40.1 fail, while 35 and 40 pass.
            if (GetTemperature != null)
            {
                if (GetTemperature.Value < 35 || GetTemperature.Value > 40)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.Warning, AppResource.TemperatureOutOfRange, AppResource.OK);
                    return false;
                }
            }

            // Face verification runs only when it is enabled and a photo exists; with no photo and
            // no picture requirement it is skipped and the clocking passes.
            if (_useFaceVerify && !string.IsNullOrEmpty(PhotoBase64))
            {
                FaceVerifyService faceVerifyService;
                // Mode 1 with FaceAPISettings present selects that configuration; every other case
                // uses the Azure endpoints and the person id.
                if (_gpsSetting.FaceVerificationMode == 1 && _gpsSetting.FaceAPISettings != null)
                    faceVerifyService = new FaceVerifyService(_gpsSetting.FaceAPISettings);
                else
                    faceVerifyService = new FaceVerifyService(_gpsSetting.AzureEndPointAndKeys, _gpsSetting.PersonId);

                // A new service is created for each attempt, and this handler drives the progress
                // strip while it verifies.
                faceVerifyService.StateChanged += FaceVerifyService_StateChanged;

                var threshold = _gpsSetting.FaceVerifyThreshold;
                FaceVerifyService.FaceVerifyResult faceResult = await faceVerifyService.VerifyAsync(PhotoBase64, 1, false, threshold);
                // On success, the state handler hides the strip after its delay; on failure the
                // strip is hidden before the message is shown.
                if (faceResult.Result == FaceVerifyService.FaceVerifyResultCode.Success)
                    return true;
                else
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        HideFaceDetectLayout();
                    });

                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, faceResult.Message, AppResource.OK);
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Each layout change is posted to the main thread. Start shows the strip at step 1, Detect
        /// and Verify mark steps 1 and 2, and Complete marks all three and hides the strip 500 ms
        /// later.
        /// </summary>
        private void FaceVerifyService_StateChanged(object sender, FaceVerifyService.VerifyState e)
        {
            switch (e)
            {
                case FaceVerifyService.VerifyState.Start:
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        ShowFaceDetectLayout();
                    });
                    break;
                case FaceVerifyService.VerifyState.Detect:
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetStateFaceDectLayout(1);
                    });
                    break;
                case FaceVerifyService.VerifyState.Verify:
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetStateFaceDectLayout(2);
                    });
                    break;
                case FaceVerifyService.VerifyState.Complete:
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        SetStateFaceDectLayout(3);
                    });
                    HideFaceDetectLayoutWithDelay(500);
                    break;
            }
        }

        /// <summary>
        /// Async void, so the caller does not wait; the hide is posted to the main thread after the
        /// delay.
        /// </summary>
        private async void HideFaceDetectLayoutWithDelay(int delay)
        {
            await Task.Delay(delay);
            Device.BeginInvokeOnMainThread(() =>
            {
                HideFaceDetectLayout();
            });
        }

        private async Task<bool> TakePhoto()
        {
            IsLoading = true;
            var result = await Utility.TakePhotoAsync("GPSClocking", null, 100, false, CameraDevice.Front);

            if (result.ResultType == FileResultType.Cancel)
            {
                IsLoading = false;
                return false;
            }
            else if (result.ResultType == FileResultType.Fail)
            {
                IsLoading = false;
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.ErrorMessage, AppResource.OK);
                return false;
            }

            IsLoading = false;
            PhotoBase64 = result.Base64;
            _tpResult = result;
            return true;
        }

        /// <summary>
        /// Returning from the project search only clears _onSelectedProject and leaves the camera
        /// as it was. Otherwise the camera is reopened when a picture is required or it was open,
        /// e.g. after OnDisappearing closed it.
        /// </summary>
        public void OnAppearing()
        {
            // avoid refreshing tab when back from project selection page
            if (_onSelectedProject)
            {
                _onSelectedProject = false;
                return;
            }

            if (IsRequirePic || IsCamaraOpen)
                OpenCameraAsync();
        }

        /// <summary>
        /// Leaving for the project search keeps the camera running. Otherwise an open camera is
        /// closed unless an open is in progress, and the fade timer stops at its next tick.
        /// IsCamaraOpen stays true after Close, which is what lets OnAppearing reopen the camera.
        /// </summary>
        public void OnDisappearing()
        {
            if (_onSelectedProject)
                return;

            if (IsCamaraOpen && !_OnOpenCamera)
                _liveCamera.Close();

            if (_IsFadingOn)
                _IsFadingOn = false;
        }

        /// <summary>
        /// Requests camera, storage read and storage write permissions in that order; any denial
        /// clears _OnOpenCamera and leaves IsCamaraOpen unchanged. IsCamaraOpen then takes the
        /// camera view's result, which switches the layout mode.
        /// </summary>
        private async void OpenCameraAsync()
        {
            // fix multi-tap open camera
            if (_OnOpenCamera)
                return;

            _OnOpenCamera = true;

            var camaraPermission = await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.Camera());
            if (camaraPermission != PermissionStatus.Granted)
            {
                _OnOpenCamera = false;
                return;
            }

            var readPermission = await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.StorageRead());
            if (readPermission != PermissionStatus.Granted)
            {
                _OnOpenCamera = false;
                return;
            }

            var writePermission = await Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.StorageWrite());
            if (writePermission != PermissionStatus.Granted)
            {
                _OnOpenCamera = false;
                return;
            }

            IsCamaraOpen = await _liveCamera.OpenCameraAsync();

            _OnOpenCamera = false;
        }

        /// <summary>
        /// Closes the view first, then sets IsCamaraOpen to false, which switches to the
        /// full-height detail layout.
        /// </summary>
        private void CloseCamera()
        {
            _liveCamera.Close();
            IsCamaraOpen = false;
        }

        /// <summary>
        /// Starts with the captured photo fully visible and the profile hidden, marks step 1 and
        /// starts the cross-fade timer.
        /// </summary>
        private void ShowFaceDetectLayout()
        {
            IsFaceDetecting = true;
            FaceDetectingText = string.Empty;

            _ProfileImage.Opacity = 0;
            _ClockingImage.Opacity = 1;

            SetStateFaceDectLayout(1);

            StartFading();
        }

        /// <summary>
        /// State n colours steps 1 to n green and the rest grey, e.g. 2 gives green, green, grey;
        /// values other than 1 to 3 change nothing.
        /// </summary>
        private void SetStateFaceDectLayout(int state)
        {
            switch (state)
            {
                case 1:
                    FaceDetectingText = _faceDetectState1Text;
                    State1BackColor = _processedColor;
                    State2BackColor = _unprocessed;
                    State3BackColor = _unprocessed;
                    break;
                case 2:
                    FaceDetectingText = _faceDetectState2Text;
                    State1BackColor = _processedColor;
                    State2BackColor = _processedColor;
                    State3BackColor = _unprocessed;
                    break;
                case 3:
                    FaceDetectingText = _faceDetectState3Text;
                    State1BackColor = _processedColor;
                    State2BackColor = _processedColor;
                    State3BackColor = _processedColor;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Returns the strip to grey and stops the cross-fade.
        /// </summary>
        private void HideFaceDetectLayout()
        {
            IsFaceDetecting = false;
            FaceDetectingText = string.Empty;
            State1BackColor = _unprocessed;
            State2BackColor = _unprocessed;
            State3BackColor = _unprocessed;

            StopFading();
        }

        /// <summary>
        /// The guard keeps to a single timer. Each 2000 ms tick flips _FadingFlag and cross-fades
        /// over 2000 ms (0 with animations off): the first tick fades the profile in and the photo
        /// out, and the next reverses it. Returning _IsFadingOn stops the timer at the first tick
        /// after StopFading or OnDisappearing clears the flag.
        /// </summary>
        private void StartFading()
        {
            if (!_IsFadingOn)
            {
                _IsFadingOn = true;
                Device.StartTimer(TimeSpan.FromMilliseconds(_FadeInterval), () =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (_FadingFlag)
                        {
                            _FadingFlag = false;
                            _ProfileImage.FadeTo(0, (uint)(App.IsAnimationEnable ? _FadeInterval : 0));
                            _ClockingImage.FadeTo(1, (uint)(App.IsAnimationEnable ? _FadeInterval : 0));
                        }
                        else
                        {
                            _FadingFlag = true;
                            _ProfileImage.FadeTo(1, (uint)(App.IsAnimationEnable ? _FadeInterval : 0));
                            _ClockingImage.FadeTo(0, (uint)(App.IsAnimationEnable ? _FadeInterval : 0));
                        }
                    });
                    return _IsFadingOn;
                });
            }
        }

        /// <summary>
        /// Clearing _FadingFlag makes the next StartFading begin by fading the profile in; the
        /// opacities are reset to show the photo and running fades are cancelled.
        /// </summary>
        private void StopFading()
        {
            _IsFadingOn = false;
            _FadingFlag = false;
            _ProfileImage.Opacity = 0;
            _ClockingImage.Opacity = 1;
            _ProfileImage.CancelAnimations();
            _ClockingImage.CancelAnimations();
        }

        /// <summary>
        /// An empty name opens the search; a set name is cleared along with _projectId, so no
        /// project is sent with the clocking.
        /// </summary>
        private void ProjectIconTab()
        {
            if (string.IsNullOrWhiteSpace(ProjectName))
                PushProjectPage();
            else
            {
                ProjectName = string.Empty;
                _projectId = null;
            }
        }

        /// <summary>
        /// Sets _onSelectedProject before pushing, so OnDisappearing and OnAppearing skip camera
        /// handling; a new page is built each time with ProjectSelected wired to this view model.
        /// </summary>
        private void PushProjectPage()
        {
            if (_onSelectedProject)
                return;

            _onSelectedProject = true;
            var page = new SearchProjectPage();
            page.ProjectSelected += SearchProjectPage_ProjectSelected;

            Navigation.PushAsync(page);
        }

        /// <summary>
        /// Stores the id sent with the clocking, then the name, whose setter switches the icon to
        /// the red clear cross.
        /// </summary>
        private void SearchProjectPage_ProjectSelected(object sender, ProjectViewDTO e)
        {
            _projectId = e.id;
            ProjectName = e.projectName;
        }
    }
}
