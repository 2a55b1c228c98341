/*
 * Builds the check-in/out page from XAML, puts the loading views on top, and passes the page's
 * appear and disappear events to a view model made with the page's navigation.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BeaconCheckInOutPage : ContentPage
    {
        private BeaconCheckInOutPageViewModel _vm = null;
        public BeaconCheckInOutPage()
        {
            InitializeComponent();
           
            
            // Raising these children puts the loading views above the other content of the
            // absolute layout.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);

            // The same instance is both the binding source and the target of the lifecycle calls.
            BindingContext = _vm = new BeaconCheckInOutPageViewModel(this.Navigation);
        }

        protected override void OnAppearing()
        {
            // This forces a full garbage collection each time the page appears.
            GC.Collect();
            if (_vm != null)
            {
                _vm.OnAppear();
            }
        }
        protected override void OnDisappearing()
        {
            _vm.OnDisAppear();
        }
    }
}
