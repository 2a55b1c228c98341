/*
 * Shows an asset return form for an existing return (given as an object or an id) or for a new,
 * empty one. Each constructor builds the layout, creates and binds the view model, then relays its
 * events. Page push requests go onto the navigation stack, updates are re-raised to this page's
 * listeners, and adds are re-raised before the page pops itself.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetReturnDetailPage : ContentPage
    {
        AssetReturnDetailPageViewModel _vm;
        public event EventHandler OnReturnUpdated;
        public event EventHandler OnReturnAdded;

        public AssetReturnDetailPage(ERPAssetReturn assetReturn, bool readOnly = false)
        {
            InitializeComponent();
            // Raising loading_layout puts it last among absLayout's children, so it draws over the
            // form.
            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetReturnDetailPageViewModel(assetReturn, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnReturnUpdated += _vm_OnReturnUpdated;
            BindingContext = _vm;
        }

        public AssetReturnDetailPage()
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetReturnDetailPageViewModel();
            _vm.OnPushPage += _vm_OnPushPage;
            // Only this empty-form constructor listens for OnReturnAdded, while the other two
            // listen for OnReturnUpdated instead.
            _vm.OnReturnAdded += _vm_OnReturnAdded;
            BindingContext = _vm;
        }

        public AssetReturnDetailPage(int assetReturnId, bool readOnly = false)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading_layout);
            BuildSections();

            _vm = new AssetReturnDetailPageViewModel(assetReturnId, readOnly);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnReturnUpdated += _vm_OnReturnUpdated;
            BindingContext = _vm;
        }

        private void _vm_OnReturnUpdated(object sender, EventArgs e)
        {
            OnReturnUpdated?.Invoke(sender, e);
        }
        private void _vm_OnReturnAdded(object sender, EventArgs e)
        {
            OnReturnAdded?.Invoke(sender, e);
            // Subscribers are notified first, so they see the new return before this page leaves
            // the stack.
            Navigation.PopAsync();
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            Navigation?.PushAsync(e);
        }

        // The form's sections are built in code (the Build*/Create* pieces) into their places in the XAML.
        void BuildSections()
        {
            detail_section.Children.Add(CreateDetailSection());
        }
    }
}
