/*
 * Shows a settings page where the user picks the app language and a Thai/English display language,
 * turns push notifications on or off, and sees the notification token, app version and default
 * company. The constructor fills the labels from stored preferences and calls RestPage only when
 * Utils.pageChangeLanguage is set. Both language handlers set that flag and then call
 * Utils.ChangeLanguage with a callback that closes the modal, so a SettingsPage built afterwards
 * refills its pickers. The pkLang handler is detached while its index is set in code, so the
 * initial selection does not start a language change.
 */
using System;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Resources;
using MobileTAv4.Models;
using System.IO;
using Newtonsoft.Json;
using Plugin.FirebasePushNotification;
using MobileTAv4.Services;
using Xamarin.Essentials;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SettingsPage : ContentPage, Services.IPageManager
    {
        public SettingsPage()
        {
            InitializeComponent();
            BindingContext = this;
            Title = Translate.Settings;

            // The app-language picker is only worth showing when there are at least two languages
            // to choose from.
            pkAppLang.IsVisible = App.lstLanguages.Count > 1;
            if (Models.Utils.pageChangeLanguage) RestPage();

            bool isERPrequired = false;
            // Every registered function is invoked in order, and the variable keeps the last
            // result; with an empty list it stays false.
            foreach (Func<bool> f in App.lstFuncERP) isERPrequired = f();

            pushNoti.IsVisible = Services.UserDialogs.GetPreference(Services.Constants.UserNotification, false);

            notification_token.Text = Translate.CopyFCMToken;
            if(Services.UserDialogs.GetPreference(Services.Constants.UserNotification, false))
            {
                // The token is looked up in order: the "token" preference, then the FcmToken JSON
                // stored under "notification", then an empty label.
                if (!string.IsNullOrEmpty(Preferences.Get("token", "")))
                {
                    device_id.Text = "FCM Token:\n" + Preferences.Get("token", "");
                }
                else
                {
                    string appData = Services.UserDialogs.GetStringValue("notification");
                    if (!string.IsNullOrEmpty(appData))
                    {
                        var c = JsonConvert.DeserializeObject<Models.FcmToken>(appData);
                        device_id.Text = $"FCM Token:\n{c.Token}";
                    }
                    else
                    {
                        device_id.Text = "";
                    }
                }
            }
            else
            {
                device_id.Text = "";
            }
            version_info.Text = $"Version : {AppInfo.VersionString} ({AppInfo.BuildString})";
            // Company info appears only when the company info file exists; if no default company
            // code is found, a warning text is shown instead.
            if (File.Exists(Constants.pathGTCompanyInfo))
            {
                var oCompanyCode = Models.Utils.GetDefaultCompanyCode();
                if(oCompanyCode!=null)
                    company_info.Text = $"{oCompanyCode.Code} : {oCompanyCode.Name}";
                else
                    company_info.Text = Translate.Warning_notFoundCompanyCode;
            }
            else
                company_info.Text = "";
        }
        void RestPage()
        {
            // Clearing the flag first means the reset runs once per language change, not on every
            // later construction.
            Models.Utils.pageChangeLanguage = false;

            pkAppLang.Items.Clear();
            foreach (var item in App.lstLanguages)
            {
                pkAppLang.Items.Add(item.Name);
            }

            Utils.SelectItemPicker(pkAppLang, App.selectedLanguage.DisplayCode);

            pkLang.Items.Clear();
            pkLang.Items.Add(Translate.TH_NameLang);
            pkLang.Items.Add(Translate.EN_NameLang);
            pkLang.SelectedIndexChanged -= pkLang_SelectedIndexChanged;
            // A stored "th" selects index 0 and "en" selects index 1; any other or missing value
            // falls back to Thai at index 0.
            if (Services.UserDialogs.GetStringValue("lang") == "th")
                pkLang.SelectedIndex = 0;
            else if (Services.UserDialogs.GetStringValue("lang") == "en")
                pkLang.SelectedIndex = 1;
            else
                pkLang.SelectedIndex = 0;
            // The handler is reattached only after SelectedIndex is set, so that assignment does
            // not trigger a language change.
            pkLang.SelectedIndexChanged += pkLang_SelectedIndexChanged;
        }

        private void pkAppLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pkAppLang?.SelectedIndex < 0) return;

            // The language is matched by its display name, which is the text RestPage put into the
            // picker items.
            var lang = App.lstLanguages.FirstOrDefault(w => w.Name == pkAppLang.Items[pkAppLang.SelectedIndex]);
            // Picking the language already in use does nothing, so no reload happens.
            if (App.selectedLanguage.DisplayCode != lang.DisplayCode)
            {
                Models.Utils.pageChangeLanguage = true;
                Models.Utils.ChangeLanguage(lang, () => Navigation.PopModalAsync());
            }
        }
        private void pkLang_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (pkLang?.SelectedIndex < 0) return;

            Models.Language lang = null;
            string culture = null;
            if (pkLang.SelectedIndex == 0)
            {
                // Index 0 and 1 follow the item order added in RestPage: Thai as language 1 with
                // th-TH, English as language 2 with en-US.
                lang = new Models.Language(1, "ภาษาไทย");
                culture = "th-TH";
            }
            else if (pkLang.SelectedIndex == 1)
            {
                lang = new Models.Language(2, "English");
                culture = "en-US";
            }

            // SetLocale runs on the thread pool and Wait blocks until it completes, so the culture
            // is set before ChangeLanguage runs.
            Task.Run(async () => await DependencyService.Get<ILocalize>().SetLocale(culture)).Wait();

            App.currentPlantCode = null;
            App.currentCompanyCode = null;
            App.currentMethod = null;

            Models.Utils.pageChangeLanguage = true;
            Models.Utils.ChangeLanguage(lang, () => Navigation.PopModalAsync());
        }

        private async void DebugLocation_Tapped(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new DebugLocation());
        }

        private async void PushNoti_Toggled(object sender, ToggledEventArgs e)
        {
            if (e.Value)
            {
                // Turning the switch on asks for confirmation before requesting push permission.
                var data = await UserDialogs.ConfirmAsync(Resource.Notify_YesNoConfirmCrossPlatform, Resource.ConfirmMessageInfo, Translate.Confirm, Translate.Cancel);
                if (data)
                {
                    await Services.ServiceManager.Current.CheckPushNotificationPermission();
                    await Task.Delay(500);
                }
            }
            else
            {
                // Turning the switch off asks for confirmation before removing push permission.
                var data = await UserDialogs.ConfirmAsync(Resource.Notify_YesNoConfirmCrossPlatform2, Resource.ConfirmMessageInfo, Translate.Confirm, Translate.Cancel);
                if (data)
                {
                    await Services.ServiceManager.Current.DeletePushNotificationPermission();
                    await Task.Delay(500);
                    // After removal the labels go back to the state the constructor shows when
                    // notifications are off: the copy prompt and an empty token.
                    notification_token.Text = Translate.CopyFCMToken;
                    device_id.Text = "";
                }
            }
        }
    }
}
