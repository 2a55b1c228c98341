/*
 * A Xamarin.Forms page that shows a live camera view. It passes its controls and the clocking
 * parameters to a view model, which becomes the binding context. Appearing and disappearing are
 * forwarded to that view model. On iOS the page lifts the bottom layout above the keyboard and
 * drops it back when the comment editor loses focus. The page-manager methods read and set the
 * view model's loading flag.
 */
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class GPSClockingPhotoPage : ContentPage, Services.IPageManager
    {
        GPSClockingPhotoPageViewModel _vm;
        public GPSClockingPhotoPage(string mode, DateTime dateTime, double gpsLat, double gpsLong, string address, string tzId, int tzOffset, int? presetId, CloudTAAPIv4.Models.GPSClockingPageData gpsSetting)
        {
            InitializeComponent();
            // RaiseChild moves a child to the top of the z-order, so each later call draws above
            // the earlier ones and framLoading ends up topmost.
            absLayout.RaiseChild(imgLayout);
            absLayout.RaiseChild(liveCamera);
            absLayout.RaiseChild(btm_layout);
            absLayout.RaiseChild(btn_layout);
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(framLoading);
            // The view model gets Navigation and the controls themselves, so it can act on them
            // directly.
            BindingContext = _vm = new GPSClockingPhotoPageViewModel(Navigation, liveCamera, profile_img, clocking_img, btm_layout, detailRow, mode, dateTime, gpsLat, gpsLong, address, tzId, tzOffset, presetId, gpsSetting);
        }

        #region Keyboard
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (_vm != null)
            {
                _vm.OnAppearing();
            }
            if (Device.RuntimePlatform == (Device.iOS))
            {
                // A zero-length translation snaps the bottom layout back to its rest position, so
                // no offset carries over from an earlier visit.
                btm_layout.TranslateTo(0, 0, 0);
                editComment.Unfocus();
                // Pairs with the removal in OnDisappearing; without it, each appearance would add
                // another handler.
                DependencyService.Get<Services.IKeyboardNotifications>().KeyboardShowing += ClockingPhotoPage_KeyboardShowing;
                DependencyService.Get<Services.IKeyboardNotifications>().StartListening();
            }
        }

        void ClockingPhotoPage_KeyboardShowing(object sender, EventArgs e)
        {
            if (Device.RuntimePlatform == (Device.iOS))
            {
                var height = (e as Services.KeyboardHeightEventArgs).Height;
                // For example, a 300-unit keyboard and a 50-unit button row move the layout up 250
                // at once, since the duration is 0.
                btm_layout.TranslateTo(0, -height + btn_layout.Bounds.Height, 0);
            }
        }
        #endregion

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (_vm != null)
            {
                _vm.OnDisappearing();
            }
            if (Device.RuntimePlatform == (Device.iOS))
            {
                DependencyService.Get<Services.IKeyboardNotifications>().KeyboardShowing -= ClockingPhotoPage_KeyboardShowing;
                DependencyService.Get<Services.IKeyboardNotifications>().StopListening();
            }
        }

        void editComment_Unfocused(object sender, FocusEventArgs e)
        {
            if (Device.RuntimePlatform == (Device.iOS))
            {
                // Slides back to rest over 250 ms.
                btm_layout.TranslateTo(0, 0, 250);
            }
        }

        #region Cleanup resources
        public void CleanupPage()
        {
            System.GC.Collect();
        }
        public bool IsPageLoading()
        {
            return _vm != null && _vm.IsLoading;
        }
        public void SetPageLoading(bool flag)
        {
            if (_vm != null)
            {
                _vm.IsLoading = flag;
            }
        }
        #endregion
    }
}
