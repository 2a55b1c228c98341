/*
 * A view model for a form that shows one asset transfer record, edits it, or creates a new one.
 * Each field has display properties: text, text colour, back colour and, for pickers, an icon and
 * icon colour, all kept in step with IsEdit and the current selections. Choosing a source or
 * target organization clears the officer, director and division selections that depend on it. Pick
 * lists are fetched lazily from ErpApiServices and cached, some only once and some per
 * organization id, and each picker page is handed out through OnPushPage. Entering edit mode loads
 * those lists and maps the record's stored ids back to objects; Save and Add validate required
 * fields, call the API and raise OnTransferUpdated or OnTransferAdded.
 */
using CloudTAAPIv4;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The instance is built by one of three constructors: from an ERPAssetTransfer object, from a
    /// transfer id, or with no arguments for add mode. The record in _transfer is the source of the
    /// read-only text. The Selected* properties hold what the user picks while editing, and Save
    /// and Add read those.
    /// </summary>
    public class AssetTransferDetailPageViewModel : BaseViewModel
    {
        #region View Properties

        /// <summary>
        /// Set true around every awaited API call in this class. EditCommand, AddCommand,
        /// SaveCommand, CancelCommand and the asset and attachment commands return early while it
        /// is true.
        /// </summary>
        private bool _isLoading;
        public bool IsLoading { get => _isLoading; set { _isLoading = value; OnPropertyChanged("IsLoading"); } }

        /// <summary>
        /// Switches the form between view and edit styling. Any code that sets this also repaints
        /// every field through UpdateEnabledStyle.
        /// </summary>
        private bool _isEdit;
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged("IsEdit");
                // Runs after the backing field is stored, because UpdateEnabledStyle and the icon
                // updaters it calls read _isEdit rather than the property.
                UpdateEnabledStyle();
            }
        }

        /// <summary>
        /// True only when the parameterless constructor built the view model for a new transfer. It
        /// makes SetDataFromModel and CheckLoadSelectorDataAndSetIsEdit use defaults instead of
        /// record values.
        /// </summary>
        private bool _isAdd;
        public bool IsAdd { get => _isAdd; set { _isAdd = value; OnPropertyChanged("IsAdd"); } }

        /// <summary>
        /// Computed by UpdateReadOnly and passed on to the asset item page and the attachment page.
        /// Nothing in this class reads it to block editing.
        /// </summary>
        private bool _readOnly;
        public bool ReadOnly { get => _readOnly; set { _readOnly = value; OnPropertyChanged("ReadOnly"); } }

        private string _code;
        public string Code { get => _code; set { _code = value; OnPropertyChanged("Code"); } }

        /// <summary>
        /// The initial grey-on-WhiteSmoke colours here and on the other fields match the style
        /// UpdateEnabledStyle applies when not editing. The form therefore starts in the view look
        /// until IsEdit is first set.
        /// </summary>
        private Color _codeTextColor = Color.Gray;
        public Color CodeTextColor { get => _codeTextColor; set { _codeTextColor = value; OnPropertyChanged("CodeTextColor"); } }

        private Color _codeBackColor = Color.WhiteSmoke;
        public Color CodeBackColor { get => _codeBackColor; set { _codeBackColor = value; OnPropertyChanged("CodeBackColor"); } }

        private DateTime? _transferDate;
        public DateTime? TransferDate { get => _transferDate; set { _transferDate = value; OnPropertyChanged("TransferDate"); } }

        private Color _transferDateTextColor = Color.Gray;
        public Color TransferDateTextColor { get => _transferDateTextColor; set { _transferDateTextColor = value; OnPropertyChanged("TransferDateTextColor"); } }

        private Color _transferDateBackColor = Color.WhiteSmoke;
        public Color TransferDateBackColor { get => _transferDateBackColor; set { _transferDateBackColor = value; OnPropertyChanged("TransferDateBackColor"); } }

        private string _statusText;
        public string StatusText { get => _statusText; set { _statusText = value; OnPropertyChanged("StatusText"); } }

        private string _transferType;
        public string TransferType { get => _transferType; set { _transferType = value; OnPropertyChanged("TransferType"); } }

        private Color _transferTypeColor = Color.Gray;
        public Color TransferTypeColor { get => _transferTypeColor; set { _transferTypeColor = value; OnPropertyChanged("TransferTypeColor"); } }

        private string _positionText;
        public string PositionText { get => _positionText; set { _positionText = value; OnPropertyChanged("PositionText"); } }

        private Color _positionTextColor = Color.Gray;
        public Color PositionTextColor { get => _positionTextColor; set { _positionTextColor = value; OnPropertyChanged("PositionTextColor"); } }

        private Color _positionTextBackColor = Color.WhiteSmoke;
        public Color PositionTextBackColor { get => _positionTextBackColor; set { _positionTextBackColor = value; OnPropertyChanged("PositionTextBackColor"); } }

        #endregion

        #region Source Organization

        private string _sourcePositionText;
        public string SourcePositionText { get => _sourcePositionText; set { _sourcePositionText = value; OnPropertyChanged("SourcePositionText"); } }

        private string _sourceOrganizationText;
        public string SourceOrganizationText { get => _sourceOrganizationText; set { _sourceOrganizationText = value; OnPropertyChanged("SourceOrganizationText"); } }

        private Color _sourceOrganizationTextColor = Color.Gray;
        public Color SourceOrganizationTextColor { get => _sourceOrganizationTextColor; set { _sourceOrganizationTextColor = value; OnPropertyChanged("SourceOrganizationTextColor"); } }

        private Color _sourceOrganizationBackColor = Color.WhiteSmoke;
        public Color SourceOrganizationBackColor { get => _sourceOrganizationBackColor; set { _sourceOrganizationBackColor = value; OnPropertyChanged("SourceOrganizationBackColor"); } }

        private string _sourceOrganizationIcon;
        public string SourceOrganizationIcon { get => _sourceOrganizationIcon; set { _sourceOrganizationIcon = value; OnPropertyChanged("SourceOrganizationIcon"); } }

        /// <summary>
        /// Left at the default Color until UpdateSourceOrganizationIcon runs, which sets a
        /// default-constructed Color whenever the form is not in edit mode.
        /// </summary>
        private Color _sourceOrganizationIconColor;
        public Color SourceOrganizationIconColor { get => _sourceOrganizationIconColor; set { _sourceOrganizationIconColor = value; OnPropertyChanged("SourceOrganizationIconColor"); } }

        private ERPOrganization _selectedSourceOrganization;
        /// <summary>
        /// The selected organization the asset is transferred from while editing. Setting it
        /// refreshes the label, colour and icon, clears SelectedSourceDirector when the
        /// organization id changes, and shows or clears the source division field according to
        /// HasDivision.
        /// </summary>
        public ERPOrganization SelectedSourceOrganization
        {
            get => _selectedSourceOrganization;
            set
            {
                // Changes are detected by Id, not by reference. 5 to 5 on a different instance
                // counts as unchanged, 5 to 7 counts as changed, and non-null to null counts as
                // changed. Null to null gives null != null, which is false.
                bool isChanged = _selectedSourceOrganization?.Id != value?.Id;
                _selectedSourceOrganization = value;
                OnPropertyChanged("SelectedSourceOrganization");
                SourceOrganizationText = value != null
                    ? value.OrganizationNameWithAbbv
                    : null;
                SourceOrganizationTextColor = value != null ? Color.Black : Color.Gray;
                UpdateSourceOrganizationIcon();
                // The director list is loaded per source organization, so a director picked under
                // the old organization is dropped. Re-selecting the same organization keeps it.
                if (isChanged)
                {
                    SelectedSourceDirector = null;
                }
                // Recolours the source director field, which is enabled only while editing and
                // only with a source organization selected.
                UpdateEnabledStyleForSourceOrgChanged();
                // HasDivision decides visibility in edit mode. SetDataFromModel uses a different
                // test, comparing the stored abbreviation with a fixed literal.
                SourceDivisionDisplay = value != null && value.HasDivision;
                // Hiding the division field also clears any division picked earlier, so Save and
                // Add send no division id for an organization without divisions.
                if (!_sourceDivisionDisplay)
                {
                    SelectedSourceDivision = null;
                }
            }
        }

        /// <summary>
        /// While editing, the icon offers "fas-times" in red when an organization is selected and
        /// "fas-chevron-down" in grey when none is. Outside edit mode there is no icon. The toggle
        /// command uses the same test to decide between clearing and opening the picker.
        /// </summary>
        private void UpdateSourceOrganizationIcon()
        {
            SourceOrganizationIcon = _isEdit
                ? (_selectedSourceOrganization != null ? "fas-times" : "fas-chevron-down")
                : null;
            SourceOrganizationIconColor = !_isEdit
                ? new Color()
                : (_selectedSourceOrganization != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// Opens the organization picker for the source side. It does nothing outside edit mode or
        /// when App.IsERPAdmin is false.
        /// </summary>
        public ICommand SourceOrganizationSelectCommand => new Command(() =>
        {
            if (!IsEdit)
            {
                return;
            }
            if (App.IsERPAdmin)
            {
                CheckLoadOrganizationForSourceAndPushPage();
            }
        });

        /// <summary>
        /// Bound to the field's icon. With nothing selected it opens the picker; with a selection
        /// it clears it, which through the setter also clears the source director and, if shown,
        /// the division.
        /// </summary>
        public ICommand SourceOrganizationToggleCommand => new Command(() =>
        {
            if (!IsEdit)
            {
                return;
            }
            if (App.IsERPAdmin)
            {
                if (_selectedSourceOrganization == null)
                {
                    CheckLoadOrganizationForSourceAndPushPage();
                    return;
                }
                SelectedSourceOrganization = null;
                return;
            }
        });

        /// <summary>
        /// Shared by the source and target organization pickers and by
        /// CheckLoadSelectorDataAndSetIsEdit, so the organization list is fetched at most once
        /// after a successful call.
        /// </summary>
        private List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        /// <summary>
        /// Set only after a call returns Result 0. After a failed call each later picker open or
        /// edit retries the fetch.
        /// </summary>
        private bool _organizationLoaded;
        /// <summary>
        /// Loads the organization list if needed, then builds a new picker page and subscribes the
        /// source handler, so the picked organization lands in SelectedSourceOrganization. The page
        /// is pushed even when the fetch fails, showing whatever list was held before.
        /// </summary>
        private async void CheckLoadOrganizationForSourceAndPushPage()
        {
            // Skipped once a successful load has happened; the cached list is reused for every
            // later open.
            if (!_organizationLoaded)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = apiResult.Data;
                }
            }
            // A fresh page and subscription are made on every open. The handler only assigns the
            // selection, so the setter does all the follow-up work.
            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgSelectPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }
        /// <summary>
        /// Routes the picker's choice through the property setter so the cascading resets and
        /// restyling run.
        /// </summary>
        private void OrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedSourceOrganization = e;
        }

        /// <summary>
        /// Set from two places: the SelectedSourceOrganization setter using HasDivision, and
        /// SetDataFromModel using the stored abbreviation.
        /// </summary>
        private bool _sourceDivisionDisplay;
        public bool SourceDivisionDisplay { get => _sourceDivisionDisplay; set { _sourceDivisionDisplay = value; OnPropertyChanged("SourceDivisionDisplay"); } }

        private string _sourceDivisionText;
        public string SourceDivisionText { get => _sourceDivisionText; set { _sourceDivisionText = value; OnPropertyChanged("SourceDivisionText"); } }

        private Color _sourceDivisionTextColor = Color.Gray;
        public Color SourceDivisionTextColor { get => _sourceDivisionTextColor; set { _sourceDivisionTextColor = value; OnPropertyChanged("SourceDivisionTextColor"); } }

        private Color _sourceDivisionBackColor = Color.WhiteSmoke;
        public Color SourceDivisionBackColor { get => _sourceDivisionBackColor; set { _sourceDivisionBackColor = value; OnPropertyChanged("SourceDivisionBackColor"); } }

        private string _sourceDivisionIcon;
        public string SourceDivisionIcon { get => _sourceDivisionIcon; set { _sourceDivisionIcon = value; OnPropertyChanged("SourceDivisionIcon"); } }

        private Color _sourceDivisionIconColor;
        public Color SourceDivisionIconColor { get => _sourceDivisionIconColor; set { _sourceDivisionIconColor = value; OnPropertyChanged("SourceDivisionIconColor"); } }

        private ERPActor _selectedSourceDivision;
        /// <summary>
        /// The selected source division. Setting it updates the label, colour and icon; null
        /// restores the grey empty state.
        /// </summary>
        public ERPActor SelectedSourceDivision
        {
            get => _selectedSourceDivision;
            set
            {
                _selectedSourceDivision = value;
                OnPropertyChanged("SelectedSourceDivision");
                SourceDivisionText = value != null ? value.Name : null;
                SourceDivisionTextColor = value != null ? Color.Black : Color.Gray;
                UpdateSourceDivisionIcon();
            }
        }

        /// <summary>
        /// Uses the same icon rule as the source organization: times in red when a division is set,
        /// chevron in grey when empty, and no icon outside edit mode.
        /// </summary>
        private void UpdateSourceDivisionIcon()
        {
            SourceDivisionIcon = _isEdit
                ? (_selectedSourceDivision != null ? "fas-times" : "fas-chevron-down")
                : null;
            SourceDivisionIconColor = !_isEdit
                ? new Color()
                : (_selectedSourceDivision != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// Opens the division picker for the source side, but only in edit mode.
        /// </summary>
        public ICommand SelectSourceDivisionCommand => new Command(() =>
        {
            if (!IsEdit)
                return;
            CheckLoadSourceDivisionAndPushPage();
        });

        /// <summary>
        /// Clears the source division if one is set, otherwise opens the picker.
        /// </summary>
        public ICommand SourceDivisionToggleCommand => new Command(() =>
        {
            if (_selectedSourceDivision == null)
            {
                CheckLoadSourceDivisionAndPushPage();
                return;
            }
            SelectedSourceDivision = null;
        });

        /// <summary>
        /// One division list serves both the source and target division pickers, because the same
        /// API call fills it for either side.
        /// </summary>
        private List<ERPActor> _divisionList = new List<ERPActor>();
        /// <summary>
        /// Set after the first successful division fetch, whether that came from a picker or from
        /// CheckLoadSelectorDataAndSetIsEdit.
        /// </summary>
        private bool _divisionLoaded;
        /// <summary>
        /// Fetches the division list once, then pushes an ActorListPage titled with the division
        /// label, wired to the source division handler.
        /// </summary>
        private async void CheckLoadSourceDivisionAndPushPage()
        {
            if (!_divisionLoaded)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTransferFormDivisionList();
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _divisionLoaded = true;
                    _divisionList = apiResult.Data;
                }
            }
            // The list is passed by reference to the page; the page is rebuilt on every open.
            var page = new ActorListPage(AppResource.MinozoDivision, _divisionList);
            page.ActorSelected += ActorSelectPage_SourceDivisionSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void ActorSelectPage_SourceDivisionSelected(object sender, ERPActor e)
        {
            SelectedSourceDivision = e;
        }

        #endregion

        #region Phone

        /// <summary>
        /// Phone is text only. UpdateEnabledStyle changes its colours, and the value goes straight
        /// to the add and update calls.
        /// </summary>
        private string _phoneText;
        public string PhoneText { get => _phoneText; set { _phoneText = value; OnPropertyChanged("PhoneText"); } }

        private Color _phoneTextColor = Color.Gray;
        public Color PhoneTextColor { get => _phoneTextColor; set { _phoneTextColor = value; OnPropertyChanged("PhoneTextColor"); } }

        private Color _phoneBackColor = Color.WhiteSmoke;
        public Color PhoneBackColor { get => _phoneBackColor; set { _phoneBackColor = value; OnPropertyChanged("PhoneBackColor"); } }

        #endregion

        #region TargetOrganization

        private string _targetOrganizationText;
        public string TargetOrganizationText { get => _targetOrganizationText; set { _targetOrganizationText = value; OnPropertyChanged("TargetOrganizationText"); } }

        private Color _targetOrganizationtextColor = Color.Gray;
        public Color TargetOrganizationTextColor { get => _targetOrganizationtextColor; set { _targetOrganizationtextColor = value; OnPropertyChanged("TargetOrganizationTextColor"); } }

        private Color _targetOrganizationBackColor = Color.WhiteSmoke;
        public Color TargetOrganizationBackColor { get => _targetOrganizationBackColor; set { _targetOrganizationBackColor = value; OnPropertyChanged("TargetOrganizationBackColor"); } }

        private string _targetOrganizationIcon;
        public string TargetOrganizationIcon { get => _targetOrganizationIcon; set { _targetOrganizationIcon = value; OnPropertyChanged("TargetOrganizationIcon"); } }

        private Color _targetOrganizationIconColor;
        public Color TargetOrganizationIconColor { get => _targetOrganizationIconColor; set { _targetOrganizationIconColor = value; OnPropertyChanged("TargetOrganizationIconColor"); } }

        private ERPOrganization _selectedTargetOrganization;
        /// <summary>
        /// The selected organization that receives the asset. Changing it by Id clears the source
        /// officer, target officer and target director, because all three lists are fetched per
        /// target organization id. It also decides whether the target division field is shown.
        /// </summary>
        public ERPOrganization SelectedTargetOrganization
        {
            get => _selectedTargetOrganization;
            set
            {
                // Same Id comparison as the source side: re-selecting the same organization on a
                // new instance keeps the three dependent selections.
                bool isChanged = _selectedTargetOrganization?.Id != value?.Id;
                _selectedTargetOrganization = value;
                OnPropertyChanged("SelectedTargetOrganization");
                TargetOrganizationText = value != null
                    ? value.OrganizationNameWithAbbv
                    : null;
                TargetOrganizationTextColor = value != null ? Color.Black : Color.Gray;
                UpdateTargetOrganizationIcon();
                // SelectedSourceOfficer is cleared here too, because
                // CheckLoadSourceOfficerAndPushPage loads source officers by the target
                // organization's id.
                if (isChanged)
                {
                    SelectedSourceOfficer = null;
                    SelectedTargetOfficer = null;
                    SelectedTargetDirector = null;
                }
                // Recolours the three fields that depend on the target organization, enabling them
                // only while editing and with a target organization selected.
                UpdateEnabledStyleForTargetOrgChanged();
                TargetDivisionDisplay = value != null && value.HasDivision; // จะแสดงช่อง กรมที่
                // Clearing the division when its field is hidden keeps Save and Add from sending a
                // target division id that does not apply to this organization.
                if (!_targetDivisionDisplay)
                {
                    SelectedTargetDivison = null;
                }
            }
        }

        /// <summary>
        /// Unlike the other icons, this one also requires App.IsERPAdmin. A non-admin in edit mode
        /// sees no icon, which matches the admin check in both target organization commands.
        /// </summary>
        private void UpdateTargetOrganizationIcon()
        {
            var isEnable = _isEdit && App.IsERPAdmin;
            TargetOrganizationIcon = isEnable
                ? (_selectedTargetOrganization != null ? "fas-times" : "fas-chevron-down")
                : null;
            TargetOrganizationIconColor = !isEnable
                ? new Color()
                : (_selectedTargetOrganization != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// Opens the organization picker for the target side. Only admins in edit mode get through.
        /// </summary>
        public ICommand TargetOrganizationSelectCommand => new Command(() =>
        {
            if (!IsEdit || !App.IsERPAdmin)
            {
                return;
            }

            CheckLoadOrganizationForTargetAndPushPage();
        });

        /// <summary>
        /// Admin-only clear-or-pick toggle. Clearing through the setter also clears the three
        /// officer and director selections and the target division.
        /// </summary>
        public ICommand TargetOrganizationToggleCommand => new Command(() =>
        {
            if (!IsEdit || !App.IsERPAdmin)
            {
                return;
            }

            if (_selectedTargetOrganization == null)
            {
                CheckLoadOrganizationForTargetAndPushPage();
                return;
            }
            SelectedTargetOrganization = null;
        });

        /// <summary>
        /// Same shared cache and flag as the source organization picker. Whichever side loads first
        /// fills _eRPOrganizations for both. Only the handler differs, sending the choice to
        /// SelectedTargetOrganization.
        /// </summary>
        private async void CheckLoadOrganizationForTargetAndPushPage()
        {
            if (!_organizationLoaded)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = apiResult.Data;
                }
            }
            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += TargetOrgSelectPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void TargetOrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedTargetOrganization = e;
        }

        /// <summary>
        /// Visible only when the target organization has HasDivision in edit mode, or when the
        /// stored abbreviation matches the fixed literal in SetDataFromModel.
        /// </summary>
        private bool _targetDivisionDisplay;
        public bool TargetDivisionDisplay { get => _targetDivisionDisplay; set { _targetDivisionDisplay = value; OnPropertyChanged("TargetDivisionDisplay"); } }

        private string _targetDivisionText;
        public string TargetDivisionText { get => _targetDivisionText; set { _targetDivisionText = value; OnPropertyChanged("TargetDivisionText"); } }

        private Color _targetDivisionTextColor = Color.Gray;
        public Color TargetDivisionTextColor { get => _targetDivisionTextColor; set { _targetDivisionTextColor = value; OnPropertyChanged("TargetDivisionTextColor"); } }

        private Color _targetDivisionBackColor = Color.WhiteSmoke;
        public Color TargetDivisionBackColor { get => _targetDivisionBackColor; set { _targetDivisionBackColor = value; OnPropertyChanged("TargetDivisionBackColor"); } }

        private string _targetDivisionIcon;
        public string TargetDivisionIcon { get => _targetDivisionIcon; set { _targetDivisionIcon = value; OnPropertyChanged("TargetDivisionIcon"); } }

        private Color _targetDivisionIconColor;
        public Color TargetDivisionIconColor { get => _targetDivisionIconColor; set { _targetDivisionIconColor = value; OnPropertyChanged("TargetDivisionIconColor"); } }

        private ERPActor _selectedTargetDivision;
        /// <summary>
        /// The selected target division; the property name is used as it stands in the
        /// PropertyChanged notification. It updates label, colour and icon like the source
        /// division.
        /// </summary>
        public ERPActor SelectedTargetDivison
        {
            get => _selectedTargetDivision;
            set
            {
                _selectedTargetDivision = value;
                OnPropertyChanged("SelectedTargetDivison");
                TargetDivisionText = value != null ? value.Name : null;
                TargetDivisionTextColor = value != null ? Color.Black : Color.Gray;
                UpdateTargetDivisionIcon();
            }
        }

        /// <summary>
        /// Icon rule mirrors the source division: editable fields show times or chevron, and read
        /// mode shows none.
        /// </summary>
        private void UpdateTargetDivisionIcon()
        {
            TargetDivisionIcon = _isEdit
                ? (_selectedTargetDivision != null ? "fas-times" : "fas-chevron-down")
                : null;
            TargetDivisionIconColor = !_isEdit
                ? new Color()
                : (_selectedTargetDivision != null ? Color.Red : Color.Gray);
        }

        public ICommand SelectTargetDivisionCommand => new Command(() =>
        {
            if (!IsEdit)
                return;
            CheckLoadTargetDivisionAndPushPage();
        });

        /// <summary>
        /// Clears the target division if set, otherwise opens the picker through the shared
        /// division cache.
        /// </summary>
        public ICommand TargetDivisionToggleCommand => new Command(() =>
        {
            if (_selectedTargetDivision == null)
            {
                CheckLoadTargetDivisionAndPushPage();
                return;
            }
            SelectedTargetDivison = null;
        });

        /// <summary>
        /// Uses _divisionLoaded and _divisionList shared with the source side, so opening either
        /// division picker first fills the list for both.
        /// </summary>
        private async void CheckLoadTargetDivisionAndPushPage()
        {
            if (!_divisionLoaded)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTransferFormDivisionList();
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _divisionLoaded = true;
                    _divisionList = apiResult.Data;
                }
            }
            var page = new ActorListPage(AppResource.MinozoDivision, _divisionList);
            page.ActorSelected += ActorSelectPage_TargetDivisionSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void ActorSelectPage_TargetDivisionSelected(object sender, ERPActor e)
        {
            SelectedTargetDivison = e;
        }

        #endregion

        #region Reason

        private string _reason;
        public string Reason { get => _reason; set { _reason = value; OnPropertyChanged("Reason"); } }

        private Color _reasonTextColor = Color.Gray;
        public Color ReasonTextColor { get => _reasonTextColor; set { _reasonTextColor = value; OnPropertyChanged("ReasonTextColor"); } }

        private Color _reasonBackColor = Color.WhiteSmoke;
        public Color ReasonBackColor { get => _reasonBackColor; set { _reasonBackColor = value; OnPropertyChanged("ReasonBackColor"); } }

        #endregion

        #region Source Officer

        private string _sourceOfficerText;
        public string SourceOfficerText { get => _sourceOfficerText; set { _sourceOfficerText = value; OnPropertyChanged("SourceOfficerText"); } }

        private Color _sourceOfficerTextColor = Color.Gray;
        public Color SourceOfficerTextColor { get => _sourceOfficerTextColor; set { _sourceOfficerTextColor = value; OnPropertyChanged("SourceOfficerTextColor"); } }

        private string _sourceOfficerIcon;
        public string SourceOfficerIcon { get => _sourceOfficerIcon; set { _sourceOfficerIcon = value; OnPropertyChanged("SourceOfficerIcon"); } }

        private Color _sourceOfficerIconColor = Color.Gray;
        public Color SourceOfficerIconColor { get => _sourceOfficerIconColor; set { _sourceOfficerIconColor = value; OnPropertyChanged("SourceOfficerIconColor"); } }

        private Color _sourceOfficerBackColor = Color.WhiteSmoke;
        public Color SourceOfficerBackColor { get => _sourceOfficerBackColor; set { _sourceOfficerBackColor = value; OnPropertyChanged("SourceOfficerBackColor"); } }

        private ERPActor _selectedSourceOfficer;
        /// <summary>
        /// The requesting officer on the sending side. Its list is fetched per target organization
        /// id, so it is cleared whenever the target organization changes.
        /// </summary>
        public ERPActor SelectedSourceOfficer
        {
            get => _selectedSourceOfficer;
            set
            {
                _selectedSourceOfficer = value;
                SourceOfficerText = value != null ? value.Name : null;
                SourceOfficerTextColor = value != null ? Color.Black : Color.Gray;
                UpdateSourceOfficerIcon();
                // PropertyChanged for the selection is raised after the text, colour and icon are
                // updated. Listeners reacting to it therefore see the display already refreshed.
                OnPropertyChanged("SelectedSourceOfficer");
            }
        }

        /// <summary>
        /// The field is only pickable while editing and with a target organization chosen.
        /// Otherwise the icon is null and its colour is a default Color.
        /// </summary>
        private void UpdateSourceOfficerIcon()
        {
            SourceOfficerIcon = _isEdit && _selectedTargetOrganization != null
                ? (_selectedSourceOfficer != null ? "fas-times" : "fas-chevron-down")
                : null;
            SourceOfficerIconColor = !_isEdit || _selectedTargetOrganization == null
                ? new Color()
                : (_selectedSourceOfficer != null ? Color.Red : Color.Gray);
        }

        public ICommand SourceOfficerSelectCommand => new Command(() =>
        {
            if (!_isEdit)
            {
                return;
            }
            CheckLoadSourceOfficerAndPushPage();
        });

        /// <summary>
        /// The toggle refuses to act without a target organization, because there is no
        /// organization id to fetch officers for.
        /// </summary>
        public ICommand SourceOfficerToggleCommand => new Command(() =>
        {
            if (!_isEdit || _selectedTargetOrganization == null)
            {
                return;
            }

            if (_selectedSourceOfficer == null)
            {
                CheckLoadSourceOfficerAndPushPage();
                return;
            }
            SelectedSourceOfficer = null;

        });

        /// <summary>
        /// Holds the officers for the target organization whose id is in _sourceOfficerLoadedOrgId.
        /// The add-mode path in CheckLoadSelectorDataAndSetIsEdit may fill it for App.ERPUser's
        /// organization instead.
        /// </summary>
        private List<ERPActor> _sourceOfficers = new List<ERPActor>();
        /// <summary>
        /// Null until a fetch succeeds. A list is reused only while this id equals the current
        /// target organization's id.
        /// </summary>
        private int? _sourceOfficerLoadedOrgId;
        /// <summary>
        /// Returns without a page when no target organization is selected. Otherwise it refetches
        /// if the cached id differs, then pushes the officer picker.
        /// </summary>
        private async void CheckLoadSourceOfficerAndPushPage()
        {
            if (_selectedTargetOrganization == null)
            {
                return;
            }
            // Example: the list was cached for organization 3 and the user then picks organization
            // 4; 3 != 4 triggers a new fetch for 4. Picking 3 again reuses the cache.
            if (!_sourceOfficerLoadedOrgId.HasValue || _sourceOfficerLoadedOrgId.Value != _selectedTargetOrganization.Id)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTransferFormSourceOfficerList(_selectedTargetOrganization.Id);
                IsLoading = false;
                // On a failed call the cached id stays as it was, so the next open retries. This
                // open shows the list held before.
                if (apiResult != null && apiResult.Result == 0)
                {
                    _sourceOfficerLoadedOrgId = _selectedTargetOrganization.Id;
                    _sourceOfficers = apiResult.Data;
                }
            }
            var page = new ActorListPage(AppResource.TransferSourceOfficer, _sourceOfficers);
            page.ActorSelected += ActorSelectPage_SourceOfficerSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void ActorSelectPage_SourceOfficerSelected(object sender, ERPActor e)
        {
            SelectedSourceOfficer = e;
        }

        private string _sourceDirectorText;
        public string SourceDirectorText { get => _sourceDirectorText; set { _sourceDirectorText = value; OnPropertyChanged("SourceDirectorText"); } }

        private Color _sourceDirectorTextColor = Color.Gray;
        public Color SourceDirectorTextColor { get => _sourceDirectorTextColor; set { _sourceDirectorTextColor = value; OnPropertyChanged("SourceDirectorTextColor"); } }

        private string _sourceDirectorIcon;
        public string SourceDirectorIcon { get => _sourceDirectorIcon; set { _sourceDirectorIcon = value; OnPropertyChanged("SourceDirectorIcon"); } }

        private Color _sourceDirectorIconColor = Color.Gray;
        public Color SourceDirectorIconColor { get => _sourceDirectorIconColor; set { _sourceDirectorIconColor = value; OnPropertyChanged("SourceDirectorIconColor"); } }

        private Color _sourceDirectorBackColor = Color.WhiteSmoke;
        public Color SourceDirectorBackColor { get => _sourceDirectorBackColor; set { _sourceDirectorBackColor = value; OnPropertyChanged("SourceDirectorBackColor"); } }

        private ERPActor _selectedSourceDirector;
        /// <summary>
        /// The director on the sending side. It is loaded per source organization id, and the
        /// SelectedSourceOrganization setter clears it when that organization's id changes.
        /// </summary>
        public ERPActor SelectedSourceDirector
        {
            get => _selectedSourceDirector;
            set
            {
                _selectedSourceDirector = value;
                SourceDirectorText = value != null ? value.Name : null;
                SourceDirectorTextColor = value != null ? Color.Black : Color.Gray;
                UpdateSourceDirectorIcon();
                OnPropertyChanged("SelectedSourceDirector");
            }
        }

        /// <summary>
        /// Pickable only while editing and with a source organization selected, the organization
        /// its list depends on.
        /// </summary>
        private void UpdateSourceDirectorIcon()
        {
            SourceDirectorIcon = _isEdit && _selectedSourceOrganization != null
                ? (_selectedSourceDirector != null ? "fas-times" : "fas-chevron-down")
                : null;
            SourceDirectorIconColor = !_isEdit || _selectedSourceOrganization == null
                ? new Color()
                : (_selectedSourceDirector != null ? Color.Red : Color.Gray);
        }

        public ICommand SourceDirectorSelectCommand => new Command(() =>
        {
            if (!_isEdit)
            {
                return;
            }

            CheckLoadSourceDirectorAndPushPage();
        });

        /// <summary>
        /// Needs edit mode and a source organization; it clears the director if set, otherwise
        /// opens the director picker.
        /// </summary>
        public ICommand SourceDirectorToggleCommand => new Command(() =>
        {
            if (!_isEdit || _selectedSourceOrganization == null)
            {
                return;
            }

            if (_selectedSourceDirector == null)
            {
                CheckLoadSourceDirectorAndPushPage();
                return;
            }
            SelectedSourceDirector = null;
        });

        /// <summary>
        /// Directors for the source organization whose id is in _sourceDirectorLoadedOrgId.
        /// </summary>
        private List<ERPActor> _sourceDirectors = new List<ERPActor>();
        private int? _sourceDirectorLoadedOrgId;
        /// <summary>
        /// Keyed on the source organization's id, unlike the officer pickers, which use the target
        /// organization. Returns without a page when no source organization is set.
        /// </summary>
        private async void CheckLoadSourceDirectorAndPushPage()
        {
            if (_selectedSourceOrganization == null)
            {
                return;
            }

            // Refetches only when nothing is cached or the cache belongs to a different source
            // organization id.
            if (!_sourceDirectorLoadedOrgId.HasValue || _sourceDirectorLoadedOrgId.Value != _selectedSourceOrganization.Id)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTransferFormSourceDirectorList(_selectedSourceOrganization.Id);
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _sourceDirectorLoadedOrgId = _selectedSourceOrganization.Id;
                    _sourceDirectors = apiResult.Data;
                }
            }

            var page = new ActorListPage(AppResource.TransferSourceDirector, _sourceDirectors);
            page.ActorSelected += ActorSelectPage_SourceDirectorSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void ActorSelectPage_SourceDirectorSelected(object sender, ERPActor e)
        {
            SelectedSourceDirector = e;
        }

        #endregion

        #region Requester

        private string _officerText;
        public string OfficerText { get => _officerText; set { _officerText = value; OnPropertyChanged("OfficerText"); } }

        private Color _officerTextColor = Color.Gray;
        public Color OfficerTextColor { get => _officerTextColor; set { _officerTextColor = value; OnPropertyChanged("OfficerTextColor"); } }

        private Color _officerBackColor = Color.WhiteSmoke;
        public Color OfficerBackColor { get => _officerBackColor; set { _officerBackColor = value; OnPropertyChanged("OfficerBackColor"); } }

        private string _officerIcon;
        public string OfficerIcon { get => _officerIcon; set { _officerIcon = value; OnPropertyChanged("OfficerIcon"); } }

        private Color _officerIconColor;
        public Color OfficerIconColor { get => _officerIconColor; set { _officerIconColor = value; OnPropertyChanged("OfficerIconColor"); } }

        private ERPActor _selectedOfficer;
        /// <summary>
        /// The officer held in the record's ApproverId. Its list does not depend on any
        /// organization, so no organization change clears it.
        /// </summary>
        public ERPActor SelectedOfficer
        {
            get => _selectedOfficer;
            set
            {
                _selectedOfficer = value;
                OnPropertyChanged("SelectedOfficer");
                OfficerText = value != null ? value.Name : null;
                OfficerTextColor = value != null ? Color.Black : Color.Gray;
                UpdateOfficerIcon();
            }
        }

        /// <summary>
        /// Depends only on edit mode: times in red when set, chevron in grey when empty.
        /// </summary>
        private void UpdateOfficerIcon()
        {
            OfficerIcon = _isEdit
                ? (_selectedOfficer != null ? "fas-times" : "fas-chevron-down")
                : null;
            OfficerIconColor = !_isEdit
                ? new Color()
                : (_selectedOfficer != null ? Color.Red : Color.Gray);
        }

        public ICommand SelectOfficerCommand => new Command(() =>
        {
            if (!_isEdit)
            {
                return;
            }

            CheckLoadOfficerAndPushPage();
        });

        /// <summary>
        /// Clear-or-pick toggle for this officer, active only in edit mode.
        /// </summary>
        public ICommand OfficerToggleCommand => new Command(() =>
        {
            if (!_isEdit)
            {
                return;
            }

            if (_selectedOfficer == null)
            {
                CheckLoadOfficerAndPushPage();
                return;
            }
            SelectedOfficer = null;
        });

        /// <summary>
        /// Fetched once with GetAssetTransferFormOfficerList and reused for every later open and
        /// for mapping ApproverId on edit.
        /// </summary>
        private List<ERPActor> _officers = new List<ERPActor>();
        private bool _officerLoaded;
        /// <summary>
        /// Loads the officer list once after the first successful call, then pushes the picker
        /// titled with the officer label.
        /// </summary>
        private async void CheckLoadOfficerAndPushPage()
        {
            if (!_officerLoaded)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTransferFormOfficerList();
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _officerLoaded = true;
                    _officers = apiResult.Data;
                }
            }
            var page = new ActorListPage(AppResource.TransferOfficer, _officers);
            page.ActorSelected += ActorSelectPage_OfficerSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void ActorSelectPage_OfficerSelected(object sender, ERPActor e)
        {
            SelectedOfficer = e;
        }

        #endregion

        #region Target Officer

        private string _targetOfficerText;
        public string TargetOfficerText { get => _targetOfficerText; set { _targetOfficerText = value; OnPropertyChanged("TargetOfficerText"); } }

        private Color _targetOfficerTextColor = Color.Gray;
        public Color TargetOfficerTextColor { get => _targetOfficerTextColor; set { _targetOfficerTextColor = value; OnPropertyChanged("TargetOfficerTextColor"); } }

        private string _targetOfficerIcon;
        public string TargetOfficerIcon { get => _targetOfficerIcon; set { _targetOfficerIcon = value; OnPropertyChanged("TargetOfficerIcon"); } }

        private Color _targetOfficerIconColor = Color.Gray;
        public Color TargetOfficerIconColor { get => _targetOfficerIconColor; set { _targetOfficerIconColor = value; OnPropertyChanged("TargetOfficerIconColor"); } }

        private Color _targetOfficerBackColor = Color.WhiteSmoke;
        public Color TargetOfficerBackColor { get => _targetOfficerBackColor; set { _targetOfficerBackColor = value; OnPropertyChanged("TargetOfficerBackColor"); } }

        private ERPActor _selectedTargetOfficer;
        /// <summary>
        /// The receiving-side officer, stored in the record as OfficerId. Its list is fetched per
        /// target organization id.
        /// </summary>
        public ERPActor SelectedTargetOfficer
        {
            get => _selectedTargetOfficer;
            set
            {
                _selectedTargetOfficer = value;
                TargetOfficerText = value != null ? value.Name : null;
                TargetOfficerTextColor = value != null ? Color.Black : Color.Gray;
                UpdateTargetOfficerIcon();
                OnPropertyChanged("SelectedTargetOfficer");
            }
        }

        /// <summary>
        /// Available only while editing and with a target organization selected, the same rule as
        /// the source officer.
        /// </summary>
        private void UpdateTargetOfficerIcon()
        {
            TargetOfficerIcon = _isEdit && _selectedTargetOrganization != null
                ? (_selectedTargetOfficer != null ? "fas-times" : "fas-chevron-down")
                : null;
            TargetOfficerIconColor = !_isEdit || _selectedTargetOrganization == null
                ? new Color()
                : (_selectedTargetOfficer != null ? Color.Red : Color.Gray);
        }

        public ICommand TargetOfficerSelectCommand => new Command(() =>
        {
            if (!_isEdit)
            {
                return;
            }

            CheckLoadTargetOfficerAndPushPage();
        });

        /// <summary>
        /// Requires edit mode and a target organization; it clears the officer if set, otherwise
        /// opens the picker.
        /// </summary>
        public ICommand TargetOfficerToggleCommand => new Command(() =>
        {
            if (!_isEdit || _selectedTargetOrganization == null)
            {
                return;
            }

            if (_selectedTargetOfficer == null)
            {
                CheckLoadTargetOfficerAndPushPage();
                return;
            }
            SelectedTargetOfficer = null;
        });

        /// <summary>
        /// Officers for the target organization whose id is in _targetOfficerLoadedOrgId.
        /// </summary>
        private List<ERPActor> _targetOfficers = new List<ERPActor>();
        private int? _targetOfficerLoadedOrgId;
        /// <summary>
        /// Returns without a page if no target organization is selected, refetches when the cached
        /// id differs from the current target organization's id, then pushes the picker.
        /// </summary>
        private async void CheckLoadTargetOfficerAndPushPage()
        {
            if (_selectedTargetOrganization == null)
            {
                return;
            }

            // A failed fetch leaves the id and the list unchanged, so the next open tries again.
            if (!_targetOfficerLoadedOrgId.HasValue || _targetOfficerLoadedOrgId.Value != _selectedTargetOrganization.Id)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTransferFormTargetOfficerList(_selectedTargetOrganization.Id);
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _targetOfficerLoadedOrgId = _selectedTargetOrganization.Id;
                    _targetOfficers = apiResult.Data;
                }
            }
            var page = new ActorListPage(AppResource.TransferTargetOfficer, _targetOfficers);
            page.ActorSelected += ActorSelectPage_targetOfficerSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void ActorSelectPage_targetOfficerSelected(object sender, ERPActor e)
        {
            SelectedTargetOfficer = e;
        }

        #endregion

        #region TargetDirector

        private string _targetDirectorText;
        public string TargetDirectorText { get => _targetDirectorText; set { _targetDirectorText = value; OnPropertyChanged("TargetDirectorText"); } }

        private Color _targetDirectorTextColor = Color.Gray;
        public Color TargetDirectorTextColor { get => _targetDirectorTextColor; set { _targetDirectorTextColor = value; OnPropertyChanged("TargetDirectorTextColor"); } }

        private string _targetDirectorIcon;
        public string TargetDirectorIcon { get => _targetDirectorIcon; set { _targetDirectorIcon = value; OnPropertyChanged("TargetDirectorIcon"); } }

        private Color _targetDirectorIconColor = Color.Gray;
        public Color TargetDirectorIconColor { get => _targetDirectorIconColor; set { _targetDirectorIconColor = value; OnPropertyChanged("TargetDirectorIconColor"); } }

        private Color _targetDirectorBackColor = Color.WhiteSmoke;
        public Color TargetDirectorBackColor { get => _targetDirectorBackColor; set { _targetDirectorBackColor = value; OnPropertyChanged("TargetDirectorBackColor"); } }

        private ERPActor _selectedTargetDirector;
        /// <summary>
        /// The receiving-side director, stored in the record as HeadOfficerId. Its list is fetched
        /// per target organization id and cleared when that organization changes.
        /// </summary>
        public ERPActor SelectedTargetDirector
        {
            get => _selectedTargetDirector;
            set
            {
                _selectedTargetDirector = value;
                TargetDirectorText = value != null ? value.Name : null;
                TargetDirectorTextColor = value != null ? Color.Black : Color.Gray;
                UpdateTargetDirectorIcon();
                OnPropertyChanged("SelectedTargetDirector");
            }
        }

        /// <summary>
        /// Same enabling rule as the target officer: it needs edit mode and a target organization.
        /// </summary>
        private void UpdateTargetDirectorIcon()
        {
            TargetDirectorIcon = _isEdit && _selectedTargetOrganization != null
                ? (_selectedTargetDirector != null ? "fas-times" : "fas-chevron-down")
                : null;
            TargetDirectorIconColor = !_isEdit || _selectedTargetOrganization == null
                ? new Color()
                : (_selectedTargetDirector != null ? Color.Red : Color.Gray);
        }

        public ICommand TargetDirectorSelectCommand => new Command(() =>
        {
            if (!_isEdit)
            {
                return;
            }

            CheckLoadTargetDirectorAndPushPage();
        });

        /// <summary>
        /// Clear-or-pick toggle for the target director; it does nothing without edit mode or a
        /// target organization.
        /// </summary>
        public ICommand TargetDirectorToggleCommand => new Command(() =>
        {
            if (!_isEdit || _selectedTargetOrganization == null)
            {
                return;
            }

            if (_selectedTargetDirector == null)
            {
                CheckLoadTargetDirectorAndPushPage();
                return;
            }
            SelectedTargetDirector = null;
        });

        /// <summary>
        /// Directors for the target organization whose id is in _targetDirectorLoadedOrgId.
        /// </summary>
        private List<ERPActor> _targetDirectors = new List<ERPActor>();
        private int? _targetDirectorLoadedOrgId;
        /// <summary>
        /// Same per-organization caching as the target officer picker. It is wired to the target
        /// director handler and titled with the target director label.
        /// </summary>
        private async void CheckLoadTargetDirectorAndPushPage()
        {
            if (_selectedTargetOrganization == null)
            {
                return;
            }

            // Example: cached for organization 8 and the target changed to 9 triggers a fetch for
            // 9; staying on 8 reuses the list.
            if (!_targetDirectorLoadedOrgId.HasValue || _targetDirectorLoadedOrgId.Value != _selectedTargetOrganization.Id)
            {
                IsLoading = true;
                var apiResult = await ErpApiServices.GetAssetTransferFormTargetDirectorList(_selectedTargetOrganization.Id);
                IsLoading = false;
                if (apiResult != null && apiResult.Result == 0)
                {
                    _targetDirectorLoadedOrgId = _selectedTargetOrganization.Id;
                    _targetDirectors = apiResult.Data;
                }
            }
            var page = new ActorListPage(AppResource.TransferTargetDirector, _targetDirectors);
            page.ActorSelected += ActorSelectPage_targetDirectorSelected;
            OnPushPage?.Invoke(this, page);
        }
        private void ActorSelectPage_targetDirectorSelected(object sender, ERPActor e)
        {
            SelectedTargetDirector = e;
        }

        #endregion

        #region Edit Add Save Cancel

        /// <summary>
        /// Raised with each page to be shown: pickers, the asset item list and the attachment list.
        /// Nothing is displayed unless a subscriber pushes the page.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        /// <summary>
        /// Raised after a successful update, right after the detail reload has been started but
        /// before it finishes.
        /// </summary>
        public event EventHandler OnTransferUpdated;
        /// <summary>
        /// Raised after a successful add, once the success alert has been closed.
        /// </summary>
        public event EventHandler OnTransferAdded;

        /// <summary>
        /// The loaded record. It is null in add mode and, when built from an id, until
        /// LoadDetailAsync succeeds. Edits are written to the server from the Selected* properties,
        /// never into this object.
        /// </summary>
        private ERPAssetTransfer _transfer;
        /// <summary>
        /// The read-only request from the caller. UpdateReadOnly combines it with the record's
        /// status.
        /// </summary>
        private bool _clientReadonly;

        /// <summary>
        /// Enters edit mode by loading the pick lists and mapping the stored ids. It is ignored
        /// while loading or when already editing.
        /// </summary>
        public ICommand EditCommand => new Command(() =>
        {
            if (IsLoading || _isEdit)
            {
                return;
            }
            CheckLoadSelectorDataAndSetIsEdit();
        });

        /// <summary>
        /// Submits a new transfer; it only works in add mode and while no call is running.
        /// </summary>
        public ICommand AddCommand => new Command(() =>
        {
            if (IsLoading || !_isAdd)
            {
                return;
            }

            AddTransferAsync();
        });

        /// <summary>
        /// Shows the transfer's asset items with the current ReadOnly flag. It does nothing until a
        /// record is loaded.
        /// </summary>
        public ICommand AssetCommand => new Command(() =>
        {
            if (IsLoading || _transfer == null)
            {
                return;
            }

            OnPushPage?.Invoke(this, new AssetTransferItemListPage(_transfer, _readOnly));
        });

        /// <summary>
        /// Shows the attachments for the loaded transfer, passing the ReadOnly flag the same way as
        /// AssetCommand.
        /// </summary>
        public ICommand AttachmentCommand => new Command(() =>
        {
            if (IsLoading || _transfer == null)
            {
                return;
            }

            OnPushPage?.Invoke(this, new AssetChangeFormAttachmentListPage(_transfer, _readOnly));
        });

        /// <summary>
        /// Prepares edit mode. For each picker it loads the needed list if not cached, then looks
        /// up the stored id with FirstOrDefault. An id missing from the list, for example after a
        /// failed fetch, leaves that selection null. In add mode it fills defaults from the
        /// signed-in user instead.
        /// </summary>
        private async void CheckLoadSelectorDataAndSetIsEdit()
        {
            // Held true for the whole sequence of fetches, so the guarded commands are ignored
            // until IsEdit is set at the end.
            IsLoading = true;
            if (!_organizationLoaded)
            {
                var apiResult = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if (apiResult != null && apiResult.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = apiResult.Data;
                }
            }
            // The source organization is set before the source director, because its setter clears
            // the director whenever the id changes.
            SelectedSourceOrganization = _transfer?.SourceOrganizationId != null
                ? _eRPOrganizations.FirstOrDefault(x => x.Id == _transfer.SourceOrganizationId.Value)
                : null;
            // Add mode defaults the target organization to ErpApiServices.User's OrganizationId;
            // edit mode uses the record's TargetOrganizationId.
            if (_isAdd)
            {
                SelectedTargetOrganization = ErpApiServices.User != null ?
                    _eRPOrganizations.FirstOrDefault(x => x.Id == ErpApiServices.User.OrganizationId) : null;
            }
            else
            {
                SelectedTargetOrganization = _transfer?.TargetOrganizationId != null
                    ? _eRPOrganizations.FirstOrDefault(x => x.Id == _transfer.TargetOrganizationId.Value)
                    : null;
            }

            // The target organization must already be set here: assigning it clears
            // SelectedSourceOfficer, so the source officer is chosen only after this fetch. In add
            // mode the list is fetched for App.ERPUser's organization without checking the cache.
            // In edit mode it is fetched for the record's target organization only when not
            // already cached for that id.
            if (_isAdd && App.ERPUser != null)
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormSourceOfficerList(App.ERPUser.OrganizationId);
                if (apiResult != null && apiResult.Result == 0)
                {
                    _sourceOfficerLoadedOrgId = App.ERPUser.OrganizationId;
                    _sourceOfficers = apiResult.Data;
                }
            }
            else if (_transfer != null && _transfer.TargetOrganizationId.HasValue &&
                (!_sourceOfficerLoadedOrgId.HasValue || _sourceOfficerLoadedOrgId.Value != _transfer.TargetOrganizationId.Value))
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormSourceOfficerList(_transfer.TargetOrganizationId.Value);
                if (apiResult != null && apiResult.Result == 0)
                {
                    _sourceOfficerLoadedOrgId = _transfer.TargetOrganizationId.Value;
                    _sourceOfficers = apiResult.Data;
                }
            }

            // In add mode the source officer defaults to the entry matching App.ERPUser.OfficerId.
            // In edit mode it is the record's SourceOfficerId.
            if (_isAdd)
            {
                SelectedSourceOfficer = App.ERPUser != null
                    ? _sourceOfficers?.FirstOrDefault(x => x.Id == App.ERPUser.OfficerId)
                    : null;
            }
            else
            {
                SelectedSourceOfficer = _transfer?.SourceOfficerId != null
                    ? _sourceOfficers?.FirstOrDefault(x => x.Id == _transfer.SourceOfficerId.Value)
                    : null;
            }

            // The division list is fetched only if the chosen source organization has divisions
            // and the list has not been loaded.
            if (_selectedSourceOrganization != null && _selectedSourceOrganization.HasDivision && !_divisionLoaded)
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormDivisionList();
                if (apiResult != null && apiResult.Result == 0)
                {
                    _divisionLoaded = true;
                    _divisionList = apiResult.Data;
                }
            }
            // Assigned after the source organization so the setter's clearing for organizations
            // without divisions has already run. If the record has a division id but the list was
            // never loaded, the lookup finds nothing.
            SelectedSourceDivision = _transfer?.SourceDivisionId != null
                ? _divisionList?.FirstOrDefault(x => x.Id == _transfer.SourceDivisionId.Value)
                : null;

            // Skipped when the source side already loaded the shared division list.
            if (_selectedTargetOrganization != null && _selectedTargetOrganization.HasDivision && !_divisionLoaded)
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormDivisionList();
                if (apiResult != null && apiResult.Result == 0)
                {
                    _divisionLoaded = true;
                    _divisionList = apiResult.Data;
                }
            }
            // Assigned after the target organization, whose setter may have cleared the division
            // and hidden the field.
            SelectedTargetDivison = _transfer?.TargetDivisionId != null
                ? _divisionList?.FirstOrDefault(x => x.Id == _transfer.TargetDivisionId.Value)
                : null;

            // The record's DirectorId maps to SelectedSourceDirector. The list is fetched for the
            // record's source organization only when a director is stored and the cache belongs to
            // another id.
            if (_transfer != null && _transfer.DirectorId != null && _transfer.SourceOrganizationId.HasValue &&
                (!_sourceDirectorLoadedOrgId.HasValue || _sourceDirectorLoadedOrgId.Value != _transfer.SourceOrganizationId.Value))
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormSourceDirectorList(_transfer.SourceOrganizationId.Value);
                if (apiResult != null && apiResult.Result == 0)
                {
                    _sourceDirectorLoadedOrgId = _transfer.SourceOrganizationId.Value;
                    _sourceDirectors = apiResult.Data;
                }
            }

            SelectedSourceDirector = _transfer?.DirectorId != null
                ? _sourceDirectors?.FirstOrDefault(x => x.Id == _transfer.DirectorId.Value)
                : null;

            // ApproverId maps to SelectedOfficer. The organization-independent officer list is
            // fetched only when the record names one and it is not already loaded.
            if (_transfer != null && _transfer.ApproverId != null && !_officerLoaded)
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormOfficerList();
                if (apiResult != null && apiResult.Result == 0)
                {
                    _officerLoaded = true;
                    _officers = apiResult.Data;
                }
            }

            SelectedOfficer = _transfer?.ApproverId != null
                ? _officers?.FirstOrDefault(x => x.Id == _transfer.ApproverId.Value)
                : null;

            // OfficerId maps to SelectedTargetOfficer, fetched per the record's target
            // organization.
            if (_transfer != null && _transfer.OfficerId != null && _transfer.TargetOrganizationId != null &&
                (!_targetOfficerLoadedOrgId.HasValue || _targetOfficerLoadedOrgId.Value != _transfer.TargetOrganizationId.Value))
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormTargetOfficerList(_transfer.TargetOrganizationId.Value);
                if (apiResult != null && apiResult.Result == 0)
                {
                    _targetOfficerLoadedOrgId = _transfer.TargetOrganizationId.Value;
                    _targetOfficers = apiResult.Data;
                }
            }

            SelectedTargetOfficer = _transfer?.OfficerId != null
                ? _targetOfficers?.FirstOrDefault(x => x.Id == _transfer.OfficerId.Value)
                : null;

            // HeadOfficerId maps to SelectedTargetDirector, fetched per the record's target
            // organization.
            if (_transfer != null && _transfer.HeadOfficerId != null && _transfer.TargetOrganizationId != null &&
                (!_targetDirectorLoadedOrgId.HasValue || _targetDirectorLoadedOrgId.Value != _transfer.TargetOrganizationId.Value))
            {
                var apiResult = await ErpApiServices.GetAssetTransferFormTargetDirectorList(_transfer.TargetOrganizationId.Value);
                if (apiResult != null && apiResult.Result == 0)
                {
                    _targetDirectorLoadedOrgId = _transfer.TargetOrganizationId.Value;
                    _targetDirectors = apiResult.Data;
                }
            }

            SelectedTargetDirector = _transfer?.HeadOfficerId != null
                ? _targetDirectors?.FirstOrDefault(x => x.Id == _transfer.HeadOfficerId.Value)
                : null;

            IsLoading = false;
            // Set last so UpdateEnabledStyle repaints every colour and icon with all selections in
            // place. The setters above ran while _isEdit could still be false and computed icons
            // for view mode.
            IsEdit = true;
        }
        /// <summary>
        /// Saves changes to an existing record. It checks only IsLoading and that a record is
        /// loaded; validation happens inside UpdateTransferAsync.
        /// </summary>
        public ICommand SaveCommand => new Command(() =>
        {
            if (IsLoading || _transfer == null)
            {
                return;
            }
            UpdateTransferAsync();
        });
        /// <summary>
        /// Leaves edit mode and rewrites the display text from _transfer. The Selected* fields keep
        /// their values, and the next Edit reassigns every one from the record.
        /// </summary>
        public ICommand CancelCommand => new Command(() =>
        {
            if (IsLoading || !_isEdit)
            {
                return;
            }

            // IsEdit goes false first, so the fields are restyled for view mode before their text
            // is restored.
            IsEdit = false;
            SetDataFromModel();
        });
        #endregion
        /// <summary>
        /// Builds the view model from an existing record, which must not be null because its Id is
        /// read for the reload. The object shows a read-only check at once, then is replaced by the
        /// fresh detail when LoadDetailAsync succeeds.
        /// </summary>
        public AssetTransferDetailPageViewModel(ERPAssetTransfer transfer, bool readOnly = false)
        {
            _transfer = transfer;
            _clientReadonly = readOnly;
            UpdateReadOnly();
            // Not awaited: the constructor returns while the detail is still loading, with
            // IsLoading true.
            LoadDetailAsync(_transfer.Id);
        }

        /// <summary>
        /// ReadOnly is false only when the caller did not ask for read-only and the record's status
        /// is exactly "N". With no record loaded, null != "N" makes it true.
        /// </summary>
        private void UpdateReadOnly()
        {
            ReadOnly = _clientReadonly || _transfer?.Status != "N";
        }

        /// <summary>
        /// Add mode: there is no record, editing starts at once, and defaults come from the
        /// signed-in user.
        /// </summary>
        public AssetTransferDetailPageViewModel()
        {
            _transfer = null;
            IsAdd = true;
            // Set after IsAdd but before any record or selection exists; UpdateEnabledStyle runs
            // with everything empty and is rerun when the selector load ends.
            IsEdit = true;
            _clientReadonly = false;
            // With _transfer null this fills defaults. The status and type come from the add-mode
            // branches, and the organization and division texts become " - " until a selection
            // overwrites them.
            SetDataFromModel();
            // Not awaited; the pick lists and default selections arrive after the constructor
            // returns.
            CheckLoadSelectorDataAndSetIsEdit();
        }

        /// <summary>
        /// Builds from an id only. _transfer is null until the detail arrives, so ReadOnly starts
        /// true.
        /// </summary>
        public AssetTransferDetailPageViewModel(int transferId, bool readOnly = false)
        {
            _clientReadonly = readOnly;
            UpdateReadOnly();
            LoadDetailAsync(transferId);
        }

        /// <summary>
        /// Fetches the record by id. On success it replaces _transfer and recomputes ReadOnly; in
        /// every case it then refreshes the display text, so a failed call shows whatever _transfer
        /// held before, or empty values.
        /// </summary>
        private async void LoadDetailAsync(int transferId)
        {
            IsLoading = true;
            var apiResult = await ErpApiServices.GetAssetTransferFormDetail(transferId);
            IsLoading = false;
            // Success here is judged by Data being non-null, not by Result as in the other calls.
            if (apiResult != null && apiResult.Data != null)
            {
                _transfer = apiResult.Data;
                UpdateReadOnly();
            }
            SetDataFromModel();
        }

        /// <summary>
        /// Validates the required fields, then sends the new transfer with status "N". Required
        /// fields are date, type, source officer, target organization, reason and source director.
        /// Optional ids are sent as null when not picked.
        /// </summary>
        private async void AddTransferAsync()
        {
            // Each missing field adds a line formed from "-" and the field's label.
            List<string> errorList = new List<string>();
            if (!TransferDate.HasValue)
            {
                errorList.Add($"-{AppResource.TransferDate_Transfer}");
            }
            if (string.IsNullOrEmpty(TransferType))
            {
                errorList.Add($"-{AppResource.TransferType_Transfer}");
            }
            if (_selectedSourceOfficer == null)
            {
                errorList.Add($"-{AppResource.TransferSourceOfficer}");
            }
            if (_selectedTargetOrganization == null)
            {
                errorList.Add($"-{AppResource.TransferTarget}");
            }
            if (string.IsNullOrEmpty(Reason))
            {
                errorList.Add($"-{AppResource.Reason}");
            }
            if (_selectedSourceDirector == null)
            {
                errorList.Add($"-{AppResource.TransferSourceDirector}");
            }

            // Example: with the date and reason missing, the alert reads PleaseInput, then the
            // date label prefixed with "-", then the reason label prefixed with "-", joined by
            // newlines. Nothing is sent.
            if (errorList.Count > 0)
            {
                errorList.Insert(0, AppResource.PleaseInput);
                var message = string.Join(Environment.NewLine, errorList);
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }

            // The required selections are non-null past validation, so _selectedSourceOfficer.Id,
            // _selectedTargetOrganization.Id and TransferDate.Value can be read directly.
            // _transfer is null in add mode, so PositionId goes as null.
            IsLoading = true;
            var apiResult = await ErpApiServices.AddAssetTransferAsync(TransferDate.Value,
                "N",  // รอดำเนินการ
                TransferType,
                _selectedSourceOfficer.Id,
                _transfer?.PositionId,
                PositionText,
                _selectedSourceOrganization?.Id,
                _selectedSourceDivision?.Id,
                SourceDivisionText,
                PhoneText,
                _selectedTargetOrganization.Id,
                _selectedTargetDivision?.Id,
                TargetDivisionText,
                Reason,
                _selectedSourceDirector?.Id,
                _selectedTargetOfficer?.Id,
                _selectedTargetDirector?.Id,
                _selectedOfficer?.Id);
            IsLoading = false;
            // A null result shows no alert and raises no event. A non-zero Result shows the
            // server's message.
            if (apiResult != null)
            {
                if (apiResult.Result == 0)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetTransferFormSuccessfully, AppResource.Close);
                    // The view model does not leave add mode itself; closing or refreshing is left
                    // to OnTransferAdded subscribers.
                    OnTransferAdded?.Invoke(this, System.EventArgs.Empty);
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, apiResult.Message, AppResource.Close);
                }
            }

        }

        /// <summary>
        /// Validates the same required fields as AddTransferAsync, then updates the loaded record
        /// by its Id, resending its current status unchanged.
        /// </summary>
        private async void UpdateTransferAsync()
        {
            List<string> errorList = new List<string>();
            if (!TransferDate.HasValue)
            {
                errorList.Add($"-{AppResource.TransferDate_Transfer}");
            }
            if (string.IsNullOrEmpty(TransferType))
            {
                errorList.Add($"-{AppResource.TransferType_Transfer}");
            }
            if (_selectedSourceOfficer == null)
            {
                errorList.Add($"-{AppResource.TransferSourceOfficer}");
            }
            if (_selectedTargetOrganization == null)
            {
                errorList.Add($"-{AppResource.TransferTarget}");
            }
            if (string.IsNullOrEmpty(Reason))
            {
                errorList.Add($"-{AppResource.Reason}");
            }
            if (_selectedSourceDirector == null)
            {
                errorList.Add($"-{AppResource.TransferSourceDirector}");
            }

            // The same alert format as adding: PleaseInput first, then one "-label" line for each
            // missing field.
            if (errorList.Count > 0)
            {
                errorList.Insert(0, AppResource.PleaseInput);
                var message = string.Join(Environment.NewLine, errorList);
                await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }

            IsLoading = true;
            // The status is taken from the loaded record, so a save never changes it.
            var apiResult = await ErpApiServices.UpdateAssetTransferAsync(
                _transfer.Id,
                TransferDate.Value,
                _transfer?.Status,
                TransferType,
                _selectedSourceOfficer.Id,
                _transfer?.PositionId,
                PositionText,
                _selectedSourceOrganization?.Id,
                _selectedSourceDivision?.Id,
                SourceDivisionText,
                PhoneText,
                _selectedTargetOrganization.Id,
                _selectedTargetDivision?.Id,
                TargetDivisionText,
                Reason,
                _selectedSourceDirector?.Id,
                _selectedTargetOfficer?.Id,
                _selectedTargetDirector?.Id,
                _selectedOfficer?.Id);
            IsLoading = false;
            if (apiResult != null)
            {
                if (apiResult.Result == 0)
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetTransferFormSuccessfully, AppResource.Close);
                    // Leaving edit mode before the reload means the form repaints in view style
                    // while the fresh record is still loading.
                    IsEdit = false;
                    // Not awaited; the refreshed text and ReadOnly arrive after OnTransferUpdated
                    // has fired.
                    LoadDetailAsync(_transfer.Id);
                    OnTransferUpdated?.Invoke(this, System.EventArgs.Empty);
                }
                else
                {
                    await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, apiResult.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Copies the record's stored names into the text properties for view mode. Selected*
        /// objects are not touched. With a null record most values become null, and the
        /// organization and division texts become " - ".
        /// </summary>
        private void SetDataFromModel()
        {
            Code = _transfer?.Code;
            TransferDate = _transfer?.TransferDate;
            // A new transfer shows the AssetTransferN resource as its status and starts with type
            // "I". Existing records use their stored StatusName and TransferType.
            StatusText = _isAdd ? AppResource.AssetTransferN : _transfer?.StatusName;
            TransferType = _isAdd ? "I" : _transfer?.TransferType;
            // Built as "abbreviation - name", with each missing part replaced by an empty string.
            // Example: abbreviation "X" and no name give "X - ".
            SourceOrganizationText = $"{_transfer?.SourceOrganizationAbb ?? string.Empty} - {_transfer?.SourceOrganizationName ?? string.Empty}";
            SourceDivisionText = $"{_transfer?.SourceDivisionAbb ?? string.Empty} - {_transfer?.SourceDivisionName ?? string.Empty}";
            // In view mode the division row is shown only when the stored abbreviation equals this
            // literal. The edit-mode setters decide by HasDivision instead.
            SourceDivisionDisplay = !string.IsNullOrEmpty(_transfer?.SourceOrganizationAbb) &&
                _transfer?.SourceOrganizationAbb == "สก.";
            PhoneText = _transfer?.Phone;
            PositionText = _transfer?.PositionName;
            TargetOrganizationText = $"{_transfer?.TargetOrganizationAbb ?? string.Empty} - {_transfer?.TargetOrganizationName ?? string.Empty}";
            TargetDivisionText = $"{_transfer?.TargetDivisionAbb ?? string.Empty} - {_transfer?.TargetDivisionName ?? string.Empty}";
            TargetDivisionDisplay = !string.IsNullOrEmpty(_transfer?.TargetOrganizationAbb) &&
                _transfer?.TargetOrganizationAbb == "สก.";
            Reason = _transfer?.Reason;
            SourceOfficerText = _transfer?.SourceOfficerFullName;
            SourceDirectorText = _transfer?.DirectorName;
            TargetOfficerText = _transfer?.OfficerName;
            TargetDirectorText = _transfer?.HeadOfficerName;
            OfficerText = _transfer?.ApproverName;
        }

        /// <summary>
        /// Applies the edit or view look to every field. In edit mode text is black on a
        /// default-constructed Color; otherwise it is grey on WhiteSmoke. It then recomputes each
        /// picker icon and the fields that depend on organizations.
        /// </summary>
        private void UpdateEnabledStyle()
        {
            var isEnable = _isEdit;
            CodeTextColor = isEnable ? Color.Black : Color.Gray;
            CodeBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            TransferDateTextColor = isEnable ? Color.Black : Color.Gray;
            TransferDateBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            TransferTypeColor = isEnable ? Color.Black : Color.Gray;
            SourceOrganizationTextColor = isEnable ? Color.Black : Color.Gray;
            SourceOrganizationBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            UpdateSourceOrganizationIcon();
            SourceDivisionTextColor = isEnable ? Color.Black : Color.Gray;
            SourceDivisionBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            UpdateSourceDivisionIcon();
            PhoneTextColor = isEnable ? Color.Black : Color.Gray;
            PhoneBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            // The target organization field looks editable only for admins, matching the admin
            // checks in its commands and icon.
            var isEnable1 = _isEdit && App.IsERPAdmin;
            TargetOrganizationTextColor = isEnable1 ? Color.Black : Color.Gray;
            TargetOrganizationBackColor = !isEnable1 ? Color.WhiteSmoke : new Color();
            UpdateTargetOrganizationIcon();
            TargetDivisionTextColor = isEnable ? Color.Black : Color.Gray;
            TargetDivisionBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            UpdateTargetDivisionIcon();
            ReasonTextColor = isEnable ? Color.Black : Color.Gray;
            ReasonBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            OfficerTextColor = isEnable ? Color.Black : Color.Gray;
            OfficerBackColor = !isEnable ? Color.WhiteSmoke : new Color();
            UpdateOfficerIcon();
            // The dependent officer and director fields need both edit mode and their
            // organization, so they are styled by these helpers rather than by isEnable alone.
            UpdateEnabledStyleForSourceOrgChanged();
            UpdateEnabledStyleForTargetOrgChanged();
        }

        /// <summary>
        /// Colours the source director field by edit mode plus a selected source organization, then
        /// refreshes its icon. It is called from UpdateEnabledStyle and from the
        /// SelectedSourceOrganization setter.
        /// </summary>
        private void UpdateEnabledStyleForSourceOrgChanged()
        {
            var isEnable = _isEdit;
            SourceDirectorTextColor = isEnable && _selectedSourceOrganization != null ? Color.Black : Color.Gray;
            SourceDirectorBackColor = !isEnable || _selectedSourceOrganization == null ? Color.WhiteSmoke : new Color();
            UpdateSourceDirectorIcon();
        }

        /// <summary>
        /// Colours the three fields whose lists depend on the target organization: source officer,
        /// target officer and target director. They are enabled only while editing with a target
        /// organization set.
        /// </summary>
        private void UpdateEnabledStyleForTargetOrgChanged()
        {
            var isEnable = _isEdit;
            SourceOfficerTextColor = isEnable && _selectedTargetOrganization != null ? Color.Black : Color.Gray;
            SourceOfficerBackColor = !isEnable || _selectedTargetOrganization == null ? Color.WhiteSmoke : new Color();
            UpdateSourceOfficerIcon();
            TargetOfficerTextColor = isEnable && _selectedTargetOrganization != null ? Color.Black : Color.Gray;
            TargetOfficerBackColor = !isEnable || _selectedTargetOrganization == null ? Color.WhiteSmoke : new Color();
            UpdateTargetOfficerIcon();
            TargetDirectorTextColor = isEnable && _selectedTargetOrganization != null ? Color.Black : Color.Gray;
            TargetDirectorBackColor = !isEnable || _selectedTargetOrganization == null ? Color.WhiteSmoke : new Color();
            UpdateTargetDirectorIcon();
        }
    }
}
