/*
 * Backs a page that searches ERP assets and adds the chosen ones to one requisition. The user sets
 * criteria (asset code, type, class and receive-date range) or scans a code, and LoadData fetches
 * the matching assets into _AllAssetList. DisplayMoreAssets then feeds AssetList 20 rows at a
 * time, and CheckNeedMoreDisplay asks for the next batch when the last shown row appears.
 * FilterText narrows the already fetched list by code or brand without a new call, and restarts
 * paging through the shared index and isDisplayAll fields. Pages are shown only by raising
 * OnPushPage, and a successful AddAssetAsync raises OnAssetAdded.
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
    /// <summary>
    /// Every bindable property raises OnPropertyChanged from its setter, and several setters also
    /// update dependent display properties, so these should be set through the property rather than
    /// the field.
    /// </summary>
    public class AssetRequisitionAddItemsPageViewModel : BaseViewModel
    {
        #region --Properties

        /// <summary>
        /// Starts as AssetSearch to match the constructor setting IsFilter to true.
        /// </summary>
        string _pageTitle = AppResource.AssetSearch;
        public string PageTitle { get => _pageTitle; set { _pageTitle = value; OnPropertyChanged(nameof(PageTitle)); } }

        string _filterText;
        public string FilterText
        {
            get => _filterText;
            set
            {
                _filterText = value;
                OnPropertyChanged(nameof(FilterText));

                // Change filter Text for reset displal more assets
                isDisplayAll = false;
                index = 0;
                // Paging must be reset before DisplayMoreAssets runs, or a stale isDisplayAll
                // would make it return at once. The existing collection is cleared in place and
                // refilled with the first 20 matches from the last fetched data, with no new API
                // call.
                AssetList?.Clear();
                DisplayMoreAssets();
            }
        }

        ObservableCollection<ERPAssetSelector> _assetList = new ObservableCollection<ERPAssetSelector>();
        public ObservableCollection<ERPAssetSelector> AssetList { get => _assetList; set { _assetList = value; OnPropertyChanged(nameof(AssetList)); } }

        bool _isLoading;
        public bool IsLoading { get => _isLoading; set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); } }

        bool _isFilter;
        public bool IsFilter
        {
            get => _isFilter;
            set
            {
                _isFilter = value;
                // PageTitle follows IsFilter: true gives AssetSearch and false gives AddAssets.
                PageTitle = value ? AppResource.AssetSearch : AppResource.AddAssets;
                OnPropertyChanged(nameof(IsFilter));
            }
        }
        /// <summary>
        /// Each read of a command property builds a new Command instance.
        /// </summary>
        public ICommand FilterToggleCommand { get => new Command(() => { IsFilter =  !IsFilter; }); }

        string _assetCode;
        public string AssetCode { get => _assetCode; set { _assetCode = value; OnPropertyChanged(nameof(AssetCode)); } }
        /// <summary>
        /// Opens the scanner through OnPushPage and listens for AssetFounded to receive the scanned
        /// asset.
        /// </summary>
        public ICommand QRScanCommand { get => new Command(() => { AssetScannerPage assetScanner = new AssetScannerPage(); assetScanner.AssetFounded += AssetScanner_AssetFounded; OnPushPage?.Invoke(this, assetScanner); }); }

        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            // A scan starts a code-only search: LoadData(true) sends just this code, leaving the
            // type, class and date criteria set but unused for that call.
            AssetCode = e.code;

            IsFilter = false;
            LoadData(true);
        }

        string _assetTypeText = AppResource.All;
        public string AssetTypeText { get => _assetTypeText; set { _assetTypeText = value; OnPropertyChanged(nameof(AssetTypeText)); } }
        Color _assetTypeTextColor = Color.Gray;
        public Color AssetTypeTextColor { get => _assetTypeTextColor; set { _assetTypeTextColor = value; OnPropertyChanged(nameof(AssetTypeTextColor)); } }

        string _assetTypeIcon = "fas-chevron-down";
        public string AssetTypeIcon { get => _assetTypeIcon; set { _assetTypeIcon = value; OnPropertyChanged(nameof(AssetTypeIcon)); } }
        Color _assetTypeIconColor = Color.Gray;
        public Color AssetTypeIconColor { get => _assetTypeIconColor; set { _assetTypeIconColor = value; OnPropertyChanged(nameof(AssetTypeIconColor)); } }

        ERPType _selectedAssetType;
        public ERPType SelectedAssetType
        {
            get => _selectedAssetType;
            set
            {
                _selectedAssetType = value;
                OnPropertyChanged(nameof(SelectedAssetType));

                // With no type the picker shows AppResource.All in gray with a chevron; a chosen
                // type shows its name in black with a red times icon that clears it.
                AssetTypeText = value != null ? value.Name : AppResource.All;
                AssetTypeTextColor = value != null ? Color.Black : Color.Gray;

                AssetTypeIcon = (value != null) ? "fas-times" : "fas-chevron-down";
                AssetTypeIconColor = (value != null) ? Color.Red : Color.Gray;

                // Check to if it is not selected or if it is selected and has a different AssetType than the selected AssetClass
                if (value == null || (_selectedAssetClass != null && _selectedAssetClass.AssetTypeId != value.Id))
                {
                    // Keeps the class consistent with the type. For example, a class with
                    // AssetTypeId 3 is kept when type 3 is chosen again but cleared when type 5 is
                    // chosen, and it is always cleared when the type is cleared.
                    SelectedAssetClass = null;
                }

                // Set Class BackColor
                AssetClassBackColor = value != null ? default(Color) : Color.WhiteSmoke;

                // Update Class Background
                UpdateAssetClassIcon();
            }
        }
        public ICommand AssetTypeSelectCommand { get => new Command(() => { CheckLoadAssetTypeAndPushPage(); }); }
        /// <summary>
        /// With no type selected a tap opens the picker; otherwise the tap clears the type, and the
        /// setter then clears the class too.
        /// </summary>
        public ICommand AssetTypeToggleCommand
        {
            get => new Command(() =>
            {
                if (_selectedAssetType == null)
                {
                    CheckLoadAssetTypeAndPushPage();
                }
                else
                {
                    SelectedAssetType = null;
                }
            });
        }

        bool _isAssetTypeLoaded;
        List<ERPType> _assetTypes;
        /// <summary>
        /// Asset types are fetched only until one call succeeds, then the cached list is reused. A
        /// failed call leaves _isAssetTypeLoaded false so the next tap retries, but the list page
        /// is still pushed with whatever _assetTypes holds.
        /// </summary>
        private async void CheckLoadAssetTypeAndPushPage()
        {
            if (!_isAssetTypeLoaded)
            {
                IsLoading = true;
                // GET API Asset Type
                var apiResult = await ErpApiServices.GetAssetTypesAsync();
                IsLoading = false;
                // All API results here treat Result == 0 as success.
                if (apiResult != null && apiResult.Result == 0)
                {
                    _isAssetTypeLoaded = true;
                    _assetTypes = apiResult.Data;
                }
            }

            // Set List
            var page = new AssetTypeListPage(_assetTypes);
            page.AssetTypeSelected += AssetTypeListPage_AssetTypeSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void AssetTypeListPage_AssetTypeSelected(object sender, ERPType e)
        {
            SelectedAssetType = e;
        }

        string _assetClassText = AppResource.All;
        public string AssetClassText { get => _assetClassText; set { _assetClassText = value; OnPropertyChanged(nameof(AssetClassText)); } }
        Color _assetClassTextColor = Color.Gray;
        public Color AssetClassTextColor { get => _assetClassTextColor; set { _assetClassTextColor = value; OnPropertyChanged(nameof(AssetClassTextColor)); } }

        string _assetClassIcon = "fas-chevron-down";
        public string AssetClassIcon { get => _assetClassIcon; set { _assetClassIcon = value; OnPropertyChanged(nameof(AssetClassIcon)); } }
        Color _assetClassIconColor = Color.Gray;
        public Color AssetClassIconColor { get => _assetClassIconColor; set { _assetClassIconColor = value; OnPropertyChanged(nameof(AssetClassIconColor)); } }

        Color _assetClassBackColor = Color.WhiteSmoke;
        public Color AssetClassBackColor { get => _assetClassBackColor; set { _assetClassBackColor = value; OnPropertyChanged(nameof(AssetClassBackColor)); } }


        ERPClass _selectedAssetClass;
        public ERPClass SelectedAssetClass
        {
            get => _selectedAssetClass;
            set
            {
                _selectedAssetClass = value;
                OnPropertyChanged(nameof(SelectedAssetClass));

                AssetClassText = value != null ? value.Name : AppResource.All;
                AssetClassTextColor = value != null ? Color.Black : Color.Gray;

                UpdateAssetClassIcon();
            }
        }

        private void UpdateAssetClassIcon()
        {
            // The times icon clears a chosen class. The chevron appears when only a type is
            // chosen, and no icon appears when there is no type, because the class picker needs a
            // type first.
            AssetClassIcon = _selectedAssetClass != null ? "fas-times" : _selectedAssetType != null ? "fas-chevron-down" : null;
            AssetClassIconColor = _selectedAssetClass != null ? Color.Red : _selectedAssetType != null ? Color.Gray : default(Color);
        }

        public ICommand AssetClassSelectCommand { get => new Command(() => { CheckLoadAssetClassAndPushPage(); }); }
        public ICommand AssetClassToggleCommand
        {
            get => new Command(() =>
            {
                if (_selectedAssetClass == null)
                {
                    CheckLoadAssetClassAndPushPage();
                }
                else
                {
                    SelectedAssetClass = null;
                }
            });
        }

        bool _isAssetClassLoaded;
        List<ERPClass> _assetClasses;
        /// <summary>
        /// Classes are fetched once for all types and cached. Each time the picker opens they are
        /// filtered to the selected type's Id, and an empty list is used if nothing was ever
        /// loaded.
        /// </summary>
        private async void CheckLoadAssetClassAndPushPage()
        {
            // Without a selected type the tap does nothing, so no class page is shown.
            if (_selectedAssetType == null) return;

            if (!_isAssetClassLoaded)
            {
                IsLoading = true;
                // GET API Asset Class
                var apiResult = await ErpApiServices.GetClassesAsync();
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _isAssetClassLoaded = true;
                    _assetClasses = apiResult.Data;
                }
            }

            // Set List
            var page = new AssetClassListPage(_assetClasses?.Where(x => x.AssetTypeId == _selectedAssetType.Id).ToList() ?? new List<ERPClass>());
            page.AssetClassSelected += AssetClassListPage_AssetClassSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void AssetClassListPage_AssetClassSelected(object sender, ERPClass e)
        {
            SelectedAssetClass = e;
        }

        // Receive Date
        DateTime? _receiveDateFrom;
        public DateTime? ReceiveDateFrom 
        { 
            get => _receiveDateFrom; 
            set 
            { 
                _receiveDateFrom = value; 
                OnPropertyChanged(nameof(ReceiveDateFrom));

                // Gray marks an empty date and black a chosen one.
                ReceiveDateFromTextColor = (value == null) ? Color.Gray : Color.Black;
            }
        }

        Color _receiverDateFromTextColor = Color.Gray;
        public Color ReceiveDateFromTextColor { get => _receiverDateFromTextColor; set { _receiverDateFromTextColor = value; OnPropertyChanged(nameof(ReceiveDateFromTextColor)); } }

        DateTime? _receiveDateTo;
        public DateTime? ReceiveDateTo 
        { 
            get => _receiveDateTo; 
            set 
            { 
                _receiveDateTo = value; 
                OnPropertyChanged(nameof(ReceiveDateTo));

                ReceiveDateToTextColor = (value == null) ? Color.Gray : Color.Black;
            } 
        }

        Color _receiverDateToTextColor = Color.Gray;
        public Color ReceiveDateToTextColor { get => _receiverDateToTextColor; set { _receiverDateToTextColor = value; OnPropertyChanged(nameof(ReceiveDateToTextColor)); } }


        // Command
        public ICommand SearchCommand { get => new Command(() => { if (!_isLoading) { IsFilter = false; LoadData(); }}); }
        public ICommand ClearCommand { get => new Command(() => { ClearFilter(); }); }
        /// <summary>
        /// Resets only the search criteria; the current results and FilterText are left as they
        /// are. Clearing the type already clears the class through its setter.
        /// </summary>
        private void ClearFilter()
        {
            AssetCode = null;
            SelectedAssetType = null;
            SelectedAssetClass = null;
            ReceiveDateFrom = null;
            ReceiveDateTo = null;
        }
        /// <summary>
        /// Taps are ignored while any call is running, so the add request cannot be sent twice in
        /// parallel.
        /// </summary>
        public ICommand AddCommand { get => new Command(() => { if (!_isLoading) AddAssetAsync(); }); }
        /// <summary>
        /// The asset is passed to the information page together with true.
        /// </summary>
        public ICommand ViewAssetDetailCommand { get => new Command<ERPAsset>((asset) => { OnPushPage?.Invoke(this, new AssetInformationPage(asset, true)); }); }


        #endregion

        #region --Events

        /// <summary>
        /// The view model never navigates itself; the subscriber must push the page it receives.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        public event EventHandler OnAssetAdded;

        #endregion

        #region --Constructors
        int _requisitionId;
        /// <summary>
        /// The requisition id is sent with every asset-list and add call, and the page opens in
        /// filter mode.
        /// </summary>
        public AssetRequisitionAddItemsPageViewModel(int requisitionId)
        {
            IsFilter = true;
            _requisitionId = requisitionId;
        }

        List<ERPAsset> _AllAssetList { get; set; }

        /// <summary>
        /// Computed again on every read. An empty filter returns _AllAssetList itself; otherwise
        /// assets match if their code or assetSpecBrand contains the text, ignoring case. For
        /// example, "ab" matches code "XAB-1" or brand "Fab". The result is null when nothing has
        /// been fetched yet.
        /// </summary>
        List<ERPAsset> _FilteredAssetList
        {
            get
            {
                if (string.IsNullOrEmpty(_filterText))
                {
                    return _AllAssetList;
                }

                return _AllAssetList?.Where(x => (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)) || (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))).ToList();
            }
        }

        /// <summary>
        /// With codeOnly true only AssetCode goes to the server. Otherwise the dates, class Id and
        /// type Id are sent as well, and a null selection sends null for that criterion.
        /// </summary>
        async void LoadData(bool codeOnly = false)
        {
            IsLoading = true;
            var apiResult = await ErpApiServices.GetAssetListForRequisitionAsync(_requisitionId, AssetCode, codeOnly ? null : ReceiveDateFrom, 
                codeOnly ? null : ReceiveDateTo, codeOnly ? null : _selectedAssetClass?.Id, codeOnly ? null : _selectedAssetType?.Id);

            IsLoading = false;

            // AssetList is replaced with a new collection and paging is reset before the result is
            // checked, so the previous rows disappear even when the call fails.
            AssetList = new ObservableCollection<ERPAssetSelector>();
            index = 0;
            isDisplayAll = false;
            // On success the first page of the new data is shown. On a failed result the data is
            // emptied and the server message is shown. When apiResult is null, _AllAssetList keeps
            // the old data while the visible list stays empty.
            if (apiResult != null && apiResult.Result == 0)
            {
                _AllAssetList = apiResult.Data;

                // Display
                DisplayMoreAssets();
            }
            else if (apiResult != null)
            {
                _AllAssetList = new List<ERPAsset>();
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, apiResult.Message, AppResource.Close);
            }
        }

        #region --More Data(Lazy Load) Region
        /// <summary>
        /// Check Need More Display
        /// </summary>
        /// <param name="appearingItem">Asset Item of Appearing Item</param>
        public void CheckNeedMoreDisplay(ERPAssetSelector appearingItem)
        {
            // Is it last item?
            ERPAssetSelector lastItem = _assetList.LastOrDefault();
            // Only the row matching the last loaded item by ERPAsset.id triggers the next batch,
            // so scrolling to the end loads 20 more.
            if (lastItem != null && appearingItem.ERPAsset.id == lastItem.ERPAsset.id)
            {
                // Display More Asset
                DisplayMoreAssets();
            }
        }

        /// <summary>
        /// Batch size for each DisplayMoreAssets call.
        /// </summary>
        int displayLength = 20;
        /// <summary>
        /// index counts rows already taken from _FilteredAssetList. isDisplayAll turns true once a
        /// batch comes back empty, and stops further loading until LoadData or FilterText resets
        /// it.
        /// </summary>
        int index = 0;
        bool isDisplayAll = false;

        private void DisplayMoreAssets()
        {
            if (isDisplayAll) return;

            // display 20 items
            var temp = _FilteredAssetList?.Skip(index).Take(displayLength);
            // With 45 filtered assets, calls add 20, 20 and 5 rows, leaving index at 45. The
            // fourth call finds nothing and sets isDisplayAll.
            if (temp != null && temp.Count() > 0)
            {
                // Add to list
                temp.ForEach(x => AssetList.Add(new ERPAssetSelector(x, false)));
                // index start on next data
                index += temp.Count();
            }
            else
            {
                // display all
                isDisplayAll = true;
            }
        }
        #endregion

        #endregion

        /// <summary>
        /// Selection is read from the rows loaded into AssetList so far, and the ERPAsset ids of
        /// the selected rows are sent as one array.
        /// </summary>
        private async void AddAssetAsync()
        {
            // With nothing selected the user is told to pick assets, and no call is made.
            if (_assetList == null || !_assetList.Any(x => x.IsSelected))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.PleaseSelectAssetForAdd, AppResource.Close);
                return;
            }

            IsLoading = true;
            var apiResult = await ErpApiServices.AddRequisitionItemAsync(_requisitionId, _assetList.Where(x => x.IsSelected).Select(x => x.ERPAsset.id).ToArray());
            IsLoading = false;

            // On success the user is told the assets were added and OnAssetAdded is raised. A
            // failure with a message shows that message, and a null result or empty message shows
            // nothing.
            if (apiResult != null && apiResult.Result == 0)
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetSuccess, AppResource.Close);
                OnAssetAdded?.Invoke(this, EventArgs.Empty);
            }
            else if (apiResult != null && !string.IsNullOrEmpty(apiResult.Message))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, apiResult.Message, AppResource.Close);
            }
        }
    }
}
