/*
 * View model for a page that creates, shows or edits one asset return form. The parameterless
 * constructor starts add mode with empty fields. The other constructors fetch a form by id through
 * ErpApiServices into _returnForm, and SetDataFromModel copies it into bindable properties.
 * Entering edit mode fetches the picker lists (organizations, source officers, directors,
 * officers, approvers, two head-officer lists), caches each behind a loaded flag, and maps the
 * form's stored ids onto selected actors. Each selection setter keeps its text, colors and
 * clear-or-dropdown icon in step, and the IsEdit setter repaints the editable fields. Navigation
 * goes out through OnPushPage; add and save validate required fields before calling the API.
 */
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetReturnFormDetailPageViewModel : BaseViewModel
    {
        /// <summary>
        /// Caller-forced read-only flag. UpdateReadOnly combines it with the form's status.
        /// </summary>
        bool _clientReadonly;
        /// <summary>
        /// Form currently shown. It is null in add mode, and in the id constructor until the fetch
        /// returns, so most members read it through ?.
        /// </summary>
        ERPAssetReturnForm _returnForm;

        private bool _isAdmin = false;
        private bool _isLoading = false;
        private bool _isEdit = false;
        private bool _isAdd = false;
        private bool _readOnly = false;
        private bool _isTypeIn = false;

        /// <summary>
        /// Add mode. IsAdd is set before SetDataFromModel so StatusText takes the new-form resource
        /// string. Setting IsEdit runs UpdateEnabledStyle, which paints the fields as editable and
        /// then returns early because there is no form. The selector load then preselects
        /// organization and source officer from the signed-in user, since there is no stored form.
        /// </summary>
        public AssetReturnFormDetailPageViewModel()
        {
            _returnForm = null;
            IsAdd = true;
            IsEdit = true;
            SetDataFromModel();

            CheckLoadSelectorDataAndSetIsEdit();
        }

        /// <summary>
        /// The passed form gives ReadOnly its first value and supplies the id to fetch. A
        /// successful fetch replaces it with the server copy. IsEdit stays false, so fields look
        /// disabled until EditCommand runs.
        /// </summary>
        public AssetReturnFormDetailPageViewModel(ERPAssetReturnForm assetReturnForm, bool readOnly = false)
        {
            _returnForm = assetReturnForm;
            _clientReadonly = readOnly;
            UpdateReadOnly();

            LoadDetailAsync(_returnForm.Id);
        }

        /// <summary>
        /// _returnForm is still null when UpdateReadOnly runs, and null?.Status != "N" is true.
        /// ReadOnly therefore starts true and is recomputed once the fetch returns a form.
        /// </summary>
        public AssetReturnFormDetailPageViewModel(int assetReturnFormId, bool readOnly = false)
        {
            _clientReadonly = readOnly;
            UpdateReadOnly();

            LoadDetailAsync(assetReturnFormId);
        }

        /// <summary>
        /// A null form counts as a status other than "N", so it is read-only.
        /// </summary>
        void UpdateReadOnly()
        {
            ReadOnly = _clientReadonly || _returnForm?.Status != "N"; // N = ยังไม่ยืนยัน สามารถแก้ไขได้
        }

        /// <summary>
        /// Declared async void because constructors cannot await it, so callers get no completion
        /// signal. If the result or its Data is null, _returnForm keeps its previous value, which
        /// may be null, and SetDataFromModel then shows empty fields.
        /// </summary>
        private async void LoadDetailAsync(int ReturnFormId)
        {
            IsLoading = true;
            var result = await ErpApiServices.GetAssetReturnFormDetailAsync(ReturnFormId);
            IsLoading = false;

            if (result != null && result.Data != null)
            {
                _returnForm = result.Data;
                UpdateReadOnly();
            }
            // The lifted comparison is false when ItemDatas is null. The type picker is hidden
            // only for an existing, empty item list while editing. For example, Count 0 with
            // IsEdit true hides it, Count 3 shows it, and a null list shows it.
            if (_returnForm?.ItemDatas?.Count <= 0 && IsEdit == true)
            {
                TransferTypeVisible = false;
            }
            else
            {
                TransferTypeVisible = true;
            }

            // Runs last so the displayed values come from the freshly fetched form.
            SetDataFromModel();
        }

        /// <summary>
        /// Repaints the editable fields from _isEdit: black text on the default background when
        /// editable, gray on WhiteSmoke otherwise. Each Update*Icon call is repeated here because
        /// icons also depend on _isEdit. It runs from the IsEdit setter and after the item list
        /// page reports a change.
        /// </summary>
        private void UpdateEnabledStyle()
        {
            bool IsEnabled = _isEdit;
            TransferDateTextColor = IsEnabled ? Color.Black : Color.Gray;
            TransferDateBackColor = IsEnabled ? default : Color.WhiteSmoke;
            SourceOfficerFullNameTextColor = IsEnabled ? Color.Black : Color.Gray;
            SourceOfficerFullNameBackColor = IsEnabled ? default : Color.WhiteSmoke;
            UpdateSourceOfficerFullNameIcon();

            // Admin can Select
            OrganizationTextColor = IsEnabled && _isAdmin ? Color.Black : Color.Gray;
            // Director and officer colors set here take the place of the organization-dependent
            // colors the SelectedOrganization setter gave them.
            OrganizationBackColor = IsEnabled && _isAdmin ? default : Color.WhiteSmoke;
            UpdateOrganizationIcon();

            SourceDivisionNameTextColor = IsEnabled ? Color.Black : Color.Gray;
            SourceDivisionNameBackColor = IsEnabled ? default : Color.WhiteSmoke;
            UpdateSourceDivisionNameIcon();

            PhoneTextColor = IsEnabled ? Color.Black : Color.Gray;
            PhoneBackColor = IsEnabled ? default : Color.WhiteSmoke;



            ReasonTextColor = IsEnabled ? Color.Black : Color.Gray;
            ReasonBackColor = IsEnabled ? default : Color.WhiteSmoke;

            DirectorTextColor = IsEnabled ? Color.Black : Color.Gray;
            DirectorBackColor = IsEnabled ? default : Color.WhiteSmoke;
            UpdateDirectorIcon();

            ApproverTextColor = IsEnabled ? Color.Black : Color.Gray;
            ApproverBackColor = IsEnabled ? default : Color.WhiteSmoke;
            UpdateApproverIcon();

            OfficerTextColor = IsEnabled ? Color.Black : Color.Gray;
            OfficerBackColor = IsEnabled ? default : Color.WhiteSmoke;
            UpdateOfficerIcon();

            HeadOfficerTextColor = IsEnabled ? Color.Black : Color.Gray;
            HeadOfficerBackColor = IsEnabled ? default : Color.WhiteSmoke;
            UpdateHeadOfficerIcon();

            HeadOfficerGATextColor = IsEnabled ? Color.Black : Color.Gray;
            HeadOfficerGABackColor = IsEnabled ? default : Color.WhiteSmoke;
            UpdateHeadOfficerGAIcon();

            AttachmentTextColor = IsEnabled ? Color.Black : Color.Gray;
            AttachmentBackColor = IsEnabled ? default : Color.WhiteSmoke;

            // With no form (add mode), TransferTypeVisible keeps its last value, which starts as
            // false.
            if (_returnForm == null) return;
            // Same rule as in LoadDetailAsync. It is rerun here so that toggling edit mode or
            // changing items on the item page updates the type picker.
            if (_returnForm?.ItemDatas?.Count <= 0 && IsEdit == true)
            {
                TransferTypeVisible = false;
            }
            else
            {
                TransferTypeVisible = true;
            }
        }

        /// <summary>
        /// Copies form values into the display properties; with a null form most become null. It
        /// sets texts, not the Selected* actors, which CheckLoadSelectorDataAndSetIsEdit resolves
        /// from ids. CancelCommand calls it again to restore the shown texts.
        /// </summary>
        private void SetDataFromModel()
        {
            // The admin flag gates the organization picker and its icon.
            IsAdmin = App.IsERPAdmin;

            Code = _returnForm?.Code;
            TransferDate = _returnForm?.TransferDate;
            // In add mode the status reads from the resource string, because a new form has no
            // DisplayStatus.
            StatusText = _isAdd ? AppResource.AssetReturnStatusN : _returnForm?.DisplayStatus;
            TransferType = _returnForm?.TransferType;
            SourceOfficerFullNameText = _returnForm?.SourceOfficerFullName;


            // Defaults to "I" when there is no form or no stored type, so add mode starts in the
            // type-in branch. Each assignment runs the setter, which starts the matching list
            // load.
            TransferType = _returnForm?.TransferType ?? "I";
            // The division picker is shown here only when the stored organization id equals 5. The
            // SelectedOrganization setter later recomputes the same flag from the abbreviation
            // instead.
            IsSourceOrganizationDivisionDisplay = _returnForm != null && _returnForm.SourceOrganizationId == 5;// สก.
            PositionName = _returnForm?.PositionName;
            // Null parts interpolate as empty strings, so a new form shows " - ". Abbreviation "X"
            // with name "Y" shows "X - Y".
            OrganizationText = $"{_returnForm?.SourceOrganizationAbb} - {_returnForm?.SourceOrganizationName}";
            SourceDivisionNameText = _returnForm?.SourceDivisionName;
            Phone = _returnForm?.Phone;
            Reason = _returnForm?.Reason;
            // Copies into a new collection and falls back to an empty one, so Attachments is not
            // null after this method.
            Attachments = _returnForm != null && _returnForm.FileDatas != null && _returnForm.FileDatas.Count() > 0 ?
                new ObservableCollection<ERPAssetAttachment>(_returnForm.FileDatas) :
                new ObservableCollection<ERPAssetAttachment>();

            DirectorText = _returnForm?.DirectorName;

            ApproverText = _returnForm?.ApproverName;

            OfficerText = _returnForm?.OfficerName;

            // ถ้าเป็นการคืน รับเข้า ให้ผู้สร้างใบคืนเลือกผู้รองปกติ
            // ถ้าเป็นการคืน เบิกจ่าย ให้ปลัด ผอ คห เลือก
            HeadOfficerText = _returnForm?.HeadOfficerName;
        }

        /// <summary>
        /// Checks the backing fields, so values must arrive through the properties or pickers. Each
        /// missing value adds a "-label" line. If any are missing, one alert shows them under the
        /// PleaseInput header and the method stops without calling the API. For example, a missing
        /// date and reason give three lines: header, date label, reason label.
        /// </summary>
        private async void AddReturnFormAsync()
        {
            var ErrorMessageList = new List<string>();

            if (_transferDate == null)
            {
                ErrorMessageList.Add($"-{AppResource.ReturnForm_Date}");
            }
            if (string.IsNullOrEmpty(_transferType))
            {
                ErrorMessageList.Add($"-{AppResource.TransferType_Borrow}");
            }
            if (_selectedSourceOfficerFullName == null)
            {
                ErrorMessageList.Add($"-{AppResource.ReturnForm_Name}");
            }
            if (string.IsNullOrEmpty(_reason))
            {
                ErrorMessageList.Add($"-{AppResource.Reason}");
            }
            if (_selectedOrganization == null)
            {
                ErrorMessageList.Add($"-{AppResource.Director}");
            }


            if (ErrorMessageList.Count > 0)
            {
                ErrorMessageList.Insert(0, AppResource.PleaseInput);
                var msg = String.Join(Environment.NewLine, ErrorMessageList);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, msg, AppResource.Close);
                return;
            }

            // The form takes a single head-officer id. Type "I" sends the type-in selection and
            // any other type sends the GA selection; the other selection is not sent.
            int? selectedHeadOfficerId = _transferType == "I" ? _selectedHeadOfficer?.Id : _selectedHeadOfficerGA?.Id;

            IsLoading = true;
            // _transferDate.Value cannot be null here because the validation above returns in that
            // case. Code is passed as it stands, which is null for a form created in add mode.
            var result = await ErpApiServices.AddAssetReturnFormAsync(
                _code,
                _transferDate.Value,
                _transferType,
                _selectedSourceOfficerFullName?.Id,
                _positionName,
                _selectedOrganization?.Id,
                _selectedSourceDivisionName?.Name,
                _phone,
                _reason,
                _selectedDirector?.Id,
                _selectedApprover?.Id,
                _selectedOfficer?.Id,
                selectedHeadOfficerId
                );
            // Loading is cleared before the result is checked. A null result ends the method with
            // no message.
            IsLoading = false;
            if (result != null)
            {
                // A Result of 0 means success; any other value shows the server's Message.
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetReturnFormSuccessfully, AppResource.Close);

                    // Lets the host react to the new form. This view model does not leave add mode
                    // itself.
                    OnReturnFormAdded?.Invoke(this, new EventArgs());
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Same validation as add, then sends the stored form id with the edited fields. It is
        /// reached only through SaveCommand, which requires an existing form.
        /// </summary>
        private async void UpdateReturnFormAsync()
        {
            var ErrorMessageList = new List<string>();

            if (_transferDate == null)
            {
                ErrorMessageList.Add($"-{AppResource.ReturnForm_Date}");
            }
            if (string.IsNullOrEmpty(_transferType))
            {
                ErrorMessageList.Add($"-{AppResource.TransferType_Borrow}");
            }
            if (_selectedSourceOfficerFullName == null)
            {
                ErrorMessageList.Add($"-{AppResource.ReturnForm_Name}");
            }
            if (string.IsNullOrEmpty(_reason))
            {
                ErrorMessageList.Add($"-{AppResource.Reason}");
            }

            if (_selectedOrganization == null)
            {
                ErrorMessageList.Add($"-{AppResource.Director}");
            }


            if (ErrorMessageList.Count > 0)
            {
                ErrorMessageList.Insert(0, AppResource.PleaseInput);
                var msg = String.Join(Environment.NewLine, ErrorMessageList);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, msg, AppResource.Close);
                return;
            }

            IsLoading = true;
            // Same head-officer choice by transfer type as in the add path.
            int? selectedHeadOfficerId = _transferType == "I" ? _selectedHeadOfficer?.Id : _selectedHeadOfficerGA?.Id;
            var result = await ErpApiServices.UpdateAssetReturnFormAsync(
                _returnForm?.Id,
                _code,
                _transferDate.Value,
                _transferType,
                _selectedSourceOfficerFullName?.Id,
                _positionName,
                _selectedOrganization?.Id,
                _selectedSourceDivisionName?.Name,
                _phone,
                _reason,
                _selectedDirector?.Id,
                _selectedApprover?.Id,
                _selectedOfficer?.Id,
                selectedHeadOfficerId
                );
            IsLoading = false;
            if (result != null)
            {
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetReturnFormSuccessfully, AppResource.Close);
                    // Leaving edit mode first repaints the fields as disabled. LoadDetailAsync
                    // then refetches so status and texts reflect the server. It is not awaited, so
                    // OnReturnFormUpdated fires before that reload finishes.
                    IsEdit = false;
                    LoadDetailAsync(_returnForm.Id);
                    OnReturnFormUpdated?.Invoke(this, new EventArgs());
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }


        /// <summary>
        /// The view model never navigates itself; each picker or sub-page is handed to the
        /// subscriber to push. With no subscriber, the select and open commands do nothing visible.
        /// </summary>
        public event EventHandler<Page> OnPushPage;
        public event EventHandler OnReturnFormUpdated;
        public event EventHandler OnReturnFormAdded;
        #region Properties

        public bool IsAdmin
        {
            get
            {
                return _isAdmin;
            }
            set
            {
                _isAdmin = value;
                OnPropertyChanged(nameof(IsAdmin));
            }
        }

        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
        }

        /// <summary>
        /// Besides notifying, the setter calls UpdateEnabledStyle, so every change of mode repaints
        /// the field colors and icons.
        /// </summary>
        public bool IsEdit
        {
            get
            {
                return _isEdit;
            }
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
                UpdateEnabledStyle();
            }
        }

        /// <summary>
        /// Read by SetDataFromModel for the status text and by AddCommand as its gate.
        /// </summary>
        public bool IsAdd
        {
            get
            {
                return _isAdd;
            }
            set
            {
                _isAdd = value;
                OnPropertyChanged(nameof(IsAdd));
            }
        }

        /// <summary>
        /// Passed to the item list and attachment pages when they are opened.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return _readOnly;
            }
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        /// <summary>
        /// Set only by the TransferType setter. It picks which head-officer chain, and whether the
        /// approver, applies.
        /// </summary>
        public bool IsTypeIn
        {
            get
            {
                return _isTypeIn;
            }
            set
            {
                _isTypeIn = value;
                OnPropertyChanged(nameof(IsTypeIn));
            }
        }


        private bool _isSourceOrganizationDivisionDisplay = false;
        /// <summary>
        /// Set from two rules: the stored organization id in SetDataFromModel and the selected
        /// organization's abbreviation in its setter.
        /// </summary>
        public bool IsSourceOrganizationDivisionDisplay
        {
            get
            {
                return _isSourceOrganizationDivisionDisplay;
            }
            set
            {
                _isSourceOrganizationDivisionDisplay = value;
                OnPropertyChanged(nameof(IsSourceOrganizationDivisionDisplay));
            }
        }


        private bool _transferTypeVisible = false;
        /// <summary>
        /// Recomputed from the item count and edit mode in LoadDetailAsync and UpdateEnabledStyle.
        /// </summary>
        public bool TransferTypeVisible
        {
            get
            {
                return _transferTypeVisible;
            }
            set
            {
                _transferTypeVisible = value;
                OnPropertyChanged(nameof(TransferTypeVisible));
            }
        }

        #endregion

        /// <summary>
        /// Every read of these command properties builds a new Command. Edit mode is switched on at
        /// the end of the selector load, so IsEdit becomes true only after the lists have been
        /// fetched.
        /// </summary>
        public ICommand EditCommand =>
            new Command(() =>
            {
                if (!_isLoading && !_isEdit)
                {
                    CheckLoadSelectorDataAndSetIsEdit();
                }
            });

        /// <summary>
        /// Save needs an existing form, so it is ignored in add mode.
        /// </summary>
        public ICommand SaveCommand =>
            new Command(() =>
            {
                if (!_isLoading && _isEdit && _returnForm != null)
                {
                    UpdateReturnFormAsync();
                }
            });

        /// <summary>
        /// Leaves edit mode, then re-copies the stored form's values into the shown texts.
        /// Assigning TransferType there also starts the type-specific list load again.
        /// </summary>
        public ICommand CancelCommand =>
            new Command(() =>
            {
                if (!_isLoading && _isEdit)
                {
                    IsEdit = false;

                    SetDataFromModel();
                }
            });

        /// <summary>
        /// Works only in add mode and not while a request is running.
        /// </summary>
        public ICommand AddCommand =>
            new Command(() =>
            {
                if (!_isLoading && _isAdd)
                {
                    AddReturnFormAsync();
                }
            });

        /// <summary>
        /// Opens the item list with the current read-only flag. The item-updated handler reruns
        /// UpdateEnabledStyle so the type picker's visibility follows the new item count. Each open
        /// subscribes on a new page instance.
        /// </summary>
        public ICommand AssetCommand =>
            new Command(() =>
            {
                if (!_isLoading && _returnForm != null)
                {
                    var page = new AssetReturnFormItemListPage(_returnForm, _readOnly);
                    page.OnItemUpdated += Page_OnItemUpdated;
                    OnPushPage?.Invoke(this, page);
                }
            });

        /// <summary>
        /// Recomputes colors, icons and TransferTypeVisible after items change on the item page.
        /// </summary>
        private void Page_OnItemUpdated(object sender, EventArgs e)
        {
            UpdateEnabledStyle();
        }

        /// <summary>
        /// Opens the attachment page for this form. The Attachments collection here is not reloaded
        /// when that page changes files.
        /// </summary>
        public ICommand AttachmentCommand =>
            new Command(() =>
            {
                if (!_isLoading && _returnForm != null)
                {
                    var page = new AssetChangeFormAttachmentListPage(_returnForm, _readOnly);
                    OnPushPage?.Invoke(this, page);
                }
            });


        /// <summary>
        /// Fetches each picker list in sequence and skips any already cached. It then preselects
        /// from the stored form's ids or, for a new form, from the signed-in user. Organization
        /// comes first because assigning it clears director and officer, and the director list
        /// depends on the chosen organization's id. IsEdit turns true only at the end.
        /// </summary>
        private async void CheckLoadSelectorDataAndSetIsEdit()
        {
            IsLoading = true;
            #region Organization
            if (!_organizationLoaded)
            {
                var result = await ErpApiServices.GetAssetTrackOrganizationAsync();
                if (result != null && result.Result == 0)
                {
                    _organizationLoaded = true;
                    _eRPOrganizations = result.Data;
                }
            }
            // With no form, the user's organization is used; if User is null, nothing is
            // preselected.
            var initialOrganizationId = _returnForm != null ? _returnForm.SourceOrganizationId : ErpApiServices.User?.OrganizationId;
            // FirstOrDefault yields null when the id is not in the list, including when the fetch
            // failed and the cached list is still empty.
            SelectedOrganization = initialOrganizationId != null ? _eRPOrganizations.FirstOrDefault(x => x.Id == initialOrganizationId.Value) : null;
            #endregion
            #region SourceDivisionName
            // The division list is fetched only for an existing form that shows the division
            // picker and has a division name. Matching is by name because the form stores only the
            // name, and saving sends the Name back.
            if (_returnForm != null && IsSourceOrganizationDivisionDisplay && !string.IsNullOrEmpty(_returnForm.SourceDivisionName))
            {
                if (!_sourceDivisionNameLoaded)
                {
                    var result = await ErpApiServices.GetAssetRequisitionReceiveDivisionList();
                    if (result != null && result.Result == 0)
                    {
                        _sourceDivisionNameLoaded = true;
                        _eRPSourceDivisionNames = result.Data;
                    }
                }
                SelectedSourceDivisionName = _eRPSourceDivisionNames?.FirstOrDefault(x => x.Name == _returnForm.SourceDivisionName);
            }
            #endregion
            #region SourceOfficerFullName
            if (!_sourceOfficerLoaded)
            {
                var result = await ErpApiServices.GetAssetReturnFormSourceOfficerListAsync();
                if (result != null && result.Result == 0)
                {
                    _sourceOfficerLoaded = true;
                    _eRPSourceOfficers = result.Data;
                }
            }
            var initialSourceOfficerFullName = _returnForm != null ? _returnForm.SourceOfficerId : ErpApiServices.User?.OfficerId;
            // Same pattern as organization: the stored source officer id, or the user's OfficerId
            // for a new form, matched against the cached list.
            SelectedSourceOfficerFullName = initialSourceOfficerFullName != null ? _eRPSourceOfficers.FirstOrDefault(x => x.Id == initialSourceOfficerFullName.Value) : null;
            #endregion
            #region Director
            if (_selectedOrganization != null)
            {
                // The director list belongs to one organization, so it is refetched whenever the
                // selected organization differs from the one it was loaded for.
                if (_OrganizationLoadedDirectorId == null || _OrganizationLoadedDirectorId.Value != _selectedOrganization.Id)
                {
                    var result = await ErpApiServices.GetAssetReturnFormDirectorListAsync(_selectedOrganization?.Id);
                    if (result != null && result.Result == 0)
                    {
                        _OrganizationLoadedDirectorId = _selectedOrganization.Id;
                        _directors = result.Data;
                    }
                }
            }
            // A director is preselected only from an existing form; add mode leaves it empty.
            var initialDirector = _returnForm?.DirectorId;
            SelectedDirector = initialDirector != null ? _directors?.FirstOrDefault(x => x.Id == initialDirector.Value) : null;
            #endregion

            #region Officer
            if (!_officerLoaded)
            {
                // The officer list is fetched with the fixed argument 5, independent of the
                // selected organization, and cached once.
                var result = await ErpApiServices.GetAssetTrackReturnFormOfficerAsync(5);
                if (result != null && result.Result == 0)
                {
                    _officerLoaded = true;
                    _officers = result.Data;
                }
            }
            var initialOfficer = _returnForm?.OfficerId;
            SelectedOfficer = initialOfficer != null ? _officers?.FirstOrDefault(x => x.Id == initialOfficer.Value) : null;
            #endregion

            // load detail
            if (_isTypeIn == true)
            {
                LoadDataTransferTypeIn();
            }
            else
            {
                LoadDataTransferTypeOut();
            }

            IsLoading = false;
            // Set last so UpdateEnabledStyle repaints with the final selections. Apart from the
            // parameterless constructor, this is the only place edit mode is switched on.
            IsEdit = true;
        }


        #region Code

        private string _code;
        /// <summary>
        /// Display value sent unchanged on add and update; it is empty for a form created in add
        /// mode.
        /// </summary>
        public string Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
        }
        #endregion

        #region TransferDate
        private DateTime? _transferDate;
        /// <summary>
        /// Required by both add and update; null fails validation.
        /// </summary>
        public DateTime? TransferDate
        {
            get
            {
                return _transferDate;
            }
            set
            {
                _transferDate = value;
                OnPropertyChanged(nameof(TransferDate));
            }
        }

        /// <summary>
        /// Starts in the disabled look (gray on WhiteSmoke) until UpdateEnabledStyle runs; the
        /// other color fields follow the same default.
        /// </summary>
        private Color _transferDateTextColor = Color.Gray;
        public Color TransferDateTextColor
        {
            get
            {
                return _transferDateTextColor;
            }
            set
            {
                _transferDateTextColor = value;
                OnPropertyChanged(nameof(TransferDateTextColor));
            }
        }

        private Color _transferDateBackColor = Color.WhiteSmoke;
        public Color TransferDateBackColor
        {
            get
            {
                return _transferDateBackColor;
            }
            set
            {
                _transferDateBackColor = value;
                OnPropertyChanged(nameof(TransferDateBackColor));
            }
        }
        #endregion

        #region StatusText

        private string _statusText;
        public string StatusText
        {
            get
            {
                return _statusText;
            }
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        #endregion

        #region TransferType
        private string _transferType;
        /// <summary>
        /// Each assignment, even of the same value, recomputes IsTypeIn and starts one list load.
        /// "I" runs the type-in loader; any other value, including null, runs the approver and GA
        /// head-officer loader.
        /// </summary>
        public string TransferType
        {
            get
            {
                return _transferType;
            }
            set
            {
                _transferType = value;
                OnPropertyChanged(nameof(TransferType));
                IsTypeIn = TransferType == "I" ? true : false;
                if (_isTypeIn == true)
                {
                    LoadDataTransferTypeIn();
                }
                else
                {
                    LoadDataTransferTypeOut();
                }
            }
        }
        #endregion

        #region SourceOfficerFullName
        private string _sourceOfficerFullNameText;
        public string SourceOfficerFullNameText
        {
            get
            {
                return _sourceOfficerFullNameText;
            }
            set
            {
                _sourceOfficerFullNameText = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameText));
            }
        }

        private Color _sourceOfficerFullNameTextColor = Color.Gray;
        public Color SourceOfficerFullNameTextColor
        {
            get
            {
                return _sourceOfficerFullNameTextColor;
            }
            set
            {
                _sourceOfficerFullNameTextColor = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameTextColor));
            }
        }

        private Color _sourceOfficerFullNameBackColor = Color.WhiteSmoke;
        public Color SourceOfficerFullNameBackColor
        {
            get
            {
                return _sourceOfficerFullNameBackColor;
            }
            set
            {
                _sourceOfficerFullNameBackColor = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameBackColor));
            }
        }

        private string _sourceOfficerFullNameIcon;
        public string SourceOfficerFullNameIcon
        {
            get
            {
                return _sourceOfficerFullNameIcon;
            }
            set
            {
                _sourceOfficerFullNameIcon = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameIcon));
            }
        }

        private Color _sourceOfficerFullNameIconColor;
        public Color SourceOfficerFullNameIconColor
        {
            get
            {
                return _sourceOfficerFullNameIconColor;
            }
            set
            {
                _sourceOfficerFullNameIconColor = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameIconColor));
            }
        }

        private ERPActor _selectedSourceOfficerFullName;
        /// <summary>
        /// Keeps the shown name, text color and icon in step with the chosen officer. This text
        /// color depends only on whether a value is chosen, not on edit mode.
        /// </summary>
        public ERPActor SelectedSourceOfficerFullName
        {
            get
            {
                return _selectedSourceOfficerFullName;
            }
            set
            {
                _selectedSourceOfficerFullName = value;
                OnPropertyChanged(nameof(SelectedSourceOfficerFullName));

                SourceOfficerFullNameText = value != null ? value.Name : null;
                SourceOfficerFullNameTextColor = value != null ? Color.Black : Color.Gray;
                UpdateSourceOfficerFullNameIcon();
            }
        }

        /// <summary>
        /// Icon rule shared by every picker: while editing, a red times icon when a value is chosen
        /// (the toggle clears it) and a gray chevron when empty (the toggle opens the picker).
        /// Outside edit mode there is no icon.
        /// </summary>
        private void UpdateSourceOfficerFullNameIcon()
        {
            SourceOfficerFullNameIcon = _isEdit ? (_selectedSourceOfficerFullName != null ? "fas-times" : "fas-chevron-down") : null;
            SourceOfficerFullNameIconColor = _isEdit ? (_selectedSourceOfficerFullName != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Select always opens the picker while editing. The toggle command below either opens it
        /// or clears the current value.
        /// </summary>
        public ICommand SourceOfficerFullNameSelectCommand =>
             new Command(() =>
             {
                 if (_isEdit)
                 {
                     CheckLoadSourceOfficerFullNameAndPushPage();
                 }
             });

        public ICommand SourceOfficerFullNameToggleCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    if (_selectedSourceOfficerFullName == null)
                    {
                        CheckLoadSourceOfficerFullNameAndPushPage();
                    }
                    else
                    {
                        SelectedSourceOfficerFullName = null;
                    }
                }
            });

        /// <summary>
        /// Set only after a successful fetch, so a failed fetch is retried on the next open.
        /// CheckLoadSelectorDataAndSetIsEdit shares this cache.
        /// </summary>
        bool _sourceOfficerLoaded = false;
        List<ERPActor> _eRPSourceOfficers = new List<ERPActor>();
        private async void CheckLoadSourceOfficerFullNameAndPushPage()
        {
            if (!_sourceOfficerLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormSourceOfficerListAsync();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _sourceOfficerLoaded = true;
                    _eRPSourceOfficers = result.Data;
                }
            }

            // Each open builds a new picker page and subscribes to it. The list passed may be
            // empty if no fetch has succeeded.
            var page = new ActorListPage(AppResource.ReturnForm_Name, _eRPSourceOfficers);
            page.ActorSelected += SourceOfficerSelectPage_SenderSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void SourceOfficerSelectPage_SenderSelected(object sender, ERPActor e)
        {
            // Routes the picker's choice through the setter so text, color and icon update.
            SelectedSourceOfficerFullName = e;
        }

        #endregion

        #region PositionName
        private string _positionName;
        /// <summary>
        /// Filled from the stored form and sent on save; it has no picker or colors of its own.
        /// </summary>
        public string PositionName
        {
            get
            {
                return _positionName;
            }
            set
            {
                _positionName = value;
                OnPropertyChanged(nameof(PositionName));
            }
        }
        #endregion
        #region Organization
        private string _organizationText;
        public string OrganizationText
        {
            get
            {
                return _organizationText;
            }
            set
            {
                _organizationText = value;
                OnPropertyChanged(nameof(OrganizationText));
            }
        }

        private Color _organizationTextColor = Color.Gray;
        public Color OrganizationTextColor
        {
            get
            {
                return _organizationTextColor;
            }
            set
            {
                _organizationTextColor = value;
                OnPropertyChanged(nameof(OrganizationTextColor));

            }
        }

        private Color _organizationBackColor = Color.WhiteSmoke;
        public Color OrganizationBackColor
        {
            get
            {
                return _organizationBackColor;
            }
            set
            {
                _organizationBackColor = value;
                OnPropertyChanged(nameof(OrganizationBackColor));
            }
        }

        private string _organizationIcon;
        public string OrganizationIcon
        {
            get
            {
                return _organizationIcon;
            }
            set
            {
                _organizationIcon = value;
                OnPropertyChanged(nameof(OrganizationIcon));
            }
        }

        private Color _organizationIconColor;
        public Color OrganizationIconColor
        {
            get
            {
                return _organizationIconColor;
            }
            set
            {
                _organizationIconColor = value;
                OnPropertyChanged(nameof(OrganizationIconColor));
            }
        }

        private ERPOrganization _selectedOrganization;
        /// <summary>
        /// Assigning a different organization clears director and officer first, because the
        /// director list depends on the organization. Those two fields are colored as enabled only
        /// in edit mode with an organization chosen. If the division picker is no longer shown, the
        /// chosen division is cleared.
        /// </summary>
        public ERPOrganization SelectedOrganization
        {
            get
            {
                return _selectedOrganization;
            }
            set
            {
                // Reassigning the same instance keeps the current director and officer.
                if (_selectedOrganization != value)
                {
                    SelectedDirector = null;
                    SelectedOfficer = null;
                }
                _selectedOrganization = value;
                OnPropertyChanged(nameof(SelectedOrganization));

                OrganizationText = value != null ? value.OrganizationNameWithAbbv : null;

                DirectorTextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                DirectorBackColor = (_isEdit && value != null ? default : Color.WhiteSmoke);
                UpdateDirectorIcon();

                OfficerTextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                OfficerBackColor = (_isEdit && value != null ? default : Color.WhiteSmoke);
                UpdateOfficerIcon();

                UpdateOrganizationIcon();
                // Here the division picker depends on a non-empty abbreviation equal to the
                // literal, not on the id check used when copying a stored form.
                IsSourceOrganizationDivisionDisplay = value != null && !string.IsNullOrEmpty(value.Abbreviation) && value.Abbreviation == "สก.";
                if (!IsSourceOrganizationDivisionDisplay)
                {
                    SelectedSourceDivisionName = null;
                }
            }
        }

        /// <summary>
        /// Unlike the other pickers, the organization icon also requires admin rights.
        /// </summary>
        private void UpdateOrganizationIcon()
        {
            OrganizationIcon = (_isEdit && _isAdmin) ? (_selectedOrganization != null ? "fas-times" : "fas-chevron-down") : null;
            OrganizationIconColor = (_isEdit && _isAdmin) ? (_selectedOrganization != null ? Color.Red : Color.Gray) : default;
        }


        /// <summary>
        /// Both organization commands do nothing for non-admin users or outside edit mode.
        /// </summary>
        public ICommand OrganizationSelectCommand =>
             new Command(() =>
             {
                 if (_isEdit && _isAdmin)
                 {
                     CheckLoadOrganizationAndPushPage();
                 }
             });

        public ICommand OrganizationToggleCommand =>
            new Command(() =>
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

        /// <summary>
        /// Organization cache shared with CheckLoadSelectorDataAndSetIsEdit; it is set only on a
        /// successful fetch.
        /// </summary>
        bool _organizationLoaded = false;
        List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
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

            var page = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            page.OrganizationSelected += OrgSelectPage_OrganizationSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void OrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            // Going through the setter applies the clearing and recoloring of dependent fields.
            SelectedOrganization = e;
        }
        #endregion

        #region SourceDivisionName
        private string _sourceDivisionNameText;
        public string SourceDivisionNameText
        {
            get
            {
                return _sourceDivisionNameText;
            }
            set
            {
                _sourceDivisionNameText = value;
                OnPropertyChanged(nameof(SourceDivisionNameText));
            }
        }

        private Color _sourceDivisionNameTextColor = Color.Gray;
        public Color SourceDivisionNameTextColor
        {
            get
            {
                return _sourceDivisionNameTextColor;
            }
            set
            {
                _sourceDivisionNameTextColor = value;
                OnPropertyChanged(nameof(SourceDivisionNameTextColor));
            }
        }

        private Color _sourceDivisionNameBackColor = Color.WhiteSmoke;
        public Color SourceDivisionNameBackColor
        {
            get
            {
                return _sourceDivisionNameBackColor;
            }
            set
            {
                _sourceDivisionNameBackColor = value;
                OnPropertyChanged(nameof(SourceDivisionNameBackColor));
            }
        }

        private string _sourceDivisionNameIcon;
        public string SourceDivisionNameIcon
        {
            get
            {
                return _sourceDivisionNameIcon;
            }
            set
            {
                _sourceDivisionNameIcon = value;
                OnPropertyChanged(nameof(SourceDivisionNameIcon));
            }
        }

        private Color _sourceDivisionNameIconColor;
        public Color SourceDivisionNameIconColor
        {
            get
            {
                return _sourceDivisionNameIconColor;
            }
            set
            {
                _sourceDivisionNameIconColor = value;
                OnPropertyChanged(nameof(SourceDivisionNameIconColor));
            }
        }


        private bool _isSourceDivisionNameDisplay = false;
        public bool IsSourceDivisionNameDisplay
        {
            get
            {
                return _isSourceDivisionNameDisplay;
            }
            set
            {
                _isSourceDivisionNameDisplay = value;
                OnPropertyChanged(nameof(IsSourceDivisionNameDisplay));
            }
        }

        private ERPActor _selectedSourceDivisionName;
        /// <summary>
        /// Holds the chosen division as an actor, but only its Name is shown and sent on save. This
        /// setter changes the text and icon, not the text color.
        /// </summary>
        public ERPActor SelectedSourceDivisionName
        {
            get
            {
                return _selectedSourceDivisionName;
            }
            set
            {
                _selectedSourceDivisionName = value;
                OnPropertyChanged(nameof(SelectedSourceDivisionName));

                SourceDivisionNameText = value != null ? value.Name : null;
                UpdateSourceDivisionNameIcon();
            }
        }

        private void UpdateSourceDivisionNameIcon()
        {
            SourceDivisionNameIcon = _isEdit ? (_selectedSourceDivisionName != null ? "fas-times" : "fas-chevron-down") : null;
            SourceDivisionNameIconColor = _isEdit ? (_selectedSourceDivisionName != null ? Color.Red : Color.Gray) : default;
        }

        public ICommand SourceDivisionNameSelectCommand =>
             new Command(() =>
             {
                 if (_isEdit)
                 {
                     CheckLoadSourceDivisionNameAndPushPage();
                 }
             });

        public ICommand SourceDivisionNameToggleCommand =>
            new Command(() =>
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

        /// <summary>
        /// Division list cache, shared with the selector load and set only on success.
        /// </summary>
        bool _sourceDivisionNameLoaded = false;
        List<ERPActor> _eRPSourceDivisionNames = new List<ERPActor>();
        private async void CheckLoadSourceDivisionNameAndPushPage()
        {
            if (!_sourceDivisionNameLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetRequisitionReceiveDivisionList();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _sourceDivisionNameLoaded = true;
                    _eRPSourceDivisionNames = result.Data;
                }
            }

            // Each open creates a new picker page with the cached division list.
            var page = new ActorListPage(AppResource.MinozoDivision, _eRPSourceDivisionNames);
            page.ActorSelected += ActorSelectPage_SourceDivisionNameSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void ActorSelectPage_SourceDivisionNameSelected(object sender, ERPActor e)
        {
            SelectedSourceDivisionName = e;
        }

        #endregion

        #region Phone
        private string _phone;
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                _phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        private Color _phoneTextColor = Color.Gray;
        public Color PhoneTextColor
        {
            get
            {
                return _phoneTextColor;
            }
            set
            {
                _phoneTextColor = value;
                OnPropertyChanged(nameof(PhoneTextColor));
            }
        }

        private Color _phoneBackColor = Color.WhiteSmoke;
        public Color PhoneBackColor
        {
            get
            {
                return _phoneBackColor;
            }
            set
            {
                _phoneBackColor = value;
                OnPropertyChanged(nameof(PhoneBackColor));
            }
        }
        #endregion

        #region Reason
        private string _reason;
        /// <summary>
        /// Required: an empty or null reason fails validation on add and update.
        /// </summary>
        public string Reason
        {
            get
            {
                return _reason;
            }
            set
            {
                _reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }

        private Color _reasonTextColor = Color.Gray;
        public Color ReasonTextColor
        {
            get
            {
                return _reasonTextColor;
            }
            set
            {
                _reasonTextColor = value;
                OnPropertyChanged(nameof(ReasonTextColor));
            }
        }

        private Color _reasonBackColor = Color.WhiteSmoke;
        public Color ReasonBackColor
        {
            get
            {
                return _reasonBackColor;
            }
            set
            {
                _reasonBackColor = value;
                OnPropertyChanged(nameof(ReasonBackColor));
            }
        }
        #endregion

        #region Attachments

        private ObservableCollection<ERPAssetAttachment> _attachments;
        /// <summary>
        /// Replaced wholesale by SetDataFromModel rather than edited in place.
        /// </summary>
        public ObservableCollection<ERPAssetAttachment> Attachments
        {
            get
            {
                return _attachments;
            }
            set
            {
                _attachments = value;
                OnPropertyChanged(nameof(Attachments));
            }
        }

        private Color _attachmentTextColor = Color.Gray;
        public Color AttachmentTextColor
        {
            get
            {
                return _attachmentTextColor;
            }
            set
            {
                _attachmentTextColor = value;
                OnPropertyChanged(nameof(AttachmentTextColor));
            }
        }

        private Color _attachmentBackColor = Color.WhiteSmoke;
        public Color AttachmentBackColor
        {
            get
            {
                return _attachmentBackColor;
            }
            set
            {
                _attachmentBackColor = value;
                OnPropertyChanged(nameof(AttachmentBackColor));
            }
        }
        #endregion

        #region Director
        private string _directorText;
        public string DirectorText
        {
            get
            {
                return _directorText;
            }
            set
            {
                _directorText = value;
                OnPropertyChanged(nameof(DirectorText));
            }
        }

        private Color _directortextColor = Color.Gray;
        public Color DirectorTextColor
        {
            get
            {
                return _directortextColor;
            }
            set
            {
                _directortextColor = value;
                OnPropertyChanged(nameof(DirectorTextColor));
            }
        }

        private Color _directorBackColor = Color.WhiteSmoke;
        public Color DirectorBackColor
        {
            get
            {
                return _directorBackColor;
            }
            set
            {
                _directorBackColor = value;
                OnPropertyChanged(nameof(DirectorBackColor));
            }
        }

        private string _directorIcon;
        public string DirectorIcon
        {
            get
            {
                return _directorIcon;
            }
            set
            {
                _directorIcon = value;
                OnPropertyChanged(nameof(DirectorIcon));
            }
        }

        private Color _directorIconColor;
        public Color DirectorIconColor
        {
            get
            {
                return _directorIconColor;
            }
            set
            {
                _directorIconColor = value;
                OnPropertyChanged(nameof(DirectorIconColor));
            }
        }

        private ERPActor _selectedDirector;
        /// <summary>
        /// Keeps text, color and icon in step with the chosen director; clearing it resets the text
        /// to null.
        /// </summary>
        public ERPActor SelectedDirector
        {
            get
            {
                return _selectedDirector;
            }
            set
            {
                _selectedDirector = value;
                OnPropertyChanged(nameof(SelectedDirector));

                DirectorText = value != null ? value.Name : null;
                DirectorTextColor = value != null ? Color.Black : Color.Gray;
                UpdateDirectorIcon();
            }
        }

        private void UpdateDirectorIcon()
        {
            DirectorIcon = _isEdit ? (_selectedDirector != null ? "fas-times" : "fas-chevron-down") : null;
            DirectorIconColor = _isEdit ? (_selectedDirector != null ? Color.Red : Color.Gray) : default;
        }

        /// <summary>
        /// Organization id the cached _directors list was fetched for; null means none yet. For
        /// example, with a list cached for 7, choosing 9 refetches and records 9, and choosing 7
        /// again refetches.
        /// </summary>
        int? _OrganizationLoadedDirectorId = null;
        public ICommand DirectorSelectCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    CheckLoadDirectorAndPushPage();
                }
            });

        /// <summary>
        /// Unlike Select, the toggle also requires an organization. The loader returns without a
        /// page when none is chosen, so both commands need one in practice.
        /// </summary>
        public ICommand DirectorToggleCommand =>
            new Command(() =>
            {
                if (_isEdit && _selectedOrganization != null)
                {
                    if (_selectedDirector == null)
                    {
                        CheckLoadDirectorAndPushPage();
                    }
                    else
                    {
                        SelectedDirector = null;
                    }
                }
            });

        List<ERPActor> _directors = new List<ERPActor>();
        /// <summary>
        /// If the fetch fails, the organization id is not recorded, so the next open tries again.
        /// </summary>
        private async void CheckLoadDirectorAndPushPage()
        {
            if (_selectedOrganization == null) return;
            if (_OrganizationLoadedDirectorId == null || _OrganizationLoadedDirectorId.Value != _selectedOrganization.Id)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormDirectorListAsync(_selectedOrganization?.Id);
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _OrganizationLoadedDirectorId = _selectedOrganization?.Id;
                    _directors = result.Data;
                }
            }

            var page = new ActorListPage(AppResource.Director, _directors);
            page.ActorSelected += ActorSelectPage_DirectorSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void ActorSelectPage_DirectorSelected(object sender, ERPActor e)
        {
            SelectedDirector = e;
        }
        #endregion

        #region Approval
        #region Approver
        private string _approverText;
        public string ApproverText
        {
            get
            {
                return _approverText;
            }
            set
            {
                _approverText = value;
                OnPropertyChanged(nameof(ApproverText));
            }
        }

        private Color _approvertextColor = Color.Gray;
        public Color ApproverTextColor
        {
            get
            {
                return _approvertextColor;
            }
            set
            {
                _approvertextColor = value;
                OnPropertyChanged(nameof(ApproverTextColor));
            }
        }

        private Color _approverBackColor = Color.WhiteSmoke;
        public Color ApproverBackColor
        {
            get
            {
                return _approverBackColor;
            }
            set
            {
                _approverBackColor = value;
                OnPropertyChanged(nameof(ApproverBackColor));
            }
        }

        private string _approverIcon;
        public string ApproverIcon
        {
            get
            {
                return _approverIcon;
            }
            set
            {
                _approverIcon = value;
                OnPropertyChanged(nameof(ApproverIcon));
            }
        }

        private Color _approverIconColor;
        public Color ApproverIconColor
        {
            get
            {
                return _approverIconColor;
            }
            set
            {
                _approverIconColor = value;
                OnPropertyChanged(nameof(ApproverIconColor));
            }
        }

        private ERPActor _selectedApprover;
        /// <summary>
        /// This text color, unlike the director's, also requires edit mode.
        /// </summary>
        public ERPActor SelectedApprover
        {
            get
            {
                return _selectedApprover;
            }
            set
            {
                _selectedApprover = value;
                OnPropertyChanged(nameof(SelectedApprover));

                ApproverText = value != null ? value.Name : null;
                ApproverTextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                UpdateApproverIcon();
            }
        }

        private void UpdateApproverIcon()
        {
            ApproverIcon = _isEdit ? (_selectedApprover != null ? "fas-times" : "fas-chevron-down") : null;
            ApproverIconColor = _isEdit ? (_selectedApprover != null ? Color.Red : Color.Gray) : default;
        }

        public ICommand ApproverSelectCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    CheckLoadApproverAndPushPage();
                }
            });

        /// <summary>
        /// The toggle works only outside the type-in branch, where the approver is loaded and used.
        /// </summary>
        public ICommand ApproverToggleCommand =>
            new Command(() =>
            {
                if (_isEdit && _isTypeIn == false)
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

        /// <summary>
        /// Approver cache shared with LoadDataTransferTypeOut; it is set only on a successful
        /// fetch.
        /// </summary>
        bool _approverLoaded = false;
        List<ERPActor> _approvers = new List<ERPActor>();
        private async void CheckLoadApproverAndPushPage()
        {
            if (!_approverLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormApproverListAsync();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _approverLoaded = true;
                    _approvers = result.Data;
                }
            }

            var page = new ActorListPage(AppResource.Approver, _approvers);
            page.ActorSelected += ActorSelectPage_ApproverSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void ActorSelectPage_ApproverSelected(object sender, ERPActor e)
        {
            SelectedApprover = e;
        }
        #endregion

        #region Officer
        private string _officerText;
        public string OfficerText
        {
            get
            {
                return _officerText;
            }
            set
            {
                _officerText = value;
                OnPropertyChanged(nameof(OfficerText));
            }
        }

        private Color _officertextColor = Color.Gray;
        public Color OfficerTextColor
        {
            get
            {
                return _officertextColor;
            }
            set
            {
                _officertextColor = value;
                OnPropertyChanged(nameof(OfficerTextColor));
            }
        }

        private Color _officerBackColor = Color.WhiteSmoke;
        public Color OfficerBackColor
        {
            get
            {
                return _officerBackColor;
            }
            set
            {
                _officerBackColor = value;
                OnPropertyChanged(nameof(OfficerBackColor));
            }
        }

        private string _officerIcon;
        public string OfficerIcon
        {
            get
            {
                return _officerIcon;
            }
            set
            {
                _officerIcon = value;
                OnPropertyChanged(nameof(OfficerIcon));
            }
        }

        private Color _officerIconColor;
        public Color OfficerIconColor
        {
            get
            {
                return _officerIconColor;
            }
            set
            {
                _officerIconColor = value;
                OnPropertyChanged(nameof(OfficerIconColor));
            }
        }

        private ERPActor _selectedOfficer;
        /// <summary>
        /// Cleared by the organization setter whenever the organization changes.
        /// </summary>
        public ERPActor SelectedOfficer
        {
            get
            {
                return _selectedOfficer;
            }
            set
            {
                _selectedOfficer = value;
                OnPropertyChanged(nameof(SelectedOfficer));

                OfficerText = value != null ? value.Name : null;
                OfficerTextColor = value != null ? Color.Black : Color.Gray;
                UpdateOfficerIcon();
            }
        }

        private void UpdateOfficerIcon()
        {
            OfficerIcon = _isEdit ? (_selectedOfficer != null ? "fas-times" : "fas-chevron-down") : null;
            OfficerIconColor = _isEdit ? (_selectedOfficer != null ? Color.Red : Color.Gray) : default;
        }

        public ICommand OfficerSelectCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    CheckLoadOfficerAndPushPage();
                }
            });

        /// <summary>
        /// Requires an organization even though the officer list itself is not fetched per
        /// organization.
        /// </summary>
        public ICommand OfficerToggleCommand =>
            new Command(() =>
            {
                if (_isEdit && _selectedOrganization != null)
                {
                    if (_selectedOfficer == null)
                    {
                        CheckLoadOfficerAndPushPage();
                    }
                    else
                    {
                        SelectedOfficer = null;
                    }
                }
            });

        bool _officerLoaded = false;
        List<ERPActor> _officers = new List<ERPActor>();
        private async void CheckLoadOfficerAndPushPage()
        {
            if (!_officerLoaded)
            {
                IsLoading = true;
                // Same fixed argument as the selector load, so both paths fill one shared cache.
                var result = await ErpApiServices.GetAssetTrackReturnFormOfficerAsync(5);
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _officerLoaded = true;
                    _officers = result.Data;
                }
            }

            var page = new ActorListPage(AppResource.ReturnForm_Officer, _officers);
            page.ActorSelected += ActorSelectPage_OfficerSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void ActorSelectPage_OfficerSelected(object sender, ERPActor e)
        {
            SelectedOfficer = e;
        }
        #endregion

        #region HeadOfficerIn
        private string _headOfficerText;
        /// <summary>
        /// Type-in head officer, sent when TransferType is "I".
        /// </summary>
        public string HeadOfficerText
        {
            get
            {
                return _headOfficerText;
            }
            set
            {
                _headOfficerText = value;
                OnPropertyChanged(nameof(HeadOfficerText));
            }
        }

        private Color _headOfficertextColor = Color.Gray;
        public Color HeadOfficerTextColor
        {
            get
            {
                return _headOfficertextColor;
            }
            set
            {
                _headOfficertextColor = value;
                OnPropertyChanged(nameof(HeadOfficerTextColor));
            }
        }

        private Color _headOfficerBackColor = Color.WhiteSmoke;
        public Color HeadOfficerBackColor
        {
            get
            {
                return _headOfficerBackColor;
            }
            set
            {
                _headOfficerBackColor = value;
                OnPropertyChanged(nameof(HeadOfficerBackColor));
            }
        }

        private string _headOfficerIcon;
        public string HeadOfficerIcon
        {
            get
            {
                return _headOfficerIcon;
            }
            set
            {
                _headOfficerIcon = value;
                OnPropertyChanged(nameof(HeadOfficerIcon));
            }
        }

        private Color _headOfficerIconColor;
        public Color HeadOfficerIconColor
        {
            get
            {
                return _headOfficerIconColor;
            }
            set
            {
                _headOfficerIconColor = value;
                OnPropertyChanged(nameof(HeadOfficerIconColor));
            }
        }

        private ERPActor _selectedHeadOfficer;
        /// <summary>
        /// Keeps text, color and icon in step; the text is black only in edit mode with a value.
        /// </summary>
        public ERPActor SelectedHeadOfficer
        {
            get
            {
                return _selectedHeadOfficer;
            }
            set
            {
                _selectedHeadOfficer = value;
                OnPropertyChanged(nameof(SelectedHeadOfficer));

                HeadOfficerText = value != null ? value.Name : null;
                HeadOfficerTextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                UpdateHeadOfficerIcon();
            }
        }

        private void UpdateHeadOfficerIcon()
        {
            HeadOfficerIcon = _isEdit ? (_selectedHeadOfficer != null ? "fas-times" : "fas-chevron-down") : null;
            HeadOfficerIconColor = _isEdit ? (_selectedHeadOfficer != null ? Color.Red : Color.Gray) : default;
        }

        public ICommand HeadOfficerSelectCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    CheckLoadHeadOfficerAndPushPage();
                }
            });

        public ICommand HeadOfficerToggleCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    if (_selectedHeadOfficer == null)
                    {
                        CheckLoadHeadOfficerAndPushPage();
                    }
                    else
                    {
                        SelectedHeadOfficer = null;
                    }
                }
            });

        /// <summary>
        /// Cache shared with LoadDataTransferTypeIn; either path's successful fetch serves the
        /// other.
        /// </summary>
        bool _headOfficerLoaded = false;
        List<ERPActor> _headOfficers = new List<ERPActor>();
        private async void CheckLoadHeadOfficerAndPushPage()
        {
            if (!_headOfficerLoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormInvHeadOfficerListAsync();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _headOfficerLoaded = true;
                    _headOfficers = result.Data;
                }
            }

            var page = new ActorListPage(AppResource.Borrow_HeadOfficer, _headOfficers);
            page.ActorSelected += ActorSelectPage_HeadOfficerSelected;
            OnPushPage?.Invoke(this, page);
        }

        private void ActorSelectPage_HeadOfficerSelected(object sender, ERPActor e)
        {
            SelectedHeadOfficer = e;
        }
        #endregion

        #region HeadOfficerGA
        private string _headOfficerGAText;
        /// <summary>
        /// GA head officer, sent for any transfer type other than "I".
        /// </summary>
        public string HeadOfficerGAText
        {
            get
            {
                return _headOfficerGAText;
            }
            set
            {
                _headOfficerGAText = value;
                OnPropertyChanged(nameof(HeadOfficerGAText));
            }
        }

        private Color _headOfficerGAtextColor = Color.Gray;
        public Color HeadOfficerGATextColor
        {
            get
            {
                return _headOfficerGAtextColor;
            }
            set
            {
                _headOfficerGAtextColor = value;
                OnPropertyChanged(nameof(HeadOfficerGATextColor));
            }
        }

        private Color _headOfficerGABackColor = Color.WhiteSmoke;
        public Color HeadOfficerGABackColor
        {
            get
            {
                return _headOfficerGABackColor;
            }
            set
            {
                _headOfficerGABackColor = value;
                OnPropertyChanged(nameof(HeadOfficerGABackColor));
            }
        }

        private string _headOfficerGAIcon;
        public string HeadOfficerGAIcon
        {
            get
            {
                return _headOfficerGAIcon;
            }
            set
            {
                _headOfficerGAIcon = value;
                OnPropertyChanged(nameof(HeadOfficerGAIcon));
            }
        }

        private Color _headOfficerGAIconColor;
        public Color HeadOfficerGAIconColor
        {
            get
            {
                return _headOfficerGAIconColor;
            }
            set
            {
                _headOfficerGAIconColor = value;
                OnPropertyChanged(nameof(HeadOfficerGAIconColor));
            }
        }

        private ERPActor _selectedHeadOfficerGA;
        /// <summary>
        /// Keeps the GA text, color and icon in step with the selection.
        /// </summary>
        public ERPActor SelectedHeadOfficerGA
        {
            get
            {
                return _selectedHeadOfficerGA;
            }
            set
            {
                _selectedHeadOfficerGA = value;
                OnPropertyChanged(nameof(SelectedHeadOfficerGA));

                HeadOfficerGAText = value != null ? value.Name : null;
                HeadOfficerGATextColor = _isEdit && value != null ? Color.Black : Color.Gray;
                UpdateHeadOfficerGAIcon();
            }
        }

        private void UpdateHeadOfficerGAIcon()
        {
            HeadOfficerGAIcon = _isEdit ? (_selectedHeadOfficerGA != null ? "fas-times" : "fas-chevron-down") : null;
            HeadOfficerGAIconColor = _isEdit ? (_selectedHeadOfficerGA != null ? Color.Red : Color.Gray) : default;
        }

        public ICommand HeadOfficerGASelectCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    CheckLoadHeadOfficerGAAndPushPage();
                }
            });

        public ICommand HeadOfficerGAToggleCommand =>
            new Command(() =>
            {
                if (_isEdit)
                {
                    if (_selectedHeadOfficerGA == null)
                    {
                        CheckLoadHeadOfficerGAAndPushPage();
                    }
                    else
                    {
                        SelectedHeadOfficerGA = null;
                    }
                }
            });

        /// <summary>
        /// Cache shared with LoadDataTransferTypeOut.
        /// </summary>
        bool _headOfficerGALoaded = false;
        List<ERPActor> _headOfficersGA = new List<ERPActor>();
        private async void CheckLoadHeadOfficerGAAndPushPage()
        {
            if (!_headOfficerGALoaded)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormGAHeadOfficerListAsync();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _headOfficerGALoaded = true;
                    _headOfficersGA = result.Data;
                }
            }

            // Uses the same title resource as the type-in head-officer picker but a different
            // list.
            var page = new ActorListPage(AppResource.Borrow_HeadOfficer, _headOfficersGA);
            page.ActorSelected += ActorSelectPage_HeadOfficerGASelected;
            OnPushPage?.Invoke(this, page);
        }

        private void ActorSelectPage_HeadOfficerGASelected(object sender, ERPActor e)
        {
            SelectedHeadOfficerGA = e;
        }
        #endregion
        #endregion

        /// <summary>
        /// Fetches the type-in head-officer list once, then maps the stored HeadOfficerId onto it.
        /// The _isTypeIn check guards the fetch because the TransferType setter can start this
        /// without awaiting it.
        /// </summary>
        private async void LoadDataTransferTypeIn()
        {
            if (_isTypeIn == true && _headOfficerLoaded == false)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormInvHeadOfficerListAsync();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _headOfficerLoaded = true;
                    _headOfficers = result.Data;
                }
            }
            // Runs on every TransferType assignment to "I". Switching type therefore resets the
            // selection to the stored id's match, or to null for a new form, replacing any choice
            // made before.
            var initialHeadOfficer = _returnForm?.HeadOfficerId;
            SelectedHeadOfficer = initialHeadOfficer != null ? _headOfficers?.FirstOrDefault(x => x.Id == initialHeadOfficer.Value) : null;

        }

        /// <summary>
        /// For types other than "I": fetches the approver list, then the GA head-officer list, one
        /// after the other, each once. Both selections come from the stored form's ids.
        /// </summary>
        private async void LoadDataTransferTypeOut()
        {
            // load approve
            if (_isTypeIn == false && _approverLoaded == false)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormApproverListAsync();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _approverLoaded = true;
                    _approvers = result.Data;
                }
            }
            var initialApprover = _returnForm?.ApproverId;
            // A new form has no stored approver id, so the selection resets to null.
            SelectedApprover = initialApprover != null ? _approvers?.FirstOrDefault(x => x.Id == _returnForm?.ApproverId) : null;

            // load headoffice GA
            if (_isTypeIn == false && _headOfficerGALoaded == false)
            {
                IsLoading = true;
                var result = await ErpApiServices.GetAssetReturnFormGAHeadOfficerListAsync();
                IsLoading = false;
                if (result != null && result.Result == 0)
                {
                    _headOfficerGALoaded = true;
                    _headOfficersGA = result.Data;
                }
            }
            // The form stores one head-officer id. It is read here against the GA list, and in the
            // type-in loader against the type-in list, matching how saving picks between the two.
            var initialHeadOfficerGA = _returnForm?.HeadOfficerId;
            SelectedHeadOfficerGA = initialHeadOfficerGA != null ? _headOfficersGA?.FirstOrDefault(x => x.Id == _returnForm?.HeadOfficerId) : null;
        }
    }
}
