/*
 * Hosts the detail form for one asset write-off group, either editing an existing group or
 * creating a new one, while the view model does the work. The page turns the view model's page
 * requests into navigation pushes and re-raises its added or updated event to whoever opened the
 * page. Each constructor wires only its own event, so an edit page never raises
 * OnWriteOffGroupAdded. Focus changes on the cost entry go to the view model.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffGroupDetailPage : ContentPage
    {
        AssetWriteOffGroupDetailPage contentPage;
        AbsoluteLayout absLayout;
        ContentView loading_layout;

        AssetWriteOffGroupDetailPageViewModel _vm;

        public event EventHandler OnWriteOffGroupAdded;
        public event EventHandler OnWriteOffGroupUpdated;

        public AssetWriteOffGroupDetailPage(int assetWriteOffId, ERPAssetWriteOffGroupData groupData)
        {
            InitializeComponent();
            // Puts the loading overlay last in the layout's z-order, so it draws over the form.
            absLayout.RaiseChild(loading_layout);
            _vm = new AssetWriteOffGroupDetailPageViewModel(assetWriteOffId, groupData);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnWriteOffGroupUpdated += _vm_OnWriteOffGroupUpdated;
            BindingContext = _vm;
        }

        /// <summary>
        /// Create mode: only the added event is subscribed here.
        /// </summary>
        public AssetWriteOffGroupDetailPage(int assetWriteOffId)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            _vm = new AssetWriteOffGroupDetailPageViewModel(assetWriteOffId);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnWriteOffGroupAdded += _vm_OnWriteOffGroupAdded;
            BindingContext = _vm;
        }

        private void _vm_OnWriteOffGroupUpdated(object sender, EventArgs e)
        {
            OnWriteOffGroupUpdated?.Invoke(sender, e);
        }

        private void _vm_OnWriteOffGroupAdded(object sender, EventArgs e)
        {
            OnWriteOffGroupAdded?.Invoke(sender, e);

            // After an add, the page closes itself, while an update leaves it open.
            Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            // The push is skipped when Navigation is null.
            Navigation?.PushAsync(e);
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
