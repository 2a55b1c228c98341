/*
 * A Xamarin.Forms placeholder page with a loading overlay that can switch to a license-agreement
 * layout. The page is its own binding context, so its notifying properties drive the XAML
 * overlays. Showing the license fetches EULA HTML from the API service. Accept posts acceptance
 * and raises LicenseAccepted only on success, while Cancel raises LicenseCanceled. Non-file links
 * tapped in the page's WebView are opened by the system instead.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using MobileTAv4.API;
using System.Linq;
using MobileTAv4.API.APIData;
using System.Collections.Generic;
using static MobileTAv4.Resources.Language.LocaleResource;
using System.Windows.Input;

namespace MobileTAv4.Views {
    public partial class EmptyPage : ContentPage {
        private bool _IsLoading;
        private bool _ShowLicense;
        private string _LicenseTitle;
        private string _LicenseContent;
        public bool IsLoading { get => _IsLoading; set { _IsLoading = value; OnPropertyChanged("IsLoading"); } }
        public bool ShowLicense { get => _ShowLicense; set { _ShowLicense = value; OnPropertyChanged("ShowLicense"); } }
        public string LicenseTitle { get => _LicenseTitle; set { _LicenseTitle = value; OnPropertyChanged("LicenseTitle"); } }
        public string LicenseContent { get => _LicenseContent; set { _LicenseContent = value; OnPropertyChanged("LicenseContent"); } }

        public event EventHandler LicenseAccepted;
        public event EventHandler LicenseCanceled;
        public ICommand AcceptCommand { get => new Command(() => AcceptAsycn()); }
        public ICommand CancelCommand { get => new Command(() => LicenseCanceled?.Invoke(this, EventArgs.Empty)); }
        public EmptyPage(bool showLoading = true) {
            InitializeComponent();
            // Each RaiseChild moves the element to the top, so loading_layout ends up above
            // loading, which is above the license layout, and the spinner covers the license while
            // requests run.
            absLayout.RaiseChild(accept_liecense_layout);
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            IsLoading = showLoading;
            // The page binds to itself; each property setter calls OnPropertyChanged so the bound
            // views refresh.
            BindingContext = this;
        }
        public void SetLoading(bool flag) {
            IsLoading = flag;
        }
        public void ShowLicenseLayout()
        {
            ShowLicense = true;
            LoadLicenseAgreementAsync();
        }
        async void LoadLicenseAgreementAsync() {
            IsLoading = true;
            ResponseObject response = await MobileTA_API_Service.GetEULAs();
            IsLoading = false;
            if (response.Success) {
                var list = response.Data as List<EULAData>;
                if (list != null && list.Count > 0) {
                    // Only the first EULA entry is shown, with target="_blank" removed. If that
                    // entry's content is empty, LicenseContent becomes an empty string.
                    LicenseContent = (list != null && list.Count > 0 && !string.IsNullOrEmpty(list.First().content)) ? RemoveTargetBlankFromHtml(list.First().content) : string.Empty;
                }
            }
            else {
                await DisplayAlert(Error, response.Message, msgTryAgain);
                // After the user dismisses the error alert, the load starts again and repeats this
                // way until a request succeeds.
                LoadLicenseAgreementAsync();
            }
        }
        async void AcceptAsycn() {
            IsLoading = true;
            ResponseObject response = await MobileTA_API_Service.AcceptUELA();
            IsLoading = false;
            if (response.Success)
                LicenseAccepted?.Invoke(this, EventArgs.Empty);
            else
                await DisplayAlert(Error, response.Message, msgClose);
        }
        void WebView_Navigating(object sender, WebNavigatingEventArgs e) {
            try {
                // URLs starting with "file" load inside the view. Any other URL is opened by the
                // system and its in-view navigation is cancelled.
                if (e.Url.StartsWith("file")) {
                    IsLoading = false;
                }
                else {
                    IsLoading = false;
                    Device.OpenUri(new Uri(e.Url));
                    e.Cancel = true;
                }
            }
            catch (Exception) {
                // If building or opening the Uri throws, the navigation is allowed to continue in
                // the WebView.
                e.Cancel = false;
                IsLoading = false;
            }
        }

        private string RemoveTargetBlankFromHtml(string html)
        {
            // For example, <a href="x" target="_blank"> becomes <a href="x" >.
            if (html.Contains("target=\"_blank\""))
            {
                return html.Replace("target=\"_blank\"", string.Empty);
            }
            return html;
        }
    }
}
