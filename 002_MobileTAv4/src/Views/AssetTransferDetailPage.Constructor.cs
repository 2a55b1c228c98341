/*
 * Builds the detail form for an asset transfer and binds it to a view model created in one of
 * three modes: from a transfer object, from a transfer id, or empty for a new transfer. Each
 * constructor runs InitializeComponent first so the named XAML elements exist, then builds the
 * code-made sections, then subscribes to view-model events before binding. View-model events are
 * relayed outward: page requests go onto the navigation stack, updates re-raise to this page's
 * subscribers, and an add re-raises and then closes the page.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetTransferDetailPage : ContentPage
    {
        AssetTransferDetailPageViewModel _vm;
        public event EventHandler OnTransferUpdated;
        public event EventHandler OnTransferAdded;
        public AssetTransferDetailPage(ERPAssetTransfer transfer, bool readOnly = false)
        {
            InitializeComponent();
            // RaiseChild moves loading_layout to the top of absLayout's z-order, so it draws above
            // the other children.
            absLayout.RaiseChild(loading_layout);
            BuildSections();
            _vm = new AssetTransferDetailPageViewModel(transfer, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnTransferUpdated += _vm_OnTransferUpdated;
            BindingContext = _vm;
        }

        /// <summary>
        /// Only this constructor subscribes to OnTransferAdded; the other two forward
        /// OnTransferUpdated instead.
        /// </summary>
        public AssetTransferDetailPage()
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            BuildSections();
            _vm = new AssetTransferDetailPageViewModel();
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnTransferAdded += _vm_OnTransferAdded;
            BindingContext = _vm;
        }

        public AssetTransferDetailPage(int transferId, bool readOnly = false)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            BuildSections();
            _vm = new AssetTransferDetailPageViewModel(transferId, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnTransferUpdated += _vm_OnTransferUpdated;
            BindingContext = _vm;
        }

        private void _vm_OnTransferUpdated(object sender, EventArgs e)
        {
            OnTransferUpdated?.Invoke(sender, e);
        }

        private void _vm_OnTransferAdded(object sender, EventArgs e)
        {
            OnTransferAdded?.Invoke(sender, e);
            // Subscribers are notified before the page pops itself, returning to the previous
            // page.
            Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            Navigation?.PushAsync(e);
        }

        // The form's sections are built in code (the Build*/Create* pieces) into their places in the XAML.
        void BuildSections()
        {
            action_section.Children.Add(CreateActionLayout());
        }
    }
}
