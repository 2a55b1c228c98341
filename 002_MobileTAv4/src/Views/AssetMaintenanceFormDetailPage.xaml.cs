/*
 * Hosts an asset maintenance form for creation or for viewing and editing, binding the page to a
 * view model and relaying its events. View-model page requests become navigation pushes. An add is
 * passed on to this page's listeners and then closes the page, while an update is only passed on.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetMaintenanceFormDetailPage : ContentPage
    {
        AssetMaintenanceFormDetailPageViewModel _vm;
        public event EventHandler OnMaintenanceFormUpdated;
        public event EventHandler OnMaintenanceFormAdded;
        public AssetMaintenanceFormDetailPage()
        {
            InitializeComponent();
            // Brings the loading overlay to the front of the absolute layout so it sits over the
            // form content.
            absLayout.RaiseChild(loading_layout);
            _vm = new AssetMaintenanceFormDetailPageViewModel();
            _vm.OnPushPage += _vm_OnPushPage;
            // The new-form constructor wires only the add event, so updates are never relayed on
            // this path.
            _vm.OnMaintenanceFormAdded += _vm_OnMaintenanceFormAdded;
            BindingContext = _vm;
        }

        public AssetMaintenanceFormDetailPage(ERPAssetMaintenanceForm maintenanceForm, bool readOnly = false)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            _vm = new AssetMaintenanceFormDetailPageViewModel(maintenanceForm, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            // The existing-form constructor wires only the update event, so the page stays open
            // after an update.
            _vm.OnMaintenanceFormUpdated += _vm_OnMaintenanceFormUpdated;
            BindingContext = _vm;
        }

        private void _vm_OnMaintenanceFormAdded(object sender, EventArgs e)
        {
            OnMaintenanceFormAdded?.Invoke(sender, e);
            // Listeners are notified before the page is popped.
            Navigation.PopAsync();
        }

        private void _vm_OnMaintenanceFormUpdated(object sender, EventArgs e)
        {
            OnMaintenanceFormUpdated?.Invoke(sender, e);
        }

        private void _vm_OnPushPage(object sender, Xamarin.Forms.Page e)
        {
            Navigation?.PushAsync(e);
        }
    }
}
