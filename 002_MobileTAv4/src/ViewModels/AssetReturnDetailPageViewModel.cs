/*
 * A view model for a page that shows, edits or creates one asset return record, reading it from
 * and saving it through ErpApiServices. The constructors either load a record by id or start in
 * add mode, and SetDataFromModel copies the record into bindable text properties. Entering edit
 * mode runs CheckLoadSelectorDataAndSetIsEdit, which fetches and caches the organization,
 * division, officer and director lists, maps the record's ids onto selected items, and only then
 * sets IsEdit, whose setter restyles every field. Each picker field pairs a Selected… property
 * with select and toggle commands that hand a list page to the view through OnPushPage and take
 * the choice back through that page's event. Save and add check the required fields, call the
 * service, show an alert, and raise OnReturnUpdated or OnReturnAdded on success.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The record is kept in _return. Each field is exposed as a bindable value plus a
    /// TextColor/BackColor pair, and UpdateEnabledStyle switches every pair between the edit look
    /// and the view look whenever IsEdit changes.
    /// </summary>
    public class AssetReturnDetailPageViewModel : BaseViewModel
    {
        #region Events

        /// <summary>
        /// Carries a page the view should navigate to. This class never navigates by itself, so
        /// without a subscriber the picker, asset and attachment commands have no visible effect.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        /// <summary>
        /// Raised after a successful update. The follow-up LoadDetailAsync is started without being
        /// awaited, so handlers run while that reload may still be in flight.
        /// </summary>
        public event EventHandler OnReturnUpdated;
        /// <summary>
        /// Raised only when the add call returns Result 0. Nothing here leaves add mode afterwards,
        /// so IsAdd stays true and _return stays null.
        /// </summary>
        public event EventHandler OnReturnAdded;

        #endregion

        #region Properties

        #region - Common

        /// <summary>
        /// The record being shown. It is null throughout add mode and, in the id constructor, until
        /// LoadDetailAsync receives data. Each successful load replaces it whole.
        /// </summary>
        private ERPAssetReturn _return;
        /// <summary>
        /// The caller's read-only request. UpdateReadOnly ORs it with the record status, so passing
        /// false cannot make a record whose status is not "N" read-only-free.
        /// </summary>
        private bool _clientReadonly;

        private bool _isLoading;
        /// <summary>
        /// Set around every service call. The edit, add, save, cancel, asset and attachment
        /// commands ignore taps while it is true. The picker loaders also set it, but the picker
        /// commands themselves do not check it.
        /// </summary>
        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                _isLoading = value;
                this.OnPropertyChanged("IsLoading");
            }
        }
        private bool _isEdit = false;
        /// <summary>
        /// Every set calls UpdateEnabledStyle, which recolours all fields and refreshes all picker
        /// icons. CheckLoadSelectorDataAndSetIsEdit therefore sets this last, so the icons are
        /// drawn against the final selections.
        /// </summary>
        public bool IsEdit
        {
            get { return _isEdit; }
            set
            {
                _isEdit = value;
                this.OnPropertyChanged("IsEdit");

                this.UpdateEnabledStyle();
            }
        }
        private bool _isAdd;
        /// <summary>
        /// Marks creation mode. AddCommand acts only while it is true. SetDataFromModel and
        /// CheckLoadSelectorDataAndSetIsEdit read it to choose fixed defaults and the signed-in
        /// user's organization and officer instead of values from _return.
        /// </summary>
        public bool IsAdd
        {
            get { return _isAdd; }
            set
            {
                _isAdd = value;
                this.OnPropertyChanged("IsAdd");
            }
        }
        private bool _readOnly = false;
        /// <summary>
        /// Exposed for binding and passed to the item and attachment list pages. The edit and save
        /// commands in this class do not read it.
        /// </summary>
        public bool ReadOnly
        {
	        get { return _readOnly; }
	        set
	        {
                _readOnly = value;
                this.OnPropertyChanged("ReadOnly");
            }
        }


        #endregion

        #region - Field 

        private string _documentCode;
        /// <summary>
        /// Free text that add and update validation both require. A null or empty value adds the
        /// DocumentCode line to the "please input" alert.
        /// </summary>
        public string DocumentCode
        {
            get { return this._documentCode; }
            set
            {
                this._documentCode = value;
                OnPropertyChanged("DocumentCode");
            }
        }
        /// <summary>
        /// Every field starts with gray text on WhiteSmoke, the view look. UpdateEnabledStyle turns
        /// these into black text on the default colour while IsEdit is true.
        /// </summary>
        private Color _documentCodeTextColor = Color.Gray;
        public Color DocumentCodeTextColor
        {
            get { return _documentCodeTextColor; }
            set { _documentCodeTextColor = value; OnPropertyChanged("DocumentCodeTextColor"); }
        }
        private Color _documentCodeBackColor = Color.WhiteSmoke;
        public Color DocumentCodeBackColor
        {
            get { return _documentCodeBackColor; }
            set { _documentCodeBackColor = value; OnPropertyChanged("DocumentCodeBackColor"); }
        }

        private DateTime? _documentDate;
        /// <summary>
        /// Required by validation. The add and update calls read its Value only after the HasValue
        /// check has passed.
        /// </summary>
        public DateTime? DocumentDate
        {
            get { return this._documentDate; }
            set
            {
                this._documentDate = value;
                OnPropertyChanged("DocumentDate");
            }
        }
        private Color _documentDateTextColor = Color.Gray;
        public Color DocumentDateTextColor
        {
            get { return _documentDateTextColor; }
            set { _documentDateTextColor = value; OnPropertyChanged("DocumentDateTextColor"); }
        }
        private Color _documentDateBackColor = Color.WhiteSmoke;
        public Color DocumentDateBackColor
        {
            get { return _documentDateBackColor; }
            set { _documentDateBackColor = value; OnPropertyChanged("DocumentDateBackColor"); }
        }

        private string _code;
        /// <summary>
        /// Only ever filled from the loaded record and shown. Neither the add nor the update call
        /// sends it.
        /// </summary>
        public string Code
        {
            get { return this._code; }
            set
            {
                this._code = value;
                OnPropertyChanged("Code");
            }
        }
        private Color _codeTextColor = Color.Gray;
        public Color CodeTextColor
        {
            get { return _codeTextColor; }
            set { _codeTextColor = value; OnPropertyChanged("CodeTextColor"); }
        }
        private Color _codeBackColor = Color.WhiteSmoke;
        public Color CodeBackColor
        {
            get { return _codeBackColor; }
            set { _codeBackColor = value; OnPropertyChanged("CodeBackColor"); }
        }

        private string _statusText;
        /// <summary>
        /// In add mode this is the AppResource.AssetReturnStatusN text. Otherwise it is the
        /// record's DisplayStatus, or null when no record is loaded.
        /// </summary>
        public string StatusText
        {
            get { return this._statusText; }
            set
            {
                this._statusText = value;
                this.OnPropertyChanged("StatusText");
            }
        }

        private string _organizationText;
        /// <summary>
        /// Written by SetDataFromModel as the record's abbreviation and name, and by the
        /// SelectedOrganization setter as OrganizationNameWithAbbv. Whichever runs last wins, so
        /// entering edit mode replaces the record's text with the selected item's text.
        /// </summary>
        public string OrganizationText
        {
            get { return _organizationText; }
            set
            {
                _organizationText = value;
                this.OnPropertyChanged("OrganizationText");
            }
        }
        private Color _organizationTextColor = Color.Gray;
        public Color OrganizationTextColor
        {
            get { return _organizationTextColor; }
            set { _organizationTextColor = value; OnPropertyChanged("OrganizationTextColor"); }
        }

        private Color _organizationBackColor = Color.WhiteSmoke;
        public Color OrganizationBackColor
        {
            get { return _organizationBackColor; }
            set { _organizationBackColor = value; OnPropertyChanged("OrganizationBackColor"); }
        }

        /// <summary>
        /// An icon name string, or null to hide the icon. It is set only by UpdateOrganizationIcon.
        /// </summary>
        private string _organizationIcon;

        /// <summary>
        /// Gets or sets the organization icon.
        /// </summary>
        /// <value>
        /// The organization icon.
        /// </value>
        public string OrganizationIcon
        {
            get { return _organizationIcon; }
            set
            {
                _organizationIcon = value;
                OnPropertyChanged("OrganizationIcon");
            }
        }

        private Color _organizationIconColor;

        /// <summary>
        /// Gets or sets the color of the organization icon.
        /// </summary>
        /// <value>
        /// The color of the organization icon.
        /// </value>
        public Color OrganizationIconColor
        {
            get { return _organizationIconColor; }
            set
            {
                _organizationIconColor = value;
                OnPropertyChanged("OrganizationIconColor");
            }
        }

        /// <summary>
        /// Set through the property setter, by the organization list page's event, by the toggle
        /// command, or from the loaded lists when edit mode starts.
        /// </summary>
        private ERPOrganization _selectedOrganization;

        /// <summary>
        /// Gets or sets the selected organization.
        /// </summary>
        /// <value>
        /// The selected organization.
        /// </value>
        public ERPOrganization SelectedOrganization
        {
            get { return _selectedOrganization; }
            set
            {
                // Checked before the new value is stored. The send officer and send director lists
                // are fetched per organization id, so both are cleared only when the organization
                // actually changes. Assigning the same instance again keeps them.
                var changeOrg = _selectedOrganization != value;
                _selectedOrganization = value;
                OnPropertyChanged("SelectedOrganization");
                // A null organization blanks the text instead of falling back to the record's
                // organization name.
                OrganizationText = value?.OrganizationNameWithAbbv;
                // Needs _selectedOrganization already assigned, because the icon choice depends on
                // whether it is null.
                UpdateOrganizationIcon();

                // The division row shows only when the organization reports HasDivision. Hiding it
                // clears SelectedDivision, which also blanks the division text.
                DivisionDisplay = value?.HasDivision == true;
                if (_divisionDisplay == false)
                {
                    SelectedDivision = null;
                }
                // Example: moving from organization 5 to 7 clears both send people. The next send
                // officer pick then sees a cached id of 5, which is not 7, and fetches
                // organization 7's list.
                if (changeOrg)
                {
                    SelectedSendOfficer = null;
                    SelectedSendDirector = null;
                }
            }
        }

        /// <summary>
        /// The icon shows only in edit mode for an ERP admin. It is a red "fas-times" when an
        /// organization is set, which the toggle command clears, and a gray "fas-chevron-down" when
        /// none is set, which the toggle command opens as a list. Otherwise a null icon and the
        /// default colour hide it.
        /// </summary>
        private void UpdateOrganizationIcon()
        {
            var visible = _isEdit && App.IsERPAdmin;
            OrganizationIcon = visible ? (_selectedOrganization != null ? "fas-times" : "fas-chevron-down") : null;
            OrganizationIconColor = visible ? (_selectedOrganization != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Gets the organization select command.
        /// </summary>
        /// <value>
        /// The organization select command.
        /// </value>
        public ICommand OrganizationSelectCommand
        {
            // A new Command is built on every read of the property. The mode and admin check runs
            // at tap time, so in view mode or for non-admins a tap does nothing; the control is
            // not disabled.
            get { return new Command(() => { if (IsEdit && App.IsERPAdmin) { CheckLoadOrganizationAndPushPage(); } }); }
        }

        /// <summary>
        /// Gets the organization toggle command.
        /// </summary>
        /// <value>
        /// The organization toggle command.
        /// </value>
        public ICommand OrganizationToggleCommand
        {
            get { return new Command(() =>
            {
                // Matches what the icon shows: with no organization the list opens, with one set
                // the tap clears it, and the setter's clearing of dependent fields runs.
                if (IsEdit && App.IsERPAdmin)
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
            });}
        }

        /// <summary>
        /// Checks the load organization and push page.
        /// </summary>
        private async void CheckLoadOrganizationAndPushPage()
        {
            // The list is fetched at most once per view model. A null or non-zero Result leaves
            // the flag false so the next tap retries. The page is still pushed with the current
            // list, which is empty on the first try.
            if (!_organizationLoaded)
            {
                IsLoading = true;
                var neworglistResult = await ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;
                if (neworglistResult != null && neworglistResult.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = neworglistResult.Data;
                }
            }
            // A new page and a new subscription are created on every tap. The handler only assigns
            // SelectedOrganization, so all of that setter's side effects run for the chosen item.
            var orgSelectPage = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            orgSelectPage.OrganizationSelected += OrgSelectPage_OrganizationSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        private void OrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedOrganization = e;
        }

        /// <summary>
        /// Shared with CheckLoadSelectorDataAndSetIsEdit, which fills the same cache. Whichever
        /// path loads the list first spares the other a request.
        /// </summary>
        private bool _organizationLoaded;
        private List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();

        private bool _divisionDisplay;
        /// <summary>
        /// Set from HasDivision in the organization setter, and from the record's organization
        /// abbreviation in SetDataFromModel.
        /// </summary>
        public bool DivisionDisplay
        {
            get { return _divisionDisplay; }
            set
            {
                _divisionDisplay = value;
                this.OnPropertyChanged("DivisionDisplay");
            }
        }

        private string _DivisionText;
        /// <summary>
        /// Filled as abbreviation and name from the record by SetDataFromModel, and with the
        /// actor's Name by the SelectedDivision setter.
        /// </summary>
        public string DivisionText
        {
            get { return _DivisionText; }
            set
            {
                _DivisionText = value;
                this.OnPropertyChanged("DivisionText");
            }
        }
        private Color _DivisionTextColor = Color.Gray;
        public Color DivisionTextColor
        {
            get { return _DivisionTextColor; }
            set { _DivisionTextColor = value; OnPropertyChanged("DivisionTextColor"); }
        }
        private Color _DivisionBackColor = Color.WhiteSmoke;
        public Color DivisionBackColor
        {
            get { return _DivisionBackColor; }
            set { _DivisionBackColor = value; OnPropertyChanged("DivisionBackColor"); }
        }

        private string _divisionIcon;

        /// <summary>
        /// Gets or sets the divsion icon.
        /// </summary>
        /// <value>
        /// The divsion icon.
        /// </value>
        public string DivisionIcon
        {
	        get { return _divisionIcon; }
	        set { _divisionIcon = value;
                OnPropertyChanged("DivisionIcon");
            }
        }

        private Color _divisionIconColor;

        /// <summary>
        /// Gets or sets the color of the divsion icon.
        /// </summary>
        /// <value>
        /// The color of the divsion icon.
        /// </value>
        public Color DivisionIconColor
        {
	        get { return _divisionIconColor; }
	        set { _divisionIconColor = value;
                OnPropertyChanged("DivisionIconColor");
            }
        }

        /// <summary>
        /// Its Id is sent as the division in add and update. Validation requires it only when the
        /// selected organization reports HasDivision.
        /// </summary>
        private ERPActor _selectedDivision;

        /// <summary>
        /// Gets or sets the selected divsion.
        /// </summary>
        /// <value>
        /// The selected divsion.
        /// </value>
        public ERPActor SelectedDivision
        {
	        get { return _selectedDivision; }
	        set
            {
                // Unlike the organization setter, this one has no dependent selections to clear.
                // It only updates the text and the icon.
                _selectedDivision = value;
                OnPropertyChanged("SelectedDivision");
                DivisionText = value?.Name;
                UpdateDivisionIcon();
            }
        }

        /// <summary>
        /// Same icon rule as the organization picker, but shown to any editor, not only ERP admins.
        /// </summary>
        private void UpdateDivisionIcon()
        {
            DivisionIcon = _isEdit ? (_selectedDivision != null ? "fas-times" : "fas-chevron-down") : null;
            DivisionIconColor = _isEdit ? (_selectedDivision != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Gets the divsion select command.
        /// </summary>
        /// <value>
        /// The divsion select command.
        /// </value>
        public ICommand DivisionSelectCommand
        {
            // Checks only IsEdit, so the list opens even while the division row is hidden. The
            // visibility of the row in the view decides whether the command can be reached.
            get { return new Command(() => { if (IsEdit) { CheckLoadDivisionAndPushPage(); } }); }
        }

        /// <summary>
        /// Gets the divsion toggle command.
        /// </summary>
        /// <value>
        /// The divsion toggle command.
        /// </value>
        public ICommand DivisionToggleCommand
        {
            get
            {
                // Opens the list when no division is set and clears the division when one is set,
                // matching the chevron and cross icons.
                return new Command(() =>
                {
                    if (IsEdit)
                    {
                        if (_selectedDivision == null)
                        {
                            CheckLoadDivisionAndPushPage();
                        }
                        else
                        {
                            SelectedDivision = null;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks the load division and push page.
        /// </summary>
        private async void CheckLoadDivisionAndPushPage()
        {
            // The division list does not depend on the organization, so one successful fetch
            // serves every later pick. A failure leaves the flag false, and the page opens with
            // whatever list is held.
            if (!_organizationDivsionLoaded)
            {
                IsLoading = true;
                var divisionResult = await ErpApiServices.GetAssetReturnDivisionList();
                IsLoading = false;
                if (divisionResult != null && divisionResult.Result == 0)
                {
                    _organizationDivsionLoaded = true;
                    _eRPOrganizationDivisions = divisionResult.Data;
                }
            }
            // The page title uses AppResource.MinozoDivision, the same resource that names the
            // field in the validation alert.
            var divisionSelectPage = new ActorListPage(AppResource.MinozoDivision, _eRPOrganizationDivisions);
            divisionSelectPage.ActorSelected += ActorSelectPage_OrganizationDivisionSelected;
            OnPushPage?.Invoke(this, divisionSelectPage);
        }

        private void ActorSelectPage_OrganizationDivisionSelected(object sender, ERPActor e)
        {
            SelectedDivision = e;
        }
        /// <summary>
        /// Also filled by CheckLoadSelectorDataAndSetIsEdit, but only for the organization whose
        /// abbreviation matches there.
        /// </summary>
        private bool _organizationDivsionLoaded;
        private List<ERPActor> _eRPOrganizationDivisions = new List<ERPActor>();

        /// <summary>
        /// The initial receiver text. SetDataFromModel writes the same fixed string again in add
        /// mode and the record's Receiver otherwise. The add and update calls send it exactly as
        /// typed.
        /// </summary>
        private string _receiver = "ผอ.สก.";
        public string Receiver
        {
            get { return this._receiver; }
            set
            {
                this._receiver = value;
                OnPropertyChanged("Receiver");
            }
        }
        private Color _receiverTextColor = Color.Gray;
        public Color ReceiverTextColor
        {
            get { return _receiverTextColor; }
            set { _receiverTextColor = value; OnPropertyChanged("ReceiverTextColor"); }
        }
        private Color _receiverBackColor = Color.WhiteSmoke;
        public Color ReceiverBackColor
        {
            get { return _receiverBackColor; }
            set { _receiverBackColor = value; OnPropertyChanged("ReceiverBackColor"); }
        }

        private string _subject;
        /// <summary>
        /// Required by add and update validation. In add mode SetDataFromModel starts it with a
        /// fixed default text.
        /// </summary>
        public string Subject
        {
            get { return this._subject; }
            set
            {
                this._subject = value;
                OnPropertyChanged("Subject");
            }
        }
        private Color _subjectTextColor = Color.Gray;
        public Color SubjectTextColor
        {
            get { return _subjectTextColor; }
            set { _subjectTextColor = value; OnPropertyChanged("SubjectTextColor"); }
        }
        private Color _subjectBackColor = Color.WhiteSmoke;
        public Color SubjectBackColor
        {
            get { return _subjectBackColor; }
            set { _subjectBackColor = value; OnPropertyChanged("SubjectBackColor"); }
        }

        private string _detail;
        /// <summary>
        /// Required by add and update validation. In add mode SetDataFromModel fills it with a
        /// fixed default sentence that the user can edit.
        /// </summary>
        public string Detail
        {
            get { return this._detail; }
            set
            {
                this._detail = value;
                OnPropertyChanged("Detail");
            }
        }
        private Color _detailTextColor = Color.Gray;
        public Color DetailTextColor
        {
            get { return _detailTextColor; }
            set { _detailTextColor = value; OnPropertyChanged("DetailTextColor"); }
        }
        private Color _detailBackColor = Color.WhiteSmoke;
        public Color DetailBackColor
        {
            get { return _detailBackColor; }
            set { _detailBackColor = value; OnPropertyChanged("DetailBackColor"); }
        }

        #endregion

        #region - ReceiveOfficer

        /// <summary>
        /// The display name. It comes from ReceiveOfficerName on load and from the picked actor's
        /// Name afterwards. The add and update calls send the actor's Name, not this text.
        /// </summary>
        private string _receiveOfficer;

        /// <summary>
        /// Gets or sets the receive officer.
        /// </summary>
        /// <value>
        /// The receive officer.
        /// </value>
        public string ReceiveOfficer
        {
            get { return _receiveOfficer; }
            set
            {
                _receiveOfficer = value;
                OnPropertyChanged("ReceiveOfficer");
            }
        }

        /// <summary>
        /// Text colour of the receive officer field, switched by UpdateEnabledStyle like the other
        /// field colours.
        /// </summary>
        private Color _receiveOfficerColor = Color.Gray;

        /// <summary>
        /// Gets or sets the color of the receive officer.
        /// </summary>
        /// <value>
        /// The color of the receive officer.
        /// </value>
        public Color ReceiveOfficerColor
        {
            get { return _receiveOfficerColor; }
            set { _receiveOfficerColor = value; OnPropertyChanged("ReceiveOfficerColor"); }
        }
        private Color _receiveOfficerBackColor = Color.WhiteSmoke;
        public Color ReceiveOfficerBackColor
        {
            get { return _receiveOfficerBackColor; }
            set { _receiveOfficerBackColor = value; OnPropertyChanged("ReceiveOfficerBackColor"); }
        }

        private string _receiveOfficerIcon;

        /// <summary>
        /// Gets or sets the receive officer icon.
        /// </summary>
        /// <value>
        /// The receive officer icon.
        /// </value>
        public string ReceiveOfficerIcon
        {
            get { return _receiveOfficerIcon; }
            set
            {
                _receiveOfficerIcon = value;
                OnPropertyChanged("ReceiveOfficerIcon");
            }
        }

        private Color _receiveOfficerIconColor;

        /// <summary>
        /// Gets or sets the color of the receive officer icon.
        /// </summary>
        /// <value>
        /// The color of the receive officer icon.
        /// </value>
        public Color ReceiveOfficerIconColor
        {
            get { return _receiveOfficerIconColor; }
            set
            {
                _receiveOfficerIconColor = value;
                OnPropertyChanged("ReceiveOfficerIconColor");
            }
        }

        private ERPActor _selectedReceiveOfficer;

        /// <summary>
        /// Gets or sets the selected receive officer.
        /// </summary>
        /// <value>
        /// The selected receive officer.
        /// </value>
        public ERPActor SelectedReceiveOfficer
        {
            get { return _selectedReceiveOfficer; }
            set
            {
                // Cleared with null by the toggle command. The name text and the icon follow, so
                // the cross becomes a chevron again.
                _selectedReceiveOfficer = value;
                OnPropertyChanged("SelectedReceiveOfficer");
                ReceiveOfficer = value?.Name;
                UpdateReceiveOfficerIcon();
            }
        }

        /// <summary>
        /// Same cross/chevron rule as the division picker, based on _isEdit and whether an officer
        /// is set.
        /// </summary>
        private void UpdateReceiveOfficerIcon()
        {
            ReceiveOfficerIcon = _isEdit ? (_selectedReceiveOfficer != null ? "fas-times" : "fas-chevron-down") : null;
            ReceiveOfficerIconColor = _isEdit ? (_selectedReceiveOfficer != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Gets the select receive officer command.
        /// </summary>
        /// <value>
        /// The select receive officer command.
        /// </value>
        public ICommand SelectReceiveOfficerCommand
        {
            // Tapping the field opens the list only in edit mode. Tapping it in view mode does
            // nothing.
            get { return new Command(() => { if (IsEdit) { CheckLoadReceiveOfficerAndPushPage(); } }); }
        }

        /// <summary>
        /// Gets the receive officer toggle command.
        /// </summary>
        /// <value>
        /// The receive officer toggle command.
        /// </value>
        public ICommand ReceiveOfficerToggleCommand
        {
            get
            {
                // With an officer set, the tap clears the officer instead of opening the list.
                return new Command(() =>
                {
                    if (IsEdit)
                    {
                        if (_selectedReceiveOfficer == null)
                        {
                            CheckLoadReceiveOfficerAndPushPage();
                        }
                        else
                        {
                            SelectedReceiveOfficer = null;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks the load receive officer and push page.
        /// </summary>
        private async void CheckLoadReceiveOfficerAndPushPage()
        {
            // The receive officer list does not depend on the organization, so one successful
            // fetch serves every later pick. A failed fetch is retried on the next tap.
            if (!_receiveOfficerLoaded)
            {
                IsLoading = true;
                var listResult = await ErpApiServices.GetAssetReturnReceiveOfficerList();
                IsLoading = false;
                if (listResult != null && listResult.Result == 0)
                {
                    _receiveOfficerLoaded = true;
                    _receiveOfficerList = listResult.Data;
                }
            }
            // The page title comes from AppResource.AssetReturnReceiveOfficer. The chosen actor
            // comes back through ActorSelected.
            var orgSelectPage = new ActorListPage(AppResource.AssetReturnReceiveOfficer, _receiveOfficerList);
            orgSelectPage.ActorSelected += ActorSelectPage_ReceiveOfficerSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        private void ActorSelectPage_ReceiveOfficerSelected(object sender, ERPActor e)
        {
            SelectedReceiveOfficer = e;
        }

        /// <summary>
        /// Shared with CheckLoadSelectorDataAndSetIsEdit, which fills it on the same terms.
        /// </summary>
        private bool _receiveOfficerLoaded;
        private List<ERPActor> _receiveOfficerList = new List<ERPActor>();

        private DateTime? _receiveDate;
        /// <summary>
        /// Optional. Validation does not check it, and it is sent as null when empty.
        /// </summary>
        public DateTime? ReceiveDate
        {
            get { return this._receiveDate; }
            set
            {
                this._receiveDate = value;
                OnPropertyChanged("ReceiveDate");
            }
        }
        private Color _receiveDateTextColor = Color.Gray;
        public Color ReceiveDateTextColor
        {
            get { return _receiveDateTextColor; }
            set { _receiveDateTextColor = value; OnPropertyChanged("ReceiveDateTextColor"); }
        }
        private Color _receiveDateBackColor = Color.WhiteSmoke;
        public Color ReceiveDateBackColor
        {
            get { return _receiveDateBackColor; }
            set { _receiveDateBackColor = value; OnPropertyChanged("ReceiveDateBackColor"); }
        }


        #endregion

        #region - Send Officer

        /// <summary>
        /// The display name. It comes from SendOfficerName on load and from the picked actor's Name
        /// afterwards. The add and update calls send the actor's Name alongside its Id.
        /// </summary>
        private string _sendOfficer;

        /// <summary>
        /// Gets or sets the send officer.
        /// </summary>
        /// <value>
        /// The send officer.
        /// </value>
        public string SendOfficer
        {
            get { return _sendOfficer; }
            set
            {
                _sendOfficer = value;
                OnPropertyChanged("SendOfficer");
            }
        }

        private Color _sendOfficerColor = Color.Gray;

        /// <summary>
        /// Gets or sets the color of the send officer.
        /// </summary>
        /// <value>
        /// The color of the send officer.
        /// </value>
        public Color SendOfficerColor
        {
            get { return _sendOfficerColor; }
            set { _sendOfficerColor = value; OnPropertyChanged("SendOfficerColor"); }
        }
        private Color _sendOfficerBackColor = Color.WhiteSmoke;
        public Color SendOfficerBackColor
        {
            get { return _sendOfficerBackColor; }
            set { _sendOfficerBackColor = value; OnPropertyChanged("SendOfficerBackColor"); }
        }

        private string _sendOfficerIcon;

        /// <summary>
        /// Gets or sets the send officer icon.
        /// </summary>
        /// <value>
        /// The send officer icon.
        /// </value>
        public string SendOfficerIcon
        {
            get { return _sendOfficerIcon; }
            set
            {
                _sendOfficerIcon = value;
                OnPropertyChanged("SendOfficerIcon");
            }
        }

        private Color _sendOfficerIconColor;

        /// <summary>
        /// Gets or sets the color of the send officer icon.
        /// </summary>
        /// <value>
        /// The color of the send officer icon.
        /// </value>
        public Color SendOfficerIconColor
        {
            get { return _sendOfficerIconColor; }
            set
            {
                _sendOfficerIconColor = value;
                OnPropertyChanged("SendOfficerIconColor");
            }
        }

        private ERPActor _selectedSendOfficer;

        /// <summary>
        /// Gets or sets the selected send officer.
        /// </summary>
        /// <value>
        /// The selected send officer.
        /// </value>
        public ERPActor SelectedSendOfficer
        {
            get { return _selectedSendOfficer; }
            set
            {
                // Also set to null by the organization setter whenever the organization changes,
                // because the list of candidates belongs to one organization.
                _selectedSendOfficer = value;
                OnPropertyChanged("SelectedSendOfficer");
                SendOfficer = value?.Name;
                UpdateSendOfficerIcon();
            }
        }

        /// <summary>
        /// Cross when a send officer is set and chevron when none is set, shown only in edit mode.
        /// </summary>
        private void UpdateSendOfficerIcon()
        {
            SendOfficerIcon = _isEdit ? (_selectedSendOfficer != null ? "fas-times" : "fas-chevron-down") : null;
            SendOfficerIconColor = _isEdit ? (_selectedSendOfficer != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Gets the select send officer command.
        /// </summary>
        /// <value>
        /// The select send officer command.
        /// </value>
        public ICommand SelectSendOfficerCommand
        {
            // Opens the picker only in edit mode. The loader below also needs an organization to
            // be selected.
            get { return new Command(() => { if (IsEdit) { CheckLoadSendOfficerAndPushPage(); } }); }
        }

        /// <summary>
        /// Gets the send officer toggle command.
        /// </summary>
        /// <value>
        /// The send officer toggle command.
        /// </value>
        public ICommand SendOfficerToggleCommand
        {
            get
            {
                // Toggle follows the icon: open the list when empty, clear the officer when set.
                return new Command(() =>
                {
                    if (IsEdit)
                    {
                        if (_selectedSendOfficer == null)
                        {
                            CheckLoadSendOfficerAndPushPage();
                        }
                        else
                        {
                            SelectedSendOfficer = null;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks the load send officer and push page.
        /// </summary>
        private async void CheckLoadSendOfficerAndPushPage()
        {
            // Without an organization there is no id to fetch by, so the tap does nothing at all.
            // The organization has to be picked first.
            if (_selectedOrganization == null)
            {
                return;
            }
            // The cache is keyed by organization id. Example: a list held for id 5 and a current
            // organization 7 give 5 != 7, so the list is fetched again; a second pick under 7
            // reuses it. On failure the id stays unchanged, so the next tap retries.
            if (!_sendOfficerLoadedId.HasValue || _sendOfficerLoadedId.Value != _selectedOrganization.Id)
            {
                IsLoading = true;
                var listResult = await ErpApiServices.GetAssetReturnSendOfficerList(_selectedOrganization.Id);
                IsLoading = false;
                if (listResult != null && listResult.Result == 0)
                {
                    _sendOfficerLoadedId = _selectedOrganization.Id;
                    _sendOfficerList = listResult.Data;
                }
            }
            // The page gets whichever list is held after the check, and its ActorSelected event
            // feeds SelectedSendOfficer.
            var orgSelectPage = new ActorListPage(AppResource.AssetReturnSendOfficer, _sendOfficerList);
            orgSelectPage.ActorSelected += ActorSelectPage_SendOfficerSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        private void ActorSelectPage_SendOfficerSelected(object sender, ERPActor e)
        {
            SelectedSendOfficer = e;
        }

        /// <summary>
        /// The organization id whose send officer list is held. It is null until the first
        /// successful fetch, here or in CheckLoadSelectorDataAndSetIsEdit.
        /// </summary>
        private int? _sendOfficerLoadedId;
        private List<ERPActor> _sendOfficerList = new List<ERPActor>();

        #endregion

        #region - Receive Director

        /// <summary>
        /// The display name. It comes from ReceiveDirectorName on load and from the picked actor's
        /// Name afterwards. Only the actor's Id is sent on save.
        /// </summary>
        private string _receiveDirector;

        /// <summary>
        /// Gets or sets the receive director.
        /// </summary>
        /// <value>
        /// The receive director.
        /// </value>
        public string ReceiveDirector
        {
            get { return _receiveDirector; }
            set
            {
                _receiveDirector = value;
                OnPropertyChanged("ReceiveDirector");
            }
        }

        private Color _receiveDirectorColor = Color.Gray;

        /// <summary>
        /// Gets or sets the color of the receive director.
        /// </summary>
        /// <value>
        /// The color of the receive director.
        /// </value>
        public Color ReceiveDirectorColor
        {
            get { return _receiveDirectorColor; }
            set { _receiveDirectorColor = value; OnPropertyChanged("ReceiveDirectorColor"); }
        }
        private Color _receiveDirectorBackColor = Color.WhiteSmoke;
        public Color ReceiveDirectorBackColor
        {
            get { return _receiveDirectorBackColor; }
            set { _receiveDirectorBackColor = value; OnPropertyChanged("ReceiveDirectorBackColor"); }
        }

        private string _receiveDirectorIcon;

        /// <summary>
        /// Gets or sets the receive director icon.
        /// </summary>
        /// <value>
        /// The receive director icon.
        /// </value>
        public string ReceiveDirectorIcon
        {
            get { return _receiveDirectorIcon; }
            set
            {
                _receiveDirectorIcon = value;
                OnPropertyChanged("ReceiveDirectorIcon");
            }
        }

        private Color _receiveDirectorIconColor;

        /// <summary>
        /// Gets or sets the color of the receive director icon.
        /// </summary>
        /// <value>
        /// The color of the receive director icon.
        /// </value>
        public Color ReceiveDirectorIconColor
        {
            get { return _receiveDirectorIconColor; }
            set
            {
                _receiveDirectorIconColor = value;
                OnPropertyChanged("ReceiveDirectorIconColor");
            }
        }

        private ERPActor _selectedReceiveDirector;

        /// <summary>
        /// Gets or sets the selected receive director.
        /// </summary>
        /// <value>
        /// The selected receive director.
        /// </value>
        public ERPActor SelectedReceiveDirector
        {
            get { return _selectedReceiveDirector; }
            set
            {
                // Cleared by the toggle command. It is not touched when the organization changes,
                // because its list is fetched without an organization id.
                _selectedReceiveDirector = value;
                OnPropertyChanged("SelectedReceiveDirector");
                ReceiveDirector = value?.Name;
                UpdateReceiveDirectorIcon();
            }
        }

        /// <summary>
        /// Same cross/chevron rule, based on _isEdit and whether a receive director is set.
        /// </summary>
        private void UpdateReceiveDirectorIcon()
        {
            ReceiveDirectorIcon = _isEdit ? (_selectedReceiveDirector != null ? "fas-times" : "fas-chevron-down") : null;
            ReceiveDirectorIconColor = _isEdit ? (_selectedReceiveDirector != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Gets the select receive director command.
        /// </summary>
        /// <value>
        /// The select receive director command.
        /// </value>
        public ICommand SelectReceiveDirectorCommand
        {
            // Opens the receive director list only in edit mode.
            get { return new Command(() => { if (IsEdit) { CheckLoadReceiveDirectorAndPushPage(); } }); }
        }

        /// <summary>
        /// Gets the receive director toggle command.
        /// </summary>
        /// <value>
        /// The receive director toggle command.
        /// </value>
        public ICommand ReceiveDirectorToggleCommand
        {
            get
            {
                // Toggle follows the icon: open the list when empty, clear the director when set.
                return new Command(() =>
                {
                    if (IsEdit)
                    {
                        if (_selectedReceiveDirector == null)
                        {
                            CheckLoadReceiveDirectorAndPushPage();
                        }
                        else
                        {
                            SelectedReceiveDirector = null;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks the load receive director and push page.
        /// </summary>
        private async void CheckLoadReceiveDirectorAndPushPage()
        {
            // The receive director list is fetched once and reused for every later pick. A failure
            // leaves the flag false so the next tap retries.
            if (!_receiveDirectorLoaded)
            {
                IsLoading = true;
                var listResult = await ErpApiServices.GetAssetReturnReceiveDirectorList();
                IsLoading = false;
                if (listResult != null && listResult.Result == 0)
                {
                    _receiveDirectorLoaded = true;
                    _receiveDirectorList = listResult.Data;
                }
            }
            // The page title comes from AppResource.AssetReturnReceiveDirector. The chosen actor
            // comes back through ActorSelected.
            var orgSelectPage = new ActorListPage(AppResource.AssetReturnReceiveDirector, _receiveDirectorList);
            orgSelectPage.ActorSelected += ActorSelectPage_ReceiveDirectorSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        private void ActorSelectPage_ReceiveDirectorSelected(object sender, ERPActor e)
        {
            SelectedReceiveDirector = e;
        }

        private bool _receiveDirectorLoaded;
        private List<ERPActor> _receiveDirectorList = new List<ERPActor>();

        #endregion

        #region - Send Director

        /// <summary>
        /// The display name. It comes from SendDirectorName on load and from the picked actor's
        /// Name afterwards. Only the actor's Id is sent on save.
        /// </summary>
        private string _sendDirector;

        /// <summary>
        /// Gets or sets the send director.
        /// </summary>
        /// <value>
        /// The send director.
        /// </value>
        public string SendDirector
        {
            get { return _sendDirector; }
            set
            {
                _sendDirector = value;
                OnPropertyChanged("SendDirector");
            }
        }

        private Color _sendDirectorColor = Color.Gray;

        /// <summary>
        /// Gets or sets the color of the send director.
        /// </summary>
        /// <value>
        /// The color of the send director.
        /// </value>
        public Color SendDirectorColor
        {
            get { return _sendDirectorColor; }
            set { _sendDirectorColor = value; OnPropertyChanged("SendDirectorColor"); }
        }
        private Color _sendDirectorBackColor = Color.WhiteSmoke;
        public Color SendDirectorBackColor
        {
            get { return _sendDirectorBackColor; }
            set { _sendDirectorBackColor = value; OnPropertyChanged("SendDirectorBackColor"); }
        }

        private string _sendDirectorIcon;

        /// <summary>
        /// Gets or sets the send director icon.
        /// </summary>
        /// <value>
        /// The send director icon.
        /// </value>
        public string SendDirectorIcon
        {
            get { return _sendDirectorIcon; }
            set
            {
                _sendDirectorIcon = value;
                OnPropertyChanged("SendDirectorIcon");
            }
        }

        private Color _sendDirectorIconColor;

        /// <summary>
        /// Gets or sets the color of the send director icon.
        /// </summary>
        /// <value>
        /// The color of the send director icon.
        /// </value>
        public Color SendDirectorIconColor
        {
            get { return _sendDirectorIconColor; }
            set
            {
                _sendDirectorIconColor = value;
                OnPropertyChanged("SendDirectorIconColor");
            }
        }

        private ERPActor _selectedSendDirector;

        /// <summary>
        /// Gets or sets the selected send director.
        /// </summary>
        /// <value>
        /// The selected send director.
        /// </value>
        public ERPActor SelectedSendDirector
        {
            get { return _selectedSendDirector; }
            set
            {
                // Also set to null by the organization setter when the organization changes, like
                // the send officer.
                _selectedSendDirector = value;
                OnPropertyChanged("SelectedSendDirector");
                SendDirector = value?.Name;
                UpdateSendDirectorIcon();
            }
        }

        /// <summary>
        /// Same cross/chevron rule, based on _isEdit and whether a send director is set.
        /// </summary>
        private void UpdateSendDirectorIcon()
        {
            SendDirectorIcon = _isEdit ? (_selectedSendDirector != null ? "fas-times" : "fas-chevron-down") : null;
            SendDirectorIconColor = _isEdit ? (_selectedSendDirector != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Gets the select send director command.
        /// </summary>
        /// <value>
        /// The select send director command.
        /// </value>
        public ICommand SelectSendDirectorCommand
        {
            // Opens the send director list only in edit mode, and the loader also needs an
            // organization.
            get { return new Command(() => { if (IsEdit) { CheckLoadSendDirectorAndPushPage(); } }); }
        }

        /// <summary>
        /// Gets the send director toggle command.
        /// </summary>
        /// <value>
        /// The send director toggle command.
        /// </value>
        public ICommand SendDirectorToggleCommand
        {
            get
            {
                // Toggle follows the icon: open the list when empty, clear the director when set.
                return new Command(() =>
                {
                    if (IsEdit)
                    {
                        if (_selectedSendDirector == null)
                        {
                            CheckLoadSendDirectorAndPushPage();
                        }
                        else
                        {
                            SelectedSendDirector = null;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Checks the load send director and push page.
        /// </summary>
        private async void CheckLoadSendDirectorAndPushPage()
        {
            // Does nothing when no organization is selected, because the list is fetched per
            // organization id.
            if (_selectedOrganization == null)
            {
                return;
            }
            // Same id-keyed cache as the send officer list. A different organization triggers a
            // new fetch, and a failure keeps the old id so the next tap retries.
            if (!_sendDirectorLoadedId.HasValue || _sendDirectorLoadedId.Value != _selectedOrganization.Id)
            {
                IsLoading = true;
                var listResult = await ErpApiServices.GetAssetReturnSendDirectorList(_selectedOrganization.Id);
                IsLoading = false;
                if (listResult != null && listResult.Result == 0)
                {
                    _sendDirectorLoadedId = _selectedOrganization.Id;
                    _sendDirectorList = listResult.Data;
                }
            }
            var orgSelectPage = new ActorListPage(AppResource.AssetReturnSendDirector, _sendDirectorList);
            orgSelectPage.ActorSelected += ActorSelectPage_SendDirectorSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        private void ActorSelectPage_SendDirectorSelected(object sender, ERPActor e)
        {
            SelectedSendDirector = e;
        }

        /// <summary>
        /// The organization id whose send director list is held. It is null until the first
        /// successful fetch.
        /// </summary>
        private int? _sendDirectorLoadedId;
        private List<ERPActor> _sendDirectorList = new List<ERPActor>();

        #endregion

        #region - Command

        #region - - Edit 

        /// <summary>
        /// Gets the edit command.
        /// </summary>
        /// <value>
        /// The edit command.
        /// </value>
        public ICommand EditCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Ignored while already editing or while a load runs, so repeated taps cannot
                    // start overlapping selector loads.
                    if (!IsLoading && _isEdit == false)
                    {
                        CheckLoadSelectorDataAndSetIsEdit();
                    }
                });
            }
        }

        #endregion

        #region - - Add 

        /// <summary>
        /// Gets the add command.
        /// </summary>
        /// <value>
        /// The add command.
        /// </value>
        public ICommand AddCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Works only in add mode and only when no call is running. AddReturnAsync does
                    // its own validation before anything is sent.
                    if (!IsLoading && _isAdd)
                    {
                        AddReturnAsync();
                    }
                });
            }
        }

        #endregion

        #region - - Asset 

        /// <summary>
        /// Gets the Asset command.
        /// </summary>
        /// <value>
        /// The Asset command.
        /// </value>
        public ICommand AssetCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Does nothing while _return is null, which holds throughout add mode and
                    // before the first load finishes. The page gets the current record and
                    // ReadOnly.
                    if (!IsLoading && _return != null)
                    {
                        OnPushPage?.Invoke(this, new AssetReturnItemListPage(_return, _readOnly));
                    }
                });
            }
        }
        #endregion

        #region - - Attachment 

        /// <summary>
        /// Gets the Attachment command.
        /// </summary>
        /// <value>
        /// The Attachment command.
        /// </value>
        public ICommand AttachmentCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The same guard as the asset command. The attachment page gets the current
                    // record and the current ReadOnly flag.
                    if (!IsLoading && _return != null)
                    {
                        OnPushPage?.Invoke(this, new AssetReturnAttachmentListPage(_return, _readOnly));
                    }
                });
            }
        }
        #endregion

        /// <summary>
        /// Checks the load selector data and set is edit.
        /// </summary>
        private async void CheckLoadSelectorDataAndSetIsEdit()
        {
            // The fetches run one after another under a single IsLoading, and any list already
            // cached is skipped. Failures are not reported; they leave the matching selection
            // null. The organization is assigned before the send officer and send director because
            // its setter clears both.
            IsLoading = true;

            #region - Load Organization

            if (!_organizationLoaded)
            {
                var orgData = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if (orgData != null && orgData.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = orgData.Data;
                }
            }
            #endregion

            #region - Set SelectedOrganization

            if (_isAdd)
            {
                // In add mode the organization defaults to the signed-in user's OrganizationId. It
                // stays null when the user is unknown or that id is not in the list.
                SelectedOrganization = ErpApiServices.User != null ? _eRPOrganizations.FirstOrDefault(x => x.Id == ErpApiServices.User.OrganizationId) : null;
            }
            else
            {
                // FirstOrDefault gives null when the record's organization is not in the loaded
                // list, for example after a failed fetch. Validation then asks for it on save.
                SelectedOrganization = _return?.SendOrganizationId == null ? null : _eRPOrganizations.FirstOrDefault(x => x.Id == _return.SendOrganizationId.Value);
            }

            #endregion

            #region - Load Division

            if (_selectedOrganization != null)
            {
                // The division list is prefetched only when the organization's abbreviation, after
                // ToLower, equals this fixed string. For any other organization the cached list is
                // left as it is.
                if (_selectedOrganization.Abbreviation?.ToLower() == "สก.")
                {
                    if (!_organizationDivsionLoaded)
                    {
                        var divisionResult = await ErpApiServices.GetAssetReturnDivisionList();
                        if (divisionResult != null && divisionResult.Result == 0)
                        {
                            _organizationDivsionLoaded = true;
                            _eRPOrganizationDivisions = divisionResult.Data;
                        }
                    }
                }
            }

            #endregion

            #region - Set SelectedDivision

            // Assigned from the record whatever the organization is, after the organization setter
            // may already have cleared it. In add mode _return is null, so the division ends null.
            SelectedDivision = _return?.SendDivisionId == null ? null : _eRPOrganizationDivisions.FirstOrDefault(x => x.Id == _return.SendDivisionId.Value);

            #endregion

            #region - Load ReceiveOfficer

            // Like the interactive picker, this loads the receive officer list once per view model
            // and skips the request if the list is already cached.
            if (!_receiveOfficerLoaded)
            {
                var listResult = await ErpApiServices.GetAssetReturnReceiveOfficerList();
                if (listResult != null && listResult.Result == 0)
                {
                    _receiveOfficerLoaded = true;
                    _receiveOfficerList = listResult.Data;
                }
            }

            #endregion

            #region - Set SelectedReceiveOfficer

            // Matched by ReceiveOfficerId. A record without that id, or an id missing from the
            // list, gives null.
            SelectedReceiveOfficer = _return?.ReceiveOfficerId == null ? null : _receiveOfficerList?.FirstOrDefault(x => x.Id == _return.ReceiveOfficerId.Value);

            #endregion

            #region - Load SendOfficer

            // Add mode uses the user's organization and edit mode uses the record's. With neither,
            // no fetch happens and the lookup below runs against whatever list is already held.
            int? orgIdForSendOfficer = _isAdd ? ErpApiServices.User?.OrganizationId : _return?.SendOrganizationId;
            if (orgIdForSendOfficer != null)
            {
                if (!_sendOfficerLoadedId.HasValue || _sendOfficerLoadedId.Value != orgIdForSendOfficer.Value)
                {
                    var listResult = await ErpApiServices.GetAssetReturnSendOfficerList(orgIdForSendOfficer.Value);
                    if (listResult != null && listResult.Result == 0)
                    {
                        _sendOfficerLoadedId = orgIdForSendOfficer.Value;
                        _sendOfficerList = listResult.Data;
                    }
                }
            }
            #endregion

            #region - Set SelectedSendOfficer

            if (_isAdd)
            {
                // Add mode preselects the signed-in user as the sender by matching OfficerId in
                // the fetched list.
                SelectedSendOfficer = ErpApiServices.User == null ? null : _sendOfficerList?.FirstOrDefault(x => x.Id == ErpApiServices.User.OfficerId);
            }
            else
            {
                SelectedSendOfficer = _return?.SendOfficerId == null ? null : _sendOfficerList?.FirstOrDefault(x => x.Id == _return.SendOfficerId.Value);
            }

            #endregion

            #region - Load ReceiveDirector

            // Fetched once, like the receive officer list.
            if (!_receiveDirectorLoaded)
            {
                var listResult = await ErpApiServices.GetAssetReturnReceiveDirectorList();
                if (listResult != null && listResult.Result == 0)
                {
                    _receiveDirectorLoaded = true;
                    _receiveDirectorList = listResult.Data;
                }
            }

            #endregion

            #region - Set SelectedReceiveDirector

            // Matched by ReceiveDirectorId, and null when the record has none or the id is not in
            // the list.
            SelectedReceiveDirector = _return?.ReceiveDirectorId == null ? null : _receiveDirectorList?.FirstOrDefault(x => x.Id == _return.ReceiveDirectorId.Value);

            #endregion

            #region - Load SendDirector

            // Only edit mode has a record organization to fetch by. In add mode this block is
            // skipped and the lookup below leaves SelectedSendDirector null.
            if (_return?.SendOrganizationId != null)
            {
                if(!_sendDirectorLoadedId.HasValue || _sendDirectorLoadedId.Value != _return.SendOrganizationId.Value)
                {
                    var listResult = await ErpApiServices.GetAssetReturnSendDirectorList(_return.SendOrganizationId.Value);
                    if (listResult != null && listResult.Result == 0)
                    {
                        _sendDirectorLoadedId = _return.SendOrganizationId.Value;
                        _sendDirectorList = listResult.Data;
                    }
                }
            }

            #endregion

            #region - Set SelectedSendDirector

            // Assigned after the organization setter has already cleared it, so the record's send
            // director is restored here.
            SelectedSendDirector = _return?.SendDirectorId == null ? null : _sendDirectorList?.FirstOrDefault(x => x.Id == _return.SendDirectorId.Value);

            #endregion

            // IsEdit comes last so that UpdateEnabledStyle draws every icon against the selections
            // just made.
            IsLoading = false;
            IsEdit = true;
        }

        /// <summary>
        /// Gets the save command.
        /// </summary>
        /// <value>
        /// The save command.
        /// </value>
        public ICommand SaveCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Checks only IsLoading. UpdateReturnAsync reads _return.Id and
                    // _return.Status, so this path expects a loaded record.
                    if (!IsLoading)
                    {
                        UpdateReturnAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>
        /// The cancel command.
        /// </value>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Leaving edit first restyles every field to the view look. SetDataFromModel
                    // then rewrites the text fields from the unchanged record, discarding typed
                    // edits. The Selected… objects keep their values until the next edit start
                    // reassigns them.
                    if (!IsLoading && _isEdit)
                    {
                        IsEdit = false;
                        SetDataFromModel();
                    }
                });
            }
        }

        #endregion

        #endregion

        #region Constructor

        /// <summary>
        /// ReadOnly is first computed from the passed record's status, then recomputed once
        /// LoadDetailAsync replaces the record with a fresh copy from the service.
        /// </summary>
        public AssetReturnDetailPageViewModel(ERPAssetReturn assetReturn, bool readOnly = false)
        {
            _return = assetReturn;
            _clientReadonly = readOnly;
            UpdateReadOnly();
            LoadDetailAsync(_return.Id);
        }

        /// <summary>
        /// Add mode. IsAdd must be set before SetDataFromModel so the fixed default texts are used.
        /// The selector load then picks the user-based defaults and sets IsEdit again when done,
        /// without being awaited here.
        /// </summary>
        public AssetReturnDetailPageViewModel()
        {
            _return = null;
            IsEdit = true;
            IsAdd = true;
            SetDataFromModel();
            CheckLoadSelectorDataAndSetIsEdit();
        }

        /// <summary>
        /// Until LoadDetailAsync returns, _return is null, so ReadOnly starts true because a null
        /// status is not "N".
        /// </summary>
        public AssetReturnDetailPageViewModel(int assetReturnId, bool readOnly = false)
        {
	        _clientReadonly = readOnly;
            UpdateReadOnly();
            LoadDetailAsync(assetReturnId);
        }

        /// <summary>
        /// Example: status "N" with readOnly false gives false. Any other status, a null record, or
        /// readOnly true gives true.
        /// </summary>
        private void UpdateReadOnly()
        {
            ReadOnly = _clientReadonly || _return?.Status != "N";
        }

        #endregion

        /// <summary>
        /// When the response or its Data is null, the old record is kept, but SetDataFromModel
        /// still runs. With no record yet, the fields become empty, and the organization and
        /// division texts become just " - ".
        /// </summary>
        private async void LoadDetailAsync(int assetReturnId)
        {
            IsLoading = true;
            var detail = await ErpApiServices.GetAssetReturnDetail(assetReturnId);
            IsLoading = false;
            if (detail?.Data != null)
            {
                _return = detail.Data;
                UpdateReadOnly();
            }
            SetDataFromModel();
        }

        /// <summary>
        /// Every missing field is collected before a single alert is shown, so the user sees all
        /// gaps at once. An organization whose HasDivision is true also needs a division. Example:
        /// an empty subject and no date give PleaseInput followed by "-" lines for the date and the
        /// subject, joined with new lines.
        /// </summary>
        private async void AddReturnAsync()
        {
            var infoList = new List<string>();
            if (string.IsNullOrEmpty(_documentCode))
            {
                infoList.Add($"-{AppResource.DocumentCode}");
            }
            if (!_documentDate.HasValue)
            {
                infoList.Add($"-{AppResource.DocumentDate}");
            }
            if (_selectedOrganization == null)
            {
                infoList.Add($"-{AppResource.MinozoOrg}");
            }
            else if (_selectedOrganization.HasDivision && _selectedDivision == null)
            {
                infoList.Add($"-{AppResource.MinozoDivision}");
            }
            if (string.IsNullOrEmpty(_subject))
            {
                infoList.Add($"-{AppResource.Subject}");
            }
            if (string.IsNullOrEmpty(_detail))
            {
                infoList.Add($"-{AppResource.Detail}");
            }
            if (infoList.Count > 0)
            {
                // The heading is inserted at index 0 after the checks, so it appears only when at
                // least one field is missing.
                infoList.Insert(0, AppResource.PleaseInput);
                string message = string.Join(Environment.NewLine, infoList);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }
            // Optional people are sent as null ids and names when not picked. _documentDate.Value
            // and _selectedOrganization.Id are safe to read here because validation has passed.
            IsLoading = true;
            var addResult = await ErpApiServices.AddAssetReturn(
                _documentCode, 
                _documentDate.Value,
                _selectedOrganization.Id,
                _selectedDivision?.Id,
                _receiver,
                _subject,
                _detail,
                _selectedReceiveOfficer?.Id,
                _selectedReceiveOfficer?.Name,
                _receiveDate,
                _selectedSendOfficer?.Id,
                _selectedSendOfficer?.Name,
                _selectedReceiveDirector?.Id,
                _selectedSendDirector?.Id);
            IsLoading = false;
            // A null response shows nothing. A non-zero Result shows the service's Message, and
            // the form stays as it is for another try.
            if(addResult != null)
            {
                if (addResult.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetReturnSuccessfully, AppResource.Close);
                    OnReturnAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, addResult.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// The same validation and alert as AddReturnAsync. The update also sends the record's id
        /// and its current status unchanged.
        /// </summary>
        private async void UpdateReturnAsync()
        {
            var infoList = new List<string>();
            if (string.IsNullOrEmpty(_documentCode))
            {
                infoList.Add($"-{AppResource.DocumentCode}");
            }
            if (!_documentDate.HasValue)
            {
                infoList.Add($"-{AppResource.DocumentDate}");
            }
            if (_selectedOrganization == null)
            {
                infoList.Add($"-{AppResource.MinozoOrg}");
            }
            else if (_selectedOrganization.HasDivision && _selectedDivision == null)
            {
                infoList.Add($"-{AppResource.MinozoDivision}");
            }
            if (string.IsNullOrEmpty(_subject))
            {
                infoList.Add($"-{AppResource.Subject}");
            }
            if (string.IsNullOrEmpty(_detail))
            {
                infoList.Add($"-{AppResource.Detail}");
            }
            if (infoList.Count > 0)
            {
                infoList.Insert(0, AppResource.PleaseInput);
                string message = string.Join(Environment.NewLine, infoList);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }
            // The status sent is the one held in _return, not anything edited on this page.
            IsLoading = true;
            var addResult = await ErpApiServices.UpdateAssetReturn(
                _return.Id,
                _return.Status,
                _documentCode,
                _documentDate.Value,
                _selectedOrganization.Id,
                _selectedDivision?.Id,
                _receiver,
                _subject,
                _detail,
                _selectedReceiveOfficer?.Id,
                _selectedReceiveOfficer?.Name,
                _receiveDate,
                _selectedSendOfficer?.Id,
                _selectedSendOfficer?.Name,
                _selectedReceiveDirector?.Id,
                _selectedSendDirector?.Id);
            IsLoading = false;
            // A null response shows nothing and keeps edit mode. A non-zero Result shows the
            // service's Message and also keeps edit mode.
            if (addResult != null)
            {
                if (addResult.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetReturnSuccessfully, AppResource.Close);
                    // Leaving edit mode restyles the fields before the record is reloaded. The
                    // reload then rewrites the texts from the server copy.
                    this.IsEdit = false;
                    LoadDetailAsync(_return.Id);
                    OnReturnUpdated?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, addResult.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Copies the record into the display strings only; it does not touch the Selected… objects
        /// or the icons. In add mode the document code, receiver, subject and detail get fixed
        /// default texts and the status shows the new-record label. The other fields come from
        /// _return, which is null then, so they are empty.
        /// </summary>
        private void SetDataFromModel()
        {
            this.DocumentCode = _isAdd ? "0601/พัสดุ" : _return?.DocumentCode;
            this.DocumentDate = _return?.DocumentDate;
            this.Code = _return?.Code;
            this.StatusText = IsAdd ? AppResource.AssetReturnStatusN : _return?.DisplayStatus;
            // Uses the record's abbreviation and name directly. The organization setter later
            // overwrites this text when edit mode starts.
            this.OrganizationText = $"{_return?.SendOrganizationAbb ?? string.Empty} - {_return?.SendOrganizationName ?? string.Empty}";

            // The division row is decided here from the record's organization abbreviation. The
            // organization setter decides it from HasDivision instead.
            this.DivisionDisplay = !string.IsNullOrEmpty(_return?.SendOrganizationAbb) && _return?.SendOrganizationAbb == "สก.";
            this.DivisionText = $"{_return?.SendDivisionAbb ?? string.Empty} - {_return?.SendDivisionName ?? string.Empty}";
            this.Receiver = _isAdd ? "ผอ.สก." : _return?.Receiver;
            this.Subject = _isAdd ? "ส่งคืนครุภัณฑ์สำนักงาน" : _return?.Subject;
            this.Detail = _isAdd ? $" สำนัก สก. - สำนักบริหารกลาง มีความประสงค์ขอส่งคืนครุภัณฑ์สำนักงาน เนื่องจากชำรุดจากการใช้งาน มีรายการ ดังนี้" : _return?.Detail;
            this.ReceiveOfficer = _return?.ReceiveOfficerName;
            this.ReceiveDate = _return?.ReceiveDate;
            this.SendOfficer = _return?.SendOfficerName;
            this.ReceiveDirector = _return?.ReceiveDirectorName;
            this.SendDirector = _return?.SendDirectorName;
        }

        /// <summary>
        /// Edit mode shows black text on the default background; view mode shows gray on
        /// WhiteSmoke. The icon methods read _isEdit, so each picker's icon is refreshed here right
        /// after the flag has changed.
        /// </summary>
        private void UpdateEnabledStyle()
        {
            var enabled = _isEdit;
            DocumentCodeTextColor = enabled ? Color.Black : Color.Gray;
            DocumentCodeBackColor = enabled ? default : Color.WhiteSmoke;
            DocumentDateTextColor = enabled ? Color.Black : Color.Gray;
            DocumentDateBackColor = enabled ? default : Color.WhiteSmoke;
            CodeTextColor = enabled ? Color.Black : Color.Gray;
            CodeBackColor = enabled ? default : Color.WhiteSmoke;

            // The organization adds the admin rule, so a non-admin in edit mode still sees this
            // field styled read-only, matching its commands, which ignore non-admins.
            var orgEnabled = _isEdit && App.IsERPAdmin;
            OrganizationTextColor = orgEnabled ? Color.Black : Color.Gray;
            OrganizationBackColor = orgEnabled ? default : Color.WhiteSmoke;
            UpdateOrganizationIcon();

            DivisionTextColor = enabled ? Color.Black : Color.Gray;
            DivisionBackColor = enabled ? default : Color.WhiteSmoke;
            UpdateDivisionIcon();

            ReceiverTextColor = enabled ? Color.Black : Color.Gray;
            ReceiverBackColor = enabled ? default : Color.WhiteSmoke;
            SubjectTextColor = enabled ? Color.Black : Color.Gray;
            SubjectBackColor = enabled ? default : Color.WhiteSmoke;
            DetailTextColor = enabled ? Color.Black : Color.Gray;
            DetailBackColor = enabled ? default : Color.WhiteSmoke;

            ReceiveOfficerColor = enabled ? Color.Black : Color.Gray;
            ReceiveOfficerBackColor = enabled ? default : Color.WhiteSmoke;
            UpdateReceiveOfficerIcon();

            ReceiveDateTextColor = enabled ? Color.Black : Color.Gray;
            ReceiveDateBackColor = enabled ? default : Color.WhiteSmoke;

            SendOfficerColor = enabled ? Color.Black : Color.Gray;
            SendOfficerBackColor = enabled ? default : Color.WhiteSmoke;
            UpdateSendOfficerIcon();

            SendDirectorColor = enabled ? Color.Black : Color.Gray;
            SendDirectorBackColor = enabled ? default : Color.WhiteSmoke;
            UpdateSendDirectorIcon();

            ReceiveDirectorColor = enabled ? Color.Black : Color.Gray;
            ReceiveDirectorBackColor = enabled ? default : Color.WhiteSmoke;
            UpdateReceiveDirectorIcon();
        }
    }
}
