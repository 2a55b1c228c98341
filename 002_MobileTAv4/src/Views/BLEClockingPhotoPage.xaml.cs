/*
 * Shows a camera clocking page for either a beacon or a Wi-Fi source, and gives the same view
 * model the page's controls, navigation and clocking time. Each time the page appears, it checks
 * camera and storage permission unless a flag says to skip the check once. If permission is
 * missing, it either sends a force-close message or pops the page. While the page is shown on iOS,
 * it moves the bottom panel up with the keyboard and back down when the comment box loses focus,
 * and it stops listening when the page disappears.
 */
using System;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Xamarin.CommunityToolkit.Helpers;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using PermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BLEClockingPhotoPage : ContentPage, IMemoryCleaner
    {
        /// <summary>
        /// Set just before popping after a refused permission prompt; the next OnAppearing clears
        /// it and skips the permission check that one time.
        /// </summary>
        bool onInit = false;
        BLEClockingPhotoPageViewModel _vm;

        public BLEClockingPhotoPage(IBeaconReaderData beacon, DateTime dateTime)
        {
            InitializeComponent();
            // Each RaiseChild moves a child to the top, so this order stacks framLoading highest
            // and keeps the camera above imgLayout.
            absLayout.RaiseChild(imgLayout);
            absLayout.RaiseChild(liveCamera);
            absLayout.RaiseChild(btm_layout);
            absLayout.RaiseChild(btn_layout);
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(framLoading);

            // The view model drives the live camera, the two images and the detail row directly
            // through these references.
            BindingContext = _vm = new BLEClockingPhotoPageViewModel(Navigation, liveCamera, profile_img, clocking_img, btm_layout, detailRow, dateTime, beacon);
        }

        public BLEClockingPhotoPage(WifiData wifi, DateTime dateTime)
        {
            InitializeComponent();
            absLayout.RaiseChild(imgLayout);
            absLayout.RaiseChild(liveCamera);
            absLayout.RaiseChild(btm_layout);
            absLayout.RaiseChild(btn_layout);
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(framLoading);

            // Same stacking as the beacon constructor; only the source argument passed to the view
            // model differs.
            BindingContext = _vm = new BLEClockingPhotoPageViewModel(Navigation, liveCamera, profile_img, clocking_img, btm_layout, detailRow, dateTime, wifi);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (onInit)
            {
                onInit = false;
            }
            else if (_vm != null)
                CheckPermissionOnAppearingAsync();

            if (Device.RuntimePlatform == Device.iOS)
            {
                // Returns the panel to its resting offset and drops focus, so any keyboard shift
                // left from an earlier visit is cleared.
                btm_layout.TranslateTo(0, 0);
                editComment.Unfocus();
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing += BLEClockingPhotoPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StartListening();
            }
        }

        /// <summary>
        /// OnAppearing does not await this, so the page is already showing while the checks run.
        /// </summary>
        async void CheckPermissionOnAppearingAsync()
        {
            var camera = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Camera);
            var storageRead = await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage);
            if (camera != PermissionStatus.Granted || storageRead != PermissionStatus.Granted)
            {
                var response = await Application.Current.MainPage.DisplayAlert(MobileTAv4.Resources.AppResource.CameraAndStoragePermissionRequire, MobileTAv4.Resources.AppResource.PlsAllowCameraAndStoragePermission, MobileTAv4.Resources.AppResource.Yes, MobileTAv4.Resources.AppResource.Cancel);
                // Yes sends a "warning" message with "ForceClose" as the sender; Cancel sets the
                // flag and leaves the page.
                if (response)
                {
                    MessagingCenter.Send<string>("ForceClose", "warning");
                }
                else
                {
                    onInit = true;
                    await Navigation.PopAsync();
                }
            }
        }

        void BLEClockingPhotoPage_KeyboardShowing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == Device.iOS)
            {
                double keyBoardHeight = (e as KeyboardHeightEventArgs).Height;
                // With a 300-point keyboard and a 60-point button row, the panel moves up by 240,
                // so the button row's height is left covered.
                btm_layout.TranslateTo(0, -keyBoardHeight + btn_layout.Bounds.Height);
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();          
            if (_vm != null)
                _vm.OnDisappearing();
            if (Device.RuntimePlatform == Device.iOS)
            {
                // Removing the handler that OnAppearing added keeps repeated visits from stacking
                // handlers on the keyboard service.
                DependencyService.Get<IKeyboardNotifications>().KeyboardShowing -= BLEClockingPhotoPage_KeyboardShowing;
                DependencyService.Get<IKeyboardNotifications>().StopListening();
            }
        }

        void editComment_Unfocused(System.Object sender, Xamarin.Forms.FocusEventArgs e)
        {
            // Slides the panel back to zero offset over 250 ms once the comment box loses focus.
            if (Device.RuntimePlatform == Device.iOS)
                btm_layout.TranslateTo(0, 0, 250);
        }

        public void CleanupPage()
        {
            // Only asks for a garbage collection; nothing is released here.
            GC.Collect();
        }
    }
}
