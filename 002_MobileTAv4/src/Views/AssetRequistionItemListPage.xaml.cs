/*
 * Shows the items of one asset requisition and lets the user add, delete or open them, with adding
 * and deleting turned off in read-only mode. The page is its own binding source, and its item list
 * is copied from the requisition into an observable collection. After the add page reports a new
 * item, or after a delete succeeds, the requisition detail is fetched again from the ERP API. The
 * fetched item list then replaces the one on the requisition and is rebound. IsLoading is true for
 * the length of each API call.
 */
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Models.CyraRo;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetRequisitionItemListPage : ContentPage
    {
        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool _readOnly;
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        private ObservableCollection<ERPAssetRequisitionItemData> _assets;
        public ObservableCollection<ERPAssetRequisitionItemData> Assets
        {
            get => _assets;
            set
            {
                _assets = value;
                OnPropertyChanged(nameof(Assets));
            }
        }

        private ERPAssetRequisition _requisition;

        public AssetRequisitionItemListPage(ERPAssetRequisition requisition, bool readOnly = false)
        {
            InitializeComponent();

            // Moves the loading overlay to the top of the layout's children so that it draws over
            // the list.
            absLayout.RaiseChild(loading_layout);

            // XAML bindings resolve against the page itself, so changes to IsLoading, ReadOnly and
            // Assets refresh the view through OnPropertyChanged.
            BindingContext = this;
            _requisition = requisition;

            ReadOnly = readOnly;
            BindAsset();

        }

        public System.Windows.Input.ICommand AddAssetCommand => new Command(() =>
        {
            // Taps are ignored while an API call is running or when the page is read-only.
            if (!IsLoading && !_readOnly)
            {
                var addAssetPage = new AssetRequisitionAddItemsPage(_requisition.Id);
                // The add page raises this event after adding an item, and the handler reloads the
                // detail so the new item appears.
                addAssetPage.OnAssetAdded += AddAssetPage_OnAssetAdded;
                Navigation.PushAsync(addAssetPage);
            }
        });

        private void AddAssetPage_OnAssetAdded(object sender, EventArgs e)
        {
            LoadDetailAsync();
        }

        public System.Windows.Input.ICommand AssetDeleteCommand => new Command<ERPAssetRequisitionItemData>((ERPAssetRequisitionItemData asset) =>
        {
            if (_readOnly)
                return;
            ConfirmDeleteAsync(asset);
        });


        public System.Windows.Input.ICommand ViewAssetDetailCommand => new Command<ERPAssetRequisitionItemData>((ERPAssetRequisitionItemData asset) =>
        {
            Navigation.PushAsync(new AssetInformationPage(asset.AssetCode, true));
        });

        /// <summary>
        /// Runs as async void, so callers do not wait for it; the delete is made only if the user
        /// confirms.
        /// </summary>
        private async void ConfirmDeleteAsync(ERPAssetRequisitionItemData asset)
        {
            var choice = await DisplayAlert(
                AppResource.Confirmation,
                AppResource.ConfirmDeleteAsset,
                AppResource.Confirm,
                AppResource.Cancel);

            if (choice)
            {
                DeleteAssetAsync(asset.AssetId);
            }
        }

        private void BindAsset()
        {
            // A null or empty item list gives an empty collection; setting Assets to a new
            // collection raises its change so the list rebinds.
            Assets = (_requisition.ItemDatas != null && _requisition.ItemDatas.Count() > 0) ?
                new ObservableCollection<ERPAssetRequisitionItemData>(_requisition.ItemDatas) :
                new ObservableCollection<ERPAssetRequisitionItemData>();
        }

        private async void DeleteAssetAsync(int assetId)
        {
            IsLoading = true;

            var result = await ErpApiServices.DeleteRequisitionItemAsync(_requisition.Id, assetId);

            // The loading flag is cleared before any dialog, so the overlay does not cover the
            // alert.
            IsLoading = false;

            // Result 0 counts as success and triggers a reload; any other result shows the server
            // message if there is one, and a null result shows nothing.
            if (result != null && result.Result == 0)
            {
                await DisplayAlert(
                    AppResource.DailogTitle,
                    AppResource.DeleteAssetSuccess,
                    AppResource.Close);

                LoadDetailAsync();
            }
            else if (result != null && !string.IsNullOrEmpty(result.Message))
            {
                await DisplayAlert(
                    AppResource.DailogTitle,
                    result.Message,
                    AppResource.Close);
            }
        }

        private async void LoadDetailAsync()
        {
            IsLoading = true;

            var result = await ErpApiServices.GetAssetRequisitionDetailAsync(_requisition.Id);

            IsLoading = false;

            if (result != null && result.Data != null)
            {
                // Writes into the requisition object passed to the constructor, so any other
                // holder of that object sees the new items.
                _requisition.ItemDatas = result.Data.ItemDatas;
                BindAsset();
            }
        }
    }
}
