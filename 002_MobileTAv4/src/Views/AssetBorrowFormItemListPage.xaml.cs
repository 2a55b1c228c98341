/*
 * Shows the items of an asset borrow form and lets the user add items through a child page, open
 * an item's details, or delete an item after confirming. The page is its own binding context, and
 * each property setter raises a change notification so the XAML updates. Adding and deleting both
 * finish by reloading the form from ErpApiServices, which replaces the form's item list and
 * rebuilds Assets. IsLoading is set around each service call, and the add command does nothing
 * while it is true.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;

using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using MobileTAv4.Resources;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetBorrowFormItemListPage : ContentPage
    {
        private bool _isLoading = false;
        /// <summary>
        /// สถานะกำลังโหลดข้อมูลอยู
        /// </summary>
        public bool IsLoading { get => _isLoading; set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); } }

        private bool _readOnly = false;
        /// <summary>
        /// สถานะหน้าจอเป็นแบบอ่านอย่างเดียว
        /// </summary>
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnPropertyChanged(nameof(ReadOnly)); } }

        private ObservableCollection<ERPAssetBorrowFormItemData> _assets;
        /// <summary>
        /// รายการครุภัณฑ์ที่เลือก
        /// </summary>
        public ObservableCollection<ERPAssetBorrowFormItemData> Assets
        {
            get => _assets;
            set { _assets = value; OnPropertyChanged(nameof(Assets)); }
        }

        private ERPAssetBorrowForm _borrowForm;

        /// <summary>
        /// Command สำหรับเพิ่มครุภัณฑ์รายการใหม
        /// </summary>
        public ICommand AddAssetCommand => new Command(() => {
            // The add page is not opened while a service call is running. Its added event triggers
            // a reload, so the list shows the server's items.
            if (!_isLoading)
            {
                var page = new AssetBorrowFormAddItemsPage(_borrowForm);
                page.OnAssetAdded += AddAssetPage_OnAssetAdded;
                Navigation.PushAsync(page);
            }
        });
        /// <summary>
        /// Command สำหรับลบรายการครุภัณฑ์ที่เลือก
        /// </summary>
        public ICommand AssetDeleteCommand => new Command<ERPAssetBorrowFormItemData>(asset => ConfirmDeleteAsync(asset));
        /// <summary>
        /// Command สำหรับแสดงข้อมูลครุภัณฑ์ที่เลือก
        /// </summary>
        public ICommand ViewAssetDetailCommand => new Command<ERPAssetBorrowFormItemData>(asset => {
            Navigation.PushAsync(new AssetInformationPage(asset.AssetCode, true));
        });
        private void AddAssetPage_OnAssetAdded(object sender, EventArgs e)
        {
            LoadDetailAsync();
        }
        /// <summary>
        /// ยืนยันการลบรายการ
        /// </summary>
        /// <param name="asset"></param>
        private async void ConfirmDeleteAsync(ERPAssetBorrowFormItemData asset)
        {
            var result = await DisplayAlert(AppResource.Confirmation, AppResource.ConfirmDeleteAsset, AppResource.Confirm, AppResource.Cancel);
            // Only a confirmed dialog goes on to delete. Cancelling leaves the list as it is.
            if (result)
            {
                DeleteAssetAsync(asset.AssetId);
            }
        }

        public AssetBorrowFormItemListPage(ERPAssetBorrowForm borrowForm, bool readOnly = false)
        {
            InitializeComponent();

            // Puts the loading overlay above the other children of the absolute layout so that it
            // covers the list when shown.
            absLayout.RaiseChild(loading_layout);

            // Binding to the page itself gives the XAML access to IsLoading, ReadOnly, Assets and
            // the commands.
            this.BindingContext = this;

            this._borrowForm = borrowForm;

            ReadOnly = readOnly;

            // Must come after _borrowForm is assigned, because BindAsset reads
            // _borrowForm.ItemDatas.
            BindAsset();
        }

        private void BindAsset()
        {
            // A null or empty item list gives a new empty collection, so Assets is not null after
            // binding. The collection is replaced, not changed in place, and the setter raises the
            // notification.
            Assets = _borrowForm.ItemDatas != null && _borrowForm.ItemDatas.Count() > 0 ? new ObservableCollection<ERPAssetBorrowFormItemData>(_borrowForm.ItemDatas) : new ObservableCollection<ERPAssetBorrowFormItemData>();
        }

        /// <summary>
        /// ลบครุภัณฑ์ไหนจากคำยืม
        /// </summary>
        /// <param name="assetId"></param>
        private async void DeleteAssetAsync(int assetId)
        {
            IsLoading = true;
            var result = await ErpApiServices.DeleteAssetBorrowFormItemAsync(_borrowForm.Id, assetId);
            IsLoading = false;

            // A Result of 0 counts as success: a confirmation is shown, then the list is reloaded.
            // Otherwise the server message is shown only if there is one, and a null response
            // shows nothing.
            if (result != null && result.Result == 0)
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.DeleteAssetSuccess, AppResource.Close);

                LoadDetailAsync();
            }
            else if (result != null && !String.IsNullOrEmpty(result.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
            }
        }
        /// <summary>
        /// โหลดข้อมูลคำขอยืมครุภัณฑ์ใหม
        /// </summary>
        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetBorrowDetailAsync(_borrowForm.Id);
            IsLoading = false;

            if (result != null && result.Data != null)
            {
                // The server's item list replaces the form's, and BindAsset rebuilds Assets from
                // it. A null response or null Data keeps the current list.
                _borrowForm.ItemDatas = result.Data.ItemDatas;

                BindAsset();
            }
        }
    }
}
