/*
 * Shows the items of one asset write-off group and keeps them in step with the server. The
 * constructor stores the group, binds the page to itself and starts LoadDetailAsync.
 * LoadDetailAsync fetches the group detail, copies its totals and items onto the stored group, and
 * rebuilds Assets from them. Adding or editing an item happens on pushed pages whose events
 * trigger the same reload, as does a confirmed delete. IsLoading is raised around each server
 * call, and the add command refuses to run while it is set.
 */
using System;
using System.Linq;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffGroupItemListPage : ContentPage
    {
        /// <summary>
        /// Raises a change notification so bound views such as the loading overlay update whenever
        /// a server call starts or returns.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }
        public bool ReadOnly
        {
            get { return _readOnly; }
            set { _readOnly = value; OnPropertyChanged(nameof(ReadOnly)); }
        }
        public System.Collections.ObjectModel.ObservableCollection<ERPAssetWriteOffGroupItemData> Assets
        {
            get { return _assets; }
            set { _assets = value; OnPropertyChanged(nameof(Assets)); }
        }
        /// <summary>
        /// Each read builds a new Command, so its conditions are checked when it executes. It needs
        /// no load in progress, no read-only state and a stored group.
        /// </summary>
        public System.Windows.Input.ICommand AddAssetCommand
        {
            get
            {
                return new Command(() => {
                    if(!IsLoading && !_readOnly && _groupData != null)
                    {
                        AssetWriteOffGroupAddItemPage addAssetPage = new AssetWriteOffGroupAddItemPage(_groupData.AssetWriteOffId, _groupData.Id);
                        // The handler is attached before the push so that adding an item on the
                        // pushed page reloads this list.
                        addAssetPage.OnAssetAdded += AddAssetPage_OnAssetAdded;
                        Navigation.PushAsync(addAssetPage);
                    }
                });
            }
        }
        void AddAssetPage_OnAssetAdded(object sender, EventArgs e)
        {
            LoadDetailAsync();
        }
        public System.Windows.Input.ICommand AssetDeleteCommand
        {
            get
            {
                // Only the read-only state blocks a delete here. A delete can start while a load
                // is running.
                return new Command<ERPAssetWriteOffGroupItemData>((ERPAssetWriteOffGroupItemData asset) =>
                {
                    if(_readOnly)
                    {
                        return;
                    }
                    ConfirmDeleteAsync(asset);
                });
            }
        }
        public System.Windows.Input.ICommand ViewAssetDetailCommand
        {
            get
            {
                // No read-only check applies, so details open either way, and an update raised
                // there reloads this list.
                return new Command<ERPAssetWriteOffGroupItemData>((ERPAssetWriteOffGroupItemData asset) =>
                {
                    AssetWriteOffGroupItemDetailPage pageItemDetail = new AssetWriteOffGroupItemDetailPage(asset);
                    pageItemDetail.ItemUpdated += ItemDetailPage_ItemUpdated;
                    Navigation.PushAsync(pageItemDetail);
                });
            }
        }
        void ItemDetailPage_ItemUpdated(object sender, EventArgs e)
        {
            LoadDetailAsync();
        }
        bool _isLoading = false;
        bool _readOnly = false;
        System.Collections.ObjectModel.ObservableCollection<ERPAssetWriteOffGroupItemData> _assets;
        ERPAssetWriteOffGroupData _groupData = null;

        public AssetWriteOffGroupItemListPage(ERPAssetWriteOffGroupData groupData)
        {
            InitializeComponent();

            // Raising the loading layout keeps it drawn above the other children of absLayout.
            absLayout.RaiseChild(this.loading_layout);

            BindingContext = this;

            this._groupData = groupData;
            ReadOnly = false;
            // The load is async void and not awaited, so Assets stays null until the first
            // response arrives.
            LoadDetailAsync();
        }

        void BindAsset()
        {
            // A null or empty item list yields an empty collection, not null. The whole collection
            // is replaced, which raises one Assets notification.
            Assets = _groupData.ItemDatas != null && _groupData.ItemDatas.Count() > 0 ? new System.Collections.ObjectModel.ObservableCollection<ERPAssetWriteOffGroupItemData>(_groupData.ItemDatas) : new System.Collections.ObjectModel.ObservableCollection<ERPAssetWriteOffGroupItemData>();
        }
        private async void ConfirmDeleteAsync(ERPAssetWriteOffGroupItemData asset)
        {
            if (await DisplayAlert(MobileTAv4.Resources.AppResource.Confirmation, MobileTAv4.Resources.AppResource.ConfirmDeleteAsset, MobileTAv4.Resources.AppResource.Confirm, MobileTAv4.Resources.AppResource.Cancel))
            {
                // The server call is keyed by the item's AssetId together with the group's
                // write-off and group ids.
                DeleteAssetAsync(asset.AssetId);
            }
        }
        private async void DeleteAssetAsync(int assetId)
        {
            IsLoading = true;
            var result = await ErpApiServices.DeleteAssetWriteOffItemAsync(this._groupData.AssetWriteOffId, this._groupData.Id, assetId);
            IsLoading = false;
            // A Result of 0 counts as success and triggers a reload. A null result, or a failure
            // with an empty message, shows nothing.
            if (result != null && result.Result == 0)
            {
                await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, MobileTAv4.Resources.AppResource.DeleteAssetSuccess, MobileTAv4.Resources.AppResource.Close);
                LoadDetailAsync();
            }
            else if (result != null && !string.IsNullOrEmpty(result.Message))
            {
                await DisplayAlert(MobileTAv4.Resources.AppResource.DailogTitle, result.Message, MobileTAv4.Resources.AppResource.Close);
            }
        }

        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetWriteOffGroupDetailAsync(this._groupData.Id);
            IsLoading = false;
            // On a null response or missing data, the stored group and Assets keep their previous
            // contents.
            if (result != null && result.Data != null)
            {
                this._groupData.TotalCostEstimate = result.Data.TotalCostEstimate;
                this._groupData.TotalBidPrice = result.Data.TotalBidPrice;
                this._groupData.ItemDatas = result.Data.ItemDatas;
                BindAsset();
            }
        }
    }
}
