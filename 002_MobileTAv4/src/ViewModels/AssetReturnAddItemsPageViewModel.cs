/*
 * Lets the user pick assets to add to an asset return. A filter panel (asset code, type, class and
 * receive date range) drives a server query through ErpApiServices. The result is kept in
 * _AllAssetList, narrowed locally by FilterText, and appended to AssetList twenty rows at a time
 * as the list scrolls. Scanner, picker and detail pages are never navigated to here; each is
 * handed to the OnPushPage event for the owning view to push. Checked rows are sent with the
 * return id, and OnAssetAdded fires when the server accepts them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileTAv4.ViewModels;

public class AssetReturnAddItemsPageViewModel : BaseViewModel
{
    /// <summary>
    /// Raised with a page that the subscriber is expected to navigate to; with no subscriber, the
    /// scanner, pickers and detail view do nothing.
    /// </summary>
    public event EventHandler<Page> OnPushPage;
    /// <summary>
    /// Raised only after the add call returns Result 0 and the success alert has been dismissed.
    /// </summary>
    public event EventHandler OnAssetAdded;

    string _pageTitle = AppResource.AssetSearch;
    public string PageTitle
    {
        get => _pageTitle;
        set
        {
            _pageTitle = value;
            OnPropertyChanged(nameof(PageTitle));
        }
    }

    string _filterText;
    /// <summary>
    /// Changing the text never calls the server: it rewinds paging and rebuilds AssetList from the
    /// first page of matches in the already loaded list. isDisplayAll must be reset first, or an
    /// earlier exhausted list would block the new page; if nothing has been loaded yet, the
    /// filtered list is null and paging is simply marked complete.
    /// </summary>
    public string FilterText
    {
        get => _filterText;
        set
        {
            _filterText = value;
            OnPropertyChanged(nameof(FilterText));
            isDisplayAll = false;
            index = 0;
            AssetList?.Clear();
            DisplayMoreAssets();
        }
    }


    /// <summary>
    /// Holds only the rows paged in so far, not the full result; LoadData swaps in a new instance,
    /// so bindings depend on the change notification.
    /// </summary>
    ObservableCollection<ERPAssetSelector> _assetList = new ObservableCollection<ERPAssetSelector>();
    public ObservableCollection<ERPAssetSelector> AssetList
    {
        get => _assetList;
        set
        {
            _assetList = value;
            OnPropertyChanged(nameof(AssetList));
        }
    }

    bool _isLoading;
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            _isLoading = value;
            OnPropertyChanged(nameof(IsLoading));
        }
    }

    bool _isFilter;
    /// <summary>
    /// True shows the filter panel, false the result list; the title follows as AssetSearch or
    /// AddAssets.
    /// </summary>
    public bool IsFilter
    {
        get => _isFilter;
        set
        {
            _isFilter = value;
            PageTitle = value ? AppResource.AssetSearch : AppResource.AddAssets;
            OnPropertyChanged(nameof(IsFilter));
        }
    }
    public ICommand FilterToggleCommand => new Command(() =>
    {
        IsFilter = !IsFilter;
    });

    
    string _assetCode;
    public string AssetCode
    {
        get => _assetCode;
        set
        {
            _assetCode = value;
            OnPropertyChanged(nameof(AssetCode));
        }
    }

    /// <summary>
    /// A scanned asset's code becomes AssetCode and immediately runs a code-only search, switching
    /// to the result list.
    /// </summary>
    public ICommand QRScanCommand => new Command(() =>
    {
        AssetScannerPage page = new AssetScannerPage();
        page.AssetFounded += AssetScanner_AssetFounded;
        OnPushPage?.Invoke(this, page);
    });

    /// <summary>
    /// LoadData(true) sends null for dates, class and type, although those values stay set in the
    /// panel for the next full search.
    /// </summary>
    void AssetScanner_AssetFounded(object sender, ERPAsset e)
    {
        AssetCode = e.code;
        IsFilter = false;
        LoadData(true);
    }


    
    string _assetTypeText = AppResource.All;
    public string AssetTypeText
    {
        get => _assetTypeText;
        set
        {
            _assetTypeText = value;
            OnPropertyChanged(nameof(AssetTypeText));
        }
    }

    Color _assetTypeTextColor = Color.Gray;
    public Color AssetTypeTextColor
    {
        get => _assetTypeTextColor;
        set
        {
            _assetTypeTextColor = value;
            OnPropertyChanged(nameof(AssetTypeTextColor));
        }
    }

    string _assetTypeIcon = "fas-chevron-down";
    public string AssetTypeIcon
    {
        get => _assetTypeIcon;
        set
        {
            _assetTypeIcon = value;
            OnPropertyChanged(nameof(AssetTypeIcon));
        }
    }

    Color _assetTypeIconColor = Color.Gray;
    public Color AssetTypeIconColor
    {
        get => _assetTypeIconColor;
        set
        {
            _assetTypeIconColor = value;
            OnPropertyChanged(nameof(AssetTypeIconColor));
        }
    }
    
    ERPType _selectedAssetType;
    /// <summary>
    /// A set type shows its name in black with a red close icon; null shows All in gray with a
    /// chevron. The class picker's back color turns WhiteSmoke when no type is set, matching
    /// CheckLoadAssetClassAndPushPage, which does nothing without a type.
    /// </summary>
    public ERPType SelectedAssetType
    {
        get => _selectedAssetType;
        set
        {
            _selectedAssetType = value;
            OnPropertyChanged(nameof(SelectedAssetType));
            AssetTypeText = value != null ? value.Name : AppResource.All;
            AssetTypeTextColor = value != null ? Color.Black : Color.Gray;
            AssetTypeIcon = value != null ? "fas-times" : "fas-chevron-down";
            AssetTypeIconColor = value != null ? Color.Red : Color.Gray;

            // A class is kept only if it belongs to the new type: a class with AssetTypeId 3
            // survives choosing type Id 3 but is cleared by type Id 5 or by clearing the type.
            if (value == null || (_selectedAssetClass != null && _selectedAssetClass.AssetTypeId != value.Id))
            {
                SelectedAssetClass = null;
            }

            AssetClassBackColor = value != null ? default(Color) : Color.WhiteSmoke;
            UpdateAssetClassIcon();
        }
    }

    public ICommand AssetTypeSelectCommand => new Command(() =>
    {
        CheckLoadAssetTypeAndPushPage();
    });

    /// <summary>
    /// The same control opens the picker when empty and clears the choice when set, matching the
    /// chevron and close icons.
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

    bool _isAssetTypeLoaded = false;
    List<ERPType> _assetTypes;
    /// <summary>
    /// Types are fetched once; after a failed or null response the flag stays false so the next tap
    /// retries, but the picker page is still pushed with whatever _assetTypes holds, possibly null.
    /// </summary>
    async void CheckLoadAssetTypeAndPushPage()
    {
        if (!_isAssetTypeLoaded)
        {
            IsLoading = true;
            var response = await ErpApiServices.GetAssetTypesAsync();
            IsLoading = false;
            if (response != null && response.Result == 0)
            {
                _isAssetTypeLoaded = true;
                _assetTypes = response.Data;
            }
        }
        
        AssetTypeListPage page = new AssetTypeListPage(_assetTypes);
        page.AssetTypeSelected += AssetTypeListPage_AssetTypeSelected;
        OnPushPage?.Invoke(this, page);
    }
    void AssetTypeListPage_AssetTypeSelected(object sender, ERPType e)
    {
        SelectedAssetType = e;
    }


    string _assetClassText = AppResource.All;
    public string AssetClassText
    {
        get => _assetClassText;
        set
        {
            _assetClassText = value;
            OnPropertyChanged(nameof(AssetClassText));
        }
    }

    Color _assetClassTextColor = Color.Gray;
    public Color AssetClassTextColor
    {
        get => _assetClassTextColor;
        set
        {
            _assetClassTextColor = value;
            OnPropertyChanged(nameof(AssetClassTextColor));
        }
    }

    string _assetClassIcon = "fas-chevron-down";
    public string AssetClassIcon
    {
        get => _assetClassIcon;
        set
        {
            _assetClassIcon = value;
            OnPropertyChanged(nameof(AssetClassIcon));
        }
    }

    Color _assetClassIconColor = Color.Gray;
    public Color AssetClassIconColor
    {
        get => _assetClassIconColor;
        set
        {
            _assetClassIconColor = value;
            OnPropertyChanged(nameof(AssetClassIconColor));
        }
    }
    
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

    Color _assetClassBackColor = Color.WhiteSmoke;
    public Color AssetClassBackColor
    {
        get => _assetClassBackColor;
        set
        {
            _assetClassBackColor = value;
            OnPropertyChanged(nameof(AssetClassBackColor));
        }
    }

    void UpdateAssetClassIcon()
    {
        // Three states: class set gives a red close icon, type only gives a gray chevron, and
        // neither gives no icon with the default color.
        AssetClassIcon = _selectedAssetClass != null ? "fas-times" : _selectedAssetType != null ? "fas-chevron-down" : null;
        AssetClassIconColor = _selectedAssetClass != null ? Color.Red : _selectedAssetType != null ? Color.Gray : default(Color);
    }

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

    bool _isAssetClassLoaded = false;
    List<ERPClass> _assetClasses;
    /// <summary>
    /// All classes are fetched once and filtered locally by the current type each time the picker
    /// opens, so changing type needs no new request.
    /// </summary>
    async void CheckLoadAssetClassAndPushPage()
    {
        if (_selectedAssetType == null)
        {
            return;
        }

        if (!_isAssetClassLoaded)
        {
            IsLoading = true;
            var response = await ErpApiServices.GetClassesAsync();
            IsLoading = false;
            if (response != null && response.Result == 0)
            {
                _isAssetClassLoaded = true;
                _assetClasses = response.Data;
            }
        }

        // The null fallback shows an empty picker when the class list has never loaded
        // successfully.
        AssetClassListPage page = new AssetClassListPage(
            _assetClasses?.Where(x => x.AssetTypeId == _selectedAssetType.Id).ToList() ?? new List<ERPClass>());
        page.AssetClassSelected += AssetClassListPage_AssetClassSelected;
        OnPushPage?.Invoke(this, page);
    }
    void AssetClassListPage_AssetClassSelected(object sender, ERPClass e)
    {
        SelectedAssetClass = e;
    }


    DateTime? _receiveDateFrom;
    public DateTime? ReceiveDateFrom
    {
        get => _receiveDateFrom;
        set
        {
            _receiveDateFrom = value;
            OnPropertyChanged(nameof(ReceiveDateFrom));
            // Gray text marks an unset date, black a chosen one; the same rule applies to
            // ReceiveDateTo.
            ReceiveDateFromTextColor = value.HasValue ? Color.Black : Color.Gray;
        }
    }


    Color _receiverDateFromTextColor = Color.Gray;
    public Color ReceiveDateFromTextColor
    {
        get => _receiverDateFromTextColor;
        set
        {
            _receiverDateFromTextColor = value;
            OnPropertyChanged(nameof(ReceiveDateFromTextColor));
        }
    }


    DateTime? _receiveDateTo;
    public DateTime? ReceiveDateTo
    {
        get => _receiveDateTo;
        set
        {
            _receiveDateTo = value;
            OnPropertyChanged(nameof(ReceiveDateTo));
            ReceiveDateToTextColor = value.HasValue ? Color.Black : Color.Gray;
        }
    }


    Color _receiverDateToTextColor = Color.Gray;
    public Color ReceiveDateToTextColor
    {
        get => _receiverDateToTextColor;
        set
        {
            _receiverDateToTextColor = value;
            OnPropertyChanged(nameof(ReceiveDateToTextColor));
        }
    }





    /// <summary>
    /// Ignored while a request is running; otherwise switches to the result list and searches with
    /// every filter.
    /// </summary>
    public ICommand SearchCommand => new Command(() =>
    {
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
    /// Resets the panel only; the current result list stays until the next search. Clearing the
    /// type already clears the class through its setter.
    /// </summary>
    void ClearFilter()
    {
        AssetCode = null;
        SelectedAssetType = null;
        SelectedAssetClass = null;
        ReceiveDateFrom = null;
        ReceiveDateTo = null;
    }

    
    /// <summary>
    /// Ignored while a request is running, which keeps a second add from starting during the first.
    /// </summary>
    public ICommand AddCommand => new Command(() =>
    {
        if (!_isLoading)
        {
            AddAssetAsync();
        }
    });


    public ICommand ViewAssetDetailCommand => new Command<ERPAsset>((ERPAsset asset) =>
    {
        OnPushPage?.Invoke(this, new AssetInformationPage(asset, true));
    });
    
    
    int _returnId;

    /// <summary>
    /// Starts on the filter panel; returnId scopes both the asset query and the add request.
    /// </summary>
    public AssetReturnAddItemsPageViewModel(int returnId)
    {
        IsFilter = true;
        _returnId = returnId;
    }

    /// <summary>
    /// Paging state and AssetList are reset before any page is shown. A failed response empties the
    /// loaded list and shows the server message; a null response shows no alert and leaves
    /// _AllAssetList from the previous search in place.
    /// </summary>
    async void LoadData(bool codeOnly = false)
    {
        IsLoading = true;
        var response = await ErpApiServices.GetAssetListForAssetReturn(
            AssetCode,
            !codeOnly ? ReceiveDateFrom : null,
            !codeOnly ? ReceiveDateTo : null,
            !codeOnly ? _selectedAssetClass?.Id : null,
            !codeOnly ? _selectedAssetType?.Id : null,
            _returnId);
        IsLoading = false;

        AssetList = new ObservableCollection<ERPAssetSelector>();
        index = 0;
        isDisplayAll = false;
        if (response != null && response.Result == 0)
        {
            _AllAssetList = response.Data;
            DisplayMoreAssets();
        }
        else if (response != null)
        {
            _AllAssetList = new List<ERPAsset>();
            await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, response.Message, AppResource.Close);
        }
    }
    
    List<ERPAsset> _AllAssetList { get; set; }
    /// <summary>
    /// Recomputed on every read, so each DisplayMoreAssets call reruns it. Matching is a
    /// case-insensitive substring test on code or assetSpecBrand, e.g. "ab" matches code "XAB-01"
    /// or brand "Abc"; an empty filter returns the full list.
    /// </summary>
    List<ERPAsset> _FilteredAssetList
    {
        get
        {
            if (string.IsNullOrEmpty(_filterText))
            {
                return _AllAssetList;
            }
            else
            {
                return _AllAssetList?
                    .Where(x => 
                        (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)) 
                        || (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)))?
                    .ToList();
            }
        }
    }

    /// <summary>
    /// Page size used by DisplayMoreAssets for both the first page and each scroll-triggered page.
    /// </summary>
    int displayLength = 20;
    /// <summary>
    /// Called as rows appear; only the last displayed row, matched by asset id, triggers the next
    /// page, so scrolling back over earlier rows adds nothing.
    /// </summary>
    public void CheckNeedMoreDisplay(ERPAssetSelector appearingItem)
    {
        ERPAssetSelector isLastItem = _assetList.LastOrDefault();
        if (isLastItem != null && appearingItem.ERPAsset.id == isLastItem.ERPAsset.id)
        {
            DisplayMoreAssets();
        }
    }

    bool isDisplayAll = false;
    int index = 0;
    /// <summary>
    /// Appends the next displayLength matches starting at index. With 45 matches, calls add rows
    /// 0-19, 20-39 and 40-44; the fourth finds none and sets isDisplayAll, after which calls return
    /// at once until FilterText or LoadData resets paging.
    /// </summary>
    void DisplayMoreAssets()
    {
        if (isDisplayAll)
        {
            return;
        }

        var currentDisplay = _FilteredAssetList
            ?.Skip(index)
            ?.Take(displayLength);
        // currentDisplay is a deferred query, so Count and ForEach each enumerate it again from
        // the filtered list.
        if (currentDisplay != null && currentDisplay.Count() > 0)
        {
            currentDisplay.ForEach(x => AssetList.Add(new ERPAssetSelector(x, false)));
            index += currentDisplay.Count();
        }
        else
        {
            isDisplayAll = true;
        }
    }
    
    
    /// <summary>
    /// Only checked rows among those already paged into AssetList are sent; matches not yet
    /// scrolled into view cannot be selected. With none checked, an alert is shown and no request
    /// is made.
    /// </summary>
    async void AddAssetAsync()
    {
        if (_assetList == null || !_assetList.Any(x => x.IsSelected))
        {
            await Application.Current.MainPage.DisplayAlert(
                AppResource.DailogTitle, AppResource.PleaseSelectAssetForAdd, AppResource.Close);
            return;
        }

        IsLoading = true;
        var response = await ErpApiServices.AddAssetReturnItem(_returnId,
            _assetList.Where(x => x.IsSelected).Select(x => x.ERPAsset.id).ToArray());
        IsLoading = false;
        
        if (response != null && response.Result == 0)
        {
            await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, 
                AppResource.AddAssetSuccess, AppResource.Close);

            OnAssetAdded?.Invoke(this, EventArgs.Empty);
        }
        else if (response != null && !string.IsNullOrEmpty(response.Message))
        {
            await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, 
                response.Message, AppResource.Close);
        }
    }
}
