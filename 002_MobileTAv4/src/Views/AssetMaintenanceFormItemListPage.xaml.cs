/*
 * Lists the items of one asset maintenance form and lets the user add, delete or open an item. The
 * page binds to itself, and the Assets collection is rebuilt from the form's ItemDatas when the
 * page is built and again whenever LoadDetailAsync gets a detail back from the ERP service. That
 * reload runs after the add page raises OnAssetAdded and after a delete succeeds. IsLoading is
 * raised before each service call and lowered after it returns, and while it is true, taps on add
 * are ignored.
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
    public partial class AssetMaintenanceFormItemListPage : ContentPage
    {
        private bool _isLoading;
        private bool _readOnly;
        private ObservableCollection<ERPAssetMaintenanceFormItemData> _assets;
        /// <summary>
        /// The same form object the caller passed in; a reload overwrites its ItemDatas, so the
        /// caller sees the new items as well.
        /// </summary>
        private ERPAssetMaintenanceForm _maintenanceForm;

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }
        public ObservableCollection<ERPAssetMaintenanceFormItemData> Assets
        {
            get => _assets;
            set
            {
                _assets = value;
                OnPropertyChanged(nameof(Assets));
            }
        }
        /// <summary>
        /// Each read builds a new Command; subscribing to OnAssetAdded ties a reload of this list
        /// to every item the add page reports.
        /// </summary>
        public ICommand AddAssetCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        var addAssetPage = new AssetMaintenanceFormAddItemsPage(_maintenanceForm);
                        addAssetPage.OnAssetAdded += AddAssetPage_OnAssetAdded;
                        Navigation.PushAsync(addAssetPage);
                    }
                });
            }
        }
        /// <summary>
        /// The lambda starts the async void confirmation and returns at once, before the dialog
        /// closes.
        /// </summary>
        public ICommand AssetDeleteCommand
        {
            get
            {
                return new Command<ERPAssetMaintenanceFormItemData>((asset) =>
                {
                    ConfirmDeleteAsync(asset);
                });
            }
        }
        public ICommand ViewAssetDetailCommand
        {
            get
            {
                return new Command<ERPAssetMaintenanceFormItemData>((asset) =>
                {
                    // Unlike adding, opening an item is not blocked while IsLoading is true.
                    Navigation.PushAsync(new AssetInformationPage(asset.AssetCode, true));
                });
            }
        }
        private void AddAssetPage_OnAssetAdded(object sender, EventArgs e)
        {
            LoadDetailAsync();
        }
        private async void ConfirmDeleteAsync(ERPAssetMaintenanceFormItemData asset)
        {
            var ans = await DisplayAlert(MobileTAv4.Resources.AppResource.Confirmation, MobileTAv4.Resources.AppResource.ConfirmDeleteAsset, MobileTAv4.Resources.AppResource.Confirm, MobileTAv4.Resources.AppResource.Cancel);
            if (ans)
            {
                // Runs only on Confirm; Cancel makes DisplayAlert return false and nothing else
                // happens.
                DeleteAssetAsync(asset.AssetId);
            }
        }
        public AssetMaintenanceFormItemListPage(ERPAssetMaintenanceForm maintenanceForm, bool readOnly = false)
        {
            InitializeComponent();
            // Moves the loading overlay above the other children of the absolute layout so it
            // covers them when shown.
            absLayout.RaiseChild(loading_layout);
            BindingContext = this;
            _maintenanceForm = maintenanceForm;
            ReadOnly = readOnly;
            BindAsset();
        }
        private void BindAsset()
        {
            // A null or empty ItemDatas yields an empty collection rather than null. Replacing the
            // whole collection raises one Assets change instead of per-item events.
            Assets = _maintenanceForm.ItemDatas != null && _maintenanceForm.ItemDatas.Count() > 0 ?
                           new ObservableCollection<ERPAssetMaintenanceFormItemData>(_maintenanceForm.ItemDatas) :
                           new ObservableCollection<ERPAssetMaintenanceFormItemData>();
        }
        private async void DeleteAssetAsync(int assetId)
        {
            IsLoading = true;
            var response = await ErpApiServices.DeleteMaintenanceFormItemAsync(_maintenanceForm.Id, assetId);
            IsLoading = false;
            // A Result of 0 counts as success. A null response, or a failure with an empty
            // message, shows nothing to the user.
            if (response != null && response.Result == 0)
            {
                await DisplayAlert(AppResource.DailogTitle, AppResource.DeleteAssetSuccess, AppResource.Close);
                LoadDetailAsync();
            }
            else if (response != null && !string.IsNullOrEmpty(response.Message))
            {
                await DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
            }
        }
        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var response = await ErpApiServices.GetAssetMaintenanceDetailAsync(_maintenanceForm.Id);
            // Lowered before the checks so the overlay clears even when no detail comes back; in
            // that case the current list is kept unchanged.
            IsLoading = false;
            if (response != null && response.Data != null)
            {
                _maintenanceForm.ItemDatas = response.Data.ItemDatas;
                BindAsset();
            }
        }
    }
}
