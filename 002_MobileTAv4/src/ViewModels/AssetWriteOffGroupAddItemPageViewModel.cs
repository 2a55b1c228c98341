/*
 * Searches ERP assets that can be written off and adds the chosen ones to one write-off group.
 * Search criteria are gathered from a filter panel, from the type and class pickers, or from a
 * scanned code. LoadData sends them to the ERP service and keeps the whole result.
 * DisplayMoreAssets then moves it into AssetList twenty rows at a time as the view scrolls, and
 * FilterText narrows the result locally without another server call. Pages are never pushed from
 * here; OnPushPage hands each page to the host view, and AddCommand sends the selected rows and
 * raises OnAssetAdded.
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
    public class AssetWriteOffGroupAddItemPageViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Starts as the search title; the constructor sets IsFilter to true, and that setter
        /// assigns this title again.
        /// </summary>
        private string _pageTitle = AppResource.AssetSearch;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged("PageTitle");
            }
        }

        private string _filterText;
        public string FilterText
        {
            get => _filterText;
            set
            {
                _filterText = value;
                OnPropertyChanged("FilterText");
                // The paging state has to be reset before DisplayMoreAssets runs: if isDisplayAll
                // stayed true the call would return at once, and a stale index would skip the
                // first rows of the newly filtered list.
                isDisplayAll = false;
                index = 0;
                // The existing collection is cleared in place, so the bound list keeps the same
                // instance; only LoadData replaces it.
                AssetList?.Clear();
                DisplayMoreAssets();
            }
        }

        /// <summary>
        /// Holds the latest server result. It stays null until a search returns a non-null
        /// response, and a failed response with a message replaces it with an empty list.
        /// </summary>
        private List<ERPAsset> _AllAssetList { get; set; }
        private List<ERPAsset> _FilteredAssetList
        {
            get
            {
                // An empty filter returns the stored list itself. Otherwise a new list is built on
                // every read, so DisplayMoreAssets reapplies the current text each time it pages.
                if (string.IsNullOrEmpty(_filterText))
                {
                    return _AllAssetList;
                }
                else
                {
                    //check filter with code and brand only
                    return _AllAssetList?.Where(x =>
                        (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))
                        || (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))
                    ).ToList();
                }
            }
        }

        /// <summary>
        /// Holds only the rows shown so far, wrapped as selectable items. LoadData replaces it and
        /// DisplayMoreAssets appends to it.
        /// </summary>
        private ObservableCollection<ERPAssetSelector> _assetList = new ObservableCollection<ERPAssetSelector>();
        public ObservableCollection<ERPAssetSelector> AssetList
        {
            get => _assetList;
            set
            {
                _assetList = value;
                OnPropertyChanged("AssetList");
            }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }

        /// <summary>
        /// A new Command is built each time the property is read. Taps are ignored while any
        /// request has IsLoading set.
        /// </summary>
        public ICommand AddCommand => new Command(() =>
        {
            if(!_isLoading) AddAssetAsync();
        });

        #endregion

        #region Event

        /// <summary>
        /// The host view subscribes and performs the navigation for every page this view model
        /// opens, including the scanner and both pickers.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        public event EventHandler OnAssetAdded;

        #endregion

        #region Action

        public ICommand ViewAssetDetailCommand => new Command<ERPAsset>((asset) =>
        {
            OnPushPage?.Invoke(this, new AssetInformationPage(asset, true));
        });

        private bool _isFilter;
        public bool IsFilter
        {
            get => _isFilter;
            set
            {
                _isFilter = value;
                // The title follows the panel state: the search title while the filter panel is
                // shown, the add-assets title while results are shown.
                PageTitle = value ? AppResource.AssetSearch : AppResource.AddAssets;
                OnPropertyChanged("IsFilter");
            }
        }
        public ICommand FilterToggleCommand => new Command(() =>
        {
            IsFilter = !IsFilter;
        });

        private string _assetCode;
        public string AssetCode
        {
            get => _assetCode;
            set
            {
                _assetCode = value;
                OnPropertyChanged("AssetCode");
            }
        }

        public ICommand QRScanCommand => new Command(() =>
        {
            AssetScannerPage page = new AssetScannerPage();
            // The handler is attached to this scanner page instance only; each scan command
            // creates a fresh page.
            page.AssetFounded += AssetScanner_AssetFounded;
            OnPushPage?.Invoke(this, page);
        });

        /// <summary>
        /// A scan searches by the scanned code alone: LoadData(true) ignores type, class, dates and
        /// the end-of-life flag, and the results panel is shown.
        /// </summary>
        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            AssetCode = e.code;
            IsFilter = false;
            LoadData(true);
        }

        #region AssetType

        private string _assetTypeText = AppResource.All;
        public string AssetTypeText
        {
            get => _assetTypeText;
            set
            {
                _assetTypeText = value;
                OnPropertyChanged("AssetTypeText");
            }
        }

        private Color _assetTypeTextColor = Color.Gray;
        public Color AssetTypeTextColor
        {
            get => _assetTypeTextColor;
            set
            {
                _assetTypeTextColor = value;
                OnPropertyChanged("AssetTypeTextColor");
            }
        }

        private string _assetTypeIcon = "fas-chevron-down";
        public string AssetTypeIcon
        {
            get => _assetTypeIcon;
            set
            {
                _assetTypeIcon = value;
                OnPropertyChanged("AssetTypeIcon");
            }
        }

        private Color _assetTypeIconColor = Color.Gray;
        public Color AssetTypeIconColor
        {
            get => _assetTypeIconColor;
            set
            {
                _assetTypeIconColor = value;
                OnPropertyChanged("AssetTypeIconColor");
            }
        }

        private ERPType _selectedAssetType;
        public ERPType SelectedAssetType
        {
            get => _selectedAssetType;
            set
            {
                _selectedAssetType = value;
                OnPropertyChanged("SelectedAssetType");
                // The display properties are derived here, so they can never disagree with the
                // selected type.
                AssetTypeText = value != null ? value.Name : AppResource.All;
                AssetTypeTextColor = value != null ? Color.Black : Color.Gray;
                AssetTypeIcon = value != null ? "fas-times" : "fas-chevron-down";
                AssetTypeIconColor = value != null ? Color.Red : Color.Gray;
                // The class belongs to a type, so it is cleared when the type is removed or when
                // the new type does not own it. For example, a class with AssetTypeId 3 survives a
                // switch to type 3 but is cleared by a switch to type 5.
                if (value == null || (_selectedAssetClass != null && _selectedAssetClass.AssetTypeId != value.Id)) SelectedAssetClass = null;
                // The class field keeps a WhiteSmoke background until a type is chosen.
                AssetClassBackColor = value != null ? default(Color) : Color.WhiteSmoke;
                // Called last because the class icon depends on both selections, and the class
                // setter may not have run above.
                UpdateAssetClassIcon();
            }
        }

        private bool _isAssetTypeLoaded;
        private List<ERPType> _assetTypes;

        public ICommand AssetTypeSelectCommand => new Command(() =>
        {
            CheckLoadAssetTypeAndPushPage();
        });

        /// <summary>
        /// A single button both opens and clears: with no type it opens the picker, and with a type
        /// it removes it, which also clears the class.
        /// </summary>
        public ICommand AssetTypeToggleCommand => new Command(() =>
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

        /// <summary>
        /// Loads the type list once and caches it. If the call fails (null or a non-zero Result)
        /// the flag stays false, so the next tap retries, and the picker is still pushed with
        /// whatever list is cached, possibly null.
        /// </summary>
        private async void CheckLoadAssetTypeAndPushPage()
        {
            if (!_isAssetTypeLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetTypesAsync();
                IsLoading = false;
                // Every service call in this class treats a Result of 0 as success.
                if (result != null
                    && result.Result == 0)
                {
                    _isAssetTypeLoaded = true;
                    _assetTypes = result.Data;
                }
            }

            var page = new AssetTypeListPage(_assetTypes);
            page.AssetTypeSelected += AssetTypeListPage_AssetTypeSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void AssetTypeListPage_AssetTypeSelected(object sender, ERPType e)
        {
            SelectedAssetType = e;
        }

        #endregion

        #region AssetClass

        private string _assetClassText = AppResource.All;
        public string AssetClassText
        {
            get => _assetClassText;
            set
            {
                _assetClassText = value;
                OnPropertyChanged("AssetClassText");
            }
        }

        private Color _assetClassTextColor = Color.Gray;
        public Color AssetClassTextColor
        {
            get => _assetClassTextColor;
            set
            {
                _assetClassTextColor = value;
                OnPropertyChanged("AssetClassTextColor");
            }
        }

        private string _assetClassIcon = "fas-chevron-down";
        public string AssetClassIcon
        {
            get => _assetClassIcon;
            set
            {
                _assetClassIcon = value;
                OnPropertyChanged("AssetClassIcon");
            }
        }

        private Color _assetClassIconColor = Color.Gray;
        public Color AssetClassIconColor
        {
            get => _assetClassIconColor;
            set
            {
                _assetClassIconColor = value;
                OnPropertyChanged("AssetClassIconColor");
            }
        }

        private ERPClass _selectedAssetClass;
        public ERPClass SelectedAssetClass
        {
            get => _selectedAssetClass;
            set
            {
                _selectedAssetClass = value;
                OnPropertyChanged("SelectedAssetClass");
                AssetClassText = value != null ? value.Name : AppResource.All;
                AssetClassTextColor = value != null ? Color.Black : Color.Gray;
                UpdateAssetClassIcon();
            }
        }

        private Color _assetClassBackColor = Color.WhiteSmoke;
        public Color AssetClassBackColor
        {
            get => _assetClassBackColor;
            set
            {
                _assetClassBackColor = value;
                OnPropertyChanged("AssetClassBackColor");
            }
        }

        private void UpdateAssetClassIcon()
        {
            // Three states: a clear icon in red when a class is set, a grey chevron when only a
            // type is set, and no icon when neither is set.
            AssetClassIcon = _selectedAssetClass != null ? "fas-times" : _selectedAssetType != null ? "fas-chevron-down" : null;
            AssetClassIconColor = _selectedAssetClass != null ? Color.Red : _selectedAssetType != null ? Color.Gray : default(Color);
        }

        private bool _isAssetClassLoaded;
        private List<ERPClass> _assetClasses;
        public ICommand AssetClassSelectCommand => new Command(() =>
        {
            CheckLoadAssetClassAndPushPage();
        });

        public ICommand AssetClassToggleCommand => new Command(() =>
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

        /// <summary>
        /// Does nothing until a type is chosen, so a class can only be picked within a type. All
        /// classes are fetched once, then narrowed to the current type on every open.
        /// </summary>
        private async void CheckLoadAssetClassAndPushPage()
        {
            if (_selectedAssetType == null) return;

            if (!_isAssetClassLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetClassesAsync();
                IsLoading = false;
                if (result != null
                    && result.Result == 0)
                {
                    _isAssetClassLoaded = true;
                    _assetClasses = result.Data;
                }
            }
            var list = _assetClasses?.Where(x => x.AssetTypeId == _selectedAssetType.Id).ToList();
            // If the class list has never loaded, the picker still opens with an empty list
            // instead of null.
            if (list == null) list = new List<ERPClass>();
            var page = new AssetClassListPage(list);
            page.AssetClassSelected += AssetClassListPage_AssetClassSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void AssetClassListPage_AssetClassSelected(object sender, ERPClass e)
        {
            SelectedAssetClass = e;
        }
        #endregion

        #region Filter Date

        private DateTime? _receiveDateFrom;
        public DateTime? ReceiveDateFrom
        {
            get => _receiveDateFrom;
            set
            {
                _receiveDateFrom = value;
                OnPropertyChanged("ReceiveDateFrom");
                // The date text turns black once a date is chosen and grey again when it is
                // cleared.
                ReceiveDateFromTextColor = value == null ? Color.Gray : Color.Black;
            }
        }

        private Color _receiverDateFromTextColor = Color.Gray;
        public Color ReceiveDateFromTextColor
        {
            get => _receiverDateFromTextColor;
            set
            {
                _receiverDateFromTextColor = value;
                OnPropertyChanged("ReceiveDateFromTextColor");
            }
        }

        private DateTime? _receiveDateTo;
        public DateTime? ReceiveDateTo
        {
            get => _receiveDateTo;
            set
            {
                _receiveDateTo = value;
                OnPropertyChanged("ReceiveDateTo");
                ReceiveDateToTextColor = value == null ? Color.Gray : Color.Black;
            }
        }

        private Color _receiverDateToTextColor = Color.Gray;
        public Color ReceiveDateToTextColor
        {
            get => _receiverDateToTextColor;
            set
            {
                _receiverDateToTextColor = value;
                OnPropertyChanged("ReceiveDateToTextColor");
            }
        }

        /// <summary>
        /// Starts as true. It is sent to the service as "Y" or "N", and a code-only search always
        /// sends "N".
        /// </summary>
        private bool _isLifeEndDate = true;
        public bool IsLifeEndDate
        {
            get => _isLifeEndDate;
            set
            {
                _isLifeEndDate = value;
                OnPropertyChanged("IsLifeEndDate");
            }
        }
        #endregion

        public ICommand SearchCommand => new Command(() =>
        {
            if (!_isLoading)
            {
                // Switches from the filter panel to the result list before the request starts;
                // taps are ignored while a load is running.
                IsFilter = false;
                LoadData();
            }
        });

        public ICommand ClearCommand => new Command(() =>
        {
            ClearFilter();
        });

        /// <summary>
        /// Clearing the type also clears the class through its setter. The end-of-life flag and the
        /// local FilterText are left as they are.
        /// </summary>
        private void ClearFilter()
        {
            AssetCode = null;
            SelectedAssetType = null;
            SelectedAssetClass = null;
            ReceiveDateFrom = null;
            ReceiveDateTo = null;
        }
        #endregion

        /// <summary>
        /// index counts the filtered rows already shown, isDisplayAll stops paging once a page
        /// comes back empty, and displayLength is the page size.
        /// </summary>
        int index = 0;
        bool isDisplayAll = false;
        int displayLength = 20;

        int _assetWriteOffId;
        int _assetWriteOffGroupId;

        #region Constructor 

        /// <summary>
        /// Both ids are kept for the service calls: the group id is also sent with every search,
        /// and both ids are sent when assets are added.
        /// </summary>
        public AssetWriteOffGroupAddItemPageViewModel(int assetWriteOffId, int assetWriteOffGroupId)
        {
            IsFilter = true;
            _assetWriteOffId = assetWriteOffId;
            _assetWriteOffGroupId = assetWriteOffGroupId;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Fetches the assets with the current criteria, or with the code alone when codeOnly is
        /// set, then shows the first page through the local filter.
        /// </summary>
        private async void LoadData(bool codeOnly = false)
        {
            IsLoading = true;

            var code = AssetCode;
            var startDate = codeOnly ? null : ReceiveDateFrom;
            var endDate = codeOnly ? null : ReceiveDateTo;
            var assetClassId = codeOnly ? null : _selectedAssetClass?.Id;
            var assetTypeId = codeOnly ? null : _selectedAssetType?.Id;
            // For example, a code-only search sends "N", and a normal search with IsLifeEndDate
            // true sends "Y".
            var isEndOfLifeDate = codeOnly ? "N" : IsLifeEndDate ? "Y" : "N";

            var result = await ErpApiServices.GetAssetListForWriteOffAsync(code, startDate, endDate, assetClassId, assetTypeId, isEndOfLifeDate, _assetWriteOffGroupId);
            IsLoading = false;
            // A new collection drops earlier rows and their selections. Paging is reset before the
            // first page is shown, and the current FilterText still applies to the new result.
            AssetList = new ObservableCollection<ERPAssetSelector>();
            index = 0;
            isDisplayAll = false;
            if (result != null && result.Result == 0)
            {
                _AllAssetList = result.Data;
                DisplayMoreAssets();
            }
            else if (result != null)
            {
                _AllAssetList = new List<ERPAsset>();
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
            }
        }

        /// <summary>
        /// Called by the view as each row appears. When the appearing row is the last one shown,
        /// matched by asset id, the next page is appended. For example, with 45 matches: rows 0 to
        /// 19 show first, reaching row 20 adds rows 20 to 39, then 40 to 44, and the next call
        /// finds nothing and sets isDisplayAll.
        /// </summary>
        public void CheckNeedMoreDisplay(ERPAssetSelector appearingItem)
        {
            var lastDisplayItem = _assetList.LastOrDefault();
            if (lastDisplayItem != null && appearingItem.ERPAsset.id == lastDisplayItem.ERPAsset.id)
            {
                DisplayMoreAssets();
            }
        }

        private void DisplayMoreAssets()
        {
            if (isDisplayAll) return;
            // Skip and Take are deferred over the list that the filter property returns for this
            // call, so Count and ForEach both walk the same slice.
            var displayList = _FilteredAssetList?.Skip(index).Take(displayLength);
            if (displayList != null && displayList.Count() > 0)
            {
                displayList.ForEach(x =>
                {
                    AssetList.Add(new ERPAssetSelector(x, false));
                });
                index += displayList.Count();
            }
            else
            {
                isDisplayAll = true;
            }
        }

        /// <summary>
        /// Only selected rows already loaded into AssetList are sent, by asset id. An empty
        /// selection shows an alert and makes no request. On success the confirmation alert is
        /// awaited before OnAssetAdded is raised; a failure with an empty message shows nothing.
        /// </summary>
        private async void AddAssetAsync()
        {
            if (_assetList == null || !_assetList.Any(x => x.IsSelected == true))
            {
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.PleaseSelectAssetForAdd, AppResource.Close);
                return;
            }
            IsLoading = true;
            var result = await ErpApiServices.AddAssetWriteOffItemAsync(_assetWriteOffId, _assetWriteOffGroupId, _assetList.Where(x => x.IsSelected == true).Select(x => x.ERPAsset.id).ToArray());
            IsLoading = false;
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
        #endregion
    }
}
