/*
 * Searches for assets that can go on one return form and adds the chosen ones to that form. A
 * search or a scan calls LoadData, which fetches the full result into _AllAssetList.
 * DisplayMoreAssets then moves the filtered list into AssetList twenty items at a time, and the
 * view asks for more through CheckNeedMoreDisplay as rows appear. FilterText narrows the cached
 * list without a new request. AddCommand sends the ids of the selected rows, and navigation is
 * handed to the view through OnPushPage.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using System.Windows.Input;

namespace MobileTAv4.ViewModels
{
    public class AssetReturnFormAddItemsPageViewModel : BaseViewModel
    {
        private string _pageTitle = AppResource.AssetSearch;
        public string PageTitle
        {
            get { return _pageTitle; }
            set { _pageTitle = value; OnPropertyChanged("PageTitle"); }
        }
        
        private bool _isLoading;
        public bool IsLoading 
        { 
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged("IsLoading"); }
        }

        /// <summary>
        /// index counts how many filtered items are already in AssetList. isDisplayAll stops paging
        /// once a page comes back empty. Both are reset on each new load and on each filter change.
        /// </summary>
        private int index;
        private bool isDisplayAll;

        private string _filterText;
        public string FilterText
        {
            get { return _filterText; }
            set 
            { 
                // A filter change restarts paging from zero over the already loaded list and makes
                // no server call. AssetList is cleared first so that rows already shown are not
                // added again.
                _filterText = value; OnPropertyChanged("FilterText");
                isDisplayAll = false; 
                index = 0; 
                AssetList?.Clear();
                DisplayMoreAssets(); 
            }
        }

        private ObservableCollection<ERPAssetSelector> _assetList = new ObservableCollection<ERPAssetSelector>();
        public ObservableCollection<ERPAssetSelector> AssetList 
        { 
            get { return _assetList; }
            set { _assetList = value; OnPropertyChanged("AssetList"); }
        }

        public event EventHandler<Page> OnPushPage;
        public event EventHandler OnAssetAdded;

        private List<ERPAsset> _AllAssetList { get; set; }
        /// <summary>
        /// An empty filter returns the whole cached list unchanged. Otherwise an asset matches when
        /// its code or assetSpecBrand contains the text in any letter case, so "ab" matches the
        /// code "XAB-1". The result is computed again on every access and is null before the first
        /// load.
        /// </summary>
        private List<ERPAsset> _FilteredAssetList => string.IsNullOrEmpty(_filterText) ? _AllAssetList : 
                _AllAssetList?.Where(x => (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))
                                       || (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))).ToList();

        private bool _isFilter = false;
        public bool IsFilter
        {
            get { return _isFilter; }
            // true is the filter-text mode with the AssetSearch title, and false uses the
            // AddAssets title. Search and scan both set it to false.
            set { _isFilter = value; PageTitle = value ? AppResource.AssetSearch : AppResource.AddAssets; OnPropertyChanged("IsFilter"); }
        }

        public ICommand FilterToggleCommand => new Command(() => IsFilter = !IsFilter);

        private string _assetCode;
        public string AssetCode
        {
            get { return _assetCode; }
            set { _assetCode = value; OnPropertyChanged("AssetCode"); }
        }

        public ICommand QRScanCommand => new Command(() =>
        {
            var assetsc = new AssetScannerPage();
            assetsc.AssetFounded += AssetScanner_AssetFounded;

            OnPushPage?.Invoke(this, assetsc);
        });

        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            AssetCode = e.code;
            IsFilter = false;
            // codeOnly leaves AssetNumberGFMIS out of the query, so only the scanned code is
            // searched.
            LoadData(codeOnly: true);
        }

        private string _assetNumberGFMIS;
        public string AssetNumberGFMIS
        {
            get { return _assetNumberGFMIS; }
            set { _assetNumberGFMIS = value; OnPropertyChanged("AssetNumberGFMIS"); }
        }

        

        public ICommand SearchCommand => new Command(() =>
        {
            // Ignored while a request is running, so two loads cannot overlap.
            if (!_isLoading)
            {
                IsFilter = false;
                LoadData(codeOnly: false);
            }
        });

        public ICommand ClearCommand => new Command(() => ClearFilter());

        private void ClearFilter()
        {
            AssetCode = null;
            AssetNumberGFMIS = null;
        }

        public ICommand AddCommand => new Command(() => 
        {
            if (!_isLoading)
                AddAssetAsync(); 
        });

        public ICommand ViewAssetDetailCommand => new Command<ERPAsset>((asset) =>
        {
            OnPushPage?.Invoke(this, new AssetInformationPage(asset, true));
        });

        ERPAssetReturnForm _returnForm;

        public AssetReturnFormAddItemsPageViewModel(ERPAssetReturnForm returnForm)
        {
            IsFilter = true;
            _returnForm = returnForm;
        }

        private async void LoadData(bool codeOnly = false)
        {
            IsLoading = true;


            // OrganizationId is null when the form has no TransferType, the form's source
            // organization for "I", and the current user's organization otherwise. _returnForm.Id
            // is read directly, so the form must not be null here.
            ErpApiResult<List<ERPAsset>>  _loaded = await ErpApiServices.GetAssetListForReturnFormAsync(
                AssetCode: AssetCode,
                AssetNumberGFMIS: codeOnly ? null : AssetNumberGFMIS,
                OrganizationId: _returnForm?.TransferType == null ? (int?)null : (_returnForm?.TransferType == "I" ? _returnForm?.SourceOrganizationId : (int?) ErpApiServices.User.OrganizationId),
                AssetChangeFormId : _returnForm.Id);

            IsLoading = false;
            
            // A new collection replaces the old one and notifies the view. The paging state is
            // reset before the first page is shown.
            AssetList = new ObservableCollection<ERPAssetSelector>();
            index = 0;
            isDisplayAll = false;

            // Result 0 means success. Any other result stores an empty list and shows the server
            // message. A null response leaves _AllAssetList as it was and shows no alert.
            if (_loaded != null && _loaded.Result == 0)
            {
                _AllAssetList = _loaded.Data;
                DisplayMoreAssets();
            }
            else if (_loaded != null)
            {
                _AllAssetList = new List<ERPAsset>();
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, _loaded.Message, AppResource.Close);
            }

        }

        public void CheckNeedMoreDisplay(ERPAssetSelector appearingItem)
        {
            var lastItem = _assetList.LastOrDefault();
            // More rows are added only when the row appearing is the last one currently shown,
            // matched by asset id.
            if ((lastItem != null) && (appearingItem.ERPAsset.id == lastItem.ERPAsset.id))
            {
                DisplayMoreAssets();
            }
        }

        private int displayLength = 20;
        private void DisplayMoreAssets()
        {
            if (isDisplayAll)
                return;
            // With 45 filtered assets, successive calls add 20, 20 and 5 rows as index goes 0, 20,
            // 40, 45. The fourth call finds nothing and sets isDisplayAll, so later calls return
            // at once until the next reset.
            var displayList = _FilteredAssetList?.Skip(index).Take(displayLength);

            if((displayList != null) && (displayList.Count() > 0))
            {
                displayList.ForEach(x => AssetList.Add(new ERPAssetSelector(x, false)));
                index += displayList.Count();
            }
            else
            {
                isDisplayAll = true;
            }
        }

        private async void AddAssetAsync()
        {
            // At least one selected row is required. Only rows already shown in AssetList can be
            // selected and sent.
            if (_assetList == null || !_assetList.Any(x=>x.IsSelected))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.PleaseSelectAssetForAdd, AppResource.Close);
                return;
            }

            IsLoading = true;

            var result = await ErpApiServices.AddReturnFormItemAsync(_returnForm.Id, _assetList.Where(x => x.IsSelected).Select(x => x.ERPAsset.id).ToArray());

            IsLoading = false;

            // On success the view is told through OnAssetAdded. On failure an alert appears only
            // when the result carries a message.
            if (result != null && result.Result == 0)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetSuccess, AppResource.Close);
                OnAssetAdded?.Invoke(this, EventArgs.Empty);
            }
            else if (result != null && !string.IsNullOrEmpty(result.Message))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
            }
        }

    }
}
