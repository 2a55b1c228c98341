/*
 * Shows the items of an asset transfer form and lets the user add, view or delete them. The page
 * is its own binding context. Assets is rebuilt from the transfer's ItemDatas when the page is
 * built, and again after each add or successful delete, once LoadDetailAsync has fetched the form
 * detail from the ERP service. IsLoading is true while a service call is awaited. Adding is
 * blocked while loading or read-only, and deleting is blocked only by ReadOnly.
 */
using System;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using System.Collections.ObjectModel;
using MobileTAv4.Services;
using MobileTAv4.Resources;
using MobileTAv4.Models.CyraRo;

namespace MobileTAv4.Views
{
    public partial class AssetTransferItemListPage : ContentPage
    {

        /// <summary>
        /// Raises a change notification so bindings follow it; true only while a delete or a detail
        /// fetch awaits the service.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool _readOnly;
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        private ObservableCollection<ERPAssetChangeFormItemData> _assets;
        public ObservableCollection<ERPAssetChangeFormItemData> Assets
        {
            get
            {
                return _assets;
            }
            set
            {
                _assets = value;
                OnPropertyChanged(nameof(Assets));
            }
        }

        /// <summary>
        /// Each get returns a new Command. After an add, the add page's event reloads the list
        /// through LoadDetailAsync.
        /// </summary>
        public ICommand AddAssetCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading || _readOnly || _transfer == null)
                    {
                        return;
                    }
                    var addWorkPage = new AssetTransferAddItemsPage(_transfer);
                    addWorkPage.OnAssetAdded += AddAssetPage_OnAssetAdded;
                    Navigation.PushAsync(addWorkPage);
                });
            }
        }

        void AddAssetPage_OnAssetAdded(object sender, System.EventArgs e)
        {
            LoadDetailAsync();
        }

        public ICommand AssetDeleteCommand
        {
            get
            {
                // Deletion always asks for confirmation first, and only the asset's AssetId
                // reaches the service.
                return new Command<ERPAssetChangeFormItemData>((asset) =>
                {
                    if (_readOnly)
                    {
                        return;
                    }
                    ConfirmDeleteAsync(asset);
                });
            }
        }

        public ICommand ViewAssetDetailCommand
        {
            get
            {
                return new Command<ERPAssetChangeFormItemData>((asset) =>
                {
                    Navigation.PushAsync(new AssetInformationPage(asset.AssetCode,  true));
                });
            }
        }

        /// <summary>
        /// This is async void, so the command does not wait for it, and it starts DeleteAssetAsync
        /// without awaiting it either.
        /// </summary>
        private async void ConfirmDeleteAsync(ERPAssetChangeFormItemData asset)
        {
            var result = await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteAsset, AppResource.Confirm, AppResource.Cancel);
            if (result)
            {
                DeleteAssetAsync(asset.AssetId);
            }
        }

        private ERPAssetTransfer _transfer;
        public AssetTransferItemListPage(ERPAssetTransfer transfer, bool readOnly = false)
        {
            InitializeComponent();
            // Puts loading_layout above the other children of absLayout so it covers them whenever
            // it is visible.
            absLayout.RaiseChild(loading_layout);
            BindingContext = this;

            _transfer = transfer;
            ReadOnly = readOnly;
            // Must run after _transfer is assigned, because BindAsset reads _transfer.ItemDatas.
            BindAsset();
        }

        private void BindAsset()
        {
            // Always assigns a new collection, which is empty when ItemDatas is null or has no
            // items, so Assets is never null. Replacing the collection rather than mutating it
            // raises the Assets notification.
            Assets = _transfer.ItemDatas != null && _transfer.ItemDatas.Count() > 0 ? new ObservableCollection<ERPAssetChangeFormItemData>(_transfer.ItemDatas) : new ObservableCollection<ERPAssetChangeFormItemData>();
        }

        private async void DeleteAssetAsync(int assetId)
        {
            IsLoading = true;
            var deleteResult = await ErpApiServices.DeleteAssetTransferFormItem(_transfer.Id, assetId);
            // IsLoading is cleared before the result is checked, so it resets on every outcome
            // that returns normally.
            IsLoading = false;
            // A Result of 0 counts as success, which shows a message and then reloads. A failure
            // shows the server's Message only if it is non-empty, and a null result shows nothing.
            if (deleteResult != null && deleteResult.Result == 0)
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.DeleteAssetSuccess, AppResource.Close);
                LoadDetailAsync();
            }
            else if (deleteResult != null && !string.IsNullOrEmpty(deleteResult.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, deleteResult.Message, AppResource.Close);
            }

        }

        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var results = await ErpApiServices.GetAssetTransferFormDetail(_transfer.Id);
            IsLoading = false;
            if (results != null && results.Data != null)
            {
                // Overwrites ItemDatas on the transfer object passed in, so that object keeps the
                // server's current items. If the response or its Data is null, the list is left as
                // it was.
                _transfer.ItemDatas = results.Data.ItemDatas;
                BindAsset();
            }
        }
    }
}
