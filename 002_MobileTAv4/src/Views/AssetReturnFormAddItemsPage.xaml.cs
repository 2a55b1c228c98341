/*
 * Hosts a view model that picks asset items for a return form. The view model asks the page to
 * push pages and to report an added asset. The page re-raises that report as its own event and
 * then closes itself. As each list row appears, the view model is told so it can fetch more.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnFormAddItemsPage : ContentPage
    {
        private AssetReturnFormAddItemsPageViewModel _vm;
        public event EventHandler OnAssetAdded;

        public AssetReturnFormAddItemsPage(ERPAssetReturnForm returnForm)
        {

            InitializeComponent();
            _vm = new AssetReturnFormAddItemsPageViewModel(returnForm);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnAssetAdded += _vm_OnAssetAdded;
            BindingContext = _vm;

            // Raising loading_layout last keeps it above the filter.
            abs_layout.RaiseChild(filter);
            abs_layout.RaiseChild(loading_layout);

        }



        private void _vm_OnAssetAdded(object sender, EventArgs e)
        {
            
           // Subscribers get this page as sender, not the view model.
           OnAssetAdded?.Invoke(this,e);            
           Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            Navigation.PushAsync(e);
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            if (e.Item is ERPAssetSelector item)
            {
                // Only asset-selector rows are passed on.
                _vm?.CheckNeedMoreDisplay(item);
            }
        }

    }
}
