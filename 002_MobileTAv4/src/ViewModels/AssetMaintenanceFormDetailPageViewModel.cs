/*
 * Backs a page that shows, creates and edits one asset maintenance form, exposing bindable text,
 * color and icon properties for each field plus commands the page binds to. With no form it starts
 * in add mode with editing on; with a form it loads the full detail from ErpApiServices and copies
 * the model into the bound fields through SetDataFromModel. Entering edit mode fetches and caches
 * the organization, division, request officer and receive officer lists, preselects values from
 * the form or the logged-in user, then sets IsEdit, whose setter restyles every field. Pickers are
 * opened by raising OnPushPage with a list page whose selection event writes back into a
 * Selected... property. Save and add check the required fields, call the API and report through
 * alerts and the OnMaintenanceFormUpdated or OnMaintenanceFormAdded events.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetMaintenanceFormDetailPageViewModel : BaseViewModel
    {
        private bool _isAdmin;
        private bool _isLoading;
        private bool _isEdit;
        private bool _isAdd;
        private bool _readOnly;
        /// <summary>
        /// The form being shown; null in add mode. LoadDetailAsync replaces it with the fetched
        /// detail, and SaveCommand, AssetCommand and AttachmentCommand do nothing while it is null.
        /// </summary>
        private ERPAssetMaintenanceForm _maintenanceForm;

        public bool IsAdmin { get => _isAdmin; set { _isAdmin = value; OnPropertyChanged("IsAdmin"); } }
        public bool IsLoading { get => _isLoading; set { _isLoading = value; OnPropertyChanged("IsLoading"); } }
        public bool IsEdit 
        { 
            get => _isEdit; 
            set 
            { 
                _isEdit = value; 
                OnPropertyChanged("IsEdit");

                // Restyles every field whenever edit mode is assigned, so colors and the clear or
                // expand icons follow IsEdit; this also runs when the new value equals the old
                // one.
                UpdateEnabledStyle();
            } 
        }
        public bool IsAdd { get => _isAdd; set { _isAdd = value; OnPropertyChanged("IsAdd"); } }
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnPropertyChanged("ReadOnly"); } }
        /// <summary>
        /// Set from the organization abbreviation in SelectedOrganization and from the stored
        /// organization id in SetDataFromModel; when it turns false the organization setter also
        /// clears the chosen division.
        /// </summary>
        bool _isSourceOrganizationDivisionDisplay;
        public bool IsSourceOrganizationDivisionDisplay { get => _isSourceOrganizationDivisionDisplay; set { _isSourceOrganizationDivisionDisplay = value; OnPropertyChanged("IsSourceOrganizationDivisionDisplay"); } }

        #region Commands
        /// <summary>
        /// Raised with a page the host should navigate to: a picker list or a child list for the
        /// form's items or attachments. Nothing is pushed if no handler is attached.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        public event EventHandler OnMaintenanceFormUpdated;
        public event EventHandler OnMaintenanceFormAdded;
        /// <summary>
        /// Each getter builds a new Command with no can-execute check; the guards run when the
        /// command executes, so taps during loading or in the wrong mode are ignored rather than
        /// shown as disabled.
        /// </summary>
        public System.Windows.Input.ICommand EditCommand { get { return new Command(() => { if (!_isLoading && !_isEdit) { CheckLoadSelectorDataAndSetIsEdit(); } }); } }
        /// <summary>
        /// Save applies only to an existing form in edit mode; add mode goes through AddCommand
        /// instead.
        /// </summary>
        public System.Windows.Input.ICommand SaveCommand { get { return new Command(() => { if (!_isLoading && _isEdit && _maintenanceForm != null) { UpdateMaintenanceFormAsync(); } }); } }
        /// <summary>
        /// Leaves edit mode first, then overwrites the bound field values with those held in
        /// _maintenanceForm, discarding typed edits.
        /// </summary>
        public System.Windows.Input.ICommand CancelCommand { get { return new Command(() => { if (!_isLoading && _isEdit) { IsEdit = false; SetDataFromModel(); } }); } }
        public System.Windows.Input.ICommand AddCommand { get { return new Command(() => { if (!_isLoading && _isAdd) { AddMaintenanceFormAsync(); } }); } }
        /// <summary>
        /// Both child list pages receive the current form and the ReadOnly flag.
        /// </summary>
        public System.Windows.Input.ICommand AssetCommand { get { return new Command(() => { if (!_isLoading && _maintenanceForm != null) { OnPushPage?.Invoke(this, new AssetMaintenanceFormItemListPage(_maintenanceForm, _readOnly)); } }); } }
        public System.Windows.Input.ICommand AttachmentCommand { get { return new Command(() => { if (!_isLoading && _maintenanceForm != null) { OnPushPage?.Invoke(this, new AssetMaintenanceFormAttachmentListPage(_maintenanceForm, _readOnly)); } }); } }
        /// <summary>
        /// Prepares edit mode: loads each picker list not loaded yet, preselects a value in each
        /// from the form (or, for organization and request officer, from the logged-in user when
        /// there is no form), then sets IsEdit. The order matters: the SelectedOrganization setter
        /// clears the request officer and may clear the division, so those are chosen only after
        /// the organization.
        /// </summary>
        private async void CheckLoadSelectorDataAndSetIsEdit()
        {
            // Lists are fetched once per view model; a failed fetch (null result or non-zero
            // Result) leaves the flag false so the next call tries again.
            if (!_organizationLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = result.Data;
                }
            }

            // Example: editing a form whose RequestOrganizationId is 12 preselects organization
            // 12; in add mode the user's OrganizationId is used, and a null id gives no selection.
            int? initialSourceOrganizationId = _maintenanceForm != null ? _maintenanceForm.RequestOrganizationId : ErpApiServices.User?.OrganizationId;
            // FirstOrDefault yields null when the id is not in the loaded list, which leaves the
            // organization empty.
            SelectedOrganization = initialSourceOrganizationId != null ? _eRPOrganizations.FirstOrDefault(x => x.Id == initialSourceOrganizationId.Value) : null;

            if (!_sourceDivisionNameLoaded)
            {
                var result = await ErpApiServices.GetAssetMaintenanceFormDivisionListAsync();
                if (result != null && result.Result == 0)
                {
                    _sourceDivisionNameLoaded = true;
                    _eRPSourceDivisionNames = result.Data;
                }
            }

            // The division is preselected only for an existing form; in add mode it stays empty.
            SelectedSourceDivisionName = _maintenanceForm != null ? _eRPSourceDivisionNames?.FirstOrDefault(x => x.Id == _maintenanceForm?.RequestDivisionId) : null;

            // Request officers depend on the organization, so they are cached per organization id
            // instead of with a loaded flag; with no organization the list keeps whatever was
            // loaded before.
            if (_selectedOrganization != null)
            {
                // Example: the list was loaded for organization 12 and now 7 is selected, so 7 !=
                // 12 and the list is fetched again; going back to 12 refetches too, because only
                // the last id is remembered.
                if (_organizationLoadedRequestOfficerId == null || _organizationLoadedRequestOfficerId.Value != _selectedOrganization.Id)
                {
                    var result = await ErpApiServices.GetAssetRequisitionReceiveDirectorListAsync(_selectedOrganization?.Id);
                    if (result != null && result.Result == 0)
                    {
                        _organizationLoadedRequestOfficerId = _selectedOrganization?.Id;
                        _eRPRequestOfficers = result.Data;
                    }
                }
            }

            // Set after the organization so the organization setter's clearing of the request
            // officer cannot wipe this choice.
            int? initialRequestOfficerId = _maintenanceForm != null ? _maintenanceForm.RequestOfficerId : ErpApiServices.User?.OfficerId;
            SelectedRequestOfficerName = initialRequestOfficerId != null ? _eRPRequestOfficers.FirstOrDefault(x => x.Id == initialRequestOfficerId.Value) : null;

            // The receive officer list is not tied to the organization, so one loaded flag is
            // enough.
            if (!_receiveOfficerLoaded)
            {
                var result = await ErpApiServices.GetAssetMaintenanceFormReceiveOfficerListAsync();
                if (result != null && result.Result == 0)
                {
                    _receiveOfficerLoaded = true;
                    _eRPReceiveOfficers = result.Data;
                }
            }

            SelectedReceiveOfficerName = _maintenanceForm != null ? _eRPReceiveOfficers?.FirstOrDefault(x => x.Id == _maintenanceForm?.ReceiveOfficerId) : null;

            // Only the organization fetch above raises IsLoading; it is cleared here again before
            // IsEdit turns on, which restyles the fields and icons.
            IsLoading = false;
            IsEdit = true;
        }

        #endregion

        #region Data

        string _code;
        string _statusText;
        Color _statusTextColor;
        /// <summary>
        /// Colors start in the disabled look (gray text on WhiteSmoke) until UpdateEnabledStyle
        /// runs.
        /// </summary>
        Color _statusBackColor = Color.WhiteSmoke;

        string _organizationText;
        Color _organizationTextColor = Color.Gray;
        Color _organizationBackColor = Color.WhiteSmoke;
        string _organizationIcon;
        Color _organizationIconColor;
        /// <summary>
        /// Picker source lists start empty, so FirstOrDefault and the list pages work before any
        /// fetch succeeds.
        /// </summary>
        List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        ERPOrganization _selectedOrganization;
        bool _organizationLoaded = false;

        string _sourceDivisionNameText;
        Color _sourceDivisionNameTextColor = Color.Gray;
        Color _sourceDivisionNameBackColor = Color.WhiteSmoke;
        string _sourceDivisionNameIcon;
        Color _sourceDivisionNameIconColor;
        bool _isSourceDivisionNameDisplay;
        List<ERPActor> _eRPSourceDivisionNames = new List<ERPActor>();
        ERPActor _selectedSourceDivisionName;
        bool _sourceDivisionNameLoaded = false;

        DateTime? _requestDate;
        Color _requestDateTextColor = Color.Gray;
        Color _requestDateBackColor = Color.WhiteSmoke;

        string _subject;
        Color _subjectTextColor = Color.Gray;
        Color _subjectBackColor = Color.WhiteSmoke;

        string _detail;
        Color _detailTextColor = Color.Gray;
        Color _detailBackColor = Color.WhiteSmoke;

        string _requestOfficerNameText;
        Color _requestOfficerNameTextColor = Color.Gray;
        Color _requestOfficerNameBackColor = Color.WhiteSmoke;
        string _requestOfficerNameIcon;
        Color _requestOfficerNameIconColor;
        List<ERPActor> _eRPRequestOfficers = new List<ERPActor>();
        ERPActor _selectedRequestOfficerName;
        /// <summary>
        /// Organization id the request officer list was last loaded for; null means no list has
        /// been loaded yet.
        /// </summary>
        int? _organizationLoadedRequestOfficerId;

        string _receiveOfficerNameText;
        Color _receiveOfficerNameTextColor = Color.Gray;
        Color _receiveOfficerNameBackColor = Color.WhiteSmoke;
        string _receiveOfficerNameIcon;
        Color _receiveOfficerNameIconColor;
        List<ERPActor> _eRPReceiveOfficers = new List<ERPActor>();
        ERPActor _selectedReceiveOfficerName;
        bool _receiveOfficerLoaded = false;

        DateTime? _receiveDate;
        Color _receiveDateTextColor = Color.Gray;
        Color _receiveDateBackColor = Color.WhiteSmoke;
        bool _receiveDateEnable;

        Color _attachmentTextColor = Color.Gray;
        Color _attachmentBackColor = Color.WhiteSmoke;

        public string Code { get => _code; set { _code = value; OnPropertyChanged("Code"); } }
        public string StatusText { get => _statusText; set { _statusText = value; OnPropertyChanged("StatusText"); } }
        public Color StatusTextColor { get => _statusTextColor; set { _statusTextColor = value; OnPropertyChanged("StatusTextColor"); } }
        public Color StatusBackColor { get => _statusBackColor; set { _statusBackColor = value; OnPropertyChanged("StatusBackColor"); } }

        public string OrganizationText { get => _organizationText; set { _organizationText = value; OnPropertyChanged("OrganizationText"); } }
        public Color OrganizationTextColor { get => _organizationTextColor; set { _organizationTextColor = value; OnPropertyChanged("OrganizationTextColor"); } }
        public Color OrganizationBackColor { get => _organizationBackColor; set { _organizationBackColor = value; OnPropertyChanged("OrganizationBackColor"); } }
        public string OrganizationIcon { get => _organizationIcon; set { _organizationIcon = value; OnPropertyChanged("OrganizationIcon"); } }
        public Color OrganizationIconColor { get => _organizationIconColor; set { _organizationIconColor = value; OnPropertyChanged("OrganizationIconColor"); } }
        /// <summary>
        /// Selecting an organization updates its display text and icon and decides whether the
        /// division field is shown.
        /// </summary>
        public ERPOrganization SelectedOrganization
        {
            get => _selectedOrganization;
            set
            {
                // A different organization invalidates the chosen request officer, because that
                // list is loaded per organization; reassigning the same object keeps it.
                if (_selectedOrganization != value)
                {
                    SelectedRequestOfficerName = null;
                }
                _selectedOrganization = value;
                OnPropertyChanged("SelectedOrganization");

                OrganizationText = value != null ? value.OrganizationNameWithAbbv : null;

                UpdateOrganizationIcon();

                // The division field is shown only when the abbreviation equals the literal
                // compared here; any other or missing abbreviation hides it and clears the chosen
                // division.
                IsSourceOrganizationDivisionDisplay = value != null && !string.IsNullOrEmpty(value.Abbreviation) && value.Abbreviation == "สก.";
                if (!_isSourceOrganizationDivisionDisplay)
                {
                    SelectedSourceDivisionName = null;
                }
            }
        }
        /// <summary>
        /// Icon rule used by every picker field: outside edit mode no icon; in edit mode a red
        /// times icon when a value is set (the toggle then clears it) and a gray chevron when empty
        /// (the toggle then opens the list). Organization additionally requires admin.
        /// </summary>
        private void UpdateOrganizationIcon()
        {
            OrganizationIcon = _isEdit && _isAdmin ? (_selectedOrganization != null ? "fas-times" : "fas-chevron-down") : null;
            OrganizationIconColor = _isEdit && _isAdmin ? (_selectedOrganization != null ? Color.Red : Color.Gray) : default(Color);
        }
        /// <summary>
        /// The organization can be picked only by an admin in edit mode.
        /// </summary>
        public System.Windows.Input.ICommand OrganizationSelectCommand { get { return new Command(() => { if (_isEdit && _isAdmin) { CheckLoadOrganizationAndPushPage(); } }); } }
        /// <summary>
        /// The toggle acts as its icon shows: it opens the picker when the field is empty and
        /// clears the value when one is set.
        /// </summary>
        public System.Windows.Input.ICommand OrganizationToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (_isEdit && _isAdmin)
                    {
                        if (_selectedOrganization == null)
                        {
                            CheckLoadOrganizationAndPushPage();
                        }
                        else
                        {
                            SelectedOrganization = null;
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Makes sure the organization list is loaded, then hands a selection page to the host
        /// through OnPushPage; the chosen organization comes back through
        /// OrgSelectPage_OrganizationSelected.
        /// </summary>
        private async void CheckLoadOrganizationAndPushPage()
        {
            if (!_organizationLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = result.Data;
                }
            }

            // If the fetch failed the page still opens, with the list left as it was (empty on
            // first use).
            var orgSelectPage = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            // The handler is attached to each new page, so a selection on that page updates this
            // view model's organization.
            orgSelectPage.OrganizationSelected += OrgSelectPage_OrganizationSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        /// <summary>
        /// Goes through the setter so text, icon, division visibility and the dependent request
        /// officer are all refreshed.
        /// </summary>
        private void OrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedOrganization = e;
        }

        public string SourceDivisionNameText { get => _sourceDivisionNameText; set { _sourceDivisionNameText = value; OnPropertyChanged("SourceDivisionNameText"); } }
        public Color SourceDivisionNameTextColor { get => _sourceDivisionNameTextColor; set { _sourceDivisionNameTextColor = value; OnPropertyChanged("SourceDivisionNameTextColor"); } }
        public Color SourceDivisionNameBackColor { get => _sourceDivisionNameBackColor; set { _sourceDivisionNameBackColor = value; OnPropertyChanged("SourceDivisionNameBackColor"); } }
        public string SourceDivisionNameIcon { get => _sourceDivisionNameIcon; set { _sourceDivisionNameIcon = value; OnPropertyChanged("SourceDivisionNameIcon"); } }
        public Color SourceDivisionNameIconColor { get => _sourceDivisionNameIconColor; set { _sourceDivisionNameIconColor = value; OnPropertyChanged("SourceDivisionNameIconColor"); } }
        public bool IsSourceDivisionNameDisplay { get => _isSourceDivisionNameDisplay; set { _isSourceDivisionNameDisplay = value; OnPropertyChanged("IsSourceDivisionNameDisplay"); } }
        /// <summary>
        /// Unlike the officer setters, this setter leaves the text color alone; that color follows
        /// IsEdit in UpdateEnabledStyle.
        /// </summary>
        public ERPActor SelectedSourceDivisionName
        {
            get => _selectedSourceDivisionName;
            set
            {
                _selectedSourceDivisionName = value;
                OnPropertyChanged("SelectedSourceDivisionName");

                SourceDivisionNameText = value != null ? value.Name : null;

                UpdateSourceDivisionNameIcon();
            }
        }
        /// <summary>
        /// Same icon rule as the organization, without the admin check.
        /// </summary>
        private void UpdateSourceDivisionNameIcon()
        {
            SourceDivisionNameIcon = _isEdit ? (_selectedSourceDivisionName != null ? "fas-times" : "fas-chevron-down") : null;
            SourceDivisionNameIconColor = _isEdit ? (_selectedSourceDivisionName != null ? Color.Red : Color.Gray) : default(Color);
        }
        public System.Windows.Input.ICommand SourceDivisionNameSelectCommand { get { return new Command(() => { if (_isEdit) { CheckLoadSourceDivisionNameAndPushPage(); } }); } }
        public System.Windows.Input.ICommand SourceDivisionNameToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (_isEdit)
                    {
                        if (_selectedSourceDivisionName == null)
                        {
                            CheckLoadSourceDivisionNameAndPushPage();
                        }
                        else
                        {
                            SelectedSourceDivisionName = null;
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Same load-once pattern as the organization picker, using the division list and an actor
        /// picker titled with the division resource.
        /// </summary>
        private async void CheckLoadSourceDivisionNameAndPushPage()
        {
            if (!_sourceDivisionNameLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetMaintenanceFormDivisionListAsync();
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    _sourceDivisionNameLoaded = true;
                    _eRPSourceDivisionNames = result.Data;
                }
            }

            var selectPage = new ActorListPage(AppResource.MinozoDivision, _eRPSourceDivisionNames);
            selectPage.ActorSelected += ActorSelectPage_SourceDivisionNameSelected;
            OnPushPage?.Invoke(this, selectPage);
        }
        private void ActorSelectPage_SourceDivisionNameSelected(object sender, ERPActor e)
        {
            SelectedSourceDivisionName = e;
        }

        public DateTime? RequestDate { get => _requestDate; set { _requestDate = value; OnPropertyChanged("RequestDate"); } }
        public Color RequestDateTextColor { get => _requestDateTextColor; set { _requestDateTextColor = value; OnPropertyChanged("RequestDateTextColor"); } }
        public Color RequestDateBackColor { get => _requestDateBackColor; set { _requestDateBackColor = value; OnPropertyChanged("RequestDateBackColor"); } }

        public string Subject { get => _subject; set { _subject = value; OnPropertyChanged("Subject"); } }
        public Color SubjectTextColor { get => _subjectTextColor; set { _subjectTextColor = value; OnPropertyChanged("SubjectTextColor"); } }
        public Color SubjectBackColor { get => _subjectBackColor; set { _subjectBackColor = value; OnPropertyChanged("SubjectBackColor"); } }

        public string Detail { get => _detail; set { _detail = value; OnPropertyChanged("Detail"); } }
        public Color DetailTextColor { get => _detailTextColor; set { _detailTextColor = value; OnPropertyChanged("DetailTextColor"); } }
        public Color DetailBackColor { get => _detailBackColor; set { _detailBackColor = value; OnPropertyChanged("DetailBackColor"); } }

        public string RequestOfficerNameText { get => _requestOfficerNameText; set { _requestOfficerNameText = value; OnPropertyChanged("RequestOfficerNameText"); } }
        public Color RequestOfficerNameTextColor { get => _requestOfficerNameTextColor; set { _requestOfficerNameTextColor = value; OnPropertyChanged("RequestOfficerNameTextColor"); } }
        public Color RequestOfficerNameBackColor { get => _requestOfficerNameBackColor; set { _requestOfficerNameBackColor = value; OnPropertyChanged("RequestOfficerNameBackColor"); } }
        public string RequestOfficerNameIcon { get => _requestOfficerNameIcon; set { _requestOfficerNameIcon = value; OnPropertyChanged("RequestOfficerNameIcon"); } }
        public Color RequestOfficerNameIconColor { get => _requestOfficerNameIconColor; set { _requestOfficerNameIconColor = value; OnPropertyChanged("RequestOfficerNameIconColor"); } }
        /// <summary>
        /// Sets the name text, makes it black when a value is set and gray when cleared, then
        /// refreshes the icon.
        /// </summary>
        public ERPActor SelectedRequestOfficerName
        {
            get => _selectedRequestOfficerName;
            set
            {
                _selectedRequestOfficerName = value;
                OnPropertyChanged("SelectedRequestOfficerName");
                RequestOfficerNameText = value != null ? value.Name : null;
                RequestOfficerNameTextColor = value != null ? Color.Black : Color.Gray;
                UpdateRequestOfficerNameIcon();
            }
        }
        private void UpdateRequestOfficerNameIcon()
        {
            RequestOfficerNameIcon = _isEdit ? (_selectedRequestOfficerName != null ? "fas-times" : "fas-chevron-down") : null;
            RequestOfficerNameIconColor = _isEdit ? (_selectedRequestOfficerName != null ? Color.Red : Color.Gray) : default(Color);
        }
        /// <summary>
        /// Reads the IsEdit property rather than the field; both return the same value.
        /// </summary>
        public System.Windows.Input.ICommand RequestOfficerNameSelectCommand { get { return new Command(() => { if (IsEdit) { CheckLoadRequestOfficerNameAndPushPage(); } }); } }
        public System.Windows.Input.ICommand RequestOfficerNameToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsEdit)
                    {
                        if (_selectedRequestOfficerName == null)
                        {
                            CheckLoadRequestOfficerNameAndPushPage();
                        }
                        else
                        {
                            SelectedRequestOfficerName = null;
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Opens the request officer picker for the selected organization, fetching the list when
        /// it was loaded for another organization or not at all.
        /// </summary>
        private async void CheckLoadRequestOfficerNameAndPushPage()
        {
            // Without an organization there is no list to load, so tapping the field does nothing.
            if (_selectedOrganization == null)
            {
                return;
            }

            if (_organizationLoadedRequestOfficerId == null || _organizationLoadedRequestOfficerId.Value != _selectedOrganization.Id)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetRequisitionReceiveDirectorListAsync(_selectedOrganization?.Id);
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    // Remembers which organization the cached list belongs to, so reopening the
                    // picker for the same organization skips the fetch.
                    _organizationLoadedRequestOfficerId = _selectedOrganization?.Id;
                    _eRPRequestOfficers = result.Data;
                }
            }

            var selectPage = new ActorListPage(AppResource.Maintenance_RequestOfficerName, _eRPRequestOfficers);
            selectPage.ActorSelected += RequestOfficerSelectPage_SenderSelected;
            OnPushPage?.Invoke(this, selectPage);
        }
        private void RequestOfficerSelectPage_SenderSelected(object sender, ERPActor e)
        {
            SelectedRequestOfficerName = e;
        }

        public string ReceiveOfficerNameText { get => _receiveOfficerNameText; set { _receiveOfficerNameText = value; OnPropertyChanged("ReceiveOfficerNameText"); } }
        public Color ReceiveOfficerNameTextColor { get => _receiveOfficerNameTextColor; set { _receiveOfficerNameTextColor = value; OnPropertyChanged("ReceiveOfficerNameTextColor"); } }
        public Color ReceiveOfficerNameBackColor { get => _receiveOfficerNameBackColor; set { _receiveOfficerNameBackColor = value; OnPropertyChanged("ReceiveOfficerNameBackColor"); } }
        public string ReceiveOfficerNameIcon { get => _receiveOfficerNameIcon; set { _receiveOfficerNameIcon = value; OnPropertyChanged("ReceiveOfficerNameIcon"); } }
        public Color ReceiveOfficerNameIconColor { get => _receiveOfficerNameIconColor; set { _receiveOfficerNameIconColor = value; OnPropertyChanged("ReceiveOfficerNameIconColor"); } }
        /// <summary>
        /// Same pattern as the request officer, but the receive officer list comes from one fetch
        /// not tied to the organization.
        /// </summary>
        public ERPActor SelectedReceiveOfficerName
        {
            get => _selectedReceiveOfficerName;
            set
            {
                _selectedReceiveOfficerName = value;
                OnPropertyChanged("SelectedReceiveOfficerName");
                ReceiveOfficerNameText = value != null ? value.Name : null;
                ReceiveOfficerNameTextColor = value != null ? Color.Black : Color.Gray;
                UpdateReceiveOfficerNameIcon();
            }
        }
        private void UpdateReceiveOfficerNameIcon()
        {
            ReceiveOfficerNameIcon = _isEdit ? (_selectedReceiveOfficerName != null ? "fas-times" : "fas-chevron-down") : null;
            ReceiveOfficerNameIconColor = _isEdit ? (_selectedReceiveOfficerName != null ? Color.Red : Color.Gray) : default(Color);
        }
        public System.Windows.Input.ICommand ReceiveOfficerNameSelectCommand { get { return new Command(() => { if (_isEdit) { CheckLoadReceiveOfficerNameAndPushPage(); } }); } }
        public System.Windows.Input.ICommand ReceiveOfficerNameToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (_isEdit)
                    {
                        if (_selectedReceiveOfficerName == null)
                        {
                            CheckLoadReceiveOfficerNameAndPushPage();
                        }
                        else
                        {
                            SelectedReceiveOfficerName = null;
                        }
                    }
                });
            }
        }
        private async void CheckLoadReceiveOfficerNameAndPushPage()
        {
            if (!_receiveOfficerLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetMaintenanceFormReceiveOfficerListAsync();
                IsLoading = false;

                if (result != null && result.Result == 0)
                {
                    _receiveOfficerLoaded = true;
                    _eRPReceiveOfficers = result.Data;
                }
            }

            var selectPage = new ActorListPage(AppResource.Maintenance_ReceiveOfficerName, _eRPReceiveOfficers);
            selectPage.ActorSelected += ReceiveOfficerSelectPage_SenderSelected;
            OnPushPage?.Invoke(this, selectPage);
        }
        private void ReceiveOfficerSelectPage_SenderSelected(object sender, ERPActor e)
        {
            SelectedReceiveOfficerName = e;
        }

        public DateTime? ReceiveDate { get => _receiveDate; set { _receiveDate = value; OnPropertyChanged("ReceiveDate"); } }
        public Color ReceiveDateTextColor { get => _receiveDateTextColor; set { _receiveDateTextColor = value; OnPropertyChanged("ReceiveDateTextColor"); } }
        public Color ReceiveDateBackColor { get => _receiveDateBackColor; set { _receiveDateBackColor = value; OnPropertyChanged("ReceiveDateBackColor"); } }
        public bool ReceiveDateEnable { get => _receiveDateEnable; set { _receiveDateEnable = value; OnPropertyChanged("ReceiveDateEnable"); } }
        
        /// <summary>
        /// Replaced as a whole by SetDataFromModel, which raises a change for the collection
        /// itself.
        /// </summary>
        ObservableCollection<ERPAssetAttachment> _attachments;
        public ObservableCollection<ERPAssetAttachment> Attachments { get => _attachments; set { _attachments = value; OnPropertyChanged("Attachments"); } }

        public Color AttachmentTextColor { get => _attachmentTextColor; set { _attachmentTextColor = value; OnPropertyChanged("AttachmentTextColor"); } }
        public Color AttachmentBackColor { get => _attachmentBackColor; set { _attachmentBackColor = value; OnPropertyChanged("AttachmentBackColor"); } }
        #endregion

        #region Constructor
        /// <summary>
        /// Add mode: no form and editing on from the start; SetDataFromModel fills the default
        /// subject and detail texts, and the selector lists are then loaded and preselected from
        /// the current user.
        /// </summary>
        public AssetMaintenanceFormDetailPageViewModel()
        {
            _maintenanceForm = null;
            IsAdd = true;

            // IsEdit is set before SetDataFromModel so the fields are already styled as editable
            // while the async list loading in the next call is still running.
            IsEdit = true;
            SetDataFromModel();
            CheckLoadSelectorDataAndSetIsEdit();
        }

        /// <summary>
        /// Read-only request from the caller; kept so UpdateReadOnly can combine it with the form
        /// status after each reload.
        /// </summary>
        private bool _clientReadonly = false;
        /// <summary>
        /// View mode for an existing form; editing starts only through EditCommand. The form must
        /// not be null, since LoadDetailAsync reads its Id.
        /// </summary>
        public AssetMaintenanceFormDetailPageViewModel(ERPAssetMaintenanceForm maintenanceForm, bool readOnly = false)
        {
            _maintenanceForm = maintenanceForm;
            _clientReadonly = readOnly;
            UpdateReadOnly();
            LoadDetailAsync();
        }
        private void UpdateReadOnly()
        {
            // Example: status N with no caller flag gives ReadOnly false; any other status,
            // including null, gives true.
            ReadOnly = _clientReadonly || _maintenanceForm?.Status != "N";
        }
        /// <summary>
        /// Fetches the full form by id; on success the fetched model replaces the one passed in and
        /// read-only is recomputed. SetDataFromModel runs in both cases, so a failed fetch still
        /// shows the fields of the form the page was opened with.
        /// </summary>
        private async void LoadDetailAsync()
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetMaintenanceFormDetailAsync(_maintenanceForm.Id);
            IsLoading = false;

            if (result != null && result.Data != null)
            {
                _maintenanceForm = result.Data;
                UpdateReadOnly();
            }

            SetDataFromModel();
        }
        #endregion

        /// <summary>
        /// Applies enabled styling (black text, default background) or disabled styling (gray text,
        /// WhiteSmoke background) to every field from IsEdit and refreshes the picker icons.
        /// Organization counts as enabled only for admins, matching its commands.
        /// </summary>
        private void UpdateEnabledStyle()
        {
            bool isEnabled = _isEdit;

            OrganizationTextColor = isEnabled && _isAdmin ? Color.Black : Color.Gray;
            OrganizationBackColor = isEnabled && _isAdmin ? default(Color) : Color.WhiteSmoke;
            UpdateOrganizationIcon();

            SourceDivisionNameTextColor = isEnabled ? Color.Black : Color.Gray;
            SourceDivisionNameBackColor = isEnabled ? default(Color) : Color.WhiteSmoke;
            UpdateSourceDivisionNameIcon();

            RequestDateTextColor = isEnabled ? Color.Black : Color.Gray;
            RequestDateBackColor = isEnabled ? default(Color) : Color.WhiteSmoke;

            SubjectTextColor = isEnabled ? Color.Black : Color.Gray;
            SubjectBackColor = isEnabled ? default(Color) : Color.WhiteSmoke;

            DetailTextColor = isEnabled ? Color.Black : Color.Gray;
            DetailBackColor = isEnabled ? default(Color) : Color.WhiteSmoke;

            RequestOfficerNameTextColor = isEnabled ? Color.Black : Color.Gray;
            RequestOfficerNameBackColor = isEnabled ? default(Color) : Color.WhiteSmoke;
            UpdateRequestOfficerNameIcon();

            ReceiveOfficerNameTextColor = isEnabled ? Color.Black : Color.Gray;
            ReceiveOfficerNameBackColor = isEnabled ? default(Color) : Color.WhiteSmoke;
            UpdateReceiveOfficerNameIcon();
            
            AttachmentTextColor = isEnabled ? Color.Black : Color.Gray;
            AttachmentBackColor = isEnabled ? default(Color) : Color.WhiteSmoke;

            // ReceiveDateEnable is set to false here, so the two receive date colors below take
            // their gray and WhiteSmoke branch in every mode.
            ReceiveDateEnable = false;
            ReceiveDateTextColor = isEnabled && _receiveDateEnable ? Color.Black : Color.Gray;
            ReceiveDateBackColor = isEnabled && _receiveDateEnable ? default(Color) : Color.WhiteSmoke;
        }
        /// <summary>
        /// Copies the model into the bound properties. It sets the display texts directly rather
        /// than the Selected... properties, so picker selections are filled only by
        /// CheckLoadSelectorDataAndSetIsEdit or the picker pages.
        /// </summary>
        private void SetDataFromModel()
        {
            // Admin is read again on each refresh; it gates the organization field.
            IsAdmin = App.IsERPAdmin;

            Code = _maintenanceForm?.Code;

            StatusText = _maintenanceForm?.DisplayStatus;

            // With no form both parts are null, so the text becomes a lone dash with spaces;
            // selecting an organization later replaces it with OrganizationNameWithAbbv.
            OrganizationText = $"{_maintenanceForm?.RequestOrganizationAbb} - {_maintenanceForm?.RequestOrganizationName}";

            SourceDivisionNameText = $"{_maintenanceForm?.RequestDivisionAbb} - {_maintenanceForm?.RequestDivisionName}";
            // Here the division field follows the stored organization id (5), while
            // SelectedOrganization decides by abbreviation once a selection is made.
            IsSourceOrganizationDivisionDisplay = _maintenanceForm != null && _maintenanceForm?.RequestOrganizationId == 5;

            RequestDate = _maintenanceForm?.RequestDate;
            // In add mode the subject and detail start with fixed default texts instead of model
            // values.
            Subject = IsAdd ? "ขอแจ้งซ่อมครุภัณฑ์" : _maintenanceForm?.Subject;
            Detail = IsAdd ? "มีความประสงค์ขอแจ้งซ่อมครุภัณฑ์ ดังรายการต่อไปนี้" : _maintenanceForm?.Detail;

            RequestOfficerNameText = _maintenanceForm?.RequestOfficerName;
            ReceiveOfficerNameText = _maintenanceForm?.ReceiveOfficerName;
            ReceiveDate = _maintenanceForm?.ReceiveDate;

            // Copies the form's files into a new collection; a missing or empty FileDatas gives an
            // empty collection rather than null.
            Attachments = _maintenanceForm != null && _maintenanceForm.FileDatas != null && _maintenanceForm.FileDatas.Count() > 0 ? new ObservableCollection<ERPAssetAttachment>(_maintenanceForm.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
        }
        /// <summary>
        /// Checks the required fields, then creates the form through the API. Request officer,
        /// receive officer, receive date and division are optional and go out as null when not
        /// chosen.
        /// </summary>
        private async void AddMaintenanceFormAsync()
        {
            // Each missing field adds a line prefixed with a dash, and the PleaseInput heading is
            // inserted first. Example: no organization and an empty subject give three lines:
            // PleaseInput, -MinozoOrg, -Subject.
            List<string> notEnterMessages = new List<string>();
            if (_selectedOrganization == null)
            {
                notEnterMessages.Add($"-{AppResource.MinozoOrg}");
            }
            if (!_requestDate.HasValue)
            {
                notEnterMessages.Add($"-{AppResource.Maintenance_RequestDate}");
            }
            if (string.IsNullOrEmpty(_subject))
            {
                notEnterMessages.Add($"-{AppResource.Subject}");
            }
            if (string.IsNullOrEmpty(_detail))
            {
                notEnterMessages.Add($"-{AppResource.Detail}");
            }
            if (notEnterMessages.Count > 0)
            {
                notEnterMessages.Insert(0, AppResource.PleaseInput);

                var errMsg = string.Join(Environment.NewLine, notEnterMessages);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, errMsg, AppResource.Close);
                return;
            }

            IsLoading = true;
            var result = await ErpApiServices.AddAssetMaintenanceFormAsync(_selectedOrganization?.Id, _requestDate, _subject, _detail, _selectedRequestOfficerName?.Id, _selectedRequestOfficerName?.Name, _selectedReceiveOfficerName?.Id, _selectedReceiveOfficerName?.Name, _receiveDate, _selectedSourceDivisionName?.Id);
            IsLoading = false;

            // A null result shows nothing; a Result of 0 counts as success, and any other value
            // shows the server's message.
            if (result != null)
            {
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetMaintenanceFormSuccessfully, AppResource.Close);
                    // On success only the alert and this event follow; IsAdd and IsEdit keep their
                    // values.
                    OnMaintenanceFormAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }
        /// <summary>
        /// Same required-field check as AddMaintenanceFormAsync, then updates the existing form by
        /// its id with the same optional values.
        /// </summary>
        private async void UpdateMaintenanceFormAsync()
        {
            List<string> notEnterMessages = new List<string>();
            if (_selectedOrganization == null)
            {
                notEnterMessages.Add($"-{AppResource.MinozoOrg}");
            }
            if (!_requestDate.HasValue)
            {
                notEnterMessages.Add($"-{AppResource.Maintenance_RequestDate}");
            }
            if (string.IsNullOrEmpty(_subject))
            {
                notEnterMessages.Add($"-{AppResource.Subject}");
            }
            if (string.IsNullOrEmpty(_detail))
            {
                notEnterMessages.Add($"-{AppResource.Detail}");
            }
            if (notEnterMessages.Count > 0)
            {
                notEnterMessages.Insert(0, AppResource.PleaseInput);

                var errMsg = string.Join(Environment.NewLine, notEnterMessages);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, errMsg, AppResource.Close);
                return;
            }

            IsLoading = true;
            var result = await ErpApiServices.UpdateAssetMaintenanceFormAsync(_maintenanceForm?.Id, _selectedOrganization?.Id, _requestDate, _subject, _detail, _selectedRequestOfficerName?.Id, _selectedRequestOfficerName?.Name, _selectedReceiveOfficerName?.Id, _selectedReceiveOfficerName?.Name, _receiveDate, _selectedSourceDivisionName?.Id);
            IsLoading = false;

            if (result != null)
            {
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateMaintenanceFormSuccessfully, AppResource.Close);
                    // Leaving edit mode first restyles the fields as read-only; LoadDetailAsync
                    // then reloads the saved form and is not awaited, so the event below is raised
                    // before that reload finishes.
                    IsEdit = false;
                    LoadDetailAsync();
                    OnMaintenanceFormUpdated?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }
    }
}
