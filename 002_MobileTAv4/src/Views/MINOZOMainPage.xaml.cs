/*
 * Drives the app's home screen: it shows who is signed in, routes menu taps to feature pages, and
 * keeps the notification badge in step with the server. Startup runs as a chain of fire-and-forget
 * calls: the constructor resets the page to a guest state, checks the app version, and only then
 * tries to sign in again from cached credentials. A successful sign-in loads the profile and any
 * pending user agreements before SetupUserData fills in the bound properties. The page binds to
 * itself and registers itself as App.RootPage. Logout, re-authentication failure and the back
 * button all come back to the shared IsLoading, Authenticated and badge state.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using FFImageLoading.Transformations;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Plugin.Media;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static MobileTAv4.Services.ErpApiServices;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MINOZOMainPage : ContentPage
    {
        /// <summary>
        /// Matches the text that ClearUserData restores, so the page reads the same before and
        /// after a logout.
        /// </summary>
        private String _fullname = "Guest User";
        private String _description = AppResource.TapToSignIn;
        private String _profileIcon = "fas-sign-in-alt";
        private String _signInOutIcon = "fas-sign-in-alt";

        /// <summary>
        /// Bound to the loading overlay that the constructor raises above the other content, so
        /// true covers the page while a server call is in flight.
        /// </summary>
        private bool _isLoading;
        private ImageSource _profileImage;
        private bool _authenticated = false;

        private int _notificationBadge;
        private bool _notificationBadgeVisible;
        private string _notificationBadgeText;

        private bool _hasAssetMenu;

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                OnPropertyChanged();
            }
        }
        public ImageSource ProfileImage
        {
            get
            {
                return _profileImage;
            }
            set
            {
                _profileImage = value;
                OnPropertyChanged();
            }
        }

        public String FullName
        {
            get { return _fullname; }
            set
            {
                _fullname = value;
                OnPropertyChanged();
            }
        }

        public String Description
        {
            get { return _description; }
            set
            {
                _description = value;
                OnPropertyChanged();
            }
        }

        public String ProfileIcon
        {
            get { return _profileIcon; }
            set
            {
                _profileIcon = value;
                OnPropertyChanged();
            }
        }

        public bool Authenticated
        {
            get
            {
                return _authenticated;
            }
            set
            {
                _authenticated = value;

                // The icons follow the sign-in state, so setting Authenticated is enough to switch
                // the profile row and the sign-in/out button together.
                ProfileIcon = value ? "fas-chevron-right" : "fas-sign-in-alt";
                SignInOutIcon = value ? "fas-sign-out-alt" : "fas-sign-in-alt";

                OnPropertyChanged();
            }
        }

        public String SignInOutIcon
        {
            get { return _signInOutIcon; }
            set
            {
                _signInOutIcon = value;
                OnPropertyChanged();
            }
        }

        public int NotificationBadge
        {
            get
            {
                return _notificationBadge;
            }
            set
            {
                // A negative count is stored as zero. Visibility and text use the raw value, but
                // any value of zero or below gives the same result: -5 stores 0, hides the badge
                // and empties the text. 7 shows "7", and 1500 shows "999+".
                _notificationBadge = (value < 0 ? 0 : value);
                NotificationBadgeVisible = (value > 0);
                NotificationBadgeText = (value > 999 ? "999+" : (value > 0 ? value.ToString() : string.Empty));

                OnPropertyChanged();
            }
        }

        public bool NotificationBadgeVisible
        {
            get
            {
                return _notificationBadgeVisible;
            }
            set
            {
                _notificationBadgeVisible = value;
                OnPropertyChanged();
            }
        }
        public string NotificationBadgeText
        {
            get
            {
                return _notificationBadgeText;
            }
            set
            {
                _notificationBadgeText = value;
                OnPropertyChanged();
            }
        }

        public bool HasAssetMenu
        {
            get
            {
                return _hasAssetMenu;
            }
            set
            {
                _hasAssetMenu = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Every expression-bodied command property builds a new Command each time it is read.
        /// Signed-in users without an employeeId get an alert instead of the profile page, and
        /// guests are sent to login.
        /// </summary>
        public System.Windows.Input.ICommand ProfileTappedCommand => new Command(() =>
        {
            if (Authenticated)
            {
                if (String.IsNullOrEmpty(App.UserProfile?.employeeId))
                {
                    DisplayAlert(AppResource.DailogTitle, AppResource.EmployeeDataNotFound, AppResource.Close);
                    return;
                }

                var page = new ProfilePage();
                // Subscribing here lets edits made on the profile page be copied back into this
                // page's name, position and picture.
                page.ProfileUpdated += Profile_ProfileUpdated;
                Navigation.PushAsync(page);
            }
            else
            {
                PushLogin();
            }
        });

        public System.Windows.Input.ICommand LogoutCommand => new Command(() =>
        {
            if (Authenticated)
            {
                LogoutAsync();
            }
        });

        /// <summary>
        /// One button serves both roles. When signed in it asks to confirm logout, otherwise it
        /// opens the login page.
        /// </summary>
        public System.Windows.Input.ICommand SignInOutCommand => new Command(() =>
        {
            if (Authenticated)
            {
                LogoutAsync();
            }
            else
            {
                PushLogin();
            }
        });

        /// <summary>
        /// Uses the same employeeId guard as the profile command. A guest tap does nothing.
        /// </summary>
        public System.Windows.Input.ICommand TACommand => new Command(() =>
        {
            if (Authenticated)
            {
                if (String.IsNullOrEmpty(App.UserProfile?.employeeId))
                {
                    DisplayAlert(AppResource.DailogTitle, AppResource.EmployeeDataNotFound, AppResource.Close);
                    return;
                }

                Navigation.PushAsync(new TAMenuPage());
            }
        });

        public System.Windows.Input.ICommand AssetCommand => new Command(() =>
        {
            // Reads the backing field that SetupUserData sets from App.ERPUser, not Authenticated,
            // so the asset menu depends only on that user value.
            if (_hasAssetMenu)
            {
                Navigation.PushAsync(new AssetMenuPage());
            }
        });

        public System.Windows.Input.ICommand NotificationCommand => new Command(() =>
        {
            if (Authenticated)
            {
                Navigation.PushAsync(new NotificationPage());
            }
        });

        public System.Windows.Input.ICommand SettingCommand => new Command(() =>
        {
            Navigation.PushAsync(new SettingsPage(false));
        });

        private bool _isDev = false;

        public bool IsDev
        {
            get
            {
                return _isDev;
            }
            set
            {
                _isDev = value;
                OnPropertyChanged();
            }
        }

        public System.Windows.Input.ICommand TestCommand => new Command(() =>
        {
            Navigation.PushAsync(new TestQRScannerPage());
        });

        public MINOZOMainPage()
        {
            InitializeComponent();

            // Raising the loading layout keeps the overlay on top of every sibling in absLayout,
            // whatever order the XAML declares them in.
            absLayout.RaiseChild(loading_layout); // Bring to Front

            BindingContext = this;
            // Registering as App.RootPage gives other code a handle for calling the public
            // navigation and badge methods on this page.
            App.RootPage = this;

            // Starts from the guest state and the generic picture before any async work runs.
            ClearUserData();

            // Not awaited because it is async void. The constructor returns at once and the
            // version check then the sign-in continue in the background.
            CheckAppVersionAsync();

            IsDev = App.SettingData.DevModeOn;
        }

        private async void CheckAppVersionAsync()
        {
            var passCheck = true;

            var lastCheckUpdate = await App.GetPropertierDataAsync<DateTime>(AppLocalDataType.CheckVersionUpdate);
            // The optional update prompt appears only when the saved check date is before today. A
            // date saved yesterday gives true, and one saved today gives false. Both answers to
            // the prompt save today's date, so it comes back at most once a day.
            var needCheck = lastCheckUpdate.Date < DateTime.Now.Date;


            // Check AppVersion
            SingleResultDTO<AppVersionAlertDTO> versionResult = await APIv4.CheckAppVersionAsync(new AppVersionCheckDTO
            {
                Platform = Xamarin.Forms.Device.RuntimePlatform == Device.iOS ? CloudTAAPIv4.Models.DevicePlatform.IOS : CloudTAAPIv4.Models.DevicePlatform.Android,
                Version = App.AppInfo?.AppVersion,
                Build = App.AppInfo?.BuildNo
            });

            // If the version call fails or returns no data, no prompt is shown and passCheck stays
            // true, so sign-in still goes ahead.
            if (versionResult.IsSuccess && versionResult.ResultData != null && versionResult.ResultData != null && versionResult.ResultData != null)
            {
                var noAccept = versionResult.ResultData.AlertType == AppVersionAlertType.ForceUpdate;
                var flexible = versionResult.ResultData.AlertType == AppVersionAlertType.NewVersion;

                // ForceUpdate ends startup here. The store page opens and the app is closed,
                // and passCheck stays false so saved credentials are never used.
                if (noAccept)
                {
                    // Not allowed to use this version
                    passCheck = false;
                    await DisplayAlert(versionResult.ResultData.AlertTitle, versionResult.ResultData.AlertMessage, AppResource.GoToStore);
                    await Launcher.OpenAsync(new Uri(versionResult.ResultData.StoreUrl));
                    DependencyService.Get<IApplication>()?.closeApplication();
                }
                else if (needCheck & flexible)
                {
                    // Both conditions must hold. A NewVersion alert already answered today is
                    // skipped without any prompt.
                    if (await DisplayAlert(versionResult.ResultData.AlertTitle, versionResult.ResultData.AlertMessage, AppResource.GoToStore, AppResource.Close))
                    {
                        await App.SavePropertierDataAsync(AppLocalDataType.CheckVersionUpdate, DateTime.Now.Date);
                        await Launcher.OpenAsync(new Uri(versionResult.ResultData.StoreUrl));
                    }
                    else
                    {
                        await App.SavePropertierDataAsync(AppLocalDataType.CheckVersionUpdate, DateTime.Now.Date);
                    }
                }
            }

            if (passCheck)
            {
                // Fire-and-forget. The version method ends here while sign-in runs on its own.
                CheckAuthenDataAsync();
            }
        }

        private async void CheckAuthenDataAsync()
        {
            // Turns the overlay on for the whole sign-in attempt. Each path below turns it off
            // again.
            IsLoading = true;

            // With no cached data, the else branch only hides the overlay and the page stays a
            // guest.
            var cacheAuthenData = await App.GetPropertierDataAsync<CacheAuthenData>(AppLocalDataType.CacheAuthenData);
            if (cacheAuthenData != null)
            {
                App.ERPUser = User;

                // run auto authen
                APIv4.AuthenticateChanged -= APIv4_AuthenticateChanged;
                // Removing each handler before adding it stops duplicate subscriptions, because
                // this method runs again after login, after a retry and from the agreement page.
                APIv4.AuthenticateChanged += APIv4_AuthenticateChanged;
                APIv4.NeedReAuthenticated -= APIv4_NeedReAuthenticated;
                APIv4.NeedReAuthenticated += APIv4_NeedReAuthenticated;
                // The cached data must be set before GetProfileAsync so that the profile request
                // uses the restored session.
                APIv4.SetAuthenData(cacheAuthenData);
                SingleResultDTO<ProfileViewDTO> profileResult = await APIv4.GetProfileAsync();
                IsLoading = false;

                if (profileResult.IsSuccess && profileResult.ResultData != null)
                {
                    var profile = profileResult.ResultData;
                    App.UserProfile = profile;

                    // Set epoint to api
                    APIv4.SetAlterUrl(profile.endPoint);

                    // Set app language
                    App.SetLang(profile.preferLanguage);

                    // Start GetDeviceInfo Async
                    App.CheckDeviceInfoChangeAsync();

                    // A profile with the mobile app disabled clears local data and returns before
                    // SetupUserData, so the page is not switched to the signed-in state.
                    if (!profile.enableMobileApp)
                    {
                        // sign out
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.Warning, AppResource.CannotUseMobileApp, AppResource.OK);
                        await App.ClearAppData();
                        return;
                    }

                    var oldProfile = await App.GetPropertierDataAsync<ProfileViewDTO>(AppLocalDataType.ProfileData);
                    // The fresh profile takes the previously stored picture before it is saved, so
                    // the stored profile keeps the last known image until LoadProfilePictureAsync
                    // replaces it.
                    App.UserProfile.picture = oldProfile?.picture;
                    await App.SavePropertierDataAsync(AppLocalDataType.ProfileData, profile);

                    // If this call fails or returns nothing, the agreement step is skipped and
                    // setup goes straight on to SetupUserData.
                    SingleResultListDTO<CurrentUserAgreementView> result = await APIv4.GetCurrentUserAgreements(0, App._TestAgreement);

                    if (result.IsSuccess && result.ResultDatas != null)
                    {
                        if (result.ResultDatas.Any(x => !x.accepted))
                        {
                            // Only the unaccepted agreements are passed. The first command pops
                            // the page and finishes setup, the second command tells the user to
                            // accept, and the third pops the page and starts the whole sign-in
                            // check again.
                            var page = new UserAgreementPage(result.ResultDatas.Where(x => !x.accepted)?.ToList(),
                                new Command(async () =>
                                {
                                    await Navigation.PopAsync();
                                    SetupUserData(profile);
                                })
                                {
                                },
                                null,
                                new Command(async () =>
                                {
                                    await DisplayAlert(AppResource.DailogTitle, AppResource.PleaseAcceptAgreemet, AppResource.Close);
                                })
                                {
                                },
                                null,
                                new Command(async () =>
                                {
                                    await Navigation.PopAsync();
                                    CheckAuthenDataAsync();
                                })
                                {
                                },
                                null);

                            await Navigation.PushAsync(page);
                            // Returning here leaves the page in its guest state until one of the
                            // agreement commands runs.
                            return;
                        }
                    }

                    SetupUserData(profile);
                }
                else
                {
                    // An authentication failure wipes the local data. Any other failure offers a
                    // retry, which reruns this whole method, or closes the app.
                    if (profileResult.NeedReAuthenticated)
                    {
                        await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AuthenFail, AppResource.OK);
                        await App.ClearAppData();
                    }
                    else
                    {
                        if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.ConnectToServerFail, AppResource.TryAgain, AppResource.Close))
                        {
                            CheckAuthenDataAsync();
                        }
                        else
                        {
                            DependencyService.Get<IApplication>()?.closeApplication();
                        }
                    }
                }
            }
            else
            {
                IsLoading = false;
            }
        }

        private void PushLogin()
        {
            var page = new LoginPage();
            // Login success goes back through CheckAuthenDataAsync, so a fresh login takes the
            // same path as a cached one: profile, agreements, then setup.
            page.LoginSuccess += LoginPage_LoginSuccess;
            Navigation.PushAsync(page);
        }

        private void LoginPage_LoginSuccess(object sender, EventArgs e)
        {
            CheckAuthenDataAsync();
        }

        private void SetupUserData(ProfileViewDTO profileViewDTO)
        {
            // Uses displayFullname when it has visible text and falls back to fullname. For
            // example, "  " is treated as missing.
            FullName = !String.IsNullOrWhiteSpace(profileViewDTO.displayFullname) ? profileViewDTO.displayFullname : profileViewDTO.fullname;
            Description = profileViewDTO.position;
            Authenticated = true;
            // Setting Authenticated switches the icons. The picture load and badge refresh that
            // follow are async void and are not awaited.
            HasAssetMenu = App.ERPUser != null;

            LoadProfilePictureAsync(profileViewDTO.employeeId);
            UpdateBadgeAsync();
        }

        private void Profile_ProfileUpdated(object sender, EventArgs e)
        {
            // Reads the shared App.UserProfile, which the profile page is expected to have updated
            // before it raises the event.
            FullName = !String.IsNullOrWhiteSpace(App.UserProfile?.displayFullname) ? App.UserProfile?.displayFullname : App.UserProfile?.fullname;
            Description = App.UserProfile?.position;
            ProfileImage = (App.UserProfile?.picture).ImageBase64toImageSource("profile_generic.png"); 
        }

        /// <summary>
        /// Prefers the cropped image over the full picture. On success the base64 text is written
        /// into App.UserProfile and saved, so the image survives a restart. If the call fails or
        /// returns neither image, ProfileImage keeps its current value.
        /// </summary>
        public async void LoadProfilePictureAsync(string employeeId)
        {
            var lastPictureUpdate = await EmployeePictureServices.GetLastUpdatedFullPictureAsync(employeeId);
            if (lastPictureUpdate.IsSuccess && (lastPictureUpdate.Picture != null || lastPictureUpdate.Cropped != null))
            {
                if (lastPictureUpdate.Cropped != null)
                {
                    App.UserProfile.picture = System.Convert.ToBase64String(lastPictureUpdate.Cropped);
                }
                else
                {
                    App.UserProfile.picture = lastPictureUpdate.Picture != null ? System.Convert.ToBase64String(lastPictureUpdate.Picture) : null;
                }
                App.UserProfile.lastPictureUpdateTime = lastPictureUpdate.UpdateTime;
                await App.SavePropertierDataAsync(AppLocalDataType.ProfileData, App.UserProfile);

                ProfileImage = App.UserProfile.picture.ImageBase64toImageSource("profile_generic.png");
            }
        }

        private void ClearUserData()
        {
            Authenticated = false;
            // An empty base64 string is passed with the generic file name, so the placeholder
            // picture is shown.
            ProfileImage = string.Empty.ImageBase64toImageSource("profile_generic.png");
            FullName = "Guest User";
            Description = AppResource.TapToSignIn;
        }

        /// <summary>
        /// Persists every new authentication result together with the device info, so the next
        /// launch can sign in again through CheckAuthenDataAsync.
        /// </summary>
        private async void APIv4_AuthenticateChanged(object sender, CloudTAAPIv4.Models.CacheAuthenData e)
        {
            await App.SavePropertierDataAsync(AppLocalDataType.CacheAuthenData, e);
            await App.SavePropertierDataAsync(AppLocalDataType.DeviceData, App.DeviceInfo);
        }

        /// <summary>
        /// Raised by the API when the session can no longer be used. The user is told first, then
        /// the same full logout as a confirmed sign-out runs.
        /// </summary>
        private async void APIv4_NeedReAuthenticated(object sender, EventArgs e)
        {
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AuthenFail, AppResource.OK);
            await ClearDataAfterLogout();
        }

        public async void PopToRootAsync()
        {
            await Navigation.PopToRootAsync();
        }

        /// <summary>
        /// Awaiting the pop before the push leaves TAMenuPage directly above this root page.
        /// </summary>
        public async void PopToRootAndGoToTAMenuAsync()
        {
            await Navigation.PopToRootAsync();
            await Navigation.PushAsync(new TAMenuPage());
        }

        public void AppSettingUpdated()
        {
            IsDev = App.SettingData.DevModeOn;
        }

        /// <summary>
        /// Builds a two-level stack of root, TA menu and calendar, so going back from the calendar
        /// lands on the TA menu.
        /// </summary>
        public async void PopToRootAndGoToCalendarAsync()
        {
            await Navigation.PopToRootAsync();
            await Navigation.PushAsync(new TAMenuPage());
            await Navigation.PushAsync(new Calendar2Page());
        }

        public void SetNotificationBadge(int badge)
        {
            NotificationBadge = badge;
        }

        public void NavigateToViewDetialPage(FCMViewDTO fCM)
        {
            try
            {
                // Each branch compares sourceType with the GetHashCode result of one
                // NotificationSourceType member. Any source that is not matched, and any exception
                // thrown while routing, opens the plain title and body page.
                if (fCM.sourceType == NotificationSourceType.Announcement.GetHashCode())
                {
                    Navigation.PushAsync(
                        new DefaultNotificationContentPage(fCM.title, fCM.body)
                    );
                }
                else if (fCM.sourceType == NotificationSourceType.ClockingTransaction.GetHashCode())
                {
                    // Clocking notifications are routed by subTypeId. The device clocking types
                    // share one detail page, GPS has its own, and every other value goes to the
                    // plain content page.
                    switch ((ClockingTypes?)fCM.subTypeId)
                    {
                        case ClockingTypes.CheckIn:
                        case ClockingTypes.CheckOut:
                        case ClockingTypes.BreakIn:
                        case ClockingTypes.BreakOut:
                        case ClockingTypes.OTIn:
                        case ClockingTypes.OTOut:
                        case ClockingTypes.BackHome:
                        case ClockingTypes.BackHomeReimbursement:
                        case ClockingTypes.DinnerAllowance:
                        case ClockingTypes.DinnerAllowanceReimbursement:
                        case ClockingTypes.InStation:
                        case ClockingTypes.InStationReimbursement:
                        case ClockingTypes.OutStation:
                        case ClockingTypes.OutStationReimbursement:
                        case ClockingTypes.IdleTravel:
                        case ClockingTypes.Overtime:
                            Navigation?.PushAsync(
                                    new DeviceClockingDetailPage(fCM.sourceId, FlowAccessMode.Owner, false)
                                );
                            break;
                        case ClockingTypes.GPS:
                            Navigation?.PushAsync(
                                    new GPSClockingDetailPage(fCM.sourceId, FlowAccessMode.Owner, false)
                                );
                            break;
                        // Adhoc, DeviceNoti : Will cover by empty subTypeId
                        default:
                            Navigation?.PushAsync(
                                new DefaultNotificationContentPage(fCM.title, fCM.body)
                            );
                            break;
                    }
                }
                else if (fCM.sourceType == NotificationSourceType.ProjectWorkItemStatus.GetHashCode())
                {
                    Navigation?.PushAsync(
                        new DefaultNotificationContentPage(fCM.title, fCM.body)
                    );
                }
                else if (fCM.sourceType == NotificationSourceType.ServiceRequestStatus.GetHashCode())
                {
                    Navigation?.PushAsync(
                        new DefaultNotificationContentPage(fCM.title, fCM.body)
                    );
                }
                else
                {
                    Navigation?.PushAsync(
                        new DefaultNotificationContentPage(fCM.title, fCM.body)
                    );
                }
            }
            catch (Exception)
            {
                Navigation?.PushAsync(
                     new DefaultNotificationContentPage(fCM.title, fCM.body)
                 );
            }
        }

        /// <summary>
        /// Returns at once. The confirmation dialog and the logout itself continue in async void
        /// ConfirmLogout.
        /// </summary>
        private void LogoutAsync()
        {
            ConfirmLogout();
        }

        private async void ConfirmLogout()
        {
            if (await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmLogout, AppResource.OK, AppResource.Cancel))
            {
                await ClearDataAfterLogout();
            }
        }

        /// <summary>
        /// The order matters: the server logout uses App.DeviceInfo's DeviceId before
        /// App.ClearAppData runs, and the page reset comes last, after the overlay is hidden.
        /// </summary>
        private async Task ClearDataAfterLogout()
        {
            IsLoading = true;

            await APIv4.LogOutAsync(App.DeviceInfo.DeviceId);
            await App.ClearAppData();
            // Reset Badge
            DependencyService.Get<IBadge>()?.ClearBadge();

            IsLoading = false;
            // Dev mode is turned off on logout, whatever App.SettingData held.
            IsDev = false;
            ClearUserData();
        }

        public async void UpdateBadgeAsync()
        {
            // If the count request fails, both badges keep their previous values.
            var result = await APIv4.GetNotificationContentsCount(false, false, 0);
            if (result.IsSuccess)
            {
                // The same total goes to the in-page badge and the app icon, so the two stay in
                // step.
                var totalBadge = (int)result.ResultData;
                SetNotificationBadge(totalBadge);
                SetAppIconBadge(totalBadge);
            }
        }

        /// <summary>
        /// Static, so it can be called without a page instance. A count of zero or below clears the
        /// icon badge instead of showing a number.
        /// </summary>
        public static void SetAppIconBadge(int badgeCount)
        {
            if (badgeCount > 0)
                DependencyService.Get<IBadge>()?.SetBadge(badgeCount,
                    AppResource.Notification,
                    AppResource.AndroidBadgeNotificationContentFormat);
            else
                DependencyService.Get<IBadge>()?.ClearBadge();
        }

        // Disable back on AndriodDevice
        protected override bool OnBackButtonPressed()
        {
            // With pages above the root, back navigates normally. At the root, back is consumed
            // and the user is asked whether to exit.
            if (DoBack())
            {
                return base.OnBackButtonPressed();
            }
            else
            {
                ConfirmExit();
                return true;
            }
        }

        private async void ConfirmExit()
        {
            if (await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmExit, AppResource.OK, AppResource.Cancel))
            {
                DependencyService.Get<IApplication>()?.closeApplication();
            }
        }

        private bool DoBack()
        {
            // A count above one means at least one page is stacked on this root page.
            return (Navigation != null && Navigation.NavigationStack.Count > 1);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            // Coming back to this page while signed in refreshes the count, for example after
            // notifications were read on another page.
            if (Authenticated)
            {
                UpdateBadgeAsync();
            }
        }
    }
}
