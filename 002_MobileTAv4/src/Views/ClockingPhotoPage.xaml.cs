using System;
using FFImageLoading.Forms;
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Plugin.Permissions.Abstractions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    /// <summary>
    /// Represents a clocking page that allows the user to take a photo and capture the current location.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClockingPhotoPage : ContentPage, IMemoryCleaner
    {
        ClockingPhotoPageViewModel _vm;

        private bool onInit = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClockingPhotoPage"/> class.
        /// </summary>
        /// <param name="mode">The clocking mode.</param>
        /// <param name="dateTime">The date and time of the clocking.</param>
        /// <param name="gpsLat">The GPS latitude.</param>
        /// <param name="gpsLong">The GPS longitude.</param>
        /// <param name="address">The address.</param>
        /// <param name="offset">The time offset.</param>
        /// <param name="dstOffset">The daylight saving time offset.</param>
        /// <param name="favAreaCode">The favorite area code.</param>
        public ClockingPhotoPage(string mode, DateTime dateTime, double gpsLat, double gpsLong, string address, double? offset, double? dstOffset, string favAreaCode)
        {
            InitializeComponent();

            // Raise the position of certain layouts to the front
            absLayout.RaiseChild(imgLayout);
            absLayout.RaiseChild(liveCamera);
            absLayout.RaiseChild(btm_layout);
            absLayout.RaiseChild(btn_layout);
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(framLoading);

            // These heights are read before layout has run, so they may still be zero at this
            // point.
            double detailRowHeight = detailRow.Bounds.Height;
            double toolbarRowHeight = toolbarRow.Bounds.Height;
            double expandRowHeight = expandRow.Bounds.Height;

            BindingContext = _vm = new ClockingPhotoPageViewModel(Navigation, liveCamera, profile_img, clocking_img, btm_layout, detailRow, mode, dateTime, gpsLat, gpsLong, address, offset, dstOffset, favAreaCode);
        }

        /// <summary>
        /// Called when the page appears on the screen.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            // When onInit is true, permission checking is skipped for this one appearance and the
            // flag is cleared, so the next appearance does check.
            if (onInit == true)
            {
                onInit = false;
            }
            else
            {
                if (_vm != null)
                    CheckPermissionOnAppearingAsync();
            }

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Duration 0 snaps the panel back at once in case the page reappears while it was
                // still raised above the keyboard.
                btm_layout.TranslateTo(0, 0, 0);
                editComment.Unfocus();
                // Subscribed on every appearance and removed in OnDisappearing, so each
                // appear/disappear pair must stay matched or the handler fires more than once.
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing += ClockingPhotoPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StartListening();
            }
        }

        /// <summary>
        /// Async void, so a permission-check failure is not observed by OnAppearing; the view model
        /// is re-checked after the await because OnDisappearing may run while the permission prompt
        /// is open.
        /// </summary>
        private async void CheckPermissionOnAppearingAsync()
        {
            if (_vm != null)
            {
                if (_vm.IsRequirePic || _vm.IsCamaraOpen)
                {
                    // Camera and storage are checked together, so the view model gets true only
                    // when both are granted.
                    bool hasPermissions = await Utility.AllPermissionGrantedAsync(Permission.Camera, Permission.Storage);
                    _vm?.OnAppearing(hasPermissions);
                }
                else
                    _vm?.OnAppearing(false);
            }
        }

        private void ClockingPhotoPage_KeyboardShowing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                double height = (e as KeyboardHeightEventArgs).Height;
                // Negative Y lifts the panel; adding the button row height back stops it rising
                // that far, so a 300-point keyboard with a 50-point button row moves it up 250
                // points.
                btm_layout.TranslateTo(0, -height + btn_layout.Bounds.Height, 0);
            }
        }

        /// <summary>
        /// Called when the page disappears from the screen.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (_vm != null)
                _vm.OnDisappearing();

            if (Device.RuntimePlatform == Device.iOS)
            {
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing -= ClockingPhotoPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StopListening();
            }
        }

        private void editComment_Unfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                btm_layout.TranslateTo(0, 0, 250);
            }
        }

        #region IMemoryCleaner

        /// <summary>
        /// Cleans up the memory used by the page.
        /// </summary>
        public void CleanupPage()
        {
            GC.Collect();
        }

        #endregion

        #region XAML Function Binding

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            DisplayAlert("", "Tapped", "OK");
        }

        #endregion XAML Function Binding
    }
}
