/*
 * Shows one asset's history: the constructor builds a view model from the asset's id, code and
 * spec, binds to it, and pushes any page the view model raises.
 */
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetHistoryPage : ContentPage
    {
        ERPAssetChangeListPageViewModel _vm;
        public AssetHistoryPage(int AssetId, string AssetCode, string AssetSpec)
        {
            InitializeComponent();

            // Moves the loading overlay to the top of the layout so it draws above the other
            // children.
            absLayout.RaiseChild(loading_layout);

            _vm = new ERPAssetChangeListPageViewModel(AssetId, AssetCode, AssetSpec);
            _vm.OnPushPage += _vm_OnPushPage;
            BindingContext = _vm;
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            // The push is not awaited.
            Navigation?.PushAsync(e);
        }
    }
}
