/*
 * Shows a list page backed by a view model built with the read-only flag; the view model asks for
 * navigation through its page-push event, and the page pushes the requested page.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetBorrowFormListPage : ContentPage
    {
        AssetBorrowFormListPage contentPage;
        AbsoluteLayout absLayout;
        ContentView loading_layout;
        Grid filter;

        AssetBorrowFormListPageViewModel _vm;
        public AssetBorrowFormListPage(bool readOnly = false)
        {
            InitializeComponent();
            _vm = new AssetBorrowFormListPageViewModel(readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            // Raising the filter first and the loading layer second leaves the loading layer drawn
            // above the filter.
            absLayout.RaiseChild(filter);
            absLayout.RaiseChild(loading_layout);
            BindingContext = _vm;
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            // Pushes the page the view model supplies onto this page's navigation stack.
            Navigation.PushAsync(e);
        }
    }
}
