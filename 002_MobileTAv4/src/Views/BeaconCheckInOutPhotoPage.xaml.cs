/*
 * Shows a page whose state and logic live in a BeaconCheckInOutPhotoPageViewModels, built from a
 * log id, a MobileClockingData or a ClockingData. Each constructor stacks the loading overlays on
 * top of the layout, then hands the page's Navigation and its input to the view model as binding
 * context. Editor focus and page appear or disappear events are forwarded to that view model.
 */
using System;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.API;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BeaconCheckInOutPhotoPage : ContentPage
	{
		BeaconCheckInOutPhotoPageViewModels _vm;

        public BeaconCheckInOutPhotoPage(string logId)
        {
            InitializeComponent();

            // RaiseChild moves each view to the top of absLayout's children, so framLoading ends
            // topmost, with all three overlays drawn above the XAML content.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(framLoading);

            BindingContext = _vm = new BeaconCheckInOutPhotoPageViewModels(Navigation, logId);
        }

        public BeaconCheckInOutPhotoPage(MobileClockingData mClocking)
        {
            InitializeComponent();

            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(framLoading);

            BindingContext = _vm = new BeaconCheckInOutPhotoPageViewModels(Navigation, mClocking);
        }

        public BeaconCheckInOutPhotoPage(ClockingData clocking)
        {
            InitializeComponent();

            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            absLayout.RaiseChild(framLoading);

            BindingContext = _vm = new BeaconCheckInOutPhotoPageViewModels(Navigation, clocking);
        }

        /// <summary>
        /// Hides the image layout while the editor has focus; Unfocused shows it again.
        /// </summary>
        private void ediName_Focused(object sender, FocusEventArgs e)
        {
            if (_vm != null)
                _vm.ShowImgLayout = false;
        }

        private void ediName_Unfocused(object sender, FocusEventArgs e)
        {
            if (_vm != null)
                _vm.ShowImgLayout = true;
        }

        /// <summary>
        /// As async void, an exception from OnAppear goes to the UI context, not to a caller.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (_vm != null)
                await _vm.OnAppear();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            if (_vm != null)
                _vm.OnDisAppear();

        }
    }
}
