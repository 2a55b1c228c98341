/*
 * Hosts a view model for adding assets to a requisition and turns its events into navigation. Page
 * requests are pushed onto the navigation stack. An added asset is reported to the page's own
 * listeners before the page pops itself.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetRequisitionAddItemsPage : ContentPage
    {
        /// <summary>
        /// Raised with this page as sender, before the page is popped.
        /// </summary>
        public event EventHandler OnAssetAdded;

        AssetRequisitionAddItemsPageViewModel _vm;
        public AssetRequisitionAddItemsPage(int requisitionId)
        {
            InitializeComponent();

            _vm = new AssetRequisitionAddItemsPageViewModel(requisitionId);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnAssetAdded += _vm_OnAssetAdded;
            BindingContext = _vm;

            // The second RaiseChild call moves loading_layout above filter, so the loading overlay
            // covers the filter.
            abs_layout.RaiseChild(filter);
            abs_layout.RaiseChild(loading_layout);
        }

        private void _vm_OnAssetAdded(object sender, EventArgs e)
        {
            OnAssetAdded?.Invoke(this, e);
            Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            Navigation.PushAsync(e);
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Only ERPAssetSelector items are passed on, and the view model decides from each
            // appearing item whether to display more.
            if (e.Item is ERPAssetSelector current_item)
                _vm?.CheckNeedMoreDisplay(current_item);
        }
    }
}
