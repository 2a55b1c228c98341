/*
 * Creates a view model with the read-only flag, binds the page to it, and pushes any page the view
 * model raises through OnPushPage onto the navigation stack.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnFormListPage : ContentPage {
        AssetReturnFormListPage contentPage;
        AbsoluteLayout absLayout;
        ContentView loading_layout;
        Grid filter;

        AssetReturnFormListPageViewModel _vm;

        public AssetReturnFormListPage(bool readOnly = false) {
            InitializeComponent();

            _vm = new AssetReturnFormListPageViewModel(readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            // Raising filter first and loading_layout second leaves the loading overlay topmost,
            // above the filter.
            absLayout.RaiseChild(filter);
            absLayout.RaiseChild(loading_layout);
            BindingContext = _vm;
        }

        private void _vm_OnPushPage(object sender, Page e) {
            Navigation.PushAsync(e);
        }
    }
}
