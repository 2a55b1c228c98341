/*
 * Builds its view model from the tracking, organization, room and report-mode arguments, binds to
 * it, pushes any page the view model raises onto navigation, and asks it to check for a reload
 * whenever the page appears.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Models.CyraRo;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetCountingPage : ContentPage
	{
		AssetCountingPageViewModel _vm;

		public AssetCountingPage (ERPTracking assetTrack, ERPOrganization currentOrganization, ERPRoom currentAssetRoom, bool reportMode)
		{
			InitializeComponent ();
			_vm = new AssetCountingPageViewModel(assetTrack, currentOrganization, currentAssetRoom, reportMode);
			_vm.OnPushPage += _vm_OnPushPage;
			this.BindingContext = _vm;

			this.abs_layout.RaiseChild(this.Submenu);
			// Raised last, so the loading layer draws above the submenu.
			this.abs_layout.RaiseChild(this.loading_layout);
		}

		protected override void OnAppearing()
		{
			base.OnAppearing();
			_vm?.CheckNeedReload();
		}

        private void _vm_OnPushPage(object sender, Page e)
        {
			// The push is not awaited.
			this.Navigation.PushAsync(e);
		}
    }
}
