/*
 * Lets the user add assets to a maintenance form: a view model built from the form is the page's
 * binding context, its page requests are pushed onto navigation, its asset-added signal is passed
 * on to subscribers before the page pops itself, and each list row that scrolls into view is
 * passed to the view model.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetMaintenanceFormAddItemsPage : ContentPage
    {
        AssetMaintenanceFormAddItemsPage contentPage;
        AbsoluteLayout abs_layout;
        ActivityIndicator loading;
        ContentView loading_layout;
        Grid filter;

        AssetMaintenanceFormAddItemsPageViewModel _vm;

        public event EventHandler OnAssetAdded;

        public AssetMaintenanceFormAddItemsPage(ERPAssetMaintenanceForm maintenance)
        {
            InitializeComponent();

            _vm = new AssetMaintenanceFormAddItemsPageViewModel(maintenance);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnAssetAdded += _vm_OnAssetAdded;
            BindingContext = _vm;

            // Raising filter first, then loading_layout, leaves the loading overlay above the
            // filter.
            abs_layout.RaiseChild(filter);
            abs_layout.RaiseChild(loading_layout);
        }

        private void _vm_OnAssetAdded(object sender, EventArgs e)
        {
            // Subscribers are told before the page leaves the navigation stack.
            OnAssetAdded?.Invoke(this, e);
            Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            Navigation.PushAsync(e);
        }

        private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Rows whose item is not an ERPAssetSelector are ignored.
            var m_equipment = e.Item as ERPAssetSelector;
            if (m_equipment != null)
            {
                _vm?.CheckNeedMoreDisplay(m_equipment);
            }
        }

    }
}
