/*
 * Lets the user search for assets, select some and add them to a maintenance form through
 * ErpApiServices. A search by code and GFMIS number, or by code alone after a QR scan, replaces
 * _AllAssetList. FilterText then narrows that list locally, and results are revealed in pages of
 * 20 into AssetList as the view reports appearing items through CheckNeedMoreDisplay. Paging state
 * (index and IsDisplayAll) is reset on each new search or filter change before the first page is
 * shown. Pages to push and a successful add are reported through events.
 */
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using MobileTAv4.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Windows.Input;
using MobileTAv4.Services;

namespace MobileTAv4.ViewModels
{
    public class AssetMaintenanceFormAddItemsPageViewModel : BaseViewModel
    {
        private bool _isLoading;
        /// <summary>
        /// The IsFilter setter called in the constructor assigns the title again.
        /// </summary>
        private string _pageTitle = Resources.AppResource.AssetSearch;
        private ObservableCollection<ERPAssetSelector> _assetList = new ObservableCollection<ERPAssetSelector>();
        private string _filterText;

        private ERPAssetMaintenanceForm _maintenanceForm;
        /// <summary>
        /// Full result of the last search; null before any search, so filtering and paging show
        /// nothing until then.
        /// </summary>
        private List<ERPAsset> _AllAssetList { get; set; }

        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                // Each change restarts paging: the visible list is cleared and the first page of
                // the new filter is shown. New ERPAssetSelector objects are created, so earlier
                // selections are lost.
                _filterText = value;
                OnPropertyChanged(nameof(FilterText));

                //Paging display
                IsDisplayAll = false;
                index = 0;
                this.AssetList?.Clear();
                DisplayMoreAssets();
            }
        }

        public ObservableCollection<ERPAssetSelector> AssetList
        {
            get { return _assetList; }
            set
            {
                _assetList = value;
                OnPropertyChanged(nameof(AssetList));
            }
        }

        #region Display more assets
        /// <summary>
        /// Page size; index counts the filtered items already shown, and IsDisplayAll is set once a
        /// page comes back empty.
        /// </summary>
        private int displayLength = 20;
        private int index = 0;
        private bool IsDisplayAll = false;

        /// <summary>
        /// Case-insensitive substring match on code or assetSpecBrand, e.g. filter "ab" matches
        /// code "XAB-1"; an empty filter returns the full list itself.
        /// </summary>
        private List<ERPAsset> _FilteredAssetList
        {
            get
            {
                if (string.IsNullOrEmpty(_filterText))
                    return _AllAssetList;

                return _AllAssetList?.Where(x => (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)) ||
                (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))).ToList();
            }
        }

        public event EventHandler<Page> OnPushPage;
        /// <summary>
        /// Raised only after the server confirms the add and the success alert is closed.
        /// </summary>
        public event EventHandler OnAssetAdded;
        #endregion


        private bool _isFilter;
        public bool IsFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
                // Search title while the filter panel is open, add-assets title otherwise.
                this.PageTitle = value ? Resources.AppResource.AssetSearch : Resources.AppResource.AddAssets;
                OnPropertyChanged(nameof(IsFilter));
            }
        }

        public ICommand FilterToggleCommand => new Command(() =>
        {
            this.IsFilter = !this.IsFilter;
        });

        private string _assetCode;
        public string AssetCode
        {
            get { return _assetCode; }
            set
            {
                _assetCode = value;
                OnPropertyChanged(nameof(AssetCode));
            }
        }

        public ICommand QRScanCommand => new Command(() =>
        {
            var cameraPage = new AssetScannerPage();
            // Subscribes on each new scanner page; the handler fills the code and reloads.
            cameraPage.AssetFounded += AssetScanner_AssetFounded;
            OnPushPage?.Invoke(this, cameraPage);
        });

        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            this.AssetCode = e.code;
            this.IsFilter = false;
            // codeOnly sends null for the GFMIS number, so only the scanned code is searched.
            LoadData(true);
        }

        private string _assetNumberGFMIS;
        public string AssetNumberGFMIS
        {
            get { return _assetNumberGFMIS; }
            set
            {
                _assetNumberGFMIS = value;
                OnPropertyChanged(nameof(AssetNumberGFMIS));
            }
        }

        public ICommand SearchCommand => new Command(() =>
        {
            // Ignores taps while a request is running.
            if (!_isLoading)
            {
                IsFilter = false;
                LoadData();
            }
        });

        public ICommand ClearCommand => new Command(() =>
        {
            ClearFilter();
        });

        /// <summary>
        /// Clears only the search inputs; the current results and FilterText stay.
        /// </summary>
        private void ClearFilter()
        {
            this.AssetCode = null;
            this.AssetNumberGFMIS = null;
        }

        public ICommand AddCommand => new Command(() =>
        {
            if (!_isLoading)
                AddAssetAsync();
        });

        public ICommand ViewAssetDetailCommand => new Command<ERPAsset>((asset) =>
        {
            OnPushPage?.Invoke(this, new AssetInformationPage(asset, readOnly: true));
        });

        public AssetMaintenanceFormAddItemsPageViewModel(ERPAssetMaintenanceForm maintenanceForm)
        {
            this.IsFilter = true;
            _maintenanceForm = maintenanceForm;
        }

        /// <summary>
        /// The list and paging are reset before the result is checked, so a failed search leaves
        /// nothing displayed. On an error with a response, the full list is also emptied and the
        /// message shown.
        /// </summary>
        private async void LoadData(bool codeOnly = false)
        {
            this.IsLoading = true;
            // Scopes the search to the form's requesting organization and the form's own id.
            var erpResult = await ErpApiServices.GetAssetListForMaintenanceFormAsync(this.AssetCode,
                codeOnly ? null : this.AssetNumberGFMIS, _maintenanceForm.RequestOrganizationId, _maintenanceForm.Id);
            this.IsLoading = false;
            this.AssetList = new ObservableCollection<ERPAssetSelector>();
            index = 0;
            this.IsDisplayAll = false;

            if (erpResult != null && erpResult.Result == 0)
            {
                _AllAssetList = erpResult.Data;

                //Paging display
                DisplayMoreAssets();
            }
            else if (erpResult != null)
            {
                _AllAssetList = new List<ERPAsset>();
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, erpResult.Message, Resources.AppResource.Close);
            }
        }

        #region Paging display
        /// <summary>
        /// The view calls this as items appear; the next page loads only when the appearing item is
        /// the last one shown, compared by asset id.
        /// </summary>
        public void CheckNeedMoreDisplay(ERPAssetSelector appearingItem)
        {
            var lastItem = _assetList.LastOrDefault();
            if (lastItem != null && appearingItem.ERPAsset.id == lastItem.ERPAsset.id)
            {
                DisplayMoreAssets();
            }
        }

        /// <summary>
        /// With 45 filtered assets, successive calls show 20 (index 20), 20 more (index 40), then 5
        /// (index 45). The next call gets an empty page and sets IsDisplayAll, which stops further
        /// loading.
        /// </summary>
        private void DisplayMoreAssets()
        {
            if (IsDisplayAll)
                return;

            var displayList = this._FilteredAssetList?.Skip(index)?.Take(displayLength);
            if (displayList != null && displayList.Count() > 0)
            {
                displayList.ForEach(x => AssetList.Add(new ERPAssetSelector(x)));
                index += displayList.Count();
            }
            else
            {
                IsDisplayAll = true;
            }
        }
        #endregion

        /// <summary>
        /// Sends the ids of the selected entries among those currently displayed. With nothing
        /// selected it alerts and makes no call.
        /// </summary>
        private async void AddAssetAsync()
        {
            if (_assetList == null || !_assetList.Any(x => x.IsSelected))
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, Resources.AppResource.PleaseSelectAssetForAdd, Resources.AppResource.Close);
                return;
            }

            this.IsLoading = true;
            var erpResult = await ErpApiServices.AddMaintenanceFormItemAsync(_maintenanceForm.Id, _assetList.Where(x => x.IsSelected).Select(x => x.ERPAsset.id).ToArray());
            this.IsLoading = false;

            if (erpResult != null && erpResult.Result == 0)
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, Resources.AppResource.AddAssetSuccess, Resources.AppResource.Close);
                OnAssetAdded?.Invoke(this, EventArgs.Empty);
            }
            else if (erpResult != null && !string.IsNullOrEmpty(erpResult.Message))
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, erpResult.Message, Resources.AppResource.Close);
            }
        }
    }
}
