/*
 * Shows the asset-transfer add-items screen for a given transfer and forwards its view model's
 * events to navigation. Push requests open the requested page, and an added asset is re-announced
 * before this page closes. Each appearing list item is passed to the view model.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetTransferAddItemsPage : ContentPage
	{
		AssetTransferAddItemsPageViewModel _vm;

		public event EventHandler OnAssetAdded;

		public AssetTransferAddItemsPage(ERPAssetTransfer transfer)
		{
			InitializeComponent();

			_vm = new AssetTransferAddItemsPageViewModel(transfer);
			_vm.OnPushPage += _vm_OnPushPage;
			_vm.OnAssetAdded += _vm_OnAssetAdded;
			BindingContext = _vm;

			// Raise the filter first and the loading layout second, so the loading layout ends up
			// drawn above the filter.
			abs_layout.RaiseChild(filter);
			abs_layout.RaiseChild(loading_layout);
		}

		private void _vm_OnAssetAdded(object sender, EventArgs e)
		{
			// Subscribers are told, with this page as sender, before the page is popped.
			OnAssetAdded?.Invoke(this, e);
			Navigation.PopAsync();
		}

		private void _vm_OnPushPage(object sender, Xamarin.Forms.Page e)
		{
			Navigation.PushAsync(e);
		}

		private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
		{
			if (e.Item is ERPAssetSelector selector)
			{
				// Only ERPAssetSelector items are passed on; other item types are ignored.
				_vm?.CheckNeedMoreDisplay(selector);
			}
		}
	}
}
