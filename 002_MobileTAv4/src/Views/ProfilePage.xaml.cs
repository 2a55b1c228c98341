/*
 * Code-behind for a profile page that shows an employee's details, profile picture and leave
 * usage, and lets the signed-in user replace, crop, clear and save their own picture. The
 * constructors bind the page to itself and start one of two loaders: the current-user path reads
 * App.UserProfile plus profile and leave settings, and the employee-id path fetches the employee
 * from the API. Both loaders then call LoadPictureAndLeaveUsageAsync. Picture state is shared
 * among _oldPicture, _oldCropped, newCrop and NewProfileImg, and setting NewProfileImg recomputes
 * HasNewPic and redraws, so newCrop must be set first. IsLoading also drives IsBusy and blocks
 * several commands while it is true.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProfilePage : ContentPage, IPageManager
    {
        #region Properties
        /// <summary>
        /// Backing fields for the bound properties below; each setter raises OnPropertyChanged, and
        /// because BindingContext is the page itself, the XAML bindings refresh from these.
        /// </summary>
        private string _employeeId;
        private string _fullName;
        private string _position;
        private string _email;
        private string _organizationName;
        private DateTime? _startWorkingDate;
        private bool _isCurrentUserProfile;
        private bool _canTakePhoto;
        private string _newProfileImg;
        private bool _hasNewPic;
        private ImageSource _profileImageSource;
        private ObservableCollection<ProfileLeaveStats> _leaveUsages;
        private bool _IsLoading;
        /// <summary>
        /// Crop rectangle returned by the cropping page; null means no crop is pending. A non-null
        /// value makes HasNewPic true even when the image equals the saved picture, and its float
        /// edges are truncated to int wherever they are used.
        /// </summary>
        private SkiaSharp.SKRect? newCrop = null;
        /// <summary>
        /// Taken from UseHalfDayLeave in the leave settings and handed to each ProfileLeaveStats
        /// when LeaveUsages is built; it falls back to false when the settings call fails or
        /// returns no data.
        /// </summary>
        private bool _useDecimalDayFormat = false;

        public string EmployeeId
        {
            get { return _employeeId; }
            set
            {
                _employeeId = value;
                OnPropertyChanged(nameof(EmployeeId));
            }
        }
        public string Fullname
        {
            get { return _fullName; }
            set
            {
                _fullName = value;
                OnPropertyChanged(nameof(Fullname));
            }
        }
        public string Position
        {
            get { return _position; }
            set
            {
                _position = value;
                OnPropertyChanged(nameof(Position));
            }
        }
        public string Email
        {
            get { return _email; }
            set
            {
                _email = value;
                OnPropertyChanged(nameof(Email));
            }
        }
        public string OrganizationName
        {
            get { return _organizationName; }
            set
            {
                _organizationName = value;
                OnPropertyChanged(nameof(OrganizationName));
            }
        }
        public DateTime? StartWorkingDate
        {
            get { return _startWorkingDate; }
            set
            {
                _startWorkingDate = value;
                OnPropertyChanged(nameof(StartWorkingDate));
            }
        }
        public bool IsCurrentUserProfile
        {
            get { return _isCurrentUserProfile; }
            set
            {
                _isCurrentUserProfile = value;
                OnPropertyChanged(nameof(IsCurrentUserProfile));
            }
        }
        public bool CanTakePhoto
        {
            get { return _canTakePhoto; }
            set
            {
                _canTakePhoto = value;
                OnPropertyChanged(nameof(CanTakePhoto));
            }
        }
        /// <summary>
        /// The getter turns null into an empty string, so the IsNullOrEmpty checks and the save DTO
        /// never see null.
        /// </summary>
        public string NewProfileImg
        {
            get
            {
                if (_newProfileImg == null)
                {
                    return string.Empty;
                }
                else
                {
                    return _newProfileImg;
                }
            }
            set
            {
                _newProfileImg = value;

                // HasNewPic compares against the loaded baseline. For example, after CancelCommand
                // clears newCrop and restores _oldPicture, both tests are false, so the saved
                // picture is shown again.
                HasNewPic = _newProfileImg != _oldPicture || newCrop != null;

                UpdateDisplayImage();
            }
        }
        /// <summary>
        /// Chooses what the image shows. With no pending change it prefers the stored cropped
        /// version over the full saved picture. With a pending crop it crops the full new image's
        /// bytes on each call, and otherwise it shows the new image uncropped.
        /// </summary>
        private void UpdateDisplayImage()
        {
            if (!HasNewPic)
            {
                ProfileImageSource = !string.IsNullOrEmpty(_oldCropped)
                    ? Utility.ImageBase64toImageSource(_oldCropped) : Utility.ImageBase64toImageSource(_oldPicture);
            }
            else
            {
                if (newCrop != null)
                {
                    // The rectangle is cast to int, so a Left of 10.7 becomes 10 before cropping.
                    var croppedImg = Drawing2DServices.CropImage(Convert.FromBase64String(NewProfileImg), (int)newCrop.Value.Left, (int)newCrop.Value.Top, (int)newCrop.Value.Width, (int)newCrop.Value.Height);
                    ProfileImageSource = Utility.ImageBase64toImageSource(Convert.ToBase64String(croppedImg));

                }
                else
                {
                    ProfileImageSource = Utility.ImageBase64toImageSource(NewProfileImg);
                }
            }
        }
        public bool HasNewPic
        {
            get { return _hasNewPic; }
            set
            {
                _hasNewPic = value;
                OnPropertyChanged(nameof(HasNewPic));
            }
        }
        public ImageSource ProfileImageSource
        {
            get { return _profileImageSource; }
            set
            {
                _profileImageSource = value;
                OnPropertyChanged(nameof(ProfileImageSource));
            }
        }
        /// <summary>
        /// Replaced as a whole collection by LoadPictureAndLeaveUsageAsync, so the setter's
        /// notification is what refreshes the bound layout.
        /// </summary>
        public ObservableCollection<ProfileLeaveStats> LeaveUsages
        {
            get { return _leaveUsages; }
            set
            {
                _leaveUsages = value;
                OnPropertyChanged(nameof(LeaveUsages));
            }
        }
        #endregion

        #region Commands

        /// <summary>
        /// Each read of these command properties builds a new Command. This one opens the full
        /// image modally only when a picture exists, so after ClearPhotoCommand it does nothing.
        /// </summary>
        public System.Windows.Input.ICommand PictureCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!string.IsNullOrEmpty(NewProfileImg))
                    {
                        ImagePage page = new ImagePage(NewProfileImg);
                        Navigation.PushModalAsync(page);
                    }
                });
            }
        }
        /// <summary>
        /// Fire-and-forget call; the async void method reports its own outcome through alerts and
        /// IsLoading.
        /// </summary>
        public System.Windows.Input.ICommand TakePhotoCommand
        {
            get
            {
                return new Command(() =>
                {
                    TakePhotoAsync();
                });
            }
        }
        public System.Windows.Input.ICommand PickPhotoCommand
        {
            get
            {
                return new Command(() =>
                {
                    PickPhotoAsync();
                });
            }
        }
        /// <summary>
        /// Ignored while loading or when there is no picture; otherwise closes the slide menu and
        /// reopens cropping on the current NewProfileImg.
        /// </summary>
        public System.Windows.Input.ICommand AdjustPhotoCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        if (!string.IsNullOrEmpty(NewProfileImg))
                        {
                            slideMenu.CloseMenu(false);
                            PushToCropPage(NewProfileImg);
                        }
                    }
                });
            }
        }
        /// <summary>
        /// SaveProfileAsync itself checks IsLoading and IsCurrentUserProfile, so this command can
        /// stay bound without guards.
        /// </summary>
        public System.Windows.Input.ICommand SaveCommand
        {
            get
            {
                return new Command(() =>
                {
                    SaveProfileAsync();
                });
            }
        }
        /// <summary>
        /// newCrop is cleared before NewProfileImg is set, so the setter sees no pending crop and
        /// HasNewPic becomes false.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    newCrop = null;
                    NewProfileImg = _oldPicture;
                });
            }
        }
        /// <summary>
        /// An empty picture differs from a non-empty _oldPicture, so HasNewPic turns true and a
        /// later save sends an empty picture string; if no picture was loaded, HasNewPic stays
        /// false.
        /// </summary>
        public System.Windows.Input.ICommand ClearPhotoCommand
        {
            get
            {
                return new Command(() =>
                {
                    newCrop = null;
                    NewProfileImg = string.Empty;
                    slideMenu.CloseMenu(false);
                });
            }
        }
        /// <summary>
        /// Opens the role page for the signed-in user name and closes the employee menu; it does
        /// nothing when the user name is empty.
        /// </summary>
        public System.Windows.Input.ICommand UseRoleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!string.IsNullOrEmpty(App.UserProfile.userName))
                    {
                        Navigation.PushAsync(new UserRolePage(App.UserProfile.userName, false));
                        empMenuAlt.CloseMenu(false);
                    }

                   
                });
            }
        }
        public System.Windows.Input.ICommand EditCommand
        {
            get
            {
                return new Command(() =>
                {
                    CheckAgreementAndContinueEdit();
                });
            }
        }

        /// <summary>
        /// Check current user agreement status - show agreement page if has unaccepted items, else open edit menu
        /// </summary>
        private async void CheckAgreementAndContinueEdit()
        {
            // Loading is cleared right after the call, before branching, so neither the menu nor
            // the agreement page is left behind a loading overlay.
            IsLoading = true;
            var agreementsResult = await CloudTAAPIv4.APIv4.GetCurrentUserAgreements(1, App._TestAgreement);

            IsLoading = false;

            // if failed or have no result data, proceed with normal edit flow
            if (agreementsResult.IsSuccess && agreementsResult.ResultDatas != null)
            {
                
                // if has unaccepted agreements, show page to accept them
                if (agreementsResult.ResultDatas.Any( x => x.accepted == false))
                {
                    // we only need to show unaccepted items, and the list already sorted from backend so no need to re-order here
                    var unandedItems = agreementsResult.ResultDatas.Where(x => x.accepted == false)?.ToList();

                    // The first command (accept) pops the agreement page and then opens the edit
                    // menu. The other command only pops, so cancelling returns to the profile
                    // without a menu. PopAsync is not awaited, and the try blocks only cover
                    // exceptions thrown synchronously.
                    UserAgreementPage page = new UserAgreementPage(unandedItems, new Command(()=> {
                        try {
                            Navigation?.PopAsync();
                        }
                        catch { }
                        
                        DisplayEditMenu(); //open normal menu

                    }), null, new Command(() => {
                        try
                        {
                            Navigation?.PopAsync();
                        }
                        catch { }
                    }), null);//cancelcommand

                    await Navigation.PushAsync(page);

                }// else proceed with normal flow
                else
                {
                    DisplayEditMenu(); //open normal display menu
                }
            }
            else
            {
                DisplayEditMenu(); //open normal display menu
            }
        }

        /// <summary>
        /// Opens the edit slide menu and closes the employee menu so that only one of the two menus
        /// is open at a time.
        /// </summary>
        private void DisplayEditMenu()
        {
            slideMenu.OpenMenu();
            empMenuAlt.CloseMenu(false);
        }

        /// <summary>
        /// Only the current user's profile has a menu; opening the employee menu closes the slide
        /// menu, the reverse of DisplayEditMenu.
        /// </summary>
        public System.Windows.Input.ICommand MenuCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsCurrentUserProfile)
                    {
                        empMenuAlt.OpenMenu();
                        slideMenu.CloseMenu(false);
                    }
                });
            }
        }
        #endregion
        /// <summary>
        /// Mirrors the flag into the page's IsBusy as well as the bound property, and is the state
        /// that AdjustPhotoCommand, LeaveStatCommand and SaveProfileAsync test.
        /// </summary>
        public bool IsLoading
        {
            get { return _IsLoading; }
            set
            {
                _IsLoading = value;
                IsBusy = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        public System.Windows.Input.ICommand SettingCommand
        {
            get
            {
                return new Command(() =>
                {
                    SettingsPage page = new SettingsPage(false);
                    this.Navigation?.PushAsync(page);
                });
            }
        }

        /// <summary>
        /// Shows the tapped leave statistic in an alert; a null item or an ongoing load is ignored.
        /// </summary>
        public System.Windows.Input.ICommand LeaveStatCommand
        {
            get
            {
                return new Command<ProfileLeaveStats>((stat) =>
                {
                    if (stat != null && !IsLoading)
                    {
                        DisplayAlert(stat.LeaveTypeName, stat.LeaveStatText, MobileTAv4.Resources.AppResource.Close);
                    }
                });
            }
        }

        /// <summary>
        /// Raised only after a successful save, once the alert is dismissed and the profile has
        /// been stored locally.
        /// </summary>
        public event EventHandler ProfileUpdated;
        #region Local variables
        /// <summary>
        /// Base64 of the last loaded or saved full picture, the baseline HasNewPic compares
        /// against; _oldCropped holds its cropped version, or an empty string when there is none.
        /// </summary>
        private string _oldPicture = string.Empty;
        private string _oldCropped = string.Empty;
        #endregion

        #region Construtors
        /// <summary>
        /// Opens the signed-in user's own profile. Each raised child ends on top of those raised
        /// before it, so the loading overlay is drawn above both menus.
        /// </summary>
        public ProfilePage()
        {
            InitializeComponent();

            absLayout.RaiseChild(slideMenu);
            absLayout.RaiseChild(empMenuAlt);

            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            // Leave-stat rows are created in code through CreateLeaveStatItem rather than from a
            // XAML template.
            BindableLayout.SetItemTemplate(leaveStatLayout, new DataTemplate(CreateLeaveStatItem));

            this.BindingContext = this;

            // Not awaited, so the constructor returns before any data arrives and the loader fills
            // the properties later.
            InitialByProfileAsync();
        }
        /// <summary>
        /// Opens another employee's profile by id; the loader turns off editing and photo taking.
        /// </summary>
        public ProfilePage(string empId)
        {
            InitializeComponent();

            absLayout.RaiseChild(slideMenu);
            absLayout.RaiseChild(empMenuAlt);

            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            BindableLayout.SetItemTemplate(leaveStatLayout, new DataTemplate(CreateLeaveStatItem));

            this.BindingContext = this;

            InitialByEmployeeIdAsync(empId);
        }
        /// <summary>
        /// A team member's profile, opened from a member's calendar.
        /// </summary>
        public ProfilePage(MobileTAv4.API.TeamMemberData member) : this(member.employeeId)
        {
        }

        /// <summary>
        /// Fetches the employee from the API. On failure it shows the message and returns without
        /// loading the picture or leave usage, and a failed leave-settings call only defaults the
        /// day format.
        /// </summary>
        private async void InitialByEmployeeIdAsync(string empId)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsCurrentUserProfile = false;
                CanTakePhoto = false;
                IsLoading = true;
            });

            #region Initial employee data
            // fetch employee data from API
            CloudTAAPIv4.Models.SingleResultDTO<CloudTAAPIv4.Models.EmployeeViewDTO> employeeResult = await CloudTAAPIv4.APIv4.GetEmployee(empId);

            // if failed, just show alert to user and take no action to allow user try again
            if (!employeeResult.IsSuccess)
            {
                IsLoading = false;
                await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, employeeResult.ResultMessage, MobileTAv4.Resources.AppResource.Close);
                return;
            }

            // fetch page data for TakeLeave Page
            var leaveSettings = await CloudTAAPIv4.APIv4.GetTakeLeavePageData(empId);

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                EmployeeId = employeeResult.ResultData?.id;
                Fullname = employeeResult.ResultData?.fullname;
                Position = employeeResult.ResultData?.position;
                Email = employeeResult.ResultData?.email;
                OrganizationName = employeeResult.ResultData?.defaultOrganization;
                StartWorkingDate = employeeResult.ResultData?.startWorkingDate;
                // With no leave settings, leave values fall back to the non-decimal format.
                _useDecimalDayFormat = leaveSettings.IsSuccess && leaveSettings.ResultData != null ? leaveSettings.ResultData.UseHalfDayLeave : false;

            });
            #endregion

            // Uses the id returned by the API rather than empId, which is null when ResultData is
            // null.
            LoadPictureAndLeaveUsageAsync(employeeResult.ResultData?.id);
        }
        /// <summary>
        /// Details for the signed-in user come from the cached App.UserProfile; only the settings
        /// are fetched. CanTakePhoto follows AllowPictureChanging and is false when that call
        /// fails.
        /// </summary>
        private async void InitialByProfileAsync()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
            });

            // fetch page data for Profile Page to enable/disable button depending on settings
            var settings = await CloudTAAPIv4.APIv4.GetProfilePageData(App.UserProfile.employeeId);

            // fetch page data for TakeLeave Page
            var leaveSettings = await CloudTAAPIv4.APIv4.GetTakeLeavePageData(App.UserProfile.employeeId);

            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
                IsCurrentUserProfile = true;
                CanTakePhoto = settings.IsSuccess && settings.ResultData != null ? settings.ResultData.AllowPictureChanging : false;

                EmployeeId = App.UserProfile.employeeId;
                // Prefers the display name and falls back to the full name when it is blank.
                Fullname = !string.IsNullOrWhiteSpace(App.UserProfile.displayFullname) ? App.UserProfile.displayFullname : App.UserProfile.fullname;
                Position = App.UserProfile.position;
                Email = App.UserProfile.email;
                OrganizationName = App.UserProfile.organizationName;
                StartWorkingDate = App.UserProfile.startWorkingDate;
                _useDecimalDayFormat = leaveSettings.IsSuccess && leaveSettings.ResultData != null ? leaveSettings.ResultData.UseHalfDayLeave : false;
            });

            LoadPictureAndLeaveUsageAsync(App.UserProfile.employeeId);
        }

        /// <summary>
        /// Both the picture and the leave usage are awaited before a single main-thread update
        /// applies them. The leave query asks for accepted leave with statistics, for the range
        /// from today to today, using the enum's underlying value via GetHashCode.
        /// </summary>
        private async void LoadPictureAndLeaveUsageAsync(string employeeId)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = true;
            });

            var picresult = await EmployeePictureServices.GetLastUpdatedFullPictureAsync(employeeId);

            // Accepted leave counted against the current quotas, as on the calendar page.
            var leaveResult = await CloudTAAPIv4.APIv4.GetLeaveUsage(new CloudTAAPIv4.Models.LeavesUsageFillterParam()
            {
                employeeId = new string[] { employeeId },
                fromDate = DateTime.Now.Date.ToDateFormat(),
                toDate = DateTime.Now.Date.ToDateFormat(),
                leaveStatus = new int[] { CloudTAAPIv4.Constant.FlowActivityTypes.Accepted.GetHashCode() },
                viewStatistics = true
            });

            Device.BeginInvokeOnMainThread(() =>
            {
                // On success the loaded picture becomes the baseline. Since newCrop is still null,
                // setting NewProfileImg to it makes HasNewPic false and shows the stored cropped
                // version if one exists.
                if (picresult.IsSuccess && picresult.Picture != null)
                {
                    _oldPicture = Convert.ToBase64String(picresult.Picture);
                    _oldCropped = picresult.Cropped != null ? Convert.ToBase64String(picresult.Cropped) : string.Empty;
                    NewProfileImg = _oldPicture;
                }
                else
                {
                    _oldPicture = string.Empty;
                    _oldCropped = string.Empty;
                    NewProfileImg = _oldPicture;
                }
                // A failed or empty leave-usage result yields an empty collection, never null.
                LeaveUsages = new ObservableCollection<ProfileLeaveStats>(leaveResult.IsSuccess && leaveResult.ResultDatas != null
                    ? leaveResult.ResultDatas.Select(x => new ProfileLeaveStats(x, _useDecimalDayFormat)) : Enumerable.Empty<ProfileLeaveStats>());
            });

            // Posted after the update above, so loading is cleared only once the data has been
            // applied.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
            });
        }

        /// <summary>
        /// Only runs for the current user and when not already loading. Crop fields are null when
        /// no crop is pending, which sends the picture without a crop.
        /// </summary>
        private async void SaveProfileAsync()
        {
            if (!IsLoading && IsCurrentUserProfile)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = true;
                });

                CloudTAAPIv4.Models.SingleResultDTO<object> responsePicture;

                // save new picture to employee
                var picDto = new CloudTAAPIv4.Models.EmployeePictureUpdateDTO()
                {
                    employeeId = App.UserProfile.employeeId,
                    picture = NewProfileImg,
                    x = newCrop != null ? (int?)newCrop.Value.Left : null,
                    y = newCrop != null ? (int?)newCrop.Value.Top : null,
                    width = newCrop != null ? (int?)newCrop.Value.Width : null,
                    height = newCrop != null ? (int?)newCrop.Value.Height : null
                };

                responsePicture = await CloudTAAPIv4.APIv4.UpdateEmployeePicturesAsync(picDto);

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                });

                // On success the pending picture becomes the baseline. The crop is recomputed
                // locally so the cached profile picture holds the cropped image, or the full one
                // when nothing was cropped.
                if (responsePicture.IsSuccess)
                {
                    Device.BeginInvokeOnMainThread(async () => {
                        _oldPicture = NewProfileImg;
                        if (newCrop != null)
                        {
                            var croppedImg = Drawing2DServices.CropImage(Convert.FromBase64String(NewProfileImg), (int)newCrop.Value.Left, (int)newCrop.Value.Top, (int)newCrop.Value.Width, (int)newCrop.Value.Height);
                            _oldCropped = Convert.ToBase64String(croppedImg);
                            App.UserProfile.picture = _oldCropped;
                        }
                        else
                        {
                            _oldCropped = string.Empty;
                            App.UserProfile.picture = NewProfileImg;
                        }
                        
                        // Clearing newCrop before resetting NewProfileImg makes HasNewPic false,
                        // so the page leaves its unsaved state.
                        newCrop = null;

                        NewProfileImg = _oldPicture;
                        await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, responsePicture.ResultMessage, MobileTAv4.Resources.AppResource.OK);
                        // The updated profile is stored only after the alert is dismissed, and
                        // listeners are notified after that.
                        await App.SavePropertierDataAsync(AppLocalDataType.ProfileData, App.UserProfile);
                        ProfileUpdated?.Invoke(this, EventArgs.Empty);
                    });
                }
                else
                {
                   // On failure newCrop and NewProfileImg are kept, so the user can retry the save
                   // without picking the photo again.
                   await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, responsePicture.ResultMessage, MobileTAv4.Resources.AppResource.Close);
                }
            }
        }
        /// <summary>
        /// Takes a photo with the front camera. Cancel leaves the menu open. Failure shows an alert
        /// and closes the menu, and success closes it and opens the cropping page on the new image.
        /// </summary>
        private async void TakePhotoAsync()
        {
            IsLoading = true;
            bool closeMenu = false;
            var fileResult = await Helpers.Utility.TakePhotoAsync("ProfileImg", 1280, 60, false, Plugin.Media.Abstractions.CameraDevice.Front);
            if (fileResult.ResultType == FileResultType.Cancel)
            {
                IsLoading = false;
            }
            else if (fileResult.ResultType == FileResultType.Fail)
            {
                IsLoading = false;
                closeMenu = true;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, fileResult.ErrorMessage, MobileTAv4.Resources.AppResource.OK);
            }
            else
            {
                IsLoading = false;
                closeMenu = true;
                PushToCropPage(fileResult.Base64);
            }

            if (closeMenu)
            {
                slideMenu.CloseMenu(false);
            }
        }

        /// <summary>
        /// The profile learns the chosen crop and image only through the Done event subscribed
        /// here.
        /// </summary>
        private void PushToCropPage(string base64)
        {
            PhotoCroppingPage page = new PhotoCroppingPage(base64);
            page.Done += PhotoCroppingPage_Done;
            this.Navigation?.PushAsync(page);
        }

        /// <summary>
        /// newCrop is assigned before NewProfileImg so the setter counts the crop when computing
        /// HasNewPic.
        /// </summary>
        private void PhotoCroppingPage_Done(object sender, PhotoCroppingPage.DoneEventArgs e)
        {
            newCrop = e.CropPosition;
            NewProfileImg = e.Base64;
            UpdateDisplayImage();
        }

        /// <summary>
        /// Same flow as TakePhotoAsync, but the image comes from the photo picker.
        /// </summary>
        private async void PickPhotoAsync()
        {
            IsLoading = true;
            bool closeMenu = false;
            var fileResult = await Helpers.Utility.PickPhotoAsync(1280, 60);
            if (fileResult.ResultType == FileResultType.Cancel)
            {
                IsLoading = false;
            }
            else if (fileResult.ResultType == FileResultType.Fail)
            {
                IsLoading = false;
                closeMenu = true;
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, fileResult.ErrorMessage, MobileTAv4.Resources.AppResource.OK);
            }
            else
            {
                IsLoading = false;
                closeMenu = true;
                PushToCropPage(fileResult.Base64);
            }

            if (closeMenu)
            {
                slideMenu.CloseMenu(false);
            }
        }
        #endregion

        #region Methods


        /// <summary>
        /// Builds a read-only gauge from 0 to max and colours its pointer by the share used. Below
        /// half it gets the first colour and below three quarters the second, and up to max the
        /// third. For example, with max 5 the ranges are 2.5 and 3.75, so values 2, 3 and 4 take
        /// the first, second and third colours. A value above max keeps the gauge's default pointer
        /// colour.
        /// </summary>
        public static C1.Xamarin.Forms.Gauge.C1LinearGauge GetLinearGauge(int value, int max)
        {
            var gauge = new C1.Xamarin.Forms.Gauge.C1LinearGauge();
            gauge.IsReadOnly = true;
            gauge.Value = value;
            gauge.Thickness = 0.1; //thickness of the pointer
            gauge.Min = 0;
            gauge.Max = max;
            gauge.Direction = C1.Xamarin.Forms.Gauge.LinearGaugeDirection.Right;
            gauge.ShowRanges = true;
            gauge.HeightRequest = 55;
            gauge.WidthRequest = 150;
            gauge.HorizontalOptions = LayoutOptions.End;

            // set color pointer local
            var warningRange = max * 0.5;
            var dangerRange = max * 0.75;

            if (value < warningRange)
            {
                gauge.PointerColor = Color.FromRgb(38, 188, 217);
            }
            else if (value < dangerRange)
            {
                gauge.PointerColor = Color.FromRgb(255, 136, 33);
            }
            else if (value <= max)
            {
                gauge.PointerColor = Color.FromRgb(255, 30, 14);
            }
            return gauge;
        }


        #endregion

        /// <summary>
        /// Adds nothing beyond the base behaviour; all loading starts in the constructors.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        #region Interface
        /// <summary>
        /// IPageManager access to the same IsLoading flag, so setting it from outside also updates
        /// IsBusy and the bindings.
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
