/*
 * Shows app settings: language and start-page pickers, announcement and notification switches, the
 * version label, and a hidden test-mode toggle reached by rapid taps. The constructor sets the
 * page as its own binding context, fills both pickers through BindData and copies the switch
 * states from App. Picker changes go through the SelectedIndexChanged handlers into async methods
 * that save the choice with App.SavePropertierData. A language change first updates the server
 * profile and, on success, replaces the main page. IsLoading brackets most async saves.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingPage : ContentPage, IMemoryCleaner
    {
        #region Varriable
        /// <summary>
        /// Private auto-property used only as the backing store for VersionInfo.
        /// </summary>
        private string _versionInfo { get; set; }
        public string VersionInfo
        {
            get
            {
                return _versionInfo;
            }
            set
            {
                _versionInfo = value;
                OnPropertyChanged(nameof(VersionInfo));
            }
        }
        private List<LangItem> _langs = new List<LangItem>();
        public List<LangItem> Langs
        {
            get
            {
                return _langs;
            }
            set
            {
                _langs = value;
                OnPropertyChanged(nameof(Langs));
            }
        }
        private List<HomepageItem> _Homepage = new List<HomepageItem>();
        public List<HomepageItem> Homepage
        {
            get
            {
                return _Homepage;
            }
            set
            {
                _Homepage = value;
                OnPropertyChanged(nameof(Homepage));
            }
        }
        private bool _isLoading { get; set; }
        /// <summary>
        /// Setting this also sets the page's IsBusy, so both stay equal.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                this.IsBusy = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        /// <summary>
        /// Time of the previous tap on the debug target; null until the first tap.
        /// </summary>
        private DateTime? _DebugTapTimeStamp {get;set;}
        private int _DebugTapCount {get;set;}
        /// <summary>
        /// Every seventh tap in a run, each within _debugTapInterval of the one before it, toggles
        /// test mode.
        /// </summary>
        private int _RequireDebugTapCount = 7;
        private TimeSpan _debugTapInterval = TimeSpan.FromMilliseconds(1000);

        #endregion
        public SettingPage()
        {
            InitializeComponent();

            // Moves both loading views to the top of absLayout's children so they draw above the
            // rest of the layout.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            VersionInfo = $"Version {App.Version} Build {App.Build}";
            // The page binds to itself, so XAML bindings resolve to VersionInfo, Langs, Homepage
            // and IsLoading here.
            BindingContext = this;
            BindData();
            announcementSwitch.IsToggled = App.showAnnouncement;
            notiSwitch.IsToggled = App.showNotification;
        }
        #region Event Listener

        private async void HomepageOnSelectedChange(HomepageItem SelectedHomepage)
        {
            if(SelectedHomepage != null)
            {
                // Saves only when the key differs, so selecting the stored value, as BindData
                // does, writes nothing.
                if(App.HomepageKeyData != SelectedHomepage.Key)
                {
                    App.HomepageKeyData = SelectedHomepage.Key;
                    await App.SavePropertierData("APP_PROP_HOMEPAGE_KEY", SelectedHomepage.Key);
                }
            } 
        }


        private async void LangsOnSelectedChange(LangItem SelectedLang)
        {
            if (SelectedLang != null)
            {
                // A difference in either the language code or the locale triggers the update.
                if (App.ProfileData.language != SelectedLang.LangCode || App.Locale != SelectedLang.Locale)
                {
                    IsLoading = true;
                    // The server profile is updated first; local profile, saved data and app
                    // language change only if the response reports Success.
                    var response = await MobileTA_API_Service.UpdateProfile(string.Empty, SelectedLang.LangCode);
                    if (response.Success)
                    {
                        IsLoading = false;
                        App.ProfileData.language = SelectedLang.LangCode;
                        await App.SavePropertierData("APP_PROP_PROFILE_DATA", App.ProfileData);
                        await App.SetLang(App.ProfileData.language, SelectedLang.Locale);
                        // The alert shows only if this page is still the current page, since the
                        // user may leave during the awaits.
                        if(App.CurrentPageIs(typeof(SettingPage)))
                        {
                            await this.DisplayAlert(LocaleResource.Success, LocaleResource.msgLangChange, LocaleResource.OK);
                        }
                        // Replacing the main page rebuilds the UI under the newly set language.
                        App.SetMainPage(new MainPage());
                    }
                    else
                    {
                        IsLoading = false;
                        if(App.CurrentPageIs(typeof(SettingPage)))
                        {
                            await this.DisplayAlert(LocaleResource.Error, response.Message, LocaleResource.OK);
                        }
                    }
                }
            }
        }
        #endregion

        #region Method
        private void BindData()
        {
            List<LangItem> langs = Utility.GetAppLanguages();
            var Homepage = new List<HomepageItem>();
            pkLang.ItemsSource = langs;
            // Locale match ignores case; with no match FirstOrDefault gives null and no language
            // is selected.
            pkLang.SelectedItem = langs.Where(x => x.Locale.ToLower() == App.Locale.ToLower()).FirstOrDefault();
            Homepage.Add(new HomepageItem(){
                Key = "HOMEPAGE_CALENDAR_KEY",
                HomePageText = "Calendar",
            });
            // The GPS clocking option is offered only when the profile allows GPS clock-in; if the
            // stored key is the clocking key and it is disabled, the lookup below finds nothing
            // and no start page is selected.
            if(!App.ProfileData.disableGPSClockIn) 
            {
                Homepage.Add(new HomepageItem(){
                    Key = "HOMEPAGE_CLOCKING_KEY",
                    HomePageText = "GPS Clocking",
                });
            }
            pkHomePage.ItemsSource = Homepage;
            pkHomePage.SelectedItem = Homepage.Where(x => x.Key == App.HomepageKeyData).FirstOrDefault();
        }

        /// <summary>
        /// Key is the value stored as the start-page setting; HomePageText is the label the picker
        /// shows.
        /// </summary>
        public class HomepageItem
        {
            public string Key {get;set;}
            public string HomePageText {get;set;}
        }

        private void pkHomePage_SelectedIndexChanged(object sender, EventArgs e)
        {
            HomepageOnSelectedChange((HomepageItem) pkHomePage.SelectedItem);
        }

        private void pkLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The called method is async void, so this handler returns before the profile update
            // finishes.
            LangsOnSelectedChange((LangItem)pkLang.SelectedItem);
        }

        private async void announcementSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            IsLoading = true;
            // The preference is saved before App.showAnnouncement is updated.
            await App.SavePropertierData("APP_PROP_SHOW_ANNOUNCEMENT_KEY", e.Value);
            IsLoading = false;
            App.showAnnouncement = e.Value;
        }

        private async void notiSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            IsLoading = true;
            await App.SavePropertierData("APP_PROP_SHOW_NOTIFICATION_KEY", e.Value);
            App.showNotification = e.Value;
            if(App.showNotification)
            {
                // UpdateNotifyToken is not awaited, so IsLoading clears as soon as the call
                // returns; disabling awaits DeleteNotifyToken before clearing it.
                App.UpdateNotifyToken();
                IsLoading = false;
            }
            else
            {
                await App.DeleteNotifyToken();
                IsLoading = false;
            }
        }

        private void DebugLocation_Tapped(System.Object sender, System.EventArgs e)
        {
            var currentTime = DateTime.Now;
            if(_DebugTapTimeStamp == null)
            {
                _DebugTapCount = 1;
                _DebugTapTimeStamp = currentTime;
            }
            else
            {
                // The gap is measured from the previous tap, not the first. With taps at 0, 600
                // and 1500 ms, the gaps are 600 and 900 ms, so the count reaches 3. A gap over
                // 1000 ms restarts the count at 1.
                var diff = TimeSpan.FromTicks(currentTime.Ticks - _DebugTapTimeStamp.Value.Ticks);
                _DebugTapTimeStamp = currentTime;
                if(diff <= _debugTapInterval)
                {
                    _DebugTapCount++;
                    // Modulo means taps 7, 14, 21 and so on of one unbroken run each toggle again.
                    if(_DebugTapCount % _RequireDebugTapCount == 0)
                    {
                        ChangeTestMode();
                    }
                }
                else
                {
                    _DebugTapCount = 1;
                }
            }
        }

        private async void ChangeTestMode() {
            IsLoading = true;
            // The new value is flipped and saved before the alert, so it persists even if the page
            // is no longer current.
            App.testModeOn = !App.testModeOn;
            await App.SavePropertierData("APP_PROP_TEST_MODE_KEY", App.testModeOn);
            var statusString = App.testModeOn ? "enabled" : "disabled";
            var msgString = App.testModeOn ? "- Exception menu has been appears." : "- Exception menu has been disappears.";
            if (App.CurrentPageIs(typeof(SettingPage)))
            {
                await this.DisplayAlert($"Test Mode {statusString}", msgString, "OK");
            }
            IsLoading = false;
            // A new main page is built so it reflects the changed test mode.
            App.SetMainPage(new MainPage());
        }
        #endregion
        #region Override Method
        protected override void OnAppearing()
        {
            base.OnAppearing();

        }

        /// <summary>
        /// Only forces a garbage collection; the page releases no resources of its own.
        /// </summary>
        public void CleanupPage()
        {
            GC.Collect();
        }
        #endregion
    }
}
