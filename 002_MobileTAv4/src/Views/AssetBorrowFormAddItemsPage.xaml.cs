/*
 * Presents a list of selectable assets for a borrow form, backed by a view model built from that
 * form. The page carries out the view model's navigation requests, re-raises its asset-added event
 * to its own subscribers and then closes itself, and passes each list item that scrolls into view
 * to the view model.
 */
using MobileTAv4.ViewModels;
using MobileTAv4.Models.CyraRo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetBorrowFormAddItemsPage : ContentPage
    {
        AssetBorrowFormAddItemsPage contentPage;
        AbsoluteLayout abs_layout;
        ActivityIndicator loading;
        ContentView loading_layout;
        Grid filter;

        AssetBorrowFormAddItemsPageViewModel _vm;
        public event EventHandler OnAssetAdded;
        public AssetBorrowFormAddItemsPage(ERPAssetBorrowForm borrowForm)
        {
            InitializeComponent();

            _vm = new AssetBorrowFormAddItemsPageViewModel(borrowForm);

            _vm.OnPushPage += _vm_OnPushPage;

            _vm.OnAssetAdded += _vm_OnAssetAdded;

            BindingContext = _vm;

            // Raising filter first and loading_layout second leaves the loading overlay above the
            // filter.
            abs_layout.RaiseChild(filter);
            abs_layout.RaiseChild(loading_layout);
        }

        private void _vm_OnAssetAdded(object sender, EventArgs e)
        {
            // Subscribers are notified with this page as sender before it is popped.
            OnAssetAdded?.Invoke(this,e);
            Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            Navigation.PushAsync(e);
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (e.Item is ERPAssetSelector obj)
            {
                // Items that are not ERPAssetSelector are ignored.
                _vm?.CheckNeedMoreDisplay(obj);
            }
        }
    }
}
