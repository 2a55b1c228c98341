/*
 * Page for adding assets to an asset return: it creates and binds a view model for the given
 * return id, pushes any page the view model requests, and when the view model reports an added
 * asset it tells its own subscribers and then pops itself off the navigation stack.
 */
using MobileTAv4.Models.CyraRo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnAddItemsPage : ContentPage {

        /// <summary>
        /// ViewModel.
        /// </summary>
        ViewModels.AssetReturnAddItemsPageViewModel _vm;

        public event EventHandler OnAssetAdded;

        public AssetReturnAddItemsPage(int assetReturnId) {
            InitializeComponent();

            _vm = new ViewModels.AssetReturnAddItemsPageViewModel(assetReturnId);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnAssetAdded += _vm_OnAssetAdded;
            BindingContext = _vm;

            // Raising the filter first and the loading layout last leaves the loading layout on
            // top of the filter and the rest of the layout.
            abs_layout.RaiseChild(filter);
            abs_layout.RaiseChild(loading_layout);
        }

        private void _vm_OnAssetAdded(object sender, EventArgs e) {
            // Subscribers receive this page as sender, not the view model.
            OnAssetAdded?.Invoke(this, e);
            Navigation.PopAsync();
        }

        /// <summary>
        /// To push page.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void _vm_OnPushPage(object sender, Page e) {
            Navigation.PushAsync(e);
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Items of any other type are ignored; each appearing asset is handed to the view
            // model as the list scrolls.
            if (e.Item is ERPAssetSelector supplierAsset)
            {
                _vm?.CheckNeedMoreDisplay(supplierAsset);
            }
        }
    }
}
