/*
 * Code-behind for an asset search results page: the constructor builds the view model, binds it
 * and turns its page requests into navigation, while list-item appearance and cost entry focus
 * changes are passed to the view model.
 */
using MobileTAv4.ViewModels;
using MobileTAv4.Models.CyraRo;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetSearchResultPage : ContentPage
    {
        private AssetSearchResultPageViewModel _vm;

        public AssetSearchResultPage(bool readOnly = false)
        {
            InitializeComponent();

            _vm = new AssetSearchResultPageViewModel(readOnly);
            // Lets the view model open pages without holding the Navigation object.
            _vm.OnPushPage += _vm_OnPushPage;
            BindingContext = _vm;

            // filter ให้อยู่บนสุดเสมอ
            abs_layout.RaiseChild(filter);

            // loading ให้อยู่บนสุดเสมอ
            abs_layout.RaiseChild(loading_layout);
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            // The push is not awaited, so the handler returns before navigation finishes.
            Navigation.PushAsync(e);
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Appearing items that are not ERPAsset are ignored.
            if (e.Item is ERPAsset asset)
                _vm?.CheckNeedMoreDisplay(asset);
        }

        private void CostEntry_OnFocus(object sender, FocusEventArgs e)
        {
            _vm?.CostFocus();
        }

        private void CostEntry_UnFocus(object sender, FocusEventArgs e)
        {
            _vm?.CostUnFocus();
        }
    }
}
