/*
 * Shows the asset maintenance form list, passes the read-only and see-all flags to its view model,
 * and pushes any page the view model requests.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetMaintenanceFormListPage : ContentPage
    {
        AssetMaintenanceFormListPageViewModel _vm;

        public AssetMaintenanceFormListPage(bool readOnly = false, bool seeAll = true)
        {
            InitializeComponent();

            _vm = new AssetMaintenanceFormListPageViewModel(readOnly, seeAll);

            _vm.OnPushPage += _vm_OnPushPage;

            // "เพื่อให้แสดงบนสุดในการ show"
            absLayout.RaiseChild(filter);
            // Raised after the filter, so the loading layout sits above it when both are visible.
            absLayout.RaiseChild(loading_layout);


            BindingContext = _vm;
        }

        void _vm_OnPushPage(object sender, Xamarin.Forms.Page e)
        {
            // Not awaited, so the handler returns before navigation finishes.
            Navigation.PushAsync(e);
        }
    }
}
