/*
 * Builds and shows the side menu and the profile header for the main page. InitialMenu assembles a
 * flat list of menu items from App.ProfileData, App.TeamProfile and App.IsAotWellario(). Each item
 * gets a sequential Index, and child items carry their parent's Index as ParentIndex. Setting
 * AllMenuList filters the visible DisplayMenuList down to Level 1 entries. UpdateMenuList then
 * adds or removes a parent's children when it is tapped. The Update methods re-read profile data
 * after a language or picture change.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using Xamarin.Forms;
using Plugin.DeviceInfo;
using Plugin.FirebasePushNotification;

using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;


namespace MobileTAv4.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        private List<MenuDataItem> _allmenuList = new List<MenuDataItem>();

        /// <summary>
        /// Every assignment rebuilds DisplayMenuList from scratch, so replacing the full list also
        /// collapses all open groups.
        /// </summary>
        public List<MenuDataItem> AllMenuList
        {
            get { return _allmenuList; }
            set
            {
                SetProperty(ref _allmenuList, value);
                DisplayMenuList = (from x in _allmenuList where x.Level == 1 select x).ToList();
                OnPropertyChanged(nameof(AllMenuList));
            }
        }

        private List<MenuDataItem> _displayMenuList = new List<MenuDataItem>();
        public List<MenuDataItem> DisplayMenuList
        {
            get { return _displayMenuList; }
            set
            {
                SetProperty(ref _displayMenuList, value);
                OnPropertyChanged("DisplayMenuList");
            }
        }

        ImageSource _proImgSource;
        public ImageSource ProImgSource
        { get { return _proImgSource; } set { _proImgSource = value; OnPropertyChanged("ProImgSource"); } }

        string _fullname = "";
        public string FullName
        { get { return _fullname; } set { _fullname = value; OnPropertyChanged("FullName"); } }

        string _jobPos = "";
        public string JobPos
        { get { return _jobPos; } set { _jobPos = value; OnPropertyChanged("JobPos"); } }

        /// <summary>
        /// A NullReferenceException here, from a missing profile or team data, sends the app back
        /// to the login page unless App.OnNeedAuthen is set.
        /// </summary>
        public MainPageViewModel()
        {
            try
            {
                FullName = App.ProfileData.fullName;

                JobPos = App.ProfileData.position;

                ProImgSource = Utility.ImageBase64toImageSource(App.ProfileData.picture, "profile_generic.png");

                InitialMenu();
            }
            catch (NullReferenceException)
            {
                if (!App.OnNeedAuthen)
                {
                    // The login page is wrapped in a new NavigationPage that uses the app's bar
                    // colours, and it replaces the whole MainPage.
                    Application.Current.MainPage = new NavigationPage(new LoginPage(false))
                    {
                        BarBackgroundColor = App.NavBarBackgroundColor,
                        BarTextColor = App.BarTextColor
                    };
                }
            }
        }

        /// <summary>
        /// Order matters: Index must rise by one for each item added, because UpdateMenuList sorts
        /// by Index to put children back under their parent.
        /// </summary>
        private void InitialMenu()
        {
            var menuList = new List<MenuDataItem>();
            // subIndex is incremented after every Add, so each item's Index equals its position in
            // menuList; skipped optional items shift the later indices but keep them unique.
            int subIndex = 0, parentIndex = 0;
            bool _IsAotWellario = App.IsAotWellario();

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuGeneral, IsSelected = false, IsSeperator = true});
            subIndex++;

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuCalendar, IconSource = "fa-calendar", IsSelected = false, TargetType = typeof(CalendarPage2) });
            subIndex++;

            // The clocking entries appear only for the methods the profile enables, so the indices
            // of later items vary from user to user.
            if (!App.ProfileData.disableGPSClockIn)
            {
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuGPSClocking, IconSource = "fa-map-marker", IsSelected = false, TargetType = typeof(CheckInOutPage) });
                subIndex++;
            }

            if (App.ProfileData.useiBeacon)
            {
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuBLEClocking, IconSource = "fa-bluetooth", IsSelected = false, TargetType = typeof(BLEClockingPage) });
                subIndex++;
            }

            if (App.ProfileData.useWifi)
            {
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuWifiClocking, IconSource = "fa-wifi", IsSelected = false, TargetType = typeof(WifiClockinfPage) });
                subIndex++;
            }

            if (App.ProfileData.qrCodeClockIn)
            {
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuMyQRCode, IconSource = "fa-qrcode", IsSelected = false, TargetType = typeof(MyQRCodePage) });
                subIndex++;
            }


            // The two branches build the request-form group differently. When _IsAotWellario is
            // false, Leave, Onsite and Time Entry are always present and Overtime depends on
            // overtimeInterval. When it is true, each child has its own disable flag and the leave
            // and history pages come from the AOT page classes.
            if (!_IsAotWellario)
            {
                // The parent's Index is captured before it is added, so each child's ParentIndex
                // equals the Index of that header. Example: with four items before it, the header
                // is 4 and its children are 5 to 8.
                parentIndex = subIndex;
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuRequestForms, IconSource = "fa-envelope-o", IsSelected = false, HasChild = true });
                subIndex++;

                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuTakeLeave, IconSource = "fa-university", IsSelected = false, TargetType = typeof(TakeLeavePage), ParentIndex = parentIndex, Level = 2 });
                subIndex++;

                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuOnsite, IconSource = "fa-briefcase", IsSelected = false, TargetType = typeof(OnsitePage), ParentIndex = parentIndex, Level = 2 });
                subIndex++;

                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuTimeEntry, IconSource = "fa-id-card-o", IsSelected = false, TargetType = typeof(TimeEntryPage), ParentIndex = parentIndex, Level = 2 });
                subIndex++;

                if (App.ProfileData.overtimeInterval > 0)
                {
                    menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuOvertime, IconSource = "fa-clock-o", IsSelected = false, TargetType = typeof(OvertimePage), ParentIndex = parentIndex, Level = 2 });
                    subIndex++;

                }

            }
            else
            {
                var parentIndex_1 = subIndex;
                // The title gets a trailing period only in this branch.
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuRequestForms + ".", IconSource = "fa-envelope-o", IsSelected = false, HasChild = true });
                subIndex++;


                if (!App.ProfileData.isDisableLeaveMobileTA)
                {
                    menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuTakeLeaveAOT, IconSource = "fa-university", IsSelected = false, TargetType = typeof(AOTTakeLeavePage), ParentIndex = parentIndex_1, Level = 2 });
                    subIndex++;
                }

                if (!App.ProfileData.isDisableOnsiteMobileTA)
                {
                    menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuOnsite, IconSource = "fa-briefcase", IsSelected = false, TargetType = typeof(OnsitePage), ParentIndex = parentIndex_1, Level = 2 });
                    subIndex++;
                }

                if (!App.ProfileData.isDisableForgetCardMobileTA)
                {
                    menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuTimeEntry, IconSource = "fa-id-card-o", IsSelected = false, TargetType = typeof(TimeEntryPage), ParentIndex = parentIndex_1, Level = 2 });
                    subIndex++;
                }

                if (!App.ProfileData.isDisableOTMobileTA)
                {

                    menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuOvertime, IconSource = "fa-clock-o", IsSelected = false, TargetType = typeof(OvertimePage), ParentIndex = parentIndex_1, Level = 2 });
                    subIndex++;

                }
            }



            // The team section, with its header, approval page and members page, is built only
            // when the user has at least one team member.
            if (App.TeamProfile.memberCount > 0)
            {

                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuMyTeam, IsSelected = false, IsSeperator = true });
                subIndex++;

                if (!_IsAotWellario)
                {
                    menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuApproval, IconSource = "fa-comment", IsSelected = false, TargetType = typeof(ApprovalPage) });
                    subIndex++;
                }
                else
                {
                    menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuApprovalAOT, IconSource = "fa-comment", IsSelected = false, TargetType = typeof(AOTApprovalPage) });
                    subIndex++;
                }





                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuMembers, IconSource = "fa-users", IsSelected = false, TargetType = typeof(MemberPage) });
                subIndex++;
            }

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuHistory, IsSelected = false, IsSeperator = true });
            subIndex++;

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuClockings, IconSource = "fa-map-marker", IsSelected = false, TargetType = typeof(HistoryCheckInOutPage) });
            subIndex++;

            if (!_IsAotWellario)
            {
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuRequests, IconSource = "fa-envelope-o", IsSelected = false, TargetType = typeof(HistoryRequestPage) });
                subIndex++;
            }
            else
            {
                menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuRequestsAOT, IconSource = "fa-envelope-o", IsSelected = false, TargetType = typeof(AOTHistoryReqPage) });
                subIndex++;
            }

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuEtc, IsSelected = false, IsSeperator = true });
            subIndex++;

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuAnnouncement, IconSource = "fa-volume-up", IsSelected = false, TargetType = typeof(AnnouncementPage) });
            subIndex++;

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuNotification, IconSource = "fa-bell", IsSelected = false, TargetType = typeof(NotificationPage) });
            subIndex++;

            // The exception viewer entry is added only when App.testModeOn is set.
            if (App.testModeOn)
            {
                menuList.Add(new MenuDataItem { Index = subIndex, Title = "Exception", IconSource = "fa-bug", IsSelected = false, TargetType = typeof(ExceptionPage) });
                subIndex++;
            }

            // parentIndex is reused for the settings group and now points at this header rather
            // than at the request-form header.
            parentIndex = subIndex;
            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.menuSetting, IconSource = "fa-cogs", IsSelected = false, HasChild = true });
            subIndex++;

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.Options, IconSource = "fa-cog", IsSelected = false, TargetType = typeof(SettingPage), ParentIndex = parentIndex, Level = 2 });
            subIndex++;

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.changePassword, IconSource = "fa-key", IsSelected = false, TargetType = typeof(ChangePasswordPage), ParentIndex = parentIndex, Level = 2 });
            subIndex++;

            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.CheckWifi, IconSource = "fa-wifi", IsSelected = false, TargetType = typeof(CheckCurrentWifiPage), ParentIndex = parentIndex, Level = 2 });
            subIndex++;

            // Logout is a normal top-level item whose target is LoginPage.
            menuList.Add(new MenuDataItem { Index = subIndex, Title = LocaleResource.btnLogout, IconSource = "fa-sign-out", IsSelected = false, TargetType = typeof(LoginPage) });
            subIndex++;

            // Assigning through the property triggers the Level 1 filter for the initial visible
            // menu.
            AllMenuList = menuList;
        }

        /// <summary>
        /// Expanding or collapsing works only on direct children, matched by ParentIndex equal to
        /// the tapped item's Index, and the list is re-sorted by Index afterwards.
        /// </summary>
        public void UpdateMenuList(MenuDataItem tappedItem)
        {
            if (tappedItem.IsExpand)
            {
                tappedItem.IsExpand = false;

                var tmpMenuList = DisplayMenuList;
                // Collapse builds a new list without the tapped item's children.
                tmpMenuList = (from x in tmpMenuList where x.ParentIndex != tappedItem.Index select x).OrderBy(x => x.Index).ToList();

                DisplayMenuList = tmpMenuList;
            }
            else
            {
                tappedItem.IsExpand = true;

                var tmpMenuList = DisplayMenuList;
                // Expand adds the children into the current DisplayMenuList instance, then sorts
                // into a new list, so they land right after their parent. Tapping an already
                // expanded parent never adds duplicates, because IsExpand routes it to the
                // collapse branch.
                tmpMenuList.AddRange((from x in AllMenuList where x.ParentIndex == tappedItem.Index select x).ToList());
                tmpMenuList = (from x in tmpMenuList orderby x.Index select x).ToList();

                DisplayMenuList = tmpMenuList;
            }
        }

        public void UpdateProfileLang()
        {
            FullName = App.ProfileData.fullName;
            JobPos = App.ProfileData.position;
        }

        /// <summary>
        /// Rebuilding reads the LocaleResource titles again in the current language. It also
        /// creates new item objects, so every group comes back collapsed.
        /// </summary>
        public void UpdateMenuLang()
        {
            InitialMenu();
        }

        /// <summary>
        /// Falls back to the bundled generic profile image when the picture cannot be used.
        /// </summary>
        public void UpdateProfileImg()
        {
            ProImgSource = Utility.ImageBase64toImageSource(App.ProfileData.picture, "profile_generic.png");
        }
    }
}
