/*
 * A view model for a searchable list of asset return documents. It holds filter values (document
 * code, a date range, organization and status) and keeps the placeholder text, colors and icons of
 * each filter in step with whether a value is set. Results are fetched through ErpApiServices when
 * the user searches or when a detail page raises its added or updated event. The view model never
 * navigates itself: its commands build pages and hand them to the view through OnPushPage.
 * Organization choices are fetched from the API and kept after the first successful call, while
 * status choices come from a fixed local list.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetReturnListPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Starts on the search title, which matches the constructor setting IsFilter to true.
        /// </summary>
        private string _pageTitle = AppResource.SearchAssetReturn;
        public string PageTitle
        {
            get => _pageTitle;
            set
            {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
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

        private bool _isFilter;
        public bool IsFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
                // The title follows the flag: true gives SearchAssetReturn and false gives
                // AssetReturnList. Every load path sets this flag to false before fetching.
                PageTitle = value ? AppResource.SearchAssetReturn : AppResource.AssetReturnList;
                OnPropertyChanged(nameof(IsFilter));
            }
        }

        private string _documentCodeFilter;
        public string DocumentCodeFilter
        {
            get { return _documentCodeFilter; }
            set
            {
                _documentCodeFilter = value;
                OnPropertyChanged(nameof(DocumentCodeFilter));
            }
        }

        /// <summary>
        /// Gray marks the date field as empty. The DocumentDateFilter setter switches this to black
        /// once a date is chosen and back to gray when it is cleared.
        /// </summary>
        private Color _documentDateFilterTextColor = Color.Gray;
        public Color DocumentDateFilterTextColor
        {
            get { return _documentDateFilterTextColor; }
            set
            {
                _documentDateFilterTextColor = value;
                OnPropertyChanged(nameof(DocumentDateFilterTextColor));
            }
        }

        private DateTime? _documentDateFilter;
        public DateTime? DocumentDateFilter
        {
            get { return _documentDateFilter; }
            set
            {
                _documentDateFilter = value;
                // For example, picking a date makes the text black, and ClearFilter setting null
                // returns it to gray.
                DocumentDateFilterTextColor = value.HasValue ? Color.Black : Color.Gray;
                OnPropertyChanged(nameof(DocumentDateFilter));
            }
        }

        private Color _documentDateToFilterTextColor = Color.Gray;
        public Color DocumentDateToFilterTextColor
        {
            get { return _documentDateToFilterTextColor; }
            set
            {
                _documentDateToFilterTextColor = value;
                OnPropertyChanged(nameof(DocumentDateToFilterTextColor));
            }
        }
        
        /// <summary>
        /// Upper bound of the date range, sent as the third argument of GetAssetReturnListAsync.
        /// </summary>
        private DateTime? _documentDateToFilter;
        public DateTime? DocumentDateToFilter
        {
            get { return _documentDateToFilter; }
            set
            {
                _documentDateToFilter = value;
                DocumentDateToFilterTextColor = value.HasValue ? Color.Black : Color.Gray;
                OnPropertyChanged(nameof(DocumentDateToFilter));
            }
        }

        /// <summary>
        /// Each load replaces this collection with a new instance instead of changing its items, so
        /// the property change notification is what refreshes the bound list.
        /// </summary>
        private ObservableCollection<ERPAssetReturn> _assetReturnLists;
        public ObservableCollection<ERPAssetReturn> AssetReturnLists
        {
            get { return _assetReturnLists; }
            set
            {
                _assetReturnLists = value;
                OnPropertyChanged(nameof(AssetReturnLists));
            }
        }

        /// <summary>
        /// The view handles this event and does the actual navigation. With no handler attached,
        /// the commands below build their pages but nothing is shown.
        /// </summary>
        public event EventHandler<Page> OnPushPage;

        public ICommand AddAssetReturnCommand
        {
            get
            {
                // A new Command is built every time this property is read.
                return new Command(() =>
                {
                    var addDetailPage = new AssetReturnDetailPage();
                    // A newly added return is routed to the same refresh handler as an edited one,
                    // so the list reloads after either.
                    addDetailPage.OnReturnAdded += DetailPage_OnReturnUpdated;
                    OnPushPage?.Invoke(this, addDetailPage);
                });
            }
        }

        public ICommand AssetReturnSelectedCommand
        {
            get
            {
                return new Command<ERPAssetReturn>((assetReturn) =>
                {
                    // Passes the list's read-only flag, so a view model built with readOnly true
                    // opens existing returns in read-only mode.
                    var detailPage = new AssetReturnDetailPage(assetReturn, _readOnly);
                    detailPage.OnReturnUpdated += DetailPage_OnReturnUpdated;
                    OnPushPage?.Invoke(this, detailPage);
                });
            }
        }

        /// <summary>
        /// Called after a detail page adds or changes a return. It leaves filter mode and reloads
        /// with whatever filters are still set. It has no IsLoading check, so it can start a load
        /// while another is running.
        /// </summary>
        private void DetailPage_OnReturnUpdated(object sender, EventArgs e)
        {
            IsFilter = false;
            // LoadAssetReturnAsync is async void, so this call returns at its first await and the
            // refresh finishes later.
            LoadAssetReturnAsync();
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

        public ICommand SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Taps are ignored while a load is in flight, so only one search from this
                    // command runs at a time.
                    if (!IsLoading)
                    {
                        IsFilter = false;
                        LoadAssetReturnAsync();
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
                    // Only resets the filter values. It neither reloads the list nor changes
                    // IsFilter.
                    ClearFilter();
                });
            }
        }

        private string _organizationText = AppResource.All;
        public string OrganizationText
        {
            get { return _organizationText; }
            set
            {
                _organizationText = value;
                OnPropertyChanged(nameof(OrganizationText));
            }
        }

        private Color _organizationTextColor = Color.Gray;
        public Color OrganizationTextColor
        {
            get { return _organizationTextColor; }
            set
            {
                _organizationTextColor = value;
                OnPropertyChanged(nameof(OrganizationTextColor));
            }
        }

        /// <summary>
        /// The chevron means "open the picker" when no organization is set. SelectOrg swaps it for
        /// the times icon, meaning "clear", once one is chosen.
        /// </summary>
        private string _organizationIcon = "fas-chevron-down";
        public string OrganizationIcon
        {
            get { return _organizationIcon; }
            set
            {
                _organizationIcon = value;
                OnPropertyChanged(nameof(OrganizationIcon));
            }
        }

        private Color _organizationColor = Color.Gray;
        public Color OrganizationIconColor
        {
            get { return _organizationColor; }
            set
            {
                _organizationColor = value;
                OnPropertyChanged(nameof(OrganizationIconColor));
            }
        }
        
        private ERPOrganization _selectOrg;
        public ERPOrganization SelectOrg
        {
            get => _selectOrg;
            set
            {
                _selectOrg = value;
                // For example, choosing an organization shows OrganizationNameWithAbbv in black
                // with a red times icon. Setting null restores AppResource.All in gray with a gray
                // chevron.
                OrganizationText = value != null ? value.OrganizationNameWithAbbv : AppResource.All;
                OrganizationTextColor = value != null ? Color.Black : Color.Gray;
                OrganizationIcon = value != null ? "fas-times" : "fas-chevron-down";
                OrganizationIconColor = value != null ? Color.Red : Color.Gray;
                OnPropertyChanged(nameof(SelectOrg));
            }
        }

        public ICommand OrganizationListPageCommand
        {
            get
            {
                return new Command(() =>
                {
                    CheckLoadOrgList();
                });
            }
        }

        public ICommand OrganizationToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // One control serves both actions: with no organization set, a tap opens the
                    // picker, and with one set, the tap clears it.
                    if (SelectOrg == null)
                    {
                        CheckLoadOrgList();
                    }
                    else
                    {
                        SelectOrg = null;
                    }
                });
            }
        }

        /// <summary>
        /// Cache of organization choices, reused for every picker page once a fetch succeeds.
        /// </summary>
        List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        private bool _orgLoaded;
        private async void CheckLoadOrgList()
        {
            // The flag is set only after a successful fetch. If the result is null or Result is
            // not 0, the next tap tries again.
            if (!_orgLoaded)
            {
                var orgResult = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if (orgResult != null && orgResult.Result == 0)
                {
                    _eRPOrganizations = orgResult.Data;
                    _orgLoaded = true;
                }
            }

            // The page is pushed even when the fetch failed, in which case it gets the previous
            // list, which is empty before any success.
            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void OrgPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectOrg = e;
        }

        #region Status
        private string _statusText = AppResource.All;
        public string StatusText
        {
            get { return _statusText; }
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        private Color _statusTextColor = Color.Gray;
        public Color StatusTextColor
        {
            get { return _statusTextColor; }
            set
            {
                _statusTextColor = value;
                OnPropertyChanged(nameof(StatusTextColor));
            }
        }

        private string _statusIcon = "fas-chevron-down";
        public string StatusIcon
        {
            get { return _statusIcon; }
            set
            {
                _statusIcon = value;
                OnPropertyChanged(nameof(StatusIcon));
            }
        }

        private Color _statusColor = Color.Gray;
        public Color StatusIconColor
        {
            get { return _statusColor; }
            set
            {
                _statusColor = value;
                OnPropertyChanged(nameof(StatusIconColor));
            }
        }

        private ERPStatus _selectStatus;
        public ERPStatus SelectStatus
        {
            get => _selectStatus;
            set
            {
                _selectStatus = value;
                // Mirrors the organization filter: a chosen status shows its Name in black with a
                // red times icon, and null shows AppResource.All in gray.
                StatusText = value != null ? value.Name : AppResource.All;
                StatusTextColor = value != null ? Color.Black : Color.Gray;
                StatusIcon = value != null ? "fas-times" : "fas-chevron-down";
                StatusIconColor = value != null ? Color.Red : Color.Gray;
                OnPropertyChanged(nameof(SelectStatus));
            }
        }

        public ICommand StatusListPageCommand
        {
            get
            {
                return new Command(() =>
                {
                    PushStatusListPage();
                });
            }
        }

        public ICommand StatusToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // A tap opens the status picker when no status is set and clears the current
                    // status otherwise.
                    if (SelectStatus == null)
                    {
                        PushStatusListPage();
                    }
                    else
                    {
                        SelectStatus = null;
                    }
                });
            }
        }

        /// <summary>
        /// Fixed status choices. Name is the localized label, and Value is the code sent to the API
        /// through SelectStatus.
        /// </summary>
        List<ERPStatus> _erpStatus = new List<ERPStatus>() 
        {
            new ERPStatus() { Name = AppResource.AssetReturnStatusN, Value = "N" },
            new ERPStatus() { Name = AppResource.AssetReturnStatus1, Value = "1" },
            new ERPStatus() { Name = AppResource.AssetReturnStatus2, Value = "2" },
            new ERPStatus() { Name = AppResource.AssetReturnStatusF, Value = "F" },
            new ERPStatus() { Name = AppResource.AssetReturnStatusC, Value = "C" },
            new ERPStatus() { Name = AppResource.AssetReturnStatusB, Value = "B" },
        };
        private void PushStatusListPage()
        {
            // Every picker page receives this same list instance.
            var page = new ERPStatusListPage(_erpStatus);
            page.StatusSelected += StatusListPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void StatusListPage_StatusSelected(object sender, ERPStatus e)
        {
            SelectStatus = e;
        }
        #endregion

        #region Read-Only Parameter
        /// <summary>
        /// Set only through the constructor in this code. It affects only the detail pages opened
        /// for existing returns, not the add page.
        /// </summary>
        private bool _readOnly;
        public bool ReadOnly
        {
            get { return _readOnly; }
            set 
            { 
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        public AssetReturnListPageViewModel(bool readOnly = false)
        {
            // Opens in filter mode with the search title. Nothing is loaded until a search or a
            // detail page event.
            IsFilter = true;
            ReadOnly = readOnly;
        }
        #endregion

        private async void LoadAssetReturnAsync()
        {
            // IsLoading is cleared right after the await, before the result is checked, so it is
            // false on both the success and the failure path.
            IsLoading = true;
            var apiResult = await ErpApiServices.GetAssetReturnListAsync(
                DocumentCodeFilter, 
                DocumentDateFilter, 
                DocumentDateToFilter,
                SelectOrg?.Id,
                SelectStatus?.Value);
            IsLoading = false;
            // Any failure (null result, nonzero Result or null Data) gives an empty collection, so
            // results from an earlier search are not left on screen.
            if (apiResult != null && apiResult.Result == 0 && apiResult.Data != null)
            {
                AssetReturnLists = new ObservableCollection<ERPAssetReturn>(apiResult.Data);
            }
            else
            {
                AssetReturnLists = new ObservableCollection<ERPAssetReturn>();
            }
        }

        private void ClearFilter()
        {
            // Each setter also resets its linked display state, so clearing here returns the date
            // colors and the organization and status text and icons to their gray placeholders.
            DocumentCodeFilter = null;
            DocumentDateFilter = null;
            DocumentDateToFilter = null;
            SelectOrg = null;
            SelectStatus = null;
        }
    }
}
