/*
 * Shows the asset items of one tracking run for one organization, and optionally one room, grouped
 * by asset class and filtered by track status. The constructor stores that context, sets the
 * visibility flags from report mode, selects the All filter and starts LoadData. LoadData fetches
 * the detail from ErpApiServices, fills the counters and rebuilds Categories through
 * UpdateAssetList. The four filter properties keep one filter active and rebuild the list whenever
 * they change. The sub menu commands set MenuItem, whose status flags drive the usable, damaged
 * and unused colors. A status change is sent to the server and copied onto the local item, while
 * updates made on the scanner page are picked up only when CheckNeedReload is called.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Windows.Input;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Resources;
using MobileTAv4.Views;
using Xamarin.Forms;
using ZXing;

namespace MobileTAv4.ViewModels
{
    public class AssetCountingPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for IsLoading, which is true while a server call is awaited. The filter
        /// commands ignore taps while it is set.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Context passed to the constructor. Its Id selects the detail to load, the items to show
        /// and the ids sent back to the server.
        /// </summary>
        private ERPTracking _assetTrack;
        private ERPOrganization _currentOrganization;
        /// <summary>
        /// May be null. Null means the whole organization is shown, and scanning and status updates
        /// are then refused.
        /// </summary>
        private ERPRoom _currentAssetRoom;
        private ERPAssetTrackItem _menuItem;
        /// <summary>
        /// When true, the page is read only: scanning and status updates return without doing
        /// anything.
        /// </summary>
        private bool _reportMode;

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
        /// The item the sub menu acts on. UpdateStatus runs before the change is raised, so the
        /// status flags and colors already match the new item when the view reads it.
        /// </summary>
        public ERPAssetTrackItem MenuItem
        {
            get => _menuItem;
            set
            {
                _menuItem = value;
                UpdateStatus();
                OnPropertyChanged("MenuItem");
            }
        }

        /// <summary>
        /// Maps Usable, ignoring case, onto three flags, of which at most one is true. For example,
        /// "Y" sets only the Y flag, so UsableColor becomes green and the other two colors stay
        /// LightGray. A null item or an empty Usable clears all three flags.
        /// </summary>
        void UpdateStatus() {
            CurrentItemStatusIsY = _menuItem == null ? false : (string.IsNullOrEmpty(_menuItem.Usable) ? false : _menuItem.Usable.ToLower().Equals("y"));
            CurrentItemStatusIsN = _menuItem == null ? false : (string.IsNullOrEmpty(_menuItem.Usable) ? false : _menuItem.Usable.ToLower().Equals("n"));
            CurrentItemStatusIsE = _menuItem == null ? false : (string.IsNullOrEmpty(_menuItem.Usable) ? false : _menuItem.Usable.ToLower().Equals("e"));
        }

        /// <summary>
        /// Unlike the other properties, this one raises its change through the base class
        /// SetProperty.
        /// </summary>
        bool isSubMenuVisible;
        public bool IsSubMenuVisible
        {
          get=>isSubMenuVisible;
          set=>SetProperty(ref isSubMenuVisible, value);
        }



        private string _assetTrakingNo;
        public string AssetTrackingNo
        {
            get => _assetTrakingNo;
            set
            {
                _assetTrakingNo = value;
                OnPropertyChanged("AssetTrackingNo");
            }
        }

        private string _organizationName;
        public string OrganizationName
        {
            get => _organizationName;
            set
            {
                _organizationName = value;
                OnPropertyChanged("OrganizationName");
            }
        }

        private string _room;
        public string Room
        {
            get => _room;
            set
            {
                _room = value;
                OnPropertyChanged("Room");
            }
        }

        private string _trackPeriod;
        public string TrackPeriod
        {
            get => _trackPeriod;
            set
            {
                _trackPeriod = value;
                OnPropertyChanged("TrackPeriod");
            }
        }

        /// <summary>
        /// The counters are strings already formatted with N0 and the invariant culture, so 1234 is
        /// shown as "1,234". They start at "0" until the first load finishes.
        /// </summary>
        private string _allCount = "0";
        public string AllCount
        {
            get => _allCount;
            set
            {
                _allCount = value;
                OnPropertyChanged("AllCount");
            }
        }

        private string _foundedCount = "0";
        public string FoundedCount
        {
            get => _foundedCount;
            set
            {
                _foundedCount = value;
                OnPropertyChanged("FoundedCount");
            }
        }

        private string _notFoundedCount = "0";
        public string NotFoundedCount
        {
            get => _notFoundedCount;
            set
            {
                _notFoundedCount = value;
                OnPropertyChanged("NotFoundedCount");
            }
        }

        private string _wrongRoomCount = "0";
        public string WrongRoomCount
        {
            get => _wrongRoomCount;
            set
            {
                _wrongRoomCount = value;
                OnPropertyChanged("WrongRoomCount");
            }
        }

        /// <summary>
        /// The field is set before another filter is cleared, so the cleared filter's own
        /// UpdateAssetList already sees the new choice. Only the first active other filter is
        /// cleared. That is enough because the commands switch filters on one at a time. The list
        /// is rebuilt once in the cleared setter and again here.
        /// </summary>
        private bool _isAllFilter;
        public bool IsAllFilter
        {
            get => _isAllFilter;
            set
            {
                _isAllFilter = value;
                // A selected chip shows white text on its status color. An unselected chip shows
                // status colored text on a transparent background.
                AllAssetChipColor = value ? Color.White : (Color)Application.Current.Resources["AssetStatusAll"];
                AllAssetChipBackColor = value ? (Color)Application.Current.Resources["AssetStatusAll"] : Color.Transparent;
                if (value)
                {
                    if (_isFoundedFilter)
                    {
                        IsFoundedFilter = false;
                    }
                    else if (_isWrongRoomFilter)
                    {
                        IsWrongRoomFilter = false;
                    }
                    else if (_IsNotFoundedFilter)
                    {
                        IsNotFoundedFilter = false;
                    }
                }
                OnPropertyChanged("IsAllFilter");
                UpdateAssetList();
            }
        }

        /// <summary>
        /// Same pattern as IsAllFilter for items whose TrackStatus is "y". It clears the first
        /// other active filter and then rebuilds the list.
        /// </summary>
        private bool _isFoundedFilter;
        public bool IsFoundedFilter
        {
            get => _isFoundedFilter;
            set
            {
                _isFoundedFilter = value;
                FoundedAssetChipColor = value ? Color.White : (Color)Application.Current.Resources["AssetStatusY"];
                FoundedAssetChipBackColor = value ? (Color)Application.Current.Resources["AssetStatusY"] : Color.Transparent;
                if (value)
                {
                    if (_isAllFilter)
                    {
                        IsAllFilter = false;
                    }
                    else if (_isWrongRoomFilter)
                    {
                        IsWrongRoomFilter = false;
                    }
                    else if (_IsNotFoundedFilter)
                    {
                        IsNotFoundedFilter = false;
                    }
                }
                OnPropertyChanged("IsFoundedFilter");
                UpdateAssetList();
            }
        }

        /// <summary>
        /// Same pattern as IsAllFilter for items whose TrackStatus is "w".
        /// </summary>
        private bool _isWrongRoomFilter;
        public bool IsWrongRoomFilter
        {
            get => _isWrongRoomFilter;
            set
            {
                _isWrongRoomFilter = value;
                WrongRoomAssetChipColor = value ? Color.White : (Color)Application.Current.Resources["AssetStatusW"];
                WrongRoomAssetChipBackColor = value ? (Color)Application.Current.Resources["AssetStatusW"] : Color.Transparent;
                if (value)
                {
                    if (_isAllFilter)
                    {
                        IsAllFilter = false;
                    }
                    else if (_isFoundedFilter)
                    {
                        IsFoundedFilter = false;
                    }
                    else if (_IsNotFoundedFilter)
                    {
                        IsNotFoundedFilter = false;
                    }
                }
                OnPropertyChanged("IsWrongRoomFilter");
                UpdateAssetList();
            }
        }

        /// <summary>
        /// Same pattern as IsAllFilter for items whose TrackStatus is "n".
        /// </summary>
        private bool _IsNotFoundedFilter;
        public bool IsNotFoundedFilter
        {
            get => _IsNotFoundedFilter;
            set
            {
                _IsNotFoundedFilter = value;
                NotFoundedAssetChipColor = value ? Color.White : (Color)Application.Current.Resources["AssetStatusN"];
                NotFoundedAssetChipBackColor = value ? (Color)Application.Current.Resources["AssetStatusN"] : Color.Transparent;
                if (value)
                {
                    if (_isAllFilter)
                    {
                        IsAllFilter = false;
                    }
                    else if (_isFoundedFilter)
                    {
                        IsFoundedFilter = false;
                    }
                    else if (_isWrongRoomFilter)
                    {
                        IsWrongRoomFilter = false;
                    }
                }
                OnPropertyChanged("IsNotFoundedFilter");
                UpdateAssetList();
            }
        }

        /// <summary>
        /// Chip colors are read from the application resources when the view model is built. The
        /// AssetStatus keys must therefore exist by then. The initial values match the unselected
        /// look.
        /// </summary>
        private Color _allAssetChipColor = (Color)Application.Current.Resources["AssetStatusAll"];
        public Color AllAssetChipColor
        {
            get => _allAssetChipColor;
            set
            {
                _allAssetChipColor = value;
                OnPropertyChanged("AllAssetChipColor");
            }
        }

        private Color _allAssetChipBackColor = Color.Transparent;
        public Color AllAssetChipBackColor
        {
            get => _allAssetChipBackColor;
            set
            {
                _allAssetChipBackColor = value;
                OnPropertyChanged("AllAssetChipBackColor");
            }
        }

        private Color _foundedAssetChipColor = (Color)Application.Current.Resources["AssetStatusY"];
        public Color FoundedAssetChipColor
        {
            get => _foundedAssetChipColor;
            set
            {
                _foundedAssetChipColor = value;
                OnPropertyChanged("FoundedAssetChipColor");
            }
        }

        private Color _foundedAssetChipBackColor = Color.Transparent;
        public Color FoundedAssetChipBackColor
        {
            get => _foundedAssetChipBackColor;
            set
            {
                _foundedAssetChipBackColor = value;
                OnPropertyChanged("FoundedAssetChipBackColor");
            }
        }

        private Color _wrongRoomAssetChipColor = (Color)Application.Current.Resources["AssetStatusW"];
        public Color WrongRoomAssetChipColor
        {
            get => _wrongRoomAssetChipColor;
            set
            {
                _wrongRoomAssetChipColor = value;
                OnPropertyChanged("WrongRoomAssetChipColor");
            }
        }

        private Color _wrongRoomAssetChipBackColor = Color.Transparent;
        public Color WrongRoomAssetChipBackColor
        {
            get => _wrongRoomAssetChipBackColor;
            set
            {
                _wrongRoomAssetChipBackColor = value;
                OnPropertyChanged("WrongRoomAssetChipBackColor");
            }
        }

        private Color _notFoundedAssetChipColor = (Color)Application.Current.Resources["AssetStatusN"];
        public Color NotFoundedAssetChipColor
        {
            get => _notFoundedAssetChipColor;
            set
            {
                _notFoundedAssetChipColor = value;
                OnPropertyChanged("NotFoundedAssetChipColor");
            }
        }

        private Color _notFoundedAssetChipBackColor = Color.Transparent;
        public Color NotFoundedAssetChipBackColor
        {
            get => _notFoundedAssetChipBackColor;
            set
            {
                _notFoundedAssetChipBackColor = value;
                OnPropertyChanged("NotFoundedAssetChipBackColor");
            }
        }

        /// <summary>
        /// Each status flag setter also sets its matching color, so the colors only change through
        /// these setters or UpdateStatus.
        /// </summary>
        private bool _currentItemStatusIsY;
        public bool CurrentItemStatusIsY
        {
            get => _currentItemStatusIsY;
            set
            {
                _currentItemStatusIsY = value;
                UsableColor = value ? Color.FromHex("#00a000") : Color.LightGray;
                OnPropertyChanged("CurrentItemStatusIsY");
            }
        }

        private bool _currentItemStatusIsN;
        public bool CurrentItemStatusIsN
        {
            get => _currentItemStatusIsN;
            set
            {
                _currentItemStatusIsN = value;
                DamagedColor = value ? Color.FromHex("#c00000") : Color.LightGray;
                OnPropertyChanged("CurrentItemStatusIsN");
            }
        }

        private bool _currentItemStatusIsE;
        public bool CurrentItemStatusIsE
        {
            get => _currentItemStatusIsE;
            set
            {
                _currentItemStatusIsE = value;
                UnusedColor = value ? Color.FromHex("#808080") : Color.LightGray;
                OnPropertyChanged("CurrentItemStatusIsE");
            }
        }

        /// <summary>
        /// The three status colors start LightGray, the same look as having no item selected.
        /// </summary>
        private Color _usableColor = Color.LightGray;
        public Color UsableColor
        {
            get => _usableColor;
            set
            {
                _usableColor = value;
                OnPropertyChanged("UsableColor");
            }
        }

        private Color _damagedColor = Color.LightGray;
        public Color DamagedColor
        {
            get => _damagedColor;
            set
            {
                _damagedColor = value;
                OnPropertyChanged("DamagedColor");
            }
        }

        private Color _unusedColor = Color.LightGray;
        public Color UnusedColor
        {
            get => _unusedColor;
            set
            {
                _unusedColor = value;
                OnPropertyChanged("UnusedColor");
            }
        }


        /// <summary>
        /// Each read of the property builds a new Command. MenuItem is set before the menu is
        /// shown, so the menu opens with the colors of the tapped item.
        /// </summary>
        public ICommand OpenSubMenuVisibilityCommand
        {
            get
            {
                return new Command<ERPAssetTrackItem>((editData) =>
                {
                    MenuItem = editData;
                    IsSubMenuVisible = true;

                });
            }
        }

        /// <summary>
        /// Clearing MenuItem resets all three status colors to LightGray before the menu hides.
        /// </summary>
        public ICommand CloseSubMenuVisibilityCommand
        {
            get
            {
                return new Command(() =>
                {
                    MenuItem = null;
                    IsSubMenuVisible = false;
                });
            }
        }


        /// <summary>
        /// The command parameter is the usable value sent to the server. The call is
        /// fire-and-forget and is skipped when no item is selected.
        /// </summary>
        public ICommand UpdateAssetTrackStatusCommand
        {
            get
            {
                return new Command<string>((usable) =>
                {
                    if (MenuItem != null)
                    {
                        UpdateAssetTrackedItemAsync(MenuItem,usable);
                    }
                });
            }
        }

        /// <summary>
        /// The scanner page needs the run, the organization and the room, so nothing happens in
        /// report mode or without a room. Its update event only marks the data for reload.
        /// </summary>
        public ICommand ScannerPageCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (_reportMode)
                        return;
                    if (_assetTrack != null && _currentOrganization != null && _currentAssetRoom != null)
                    {
                        var page = new AssetScannerPage(_assetTrack, _currentOrganization, _currentAssetRoom);
                        page.AssetTrackItemUpdated += ScannerPage_AssetTrackItemUpdated;
                        OnPushPage?.Invoke(this, page);
                    }
                });
            }
        }

        /// <summary>
        /// The view model does not navigate by itself. The subscribing page must push the page it
        /// receives.
        /// </summary>
        public event EventHandler<Page> OnPushPage;

        /// <summary>
        /// The toggle commands only switch a filter on. Tapping the active chip does nothing, so
        /// one filter always stays selected.
        /// </summary>
        public ICommand AllFilterToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading == false)
                    {
                        if (_isAllFilter == false)
                        {
                            IsAllFilter = true;
                        }
                    }
                });
            }
        }

        public ICommand FoundedFilterToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading == false)
                    {
                        if (_isFoundedFilter == false)
                        {
                            IsFoundedFilter = true;
                        }
                    }
                });
            }
        }

        public ICommand WrongRoomFilterToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading == false)
                    {
                        if (_isWrongRoomFilter == false)
                        {
                            IsWrongRoomFilter = true;
                        }
                    }
                });
            }
        }

        public ICommand NotFoundedFilterToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading == false)
                    {
                        if (_IsNotFoundedFilter == false)
                        {
                            IsNotFoundedFilter = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Set by the scanner page's update event and read by CheckNeedReload.
        /// </summary>
        private bool _needReload;
        /// <summary>
        /// Reloads at most once per batch of scanner updates. The flag is cleared before LoadData,
        /// using the same ids as the constructor.
        /// </summary>
        public void CheckNeedReload()
        {
            if (_needReload)
            {
                _needReload = false;
                LoadData(_assetTrack.Id, _currentOrganization.Id, _currentAssetRoom?.Id);
            }
        }

        /// <summary>
        /// The updated item itself is ignored. Any update just schedules a full reload.
        /// </summary>
        private void ScannerPage_AssetTrackItemUpdated(object sender, ERPAssetTrackItem item)
        {
            _needReload = true;
        }

        /// <summary>
        /// RoomVisible, TrackPeriodVisible, ScanButtonVisible and CanUpdateStatus are set once in
        /// the constructor from report mode. The room shows in counting mode and the period shows
        /// in report mode.
        /// </summary>
        private bool _roomVisible;
        public bool RoomVisible
        {
            get => _roomVisible;
            set
            {
                _roomVisible = value;
                OnPropertyChanged("RoomVisible");
            }
        }

        private bool _trackPeriodVisible;
        public bool TrackPeriodVisible
        {
            get => _trackPeriodVisible;
            set
            {
                _trackPeriodVisible = value;
                OnPropertyChanged("TrackPeriodVisible");
            }
        }

        private bool _scanButtonVisible;
        public bool ScanButtonVisible
        {
            get => _scanButtonVisible;
            set
            {
                _scanButtonVisible = value;
                OnPropertyChanged("ScanButtonVisible");
            }
        }

        private bool _canUpdateStatus;
        public bool CanUpdateStatus
        {
            get => _canUpdateStatus;
            set
            {
                _canUpdateStatus = value;
                OnPropertyChanged("CanUpdateStatus");
            }
        }

        private string _pageTitle;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged("PageTitle");
            }
        }

        /// <summary>
        /// assetTrack and currentOrganization are dereferenced here, so both must be non-null.
        /// IsAllFilter is set before LoadData while no detail exists yet, so its rebuild leaves
        /// Categories empty. LoadData is async void, so the constructor returns before any data
        /// arrives.
        /// </summary>
        public AssetCountingPageViewModel(ERPTracking assetTrack, ERPOrganization currentOrganization, ERPRoom currentAssetRoom, bool reportMode): base()
        {
            _assetTrack = assetTrack;
            _currentOrganization = currentOrganization;
            _currentAssetRoom = currentAssetRoom;
            _reportMode = reportMode;
            AssetTrackingNo = assetTrack.Code;
            OrganizationName = currentOrganization.OrganizationNameWithAbbv;
            Room = currentAssetRoom?.ShowRoomDisplay;
            TrackPeriod = assetTrack.TrackPeriod;

            RoomVisible = !reportMode;
            TrackPeriodVisible = reportMode;
            ScanButtonVisible = !reportMode;
            CanUpdateStatus = !reportMode;

            PageTitle = reportMode ? AppResource.AssetCountingReport : AppResource.AssetCounting;
            IsAllFilter = true;
            LoadData(assetTrack.Id, currentOrganization.Id, currentAssetRoom?.Id);
        }

        /// <summary>
        /// Categories is replaced as a whole each time the list is rebuilt. Each header holds the
        /// items it shows while it is expanded.
        /// </summary>
        private ObservableCollection<CategoryAndItemViewModel> _categories = new ObservableCollection<CategoryAndItemViewModel>();

        public ObservableCollection<CategoryAndItemViewModel> Categories
        {
            get => _categories;
            set
            {
                _categories = value;
                OnPropertyChanged("Categories");
            }
        }

        /// <summary>
        /// Toggles one header without touching the others, so several headers can be open at once.
        /// Opening recomputes the items from the current filter. Closing empties them.
        /// </summary>
        public ICommand HeaderSelectedCommand
        {
            get
            {
                return new Command<CategoryAndItemViewModel>((cate) => {
                    if (cate == null)
                        return;
                    cate.Selected = !cate.Selected;
                    if (cate.Selected) {
                        var list = GetFilteredAssetList()?.Where(i => i.AssetClassid == cate.CategoryId);
                        cate.Items = new ObservableCollection<ERPAssetTrackItem>(list);
                    }
                    else {
                        cate.Items.Clear();
                        cate.Items = new ObservableCollection<ERPAssetTrackItem>();
                    }
                });
            }
        }

        /// <summary>
        /// The last successful server response. It is null before the first load and after a failed
        /// one.
        /// </summary>
        ERPAssetTrackDetail _assetTrackDetail;

        /// <summary>
        /// Recomputed on every read, giving a new list each time. It keeps the items of this run
        /// and organization, plus the room when one is set. It is null while there is no detail.
        /// </summary>
        List<ERPAssetTrackItem> _currentAssetTrackItems
        {
            get
            {
                return _assetTrackDetail?.assetTrackItem?.Where(x =>
                  x.AssetTrackId == _assetTrack.Id &&
                  ((_currentAssetRoom == null || x.CurrentAssetRoomId == _currentAssetRoom.Id) &&
                  (x.CurrentOrganizationId == _currentOrganization.Id)
                  )).ToList();
            }
        }

        /// <summary>
        /// Success is a non-null result whose Result is 0. On success the counters come from the
        /// server totals, not from the loaded items. On failure everything is cleared and the
        /// message is shown. A null result is cleared without any alert.
        /// </summary>
        private async void LoadData(int assetTrackId, int currentOrganizationId, int? currentAssetRoomId)
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetTrackDetailAsync(assetTrackId, currentOrganizationId, currentAssetRoomId);
            IsLoading = false;

            if (result != null && result.Result == 0)
            {
                _assetTrackDetail = result.Data;
                
                // A null Data makes the conditional chain null, so each counter falls back to "0".
                AllCount = _assetTrackDetail?.totalAssetTrackItem.ToString("N0", CultureInfo.InvariantCulture) ?? "0";
                FoundedCount = _assetTrackDetail?.foundAssetTrackItem.ToString("N0", CultureInfo.InvariantCulture) ?? "0";
                NotFoundedCount = _assetTrackDetail?.notFoundAssetTrackItem.ToString("N0", CultureInfo.InvariantCulture) ?? "0";
                WrongRoomCount = _assetTrackDetail?.wrongAssetTrackItem.ToString("N0", CultureInfo.InvariantCulture) ?? "0";

                UpdateAssetList();
            }
            else
            {
                _assetTrackDetail = null;

                AllCount = "0";
                FoundedCount = "0";
                NotFoundedCount = "0";
                WrongRoomCount = "0";

                Categories = new ObservableCollection<CategoryAndItemViewModel>();

                if (result != null)
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
            }
        }

        /// <summary>
        /// All returns the whole current list. Otherwise TrackStatus is compared in lower case with
        /// "y", "w" or "n" for Founded, WrongRoom or NotFounded. Items with an empty TrackStatus
        /// therefore appear only under All. With no filter active, the whole list is returned.
        /// </summary>
        List<ERPAssetTrackItem> GetFilteredAssetList()
        {
            List<ERPAssetTrackItem> items = null;
            if (IsAllFilter)
            {
                items = _currentAssetTrackItems;
            }
            else
            {
                string filter;
                if (_isFoundedFilter)
                    filter = "y";
                else if (_isWrongRoomFilter)
                    filter = "w";
                else if (_IsNotFoundedFilter)
                    filter = "n";
                else
                    filter = null;

                if (!string.IsNullOrEmpty(filter))
                {
                    items = _currentAssetTrackItems?.Where(x => !string.IsNullOrEmpty(x.TrackStatus) && filter == x.TrackStatus.ToLower()).ToList();
                }
                else
                    items = _currentAssetTrackItems;
            }

            return items;
        }

        /// <summary>
        /// Categories is reset first, so an empty result leaves an empty list. Each item is
        /// projected with its class, a title holding the class count and a Selected flag set only
        /// for index 0. Grouping keeps the first entry per class in order of first appearance. For
        /// classes [A, B, A], A is titled "(2)" and expanded with two items, while B is titled
        /// "(1)" and collapsed.
        /// </summary>
        void UpdateAssetList()
        {
            var filtered = GetFilteredAssetList();

            Categories = new ObservableCollection<CategoryAndItemViewModel>(); 
            if (filtered != null && filtered.Count > 0)
            {
                // The count in each title is recounted over the whole filtered list for every
                // item, before grouping removes the duplicates.
                var facilit = filtered.Select((x, i) => new { Category = new {CategoryId = x.AssetClassid, CategoryTitle = $"{x.AssetClassNameThai} ({filtered.Where(e => e.AssetClassid == x.AssetClassid)?.Count() ?? 0})" }, Selected = i == 0 })
                    .GroupBy(sc => sc.Category.CategoryId)
                    .Select(g => g.First())
                    .ToList();

                // Only the category of the first filtered item gets its items filled at build
                // time. The rest stay empty until HeaderSelectedCommand opens them.
                var results = facilit.Select(sc => new CategoryAndItemViewModel() { 
                    CategoryId = sc.Category.CategoryId, CategoryTitle = sc.Category.CategoryTitle,
                    Selected = sc.Selected, Items = sc.Selected && filtered.Any(x=>x.AssetClassid == sc.Category.CategoryId) ? 
                            new ObservableCollection<ERPAssetTrackItem>(filtered.Where(x => x.AssetClassid == sc.Category.CategoryId)) : new ObservableCollection<ERPAssetTrackItem>()
                });
                Categories = results != null ? new ObservableCollection<CategoryAndItemViewModel>(results) : new ObservableCollection<CategoryAndItemViewModel>();
            }
        }

        /// <summary>
        /// Returns at once in report mode or without a room, because the server call needs the room
        /// id and room name. On success it copies only Usable onto the loaded item with the
        /// returned Id. TrackStatus, the counters and the categories are left as they were. A null
        /// result shows nothing.
        /// </summary>
        private async void UpdateAssetTrackedItemAsync(ERPAssetTrackItem item, string usable)
        {
            if (_reportMode || _currentAssetRoom == null)
            {
                return;
            }

            IsLoading = true;
            var updateResult = await ErpApiServices.UpdateAssetTrackItemAsync(item.Id, _assetTrack.Id, item.AssetId, item.ReferenceId, _currentOrganization.Id, _currentAssetRoom.Id, _currentAssetRoom.RoomName, usable);
            IsLoading = false;

            if (updateResult != null && updateResult.Result == 0)
            {
                if (updateResult.Data != null)
                {
                    // The item is found by the Id the server returns, not the one sent, within the
                    // run, organization and room selection.
                    var editingItem = _currentAssetTrackItems.FirstOrDefault(x => x.Id == updateResult.Data.Id);
                    if (editingItem != null)
                    {
                        editingItem.Usable = updateResult.Data.Usable;
                        // UpdateStatus re-reads MenuItem, so the sub menu colors follow the new
                        // Usable value.
                        UpdateStatus();
                        editingItem.RaisePropertyChangeForAssetStatusDisplayAndColor();
                    }
                }
            }
            else
            {
                if (updateResult != null)
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, updateResult.Message, AppResource.Close);
            }
        }
        /// <summary>
        /// Counts from the loaded items using the same lower case status letters as the filters.
        /// For statuses [Y, n, w, empty], it gives All 4, Found 1, NotFound 1 and WrongRoom 1. A
        /// missing detail gives 0 everywhere.
        /// </summary>
        void UpdateCount() {
            var totalAll = _currentAssetTrackItems?.Count ?? 0;
            var totalFound = _currentAssetTrackItems?.Where(x => !string.IsNullOrEmpty(x.TrackStatus) && x.TrackStatus.ToLower().Equals("y")).Count() ?? 0;
            var totalNotFound = _currentAssetTrackItems?.Where(x => !string.IsNullOrEmpty(x.TrackStatus) && x.TrackStatus.ToLower().Equals("n")).Count() ?? 0;
            var totalWrongAssetRoom = _currentAssetTrackItems?.Where(x => !string.IsNullOrEmpty(x.TrackStatus) && x.TrackStatus.ToLower().Equals("w")).Count() ?? 0;

            AllCount = totalAll.ToString("N0", CultureInfo.InvariantCulture);
            FoundedCount = totalFound.ToString("N0", CultureInfo.InvariantCulture);
            NotFoundedCount = totalNotFound.ToString("N0", CultureInfo.InvariantCulture);
            WrongRoomCount = totalWrongAssetRoom.ToString("N0", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Opens the information page for the tapped asset by its asset code, again through
        /// OnPushPage.
        /// </summary>
        public ICommand AssetTappedCommand
        {
            get
            {
                return new Command<ERPAssetTrackItem>(asset =>
                {
                    OnPushPage?.Invoke(this, new AssetInformationPage(asset.AssetCode, true));
                });
            }
        }

    }
}
