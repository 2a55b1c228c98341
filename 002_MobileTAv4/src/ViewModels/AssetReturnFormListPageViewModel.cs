/*
 * Drives a page that first shows search filters and then a list of asset return forms fetched
 * through ErpApiServices. Each filter (transfer type, status, source and target organization, date
 * range) pairs a selected value with text, colour and icon properties that its setter keeps in
 * step, so the view only binds to them. Picker and detail pages are built here and handed out
 * through OnPushPage, and their selection or update events are wired back to the setters or to a
 * reload. IsFilter switches between the filter view and the results view and changes the title
 * with it; a search or an event from a detail page turns it off and reloads with the current
 * filters. The status filter depends on the transfer type: the transfer type's value chooses the
 * status list, and clearing the transfer type clears the status.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels {
    public class AssetReturnFormListPageViewModel : BaseViewModel {
        /// <summary>
        /// Starts in filter mode, which also sets PageTitle through the IsFilter setter; readOnly
        /// is passed to every detail page opened from the list and makes the add command do
        /// nothing.
        /// </summary>
        public AssetReturnFormListPageViewModel(bool readOnly = false) {
            IsFilter = true;
            ReadOnly = readOnly;
        }
        #region Properties
        /// <summary>
        /// Starts with the search title, matching the IsFilter value of true that the constructor
        /// sets.
        /// </summary>
        private string _pageTitle = Resources.AppResource.SearchAssetReturnForm;
        public string PageTitle {
            get => _pageTitle;
            set {
                _pageTitle = value;
                OnPropertyChanged(nameof(PageTitle));
            }
        }
        /// <summary>
        /// True only while LoadAssetReturnFormAsync awaits the list request; SearchCommand reads it
        /// to avoid starting a second request at the same time.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading {
            get => _isLoading;
            set {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        private bool _isFilter;
        /// <summary>
        /// True shows the filter panel and false the results; the setter derives PageTitle, so
        /// setting false gives the AssetReturnFormList title and true gives the search title.
        /// </summary>
        public bool IsFilter {
            get => _isFilter;
            set {
                _isFilter = value;

                PageTitle = value ? Resources.AppResource.SearchAssetReturnForm : Resources.AppResource.AssetReturnFormList;
                OnPropertyChanged(nameof(IsFilter));
            }
        }
        #endregion
        #region Push Page
        /// <summary>
        /// Pages are only created here and passed to handlers of this event; because it is raised
        /// with ?.Invoke, a page built while no handler is attached is simply discarded.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        #endregion

        private ObservableCollection<ERPAssetReturnForm> _assetReturnFormLists;
        /// <summary>
        /// Replaced with a new collection on each load instead of being changed in place, so the
        /// view is told through PropertyChanged rather than collection events.
        /// </summary>
        public ObservableCollection<ERPAssetReturnForm> AssetReturnFormLists {
            get => _assetReturnFormLists;
            set {
                _assetReturnFormLists = value;
                OnPropertyChanged(nameof(AssetReturnFormLists));
            }
        }

        private bool _readOnly;
        /// <summary>
        /// Commands read the _readOnly field when they run, so a change here affects only pages
        /// opened afterwards.
        /// </summary>
        public bool ReadOnly {
            get => _readOnly;
            set {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        /// <summary>
        /// Expression-bodied, so each read of a command property returns a new Command instance.
        /// </summary>
        public ICommand AssetReturnFormSelectedCommand => new Command<ERPAssetReturnForm>((assetReturnForm) => {
            var page = new AssetReturnFormDetailPage(assetReturnForm, _readOnly);
            // Subscribing here makes an edit on the detail page reload the list with the current
            // filters.
            page.OnReturnFormUpdated += DetailPage_OnReturnFormUpdated;
            OnPushPage?.Invoke(this, page);
        });

        public ICommand FilterToggleCommand => new Command(() => {
            this.IsFilter = !this.IsFilter;
        });

        public ICommand AddAssetReturnFormCommand => new Command(() => {
            // In read-only mode no page is created and the command silently does nothing.
            if (_readOnly) return;
            var page = new AssetReturnFormDetailPage();
            // A newly added form goes to the same handler as an update, so both lead to a reload.
            page.OnReturnFormAdded += DetailPage_OnReturnFormUpdated;
            OnPushPage?.Invoke(this, page);
        });

        public ICommand SearchCommand => new Command(() => {
            // Ignores the tap while a request is still running, so two responses cannot race to
            // replace the list.
            if (this.IsLoading)
                return;
            // Switches to the results view before the request starts, so the list view is shown
            // while IsLoading is true.
            IsFilter = false;
            LoadAssetReturnFormAsync();
        });

        /// <summary>
        /// Resets only the filter values; the current results and IsFilter stay as they are.
        /// </summary>
        public ICommand ClearCommand => new Command(() => {
            ClearFilter();
        });

        #region Filter 
        // SELECT TransferType
        private ERPStatus _selectTransferType = null;
        /// <summary>
        /// Setting a value or null updates the label, its colour and the clear/open icon together,
        /// and also drives the state of the status filter below.
        /// </summary>
        public ERPStatus SelectTransferType {
            get => _selectTransferType;
            set {
                _selectTransferType = value;
                TransferTypeText = (value != null) ? value.Name : Resources.AppResource.All;
                TransferTypeTextColor = (value != null) ? Color.Black : Color.Gray;
                TransferTypeIcon = (value != null) ? "fas-times" : "fas-chevron-down";
                TransferTypeIconColor = (value != null) ? Color.Red : Color.Gray;

                // The status choices depend on the transfer type, so removing the transfer type
                // also removes any selected status.
                if (value == null)
                    SelectStatus = null;


                // A WhiteSmoke background marks the status field while no transfer type is set,
                // which is also when PushStatusListPage returns without opening a picker.
                StatusBackColor = (value == null) ? Color.WhiteSmoke : default;
                // Must run after _selectTransferType is assigned, because UpdateStatusIcon reads
                // the field rather than the incoming value.
                UpdateStatusIcon();
                OnPropertyChanged(nameof(SelectTransferType));
            }
        }
        /// <summary>
        /// Codes "I" and "O" are sent as TransferType; PushStatusListPage compares against "O" to
        /// pick the status list.
        /// </summary>
        private List<ERPStatus> _erpTransferType = new List<ERPStatus>() {
            new ERPStatus() { Name = Resources.AppResource.TransferTypeIn,  Value = "I" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOut,  Value = "O" },
        };

        private string _transferTypeText = Resources.AppResource.All;
        public string TransferTypeText {
            get => _transferTypeText;
            set {
                _transferTypeText = value;
                OnPropertyChanged(nameof(TransferTypeText));
            }
        }

        private Color _transferTypeTextColor = Color.Gray;
        public Color TransferTypeTextColor {
            get => _transferTypeTextColor;
            set {
                _transferTypeTextColor = value;
                OnPropertyChanged(nameof(TransferTypeTextColor));
            }
        }
        private string _transferTypeIcon = "fas-chevron-down";
        public string TransferTypeIcon {
            get => _transferTypeIcon;
            set {
                _transferTypeIcon = value;
                OnPropertyChanged(nameof(TransferTypeIcon));
            }
        }
        private Color _transferTypeIconColor = Color.Gray;
        public Color TransferTypeIconColor {
            get => _transferTypeIconColor;
            set {
                _transferTypeIconColor = value;
                OnPropertyChanged(nameof(TransferTypeIconColor));
            }
        }

        public ICommand TransferTypeListPageCommand => new Command(() => {
            PushTransferTypeListPage();
        });

        /// <summary>
        /// One button both opens and clears: with nothing selected it opens the picker, otherwise
        /// it sets the value back to null.
        /// </summary>
        public ICommand TransferTypeToggleCommand => new Command(() => {
            if (SelectTransferType == null) {
                PushTransferTypeListPage();
            } else {
                SelectTransferType = null;
            }

        });
        private void PushTransferTypeListPage() {
            // A new picker is built on every call, with its own title and the two fixed transfer
            // types.
            var page = new ERPStatusListPage(Resources.AppResource.TransferType_Return, _erpTransferType);
            page.StatusSelected += TransferTypeListPage_TransferTypeSelected;
            OnPushPage?.Invoke(this, page);
        }
        /// <summary>
        /// Goes through the property setter so the label, icon and status state are all refreshed.
        /// </summary>
        private void TransferTypeListPage_TransferTypeSelected(object sender, ERPStatus e) {
            SelectTransferType = e;
        }
        // SELECT STATUS
        private string _statusText = Resources.AppResource.All;
        public string StatusText {
            get => _statusText;
            set {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }
        private Color _statusTextColor = Color.Gray;
        public Color StatusTextColor {
            get => _statusTextColor;
            set {
                _statusTextColor = value;
                OnPropertyChanged(nameof(StatusTextColor));
            }
        }

        private string _statusIcon = "fas-chevron-down";
        public string StatusIcon {
            get => _statusIcon;
            set {
                _statusIcon = value;
                OnPropertyChanged(nameof(StatusIcon));
            }
        }
        private Color _statusColor = Color.Gray;
        public Color StatusIconColor {
            get => _statusColor;
            set {
                _statusColor = value;
                OnPropertyChanged(nameof(StatusIconColor));
            }
        }
        private ERPStatus _selectStatus = null;
        /// <summary>
        /// The out and in lists use the same codes N, S, 1, 2, 3, F and C and differ only in
        /// display names, so the Status sent to the API does not depend on which list it came from.
        /// </summary>
        private List<ERPStatus> _erpStatusOut = new List<ERPStatus>() {
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOutN, Value = "N" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOutS, Value = "S" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOut1, Value = "1" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOut2, Value = "2" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOut3, Value = "3" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOutF, Value = "F" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeOutC, Value = "C" },
        };
        private List<ERPStatus> _erpStatusIn = new List<ERPStatus>() {
            new ERPStatus() { Name = Resources.AppResource.TransferTypeInN, Value = "N" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeInS, Value = "S" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeIn1, Value = "1" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeIn2, Value = "2" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeIn3, Value = "3" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeInF, Value = "F" },
            new ERPStatus() { Name = Resources.AppResource.TransferTypeInC, Value = "C" },
        };
        private Color _statusBackColor = Color.WhiteSmoke;
        public Color StatusBackColor {
            get => _statusBackColor;
            set {
                _statusBackColor = value;
                OnPropertyChanged(nameof(StatusBackColor));
            }
        }
        /// <summary>
        /// Unlike the transfer type, this setter leaves StatusBackColor alone; only the transfer
        /// type controls the background.
        /// </summary>
        public ERPStatus SelectStatus {
            get => _selectStatus;
            set {
                _selectStatus = value;
                StatusText = (value != null) ? value.Name : Resources.AppResource.All;
                StatusTextColor = (value != null) ? Color.Black : Color.Gray;
                UpdateStatusIcon();
                OnPropertyChanged(nameof(SelectStatus));
            }
        }
        /// <summary>
        /// Three states: a status is selected gives a red clear icon, only a transfer type gives a
        /// grey chevron, and neither gives a null icon with a default colour.
        /// </summary>
        private void UpdateStatusIcon() {
            StatusIcon = (_selectStatus != null) ? "fas-times" : (_selectTransferType != null) ? "fas-chevron-down" : null;
            StatusIconColor = (_selectStatus != null) ? Color.Red : (_selectTransferType != null) ? Color.Gray : default;
        }
        public ICommand StatusListPageCommand => new Command(() => {
            PushStatusListPage();
        });

        public ICommand StatusToggleCommand => new Command(() => {
            if (SelectStatus == null) {
                PushStatusListPage();
            } else {
                SelectStatus = null;
            }

        });
        private void PushStatusListPage() {
            List<ERPStatus> statusList = new List<ERPStatus>();
            // With no transfer type there is no list to offer, so no page is pushed.
            if (SelectTransferType == null)
                return;
            // Any value other than "O", in practice "I", selects the in list.
            if (SelectTransferType.Value == "O")
                statusList = _erpStatusOut;
            else
                statusList = _erpStatusIn;
            // This picker is created without a title argument, unlike the transfer type picker.
            var page = new ERPStatusListPage(statusList);
            page.StatusSelected += StatusListPage_StatusSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void StatusListPage_StatusSelected(object sender, ERPStatus e) {
            SelectStatus = e;
        }

        // SELECT SOURCE ORGANIZATION
        private List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        private string _sourceOrganizationText = Resources.AppResource.All;
        public string SourceOrganizationText {
            get => _sourceOrganizationText;
            set {
                _sourceOrganizationText = value;
                OnPropertyChanged(nameof(SourceOrganizationText));
            }
        }
        private Color _sourceOrganizationTextColor = Color.Gray;
        public Color SourceOrganizationTextColor {
            get => _sourceOrganizationTextColor;
            set {
                _sourceOrganizationTextColor = value;
                OnPropertyChanged(nameof(SourceOrganizationTextColor));
            }
        }
        private string _sourceOrganizationIcon = "fas-chevron-down";
        public string SourceOrganizationIcon {
            get => _sourceOrganizationIcon;
            set {
                _sourceOrganizationIcon = value;
                OnPropertyChanged(nameof(SourceOrganizationIcon));
            }
        }
        private Color _sourceOrganizationIconColor = Color.Gray;
        public Color SourceOrganizationIconColor {
            get => _sourceOrganizationIconColor;
            set {
                _sourceOrganizationIconColor = value;
                OnPropertyChanged(nameof(SourceOrganizationIconColor));
            }
        }
        private ERPOrganization _selectSourceOrganization = null;
        /// <summary>
        /// Shows the organization's ShowOrganizationDisplay text when one is set and the All label
        /// when cleared.
        /// </summary>
        public ERPOrganization SelectSourceOrganization {
            get => _selectSourceOrganization;
            set {
                _selectSourceOrganization = value;
                SourceOrganizationText = (value != null) ? value.ShowOrganizationDisplay : Resources.AppResource.All;
                SourceOrganizationTextColor = (value != null) ? Color.Black : Color.Gray;
                SourceOrganizationIcon = (value != null) ? "fas-times" : "fas-chevron-down";
                SourceOrganizationIconColor = (value != null) ? Color.Red : Color.Gray;
                OnPropertyChanged(nameof(SelectSourceOrganization));
            }
        }

        public ICommand SourceOrganizationListPageCommand => new Command(() => {
            CheckLoadSourceOrgList();
        });


        /// <summary>
        /// Same open-or-clear toggle as the transfer type: an empty selection opens the picker and
        /// a set one is cleared.
        /// </summary>
        public ICommand SourceOrganizationToggleCommand => new Command(() => {
            if (SelectSourceOrganization == null) {
                CheckLoadSourceOrgList();
            } else {
                SelectSourceOrganization = null;
            }
        });
        /// <summary>
        /// Shared by the source and target pickers, so whichever opens first loads the
        /// organizations for both.
        /// </summary>
        bool _orgLoaded = false;
        /// <summary>
        /// Fetches the organization list once and caches it in _eRPOrganizations, then pushes a new
        /// picker wired to the source selection.
        /// </summary>
        private async void CheckLoadSourceOrgList() {
            if (!_orgLoaded) {
                var response = await ErpApiServices.GetAssetTrackOrganizationAsync();
                // On a null response or a non-zero Result the flag stays false, so the next tap
                // retries; the picker is still pushed with the list it already had, which is empty
                // until a load succeeds.
                if (response != null && response.Result == 0) {
                    _eRPOrganizations = response.Data;
                    _orgLoaded = true;
                }
            }
            // A new page per call with its own subscription, so only this picker's selection
            // reaches the source handler.
            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgPage_SourceOrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void OrgPage_SourceOrganizationSelected(object sender, ERPOrganization e) {
            SelectSourceOrganization = e;
        }
        // SELECT TARGET ORGANIZATION
        private string _targetOrganizationText = Resources.AppResource.All;
        public string TargetOrganizationText {
            get => _targetOrganizationText;
            set {
                _targetOrganizationText = value;
                OnPropertyChanged(nameof(TargetOrganizationText));
            }
        }
        private Color _targetOrganizationTextColor = Color.Gray;
        public Color TargetOrganizationTextColor {
            get => _targetOrganizationTextColor;
            set {
                _targetOrganizationTextColor = value;
                OnPropertyChanged(nameof(TargetOrganizationTextColor));
            }
        }
        private string _targetOrganizationIcon = "fas-chevron-down";
        public string TargetOrganizationIcon {
            get => _targetOrganizationIcon;
            set {
                _targetOrganizationIcon = value;
                OnPropertyChanged(nameof(TargetOrganizationIcon));
            }
        }
        private Color _targetOrganizationIconColor = Color.Gray;
        public Color TargetOrganizationIconColor {
            get => _targetOrganizationIconColor;
            set {
                _targetOrganizationIconColor = value;
                OnPropertyChanged(nameof(TargetOrganizationIconColor));
            }
        }
        private ERPOrganization _selectTargetOrganization = null;
        public ERPOrganization SelectTargetOrganization {
            get => _selectTargetOrganization;
            set {
                _selectTargetOrganization = value;
                TargetOrganizationText = (value != null) ? value.ShowOrganizationDisplay : Resources.AppResource.All;
                TargetOrganizationTextColor = (value != null) ? Color.Black : Color.Gray;
                TargetOrganizationIcon = (value != null) ? "fas-times" : "fas-chevron-down";
                TargetOrganizationIconColor = (value != null) ? Color.Red : Color.Gray;
                OnPropertyChanged(nameof(SelectTargetOrganization));
            }
        }

        public ICommand TargetOrganizationListPageCommand => new Command(() => {
            CheckLoadTargetOrgList();
        });


        /// <summary>
        /// Same open-or-clear toggle as the source organization, for the target.
        /// </summary>
        public ICommand TargetOrganizationToggleCommand => new Command(() => {
            if (SelectTargetOrganization == null) {
                CheckLoadTargetOrgList();
            } else {
                SelectTargetOrganization = null;
            }
        });
        /// <summary>
        /// Same loading path as CheckLoadSourceOrgList, using the same cache and flag; only the
        /// selection handler differs.
        /// </summary>
        private async void CheckLoadTargetOrgList() {
            if (!_orgLoaded) {
                var response = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if (response != null && response.Result == 0) {
                    _eRPOrganizations = response.Data;
                    _orgLoaded = true;
                }
            }
            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgPage_TargetOrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void OrgPage_TargetOrganizationSelected(object sender, ERPOrganization e) {
            SelectTargetOrganization = e;
        }
        // TransferDateFromFilter
        private Color _transferDateFromFilterTextColor = Color.Gray;
        public Color TransferDateFromFilterTextColor {
            get => _transferDateFromFilterTextColor;
            set {
                _transferDateFromFilterTextColor = value;
                OnPropertyChanged(nameof(TransferDateFromFilterTextColor));
            }
        }
        private DateTime? _transferDateFromFilter = null;
        /// <summary>
        /// Setting a date only changes its text colour between black and grey; the value is sent
        /// unchanged in the next search.
        /// </summary>
        public DateTime? TransferDateFromFilter {
            get => _transferDateFromFilter;
            set {
                _transferDateFromFilter = value;
                TransferDateFromFilterTextColor = (value.HasValue) ? Color.Black : Color.Gray;
                OnPropertyChanged(nameof(TransferDateFromFilter));
            }
        }
        // TransferDateToFilter
        private Color _transferDateToFilterTextColor = Color.Gray;
        public Color TransferDateToFilterTextColor {
            get => _transferDateToFilterTextColor;
            set {
                _transferDateToFilterTextColor = value;
                OnPropertyChanged(nameof(TransferDateToFilterTextColor));
            }
        }
        private DateTime? _transferDateToFilter = null;
        /// <summary>
        /// Mirrors TransferDateFromFilter; nothing here checks that this date comes after the from
        /// date.
        /// </summary>
        public DateTime? TransferDateToFilter {
            get => _transferDateToFilter;
            set {
                _transferDateToFilter = value;
                TransferDateToFilterTextColor = (value.HasValue) ? Color.Black : Color.Gray;
                OnPropertyChanged(nameof(TransferDateToFilter));
            }
        }
        #endregion
        /// <summary>
        /// Sends the current filters and replaces AssetReturnFormLists with whatever comes back; it
        /// is started from SearchCommand and from detail-page events without being awaited by
        /// either.
        /// </summary>
        private async void LoadAssetReturnFormAsync() {
            IsLoading = true;
            // An unset transfer type or status is sent as an empty string, an unset organization
            // as a null Id, and each date as a nullable value.
            var result = await ErpApiServices.GetAssetReturnFormListAsync(TransferType: SelectTransferType?.Value ?? "", Status: SelectStatus?.Value ?? "",
                SourceOrganizationId: SelectSourceOrganization?.Id, TargetOrganization: SelectTargetOrganization?.Id, TransferDateFrom: TransferDateFromFilter, TransferDateTo: TransferDateToFilter);
            // Cleared before the result is checked, so the flag is already false when the list is
            // replaced.
            IsLoading = false;
            // A null response, non-zero Result or null Data replaces the list with an empty one
            // rather than keeping the previous results.
            if (result != null && result.Result == 0 && result.Data != null) {
                AssetReturnFormLists = new ObservableCollection<ERPAssetReturnForm>(result.Data);
            } else {
                AssetReturnFormLists = new ObservableCollection<ERPAssetReturnForm>();
            }
        }

        /// <summary>
        /// Each value goes through its setter so labels, icons and colours return to their All and
        /// grey states; clearing the transfer type here also clears the status through its own
        /// setter.
        /// </summary>
        private void ClearFilter() {
            this.SelectTransferType = null;
            this.SelectStatus = null;
            this.SelectSourceOrganization = null;
            this.SelectTargetOrganization = null;
            TransferDateFromFilter = null;
            TransferDateToFilter = null;
        }

        /// <summary>
        /// Handles both the update and the add events from detail pages: it switches to the results
        /// view and reloads with the filters as they stand.
        /// </summary>
        private void DetailPage_OnReturnFormUpdated(object sender, EventArgs e) {
            this.IsFilter = false;
            LoadAssetReturnFormAsync();
        }
    }
}
