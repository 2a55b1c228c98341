/*
 * Shows the items of an asset return as a bindable list, with commands to add items on a separate
 * page, delete an item after confirmation, and open an item's detail page. The page is its own
 * binding context. The constructor keeps the return and fills Assets from its item data. After an
 * add or a successful delete, the return's detail is fetched again from the ERP API, its items are
 * replaced, and Assets is rebuilt. Adding is blocked by IsLoading or ReadOnly, deleting only by
 * ReadOnly, and viewing by neither.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnItemListPage : ContentPage
    {
        #region Binding Properties
        /// <summary>
        /// Set to true just before each API call and back to false once the await returns.
        /// </summary>
        private bool _isLoading = false;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool _readOnly = false;
        public bool ReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        private ObservableCollection<ERPAssetReturnItemData> _assets;
        public ObservableCollection<ERPAssetReturnItemData> Assets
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
        /// Subscribing to the add page's event makes this list reload from the server after an item
        /// is added there.
        /// </summary>
        public ICommand AddAssetCommand => new Command(() =>
        {
            if (IsLoading || _readOnly)
                return;
            AssetReturnAddItemsPage page = new AssetReturnAddItemsPage(_return.Id);
            page.OnAssetAdded += AddAssetPage_OnAssetAdded;
            Navigation.PushAsync(page);
        });

        private void AddAssetPage_OnAssetAdded(object sender, EventArgs e)
        {
            LoadDetailAsync();
        }
        public ICommand AssetDeleteCommand => new Command<ERPAssetReturnItemData>((asset) =>
        {
            if (_readOnly)
                return;
            ConfirmDeleteAsync(asset);
        });

        public ICommand ViewAssetDetailCommand => new Command<ERPAssetReturnItemData>((asset) =>
        {
            Navigation.PushAsync(new AssetInformationPage(asset.AssetCode, true));
        });
        #endregion

        #region Local Fields
        private ERPAssetReturn _return = null;
        #endregion

        #region API Methods

        /// <summary>
        /// The delete request is sent only if the user confirms the dialog.
        /// </summary>
        private async void ConfirmDeleteAsync(ERPAssetReturnItemData asset)
        {
            bool conf = await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteAsset, AppResource.Confirm, AppResource.Cancel);
            if (!conf)
                return;
            DeleteAssetAsync(asset.AssetId);
        }

        private async void DeleteAssetAsync(int assetId)
        {
            IsLoading = true;
            ErpApiResult<object> result = await ErpApiServices.DeleteAssetReturnItem(_return.Id, assetId);
            IsLoading = false;
            // A Result of 0 counts as success. Any other result shows the server message if there
            // is one. A null result shows nothing.
            if (result != null && result.Result == 0)
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.DeleteAssetSuccess, AppResource.Close);
                LoadDetailAsync();
            }
            else if (result != null && !string.IsNullOrEmpty(result.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
            }
        }

        /// <summary>
        /// Only ItemDatas is copied from the fetched detail into the held return, and its other
        /// fields stay as they were. If the result or its Data is null, the list stays unchanged.
        /// </summary>
        private async void LoadDetailAsync()
        {

            IsLoading = true;
            var result = await ErpApiServices.GetAssetReturnDetail(_return.Id);
            IsLoading = false;
            if (result != null && result.Data != null)
            {
                var data = result.Data;
                _return.ItemDatas = data.ItemDatas;
                BindAsset();
            }
        }
        #endregion

        #region Constructors
        public AssetReturnItemListPage(ERPAssetReturn assetReturn, bool readOnly = false)
        {
            InitializeComponent();
            // Moves loading_layout to the top of absLayout's children so it draws over the list.
            absLayout.RaiseChild(loading_layout);
            // Set before ReadOnly and Assets are assigned, so their change notifications reach the
            // page's bindings.
            BindingContext = this;
            _return = assetReturn;
            ReadOnly = readOnly;
            BindAsset();
        }

        private void BindAsset()
        {
            // A null or empty item list still gives an empty collection, never null. Assets is
            // replaced as a whole on every call.
            if (_return.ItemDatas != null && _return.ItemDatas.Count() > 0)
                Assets = new ObservableCollection<ERPAssetReturnItemData>(_return.ItemDatas);
            else
                Assets = new ObservableCollection<ERPAssetReturnItemData>();
        }
        #endregion
    }
}
