/*
 * Searches the assets that can be added to an asset transfer, shows them page by page in a
 * bindable list, and posts the user's selections back to the server. A search, or a code read by
 * the scanner page, runs LoadData. LoadData queries ErpApiServices with the transfer's id and
 * source organization and keeps the whole result in _AllAssetList. DisplayMoreAssets then appends
 * the next slice of that list, as narrowed by FilterText, to AssetList. The view calls
 * CheckNeedMoreDisplay as rows appear so that more rows load while scrolling, and the fields index
 * and isDisplayAll track how far that paging has gone. AddCommand posts the ids of the selected
 * rows, and OnPushPage hands new pages to whoever subscribes to it.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileTAv4.ViewModels
{
    public class AssetTransferAddItemsPageViewModel : BaseViewModel
    {
        private string _pageTitle = AppResource.AssetSearch;
        public string PageTitle
        {
            get { return _pageTitle; }
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        public event EventHandler<Page> OnPushPage;
        public event EventHandler OnAssetAdded;

        private ObservableCollection<ERPAssetSelector> _assetList = new ObservableCollection<ERPAssetSelector>();
        private string _filterText;

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                _filterText = value;
                OnPropertyChanged(nameof(FilterText));
                // Changing the filter restarts paging over the already loaded list without calling
                // the server. If nothing has loaded yet, the filtered list is null, so
                // DisplayMoreAssets just marks everything as displayed.
                isDisplayAll = false;
                index = 0;
                AssetList?.Clear();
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
        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool _isFilter = false;
        public bool IsFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
                // The constructor sets IsFilter to true, so the page opens with the AssetSearch
                // title. Each search sets it back to false, which shows the AddAssets title.
                PageTitle = value ? AppResource.AssetSearch : AppResource.AddAssets;
                OnPropertyChanged(nameof(IsFilter));
            }
        }

        public ICommand FilterToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    IsFilter = !IsFilter;
                });
            }
        }

        private string _assetCode = "";
        public string AssetCode
        {
            get { return _assetCode; }
            set
            {
                _assetCode = value;
                OnPropertyChanged(nameof(AssetCode));
            }
        }
        public ICommand QRScanCommand
        {
            get
            {
                return new Command(() =>
                {
                    var scanner = new AssetScannerPage();
                    // When the scanner reports an asset, its code becomes AssetCode and a
                    // code-only load runs, which sends no GFMIS number.
                    scanner.AssetFounded += AssetScanner_AssetFounded;
                    OnPushPage?.Invoke(this, scanner);
                });
            }
        }
        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            AssetCode = e.code;
            IsFilter = false;
            LoadData(true);
        }
        private string _assetNumberGFMIS = "";
        public string AssetNumberGFMIS
        {
            get { return _assetNumberGFMIS; }
            set
            {
                _assetNumberGFMIS = value;
                OnPropertyChanged(nameof(AssetNumberGFMIS));
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Skipping the command while a request is pending keeps two loads from
                    // overlapping.
                    if (!_isLoading)
                    {
                        IsFilter = false;
                        LoadData();
                    }
                });
            }
        }

        public ICommand ClearCommand
        {
            get
            {
                return new Command(() =>
                {
                    ClearFilter();
                });
            }
        }

        private void ClearFilter()
        {
            // Only the two search fields are reset. The results already shown stay in place.
            AssetCode = "";
            AssetNumberGFMIS = "";
        }

        public ICommand AddCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!_isLoading)
                    {
                        AddAssetAsync();
                    }
                });
            }
        }
        public ICommand ViewAssetDetailCommand
        {
            get
            {
                return new Command<ERPAsset>((asset) =>
                {
                    OnPushPage?.Invoke(this, new AssetInformationPage(asset, true));
                });
            }
        }
        /// <summary>
        /// Holds the full result of the last load. It stays null until the server first returns a
        /// result.
        /// </summary>
        private List<ERPAsset> _AllAssetList { get; set; }
        /// <summary>
        /// Keeps assets whose code or assetSpecBrand contains the filter text, ignoring case. With
        /// an empty filter it returns _AllAssetList itself rather than a copy.
        /// </summary>
        private List<ERPAsset> _FilteredAssetList
        {
            get
            {
                if (string.IsNullOrEmpty(_filterText))
                    return _AllAssetList;

                return _AllAssetList?
                    .Where(x => (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)) ||
                               (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)))
                    .ToList();
            }
        }

        /// <summary>
        /// index counts the rows already appended, and displayLength is the page size. With 45
        /// results, three calls add 20, 20 and 5 rows (index 20, 40, 45), and a fourth call finds
        /// nothing, so it sets isDisplayAll.
        /// </summary>
        int index = 0;
        bool isDisplayAll = false;
        int displayLength = 20;
        ERPAssetTransfer _transfer;

        public AssetTransferAddItemsPageViewModel(ERPAssetTransfer transfer)
        {
            IsFilter = true;
            _transfer = transfer;
        }
        /// <summary>
        /// codeOnly drops AssetNumberGFMIS from the query, so only AssetCode is sent.
        /// </summary>
        private async void LoadData(bool codeOnly = false)
        {
            // Without a source organization no query is made. Paging is marked as finished so
            // scrolling adds nothing, and the current list is left as it is.
            if (!_transfer.SourceOrganizationId.HasValue)
            {
                index = 0;
                isDisplayAll = true;
                return;
            }
            IsLoading = true;
            var res = await ErpApiServices.GetAssetListForAssetTransferForm(_transfer.Id
                                                                            , AssetCode
                                                                            , codeOnly ? null : AssetNumberGFMIS
                                                                            , _transfer.SourceOrganizationId.Value);
            IsLoading = false;
            // Clear old asset list
            AssetList = new ObservableCollection<ERPAssetSelector>();
            index = 0;
            isDisplayAll = false;

            // A Result of 0 counts as success. Any other result empties the source list and shows
            // the server's message. When res is null no alert is shown and _AllAssetList keeps its
            // earlier contents.
            if (res != null && res.Result == 0)
            {
                _AllAssetList = res.Data;
                DisplayMoreAssets();
            }
            else if (res != null)
            {
                _AllAssetList = new List<ERPAsset>();
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, res.Message, AppResource.Close);
            }
        }
        public void CheckNeedMoreDisplay(ERPAssetSelector appearingItem)
        {
            // A new page is appended only when the row appearing is the current last row, compared
            // by asset id. An empty list never triggers one.
            var last = _assetList.LastOrDefault();
            if (last != null && appearingItem.ERPAsset.id == last.ERPAsset.id)
            {
                DisplayMoreAssets();
            }
        }
        private void DisplayMoreAssets()
        {
            if (isDisplayAll)
                return;


            // more is a deferred query, so Count and ForEach each evaluate the skip, take and
            // filter again over _AllAssetList.
            var more = _FilteredAssetList?.Skip(index).Take(displayLength);
            if (more != null && more.Count() > 0)
            {
                more.ForEach(x =>
                {
                    AssetList.Add(new ERPAssetSelector(x, false));
                });
                index += more.Count();
            }
            else
            {
                isDisplayAll = true;
            }

        }
        private async void AddAssetAsync()
        {
            // Only rows already appended to the list can be selected, so at least one of them must
            // be marked before anything is sent.
            if (_assetList == null || _assetList.Any(x => x.IsSelected) == false)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.PleaseSelectAssetForAdd, AppResource.Close);
                return;
            }

            IsLoading = true;
            // The ids of the selected rows are posted in one call for this transfer.
            var res = await ErpApiServices.PostAssetTransferFormItem(_transfer.Id, _assetList.Where(x => x.IsSelected).Select(x => x.ERPAsset.id).ToArray());
            IsLoading = false;
            if (res != null && res.Result == 0)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetSuccess, AppResource.Close);
                // Listeners learn of the addition only on success. A failure whose message is
                // empty shows no alert at all.
                OnAssetAdded?.Invoke(this, EventArgs.Empty);
            }
            else if (res != null && !string.IsNullOrEmpty(res.Message))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, res.Message, AppResource.Close);
            }

        }
    }
}
