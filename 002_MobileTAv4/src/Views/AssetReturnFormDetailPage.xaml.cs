/*
 * Shows a return form's detail page, backed by a view model built one of three ways: empty for a
 * new form, or from a form object or an id for an existing one, optionally read-only. Each
 * constructor lifts the loading overlay, builds the edit bar and wires the view model's events
 * before setting it as the binding context. The page passes the view model's added and updated
 * events on to its own subscribers and carries out the page pushes the view model requests.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnFormDetailPage : ContentPage
    {
        private AssetReturnFormDetailPageViewModel _vm;

        public event EventHandler OnReturnFormUpdated;
        public event EventHandler OnReturnFormAdded;

        public AssetReturnFormDetailPage()
        {
            InitializeComponent();

            // RaiseChild moves the overlay to the top of absLayout's z-order so it draws over the
            // page content.
            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetReturnFormDetailPageViewModel();
            _vm.OnPushPage += _vm_OnPushPage;
            // For a new form only the added event is relayed; the updated event is not subscribed
            // here.
            _vm.OnReturnFormAdded += _vm_OnReturnFormAdded;
            BindingContext = _vm;
        }

        public AssetReturnFormDetailPage(ERPAssetReturnForm assetReturnForm, bool readOnly = false)
        {
            InitializeComponent();

            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetReturnFormDetailPageViewModel(assetReturnForm, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnReturnFormUpdated += _vm_OnReturnFormUpdated;
            BindingContext = _vm;
        }

        public AssetReturnFormDetailPage(int assetReturnFormId, bool readOnly = false)
        {
            InitializeComponent();

            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetReturnFormDetailPageViewModel(assetReturnFormId, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnReturnFormUpdated += _vm_OnReturnFormUpdated;
            BindingContext = _vm;
        }

        private void _vm_OnReturnFormAdded(object sender, EventArgs e)
        {
            // Subscribers are notified before the page pops itself, and the pop is not awaited.
            OnReturnFormAdded?.Invoke(sender, e);
            Navigation.PopAsync();
        }

        private void _vm_OnReturnFormUpdated(object sender, EventArgs e)
        {
            OnReturnFormUpdated?.Invoke(sender, e);
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            // If Navigation is null the push is skipped rather than throwing.
            Navigation?.PushAsync(e);
        }

        // The form's sections are built in code (the Build*/Create* pieces) into their places in the XAML.
        void BuildSections()
        {
            edit_bar.Children.Add(CreateEditBar());
        }
    }
}
