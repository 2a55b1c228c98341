/*
 * Page for choosing an asset to add to a write-off group. It builds its view model from the two
 * ids and uses it as the binding context. It pushes any page the view model asks for and, after an
 * asset is added, passes the event on to its own subscribers, then closes itself.
 */
using MobileTAv4.Models.CyraRo;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffGroupAddItemPage : ContentPage
    {
        AssetWriteOffGroupAddItemPage contentPage;
        AbsoluteLayout abs_layout;
        ActivityIndicator loading;
        ContentView loading_layout;
        Grid filter;

        private ViewModels.AssetWriteOffGroupAddItemPageViewModel _vm;

        public AssetWriteOffGroupAddItemPage(int assetWriteOffId, int assetWriteOffGroupId)
        {
            InitializeComponent();

            _vm = new ViewModels.AssetWriteOffGroupAddItemPageViewModel(assetWriteOffId, assetWriteOffGroupId);

            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnAssetAdded += _vm_OnAssetAdded;

            BindingContext = _vm;

            // Raising filter first and loading_layout second leaves the loading overlay on top of
            // the filter, with both above the other children.
            abs_layout.RaiseChild(filter);
            abs_layout.RaiseChild(loading_layout);
        }

        private void _vm_OnAssetAdded(object sender, EventArgs e)
        {
            // Subscribers are told before the page pops, while it is still on the navigation
            // stack.
            OnAssetAdded?.Invoke(this, e);
            Navigation.PopAsync();
        }

        public event EventHandler OnAssetAdded;

        private void _vm_OnPushPage(object sender, Xamarin.Forms.Page e)
        {
            Navigation.PushAsync(e);
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Items that are not ERPAssetSelector are ignored, so only selector rows can trigger
            // more loading.
            var item = e.Item as ERPAssetSelector;

            if (item != null)
            {
                _vm?.CheckNeedMoreDisplay(item);
            }
        }
    }
}
