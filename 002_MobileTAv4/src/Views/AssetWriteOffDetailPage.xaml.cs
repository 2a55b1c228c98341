/*
 * Shows one asset write-off through a view model and relays that view model's events to whoever
 * opened the page. Each constructor creates the view model, hooks its events and sets it as the
 * binding context. The three constructors differ in what they pass to the view model, and the
 * empty one listens for "added" where the other two listen for "updated".
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{

	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetWriteOffDetailPage : ContentPage
	{
        /// <summary>
        /// Created by every constructor and also used as BindingContext.
        /// </summary>
        private AssetWrtiteOffDetailPageViewModel _vm;

        public event EventHandler OnWriteOffUpdated;
        public event EventHandler OnWriteOffAdded;

        public AssetWriteOffDetailPage(ERPAssetWriteOff writeOff)
        {
            InitializeComponent();

            // Draws the loading overlay above the other children of absLayout.
            absLayout.RaiseChild(loading_layout);

            _vm = new AssetWrtiteOffDetailPageViewModel(writeOff);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnWriteOffUpdated += _vm_OnWriteOffUpdated;

            BindingContext = _vm;
        }

        public AssetWriteOffDetailPage()
        {
            InitializeComponent();

            absLayout.RaiseChild(loading_layout);

            _vm = new AssetWrtiteOffDetailPageViewModel();
            _vm.OnPushPage += _vm_OnPushPage;
            // Only this constructor, for a new entry, subscribes to OnWriteOffAdded.
            _vm.OnWriteOffAdded += _vm_OnWriteOffAdded;

            BindingContext = _vm;
        }

        public AssetWriteOffDetailPage(int writeOffId)
        {
            InitializeComponent();

            absLayout.RaiseChild(loading_layout);

            _vm = new AssetWrtiteOffDetailPageViewModel(writeOffId);
            _vm.OnPushPage += _vm_OnPushPage;
            _vm.OnWriteOffUpdated += _vm_OnWriteOffUpdated;

            BindingContext = _vm;
        }

        /// <summary>
        /// Notifies subscribers first, then pops this page. An update leaves the page open.
        /// </summary>
        private void _vm_OnWriteOffAdded(object sender, EventArgs e)
        {
            OnWriteOffAdded?.Invoke(sender, e);
            Navigation.PopAsync();
        }

        private void _vm_OnWriteOffUpdated(object sender, EventArgs e)
        {
            OnWriteOffUpdated?.Invoke(sender, e);
        }

        private void _vm_OnPushPage(object sender, Page e)
        {
            // Pushes any page the view model asks for. The call is skipped when Navigation is
            // null.
            Navigation?.PushAsync(e);
        }
    }
}
