/*
 * Backs the asset requisition detail page for viewing, editing and adding a requisition. Seven
 * picker fields share one pattern: a Selected* setter refreshes text, colors and icon; a
 * select/toggle command pair opens a list or clears the choice; and a CheckLoad*AndPushPage method
 * fetches and caches the list through ErpApiServices, then raises OnPushPage with a page whose
 * selection event calls the setter back. Changing the organization clears the receiver and
 * receiver director and can clear the division. EditCommand preloads the lists and matches stored
 * Ids before IsEdit restyles every field. Save and add validate, call the service, then raise
 * OnRequisitionUpdated or OnRequisitionAdded.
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
    /// Every property setter in this class calls OnPropertyChanged unconditionally, even when the
    /// new value equals the old one. Setters of the Selected* properties also write other bound
    /// properties, so assigning one of them can produce a chain of notifications across several
    /// fields.
    /// </summary>
    public class AssetRequisitionDetailPageViewModel : BaseViewModel
    {
        /// <summary>
        /// True if is loading
        /// </summary>
        private bool _isLoading;

        /// <summary>
        /// True if is edit mode
        /// </summary>
        private bool _isEdit;

        /// <summary>
        /// True if is Add mode
        /// </summary>
        private bool _isAdd;

        /// <summary>
        /// Backing field for ReadOnly. UpdateReadOnly recomputes it from _clientReadonly and the
        /// requisition status. AssetCommand and AttachmentCommand pass it to the item and
        /// attachment pages they open.
        /// </summary>
        private bool _readOnly;

        /// <summary>
        /// เลขที่หนังสือ
        /// </summary>
        private string _documentCode;

        /// <summary>
        /// ลงวันที่
        /// </summary>
        private DateTime? _documentDate;

        /// <summary>
        /// เลขที่เอกสาร
        /// </summary>
        private string _code;

        /// <summary>
        /// Organization text
        /// </summary>
        private string _organizationText;

        /// <summary>
        /// Organization icon
        /// </summary>
        private string _organizationIcon;

        /// <summary>
        /// Organization icon color
        /// </summary>
        private Color _organizationIconColor;

        /// <summary>
        /// Selected Organization
        /// </summary>
        private ERPOrganization _selectedOrganization;

        /// <summary>
        /// Is organization has load
        /// </summary>
        private bool _organizationLoaded;

        /// <summary>
        /// หน่วยงาน
        /// </summary>
        private string _organizationDivisionText;

        /// <summary>
        /// หน่วยงาน icon
        /// </summary>
        private string _organizationDivisionIcon;

        /// <summary>
        /// หน่วยงาน icon color
        /// </summary>
        private Color _organizationDivisionIconColor;

        /// <summary>
        /// Show Organization Division or not
        /// </summary>
        private bool _isOrganizationDivisionDisplay;

        /// <summary>
        /// Selected Organization Division
        /// </summary>
        private ERPActor _selectedOrganizationDivision;

        /// <summary>
        /// Is organization division has load
        /// </summary>
        private bool _organizationDivsionLoaded;

        /// <summary>
        /// ผู้ ร.
        /// </summary>
        private string _receiver;

        /// <summary>
        /// เรื่อง.
        /// </summary>
        private string _subject;

        /// <summary>
        /// สิ่งที่ส่งมาด้วย
        /// </summary>
        private string _detail;

        /// <summary>
        /// ผู้รับมอบ text
        /// </summary>
        private string _receiverOfficerText;

        /// <summary>
        /// ผู้รับมอบ icon
        /// </summary>
        private string _receiverOfficerIcon;

        /// <summary>
        /// Selected Receiver
        /// </summary>
        private ERPActor _selectedReceiver;

        /// <summary>
        /// Last load org Id
        /// </summary>
        private int? _lastReceiverOrgId;

        /// <summary>
        /// ผู้ส่งมอบ text
        /// </summary>
        private string _senderOfficerText;

        /// <summary>
        /// ผู้ส่งมอบ icon
        /// </summary>
        private string _senderOfficerIcon;

        /// <summary>
        /// Selected Sender
        /// </summary>
        private ERPActor _selectedSender;

        /// <summary>
        /// Is sender data loaded
        /// </summary>
        private bool _senderLoaded;

        /// <summary>
        /// วันที่รับมอบ
        /// </summary>
        private DateTime? _receiveDate;

        /// <summary>
        /// Enable receive date
        /// </summary>
        private bool _receiveDateEnable;

        /// <summary>
        /// ผู้มีอำนาจอนุมัติ text
        /// </summary>
        private string _approverOfficerText;

        /// <summary>
        /// ผู้มีอำนาจอนุมัติ icon
        /// </summary>
        private string _approverOfficerIcon;

        /// <summary>
        /// Selected Approver
        /// </summary>
        private ERPActor _selectedApprover;

        /// <summary>
        /// Is approver data loaded
        /// </summary>
        private bool _approverLoaded;

        /// <summary>
        /// General admin director text
        /// </summary>
        private string _generalAdminDirectorText;

        /// <summary>
        /// General admin director icon
        /// </summary>
        private string _generalAdminDirectorIcon;

        /// <summary>
        /// General admin director icon color
        /// </summary>
        private Color _generalAdminDirectorIconColor;

        /// <summary>
        /// Selected general admin director
        /// </summary>
        private ERPActor _selectedGeneralAdminDirector;

        /// <summary>
        /// Is General admin director has load
        /// </summary>
        private bool _generalAdminDirectorLoaded;

        /// <summary>
        /// Receiver director text
        /// </summary>
        private string _receiverDirectorText;

        /// <summary>
        /// Receiver director icon
        /// </summary>
        private string _ReceiverDirectorIcon;

        /// <summary>
        /// Receiver director icon color
        /// </summary>
        private Color _ReceiverDirectorIconColor;

        /// <summary>
        /// Selected receiver director
        /// </summary>
        private ERPActor _selectedReceiverDirector;

        /// <summary>
        /// Last loaded receiver director org Id
        /// </summary>
        private int? _receiverDirectorOrgId;

        /// <summary>
        /// The requisition shown by the page. It is null in add mode and until the Id-only
        /// constructor finishes loading. LoadDetailAsync replaces it with the server copy.
        /// SetDataFromModel reads its texts, and CheckLoadSelectorDataAndSetIsEdit reads its stored
        /// Ids to preselect the pickers.
        /// </summary>
        private ERPAssetRequisition _requisition;

        /// <summary>
        /// The readOnly argument given to the constructor. It is kept apart from _readOnly so that
        /// UpdateReadOnly can combine it again with the status of each freshly loaded requisition.
        /// </summary>
        private bool _clientReadonly;

        /// <summary>
        /// True if is loading
        /// </summary>
        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }
        /// <summary>
        /// True if is edit mode
        /// </summary>
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
                // Toggling edit mode restyles every field through UpdateEnabledStyle, including
                // all picker icons. Because the setter never compares values, assigning the same
                // value again also reapplies the styling.
                UpdateEnabledStyle();
            }
        }
        /// <summary>
        /// True if is Add mode
        /// </summary>
        public bool IsAdd
        {
            get => _isAdd;
            set
            {
                _isAdd = value;
                OnPropertyChanged(nameof(IsAdd));
            }
        }
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                // UpdateReadOnly writes this property. Nothing in this class writes _readOnly
                // directly.
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        /// <summary>
        /// เลขที่หนังสือ
        /// </summary>
        public string DocumentCode
        {
            get => _documentCode;
            set
            {
                _documentCode = value;
                OnPropertyChanged(nameof(DocumentCode));
            }
        }
        /// <summary>
        /// เลขที่หนังสือ text color
        /// </summary>
        private Color _documentCodeTextColor = Color.Gray;
        /// <summary>
        /// เลขที่หนังสือ text color
        /// </summary>
        public Color DocumentCodeTextColor
        {
            // Like the other text and back color fields, this starts at the view-mode style (Gray
            // text on WhiteSmoke) until UpdateEnabledStyle runs for the first time.
            get => _documentCodeTextColor;
            set
            {
                _documentCodeTextColor = value;
                OnPropertyChanged(nameof(DocumentCodeTextColor));
            }
        }
        /// <summary>
        /// เลขที่หนังสือ back color
        /// </summary>
        private Color _documentCodeBackColor = Color.WhiteSmoke;
        /// <summary>
        /// เลขที่หนังสือ back color
        /// </summary>
        public Color DocumentCodeBackColor
        {
            get => _documentCodeBackColor;
            set
            {
                _documentCodeBackColor = value;
                OnPropertyChanged(nameof(DocumentCodeBackColor));
            }
        }


        /// <summary>
        /// ลงวันที่
        /// </summary>
        public DateTime? DocumentDate
        {
            get => _documentDate;
            set
            {
                _documentDate = value;
                OnPropertyChanged(nameof(DocumentDate));
            }
        }
        /// <summary>
        /// ลงวันที่ text color
        /// </summary>
        private Color _documentDateTextColor = Color.Gray;
        /// <summary>
        /// ลงวันที่ text color
        /// </summary>
        public Color DocumentDateTextColor
        {
            get => _documentDateTextColor;
            set
            {
                _documentDateTextColor = value;
                OnPropertyChanged(nameof(DocumentDateTextColor));
            }
        }
        /// <summary>
        /// ลงวันที่ back color
        /// </summary>
        private Color _documentDateBackColor = Color.WhiteSmoke;
        /// <summary>
        /// ลงวันที่ back color
        /// </summary>
        public Color DocumentDateBackColor
        {
            get => _documentDateBackColor;
            set
            {
                _documentDateBackColor = value;
                OnPropertyChanged(nameof(DocumentDateBackColor));
            }
        }

        /// <summary>
        /// เลขที่เอกสาร
        /// </summary>
        public string Code
        {
            get => _code;
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }
        /// <summary>
        /// เลขที่เอกสาร text color
        /// </summary>
        private Color _codeTextColor = Color.Gray;
        /// <summary>
        /// เลขที่เอกสาร text color
        /// </summary>
        public Color CodeTextColor
        {
            get => _codeTextColor;
            set
            {
                _codeTextColor = value;
                OnPropertyChanged(nameof(CodeTextColor));
            }
        }
        /// <summary>
        /// เลขที่เอกสาร back color
        /// </summary>
        private Color _codeBackColor = Color.WhiteSmoke;
        /// <summary>
        /// เลขที่เอกสาร back color
        /// </summary>
        public Color CodeBackColor
        {
            get => _codeBackColor;
            set
            {
                _codeBackColor = value;
                OnPropertyChanged(nameof(CodeBackColor));
            }
        }

        /// <summary>
        /// Is code edittable
        /// </summary>
        private bool _isCodeEndble;
        /// <summary>
        /// Is code edittable
        /// </summary>
        public bool IsCodeEnable
        {
            // UpdateEnabledStyle sets this to editMode && !_isAdd. The code is therefore editable
            // only while an existing record is being edited, and it stays disabled in add mode.
            get => _isCodeEndble;
            set
            {
                _isCodeEndble = value;
                OnPropertyChanged(nameof(IsCodeEnable));
            }
        }

        /// <summary>
        /// สถานะ
        /// </summary>
        private string _statusText;
        /// <summary>
        /// สถานะ
        /// </summary>
        public string StatusText
        {
            // SetDataFromModel fills this from a resource string in add mode and from the model's
            // DisplayStatus otherwise. No other code in the class changes it.
            get => _statusText;
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        /// <summary>
        /// Organization text
        /// </summary>
        public string OrganizationText
        {
            get => _organizationText;
            set
            {
                _organizationText = value;
                OnPropertyChanged(nameof(OrganizationText));
            }
        }
        /// <summary>
        /// Organization text color
        /// </summary>
        private Color _organizationTextColor = Color.Gray;
        /// <summary>
        /// Organization text color
        /// </summary>
        public Color OrganizationTextColor
        {
            get => _organizationTextColor;
            set
            {
                _organizationTextColor = value;
                OnPropertyChanged(nameof(OrganizationTextColor));
            }
        }
        /// <summary>
        /// Organization back color
        /// </summary>
        private Color _organizationBackColor = Color.WhiteSmoke;
        /// <summary>
        /// Organization back color
        /// </summary>
        public Color OrganizationBackColor
        {
            get => _organizationBackColor;
            set
            {
                _organizationBackColor = value;
                OnPropertyChanged(nameof(OrganizationBackColor));
            }
        }

        /// <summary>
        /// Organization icon
        /// </summary>
        public string OrganizationIcon
        {
            get => _organizationIcon;
            set
            {
                _organizationIcon = value;
                OnPropertyChanged(nameof(OrganizationIcon));
            }
        }
        /// <summary>
        /// Organization icon color
        /// </summary>
        public Color OrganizationIconColor
        {
            get => _organizationIconColor;
            set
            {
                _organizationIconColor = value;
                OnPropertyChanged(nameof(OrganizationIconColor));
            }
        }

        /// <summary>
        /// Selected Organization
        /// </summary>
        public ERPOrganization SelectedOrganization
        {
            get => _selectedOrganization;
            set
            {
                // This compares references, not Ids. Choosing the same instance again counts as no
                // change. A different ERPOrganization object with the same Id counts as a change
                // and clears the receiver and receiver director below.
                var change = value != _selectedOrganization;
                _selectedOrganization = value;
                OnPropertyChanged(nameof(SelectedOrganization));
                // The display text is the abbreviation, a dash, then the Thai or English name
                // chosen by App.IsTH. For example, Abbreviation "AB" and NameEnglish "Admin" with
                // IsTH false give "AB - Admin". A null value clears the text.
                OrganizationText = value == null ? null : $"{value.Abbreviation} - {(App.IsTH ? value.NameThai : value.NameEnglish)}";
                UpdateOrganizationIcon();
                // The receiver list is loaded per organization Id in CheckLoadReceiverAndPushPage.
                // A receiver chosen under the previous organization is therefore dropped when the
                // organization changes.
                if (change)
                    SelectedReceiver = null;
                // This runs even without a change, because the receiver icon depends on
                // _selectedOrganization as well as on _selectedReceiver.
                UpdateReceiverIcon();
                // The receiver officer field looks enabled only while editing with an organization
                // chosen. This matches CheckLoadReceiverAndPushPage, which returns without pushing
                // a page when no organization is selected.
                ReceiverOfficerTextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                ReceiverOfficerBackColor = _isEdit && value != null ? default : Color.WhiteSmoke;
                // The Receiver text is rebuilt from a fixed prefix plus the organization
                // abbreviation every time this setter runs, replacing any earlier value. A null
                // organization leaves only the prefix.
                Receiver = $"สก./{value?.Abbreviation ?? ""}";
                // Division visibility follows the organization's HasDivision flag.
                // SetDataFromModel and the validation in AddRequisitionAsync and
                // UpdateRequisitionAsync test for organization Id 5 instead.
                IsOrganizationDivisionDisplay = value != null && value.HasDivision;
                // A hidden division is cleared. If it held a division, that setter sees an Id
                // change and also clears the receiver and the receiver director.
                if (!_isOrganizationDivisionDisplay)
                    SelectedOrganizationDivision = null;
                // This runs after the division step. A second clear here is harmless, because the
                // receiver director setter only updates its text and icon.
                if (change)
                    SelectedReceiverDirector = null;
                // The receiver director field is gated on an organization being chosen, so its
                // icon and colors are refreshed on every organization assignment.
                UpdateReceiverDirectorIcon();
                ReceiverDirectorTextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                ReceiverDirectorBackColor = _isEdit && value != null ? default : Color.WhiteSmoke;
            }
        }
        /// <summary>
        /// This is the icon rule shared by the Update*Icon methods. In edit mode it shows a red
        /// clear icon when a value is selected and a gray chevron when none is. Outside edit mode
        /// it shows no icon and the default color.
        /// </summary>
        private void UpdateOrganizationIcon()
        {
            OrganizationIcon = IsEdit ? _selectedOrganization != null ? "fas-times" : "fas-chevron-down" : null;
            OrganizationIconColor = !IsEdit ? default : _selectedOrganization != null ? Color.Red : Color.Gray;
        }
        /// <summary>
        /// Select organization command
        /// </summary>
        public ICommand OrganizationSelectCommand => new Command(() =>
        {
            // The command is created anew on every read of the property. It does nothing outside
            // edit mode.
            if (IsEdit)
            {
                CheckLoadOrganizationAndPushPage();
            }
        });
        /// <summary>
        /// Toggle organization command
        /// </summary>
        public ICommand OrganizationToggleCommand => new Command(() =>
        {
            if (IsEdit)
            {
                // The toggle is bound to the field's icon. With nothing selected (chevron shown)
                // it opens the picker; otherwise (clear icon shown) it empties the selection.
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
        /// <summary>
        /// Check load organziation data and push organization page
        /// </summary>
        private async void CheckLoadOrganizationAndPushPage()
        {
            // The list is fetched only once. The loaded flag is set only when the call returns
            // Result 0, so a failed call is retried on the next tap. The page is pushed either
            // way, using whatever list is cached, which starts as an empty list.
            if (!_organizationLoaded)
            {
                // IsLoading brackets only the network call, so commands that check IsLoading are
                // blocked while it is in flight.
                IsLoading = true;
                var r = await ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;
                if (r != null && r.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = r.Data;
                }
            }
            // A new page is built and subscribed on every open. The selection comes back through
            // OrganizationSelected into OrgSelectPage_OrganizationSelected, which assigns
            // SelectedOrganization and runs all of its cascades.
            var orgSelectPage = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            orgSelectPage.OrganizationSelected += OrgSelectPage_OrganizationSelected;
            // The view is expected to subscribe to OnPushPage and navigate. With no subscriber,
            // the page is built but never shown.
            OnPushPage?.Invoke(this, orgSelectPage);
        }
        /// <summary>
        /// Organization cache, shared by the picker and by CheckLoadSelectorDataAndSetIsEdit. It
        /// starts as an empty list, so lookups on it before a successful load find nothing.
        /// </summary>
        List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        /// <summary>
        /// Organization selected
        /// </summary>
        private void OrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedOrganization = e;
        }

        /// <summary>
        /// หน่วยงาน text
        /// </summary>
        public string OrganizationDivisionText
        {
            get => _organizationDivisionText;
            set
            {
                _organizationDivisionText = value;
                OnPropertyChanged(nameof(OrganizationDivisionText));
            }
        }
        /// <summary>
        /// หน่วยงาน text color
        /// </summary>
        private Color _organizationDivisionTextColor = Color.Gray;
        /// <summary>
        /// หน่วยงาน text color
        /// </summary>
        public Color OrganizationDivisionTextColor
        {
            get => _organizationDivisionTextColor;
            set
            {
                _organizationDivisionTextColor = value;
                OnPropertyChanged(nameof(OrganizationDivisionTextColor));
            }
        }
        /// <summary>
        /// หน่วยงาน back color
        /// </summary>
        private Color _organizationDivisionBackColor = Color.WhiteSmoke;
        /// <summary>
        /// หน่วยงาน back color
        /// </summary>
        public Color OrganizationDivisionBackColor
        {
            get => _organizationDivisionBackColor;
            set
            {
                _organizationDivisionBackColor = value;
                OnPropertyChanged(nameof(OrganizationDivisionBackColor));
            }
        }

        /// <summary>
        /// หน่วยงาน icon
        /// </summary>
        public string OrganizationDivisionIcon
        {
            get => _organizationDivisionIcon;
            set
            {
                _organizationDivisionIcon = value;
                OnPropertyChanged(nameof(OrganizationDivisionIcon));
            }
        }
        /// <summary>
        /// หน่วยงาน icon color
        /// </summary>
        public Color OrganizationDivisionIconColor
        {
            get => _organizationDivisionIconColor;
            set
            {
                _organizationDivisionIconColor = value;
                OnPropertyChanged(nameof(OrganizationDivisionIconColor));
            }
        }
        /// <summary>
        /// Show Organization Division or not
        /// </summary>
        public bool IsOrganizationDivisionDisplay
        {
            get => _isOrganizationDivisionDisplay;
            set
            {
                _isOrganizationDivisionDisplay = value;
                OnPropertyChanged(nameof(IsOrganizationDivisionDisplay));
            }
        }
        /// <summary>
        /// Selected Organization Division
        /// </summary>
        public ERPActor SelectedOrganizationDivision
        {
            get => _selectedOrganizationDivision;
            set
            {
                // Unlike SelectedOrganization, this compares Ids. For example, null to null gives
                // no change, null to a division with Id 3 gives a change, and Id 3 to another
                // object with Id 3 gives no change.
                var change = value?.Id != _selectedOrganizationDivision?.Id;
                _selectedOrganizationDivision = value;
                OnPropertyChanged(nameof(SelectedOrganizationDivision));
                // Division text is the actor's Name alone, without the abbreviation pattern used
                // for organizations.
                OrganizationDivisionText = value == null ? null : value.Name;
                UpdateOrganizationDivisionIcon();
                // Receivers and receiver directors depend on the chosen division, so both are
                // cleared when the division Id changes. A receiver director list loaded earlier
                // for another Id is reloaded on the next open because the Id differs.
                if (change)
                {
                    SelectedReceiver = null;
                    SelectedReceiverDirector = null;
                }
                // Receiver director styling depends on a division being set here.
                // UpdateEnabledStyle later bases the same colors on the organization instead.
                UpdateReceiverDirectorIcon();
                ReceiverDirectorTextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                ReceiverDirectorBackColor = _isEdit && value != null ? default : Color.WhiteSmoke;
            }
        }
        /// <summary>
        /// This follows the same icon rule as UpdateOrganizationIcon, but uses the division
        /// selection.
        /// </summary>
        private void UpdateOrganizationDivisionIcon()
        {
            OrganizationDivisionIcon = IsEdit ? _selectedOrganizationDivision != null ? "fas-times" : "fas-chevron-down" : null;
            OrganizationDivisionIconColor = !IsEdit ? default : _selectedOrganizationDivision != null ? Color.Red : Color.Gray;
        }
        /// <summary>
        /// Select organization division command
        /// </summary>
        public ICommand OrganizationDivisionSelectCommand => new Command(() =>
        {
            if (IsEdit)
            {
                CheckLoadOrganizationDivisionAndPushPage();
            }
        });
        /// <summary>
        /// Toggle organization division command
        /// </summary>
        public ICommand OrganizationDivisionToggleCommand => new Command(() =>
        {
            if (IsEdit)
            {
                // Clearing the division here cascades through the setter and also clears the
                // receiver and receiver director.
                if (_selectedOrganizationDivision == null)
                {
                    CheckLoadOrganizationDivisionAndPushPage();
                }
                else
                {
                    SelectedOrganizationDivision = null;
                }
            }
        });
        /// <summary>
        /// Division cache. The list is fetched without any organization argument, so one load
        /// serves every organization that shows the division field.
        /// </summary>
        List<ERPActor> _eRPOrganizationDivisions = new List<ERPActor>();
        /// <summary>
        /// Check load organziation division data and push organization division page
        /// </summary>
        private async void CheckLoadOrganizationDivisionAndPushPage()
        {
            // Same load-once rule as the organization picker: the flag is set only on Result 0,
            // and the page opens even after a failed load.
            if (!_organizationDivsionLoaded)
            {
                IsLoading = true;
                var r = await ErpApiServices.GetAssetRequisitionReceiveDivisionList();
                IsLoading = false;
                if (r != null && r.Result == 0)
                {
                    _organizationDivsionLoaded = true;
                    _eRPOrganizationDivisions = r.Data;
                }
            }
            // ActorListPage takes a title resource and the list. The same page type serves the
            // division, receiver, sender, approver and both director pickers, each subscribing its
            // own handler to ActorSelected.
            var orgSelectPage = new ActorListPage(AppResource.MinozoDivision, _eRPOrganizationDivisions);
            orgSelectPage.ActorSelected += ActorSelectPage_OrganizationDivisionSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }
        /// <summary>
        /// Organization Division selected
        /// </summary>
        private void ActorSelectPage_OrganizationDivisionSelected(object sender, ERPActor e)
        {
            SelectedOrganizationDivision = e;
        }

        /// <summary>
        /// ผู้ ร.
        /// </summary>
        public string Receiver
        {
            get => _receiver;
            set
            {
                _receiver = value;
                OnPropertyChanged(nameof(Receiver));
            }
        }
        /// <summary>
        /// ผู้ ร. text color
        /// </summary>
        private Color _receiverTextColor = Color.Gray;
        /// <summary>
        /// ผู้ ร. text color
        /// </summary>
        public Color ReceiverTextColor
        {
            get => _receiverTextColor;
            set
            {
                _receiverTextColor = value;
                OnPropertyChanged(nameof(ReceiverTextColor));
            }
        }
        /// <summary>
        /// ผู้ ร. back color
        /// </summary>
        private Color _receiverBackColor = Color.WhiteSmoke;
        /// <summary>
        /// ผู้ ร. back color
        /// </summary>
        public Color ReceiverBackColor
        {
            get => _receiverBackColor;
            set
            {
                _receiverBackColor = value;
                OnPropertyChanged(nameof(ReceiverBackColor));
            }
        }

        /// <summary>
        /// เรื่อง. text
        /// </summary>
        public string Subject
        {
            get => _subject;
            set
            {
                _subject = value;
                OnPropertyChanged(nameof(Subject));
            }
        }
        /// <summary>
        /// เรื่อง. text color
        /// </summary>
        private Color _subjectTextColor = Color.Gray;
        /// <summary>
        /// เรื่อง. text color
        /// </summary>
        public Color SubjectTextColor
        {
            get => _subjectTextColor;
            set
            {
                _subjectTextColor = value;
                OnPropertyChanged(nameof(SubjectTextColor));
            }
        }
        /// <summary>
        /// เรื่อง. back color
        /// </summary>
        private Color _subjectBackColor = Color.WhiteSmoke;
        /// <summary>
        /// เรื่อง. back color
        /// </summary>
        public Color SubjectBackColor
        {
            get => _subjectBackColor;
            set
            {
                _subjectBackColor = value;
                OnPropertyChanged(nameof(SubjectBackColor));
            }
        }

        /// <summary>
        /// สิ่งที่ส่งมาด้วย
        /// </summary>
        public string Detail
        {
            get => _detail;
            set
            {
                _detail = value;
                OnPropertyChanged(nameof(Detail));
            }
        }
        /// <summary>
        /// สิ่งที่ส่งมาด้วย text color
        /// </summary>
        private Color _detailTextColor = Color.Gray;
        /// <summary>
        /// สิ่งที่ส่งมาด้วย text color
        /// </summary>
        public Color DetailTextColor
        {
            get => _detailTextColor;
            set
            {
                _detailTextColor = value;
                OnPropertyChanged(nameof(DetailTextColor));
            }
        }
        /// <summary>
        /// สิ่งที่ส่งมาด้วย back color
        /// </summary>
        private Color _detailBackColor = Color.WhiteSmoke;
        /// <summary>
        /// สิ่งที่ส่งมาด้วย back color
        /// </summary>
        public Color DetailBackColor
        {
            get => _detailBackColor;
            set
            {
                _detailBackColor = value;
                OnPropertyChanged(nameof(DetailBackColor));
            }
        }

        /// <summary>
        /// ผู้รับมอบ text
        /// </summary>
        public string ReceiverOfficerText
        {
            get => _receiverOfficerText;
            set
            {
                _receiverOfficerText = value;
                OnPropertyChanged(nameof(ReceiverOfficerText));
            }
        }
        /// <summary>
        /// ผู้รับมอบ text color
        /// </summary>
        private Color _receiverOfficerTextColor = Color.Gray;
        /// <summary>
        /// ผู้รับมอบ text color
        /// </summary>
        public Color ReceiverOfficerTextColor
        {
            get => _receiverOfficerTextColor;
            set
            {
                _receiverOfficerTextColor = value;
                OnPropertyChanged(nameof(ReceiverOfficerTextColor));
            }
        }
        /// <summary>
        /// ผู้รับมอบ icon
        /// </summary>
        public string ReceiverOfficerIcon
        {
            get => _receiverOfficerIcon;
            set
            {
                _receiverOfficerIcon = value;
                OnPropertyChanged(nameof(ReceiverOfficerIcon));
            }
        }
        /// <summary>
        /// ผู้รับมอบ icon color
        /// </summary>
        private Color _receiverOfficerIconColor = Color.Gray;
        /// <summary>
        /// ผู้รับมอบ icon color
        /// </summary>
        public Color ReceiverOfficerIconColor
        {
            get => _receiverOfficerIconColor;
            set
            {
                _receiverOfficerIconColor = value;
                OnPropertyChanged(nameof(ReceiverOfficerIconColor));
            }
        }
        /// <summary>
        /// ผู้รับมอบ back color
        /// </summary>
        private Color _reciverOfficerBackColor = Color.WhiteSmoke;
        /// <summary>
        /// ผู้รับมอบ back color
        /// </summary>
        public Color ReceiverOfficerBackColor
        {
            get => _reciverOfficerBackColor;
            set
            {
                _reciverOfficerBackColor = value;
                OnPropertyChanged(nameof(ReceiverOfficerBackColor));
            }
        }
        /// <summary>
        /// Selected Receiver
        /// </summary>
        public ERPActor SelectedReceiver
        {
            get => _selectedReceiver;
            set
            {
                // Unlike SelectedOrganization and SelectedOrganizationDivision, this setter clears
                // nothing else.
                _selectedReceiver = value;
                OnPropertyChanged(nameof(SelectedReceiver));
                ReceiverOfficerText = value == null ? null : value.Name;
                // The text turns black whenever a receiver is set, even outside edit mode. When
                // edit mode toggles, UpdateEnabledStyle overwrites this color based on edit mode
                // and the organization.
                ReceiverOfficerTextColor = value != null ? Color.Black : Color.Gray;
                UpdateReceiverIcon();
            }
        }
        private void UpdateReceiverIcon()
        {
            // The clear icon needs both a receiver and an organization. With a receiver but no
            // organization, the chevron stays shown.
            ReceiverOfficerIcon = IsEdit ? _selectedReceiver != null && _selectedOrganization != null ? "fas-times" : "fas-chevron-down" : null;
            ReceiverOfficerIconColor = !IsEdit ? default : _selectedReceiver != null && _selectedOrganization != null ? Color.Red : Color.Gray;
        }
        /// <summary>
        /// Select receiver command
        /// </summary>
        public ICommand ReceiverOfficerSelectCommand => new Command(() =>
        {
            if (_isEdit)
            {
                CheckLoadReceiverAndPushPage();
            }
        });
        /// <summary>
        /// Toggle receiver command
        /// </summary>
        public ICommand ReceiverOfficerToggleCommand => new Command(() =>
        {
            if (_isEdit)
            {
                if (_selectedReceiver == null)
                {
                    CheckLoadReceiverAndPushPage();
                }
                else
                {
                    SelectedReceiver = null;
                }
            }
        });

        List<ERPActor> _receivers = new List<ERPActor>();
        /// <summary>
        /// Check load receiver data and push receiver page
        /// </summary>
        private async void CheckLoadReceiverAndPushPage()
        {
            // Without an organization there is nothing to load the receivers by, so the tap is
            // ignored and no page is pushed.
            if (_selectedOrganization == null) return;
            // The receiver cache is keyed by organization Id. For example, after a load for org 7,
            // reopening under org 7 reuses the list, while switching to org 9 fetches again. The
            // key and the list are updated only when the call returns Result 0.
            if (!_lastReceiverOrgId.HasValue || _lastReceiverOrgId != _selectedOrganization.Id)
            {
                IsLoading = true;
                var r = await ErpApiServices.GetAssetRequisitonReceiveOfficerListAsync(_selectedOrganization.Id);
                IsLoading = false;
                if (r != null && r.Result == 0)
                {
                    _lastReceiverOrgId = _selectedOrganization.Id;
                    _receivers = r.Data;
                }
            }
            // The page gets the cached list by reference. It is the list object returned by the
            // service on the last successful call.
            var personSelectPage = new ActorListPage(AppResource.Receiver, _receivers);
            personSelectPage.ActorSelected += ActorSelectPage_ReceiverSelected;
            OnPushPage?.Invoke(this, personSelectPage);
        }
        /// <summary>
        /// Person selected
        /// </summary>
        private void ActorSelectPage_ReceiverSelected(object sender, ERPActor e)
        {
            SelectedReceiver = e;
        }

        /// <summary>
        /// ผู้ส่งมอบ text
        /// </summary>
        public string SenderOfficerText
        {
            get => _senderOfficerText;
            set
            {
                _senderOfficerText = value;
                OnPropertyChanged(nameof(SenderOfficerText));
            }
        }
        /// <summary>
        /// ผู้ส่งมอบ text color
        /// </summary>
        private Color _senderOfficerTextColor = Color.Gray;
        /// <summary>
        /// ผู้ส่งมอบ text color
        /// </summary>
        public Color SenderOfficerTextColor
        {
            get => _senderOfficerTextColor;
            set
            {
                _senderOfficerTextColor = value;
                OnPropertyChanged(nameof(SenderOfficerTextColor));
            }
        }
        /// <summary>
        /// ผู้ส่งมอบ icon
        /// </summary>
        public string SenderOfficerIcon
        {
            get => _senderOfficerIcon;
            set
            {
                _senderOfficerIcon = value;
                OnPropertyChanged(nameof(SenderOfficerIcon));
            }
        }
        /// <summary>
        /// ผู้ส่งมอบ icon color
        /// </summary>
        private Color _senderOfficerIconColor = Color.Gray;
        /// <summary>
        /// ผู้ส่งมอบ icon color
        /// </summary>
        public Color SenderOfficerIconColor
        {
            get => _senderOfficerIconColor;
            set
            {
                _senderOfficerIconColor = value;
                OnPropertyChanged(nameof(SenderOfficerIconColor));
            }
        }
        /// <summary>
        /// ผู้ส่งมอบ back color
        /// </summary>
        private Color _senderOfficerBackColor = Color.WhiteSmoke;
        /// <summary>
        /// ผู้ส่งมอบ back color
        /// </summary>
        public Color SenderOfficerBackColor
        {
            get => _senderOfficerBackColor;
            set
            {
                _senderOfficerBackColor = value;
                OnPropertyChanged(nameof(SenderOfficerBackColor));
            }
        }
        /// <summary>
        /// Selected Sender
        /// </summary>
        public ERPActor SelectedSender
        {
            get => _selectedSender;
            set
            {
                _selectedSender = value;
                OnPropertyChanged(nameof(SelectedSender));
                // Same pattern as SelectedReceiver: the name becomes the text and the color turns
                // black when set. UpdateEnabledStyle has the final say on the color whenever edit
                // mode toggles.
                SenderOfficerText = value == null ? null : value.Name;
                SenderOfficerTextColor = value != null ? Color.Black : Color.Gray;
                UpdateSenderIcon();
            }
        }
        private void UpdateSenderIcon()
        {
            // Same icon rule as UpdateOrganizationIcon, but without the organization dependency
            // that the receiver icon has.
            SenderOfficerIcon = IsEdit ? _selectedSender != null ? "fas-times" : "fas-chevron-down" : null;
            SenderOfficerIconColor = !IsEdit ? default : _selectedSender != null ? Color.Red : Color.Gray;
        }
        /// <summary>
        /// Select sender command
        /// </summary>
        public ICommand SenderOfficerSelectCommand => new Command(() =>
        {
            if (_isEdit)
            {
                CheckLoadSenderAndPushPage();
            }
        });
        /// <summary>
        /// Toggle sender command
        /// </summary>
        public ICommand SenderOfficerToggleCommand => new Command(() =>
        {
            if (_isEdit)
            {
                if (_selectedSender == null)
                {
                    CheckLoadSenderAndPushPage();
                }
                else
                {
                    SelectedSender = null;
                }
            }
        });

        List<ERPActor> _senders = new List<ERPActor>();
        /// <summary>
        /// Check load sender data and push sender page
        /// </summary>
        private async void CheckLoadSenderAndPushPage()
        {
            // The sender list does not depend on any other selection, so it is cached once for the
            // lifetime of the view model after the first successful load.
            if (!_senderLoaded)
            {
                IsLoading = true;
                var r = await ErpApiServices.GetAssetRequisitonSendOfficerListAsync();
                IsLoading = false;
                if (r != null && r.Result == 0)
                {
                    _senderLoaded = true;
                    _senders = r.Data;
                }
            }
            var personSelectPage = new ActorListPage(AppResource.Sender, _senders);
            personSelectPage.ActorSelected += ActorSelectPage_SenderSelected;
            OnPushPage?.Invoke(this, personSelectPage);
        }
        /// <summary>
        /// Person selected
        /// </summary>
        private void ActorSelectPage_SenderSelected(object sender, ERPActor e)
        {
            SelectedSender = e;
        }

        /// <summary>
        /// วันที่รับมอบ
        /// </summary>
        public DateTime? ReceiveDate
        {
            get => _receiveDate;
            set
            {
                // ReceiveDate is filled only by SetDataFromModel. Both service calls send whatever
                // value it holds.
                _receiveDate = value;
                OnPropertyChanged(nameof(ReceiveDate));
            }
        }
        /// <summary>
        /// วันที่รับมอบ text color
        /// </summary>
        private Color _receiveDateTextColor = Color.Gray;
        /// <summary>
        /// วันที่รับมอบ text color
        /// </summary>
        public Color ReceiveDateTextColor
        {
            get => _receiveDateTextColor;
            set
            {
                _receiveDateTextColor = value;
                OnPropertyChanged(nameof(ReceiveDateTextColor));
            }
        }
        /// <summary>
        /// วันที่รับมอบ back color
        /// </summary>
        private Color _receiveDateBackColor = Color.WhiteSmoke;
        /// <summary>
        /// วันที่รับมอบ back color
        /// </summary>
        public Color ReceiveDateBackColor
        {
            get => _receiveDateBackColor;
            set
            {
                _receiveDateBackColor = value;
                OnPropertyChanged(nameof(ReceiveDateBackColor));
            }
        }
        /// <summary>
        /// Enable receive date
        /// </summary>
        public bool ReceiveDateEnable
        {
            get => _receiveDateEnable;
            set
            {
                // UpdateEnabledStyle is the only writer in this class, and it assigns false.
                _receiveDateEnable = value;
                OnPropertyChanged(nameof(ReceiveDateEnable));
            }
        }

        /// <summary>
        /// ผู้มีอำนาจอนุมัติ text
        /// </summary>
        public string ApproverOfficerText
        {
            get => _approverOfficerText;
            set
            {
                _approverOfficerText = value;
                OnPropertyChanged(nameof(ApproverOfficerText));
            }
        }
        /// <summary>
        /// ผู้มีอำนาจอนุมัติ text color
        /// </summary>
        private Color _approverOfficerTextColor = Color.Gray;
        /// <summary>
        /// ผู้มีอำนาจอนุมัติ text color
        /// </summary>
        public Color ApproverOfficerTextColor
        {
            get => _approverOfficerTextColor;
            set
            {
                _approverOfficerTextColor = value;
                OnPropertyChanged(nameof(ApproverOfficerTextColor));
            }
        }
        /// <summary>
        /// ผู้มีอำนาจอนุมัติ icon
        /// </summary>
        public string ApproverOfficerIcon
        {
            get => _approverOfficerIcon;
            set
            {
                _approverOfficerIcon = value;
                OnPropertyChanged(nameof(ApproverOfficerIcon));
            }
        }
        /// <summary>
        /// ผู้มีอำนาจอนุมัติ icon color
        /// </summary>
        private Color _approverOfficerIconColor = Color.Gray;
        /// <summary>
        /// ผู้มีอำนาจอนุมัติ icon color
        /// </summary>
        public Color ApproverOfficerIconColor
        {
            get => _approverOfficerIconColor;
            set
            {
                _approverOfficerIconColor = value;
                OnPropertyChanged(nameof(ApproverOfficerIconColor));
            }
        }
        /// <summary>
        /// ผู้มีอำนาจอนุมัติ back color
        /// </summary>
        private Color _approverOfficerBackColor = Color.WhiteSmoke;
        /// <summary>
        /// ผู้มีอำนาจอนุมัติ back color
        /// </summary>
        public Color ApproverOfficerBackColor
        {
            get => _approverOfficerBackColor;
            set
            {
                _approverOfficerBackColor = value;
                OnPropertyChanged(nameof(ApproverOfficerBackColor));
            }
        }
        /// <summary>
        /// Selected Approver
        /// </summary>
        public ERPActor SelectedApprover
        {
            get => _selectedApprover;
            set
            {
                // This setter updates the text, color and icon first and raises its own change
                // notification last. The other Selected* setters notify before updating their
                // dependent fields.
                _selectedApprover = value;
                ApproverOfficerText = value == null ? null : value.Name;
                ApproverOfficerTextColor = value != null ? Color.Black : Color.Gray;
                UpdateApproverIcon();
                OnPropertyChanged(nameof(SelectedApprover));
            }
        }
        private void UpdateApproverIcon()
        {
            // Same icon rule as the sender icon, applied to the approver selection.
            ApproverOfficerIcon = IsEdit ? _selectedApprover != null ? "fas-times" : "fas-chevron-down" : null;
            ApproverOfficerIconColor = !IsEdit ? default : _selectedApprover != null ? Color.Red : Color.Gray;
        }
        /// <summary>
        /// Select approve command
        /// </summary>
        public ICommand ApproverOfficerSelectCommand => new Command(() =>
        {
            if (_isEdit)
            {
                CheckLoadApproverAndPushPage();
            }
        });
        /// <summary>
        /// Toggle approve command
        /// </summary>
        public ICommand ApproverOfficerToggleCommand => new Command(() =>
        {
            if (_isEdit)
            {
                if (_selectedApprover == null)
                {
                    CheckLoadApproverAndPushPage();
                }
                else
                {
                    SelectedApprover = null;
                }
            }
        });

        List<ERPActor> _approvers = new List<ERPActor>();
        /// <summary>
        /// Check load approver data and push approver page
        /// </summary>
        private async void CheckLoadApproverAndPushPage()
        {
            // The approver list has no parameters and is cached once with the same load-once rule
            // as the sender list.
            if (!_approverLoaded)
            {
                IsLoading = true;
                var r = await ErpApiServices.GetAssetRequisitonApproveOfficerListAsync();
                IsLoading = false;
                if (r != null && r.Result == 0)
                {
                    _approverLoaded = true;
                    _approvers = r.Data;
                }
            }
            var personSelectPage = new ActorListPage(AppResource.ApproverOfficer, _approvers);
            personSelectPage.ActorSelected += ActorSelectPage_ApproverSelected;
            OnPushPage?.Invoke(this, personSelectPage);
        }
        /// <summary>
        /// Person selected
        /// </summary>
        private void ActorSelectPage_ApproverSelected(object sender, ERPActor e)
        {
            SelectedApprover = e;
        }

        /// <summary>
        /// General admin director text
        /// </summary>
        public string GeneralAdminDirectorText
        {
            get => _generalAdminDirectorText;
            set
            {
                _generalAdminDirectorText = value;
                OnPropertyChanged(nameof(GeneralAdminDirectorText));
            }
        }
        /// <summary>
        /// General admin director text color
        /// </summary>
        private Color _generalAdminDirectorTextColor = Color.Gray;
        /// <summary>
        /// General admin director text color
        /// </summary>
        public Color GeneralAdminDirectorTextColor
        {
            get => _generalAdminDirectorTextColor;
            set
            {
                _generalAdminDirectorTextColor = value;
                OnPropertyChanged(nameof(GeneralAdminDirectorTextColor));
            }
        }
        /// <summary>
        /// General admin director back color
        /// </summary>
        private Color _generalAdminDirectorBackColor = Color.WhiteSmoke;
        /// <summary>
        /// General admin director back color
        /// </summary>
        public Color GeneralAdminDirectorBackColor
        {
            get => _generalAdminDirectorBackColor;
            set
            {
                _generalAdminDirectorBackColor = value;
                OnPropertyChanged(nameof(GeneralAdminDirectorBackColor));
            }
        }

        /// <summary>
        /// General admin director icon
        /// </summary>
        public string GeneralAdminDirectorIcon
        {
            get => _generalAdminDirectorIcon;
            set
            {
                _generalAdminDirectorIcon = value;
                OnPropertyChanged(nameof(GeneralAdminDirectorIcon));
            }
        }
        /// <summary>
        /// General admin director icon color
        /// </summary>
        public Color GeneralAdminDirectorIconColor
        {
            get => _generalAdminDirectorIconColor;
            set
            {
                _generalAdminDirectorIconColor = value;
                OnPropertyChanged(nameof(GeneralAdminDirectorIconColor));
            }
        }
        /// <summary>
        /// Selected general admin director
        /// </summary>
        public ERPActor SelectedGeneralAdminDirector
        {
            get => _selectedGeneralAdminDirector;
            set
            {
                // This setter changes only the text and icon. The text and back colors for this
                // field come solely from UpdateEnabledStyle.
                _selectedGeneralAdminDirector = value;
                OnPropertyChanged(nameof(SelectedGeneralAdminDirector));
                GeneralAdminDirectorText = value == null ? null : value.Name;
                UpdateGeneralAdminDirectorIcon();
            }
        }
        private void UpdateGeneralAdminDirectorIcon()
        {
            GeneralAdminDirectorIcon = IsEdit ? _selectedGeneralAdminDirector != null ? "fas-times" : "fas-chevron-down" : null;
            GeneralAdminDirectorIconColor = !IsEdit ? default : _selectedGeneralAdminDirector != null ? Color.Red : Color.Gray;
        }
        /// <summary>
        /// Select general admin director command
        /// </summary>
        public ICommand GeneralAdminDirectorSelectCommand => new Command(() =>
        {
            if (IsEdit)
            {
                CheckLoadGeneralAdminDirectorAndPushPage();
            }
        });
        /// <summary>
        /// Toggle general admin director command
        /// </summary>
        public ICommand GeneralAdminDirectorToggleCommand => new Command(() =>
        {
            if (IsEdit)
            {
                if (_selectedGeneralAdminDirector == null)
                {
                    CheckLoadGeneralAdminDirectorAndPushPage();
                }
                else
                {
                    SelectedGeneralAdminDirector = null;
                }
            }
        });
        List<ERPActor> _generalAdminDirectors = new List<ERPActor>();
        /// <summary>
        /// Check load general admin director data and push general admin director page
        /// </summary>
        private async void CheckLoadGeneralAdminDirectorAndPushPage()
        {
            // The general admin director list is also parameterless and follows the load-once
            // rule. After a successful load, later opens reuse it.
            if (!_generalAdminDirectorLoaded)
            {
                IsLoading = true;
                var r = await ErpApiServices.GetAssetRequisitionGeneralAdminDirectorList();
                IsLoading = false;
                if (r != null && r.Result == 0)
                {
                    _generalAdminDirectorLoaded = true;
                    _generalAdminDirectors = r.Data;
                }
            }
            var personSelectPage = new ActorListPage(AppResource.AssetRequisitionGeneralAdminDirector, _generalAdminDirectors);
            personSelectPage.ActorSelected += ActorSelectPage_GeneralAdminDirectorSelected;
            OnPushPage?.Invoke(this, personSelectPage);
        }
        /// <summary>
        /// General admin director selected
        /// </summary>
        private void ActorSelectPage_GeneralAdminDirectorSelected(object sender, ERPActor e)
        {
            SelectedGeneralAdminDirector = e;
        }

        /// <summary>
        /// Receiver director text
        /// </summary>
        public string ReceiverDirectorText
        {
            get => _receiverDirectorText;
            set
            {
                _receiverDirectorText = value;
                OnPropertyChanged(nameof(ReceiverDirectorText));
            }
        }
        /// <summary>
        /// Receiver director text color
        /// </summary>
        private Color _ReceiverDirectorTextColor = Color.Gray;
        /// <summary>
        /// Receiver director text color
        /// </summary>
        public Color ReceiverDirectorTextColor
        {
            get => _ReceiverDirectorTextColor;
            set
            {
                _ReceiverDirectorTextColor = value;
                OnPropertyChanged(nameof(ReceiverDirectorTextColor));
            }
        }
        /// <summary>
        /// Receiver director back color
        /// </summary>
        private Color _ReceiverDirectorBackColor = Color.WhiteSmoke;
        /// <summary>
        /// Receiver director back color
        /// </summary>
        public Color ReceiverDirectorBackColor
        {
            get => _ReceiverDirectorBackColor;
            set
            {
                _ReceiverDirectorBackColor = value;
                OnPropertyChanged(nameof(ReceiverDirectorBackColor));
            }
        }

        /// <summary>
        /// Receiver director icon
        /// </summary>
        public string ReceiverDirectorIcon
        {
            get => _ReceiverDirectorIcon;
            set
            {
                _ReceiverDirectorIcon = value;
                OnPropertyChanged(nameof(ReceiverDirectorIcon));
            }
        }
        /// <summary>
        /// Receiver director icon color
        /// </summary>
        public Color ReceiverDirectorIconColor
        {
            get => _ReceiverDirectorIconColor;
            set
            {
                _ReceiverDirectorIconColor = value;
                OnPropertyChanged(nameof(ReceiverDirectorIconColor));
            }
        }
        /// <summary>
        /// Selected receiver director
        /// </summary>
        public ERPActor SelectedReceiverDirector
        {
            get => _selectedReceiverDirector;
            set
            {
                _selectedReceiverDirector = value;
                OnPropertyChanged(nameof(SelectedReceiverDirector));
                // Clearing the organization or division assigns null here, which empties
                // ReceiverDirectorText and resets the icon to the chevron in edit mode.
                ReceiverDirectorText = value == null ? null : value.Name;
                UpdateReceiverDirectorIcon();
            }
        }
        private void UpdateReceiverDirectorIcon()
        {
            ReceiverDirectorIcon = IsEdit ? _selectedReceiverDirector != null ? "fas-times" : "fas-chevron-down" : null;
            ReceiverDirectorIconColor = !IsEdit ? default : _selectedReceiverDirector != null ? Color.Red : Color.Gray;
        }
        /// <summary>
        /// Select receiver director command
        /// </summary>
        public ICommand ReceiverDirectorSelectCommand => new Command(() =>
        {
            if (IsEdit)
            {
                // Both receiver director commands also require an organization. Without one,
                // tapping the field does nothing.
                if (_selectedOrganization != null)
                    CheckLoadReceiverDirectorAndPushPage();
            }
        });
        /// <summary>
        /// Toggle receiver director command
        /// </summary>
        public ICommand ReceiverDirectorToggleCommand => new Command(() =>
        {
            if (IsEdit)
            {
                if (_selectedOrganization != null)
                {
                    if (_selectedReceiverDirector == null)
                    {
                        CheckLoadReceiverDirectorAndPushPage();
                    }
                    else
                    {
                        SelectedReceiverDirector = null;
                    }
                }
            }
        });
        /// <summary>
        /// Receiver director cache. Its key, _receiverDirectorOrgId, holds a division Id when a
        /// division was selected and an organization Id otherwise.
        /// </summary>
        List<ERPActor> _ReceiverDirectors = new List<ERPActor>();
        /// <summary>
        /// Check load Receiver org director data and push receiver director page
        /// </summary>
        private async void CheckLoadReceiverDirectorAndPushPage()
        {
            // The method returns only when both the organization and the division are null. The
            // commands check the organization before calling it.
            if (_selectedOrganization == null && _selectedOrganizationDivision == null) return;

            // The division takes precedence as the key. For example, organization Id 5 with
            // division Id 12 loads by 12, and organization Id 8 with no division loads by 8.
            int loadId = _selectedOrganizationDivision != null ? _selectedOrganizationDivision.Id : _selectedOrganization.Id;
            // The list is reloaded only when no key is stored yet or the key differs from loadId.
            // Because the key changes only on Result 0, a failed load is retried on the next open.
            if (!_receiverDirectorOrgId.HasValue || _receiverDirectorOrgId != loadId)
            {
                IsLoading = true;
                var r = await ErpApiServices.GetAssetRequisitionReceiveDirectorList(loadId);
                IsLoading = false;
                if (r != null && r.Result == 0)
                {
                    _receiverDirectorOrgId = loadId;
                    _ReceiverDirectors = r.Data;
                }
            }
            var personSelectPage = new ActorListPage(AppResource.AssetRequisitionReceiverDirector, _ReceiverDirectors);
            personSelectPage.ActorSelected += ActorSelectPage_ReceiverDirectorSelected;
            OnPushPage?.Invoke(this, personSelectPage);
        }
        /// <summary>
        /// Person selected
        /// </summary>
        private void ActorSelectPage_ReceiverDirectorSelected(object sender, ERPActor e)
        {
            SelectedReceiverDirector = e;
        }

        /// <summary>
        /// Edit command
        /// </summary>
        public ICommand EditCommand => new Command(() =>
        {
            // Edit mode is entered only once, after the lists are loaded. Pressing the button
            // while loading or already editing is ignored.
            if (!IsLoading && !_isEdit)
            {
                CheckLoadSelectorDataAndSetIsEdit();
            }
        });
        /// <summary>
        /// Load all data and set is Edit
        /// </summary>
        private async void CheckLoadSelectorDataAndSetIsEdit()
        {
            // Unlike the pickers, this method keeps IsLoading true across the whole sequence of
            // calls. Save, cancel and the other guarded commands are blocked until every list has
            // been tried.
            IsLoading = true;

            if (!_organizationLoaded)
            {
                var r1 = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if (r1 != null && r1.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = r1.Data;
                }
            }
            // The stored organization is located by Id in the cached list. If the list failed to
            // load, or the Id is absent from it, the organization stays null. In add mode
            // _requisition is null, so every selection in this method ends up null.
            SelectedOrganization = _requisition == null ? null : _eRPOrganizations?.FirstOrDefault(x => x.Id == _requisition.ReceiveOrganizationId);

            if (_selectedOrganization != null)
            {
                // Receivers are preloaded for the matched organization, so that SelectedReceiver
                // can later be matched by Id. Without this load the lookup would search an empty
                // or stale list.
                if (!_lastReceiverOrgId.HasValue || _lastReceiverOrgId != _selectedOrganization.Id)
                {
                    var r6 = await ErpApiServices.GetAssetRequisitonReceiveOfficerListAsync(_selectedOrganization.Id);
                    if (r6 != null && r6.Result == 0)
                    {
                        _lastReceiverOrgId = _selectedOrganization.Id;
                        _receivers = r6.Data;
                    }
                }
            }

            // Divisions are loaded only when the organization Id is 5, the same value
            // AddRequisitionAsync and UpdateRequisitionAsync test when they require a division.
            if (_selectedOrganization != null && _selectedOrganization.Id == 5)
            {
                if (!_organizationDivsionLoaded)
                {
                    var r2 = await ErpApiServices.GetAssetRequisitionReceiveDivisionList();
                    if (r2 != null && r2.Result == 0)
                    {
                        _organizationDivsionLoaded = true;
                        _eRPOrganizationDivisions = r2.Data;
                    }
                }
            }
            // The SelectedOrganizationDivision setter clears the receiver and the receiver director
            // when the division Id changes. That is why the receiver is applied after it and the
            // receiver director only at the end of this sequence.
            SelectedOrganizationDivision = _requisition == null || !_requisition.ReceiveDivisionId.HasValue ? null : _eRPOrganizationDivisions?.FirstOrDefault(x => x.Id == _requisition.ReceiveDivisionId.Value);
            // A receiver Id absent from the loaded list leaves the selection null. Saving then
            // sends null for the receiver Id and name.
            SelectedReceiver = _requisition == null ? null : _receivers?.FirstOrDefault(x => x.Id == _requisition.ReceiveOfficerId);

            if (!_senderLoaded)
            {
                var r = await ErpApiServices.GetAssetRequisitonSendOfficerListAsync();
                if (r != null && r.Result == 0)
                {
                // Sender, approver and general admin director follow the same two steps: load once
                // if the flag is not set, then match the stored Id against the cached list.
                _senderLoaded = true;
                _senders = r.Data;
                }
            }
            SelectedSender = _requisition == null ? null : _senders?.FirstOrDefault(x => x.Id == _requisition.SendOfficerId);

            if (!_approverLoaded)
            {
                var r = await ErpApiServices.GetAssetRequisitonApproveOfficerListAsync();
                if (r != null && r.Result == 0)
                {
                    _approverLoaded = true;
                    _approvers = r.Data;
                }
            }
            SelectedApprover = _requisition == null ? null : _approvers?.FirstOrDefault(x => x.Id == _requisition.ApproveOfficerId);

            if (!_generalAdminDirectorLoaded)
            {
                var r = await ErpApiServices.GetAssetRequisitionGeneralAdminDirectorList();
                if (r != null && r.Result == 0)
                {
                    _generalAdminDirectorLoaded = true;
                    _generalAdminDirectors = r.Data;
                }
            }
            // The general admin director Id is optional on the model. A missing Id gives no
            // selection without searching the list.
            SelectedGeneralAdminDirector = _requisition == null || !_requisition.GeneralAdminDirectorId.HasValue ? null : _generalAdminDirectors?.FirstOrDefault(x => x.Id == _requisition.GeneralAdminDirectorId.Value);

            // Here, as in the picker, the receiver director list is keyed by the division Id when a
            // division is selected, otherwise by the organization Id. Both paths share
            // _receiverDirectorOrgId and _ReceiverDirectors, so whichever ran last decides whether
            // the other reloads.
            if (_selectedOrganization != null)
            {
                // The key follows the picker's rule, so a list loaded here is reused when the
                // picker opens for the same division or organization.
                int directorLoadId = _selectedOrganizationDivision != null ? _selectedOrganizationDivision.Id : _selectedOrganization.Id;
                if (!_receiverDirectorOrgId.HasValue || _receiverDirectorOrgId != directorLoadId)
                {
                    var r10 = await ErpApiServices.GetAssetRequisitionReceiveDirectorList(directorLoadId);
                    if (r10 != null && r10.Result == 0)
                    {
                        _receiverDirectorOrgId = directorLoadId;
                        _ReceiverDirectors = r10.Data;
                    }
                }
            }
            // This runs last, after the division setter has had its chance to clear the receiver
            // director. The assignment here therefore sticks.
            SelectedReceiverDirector = _requisition == null || !_requisition.ReceiveDirectorId.HasValue ? null : _ReceiverDirectors?.FirstOrDefault(x => x.Id == _requisition.ReceiveDirectorId.Value);

            // IsLoading is cleared before IsEdit is set. The IsEdit setter then restyles every
            // field and icon using the selections just matched.
            IsLoading = false;
            IsEdit = true;
        }
        /// <summary>
        /// Save command
        /// </summary>
        public ICommand SaveCommand => new Command(() =>
        {
            // Saving needs an existing requisition, since UpdateRequisitionAsync reads its Id and
            // Status. Add mode uses AddCommand instead.
            if (!IsLoading && _isEdit && _requisition != null)
            {
                UpdateRequisitionAsync();
            }
        });
        /// <summary>
        /// Cancel command
        /// </summary>
        public ICommand CancelCommand => new Command(() =>
        {
            if (!IsLoading && _isEdit)
            {
                // Leaving edit mode first restyles the fields to the read-only look.
                // SetDataFromModel then restores their texts from the model. The Selected* values
                // are left as they are; the next EditCommand matches them from the model again.
                IsEdit = false;
                SetDataFromModel();
            }
        });
        /// <summary>
        /// Add command
        /// </summary>
        public ICommand AddCommand => new Command(() =>
        {
            // AddCommand acts only in add mode, which the parameterless constructor sets up.
            if (!IsLoading && _isAdd)
            {
                AddRequisitionAsync();
            }
        });
        /// <summary>
        /// Asset command
        /// </summary>
        public ICommand AssetCommand => new Command(() =>
        {
            if (!IsLoading && _requisition != null)
            {
                // The item page receives the model and the read-only flag. The attachment command
                // below does the same with its own page.
                OnPushPage?.Invoke(this, new AssetRequisitionItemListPage(_requisition, _readOnly));
            }
        });
        /// <summary>
        /// Attachment command
        /// </summary>
        public ICommand AttachmentCommand => new Command(() =>
        {
            if (!IsLoading && _requisition != null)
            {
                OnPushPage?.Invoke(this, new AssetRequisitionAttachmentListPage(_requisition, _readOnly));
            }
        });
        /// <summary>
        /// Set data from _requisition
        /// </summary>
        private void SetDataFromModel()
        {
            // In add mode the document code starts from a fixed default. Otherwise it comes from
            // the model, and it is null while _requisition is null.
            DocumentCode = _isAdd ? "0601/พัสดุ" : _requisition?.DocumentCode;
            DocumentDate = _requisition?.DocumentDate;
            Code = _requisition?.Code;
            StatusText = _isAdd ? AppResource.AssetRequisitionN : _requisition?.DisplayStatus;
            // The organization text is built from the model's abbreviation and name fields
            // directly, not through SelectedOrganization. View mode therefore shows it without
            // loading the organization list.
            OrganizationText = $"{_requisition?.ReceiveOrganizationAbb} - {_requisition?.ReceiveOrganizationName}";
            // In add mode, Receiver, Subject and Detail start from fixed default texts. Otherwise
            // they come from the model.
            Receiver = _isAdd ? "สก./" : _requisition?.Receiver;
            Subject = _isAdd ? "ส่งมอบครุภัณฑ์สำนักงานให้อยู่ในความครอบครองของสำนัก เพื่อใช้ในการปฏิบัติงาน" : _requisition?.Subject;
            Detail = _isAdd ? "ส่วนบริหารงานพัสดุ ขอส่งมอบครุภัณฑ์สำนักงานให้อยู่ในความครอบครองของสำนัก เพื่อใช้ในการปฏิบัติงาน มีรายการ ดังนี้" : _requisition?.Detail;
            // The officer and director names come straight from the model's stored name fields.
            // The matching Selected* properties are not touched here.
            ReceiverOfficerText = _requisition?.ReceiveOfficerName;
            SenderOfficerText = _requisition?.SendOfficerName;
            ReceiveDate = _requisition?.ReceiveDate;
            ApproverOfficerText = _requisition?.ApproveOfficerName;
            // Division visibility here depends on the stored organization Id being 5, while the
            // organization setter uses HasDivision for the same property.
            IsOrganizationDivisionDisplay = _requisition != null && _requisition.ReceiveOrganizationId == 5;
            OrganizationDivisionText = $"{_requisition?.ReceiveDivisionNameAbb} - {_requisition?.ReceiveDivisionName}";
            GeneralAdminDirectorText = _requisition?.GeneralAdminDirectorName;
            ReceiverDirectorText = _requisition?.ReceiveDirectorName;
        }
        /// <summary>
        /// Update style for edit mode
        /// </summary>
        private void UpdateEnabledStyle()
        {
            // For every plain field, edit mode means black text on the default background and view
            // mode means Gray on WhiteSmoke. The picker icons are refreshed through their
            // Update*Icon methods.
            var editMode = _isEdit;
            DocumentCodeTextColor = editMode ? Color.Black : Color.Gray;
            DocumentCodeBackColor = editMode ? default : Color.WhiteSmoke;
            DocumentDateTextColor = editMode ? Color.Black : Color.Gray;
            DocumentDateBackColor = editMode ? default : Color.WhiteSmoke;
            // IsCodeEnable must be set before the two code colors, which read its backing field.
            // Reversing the order would style the code field from the previous mode.
            IsCodeEnable = editMode && !_isAdd;
            CodeTextColor = _isCodeEndble ? Color.Black : Color.Gray;
            CodeBackColor = _isCodeEndble ? default : Color.WhiteSmoke;
            OrganizationTextColor = editMode ? Color.Black : Color.Gray;
            OrganizationBackColor = editMode ? default : Color.WhiteSmoke;
            UpdateOrganizationIcon();
            ReceiverTextColor = editMode ? Color.Black : Color.Gray;
            ReceiverBackColor = editMode ? default : Color.WhiteSmoke;
            SubjectTextColor = editMode ? Color.Black : Color.Gray;
            SubjectBackColor = editMode ? default : Color.WhiteSmoke;
            DetailTextColor = editMode ? Color.Black : Color.Gray;
            DetailBackColor = editMode ? default : Color.WhiteSmoke;
            SenderOfficerTextColor = editMode ? Color.Black : Color.Gray;
            SenderOfficerBackColor = editMode ? default : Color.WhiteSmoke;
            UpdateSenderIcon();
            // The receiver officer field looks enabled only when an organization is chosen, in
            // line with the early return in CheckLoadReceiverAndPushPage.
            ReceiverOfficerTextColor = editMode && _selectedOrganization != null ? Color.Black : Color.Gray;
            ReceiverOfficerBackColor = editMode && _selectedOrganization != null ? default : Color.WhiteSmoke;
            UpdateReceiverIcon();
            // ReceiveDateEnable is assigned false before the two receive-date colors read it. In
            // every mode those colors therefore resolve to Gray and WhiteSmoke.
            ReceiveDateEnable = false;
            ReceiveDateTextColor = editMode && _receiveDateEnable ? Color.Black : Color.Gray;
            ReceiveDateBackColor = editMode && _receiveDateEnable ? default : Color.WhiteSmoke;
            ApproverOfficerTextColor = editMode ? Color.Black : Color.Gray;
            ApproverOfficerBackColor = editMode ? default : Color.WhiteSmoke;
            UpdateApproverIcon();
            OrganizationDivisionTextColor = editMode ? Color.Black : Color.Gray;
            OrganizationDivisionBackColor = editMode ? default : Color.WhiteSmoke;
            UpdateOrganizationDivisionIcon();
            GeneralAdminDirectorTextColor = editMode ? Color.Black : Color.Gray;
            GeneralAdminDirectorBackColor = editMode ? default : Color.WhiteSmoke;
            UpdateGeneralAdminDirectorIcon();
            // The receiver director field is styled by the organization alone here. The
            // organization and division setters apply the same colors based on their own values.
            ReceiverDirectorTextColor = _isEdit && _selectedOrganization != null ? Color.Black : Color.Gray;
            ReceiverDirectorBackColor = _isEdit && _selectedOrganization != null ? default : Color.WhiteSmoke;
            UpdateReceiverDirectorIcon();
        }

        /// <summary>
        /// Event raised when wanted to push page
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        /// <summary>
        /// Event raised when wanted to update
        /// </summary>
        public event EventHandler OnRequisitionUpdated;
        /// <summary>
        /// Event raised when wanted to Add
        /// </summary>
        public event EventHandler OnRequisitionAdded;

        /// <summary>
        /// The requisition must not be null, because its Id is read here. ReadOnly is first
        /// computed from the passed model's status. LoadDetailAsync then fetches a fresh copy,
        /// recomputes ReadOnly and fills the fields once the call returns.
        /// </summary>
        public AssetRequisitionDetailPageViewModel(ERPAssetRequisition requisition, bool readOnly = false)
        {
            _requisition = requisition;
            _clientReadonly = readOnly;
            UpdateReadOnly();
            LoadDetailAsync(_requisition.Id);
        }

        /// <summary>
        /// With no model yet, UpdateReadOnly sees a null status, which is not "N", so ReadOnly is
        /// true until the loaded requisition is applied.
        /// </summary>
        public AssetRequisitionDetailPageViewModel(int requisitionId, bool readOnly = false)
        {
            _clientReadonly = readOnly;
            UpdateReadOnly();
            LoadDetailAsync(requisitionId);
        }
        private void UpdateReadOnly()
        {
            // Editable only when the caller allowed it and the status is "N". For example,
            // readOnly false with status "N" gives false, readOnly false with any other status
            // gives true, and readOnly true always gives true.
            ReadOnly = _clientReadonly || _requisition?.Status != "N";
        }
        /// <summary>
        /// Create add model
        /// </summary>
        public AssetRequisitionDetailPageViewModel()
        {
            // IsAdd is set before IsEdit so that UpdateEnabledStyle, called from the IsEdit
            // setter, already sees add mode and keeps the code field disabled. SetDataFromModel
            // fills the add defaults. The loader then fetches the lists, clears every selection
            // and sets IsEdit again.
            _requisition = null;
            IsAdd = true;
            IsEdit = true;
            SetDataFromModel();
            CheckLoadSelectorDataAndSetIsEdit();
        }


        /// <summary>
        /// Load detail
        /// </summary>
        private async void LoadDetailAsync(int requisitionId)
        {
            IsLoading = true;
            // The fetch is keyed only by Id, and its IsLoading bracket blocks the guarded commands
            // until it returns.
            var r = await ErpApiServices.GetAssetRequisitionDetailAsync(requisitionId);
            IsLoading = false;
            // On a null response or null data, the current _requisition and ReadOnly are kept.
            // SetDataFromModel still runs with the current model.
            if (r != null && r.Data != null)
            {
                _requisition = r.Data;
                UpdateReadOnly();
            }
            SetDataFromModel();
        }
        /// <summary>
        /// Add Requisition
        /// </summary>
        private async void AddRequisitionAsync()
        {
            // Each missing required field adds its label with a leading dash. The PleaseInput
            // header is then inserted at index 0 and the lines are joined with newlines. For
            // example, an empty subject and detail produce three lines: the header, then the
            // subject label, then the detail label.
            var missingInput = new List<string>();
            if (string.IsNullOrEmpty(_documentCode))
                missingInput.Add($"-{AppResource.DocumentCode}");
            if (!_documentDate.HasValue)
                missingInput.Add($"-{AppResource.DocumentDate}");
            if(_selectedOrganization == null)
            {
                missingInput.Add($"-{AppResource.MinozoOrg}");
            }
            else if(_selectedOrganization.Id == 5 && _selectedOrganizationDivision == null)
            {
                missingInput.Add($"-{AppResource.MinozoDivision}");
            }
            if (string.IsNullOrEmpty(_subject))
                missingInput.Add($"-{AppResource.Subject}");
            if (string.IsNullOrEmpty(_detail))
                missingInput.Add($"-{AppResource.Detail}");
            // When anything is missing, the dialog is awaited and the method returns before
            // IsLoading is set or any service call is made.
            if(missingInput.Count > 0)
            {
                missingInput.Insert(0, AppResource.PleaseInput);
                var message = string.Join(Environment.NewLine, missingInput);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }
            IsLoading = true;
            // New requisitions are always sent with status "N". _documentDate.Value and
            // _selectedOrganization.Id are non-null here because validation passed. Optional
            // pickers send null Ids and names when nothing is selected.
            var r = await ErpApiServices.AddAssetRequisitonAsync(
                _code,
                "N",
                _documentCode,
                _documentDate.Value,
                _selectedOrganization.Id,
                _selectedOrganizationDivision?.Id,
                _receiver,
                _subject,
                _detail,
                _selectedReceiver?.Id,
                _selectedReceiver?.Name,
                _selectedSender?.Id,
                _selectedSender?.Name,
                _receiveDate,
                _selectedApprover?.Id,
                _selectedApprover?.Name,
                _selectedGeneralAdminDirector?.Id,
                _selectedReceiverDirector?.Id);
            IsLoading = false;
            // A null response produces no dialog and no event. Result 0 means success; any other
            // result shows the server message.
            if(r != null)
            {
                if(r.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetReuisitionSuccessfully, AppResource.Close);
                    // The event is raised only after the success dialog is dismissed, because
                    // DisplayAlert is awaited. This method leaves IsEdit and IsAdd unchanged.
                    OnRequisitionAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, r.Message, AppResource.Close);
                }
            }
        }
        /// <summary>
        /// Update Requisition
        /// </summary>
        private async void UpdateRequisitionAsync()
        {
            // The same checks as AddRequisitionAsync, so a record that fails them cannot be saved.
            var missingInput = new List<string>();
            if (string.IsNullOrEmpty(_documentCode))
                missingInput.Add($"-{AppResource.DocumentCode}");
            if (!_documentDate.HasValue)
                missingInput.Add($"-{AppResource.DocumentDate}");
            if (_selectedOrganization == null)
            {
                missingInput.Add($"-{AppResource.MinozoOrg}");
            }
            else if (_selectedOrganization.Id == 5 && _selectedOrganizationDivision == null)
            {
                missingInput.Add($"-{AppResource.MinozoDivision}");
            }
            if (string.IsNullOrEmpty(_subject))
                missingInput.Add($"-{AppResource.Subject}");
            if (string.IsNullOrEmpty(_detail))
                missingInput.Add($"-{AppResource.Detail}");
            if (missingInput.Count > 0)
            {
                missingInput.Insert(0, AppResource.PleaseInput);
                var message = string.Join(Environment.NewLine, missingInput);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }
            IsLoading = true;
            // The update keeps the requisition's current status and sends the edited values with
            // its Id.
            var r = await ErpApiServices.UpdateAssetRequisitonAsync(
                _requisition.Id,
                _code,
                _requisition.Status,
                _documentCode,
                _documentDate.Value,
                _selectedOrganization.Id,
                _selectedOrganizationDivision?.Id,
                _receiver,
                _subject,
                _detail, 
                _selectedReceiver?.Id,
                _selectedReceiver?.Name,
                _selectedSender?.Id,
                _selectedSender?.Name,
                _receiveDate,
                _selectedApprover?.Id,
                _selectedApprover?.Name,
                _selectedGeneralAdminDirector?.Id,
                _selectedReceiverDirector?.Id);
            IsLoading = false;
            if (r != null)
            {
                if (r.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetReuisitionSuccessfully, AppResource.Close);
                    // Edit mode ends first, restyling the fields. LoadDetailAsync then starts a
                    // reload without being awaited, so OnRequisitionUpdated is raised before the
                    // fresh data arrives.
                    IsEdit = false;
                    LoadDetailAsync(_requisition.Id);
                    OnRequisitionUpdated?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    // On a non-zero Result, the server message is shown and edit mode stays on, so
                    // the user can correct the values and save again.
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, r.Message, AppResource.Close);
                }
            }
        }
    }
}
