/*
 * Hosts the filter form: builds its view model for the given mode, binds it, and pushes whatever
 * page the view model raises through OnPushPage onto the navigation stack.
 */
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetCountingFilter : ContentPage {

        AssetCountingFilterPageViewModel _vm;

        public AssetCountingFilter(bool reportMode = false) {
            InitializeComponent();

            _vm = new AssetCountingFilterPageViewModel(reportMode);
            _vm.OnPushPage += _vm_OnPushPage;

            this.BindingContext = _vm;

            // Moves loading_layout to the front of abs_layout so the loading overlay draws above
            // the form.
            abs_layout.RaiseChild(loading_layout);
        }

        private void _vm_OnPushPage(object sender, Page e) {
            Navigation.PushAsync(e);
        }

        /// <summary>
        /// Closes this page by popping it off the navigation stack.
        /// </summary>
        void Button_Clicked(System.Object sender, System.EventArgs e) {
            Navigation.PopAsync();
        }
    }
}
