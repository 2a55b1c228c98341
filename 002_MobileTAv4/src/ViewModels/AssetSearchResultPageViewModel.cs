/*
 * View model for an asset search screen. It collects search criteria, sends them to
 * ErpApiServices.GetAssetListAsync, and shows the matching assets in AssetList 50 at a time.
 * FilterText narrows the loaded results on the device without calling the server again. The
 * pickers for type, class, organization, room and status load their lists when first needed and
 * hand each new page to the view through OnPushPage; the choice comes back through an event
 * handler that sets the matching Selected property. Class depends on type and room depends on
 * organization, so changing or clearing the parent can clear the child.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using MobileTAv4.Helpers;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace MobileTAv4.ViewModels
{
    public class AssetSearchResultPageViewModel : BaseViewModel
    {
        #region Properties

        /// <summary>
        /// Starts as AssetSearch, which matches the filter view that the constructor opens by
        /// setting IsFilter to true.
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

        /// <summary>
        /// All navigation goes out through this event, and the view is expected to push the page it
        /// receives. If nothing subscribes, the pickers, the scanner and the detail pages never
        /// open.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        /// <summary>
        /// The getter builds a new Command on every read. The detail page gets the tapped asset and
        /// the current read-only flag.
        /// </summary>
        public ICommand ClickedAssetCommannd => new Command<ERPAsset>(clickAsset =>
        {
            OnPushPage?.Invoke(this, new AssetInformationPage(clickAsset, _readOnly));
        });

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
        /// Bound to the result list. LoadData replaces the whole collection, while
        /// DisplayMoreAssets and the FilterText setter add to or clear the current one.
        /// </summary>
        private ObservableCollection<ERPAsset> _assetList = new ObservableCollection<ERPAsset>();
        public ObservableCollection<ERPAsset> AssetList
        {
            get => _assetList;
            set
            {
                _assetList = value;
                OnPropertyChanged("AssetList");
            }
        }

        private bool _isFilter;
        public bool IsFilter
        {
            get => _isFilter;
            set
            {
                _isFilter = value;
                // true means the criteria form, titled AssetSearch. false means the result list,
                // titled AssetList. SearchCommand sets it to false before loading.
                PageTitle = value ? AppResource.AssetSearch : AppResource.AssetList;

                OnPropertyChanged("IsFilter");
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

                // Any assignment, even the same text, restarts paging and refills the first page
                // from the filtered list. Before any search _AllAssetList is null, so nothing is
                // added and isDisplayAll becomes true until LoadData resets it.
                isDisplayAll = false;
                index = 0;
                AssetList?.Clear();
                DisplayMoreAssets();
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
            // The scanner reports a found asset through AssetFounded. A new page and a new
            // subscription are created on each tap.
            AssetScannerPage page = new AssetScannerPage();
            page.AssetFounded += AssetScanner_AssetFounded;
            OnPushPage?.Invoke(this, page);
        });

        private void AssetScanner_AssetFounded(object sender, ERPAsset e)
        {
            // Puts the scanned code into the criteria and opens the asset's detail page directly,
            // without running a search.
            AssetCode = e.code;
            OnPushPage?.Invoke(this, new AssetInformationPage(e, _readOnly));
        }

        private string _assetNumberGFMIS;
        public string AssetNumberGFMIS
        {
            get => _assetNumberGFMIS;
            set
            {
                _assetNumberGFMIS = value;
                OnPropertyChanged("AssetNumberGFMIS");
            }
        }

        #region Asset Type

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

        private bool _isAssetTypeLoaded;
        private List<ERPType> _assetTypes;
        private ERPType _selectedAssetType;
        public ERPType SelectedAssetType
        {
            get => _selectedAssetType;
            set
            {
                _selectedAssetType = value;
                OnPropertyChanged("SelectedAssetType");

                // A selected type shows its name in black with a red clear icon. No selection
                // shows the "All" text in grey with a chevron.
                AssetTypeText = value != null ? value.Name : AppResource.All;
                AssetTypeTextColor = value != null ? Color.Black : Color.Gray;
                AssetTypeIcon = value != null ? "fas-times" : "fas-chevron-down";
                AssetTypeIconColor = value != null ? Color.Red : Color.Gray;

                // A class is kept only if it belongs to the new type. For example, a class with
                // AssetTypeId 3 survives selecting type Id 3 but is dropped for type Id 5.
                // Clearing the type always clears the class.
                if (value is null || (_selectedAssetClass != null && _selectedAssetClass.AssetTypeId != value.Id))
                {
                    SelectedAssetClass = null;
                }

                // The class field looks disabled (WhiteSmoke) while no type is chosen, and falls
                // back to the default color once a type is set.
                AssetClassBackColor = value is null ? Color.WhiteSmoke : default;

                // The class icon depends on both the class and the type selection, so it is
                // recomputed here even when the class was kept.
                UpdateAssetClassIcon();
            }
        }

        /// <summary>
        /// Always opens the picker, whether or not a type is already selected.
        /// </summary>
        public ICommand AssetTypeSelectCommand => new Command(() =>
        {
            CheckLoadAssetTypeAndPushPage();
        });

        /// <summary>
        /// The icon doubles as a clear button. With no type it opens the picker; with a type it
        /// clears the selection, and with it the class.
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
        /// async void, so exceptions and completion are not visible to the caller. Types are
        /// fetched once. If the fetch returns null or a non-zero Result, the flag stays false and
        /// the next tap tries again. The page is pushed either way, using whatever _assetTypes
        /// holds at that point.
        /// </summary>
        private async void CheckLoadAssetTypeAndPushPage()
        {
            if (!_isAssetTypeLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetTypesAsync();
                IsLoading = false;

                // A Result of 0 is the success code; Data is used only in that case.
                if (result != null && result.Result == 0)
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

        #region Asset Class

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

        private bool _isAssetClassLoaded;
        private List<ERPClass> _assetClasses;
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
            // Class icon: a clear icon when a class is chosen, a chevron when only a type is
            // chosen, and no icon when there is no type, which matches the greyed-out field.
            AssetClassIcon = _selectedAssetClass != null ? "fas-times" : _selectedAssetType != null ? "fas-chevron-down" : null;
            AssetClassIconColor = _selectedAssetClass != null ? Color.Red : _selectedAssetType != null ? Color.Gray : default;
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

        private async void CheckLoadAssetClassAndPushPage()
        {
            // Classes are listed per type, so with no type selected both class commands do
            // nothing.
            if (_selectedAssetType == null) return;

            // All classes are fetched once for every type, then narrowed locally each time the
            // picker opens.
            if (!_isAssetClassLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetClassesAsync();
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    _isAssetClassLoaded = true;
                    _assetClasses = result.Data;
                }
            }

            // Shows only the classes whose AssetTypeId matches the selected type. If classes were
            // never loaded, the picker gets an empty list instead of null.
            var page = new AssetClassListPage(_assetClasses?.Where(x => x.AssetTypeId == _selectedAssetType.Id).ToList() ?? new List<ERPClass>());
            page.AssetClassSelected += AssetClassListPage_AssetClassSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void AssetClassListPage_AssetClassSelected(object sender, ERPClass e)
        {
            SelectedAssetClass = e;
        }

        #endregion

        #region Organization

        private string _organizationText = AppResource.All;
        public string OrganizationText
        {
            get => _organizationText;
            set
            {
                _organizationText = value;
                OnPropertyChanged("OrganizationText");
            }
        }

        private Color _organizationTextColor = Color.Gray;
        public Color OrganizationTextColor
        {
            get => _organizationTextColor;
            set
            {
                _organizationTextColor = value;
                OnPropertyChanged("OrganizationTextColor");
            }
        }

        private string _organizationIcon = "fas-chevron-down";
        public string OrganizationIcon
        {
            get => _organizationIcon;
            set
            {
                _organizationIcon = value;
                OnPropertyChanged("OrganizationIcon");
            }
        }

        private Color _organizationIconColor = Color.Gray;
        public Color OrganizationIconColor
        {
            get => _organizationIconColor;
            set
            {
                _organizationIconColor = value;
                OnPropertyChanged("OrganizationIconColor");
            }
        }

        private bool _isOrganizationLoaded;
        private List<ERPOrganization> _eRPOrganizations;
        private ERPOrganization _selectedOrganization;
        public ERPOrganization SelectedOrganization
        {
            get => _selectedOrganization;
            set
            {
                _selectedOrganization = value;
                OnPropertyChanged("SelectedOrganization");

                OrganizationText = value != null ? value.OrganizationNameWithAbbv : AppResource.All;
                OrganizationTextColor = value != null ? Color.Black : Color.Gray;
                OrganizationIcon = value != null ? "fas-times" : "fas-chevron-down";
                OrganizationIconColor = value != null ? Color.Red : Color.Gray;

                // A room is kept only if its OrganizationId matches the newly selected
                // organization. Clearing the organization always clears the room.
                if (value is null || (_selectedRoom != null && _selectedOrganization.Id != _selectedRoom.OrganizationId))
                {
                    SelectedRoom = null;
                }

                // The room field looks disabled while no organization is chosen.
                RoomBackColor = value is null ? Color.WhiteSmoke : default;

                // The room icon depends on both the room and the organization selection, so it is
                // refreshed after any organization change.
                UpdateRoomIcon();
            }
        }

        public ICommand OrganizaionSelectCommand => new Command(() =>
        {
            CheckLoadOrganizationsAndPushPage();
        });

        public ICommand OrganizaionToggleCommand => new Command(() =>
        {
            if (_selectedOrganization == null)
            {
                CheckLoadOrganizationsAndPushPage();
            }
            else
            {
                SelectedOrganization = null;
            }
        });

        private async void CheckLoadOrganizationsAndPushPage()
        {
            if (!_isOrganizationLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    _isOrganizationLoaded = true;
                    _eRPOrganizations = result.Data;
                }
            }

            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgListPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void OrgListPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedOrganization = e;
        }

        #endregion

        #region Room

        private string _roomText = AppResource.All;
        public string RoomText
        {
            get => _roomText;
            set
            {
                _roomText = value;
                OnPropertyChanged("RoomText");
            }
        }

        private Color _roomTextColor = Color.Gray;
        public Color RoomTextColor
        {
            get => _roomTextColor;
            set
            {
                _roomTextColor = value;
                OnPropertyChanged("RoomTextColor");
            }
        }

        private string _roomIcon = "fas-chevron-down";
        public string RoomIcon
        {
            get => _roomIcon;
            set
            {
                _roomIcon = value;
                OnPropertyChanged("RoomIcon");
            }
        }

        private Color _roomIconColor = Color.Gray;
        public Color RoomIconColor
        {
            get => _roomIconColor;
            set
            {
                _roomIconColor = value;
                OnPropertyChanged("RoomIconColor");
            }
        }

        private ERPRoom _selectedRoom;
        /// <summary>
        /// Id of the organization whose rooms were last loaded successfully. Only one
        /// organization's rooms are cached at a time.
        /// </summary>
        private int? _lastRoomOrgId;
        private List<ERPRoom> _rooms;
        public ERPRoom SelectedRoom
        {
            get => _selectedRoom;
            set
            {
                _selectedRoom = value;
                OnPropertyChanged("SelectedRoom");

                RoomText = value != null ? value.ShowRoomDisplay : AppResource.All;
                RoomTextColor = value != null ? Color.Black : Color.Gray;

                UpdateRoomIcon();
            }
        }

        private Color _roomBackColor = Color.WhiteSmoke;
        public Color RoomBackColor
        {
            get => _roomBackColor;
            set
            {
                _roomBackColor = value;
                OnPropertyChanged("RoomBackColor");
            }
        }

        private void UpdateRoomIcon()
        {
            // Same three states as the class icon: a clear icon for a chosen room, a chevron when
            // only an organization is chosen, and nothing otherwise.
            RoomIcon = _selectedRoom != null ? "fas-times" : _selectedOrganization != null ? "fas-chevron-down" : null;
            RoomIconColor = _selectedRoom != null ? Color.Red : _selectedOrganization != null ? Color.Gray : default;
        }

        public ICommand RoomSelectCommand => new Command(() =>
        {
            CheckLoadRoomAndPushPage();
        });

        public ICommand RoomToggleCommand => new Command(() =>
        {
            if (_selectedRoom == null)
            {
                CheckLoadRoomAndPushPage();
            }
            else
            {
                SelectedRoom = null;
            }
        });

        private async void CheckLoadRoomAndPushPage()
        {
            // Rooms are fetched per organization, so the room commands do nothing until an
            // organization is chosen.
            if (_selectedOrganization == null) return;

            // Fetches again when nothing has loaded yet or the organization has changed. For
            // example, after loading org 7, picking org 9 triggers a fetch, and going back to org
            // 7 triggers another, because only the last Id is remembered.
            if (!_lastRoomOrgId.HasValue || _lastRoomOrgId.Value != _selectedOrganization.Id)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetRoomAsync(_selectedOrganization.Id);
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    // The cache key is updated only on success, so a failed fetch is retried on
                    // the next tap.
                    _lastRoomOrgId = _selectedOrganization.Id;
                    _rooms = result.Data;
                }
            }

            var page = new AssetTrackingRoomListPage(_rooms);
            page.RoomSelected += RoomListPage_RoomSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void RoomListPage_RoomSelected(object sender, ERPRoom e)
        {
            SelectedRoom = e;
        }

        #endregion

        #region ReceiverDate

        private DateTime? _receiveDateFrom;
        public DateTime? ReceiveDateFrom
        {
            get => _receiveDateFrom;
            set
            {
                _receiveDateFrom = value;
                OnPropertyChanged("ReceiveDateFrom");
                // Grey marks an empty date, black a chosen one. The same pattern is used for the
                // receive-to date, lifetime and warranty dates.
                ReceiveDateFromTextColor = value.HasValue ? Color.Black : Color.Gray;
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
                ReceiveDateToTextColor = value.HasValue ? Color.Black : Color.Gray;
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

        #endregion

        private string _assetSpecBrand;
        public string AssetSpecBrand
        {
            get => _assetSpecBrand;
            set
            {
                _assetSpecBrand = value;
                OnPropertyChanged("AssetSpecBrand");
            }
        }

        #region Usable

        private string _usableText = AppResource.All;
        public string UsableText
        {
            get => _usableText;
            set
            {
                _usableText = value;
                OnPropertyChanged("UsableText");
            }
        }

        private Color _usableTextColor = Color.Gray;
        public Color UsableTextColor
        {
            get => _usableTextColor;
            set
            {
                _usableTextColor = value;
                OnPropertyChanged("UsableTextColor");
            }
        }

        private string _usableIcon = "fas-chevron-down";
        public string UsableIcon
        {
            get => _usableIcon;
            set
            {
                _usableIcon = value;
                OnPropertyChanged("UsableIcon");
            }
        }

        private Color _usableIconColor = Color.Gray;
        public Color UsableIconColor
        {
            get => _usableIconColor;
            set
            {
                _usableIconColor = value;
                OnPropertyChanged("UsableIconColor");
            }
        }

        private bool _isUsableLoaded;
        private List<ERPStatus> _status;
        private ERPStatus _selectedUsable;
        public ERPStatus SelectedUsable
        {
            get => _selectedUsable;
            set
            {
                _selectedUsable = value;
                OnPropertyChanged("SelectedUsable");

                UsableText = value != null ? value.Name : AppResource.All;
                UsableTextColor = value != null ? Color.Black : Color.Gray;
                UsableIcon = value != null ? "fas-times" : "fas-chevron-down";
                UsableIconColor = value != null ? Color.Red : Color.Gray;
            }
        }

        public ICommand UsableSelectCommand => new Command(() =>
        {
            CheckLoadStatusesAndPushPage();
        });

        public ICommand UsableToggleCommand => new Command(() =>
        {
            if (_selectedUsable == null)
            {
                CheckLoadStatusesAndPushPage();
            }
            else
            {
                SelectedUsable = null;
            }
        });

        /// <summary>
        /// Statuses are fetched once and reused. After a failure the flag stays false, so the next
        /// tap retries.
        /// </summary>
        private async void CheckLoadStatusesAndPushPage()
        {
            if (!_isUsableLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetStatusesAsync();
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    _isUsableLoaded = true;
                    _status = result.Data;
                }
            }

            var page = new ERPStatusListPage(_status);
            page.StatusSelected += StatusListPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void StatusListPage_StatusSelected(object sender, ERPStatus e)
        {
            SelectedUsable = e;
        }

        #endregion

        private int? _lifeTime;
        public int? LifeTime
        {
            get => _lifeTime;
            set
            {
                _lifeTime = value;
                OnPropertyChanged("LifeTime");
                LifeTimeTextColor = value.HasValue ? Color.Black : Color.Gray;
            }
        }

        private Color _lifeTimeTextColor = Color.Gray;
        public Color LifeTimeTextColor
        {
            get => _lifeTimeTextColor;
            set
            {
                _lifeTimeTextColor = value;
                OnPropertyChanged("LifeTimeTextColor");
            }
        }

        private DateTime? _warrantyStartDate;
        public DateTime? WarrantyStartDate
        {
            get => _warrantyStartDate;
            set
            {
                _warrantyStartDate = value;
                OnPropertyChanged("WarrantyStartDate");
                WarrantyStartDateColor = value.HasValue ? Color.Black : Color.Gray;
            }
        }

        private Color _warrantyStartDateColor = Color.Gray;
        public Color WarrantyStartDateColor
        {
            get => _warrantyStartDateColor;
            set
            {
                _warrantyStartDateColor = value;
                OnPropertyChanged("WarrantyStartDateColor");
            }
        }

        private DateTime? _warrantyEndDate;
        public DateTime? WarrantyEndDate
        {
            get => _warrantyEndDate;
            set
            {
                _warrantyEndDate = value;
                OnPropertyChanged("WarrantyEndDate");
                WarrantyEndDateColor = value.HasValue ? Color.Black : Color.Gray;
            }
        }

        private Color _warrantyEndDateColor = Color.Gray;
        public Color WarrantyEndDateColor
        {
            get => _warrantyEndDateColor;
            set
            {
                _warrantyEndDateColor = value;
                OnPropertyChanged("WarrantyEndDateColor");
            }
        }

        #region CostValue

        private Color _costTextColor = Color.Gray;
        public Color CostTextColor
        {
            get => _costTextColor;
            set
            {
                _costTextColor = value;
                OnPropertyChanged("CostTextColor");
            }
        }

        /// <summary>
        /// Numeric value of the cost text sent to the search. The default decimal.TryParse style
        /// accepts group separators for the current culture. Null or unparsable text gives 0.
        /// </summary>
        private decimal Cost
        {
            get
            {
                return decimal.TryParse(_costValue, out decimal result) ? result : decimal.Zero;
            }
        }

        private string _costValue;
        public string CostValue
        {
            get => _costValue;
            set
            {
                // Assigning the same text does nothing: no formatting, no color change and no
                // notification.
                if (_costValue == value) return;

                if (value != null)
                {
                    value = Utility.NurmericToCurrencyFormat(value, 2);
                }

                // The color is grey only when the formatted text is exactly "0". Null or empty
                // text turns it black.
                CostTextColor = value == "0" ? Color.Gray : Color.Black;
                _costValue = value;
                OnPropertyChanged("CostValue");
            }
        }

        #endregion


        #region Command

        public ICommand SearchCommand => new Command(() =>
        {
            // Ignored while any request is running, including picker loads, because they share the
            // same IsLoading flag.
            if (_isLoading) return;

            // Switches to the result view first, so the list and the loading indicator show while
            // the request runs.
            IsFilter = false;
            LoadData();
        });

        public ICommand ClearCommand => new Command(() =>
        {
            ClearFilter();
        });

        /// <summary>
        /// Each setter also resets its own colors and icons. Clearing the type already clears the
        /// class, and clearing the organization already clears the room; the explicit class and
        /// room lines then set them to null again.
        /// </summary>
        private void ClearFilter()
        {
            AssetCode = null;
            AssetNumberGFMIS = null;
            SelectedAssetType = null;
            SelectedAssetClass = null;
            SelectedOrganization = null;
            SelectedRoom = null;
            ReceiveDateFrom = null;
            ReceiveDateTo = null;
            AssetSpecBrand = null;
            SelectedUsable = null;
            LifeTime = null;
            WarrantyStartDate = null;
            WarrantyEndDate = null;
            CostValue = null;
        }

        #endregion

        private bool _readOnly;
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                OnPropertyChanged("ReadOnly");
            }
        }

        #endregion

        /// <summary>
        /// Full result of the last successful search. It is null before any search and an empty
        /// list after a server-reported failure.
        /// </summary>
        private List<ERPAsset> _AllAssetList { get; set; }

        /// <summary>
        /// Recomputed on every read. With empty filter text it is the full list; otherwise it keeps
        /// assets whose code or assetSpecBrand contains the text, ignoring case. For example, "lap"
        /// matches code "LAP-001". Null stays null.
        /// </summary>
        private List<ERPAsset> _FilteredAssetList
        {
            get
            {
                return string.IsNullOrEmpty(_filterText) ? _AllAssetList : _AllAssetList?.Where(x => (!string.IsNullOrEmpty(x.code) && x.code.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase)) || (!string.IsNullOrEmpty(x.assetSpecBrand) && x.assetSpecBrand.Contains(_filterText, StringComparison.InvariantCultureIgnoreCase))).ToList();
            }
        }

        public AssetSearchResultPageViewModel(bool readOnly = false)
        {
            // Sets IsFilter before ReadOnly, so the form opens with the AssetSearch title.
            IsFilter = true;
            ReadOnly = readOnly;
        }

        /// <summary>
        /// async void, called from SearchCommand. The criteria go in a fixed order: class and type
        /// by Id, status by Value, organization by Id, room by RoomCode, and cost through Cost.
        /// </summary>
        private async void LoadData()
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetListAsync(AssetCode, AssetNumberGFMIS, ReceiveDateFrom, ReceiveDateTo, AssetSpecBrand, SelectedAssetClass?.Id, SelectedAssetType?.Id, Cost, SelectedUsable?.Value, WarrantyStartDate, WarrantyEndDate, SelectedOrganization?.Id, SelectedRoom?.RoomCode);
            IsLoading = false;

            // The list and paging are reset before the result is checked, so a failed search
            // leaves an empty list. When result is null, nothing more happens and no alert is
            // shown.
            AssetList = new ObservableCollection<ERPAsset>();
            index = 0;
            isDisplayAll = false;

            if (result != null && result.Result == 0)
            {
                _AllAssetList = result.Data;
                DisplayMoreAssets();
            }
            else if (result != null)
            {
                // On a server-reported failure the cached results are replaced with an empty list,
                // and the server's message is shown in an alert.
                _AllAssetList = new List<ERPAsset>();
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
            }
        }

        /// <summary>
        /// Called by the view as each row appears. Reaching the row whose id matches the last shown
        /// asset appends the next page; with 50 shown, the appearance of the 50th adds items 51 to
        /// 100.
        /// </summary>
        public void CheckNeedMoreDisplay(ERPAsset appearingItem)
        {
            if (_assetList.LastOrDefault() is ERPAsset lastItem && appearingItem.id == lastItem.id)
            {
                DisplayMoreAssets();
            }
        }

        /// <summary>
        /// displayLength is the page size. index counts filtered items already shown. isDisplayAll
        /// stops further paging until a new search or a new filter text.
        /// </summary>
        int displayLength = 50;
        int index;
        bool isDisplayAll;
        private void DisplayMoreAssets()
        {
            if (isDisplayAll) return;

            // The filtered list is built once here, and the Skip/Take query over it is enumerated
            // by Count and by ForEach.
            var createDisplayAssets = _FilteredAssetList?.Skip(index)?.Take(displayLength);

            if (createDisplayAssets != null && createDisplayAssets.Count() > 0)
            {
                createDisplayAssets.ForEach(x => AssetList.Add(x));

                index += createDisplayAssets.Count();
            }
            else
            {
                // Set only when a page comes back empty. For example, 120 matches take pages of
                // 50, 50 and 20, and one more call to mark paging as done.
                isDisplayAll = true;
            }
        }

        /// <summary>
        /// Runs when the cost field gains focus and turns the shown text back into an editable
        /// number. For example, "1,234.50" parses to 1234.5 and becomes "1,234.5". Zero, negative
        /// or unparsable values become empty. The result still goes through the CostValue setter
        /// and its formatting.
        /// </summary>
        public void CostFocus()
        {
            if (decimal.TryParse(_costValue, out decimal result))
            {
                CostValue = (result <= decimal.Zero ? "" : result.ToString("#,0.##"));
            }
            else
            {
                CostValue = "";
            }
        }

        public void CostUnFocus()
        {
            if (decimal.TryParse(_costValue, out decimal result) && result > decimal.Zero)
            {
                // Writes the field directly, skipping the setter's formatting, comparison and text
                // color. "N2" gives two decimals with group separators, so 1234.5 becomes
                // "1,234.50" in a culture that uses commas.
                _costValue = result.ToString("N2");
            }
            else
            {
                // Zero, negative or unparsable input clears the cost, so Cost then sends 0 to the
                // search.
                _costValue = null;
            }

            // Raised by hand because the field was set directly. Without it, the entry would keep
            // showing the edited text.
            OnPropertyChanged("CostValue");
        }
    }
}
