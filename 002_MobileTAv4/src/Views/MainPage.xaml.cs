/*
 * Hosts the app's master-detail shell: a side menu bound to MainPageViewModel and a detail area
 * that gets replaced by a new NavigationPage in the app's bar colours. Menu taps, profile taps and
 * push-notification data all lead into the SetDetailPage overloads. Those overloads first move the
 * IsSelected highlight in the view model's menu lists. They then run CleanupPage on each
 * IMemoryCleaner page in the old detail stack before swapping the detail. The hardware back button
 * pops inside the detail stack when it holds more than one page, and otherwise asks whether to
 * close the app.
 */
using FFImageLoading.Forms;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            InitializeComponent();
            // viewModel must be assigned before GotoHomePage runs, because SetDetailPage reads its
            // menu list to move the selection highlight.
            BindingContext = viewModel = new MainPageViewModel();
            GotoHomePage();
            App.UpdateRequestBadge();
            this.IsPresentedChanged += hideNavBar;

            // The flag is cleared only after the home page and the request badge are set, so it
            // stays true for the whole construction.
            App._onInitial = false;
        }

        /// <summary>
        /// Runs each time the menu opens or closes through IsPresentedChanged; its only action is
        /// asking the platform IHideKeyboard service to hide the soft keyboard.
        /// </summary>
        void hideNavBar(object sender, EventArgs args)
        {
            DependencyService.Get<IHideKeyboard>().hideKeyboard();
        }

        public void UpdateRequestBadge(int requestCount)
        {
            // Nothing happens while the menu list is missing or empty.
            if (viewModel != null && viewModel.DisplayMenuList != null && viewModel.DisplayMenuList.Count > 0)
            {
                // Only the first menu item whose target is ApprovalPage gets the badge; a count of
                // 3 shows "3", while zero or a negative count clears the text and hides the badge.
                var menuRequestApproval = viewModel.DisplayMenuList.Where(x => x.TargetType == typeof(ApprovalPage)).FirstOrDefault();
                if (menuRequestApproval != null)
                {
                    if (requestCount > 0)
                    {
                        menuRequestApproval.BadgeText = requestCount.ToString();
                        menuRequestApproval.ShowBadge = true;
                    }
                    else
                    {
                        menuRequestApproval.BadgeText = string.Empty;
                        menuRequestApproval.ShowBadge = false;
                    }
                }
            }
        }

        public void GotoHomePage()
        {
            // Any other value, including null, falls back to CheckInOutPage.
            if (App.HomepageKeyData == "HOMEPAGE_CALENDAR_KEY")
            {
                SetDetailPage(new CalendarPage2());
            }
            else
            {
                SetDetailPage(new CheckInOutPage());
            }
        }

        public async void SetFCMDataPage(FCMData fcmData)
        {
            // A null payload just returns the user to the home page.
            if (fcmData != null)
            {
                // The payload is appended and the whole cached list saved before dispatch, so it
                // is stored even when the action is neither "notify" nor "proceed"; for such
                // actions nothing else happens.
                App.CacheFCMDataList.Add(fcmData);
                await App.SavePropertierData("APP_PROP_CACHE_FCMDATA_KEY", App.CacheFCMDataList);
                if (fcmData.action == "notify")
                {
                    DisplayAlertFCMPage(fcmData);
                }
                else if (fcmData.action == "proceed")
                {
                    // Any exception thrown while building or pushing the page is swallowed,
                    // leaving the current page in place.
                    try
                    {
                        // Checks the application's current main page rather than this instance,
                        // since the shell may already have been replaced.
                        if (Application.Current.MainPage is MainPage)
                        {
                            var masterdetailPage = ((MainPage)Application.Current.MainPage);
                            var detailPage = masterdetailPage.Detail;
                            // With a NavigationPage detail, the request page is pushed on top so
                            // back returns to the previous page; otherwise the whole detail is
                            // replaced.
                            if (detailPage != null && detailPage is NavigationPage)
                            {
                                NavigationPage navigation = detailPage as NavigationPage;
                                // IsAotAvsec picks the AOT variant of the detail page; both
                                // variants get the same arguments, with requestType passed twice
                                // and false as the third argument.
                                if (App.IsAotAvsec())
                                    await navigation.CurrentPage.Navigation.PushAsync(new AOTHistoryReqDetailPage(fcmData.requestId, fcmData.requestType, false, fcmData.flowId, fcmData.requestType));
                                else
                                    await navigation.CurrentPage.Navigation.PushAsync(new HistoryRequestDetailPage(fcmData.requestId, fcmData.requestType, false, fcmData.flowId, fcmData.requestType));
                            }
                            else
                            {
                                if (App.IsAotAvsec())
                                    SetDetailPage(new AOTHistoryReqDetailPage(fcmData.requestId, fcmData.requestType, false, fcmData.flowId, fcmData.requestType));
                                else
                                    SetDetailPage(new HistoryRequestDetailPage(fcmData.requestId, fcmData.requestType, false, fcmData.flowId, fcmData.requestType));
                            }
                        }
                        else
                        {
                            if (App.IsAotAvsec())
                                SetDetailPage(new AOTHistoryReqDetailPage(fcmData.requestId, fcmData.requestType, false, fcmData.flowId, fcmData.requestType));
                            else
                                SetDetailPage(new HistoryRequestDetailPage(fcmData.requestId, fcmData.requestType, false, fcmData.flowId, fcmData.requestType));
                        }
                    }
                    catch { }
                }
            }
            else
            {
                GotoHomePage();
            }
        }

        async void DisplayAlertFCMPage(FCMData fcmData)
        {
            // DisplayAlert returns true only for the "see detail" button; closing the alert does
            // nothing.
            if (await Application.Current.MainPage.DisplayAlert(LocaleResource.Notification, fcmData.subject, LocaleResource.msgSeeDetail, LocaleResource.msgClose))
            {
                // Nothing is pushed if the main page is no longer a MainPage when the user answers
                // the alert.
                var masterdetailPage = Application.Current.MainPage as MainPage;
                var detailPage = masterdetailPage?.Detail;
                if (detailPage != null && detailPage is NavigationPage)
                {
                    NavigationPage navigation = detailPage as NavigationPage;
                    // Request types route to pages: clocking and clocking_mobile to
                    // CheckInOutPage, beacon and wifi clocking to BLEClockingHistoryPage, and
                    // leave, onsite, overtime and entry to a request detail page; other types push
                    // nothing.
                    if (fcmData.requestType == "clocking" || fcmData.requestType == "clocking_mobile")
                    {
                        await navigation.CurrentPage.Navigation.PushAsync(new CheckInOutPage(fcmData.requestId));
                    }
                    else if (fcmData.requestType == "clocking_beacon" || fcmData.requestType == "clocking_wifi")
                    {
                        await navigation.CurrentPage.Navigation.PushAsync(new BLEClockingHistoryPage(fcmData.requestId));
                    }
                    else if (fcmData.requestType == "leave" || fcmData.requestType == "onsite" || fcmData.requestType == "overtime" || fcmData.requestType == "entry")
                    {
                        if (App.IsAotAvsec())
                            await navigation.CurrentPage.Navigation.PushAsync(new AOTHistoryReqDetailPage(fcmData.requestId, fcmData.requestType, true, "", ""));
                        else
                            await navigation.CurrentPage.Navigation.PushAsync(new HistoryRequestDetailPage(fcmData.requestId, fcmData.requestType, true, "", ""));
                    }
                }
            }
        }

        private void listView_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            var item = e.Item as MenuDataItem;
            if (item == null)
            {
                return;
            }
            // Parent items expand in place through UpdateMenuList and the menu stays open; a
            // LoginPage target asks to log out; separators are ignored.
            if (item.HasChild)
            {
                viewModel.UpdateMenuList(item);
            }
            else
            {
                if (item.TargetType == typeof(LoginPage))
                {
                    LogOut();
                }
                else
                {
                    if(!item.IsSeperator)
                    {
                        SetDetailPage(item);
                        IsPresented = false;
                    }
                }
            }
            // Clearing the selection lets the same row be tapped again.
            listView.SelectedItem = null;
        }

        private void Profile_Tapped(object sender, EventArgs e)
        {
            var page = new ProfilePage();
            SetDetailPage(page);
        }

        /// <summary>
        /// Clears the highlight in both DisplayMenuList and AllMenuList, clearing only the first
        /// selected item in each, before building the page. Any exception is swallowed and the
        /// detail stays unchanged.
        /// </summary>
        void SetDetailPage(MenuDataItem menuDataItem)
        {
            try
            {
                if (menuDataItem != null && viewModel != null && viewModel.DisplayMenuList != null)
                {
                    var oldItem = viewModel.DisplayMenuList.Where(x => x.IsSelected == true).FirstOrDefault();
                    if (oldItem != null) { oldItem.IsSelected = false; }

                    var oldAllItem = viewModel.AllMenuList.Where(x => x.IsSelected == true).FirstOrDefault();
                    if (oldAllItem != null) { oldAllItem.IsSelected = false; }

                    // The page is built by reflection from TargetType, so that type needs a public
                    // parameterless constructor. A failure here leaves no menu item highlighted,
                    // because the old highlights are already cleared.
                    var detailPage = (Page)Activator.CreateInstance(menuDataItem.TargetType);
                    menuDataItem.IsSelected = true;
                    // Cleanup runs on the outgoing detail stack before Detail is reassigned.
                    CleaningStackPage();
                    Detail = new NavigationPage(detailPage) { BarBackgroundColor = App.NavBarBackgroundColor, BarTextColor = App.BarTextColor };
                }
            }
            catch (Exception)
            {
            }
        }

        public void SetIsGestureEnabled(bool value)
        {
            IsGestureEnabled = value;
        }

        /// <summary>
        /// Touches only DisplayMenuList. It highlights the first item whose TargetType equals the
        /// page's exact runtime type, so a page with no menu entry, such as the profile, leaves
        /// nothing highlighted. It then closes the menu.
        /// </summary>
        public void SetDetailPage(Page page)
        {
            if (viewModel != null && viewModel.DisplayMenuList != null)
            {

                var oldItem = viewModel.DisplayMenuList.Where(x => x.IsSelected == true).FirstOrDefault();
                if (oldItem != null) { oldItem.IsSelected = false; }

                var oldMenuItem = viewModel.DisplayMenuList.Where(x => x.TargetType == page.GetType()).FirstOrDefault();
                if (oldMenuItem != null) { oldMenuItem.IsSelected = true; }
            }

            CleaningStackPage();
            Detail = new NavigationPage(page) { BarBackgroundColor = App.NavBarBackgroundColor, BarTextColor = App.BarTextColor };
            IsPresented = false;
        }

        void CleaningStackPage()
        {
            // Only a NavigationPage detail is scanned; pages are asked to clean up but are not
            // popped from the stack.
            if (Detail is NavigationPage)
            {
                NavigationPage navigationPage = Detail as NavigationPage;
                if (navigationPage != null && navigationPage.Navigation.NavigationStack != null)
                {
                    foreach (Page page in navigationPage.Navigation.NavigationStack)
                    {
                        IMemoryCleaner memoryCleaner = page as IMemoryCleaner;
                        if (memoryCleaner != null)
                        {
                            memoryCleaner.CleanupPage();
                        }
                    }
                }
            }
        }

        public void UpdateLangs()
        {
            // Refreshes the profile texts and then the menu texts from the view model for the
            // current language.
            viewModel.UpdateProfileLang();
            viewModel.UpdateMenuLang();
        }

        public void UpdateProfileImg()
        {
            viewModel.UpdateProfileImg();
        }

        async void LogOut()
        {
            // On confirmation the whole application main page becomes a LoginPage in its own
            // NavigationPage, dropping this shell; cancelling keeps everything.
            var acceptedLogout = await DisplayAlert(LocaleResource.Warning, LocaleResource.msgLogoutConfirm, LocaleResource.OK, LocaleResource.Cancel);
            if (acceptedLogout)
            {
                Application.Current.MainPage = new NavigationPage(new LoginPage(true, false)) { BarBackgroundColor = App.NavBarBackgroundColor, BarTextColor = App.BarTextColor };
            }
        }

        protected override bool OnBackButtonPressed()
        {
            // When the detail stack has more than one page, the base handler deals with the press.
            if (DoBack())
            {
                return base.OnBackButtonPressed();
            }
            else
            {
                ConfirmExit();
                // Returning true marks the press as handled, so the app stays open while the exit
                // confirmation is shown.
                return true;
            }
        }

        private async void ConfirmExit()
        {
            var acceptedLogout = await DisplayAlert(LocaleResource.Warning, LocaleResource.ConfirmCloseApps, LocaleResource.OK, LocaleResource.Cancel);
            if (acceptedLogout)
            {
                // Closing relies on a platform IApplication service; if none is registered,
                // nothing happens.
                var app = DependencyService.Get<IApplication>();
                if (app != null)
                {
                    app.closeApplication();
                }
            }
        }

        private bool DoBack()
        {
            // True only when the app's main page is a MainPage whose detail stack has two or more
            // pages, for example a pushed request detail over the home page.
            MainPage mainPage = Application.Current.MainPage as MainPage;
            INavigation navigation = mainPage != null && mainPage.Detail != null ? mainPage.Detail.Navigation : null;
            return navigation != null && navigation.NavigationStack.Count > 1;
        }

        /// <summary>
        /// Set once in the constructor; supplies the menu lists for badges, selection highlights,
        /// language and profile updates.
        /// </summary>
        private MainPageViewModel viewModel;
        
        public interface IKeyboardHelper
        {
            void HideKeyboard();
        }

    }
}
