/*
 * Backs a searchable list of asset maintenance forms. It holds the filter inputs (code, request
 * date range, organization, status), passes them to the ERP API service, and exposes the results
 * as an observable collection. It never navigates by itself: each page it wants shown (form
 * detail, organization picker, status picker) is raised through OnPushPage for the view to push.
 * It also subscribes to that page's event, so a picked value or a saved form flows back into its
 * own properties. IsFilter switches between the search form and the result list, and PageTitle
 * follows it.
 */
using CloudTAAPIv4.Models;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetMaintenanceFormListPageViewModel : BaseViewModel
    {
        private string _pageTitle = Resources.AppResource.SearchAssetMaintenanceForm;
        public string PageTitle
        {
            get { return _pageTitle; }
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

        /// <summary>
        /// True while the search form is meant to be shown. The setter also rewrites PageTitle:
        /// true gives the search title and false gives the list title. SearchCommand and the
        /// detail-page handler both set it to false before loading.
        /// </summary>
        private bool _isFilter;
        public bool IsFilter
        {
            get { return _isFilter; }
            set
            {
                _isFilter = value;
                OnPropertyChanged(nameof(IsFilter));
                PageTitle = value ? Resources.AppResource.SearchAssetMaintenanceForm : Resources.AppResource.AssetMaintenanceFormList;
            }
        }

        /// <summary>
        /// Raised with every page this view model wants displayed. The view is expected to
        /// subscribe and push the page. With no subscriber the page is built and its events wired,
        /// but nothing is shown.
        /// </summary>
        public event EventHandler<Page> OnPushPage;

        /// <summary>
        /// Null until the first load. Each load replaces the whole collection rather than editing
        /// it, so bindings see one PropertyChanged per search.
        /// </summary>
        private ObservableCollection<Models.CyraRo.ERPAssetMaintenanceForm> _assetMaintenanceFormLists;
        public ObservableCollection<Models.CyraRo.ERPAssetMaintenanceForm> AssetMaintenanceFormLists
        {
            get { return _assetMaintenanceFormLists; }
            set
            {
                _assetMaintenanceFormLists = value;
                OnPropertyChanged(nameof(AssetMaintenanceFormLists));
            }
        }

        /// <summary>
        /// Passed into the detail page when an existing form is opened, and checked by
        /// AddAssetMaintenanceFormCommand so that creating new forms is blocked in this mode.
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

        /// <summary>
        /// The getter builds a new Command on every read. Each selection creates a fresh detail
        /// page and subscribes to its update event, which reloads the list with the current
        /// filters.
        /// </summary>
        public ICommand AssetMaintenanceFormSelectedCommand
        {
            get
            {
                return new Command<Models.CyraRo.ERPAssetMaintenanceForm>((assetMaintenanceForm) =>
                {
                    Views.AssetMaintenanceFormDetailPage assetMaintenanceFormDetailPage = new Views.AssetMaintenanceFormDetailPage(assetMaintenanceForm, _readOnly);
                    assetMaintenanceFormDetailPage.OnMaintenanceFormUpdated += DetailPage_OnMaintenanceFormUpdated;
                    OnPushPage?.Invoke(this, assetMaintenanceFormDetailPage);
                });
            }
        }

        /// <summary>
        /// Ignored when ReadOnly is set. The new page's OnMaintenanceFormAdded goes to the same
        /// handler as updates, so adding a form also reloads the list.
        /// </summary>
        public ICommand AddAssetMaintenanceFormCommand
        {
            get
            {
                return new Command(() =>
                {
                    if(_readOnly)
                    {
                        return;
                    }

                    Views.AssetMaintenanceFormDetailPage assetMaintenanceFormDetailPage = new Views.AssetMaintenanceFormDetailPage();
                    assetMaintenanceFormDetailPage.OnMaintenanceFormAdded += DetailPage_OnMaintenanceFormUpdated;
                    OnPushPage?.Invoke(this, assetMaintenanceFormDetailPage);
                });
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

        public ICommand SearchCommand
        {
            get
            {
                return new Command(() =>
                {
                    // IsLoading is set synchronously at the start of the load, before its first
                    // await, so repeated taps during a request do not start a second overlapping
                    // load.
                    if (!IsLoading)
                    {
                        IsFilter = false;
                        LoadAssetMaintenanceFormAsync();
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

        private string _maintenanceCodeFilter;
        public string MaintenanceCodeFilter
        {
            get { return _maintenanceCodeFilter; }
            set
            {
                _maintenanceCodeFilter = value;
                OnPropertyChanged(nameof(MaintenanceCodeFilter));
            }
        }

        private Color _maintenanceCodeFilterTextColor = Color.Gray;
        public Color MaintenanceCodeFilterTextColor
        {
            get { return _maintenanceCodeFilterTextColor; }
            set
            {
                _maintenanceCodeFilterTextColor = value;
                OnPropertyChanged(nameof(MaintenanceCodeFilterTextColor));
            }
        }

        private Color _requestDateFromFilterTextColor = Color.Gray;
        public Color RequestDateFromFilterTextColor
        {
            get { return _requestDateFromFilterTextColor; }
            set
            {
                _requestDateFromFilterTextColor = value;
                OnPropertyChanged(nameof(RequestDateFromFilterTextColor));
            }
        }

        private DateTime? _requestDateFromFilter;
        public DateTime? RequestDateFromFilter
        {
            get { return _requestDateFromFilter; }
            set
            {
                _requestDateFromFilter = value;
                // The date pickers show black text once a date is chosen and gray when cleared.
                // ClearFilter relies on this by assigning null.
                RequestDateFromFilterTextColor = value != null ? Color.Black : Color.Gray;
                OnPropertyChanged(nameof(RequestDateFromFilter));
            }
        }

        private Color _requestDateToFilterTextColor = Color.Gray;
        public Color RequestDateToFilterTextColor
        {
            get { return _requestDateToFilterTextColor; }
            set
            {
                _requestDateToFilterTextColor = value;
                OnPropertyChanged(nameof(RequestDateToFilterTextColor));
            }
        }

        private DateTime? _requestDateToFilter;
        public DateTime? RequestDateToFilter
        {
            get { return _requestDateToFilter; }
            set
            {
                _requestDateToFilter = value;
                RequestDateToFilterTextColor = value != null ? Color.Black : Color.Gray;
                OnPropertyChanged(nameof(RequestDateToFilter));
            }
        }

        /// <summary>
        /// Set only after a successful organization fetch (non-null response with Result 0). A
        /// failed fetch leaves it false, so the next picker open retries, and the picker is still
        /// pushed with whatever list is held (empty the first time).
        /// </summary>
        bool _orgLoaded;
        List<Models.CyraRo.ERPOrganization> _eRPOrganizations = new List<Models.CyraRo.ERPOrganization>();

        Models.CyraRo.ERPOrganization _selectOrg;

        private string _organizationText = Resources.AppResource.All;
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

        /// <summary>
        /// Setting this drives four display properties together. Null shows the All text in gray
        /// with a gray chevron. A value shows its ShowOrganizationDisplay in black with a red
        /// "fas-times" icon, which the toggle command treats as a clear button.
        /// </summary>
        public Models.CyraRo.ERPOrganization SelectOrg
        {
            get { return _selectOrg; }
            set
            {
                _selectOrg = value;
                OrganizationText = value != null ? value.ShowOrganizationDisplay : Resources.AppResource.All;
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

        /// <summary>
        /// Does two things depending on state. With no organization chosen it opens the picker;
        /// with one chosen it clears it, matching the chevron/times icon set by SelectOrg.
        /// </summary>
        public ICommand OrganizationToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (SelectOrg == null)
                    {
                        CheckLoadOrgList();
                        return;
                    }

                    SelectOrg = null;
                });
            }
        }

        /// <summary>
        /// async void, started from commands that cannot await it. The fetch runs at most until one
        /// succeeds; afterwards the cached list is reused and the picker opens without a network
        /// call.
        /// </summary>
        private async void CheckLoadOrgList()
        {
            if(!_orgLoaded)
            {
                var r = await Services.ErpApiServices.GetAssetTrackOrganizationAsync();
                if (r != null && r.Result == 0)
                {
                    _eRPOrganizations = r.Data;
                    _orgLoaded = true;
                }
            }

            // A new picker page and a new subscription are made on every open. The picked
            // organization comes back through OrgPage_OrganizationSelected into SelectOrg.
            var page = new Views.AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void OrgPage_OrganizationSelected(object sender, Models.CyraRo.ERPOrganization e)
        {
            SelectOrg = e;
        }

        private string _statusText = Resources.AppResource.All;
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

        /// <summary>
        /// Fixed set of four statuses for the picker. Each Name is a localized label for display,
        /// and its Value is what LoadAssetMaintenanceFormAsync sends to the API as the status
        /// filter.
        /// </summary>
        private List<Models.CyraRo.ERPStatus> _erpStatus = new List<Models.CyraRo.ERPStatus>() 
        { 
            new Models.CyraRo.ERPStatus(){ Name = Resources.AppResource.AssetMaintenanceFormN, Value = "N" },
            new Models.CyraRo.ERPStatus(){ Name = Resources.AppResource.AssetMaintenanceFormB, Value = "B" },
            new Models.CyraRo.ERPStatus(){ Name = Resources.AppResource.AssetMaintenanceFormS, Value = "S" },
            new Models.CyraRo.ERPStatus(){ Name = Resources.AppResource.AssetMaintenanceFormF, Value = "F" }
        };

        Models.CyraRo.ERPStatus _selectStatus;
        /// <summary>
        /// Mirrors SelectOrg. Null shows All in gray with a chevron; a value shows its Name in
        /// black with a red "fas-times" icon that StatusToggleCommand uses to clear it.
        /// </summary>
        public Models.CyraRo.ERPStatus SelectStatus
        {
            get { return _selectStatus; }
            set
            {
                _selectStatus = value;
                StatusText = value != null ? value.Name : Resources.AppResource.All;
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
                    if (SelectStatus == null)
                    {
                        PushStatusListPage();
                        return;
                    }

                    SelectStatus = null;
                });
            }
        }

        /// <summary>
        /// The same _erpStatus list instance is handed to each new picker page, and each push adds
        /// a fresh StatusSelected subscription on that new page.
        /// </summary>
        private void PushStatusListPage()
        {
            var page = new Views.ERPStatusListPage(_erpStatus);
            page.StatusSelected += StatusListPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void StatusListPage_StatusSelected(object sender, Models.CyraRo.ERPStatus e)
        {
            SelectStatus = e;
        }

        bool _seeAll;
        /// <summary>
        /// By default, forms can be created and every returned form is listed. IsFilter is set to
        /// true first, so the page opens on the search form with the search title.
        /// </summary>
        public AssetMaintenanceFormListPageViewModel(bool readOnly = false, bool seeAll = true)
        {
            IsFilter = true;

            _seeAll = seeAll;

            ReadOnly = readOnly;
        }

        async void LoadAssetMaintenanceFormAsync()
        {
            // Set before the await so SearchCommand's guard blocks further searches until the
            // response arrives.
            IsLoading = true;

            // Filters go through as they stand. An unpicked organization or status sends null for
            // its argument, as do empty dates and code.
            var r = await Services.ErpApiServices.GetAssetMaintenanceFormListAsync(MaintenanceCodeFilter, RequestDateFromFilter, RequestDateToFilter,
                SelectOrg?.Id, SelectStatus?.Value);

            IsLoading = false;

            // A null response, non-zero Result or null Data replaces the list with an empty one, so rows from an
            // earlier search are not left on screen.
            if (r != null && r.Result == 0 && r.Data != null)
            {
                // When _seeAll is false, keep only rows created by the current ERP user or with no
                // CreateBy. For example, with UserId "U1", rows by "U1" or null stay and rows by
                // "U2" drop. If App.ERPUser is null, both tests compare against null, so only rows
                // with a null CreateBy remain. Where is lazy and is run when the collection is
                // built.
                var items = !_seeAll ? r.Data.Where((result) => { return result.CreateBy == App.ERPUser?.UserId || result.CreateBy == null; }) : r.Data;
                if (items != null)
                {
                    AssetMaintenanceFormLists = new ObservableCollection<Models.CyraRo.ERPAssetMaintenanceForm>(items);
                }
                else
                {
                    AssetMaintenanceFormLists = new ObservableCollection<Models.CyraRo.ERPAssetMaintenanceForm>();
                }
            }
            else
            {
                AssetMaintenanceFormLists = new ObservableCollection<Models.CyraRo.ERPAssetMaintenanceForm>();
            }
        }

        /// <summary>
        /// Resets all five filters through their setters, so texts, colors and icons return to the
        /// All/gray state. The current result list is left as is, and no new search is started.
        /// </summary>
        private void ClearFilter()
        {
            MaintenanceCodeFilter = null;
            RequestDateFromFilter = null;
            RequestDateToFilter = null;
            SelectOrg = null;
            SelectStatus = null;
        }

        /// <summary>
        /// Shared by the add and update events of detail pages. It switches to the list view and
        /// reloads using whatever filters are still set, so the changed form shows up if it matches
        /// them.
        /// </summary>
        void DetailPage_OnMaintenanceFormUpdated(object sender, EventArgs e)
        {
            IsFilter = false;
            LoadAssetMaintenanceFormAsync();
        }
    }
}
