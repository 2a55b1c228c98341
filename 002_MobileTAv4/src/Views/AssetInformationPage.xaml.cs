/*
 * Shows an asset's details by building a view model from an asset object or an asset code and
 * binding it to the page. The page also pushes the pages that the view model sends through its
 * PushModaled and PushPaged events, as modal or stacked pages.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetInformationPage
    {
        AssetInformationPageViewModel _vm;
        public AssetInformationPage(ERPAsset clickAsset, bool readOnly = false)
        {
            InitializeComponent();
            _vm = new AssetInformationPageViewModel(clickAsset, readOnly);
            BindingContext = _vm;
            // Brings loading_layout to the top of abs_layout, so it is drawn over the page's other
            // content.
            abs_layout.RaiseChild(loading_layout);
            _vm.PushModaled += AssetInformationPageViewModel_Navigated;
            _vm.PushPaged += _vm_OnPushPage;
        }

        public AssetInformationPage(string assetCode , bool readOnly = false)
        {
            InitializeComponent();
            _vm = new AssetInformationPageViewModel(assetCode, readOnly);
            BindingContext = _vm;
            abs_layout.RaiseChild(loading_layout);
            _vm.PushModaled += AssetInformationPageViewModel_Navigated;
            _vm.PushPaged += _vm_OnPushPage;
        }

        private void _vm_OnPushPage(object sender, Xamarin.Forms.Page e)
        {
            Navigation.PushAsync(e);
        }

        private void AssetInformationPageViewModel_Navigated(object sender, Xamarin.Forms.Page e)
        {
            // The ?. skips the modal push when Navigation is null.
            Navigation?.PushModalAsync(e);
        }
    }
}
