/*
 * Login screen that creates its view-model, binds to it and turns the view-model's events into UI
 * actions: success re-raises LoginSuccess for the page's own subscribers and pops the page,
 * warnings become alerts, and navigation requests push the given page. Through IPageManager it
 * reads and sets the view-model's IsLoading flag.
 */
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage, IPageManager
    {
        LoginPageViewModel _vm { get; set; }
        public event EventHandler LoginSuccess;

        #region CUSTOM
        public LoginPage()
        {
            InitializeComponent();
            // Raising both loading views keeps the overlay above the form controls inside the
            // absolute layout.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);

            //  push event
            _vm = new LoginPageViewModel(null, null);
            // Handlers are attached before BindingContext is set, and the page keeps the
            // view-model for its whole lifetime.
            _vm.LoginSuccess += _vm_LoginSuccess;
            _vm.Navigated += _vm_Navigated;
            _vm.Warning += _vm_Warning;
            BindingContext = _vm;            
        }
        /// <summary>
        /// Opened by the legacy MainPage after a logout (true) and by MainPageViewModel when the
        /// profile is lost (false); the form is the same either way.
        /// </summary>
        public LoginPage(bool isLogout, bool isExpired = false) : this()
        {
        }

        private void _vm_LoginSuccess(object sender, EventArgs e)
        {
            LoginSuccess?.Invoke(this, EventArgs.Empty);
            // Subscribers to the page's event run first, then the page removes itself from the
            // stack; the pop is not awaited.
            Navigation.PopAsync();
        }
        private void _vm_Warning(object sender, string e)
        {
            DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, e, MobileTAv4.Resources.AppResource.Close);
        }
        private void _vm_Navigated(object sender, Page e)
        {
            try
            {
                // PushAsync is not awaited, so the catch covers only exceptions thrown while the
                // push is being started.
                Navigation?.PushAsync(e);
            }
            catch (Exception)
            {

            }
        }
        #endregion

        public bool IsPageLoading()
        {
            // Reports not loading when no view-model exists.
            return _vm != null && _vm.IsLoading;
        }

        public void SetPageLoading(bool flag)
        {
            // With no view-model the request is ignored.
            if (_vm != null)
                _vm.IsLoading = flag;
        }
    }
}
