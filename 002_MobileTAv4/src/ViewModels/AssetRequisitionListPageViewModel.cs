/*
 * Searches and lists asset requisitions for a page. The filter panel gathers a document code, a
 * date range, an organization and a status, and SearchCommand sends these to the ERP service, then
 * fills AssetRequisitionLists with the result. The view model never navigates by itself. It raises
 * OnPushPage with a ready page and subscribes to that page's selection, add or update event. The
 * hosting view must handle OnPushPage for any picker or detail page to appear. When a requisition
 * is added or updated on a detail page, the list reloads with the current filters.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetRequisitionListPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Raised with a new page instance for the view to push; with no subscriber, the
        /// null-conditional invoke means nothing happens.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        public string PageTitle { get => _pageTitle; set { _pageTitle = value; OnPropertyChanged(); } }

        private string _pageTitle = AppResource.SearchAssetRequisitions;

        private bool _isLoading;
        public bool IsLoading { get => _isLoading; set { _isLoading = value; OnPropertyChanged(); } }

        private bool _isFilter;
        public bool IsFilter 
        { 
            get => _isFilter; 
            set { 
                _isFilter = value;
                // Filter mode shows the search title and results mode shows the list title, so
                // this setter keeps PageTitle in step with the panel being shown.
                PageTitle = value ? AppResource.SearchAssetRequisitions : AppResource.AssetRequisitionList;
                OnPropertyChanged(); 
            } 
        }

        private string _documentCodeFilter;
        public string DocumentCodeFilter { get => _documentCodeFilter; set { _documentCodeFilter = value; OnPropertyChanged(); } }

        private Color _documentDateFilterTextColor = Color.Gray;
        public Color DocumentDateFilterTextColor { get => _documentDateFilterTextColor; set { _documentDateFilterTextColor = value; OnPropertyChanged(); } }

        private DateTime? _documentDateFilter;
        public DateTime? DocumentDateFilter { 
            get => _documentDateFilter; 
            set { 
                _documentDateFilter = value;
                // A chosen date shows in black and a null one in gray, so setting it back to null
                // in ClearFilter also restores the placeholder colour.
                DocumentDateFilterTextColor = value.HasValue  ? Color.Black : Color.Gray;
                OnPropertyChanged(); 
            } 
        }

        private Color _documentDateToFilterTextColor = Color.Gray;
        public Color DocumentDateToFilterTextColor { get => _documentDateToFilterTextColor; set { _documentDateToFilterTextColor = value; OnPropertyChanged(); } }

        private DateTime? _documentDateToFilter;
        public DateTime? DocumentDateToFilter {
            get => _documentDateToFilter;
            set {
                _documentDateToFilter = value;
                DocumentDateToFilterTextColor = value.HasValue ? Color.Black : Color.Gray;
                OnPropertyChanged();
            }
        }

        private ObservableCollection<ERPAssetRequisition> _assetRequisitionLists;
        public ObservableCollection<ERPAssetRequisition> AssetRequisitionLists { get => _assetRequisitionLists; set { _assetRequisitionLists = value; OnPropertyChanged(); } }

        private bool _readOnly;
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnPropertyChanged(); } }

        public ICommand AddAssetRequisitionCommand {
            get => new Command(() => {
                // Adding is blocked in read-only mode. Opening an existing requisition is still
                // allowed and passes the flag on to the detail page instead.
                if (_readOnly) return;
                var detailPage = new AssetRequisitionDetailPage();
                // A new page is created and subscribed on every execution. The add event reuses
                // the update handler, so both paths end in a reload.
                detailPage.OnRequisitionAdded += DetailPage_OnRequisitionUpdated;
                OnPushPage?.Invoke(this, detailPage);
            });
        }

        public ICommand AssetRequisitionSelectedCommand {
            get => new Command<ERPAssetRequisition>((ERPAssetRequisition assetRequisition) =>
            {
                // Existing requisitions open with the current read-only flag, so the detail page
                // decides what can be edited.
                var detailPage = new AssetRequisitionDetailPage(assetRequisition, _readOnly);
                detailPage.OnRequisitionUpdated += DetailPage_OnRequisitionUpdated;
                OnPushPage?.Invoke(this, detailPage);
            });
        }

        /// <summary>
        /// Switches to results mode and reloads using whatever filter values are currently set. The
        /// async void call is not awaited.
        /// </summary>
        private void DetailPage_OnRequisitionUpdated(object sender, EventArgs e)
        {
            IsFilter = false;
            LoadAssetRequisitionAsync();
        }

        public ICommand FilterToggleCommand {
            // Flips between the search panel and the results list. Through the IsFilter setter it
            // also switches the page title.
            get => new Command(() => IsFilter = !IsFilter);
        }

        public ICommand SearchCommand {
            get => new Command(() =>
            {
                // IsLoading is true from the start of a load until the service call returns, so
                // taps during that time do not start a second request.
                if (!IsLoading)
                {
                    IsFilter = false;
                    LoadAssetRequisitionAsync();
                }
            });
        }

        public ICommand ClearCommand {
            get => new Command(() => ClearFilter());
        }

        private string _organizationText = AppResource.All;
        public string OrganizationText { get => _organizationText; set { _organizationText = value; OnPropertyChanged(); } }

        private Color _organizationTextColor = Color.Gray;
        public Color OrganizationTextColor { get => _organizationTextColor; set { _organizationTextColor = value; OnPropertyChanged(); } }

        private string _organizationIcon = "fas-chevron-down";
        public string OrganizationIcon { get => _organizationIcon; set { _organizationIcon = value; OnPropertyChanged(); } }

        private Color _organizationColor = Color.Gray;
        public Color OrganizationIconColor { get => _organizationColor; set { _organizationColor = value; OnPropertyChanged(); } }

        private ERPOrganization _selectOrg;
        public ERPOrganization SelectOrg
        {
            get => _selectOrg;
            set
            {
                _selectOrg = value;
                // A null selection means "All". Text, text colour, icon and icon colour change
                // together: the chevron becomes a red close icon once an organization is chosen.
                OrganizationText = value != null ? value.OrganizationNameWithAbbv : AppResource.All;
                OrganizationTextColor = value != null ? Color.Black : Color.Gray;

                OrganizationIcon = value != null ? "fas-times" : "fas-chevron-down";
                OrganizationIconColor = value != null ? Color.Red : Color.Gray;

                OnPropertyChanged();
            }
        }

        public ICommand OrganizationListPageCommand {
            get => new Command(() => CheckLoadOrgList());
        }

        public ICommand OrganizationToggleCommand
        {
            get => new Command(() =>
            {
                // Matches the icon shown. With no selection a tap opens the picker, and with a
                // selection the same tap clears it.
                if (SelectOrg == null) CheckLoadOrgList();
                else SelectOrg = null;
            });
        }

        private bool _orgLoaded;
        List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        /// <summary>
        /// Fetches organizations at most once successfully. Only a result with Result 0 is cached
        /// and marks the list loaded, so a failed call is retried on the next tap. The picker is
        /// still pushed, showing the earlier list, which is empty until the first success.
        /// </summary>
        private async void CheckLoadOrgList()
        {
            if (!_orgLoaded)
            {
                var result = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if(result != null && result.Result == 0)
                {
                    _eRPOrganizations = result.Data;
                    _orgLoaded = true;
                }
            }

            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            // Each pushed picker gets its own subscription. The chosen organization goes straight
            // into SelectOrg, which updates the display.
            page.OrganizationSelected += OrgPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void OrgPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectOrg = e;
        }

        private string _statusText = AppResource.All;
        public string StatusText { get => _statusText; set { _statusText = value; OnPropertyChanged(); } }

        private Color _statusTextColor = Color.Gray;
        public Color StatusTextColor { get => _statusTextColor; set { _statusTextColor = value; OnPropertyChanged(); } }

        private string _statusIcon = "fas-chevron-down";
        public string StatusIcon { get => _statusIcon; set { _statusIcon = value; OnPropertyChanged(); } }

        private Color _statusColor = Color.Gray;
        public Color StatusIconColor { get => _statusColor; set { _statusColor = value; OnPropertyChanged(); } }

        private ERPStatus _selectStatus;
        public ERPStatus SelectStatus 
        { 
            get => _selectStatus; 
            set
            {
                _selectStatus = value;
                // Same pattern as the organization filter: a null status shows "All" in gray with
                // a chevron, and a chosen one shows its name with a red close icon.
                StatusText = value != null ? value.Name : AppResource.All;
                StatusTextColor = value != null ? Color.Black : Color.Gray;

                StatusIcon = value != null ? "fas-times" : "fas-chevron-down";
                StatusIconColor = value != null ? Color.Red : Color.Gray;

                OnPropertyChanged();
            }
        }

        public ICommand StatusListPageCommand{
            get => new Command(() => PushStatusListPage());
        }

        public ICommand StatusToggleCommand
        {
            get => new Command(() =>
            {
                // Opens the status picker when no status is set, and otherwise clears the current
                // status.
                if (SelectStatus == null) PushStatusListPage();
                else SelectStatus = null;
            });
        }

        /// <summary>
        /// A fixed list of statuses built once per view model. Each entry pairs a localized name
        /// with the Value code sent to the service as the status filter.
        /// </summary>
        List<ERPStatus> _erpStatus = new List<ERPStatus>()
            {
                new ERPStatus{ Name = AppResource.AssetRequisitionN, Value = "N" },
                new ERPStatus{ Name = AppResource.AssetRequisition1, Value = "1" },
                new ERPStatus{ Name = AppResource.AssetRequisition2, Value = "2" },
                new ERPStatus{ Name = AppResource.AssetRequisitionF, Value = "F" },
                new ERPStatus{ Name = AppResource.AssetRequisitionC, Value = "C" },
                new ERPStatus{ Name = AppResource.AssetRequisitionB, Value = "B" }
            };
        private void PushStatusListPage()
        {
            var page = new ERPStatusListPage(_erpStatus);
            page.StatusSelected += StatusListPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void StatusListPage_StatusSelected(object sender, ERPStatus e)
        {
            SelectStatus = e;
        }

        public  AssetRequisitionListPageViewModel(bool readOnly = false)
        {
            // Starts in filter mode, which also sets the search title. Nothing is loaded until a
            // search or a detail-page event.
            IsFilter = true;
            ReadOnly = readOnly;
        }

        private async void LoadAssetRequisitionAsync()
        {
            IsLoading = true;
            // When "All" is selected for organization or status, the null-conditional access
            // passes null for that filter. The text and date filters are passed as they stand.
            var assetRequisitionResult = await ErpApiServices.GetAssetRequisitionListAsync(DocumentCodeFilter, DocumentDateFilter, DocumentDateToFilter, SelectOrg?.Id, SelectStatus?.Value);
            // Reset right after the await, before the result is checked, so the loading state ends
            // whether or not the call succeeded.
            IsLoading = false;

            // A null result, a non-zero Result or null Data all produce an empty list, so results
            // from an earlier search never remain after a failed load.
            if (assetRequisitionResult != null && assetRequisitionResult.Result == 0 && assetRequisitionResult.Data != null)
            {
                // A new collection is assigned rather than the old one being changed, so the
                // property-changed notification makes the view rebind the whole list.
                AssetRequisitionLists = new ObservableCollection<ERPAssetRequisition>(assetRequisitionResult.Data);
            }
            else
            {
                AssetRequisitionLists = new ObservableCollection<ERPAssetRequisition>();
            }
        }

        private void ClearFilter()
        {
            // Clears through the property setters so text, colours and icons go back to their
            // "All" or placeholder state. It neither reloads nor changes the filter mode.
            DocumentCodeFilter = null;
            DocumentDateFilter = null;
            DocumentDateToFilter = null;
            SelectOrg = null;
            SelectStatus = null;
        }
    }
}
