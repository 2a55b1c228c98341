/*
 * Drives a page that creates, shows and edits one asset borrow form. Fields expose bindable text
 * plus text, background and icon colours that follow edit mode, admin rights and whether
 * TransferType is "I". The parameterless constructor starts in add mode. The other constructors
 * fetch a form and show it until EditCommand runs CheckLoadSelectorDataAndSetIsEdit, which fills
 * the pickers and then sets IsEdit. Lookup lists are fetched once on success and cached in fields.
 * Picker pages go out through OnPushPage, with a handler that writes the choice into a setter that
 * clears dependent selections. Saving validates, calls the service and reports through alerts and
 * events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CloudTAAPIv4;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using MobileTAv4.Resources;
using Xamarin.Forms;
using MobileTAv4.Services;
using Xamarin.Essentials;
using MobileTAv4.Models;
using System.Linq;
using System.Collections.ObjectModel;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Views;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// One view model serves both add mode and view/edit mode. The constructor used and the IsAdd
    /// and IsEdit flags decide which applies, and most colour and icon properties are recomputed
    /// from these flags instead of being bound to them.
    /// </summary>
    public class AssetBorrowFormDetailPageViewModel : BaseViewModel
    {
        /// <summary>
        /// The caller's read-only request. UpdateReadOnly ORs it with the form status, so a caller
        /// can lock a form but cannot unlock one whose status is not "N".
        /// </summary>
        private bool _clientReadonly;
        /// <summary>
        /// The form being shown. It is null while adding and, with the id constructor, until
        /// LoadDetailAsync receives data. SaveCommand, AssetCommand and AttachmentCommand do
        /// nothing while it is null.
        /// </summary>
        ERPAssetBorrowForm _borrowForm;

        /// <summary>
        /// Copied from App.IsERPAdmin in SetDataFromModel. It widens what can be edited: the
        /// type-out source organization picker and the target organization picker open only for
        /// admins.
        /// </summary>
        bool _isAdmin = false;
        public bool IsAdmin
        {
            get => _isAdmin;
            set
            {
                _isAdmin = value;
                OnPropertyChanged(nameof(IsAdmin));
            }
        }

        /// <summary>
        /// Set around service calls and checked first by the page commands, so taps made during a
        /// fetch are ignored.
        /// </summary>
        bool _isLoading = false;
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
        /// Setting this restyles every field through UpdateEnabledStyle, so entering or leaving
        /// edit mode needs only this one assignment. It becomes true in the parameterless
        /// constructor and at the end of CheckLoadSelectorDataAndSetIsEdit. It becomes false on
        /// cancel or after a successful update.
        /// </summary>
        bool _isEdit = false;
        public bool IsEdit
        {
            get => _isEdit;
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));
                UpdateEnabledStyle();
            }
        }

        /// <summary>
        /// True only from the parameterless constructor. It enables AddCommand, and it makes
        /// SetDataFromModel show the new-form status text instead of the form's own DisplayStatus.
        /// </summary>
        bool _isAdd = false;
        public bool IsAdd
        {
            get => _isAdd;
            set
            {
                _isAdd = value;
                OnPropertyChanged(nameof(IsAdd));
            }
        }


        /// <summary>
        /// Derived by UpdateReadOnly and handed to the item and attachment list pages, so those
        /// pages open with the same lock as this one.
        /// </summary>
        bool _readOnly;
        public bool ReadOnly
        {
            get => _readOnly;
            set
            {
                _readOnly = value;
                OnPropertyChanged(nameof(ReadOnly));
            }
        }

        /// <summary>
        /// True when TransferType is "I", and normally set only through that property. The setter
        /// decides how the source organization is styled and whether the target division row shows,
        /// so it must run before styles depend on it.
        /// </summary>
        bool _isTypeIn = false;
        public bool IsTypeIn 
        { 
            get => _isTypeIn; 
            set 
            { 
                _isTypeIn = value;
                OnPropertyChanged(nameof(IsTypeIn));

                // Outside edit mode a type-out form drops its target organization. Through
                // SelectedTargetOrganization's setter, this also clears the source officer when
                // the organization actually changes.
                if (!_isTypeIn && !_isEdit)
                {
                    SelectedTargetOrganization = null;
                }

                // The target division row follows the type here. SelectedTargetOrganization
                // narrows it further once an organization is picked.
                if (!_isTypeIn)
                {
                    this.IsTargetOrganizationDivisionDisplay = false;
                }
                else
                {
                    this.IsTargetOrganizationDivisionDisplay = true;

                }

                // While editing, a type-out form's source organization looks editable only to
                // admins, and a type-in form's always does. Outside edit mode it is greyed.
                // Example: editing a type-out form as a non-admin gives Gray on WhiteSmoke.
                // Editing a type-in form with an organization chosen gives Black on the default
                // background.
                if(IsEdit)
                {

                    if (!_isTypeIn)
                    {
                        if(IsAdmin)
                        {
                            if (_selectedSourceOrganization != null)
                            {
                                                           SourceOrganizationTextColor = Color.Black;
                           SourceOrganizationBackColor = default(Color);
                            }
                            else
                            {
                                           SourceOrganizationTextColor = default(Color);
                           SourceOrganizationBackColor = default(Color);
                            }
                        }
                        else
                        {
                                           SourceOrganizationTextColor = Color.Gray;
                           SourceOrganizationBackColor = Color.WhiteSmoke;
                        }
                    }
                    else if (_selectedSourceOrganization != null)
                    {

                                           SourceOrganizationTextColor = Color.Black;
                           SourceOrganizationBackColor = default(Color);
                    }
                    else
                    {
                                           SourceOrganizationTextColor = default(Color);
                           SourceOrganizationBackColor = default(Color);
                    }
                }
                else
                {
                     SourceOrganizationTextColor = Color.Gray;
                     SourceOrganizationBackColor = Color.WhiteSmoke;
                }

                // Keeps the icon in step with the colours above. It applies the same IsEdit, type
                // and admin rules.
                UpdateSourceOrganizationIcon();
            } 
        }


        /// <summary>
        /// Whether the source division field is visible. SetDataFromModel sets it from the stored
        /// organization id, and SelectedSourceOrganization sets it from the picked organization's
        /// abbreviation.
        /// </summary>
        bool _isSourceOrganizationDivisionDisplay = false;
        public bool IsSourceOrganizationDivisionDisplay
        {
            get => _isSourceOrganizationDivisionDisplay;
            set
            {
                _isSourceOrganizationDivisionDisplay = value;
                OnPropertyChanged(nameof(IsSourceOrganizationDivisionDisplay));
            }
        }


        /// <summary>
        /// Whether the target division field is visible. IsTypeIn, SelectedTargetOrganization and
        /// SetDataFromModel all assign it, and the last one to run decides.
        /// </summary>
        bool _isTargetOrganizationDivisionDisplay = false;
        public bool IsTargetOrganizationDivisionDisplay
        {
            get => _isTargetOrganizationDivisionDisplay;
            set
            {
                _isTargetOrganizationDivisionDisplay = value;
                OnPropertyChanged(nameof(IsTargetOrganizationDivisionDisplay));
            }
        }

        /// <summary>
        /// Saves changes to an existing form. It needs edit mode and a loaded form, so a new form
        /// with a null _borrowForm cannot be saved here and goes through AddCommand instead.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading || !IsEdit || _borrowForm == null)
                        return;

                    UpdateBorrowFormAsync();
                });
            }
        }

        /// <summary>
        /// Leaving edit mode first restyles every field as locked. The displayed texts are then
        /// rewritten from the unchanged _borrowForm, which drops typed-in values for fields bound
        /// to those texts.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading || !IsEdit)
                        return;

                    IsEdit = false;
                    SetDataFromModel();
                });
            }
        }

        /// <summary>
        /// Only valid in add mode. Validation, the service call and the result alerts are all in
        /// AddBorrowFormAsync.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading || !IsAdd)
                        return;

                    AddBorrowFormAsync();
                });
            }
        }

        /// <summary>
        /// Edit Command
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Ignored when already editing. Edit mode is not switched on here:
                    // CheckLoadSelectorDataAndSetIsEdit sets IsEdit only after its lookups finish,
                    // so the pickers already hold their lists.
                    if (IsLoading || IsEdit)
                        return;

                    CheckLoadSelectorDataAndSetIsEdit();
                });
            }
        }

        public ICommand AssetCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading || _borrowForm == null)
                        return;

                    // Opens the form's asset item list and passes ReadOnly, so that page follows
                    // the same lock as this one.
                    OnPushPage?.Invoke(this, new AssetBorrowFormItemListPage(_borrowForm, _readOnly));
                });
            }
        }

        public ICommand AttachmentCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (IsLoading || _borrowForm == null)
                        return;

                    // Opens the attachment list for this form with the same read-only flag.
                    OnPushPage?.Invoke(this, new AssetChangeFormAttachmentListPage(_borrowForm, _readOnly));
                });
            }
        }

        /// <summary>
        /// Prepares edit mode. It fetches each lookup list it does not hold yet, turns the form's
        /// stored ids into selected objects, and only then sets IsEdit. Steps run in dependency
        /// order because organization setters clear dependent selections: organizations first, then
        /// divisions, the source officer (listed per target organization), the director (per source
        /// organization) and the officer. For a new form, organizations and source officer default
        /// to the signed-in user's ids.
        /// </summary>
        private async void CheckLoadSelectorDataAndSetIsEdit()
        {
            IsLoading = true;

            
            if (!_organizationLoaded)
            {
                // A null result or a non-zero Result leaves _organizationLoaded false and keeps
                // the old list, so the next picker tap or edit retries the call.
                var tempResult = await Services.ErpApiServices.GetAssetTrackOrganizationAsync();
                if (tempResult != null)
                {
                    if (tempResult.Result == 0)
                    {
                        this._organizationLoaded = true;
                        this._eRPOrganizations = tempResult.Data;

                    }
                }
            }

            // Example: a stored form with SourceOrganizationId 12 selects the organization whose
            // Id is 12, or null if the list lacks it. A new form uses the user's OrganizationId,
            // and with no user the selection is null. The setter clears director and officer if
            // the value changed.
            int? initialSourceOrganizationId = _borrowForm != null ? this._borrowForm.SourceOrganizationId : Services.ErpApiServices.User?.OrganizationId;
            this.SelectedSourceOrganization = initialSourceOrganizationId.HasValue ? this._eRPOrganizations.FirstOrDefault(x => x.Id == initialSourceOrganizationId.Value) : null;

            // Same lookup for the target organization. Its setter clears the source officer, which
            // is why the source officer is resolved further down.
            int? initialTargetOrganizationId = _borrowForm != null ? this._borrowForm.TargetOrganizationId : Services.ErpApiServices.User?.OrganizationId;
            this.SelectedTargetOrganization = initialTargetOrganizationId.HasValue ? this._eRPOrganizations.FirstOrDefault(x => x.Id == initialTargetOrganizationId.Value) : null;



            // Divisions are resolved after both organizations. The organization setters can clear
            // a division, and they must run before the stored division is applied.
            if (!this._divisionNameLoaded)
            {
                var tempResult = await Services.ErpApiServices.GetAssetBorrowFormDivisionListAsync();
                if (tempResult != null)
                {
                    if (tempResult.Result == 0)
                    {
                        this._divisionNameLoaded = true;
                        this._eRPDivisionNames = tempResult.Data;
                    }
                }
            }

            // A new form starts with both divisions empty. The ?. keeps a null list from throwing,
            // and an id missing from the list also gives null.
            SelectedSourceDivisionName = _borrowForm != null ? _eRPDivisionNames?.FirstOrDefault(x => x.Id == _borrowForm.SourceDivisionId) : null;
            SelectedTargetDivisionName = _borrowForm != null ? _eRPDivisionNames?.FirstOrDefault(x => x.Id == _borrowForm.TargetDivisionId) : null;

            // Source officers are listed per target organization. The list is refetched only when
            // the cached one belongs to another organization id, and
            // _targetOrganizationLoadedSourceOfficerId records which one it belongs to.
            if(this._selectedTargetOrganization != null)
            {
                if(!this._targetOrganizationLoadedSourceOfficerId.HasValue || this._targetOrganizationLoadedSourceOfficerId.Value != this._selectedTargetOrganization.Id)
                {
                    var result = await Services.ErpApiServices.GetAssetBorrowFormSourceOfficerListAsync(SelectedTargetOrganization?.Id);
                    if (result != null)
                    {
                        if (result.Result == 0)
                        {
                            this._targetOrganizationLoadedSourceOfficerId = SelectedTargetOrganization?.Id;
                            this._eRPSourceOfficers = result.Data;
                        }
                    }
                }
            }

            // The id is matched against whatever list is cached. If no officer list has been
            // loaded yet, the list is the initial empty one and the selection is null.
            int? initialSourceOfficerId = _borrowForm != null ? this._borrowForm.SourceOfficerId : Services.ErpApiServices.User?.OfficerId;
            this.SelectedSourceOfficerFullName = initialSourceOfficerId.HasValue ? this._eRPSourceOfficers.FirstOrDefault(x => x.Id == initialSourceOfficerId.Value) : null;
            
            // Directors are listed per source organization and cached the same way, keyed by
            // _OrganizationLoadedDirectorId. That key is stored only after a successful fetch.
            if(this._selectedSourceOrganization != null)
            {
                if (!this._OrganizationLoadedDirectorId.HasValue || this._OrganizationLoadedDirectorId.Value != this._selectedSourceOrganization.Id)
                {
                    var result = await Services.ErpApiServices.GetAssetBorrowFormDirectorListAsync(SelectedSourceOrganization?.Id);
                    if (result != null)
                    {
                        if (result.Result == 0)
                        {
                            this._OrganizationLoadedDirectorId = this._selectedSourceOrganization.Id;
                            this._directors = result.Data;
                        }
                    }
                }
            }

            // Applied after the source organization, because changing that organization clears the
            // director.
            SelectedDirector = _borrowForm != null ? _directors?.FirstOrDefault(x => x.Id == _borrowForm.DirectorId) : null;


            // Officers come from one list fetched with the fixed argument 5, not from the selected
            // organization. One successful load therefore serves every later form in this view
            // model.
            if (!this._OfficerLoaded)
            {
                var result = await Services.ErpApiServices.GetAssetTrackBorrowFormOfficerAsync(5);
                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._OfficerLoaded = true;
                        this._officers = result.Data;
                    }
                }
            }

            // Only an existing form with an OfficerId gets a preselected officer; new forms start
            // with none.
            this.SelectedOfficer = this._borrowForm?.OfficerId != null ? this._officers?.FirstOrDefault(x => x.Id == this._borrowForm.OfficerId) : null;

            // Loads the lists that depend on the type: head officers for type-in, approvers and GA
            // head officers for type-out. These async void calls are not awaited, so their
            // selections may arrive after IsEdit is set below.
            if (_isTypeIn)
            {
                LoadDataTransferTypeIn();
            }
            else
            {
                LoadDataTransferTypeOut();
            }

            // Setting IsEdit last triggers UpdateEnabledStyle, which recolours every field from
            // the selections made above.
            IsLoading = false;
            this.IsEdit = true;
        }

        string _code;
        /// <summary>
        /// Filled from the form and sent back unchanged as the code argument on add and update.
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

        DateTime? _transferDate;
        /// <summary>
        /// Required by both save paths. A null value is listed in the validation alert.
        /// </summary>
        public DateTime? TransferDate
        {
            get => _transferDate;
            set
            {
                _transferDate = value;
                OnPropertyChanged(nameof(TransferDate));
            }
        }

        Color _transferDateTextColor = Color.Gray;
        public Color TransferDateTextColor
        {
            get => _transferDateTextColor;
            set
            {
                _transferDateTextColor = value;
                OnPropertyChanged(nameof(TransferDateTextColor));
            }
        }

        Color _transferDateBackColor = Color.WhiteSmoke;
        public Color TransferDateBackColor
        {
            get => _transferDateBackColor;
            set
            {
                _transferDateBackColor = value;
                OnPropertyChanged(nameof(TransferDateBackColor));
            }
        }

        string _statusText = null;
        public string StatusText
        {
            get => _statusText;
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
        }

        string _transferType;
        /// <summary>
        /// Only "I" counts as type-in; any other value, including null, is type-out. The setter
        /// updates IsTypeIn and then loads that type's lookup lists, so assigning it in
        /// SetDataFromModel fetches data even in view mode.
        /// </summary>
        public string TransferType
        {
            get => _transferType;
            set
            {
                _transferType = value;
                OnPropertyChanged(nameof(TransferType));

                IsTypeIn = TransferType == "I";
                if (_isTypeIn)
                {
                    LoadDataTransferTypeIn();
                }
                else
                {
                    LoadDataTransferTypeOut();
                }
            }
        }

        string _sourceOfficerFullNameText;
        public string SourceOfficerFullNameText
        {
            get => _sourceOfficerFullNameText;
            set
            {
                _sourceOfficerFullNameText = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameText));
            }
        }

        Color _sourceOfficerFullNameTextColor = Color.Gray;
        public Color SourceOfficerFullNameTextColor
        {
            get => _sourceOfficerFullNameTextColor;
            set
            {
                _sourceOfficerFullNameTextColor = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameTextColor));
            }
        }

        Color _sourceOfficerFullNameBackColor = Color.WhiteSmoke;
        public Color SourceOfficerFullNameBackColor
        {
            get => _sourceOfficerFullNameBackColor;
            set
            {
                _sourceOfficerFullNameBackColor = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameBackColor));
            }
        }

        string _sourceOfficerFullNameIcon;
        public string SourceOfficerFullNameIcon
        {
            get => _sourceOfficerFullNameIcon;
            set
            {
                _sourceOfficerFullNameIcon = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameIcon));
            }
        }

        Color _sourceOfficerFullNameIconColor;
        public Color SourceOfficerFullNameIconColor
        {
            get => _sourceOfficerFullNameIconColor;
            set
            {
                _sourceOfficerFullNameIconColor = value;
                OnPropertyChanged(nameof(SourceOfficerFullNameIconColor));
            }
        }

        ERPActor _selectedSourceOfficerFullName = null;
        /// <summary>
        /// The picked source officer. Its Name replaces SourceOfficerFullNameText, and a null
        /// selection greys the text. It is cleared whenever the target organization changes,
        /// because its list depends on that organization.
        /// </summary>
        public ERPActor SelectedSourceOfficerFullName
        {
            get => _selectedSourceOfficerFullName;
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
        /// The icon rule shared by the picker fields. Outside edit mode there is no icon. In edit
        /// mode a red fas-times shows when something is selected, which the toggle command treats
        /// as clear. A grey fas-chevron-down shows when empty, which the toggle treats as open the
        /// picker.
        /// </summary>
        void UpdateSourceOfficerFullNameIcon()
        {
            SourceOfficerFullNameIcon = IsEdit ? (SelectedSourceOfficerFullName != null ? "fas-times" : "fas-chevron-down") : null;
            SourceOfficerFullNameIconColor = !IsEdit ? default(Color) : (SelectedSourceOfficerFullName != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// The cached source officer list and the target organization id it was loaded for. A null
        /// id means no officer list has been loaded yet.
        /// </summary>
        List<ERPActor> _eRPSourceOfficers = new List<ERPActor>();
        int? _targetOrganizationLoadedSourceOfficerId;
        public ICommand SourceOfficerFullNameSelectCommand
        {
            get
            {
                // Opens the source officer picker in edit mode. The current choice stays until a
                // new one is picked.
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadSourceOfficerFullNameAndPushPage();
                });
            }
        }


        public ICommand SourceOfficerFullNameToggleCommand
        {
            get
            {
                // Acts on the icon shown: clears a set officer, otherwise opens the picker.
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    if (SelectedSourceOfficerFullName != null)
                    {
                        SelectedSourceOfficerFullName = null;
                    }
                    else
                    {
                        CheckLoadSourceOfficerFullNameAndPushPage();
                    }
                });
            }
        }


        /// <summary>
        /// Opens the picker only after some officer list has been loaded, which
        /// CheckLoadSelectorDataAndSetIsEdit does when a target organization is selected; before
        /// that the tap does nothing. If the target organization has changed since then, the list
        /// is fetched again for the new id before the page opens.
        /// </summary>
        private async void CheckLoadSourceOfficerFullNameAndPushPage()
        {

            if (!this._targetOrganizationLoadedSourceOfficerId.HasValue)
                return;

            if (this._selectedTargetOrganization != null && (!this._targetOrganizationLoadedSourceOfficerId.HasValue || this._targetOrganizationLoadedSourceOfficerId.Value != this._selectedTargetOrganization.Id))
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetBorrowFormSourceOfficerListAsync(SelectedTargetOrganization?.Id);
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._targetOrganizationLoadedSourceOfficerId = this.SelectedTargetOrganization?.Id;
                        this._eRPSourceOfficers = result.Data;
                    }
                }

            }

            // Each tap builds a new picker page and subscribes this view model to it. The handler
            // only assigns the chosen actor, so every side effect comes from the property setter.
            var sourceOfficerSelectPage = new ActorListPage(AppResource.Borrow_SourceOfficerName, this._eRPSourceOfficers);
            sourceOfficerSelectPage.ActorSelected += SourceOfficerSelectPage_SenderSelected;
            OnPushPage?.Invoke(this, sourceOfficerSelectPage);
        }

        void SourceOfficerSelectPage_SenderSelected(object sender, ERPActor e)
        {
            SelectedSourceOfficerFullName = e;
        }

        string _positionName;
        /// <summary>
        /// Filled from the form and sent as the position argument on add and update. No picker or
        /// colour is tied to it.
        /// </summary>
        public string PositionName
        {
            get => _positionName;
            set
            {
                _positionName = value;
                OnPropertyChanged(nameof(PositionName));
            }
        }

        string _sourceOrganizationText;
        public string SourceOrganizationText
        {
            get => _sourceOrganizationText;
            set
            {
                _sourceOrganizationText = value;
                OnPropertyChanged(nameof(SourceOrganizationText));
            }
        }

        Color _sourceOrganizationTextColor = Color.Gray;
        public Color SourceOrganizationTextColor
        {
            get => _sourceOrganizationTextColor;
            set
            {
                _sourceOrganizationTextColor = value;
                OnPropertyChanged(nameof(SourceOrganizationTextColor));
            }
        }

        Color _sourceOrganizationBackColor = Color.WhiteSmoke;
        public Color SourceOrganizationBackColor
        {
            get => _sourceOrganizationBackColor;
            set
            {
                _sourceOrganizationBackColor = value;
                OnPropertyChanged(nameof(SourceOrganizationBackColor));
            }
        }

        string _sourceOrganizationIcon;
        public string SourceOrganizationIcon
        {
            get => _sourceOrganizationIcon;
            set
            {
                _sourceOrganizationIcon = value;
                OnPropertyChanged(nameof(SourceOrganizationIcon));
            }
        }

        Color _sourceOrganizationIconColor;
        public Color SourceOrganizationIconColor
        {
            get => _sourceOrganizationIconColor;
            set
            {
                _sourceOrganizationIconColor = value;
                OnPropertyChanged(nameof(SourceOrganizationIconColor));
            }
        }


        ERPOrganization _selectedSourceOrganization = null;
        /// <summary>
        /// Changing the source organization invalidates choices tied to it. Director and officer
        /// are cleared when the new value differs, then their colours and icons are reset for the
        /// new state.
        /// </summary>
        public ERPOrganization SelectedSourceOrganization
        {
            get => _selectedSourceOrganization;
            set
            {
                if (_selectedSourceOrganization != value)
                {
                    this.SelectedDirector = null;
                    this.SelectedOfficer = null;
                }


                _selectedSourceOrganization = value;
                OnPropertyChanged(nameof(SelectedSourceOrganization));
                SourceOrganizationText = value != null ? value.OrganizationNameWithAbbv : null;

                // These colours are set after the clears above, so they override what the
                // SelectedDirector and SelectedOfficer setters chose. Example: in edit mode,
                // choosing an organization gives Black on the default background, and clearing it
                // gives Gray on WhiteSmoke.
                DirectorTextColor = IsEdit && value != null ? Color.Black : Color.Gray;
                DirectorBackColor = IsEdit && value != null ? default(Color) : Color.WhiteSmoke;
                UpdateDirectorIcon();

                OfficerTextColor = IsEdit && value != null ? Color.Black : Color.Gray;
                OfficerBackColor = IsEdit && value != null ? default(Color) : Color.WhiteSmoke;
                UpdateOfficerIcon();

                UpdateSourceOrganizationIcon();

                // The source division field shows only for an organization whose Abbreviation
                // equals the literal checked here. For any other organization, or none, the
                // division selection is dropped, so a hidden division is not sent when saving.
                this.IsSourceOrganizationDivisionDisplay = value != null && !string.IsNullOrEmpty(value.Abbreviation) && value.Abbreviation == "สก.";
                if (!this._isSourceOrganizationDivisionDisplay)
                {
                    this.SelectedSourceDivisionName = null;
                }
            }
        }


        /// <summary>
        /// Shows the clear or drop-down icon only where the field can be changed: in edit mode for
        /// type-in forms, and for type-out forms only for admins. Otherwise, and outside edit mode,
        /// there is no icon.
        /// </summary>
        void UpdateSourceOrganizationIcon()
        {
            if(IsEdit)
            {
                if (_isTypeIn == false)
                {
                    if (_isAdmin == true)
                    {
                        if (_selectedSourceOrganization != null)
                        {
                            SourceOrganizationIcon = "fas-times";
                            SourceOrganizationIconColor = Color.Red;
                        }
                        else
                        {
                            SourceOrganizationIcon = "fas-chevron-down";
                            SourceOrganizationIconColor = Color.Gray;
                        }

                    }
                    else
                    {
                        SourceOrganizationIcon =  null;
                        SourceOrganizationIconColor =    default(Color);
                    }
                }
                else
                {
                     
                    if (_selectedSourceOrganization != null)
                    {
                        SourceOrganizationIcon = "fas-times";
                        SourceOrganizationIconColor = Color.Red;
                    }
                    else
                    {
                        SourceOrganizationIcon = "fas-chevron-down";
                        SourceOrganizationIconColor = Color.Gray;

                    }
                }
                

            }
            else{
                        SourceOrganizationIcon = null;
                        SourceOrganizationIconColor = default(Color);

            }
            





        }

        /// <summary>
        /// A cache shared by both organization pickers and CheckLoadSelectorDataAndSetIsEdit.
        /// Whichever of them loads first fills it for all.
        /// </summary>
        bool _organizationLoaded = false;
        List<ERPOrganization> _eRPOrganizations = new List<ERPOrganization>();
        public ICommand SourceOrganizationSelectCommand
        {
            get
            {
                // In edit mode, anyone can pick the source organization of a type-in form, but
                // only admins can pick it for a type-out form. The two conditions exclude each
                // other, so at most one picker opens.
                return new Command(() =>
                {
                    if (_isTypeIn && IsEdit)
                    {
                        CheckLoadOrganizationForSourceAndPushPage();
                    }

                    if(!_isTypeIn && IsEdit && _isAdmin)
                    {
                        CheckLoadOrganizationForSourceAndPushPage();
                    }
                });
            }
        }


        public ICommand SourceOrganizationToggleCommand
        {
            get
            {
                return new Command(() =>
                {


                    // Same rule as the select command. When a value is set the tap clears it,
                    // which also clears director and officer through the setter.
                    if (_isTypeIn && IsEdit)
                    {
                        if (SelectedSourceOrganization != null)
                        {
                            SelectedSourceOrganization = null;
                        }
                        else
                        {
                            CheckLoadOrganizationForSourceAndPushPage();
                        }
                    }

                    if (!_isTypeIn && IsEdit && _isAdmin)
                    {
                        if (SelectedSourceOrganization != null)
                        {
                            SelectedSourceOrganization = null;
                        }
                        else
                        {
                            CheckLoadOrganizationForSourceAndPushPage();
                        }
                    }
                    
                });
            }
        }

        /// <summary>
        /// Loads organizations on first use. On that first successful load it also preselects the
        /// signed-in user's organization before opening the picker. Later calls reuse the cache and
        /// leave the selection alone.
        /// </summary>
        private async void CheckLoadOrganizationForSourceAndPushPage()
        {

            if (!this._organizationLoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;
                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._organizationLoaded = true;
                        this._eRPOrganizations = result.Data;

                        if(Services.ErpApiServices.User != null)
                        {
                            this.SelectedSourceOrganization = this._eRPOrganizations?.FirstOrDefault(x => x.Id == Services.ErpApiServices.User.OrganizationId);
                        }
                    }
                }
            }
            // The page raises OrganizationSelected with the chosen organization, which flows into
            // SelectedSourceOrganization and its clearing rules.
            var orgSelectPage = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            orgSelectPage.OrganizationSelected += OrgSelectPage_OrganizationSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        void OrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedSourceOrganization = e;
        }


        /// <summary>
        /// The division list shared by the source and target division pickers. Items are ERPActor
        /// values, and both their Name and Id are sent when saving.
        /// </summary>
        List<ERPActor> _eRPDivisionNames = new List<ERPActor>();

        string _sourceDivisionNameText;
        public string SourceDivisionNameText
        {
            get => _sourceDivisionNameText;
            set
            {
                _sourceDivisionNameText = value;
                OnPropertyChanged(nameof(SourceDivisionNameText));
            }
        }

        Color _sourceDivisionNameTextColor = Color.Gray;
        public Color SourceDivisionNameTextColor
        {
            get => _sourceDivisionNameTextColor;
            set
            {
                _sourceDivisionNameTextColor = value;
                OnPropertyChanged(nameof(SourceDivisionNameTextColor));
            }
        }

        Color _sourceDivisionNameBackColor = Color.WhiteSmoke;
        public Color SourceDivisionNameBackColor
        {
            get => _sourceDivisionNameBackColor;
            set
            {
                _sourceDivisionNameBackColor = value;
                OnPropertyChanged(nameof(SourceDivisionNameBackColor));
            }
        }

        string _sourceDivisionNameIcon;
        public string SourceDivisionNameIcon
        {
            get => _sourceDivisionNameIcon;
            set
            {
                _sourceDivisionNameIcon = value;
                OnPropertyChanged(nameof(SourceDivisionNameIcon));
            }
        }

        Color _sourceDivisionNameIconColor;
        public Color SourceDivisionNameIconColor
        {
            get => _sourceDivisionNameIconColor;
            set
            {
                _sourceDivisionNameIconColor = value;
                OnPropertyChanged(nameof(SourceDivisionNameIconColor));
            }
        }

        bool _isSourceDivisionNameDisplay = false;
        public bool IsSourceDivisionNameDisplay
        {
            get => _isSourceDivisionNameDisplay;
            set
            {
                _isSourceDivisionNameDisplay = value;
                OnPropertyChanged(nameof(IsSourceDivisionNameDisplay));
            }
        }
        ERPActor _selectedSourceDivisionName = null;
        /// <summary>
        /// Only the text and the icon follow the selection. The division text colour is set by
        /// UpdateEnabledStyle and not here.
        /// </summary>
        public ERPActor SelectedSourceDivisionName
        {
            get => _selectedSourceDivisionName;
            set
            {
                _selectedSourceDivisionName = value;
                OnPropertyChanged(nameof(SelectedSourceDivisionName));
                SourceDivisionNameText = value != null ? value.Name : null;
                UpdateSourceDivisionNameIcon();
            }
        }


        void UpdateSourceDivisionNameIcon()
        {
            SourceDivisionNameIcon = IsEdit ? (SelectedSourceDivisionName != null ? "fas-times" : "fas-chevron-down") : null;
            SourceDivisionNameIconColor = !IsEdit ? default(Color) : (SelectedSourceDivisionName != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// Marks that _eRPDivisionNames holds a successful result. Both division pickers and
        /// CheckLoadSelectorDataAndSetIsEdit check and set it.
        /// </summary>
        bool _divisionNameLoaded = false;
        public ICommand SourceDivisionNameSelectCommand
        {
            get
            {
                // Division pickers need only edit mode. Whether the row is visible is controlled
                // separately by the division display flags.
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadSourceDivisionNameAndPushPage();
                });
            }
        }


        public ICommand SourceDivisionNameToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    if (SelectedSourceDivisionName != null)
                    {
                        SelectedSourceDivisionName = null;
                    }
                    else
                    {
                        CheckLoadSourceDivisionNameAndPushPage();
                    }
                });
            }
        }


        /// <summary>
        /// Loads the division list once, showing the loading state only around the call. The picker
        /// opens even if loading failed, and then lists whatever was cached before, which starts as
        /// an empty list.
        /// </summary>
        private async void CheckLoadSourceDivisionNameAndPushPage()
        {

            if (!this._divisionNameLoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetBorrowFormDivisionListAsync();
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._divisionNameLoaded = true;
                        this._eRPDivisionNames = result.Data;
                    }
                }

            }

            var divSelectPage = new ActorListPage(AppResource.MinozoDivision, this._eRPDivisionNames);
            divSelectPage.ActorSelected += ActorSelectPage_SourceDivisionNameSelected;
            OnPushPage?.Invoke(this, divSelectPage);
        }

        void ActorSelectPage_SourceDivisionNameSelected(object sender, ERPActor e)
        {
            SelectedSourceDivisionName = e;
        }



        string _phone;
        /// <summary>
        /// Phone is a plain bindable value passed through on add and update; it is not part of
        /// validation.
        /// </summary>
        public string Phone
        {
            get => _phone;
            set
            {
                _phone = value;
                OnPropertyChanged(nameof(Phone));
            }
        }

        Color _phoneTextColor = Color.Gray;
        public Color PhoneTextColor
        {
            get => _phoneTextColor;
            set
            {
                _phoneTextColor = value;
                OnPropertyChanged(nameof(PhoneTextColor));
            }
        }

        Color _phoneBackColor = Color.WhiteSmoke;
        public Color PhoneBackColor
        {
            get => _phoneBackColor;
            set
            {
                _phoneBackColor = value;
                OnPropertyChanged(nameof(PhoneBackColor));
            }
        }

        string _targetOrganizationText;
        public string TargetOrganizationText
        {
            get => _targetOrganizationText;
            set
            {
                _targetOrganizationText = value;
                OnPropertyChanged(nameof(TargetOrganizationText));
            }
        }


        Color _targetOrganizationtextColor = Color.Gray;
        public Color TargetOrganizationTextColor
        {
            get => _targetOrganizationtextColor;
            set
            {
                _targetOrganizationtextColor = value;
                OnPropertyChanged(nameof(TargetOrganizationTextColor));
            }
        }

        Color _targetOrganizationBackColor = Color.WhiteSmoke;
        public Color TargetOrganizationBackColor
        {
            get => _targetOrganizationBackColor;
            set
            {
                _targetOrganizationBackColor = value;
                OnPropertyChanged(nameof(TargetOrganizationBackColor));
            }
        }


        string _targetOrganizationIcon;
        public string TargetOrganizationIcon
        {
            get => _targetOrganizationIcon;
            set
            {
                _targetOrganizationIcon = value;
                OnPropertyChanged(nameof(TargetOrganizationIcon));
            }
        }

        Color _targetOrganizationIconColor;
        public Color TargetOrganizationIconColor
        {
            get => _targetOrganizationIconColor;
            set
            {
                _targetOrganizationIconColor = value;
                OnPropertyChanged(nameof(TargetOrganizationIconColor));
            }
        }

        ERPOrganization _selectedTargetOrganization = null;
        /// <summary>
        /// Changing the target organization clears the source officer, whose list is fetched per
        /// target organization. The setter then updates the text, the icon and whether the target
        /// division row shows.
        /// </summary>
        public ERPOrganization SelectedTargetOrganization
        {
            get => _selectedTargetOrganization;
            set
            {
                if (_selectedTargetOrganization != value)
                {
                    this.SelectedSourceOfficerFullName = null;
                }


                _selectedTargetOrganization = value;
                OnPropertyChanged(nameof(SelectedTargetOrganization));
                TargetOrganizationText = value != null ? value.OrganizationNameWithAbbv : null;
                UpdateTargetOrganizationIcon();

                // The target division shows only for type-in forms whose organization has the same
                // Abbreviation literal used for the source check. Otherwise the target division is
                // cleared.
                this.IsTargetOrganizationDivisionDisplay = value != null && _isTypeIn && !string.IsNullOrEmpty(value.Abbreviation) && value.Abbreviation == "สก.";
                if (!this._isTargetOrganizationDivisionDisplay)
                {
                    this.SelectedTargetDivisionName = null;
                }
            }
        }

        /// <summary>
        /// The target organization can be changed only by admins in edit mode, so non-admins never
        /// see an icon here.
        /// </summary>
        private void UpdateTargetOrganizationIcon()
        {
            TargetOrganizationIcon = IsEdit && _isAdmin ? (_selectedTargetOrganization != null ? "fas-times" : "fas-chevron-down") : null;
            TargetOrganizationIconColor = !IsEdit || !_isAdmin ? default(Color) : (_selectedTargetOrganization != null ? Color.Red : Color.Gray);
        }

        public ICommand TargetOrganizationSelectCommand
        {
            get
            {
                // Only admins in edit mode can open the target organization picker.
                return new Command(() =>
                {
                    if (IsEdit && _isAdmin)
                    {
                        CheckLoadOrganizationForTargetAndPushPage();
                    }
                });
            }
        }

        public ICommand TargetOrganizationToggleCommand
        {
            get
            {
                return new Command(() =>
                {

                    // Clears a set target organization, which also clears the source officer, or
                    // opens the picker when none is set.
                    if (IsEdit && _isAdmin)
                    {
                        if (SelectedTargetOrganization != null)
                        {
                            SelectedTargetOrganization = null;
                        }
                        else
                        {
                            CheckLoadOrganizationForTargetAndPushPage();
                        }
                    }
                });
            }
        }



        /// <summary>
        /// Works like the source loader but never preselects an organization. Because the cache is
        /// shared, loading here first means the source loader later skips its preselection.
        /// </summary>
        private async void CheckLoadOrganizationForTargetAndPushPage()
        {

            if (!this._organizationLoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetTrackOrganizationAsync();
                IsLoading = false;
                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._organizationLoaded = true;
                        this._eRPOrganizations = result.Data;
                    }
                }
            }
            var orgSelectPage = new AssetTrackingOrganizationListPage(_eRPOrganizations);
            orgSelectPage.OrganizationSelected += TargetOrgSelectPage_OrganizationSelected;
            OnPushPage?.Invoke(this, orgSelectPage);
        }

        void TargetOrgSelectPage_OrganizationSelected(object sender, ERPOrganization e)
        {
            SelectedTargetOrganization = e;
        }





        string _targetDivisionNameText;
        public string TargetDivisionNameText
        {
            get => _targetDivisionNameText;
            set
            {
                _targetDivisionNameText = value;
                OnPropertyChanged(nameof(TargetDivisionNameText));
            }
        }

        Color _targetDivisionNameTextColor = Color.Gray;
        public Color TargetDivisionNameTextColor
        {
            get => _targetDivisionNameTextColor;
            set
            {
                _targetDivisionNameTextColor = value;
                OnPropertyChanged(nameof(TargetDivisionNameTextColor));
            }
        }

        Color _targetDivisionNameBackColor = Color.WhiteSmoke;
        public Color TargetDivisionNameBackColor
        {
            get => _targetDivisionNameBackColor;
            set
            {
                _targetDivisionNameBackColor = value;
                OnPropertyChanged(nameof(TargetDivisionNameBackColor));
            }
        }

        string _targetDivisionNameIcon;
        public string TargetDivisionNameIcon
        {
            get => _targetDivisionNameIcon;
            set
            {
                _targetDivisionNameIcon = value;
                OnPropertyChanged(nameof(TargetDivisionNameIcon));
            }
        }

        Color _targetDivisionNameIconColor;
        public Color TargetDivisionNameIconColor
        {
            get => _targetDivisionNameIconColor;
            set
            {
                _targetDivisionNameIconColor = value;
                OnPropertyChanged(nameof(TargetDivisionNameIconColor));
            }
        }

        bool _isTargetDivisionNameDisplay = false;
        public bool IsTargetDivisionNameDisplay
        {
            get => _isTargetDivisionNameDisplay;
            set
            {
                _isTargetDivisionNameDisplay = value;
                OnPropertyChanged(nameof(IsTargetDivisionNameDisplay));
            }
        }

        ERPActor _selectedTargetDivisionName = null;
        /// <summary>
        /// Mirrors the source division selection: only the text and the icon change here.
        /// </summary>
        public ERPActor SelectedTargetDivisionName
        {
            get => _selectedTargetDivisionName;
            set
            {
                _selectedTargetDivisionName = value;
                OnPropertyChanged(nameof(SelectedTargetDivisionName));
                TargetDivisionNameText = value != null ? value.Name : null;
                UpdateTargetDivisionNameIcon();
            }
        }


        void UpdateTargetDivisionNameIcon()
        {
            TargetDivisionNameIcon = IsEdit ? (SelectedTargetDivisionName != null ? "fas-times" : "fas-chevron-down") : null;
            TargetDivisionNameIconColor = !IsEdit ? default(Color) : (SelectedTargetDivisionName != null ? Color.Red : Color.Gray);
        }

        public ICommand TargetDivisionNameSelectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadTargetDivisionNameAndPushPage();
                });
            }
        }


        public ICommand TargetDivisionNameToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    if (SelectedTargetDivisionName != null)
                    {
                        SelectedTargetDivisionName = null;
                    }
                    else
                    {
                        CheckLoadTargetDivisionNameAndPushPage();
                    }
                });
            }
        }


        /// <summary>
        /// Shares _divisionNameLoaded with the source division loader, so one fetch serves both
        /// division pickers.
        /// </summary>
        private async void CheckLoadTargetDivisionNameAndPushPage()
        {

            if (!this._divisionNameLoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetBorrowFormDivisionListAsync();
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._divisionNameLoaded = true;
                        this._eRPDivisionNames = result.Data;
                    }
                }

            }

            var divSelectPage = new ActorListPage(AppResource.MinozoDivision, this._eRPDivisionNames);
            divSelectPage.ActorSelected += ActorSelectPage_TargetDivisionNameSelected;
            OnPushPage?.Invoke(this, divSelectPage);
        }

        void ActorSelectPage_TargetDivisionNameSelected(object sender, ERPActor e)
        {
            SelectedTargetDivisionName = e;
        }



        string _reason;
        /// <summary>
        /// Required by both save paths; a null or empty reason is listed in the validation alert.
        /// </summary>
        public string Reason
        {
            get => _reason;
            set
            {
                _reason = value;
                OnPropertyChanged(nameof(Reason));
            }
        }

        Color _reasonTextColor = Color.Gray;
        public Color ReasonTextColor
        {
            get => _reasonTextColor;
            set
            {
                _reasonTextColor = value;
                OnPropertyChanged(nameof(ReasonTextColor));
            }
        }

        Color _reasonBackColor = Color.WhiteSmoke;
        public Color ReasonBackColor
        {
            get => _reasonBackColor;
            set
            {
                _reasonBackColor = value;
                OnPropertyChanged(nameof(ReasonBackColor));
            }
        }

        DateTime? _fromDate;
        /// <summary>
        /// Start of the borrow period, required by both save paths.
        /// </summary>
        public DateTime? FromDate
        {
            get => _fromDate;
            set
            {
                _fromDate = value;
                OnPropertyChanged(nameof(FromDate));
            }
        }

        Color _fromDateTextColor = Color.Gray;
        public Color FromDateTextColor
        {
            get => _fromDateTextColor;
            set
            {
                _fromDateTextColor = value;
                OnPropertyChanged(nameof(FromDateTextColor));
            }
        }

        Color _fromDateBackColor = Color.WhiteSmoke;
        public Color FromDateBackColor
        {
            get => _fromDateBackColor;
            set
            {
                _fromDateBackColor = value;
                OnPropertyChanged(nameof(FromDateBackColor));
            }
        }

        DateTime? _dueDate;
        /// <summary>
        /// End of the borrow period, required by both save paths. No ordering against FromDate is
        /// checked in this class.
        /// </summary>
        public DateTime? DueDate
        {
            get => _dueDate;
            set
            {
                _dueDate = value;
                OnPropertyChanged(nameof(DueDate));
            }
        }

        Color _dueDateTextColor = Color.Gray;
        public Color DueDateTextColor
        {
            get => _dueDateTextColor;
            set
            {
                _dueDateTextColor = value;
                OnPropertyChanged(nameof(DueDateTextColor));
            }
        }

        Color _dueDateBackColor = Color.WhiteSmoke;
        public Color DueDateBackColor
        {
            get => _dueDateBackColor;
            set
            {
                _dueDateBackColor = value;
                OnPropertyChanged(nameof(DueDateBackColor));
            }
        }

        ObservableCollection<ERPAssetAttachment> _attachments;
        /// <summary>
        /// SetDataFromModel fills this with a new collection copied from the form's FileDatas, or
        /// with an empty one, so it is never null after that runs.
        /// </summary>
        public ObservableCollection<ERPAssetAttachment> Attachments
        {
            get => _attachments;
            set
            {
                _attachments = value;
                OnPropertyChanged(nameof(Attachments));
            }
        }

        Color _attachmentTextColor = Color.Gray;
        public Color AttachmentTextColor
        {
            get => _attachmentTextColor;
            set
            {
                _attachmentTextColor = value;
                OnPropertyChanged(nameof(AttachmentTextColor));
            }
        }

        Color _attachmentBackColor = Color.WhiteSmoke;
        public Color AttachmentBackColor
        {
            get => _attachmentBackColor;
            set
            {
                _attachmentBackColor = value;
                OnPropertyChanged(nameof(AttachmentBackColor));
            }
        }


        string _directorText;
        public string DirectorText
        {
            get => _directorText;
            set
            {
                _directorText = value;
                OnPropertyChanged(nameof(DirectorText));
            }
        }

        Color _directortextColor = Color.Gray;
        public Color DirectorTextColor
        {
            get => _directortextColor;
            set
            {
                _directortextColor = value;
                OnPropertyChanged(nameof(DirectorTextColor));
            }
        }

        Color _directorBackColor = Color.WhiteSmoke;
        public Color DirectorBackColor
        {
            get => _directorBackColor;
            set
            {
                _directorBackColor = value;
                OnPropertyChanged(nameof(DirectorBackColor));
            }
        }

        string _directorIcon;
        public string DirectorIcon
        {
            get => _directorIcon;
            set
            {
                _directorIcon = value;
                OnPropertyChanged(nameof(DirectorIcon));
            }
        }

        Color _directorIconColor;
        public Color DirectorIconColor
        {
            get => _directorIconColor;
            set
            {
                _directorIconColor = value;
                OnPropertyChanged(nameof(DirectorIconColor));
            }
        }

        ERPActor _selectedDirector = null;
        /// <summary>
        /// The text colour here depends only on whether a director is set.
        /// SelectedSourceOrganization overrides it afterwards with its edit-mode rule.
        /// </summary>
        public ERPActor SelectedDirector
        {
            get => _selectedDirector;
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
            DirectorIcon = IsEdit ? (SelectedDirector != null ? "fas-times" : "fas-chevron-down") : null;
            DirectorIconColor = !IsEdit ? default(Color) : (SelectedDirector != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// Caches the director list for the source organization id in
        /// _OrganizationLoadedDirectorId. A different source organization forces a refetch.
        /// </summary>
        List<ERPActor> _directors = new List<ERPActor>();
        int? _OrganizationLoadedDirectorId;
        public ICommand DirectorSelectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadDirectorAndPushPage();
                });
            }
        }


        public ICommand DirectorToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // A source organization is needed because the director list is per
                    // organization; without one the tap is ignored.
                    if (!IsEdit || _selectedSourceOrganization == null)
                        return;

                    if (SelectedDirector != null)
                    {
                        SelectedDirector = null;
                    }
                    else
                    {
                        CheckLoadDirectorAndPushPage();
                    }
                });
            }
        }


        /// <summary>
        /// Returns without a picker when no source organization is selected, which also covers
        /// DirectorSelectCommand. The organization id is recorded only on success, so a failed call
        /// retries on the next tap while the picker shows the previous list.
        /// </summary>
        private async void CheckLoadDirectorAndPushPage()
        {

            if (this._selectedSourceOrganization == null)
                return;

            if (!this._OrganizationLoadedDirectorId.HasValue || this._OrganizationLoadedDirectorId.Value != this._selectedSourceOrganization.Id)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetBorrowFormDirectorListAsync(SelectedSourceOrganization?.Id);
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._OrganizationLoadedDirectorId = this._selectedSourceOrganization?.Id;
                        this._directors = result.Data;
                    }
                }

            }

            var directorSelectPage = new ActorListPage(AppResource.Director, this._directors);
            directorSelectPage.ActorSelected += ActorSelectPage_DirectorSelected;
            OnPushPage?.Invoke(this, directorSelectPage);
        }

        void ActorSelectPage_DirectorSelected(object sender, ERPActor e)
        {
            SelectedDirector = e;
        }

        string _approverText;
        public string ApproverText
        {
            get => _approverText;
            set
            {
                _approverText = value;
                OnPropertyChanged(nameof(ApproverText));
            }
        }

        Color _approvertextColor = Color.Gray;
        public Color ApproverTextColor
        {
            get => _approvertextColor;
            set
            {
                _approvertextColor = value;
                OnPropertyChanged(nameof(ApproverTextColor));
            }
        }

        Color _approverBackColor = Color.WhiteSmoke;
        public Color ApproverBackColor
        {
            get => _approverBackColor;
            set
            {
                _approverBackColor = value;
                OnPropertyChanged(nameof(ApproverBackColor));
            }
        }

        string _approverIcon;
        public string ApproverIcon
        {
            get => _approverIcon;
            set
            {
                _approverIcon = value;
                OnPropertyChanged(nameof(ApproverIcon));
            }
        }

        Color _approverIconColor;
        public Color ApproverIconColor
        {
            get => _approverIconColor;
            set
            {
                _approverIconColor = value;
                OnPropertyChanged(nameof(ApproverIconColor));
            }
        }

        ERPActor _selectedApprover = null;
        /// <summary>
        /// The approver text is Black only while editing and selected; outside edit mode it stays
        /// Gray even when set.
        /// </summary>
        public ERPActor SelectedApprover
        {
            get => _selectedApprover;
            set
            {
                _selectedApprover = value;
                OnPropertyChanged(nameof(SelectedApprover));
                ApproverText = value != null ? value.Name : null;
                ApproverTextColor = IsEdit && value != null ? Color.Black : Color.Gray;
                UpdateApproverIcon();
            }
        }
        private void UpdateApproverIcon()
        {
            ApproverIcon = IsEdit ? (SelectedApprover != null ? "fas-times" : "fas-chevron-down") : null;
            ApproverIconColor = !IsEdit ? default(Color) : (SelectedApprover != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// Approvers are preselected only for type-out forms. The list is loaded by
        /// LoadDataTransferTypeOut or by the approver picker, guarded by _approverLoaded.
        /// </summary>
        List<ERPActor> _approvers = new List<ERPActor>();
        public ICommand ApproverSelectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadApproverAndPushPage();
                });
            }
        }


        public ICommand ApproverToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Ignored for type-in forms. The select command above has no type check.
                    if (!IsEdit || _isTypeIn)
                        return;

                    if (SelectedApprover != null)
                    {
                        SelectedApprover = null;
                    }
                    else
                    {
                        CheckLoadApproverAndPushPage();
                    }
                });
            }
        }


        bool _approverLoaded = false;
        /// <summary>
        /// Loads approvers once on success, then opens the picker with the cached list.
        /// </summary>
        private async void CheckLoadApproverAndPushPage()
        {

            if (!this._approverLoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetBorrowFormApproverListAsync();
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._approverLoaded = true;
                        this._approvers = result.Data;
                    }
                }

            }

            var approverSelectPage = new ActorListPage(AppResource.Approver, this._approvers);
            approverSelectPage.ActorSelected += ActorSelectPage_ApproverSelected;
            OnPushPage?.Invoke(this, approverSelectPage);
        }

        void ActorSelectPage_ApproverSelected(object sender, ERPActor e)
        {
            SelectedApprover = e;
        }

        string _officerText;
        public string OfficerText
        {
            get => _officerText;
            set
            {
                _officerText = value;
                OnPropertyChanged(nameof(OfficerText));
            }
        }

        Color _officertextColor = Color.Gray;
        public Color OfficerTextColor
        {
            get => _officertextColor;
            set
            {
                _officertextColor = value;
                OnPropertyChanged(nameof(OfficerTextColor));
            }
        }

        Color _officerBackColor = Color.WhiteSmoke;
        public Color OfficerBackColor
        {
            get => _officerBackColor;
            set
            {
                _officerBackColor = value;
                OnPropertyChanged(nameof(OfficerBackColor));
            }
        }

        string _officerIcon;
        public string OfficerIcon
        {
            get => _officerIcon;
            set
            {
                _officerIcon = value;
                OnPropertyChanged(nameof(OfficerIcon));
            }
        }

        Color _officerIconColor;
        public Color OfficerIconColor
        {
            get => _officerIconColor;
            set
            {
                _officerIconColor = value;
                OnPropertyChanged(nameof(OfficerIconColor));
            }
        }

        ERPActor _selectedOfficer = null;
        /// <summary>
        /// The officer text turns Black whenever an officer is set. SelectedSourceOrganization then
        /// applies its edit-mode colour rule.
        /// </summary>
        public ERPActor SelectedOfficer
        {
            get => _selectedOfficer;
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
            OfficerIcon = IsEdit ? (SelectedOfficer != null ? "fas-times" : "fas-chevron-down") : null;
            OfficerIconColor = !IsEdit ? default(Color) : (SelectedOfficer != null ? Color.Red : Color.Gray);
        }

        /// <summary>
        /// One officer list fetched with a fixed argument, not per organization, so it is loaded
        /// once and reused.
        /// </summary>
        List<ERPActor> _officers = new List<ERPActor>();
        public ICommand OfficerSelectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadOfficerAndPushPage();
                });
            }
        }


        public ICommand OfficerToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Needs a selected source organization, matching how
                    // SelectedSourceOrganization clears the officer whenever it changes.
                    if (!IsEdit || _selectedSourceOrganization == null)
                        return;

                    if (SelectedOfficer != null)
                    {
                        SelectedOfficer = null;
                    }
                    else
                    {
                        CheckLoadOfficerAndPushPage();
                    }
                });
            }
        }


        bool _OfficerLoaded = false;
        /// <summary>
        /// Loads the officer list once with the same fixed argument used in
        /// CheckLoadSelectorDataAndSetIsEdit, and shares the _OfficerLoaded flag with it.
        /// </summary>
        private async void CheckLoadOfficerAndPushPage()
        {

            if (!this._OfficerLoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetTrackBorrowFormOfficerAsync(5);
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._OfficerLoaded = true;
                        this._officers = result.Data;
                    }
                }

            }

            var officerSelectPage = new ActorListPage(AppResource.Borrow_Officer, this._officers);
            officerSelectPage.ActorSelected += ActorSelectPage_OfficerSelected;
            OnPushPage?.Invoke(this, officerSelectPage);
        }

        void ActorSelectPage_OfficerSelected(object sender, ERPActor e)
        {
            SelectedOfficer = e;
        }

        string _headOfficerText;
        public string HeadOfficerText
        {
            get => _headOfficerText;
            set
            {
                _headOfficerText = value;
                OnPropertyChanged(nameof(HeadOfficerText));
            }
        }

        Color _headOfficertextColor = Color.Gray;
        public Color HeadOfficerTextColor
        {
            get => _headOfficertextColor;
            set
            {
                _headOfficertextColor = value;
                OnPropertyChanged(nameof(HeadOfficerTextColor));
            }
        }

        Color _headOfficerBackColor = Color.WhiteSmoke;
        public Color HeadOfficerBackColor
        {
            get => _headOfficerBackColor;
            set
            {
                _headOfficerBackColor = value;
                OnPropertyChanged(nameof(HeadOfficerBackColor));
            }
        }

        string _headOfficerIcon;
        public string HeadOfficerIcon
        {
            get => _headOfficerIcon;
            set
            {
                _headOfficerIcon = value;
                OnPropertyChanged(nameof(HeadOfficerIcon));
            }
        }

        Color _headOfficerIconColor;
        public Color HeadOfficerIconColor
        {
            get => _headOfficerIconColor;
            set
            {
                _headOfficerIconColor = value;
                OnPropertyChanged(nameof(HeadOfficerIconColor));
            }
        }

        ERPActor _selectedHeadOfficer = null;
        /// <summary>
        /// The head officer for type-in forms. On save its Id is sent as the head officer when
        /// TransferType is "I".
        /// </summary>
        public ERPActor SelectedHeadOfficer
        {
            get => _selectedHeadOfficer;
            set
            {
                _selectedHeadOfficer = value;
                OnPropertyChanged(nameof(SelectedHeadOfficer));
                HeadOfficerText = value != null ? value.Name : null;
                HeadOfficerTextColor = IsEdit && value != null ? Color.Black : Color.Gray;
                UpdateHeadOfficerIcon();
            }
        }
        private void UpdateHeadOfficerIcon()
        {
            HeadOfficerIcon = IsEdit ? (SelectedHeadOfficer != null ? "fas-times" : "fas-chevron-down") : null;
            HeadOfficerIconColor = !IsEdit ? default(Color) : (SelectedHeadOfficer != null ? Color.Red : Color.Gray);
        }

        public ICommand HeadOfficerSelectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadHeadOfficerAndPushPage();
                });
            }
        }


        public ICommand HeadOfficerToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    if (SelectedHeadOfficer != null)
                    {
                        SelectedHeadOfficer = null;
                    }
                    else
                    {
                        CheckLoadHeadOfficerAndPushPage();
                    }
                });
            }
        }


        /// <summary>
        /// The type-in head officer list, filled here or by LoadDataTransferTypeIn, whichever runs
        /// first with success.
        /// </summary>
        bool _headOfficerLoaded = false;
        List<ERPActor> _headOfficers = new List<ERPActor>();
        private async void CheckLoadHeadOfficerAndPushPage()
        {

            if (!this._headOfficerLoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetBorrowFormInvHeadOfficerListAsync();
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._headOfficerLoaded = true;
                        this._headOfficers = result.Data;
                    }
                }

            }

            var headOfficerSelectPage = new ActorListPage(AppResource.Borrow_HeadOfficer, this._headOfficers);
            headOfficerSelectPage.ActorSelected += ActorSelectPage_HeadOfficerSelected;
            OnPushPage?.Invoke(this, headOfficerSelectPage);
        }

        void ActorSelectPage_HeadOfficerSelected(object sender, ERPActor e)
        {
            SelectedHeadOfficer = e;
        }





        string _headOfficerGAText;
        public string HeadOfficerGAText
        {
            get => _headOfficerGAText;
            set
            {
                _headOfficerGAText = value;
                OnPropertyChanged(nameof(HeadOfficerGAText));
            }
        }

        Color _headOfficerGAtextColor = Color.Gray;
        public Color HeadOfficerGATextColor
        {
            get => _headOfficerGAtextColor;
            set
            {
                _headOfficerGAtextColor = value;
                OnPropertyChanged(nameof(HeadOfficerGATextColor));
            }
        }

        Color _headOfficerGABackColor = Color.WhiteSmoke;
        public Color HeadOfficerGABackColor
        {
            get => _headOfficerGABackColor;
            set
            {
                _headOfficerGABackColor = value;
                OnPropertyChanged(nameof(HeadOfficerGABackColor));
            }
        }

        string _headOfficerGAIcon;
        public string HeadOfficerGAIcon
        {
            get => _headOfficerGAIcon;
            set
            {
                _headOfficerGAIcon = value;
                OnPropertyChanged(nameof(HeadOfficerGAIcon));
            }
        }

        Color _headOfficerGAIconColor;
        public Color HeadOfficerGAIconColor
        {
            get => _headOfficerGAIconColor;
            set
            {
                _headOfficerGAIconColor = value;
                OnPropertyChanged(nameof(HeadOfficerGAIconColor));
            }
        }

        ERPActor _selectedHeadOfficerGA = null;
        /// <summary>
        /// The head officer for type-out forms. Both head officer fields map to the form's single
        /// HeadOfficerId, and TransferType chooses which one on load and on save.
        /// </summary>
        public ERPActor SelectedHeadOfficerGA
        {
            get => _selectedHeadOfficerGA;
            set
            {
                _selectedHeadOfficerGA = value;
                OnPropertyChanged(nameof(SelectedHeadOfficerGA));
                HeadOfficerGAText = value != null ? value.Name : null;
                HeadOfficerGATextColor = IsEdit && value != null ? Color.Black : Color.Gray;
                UpdateHeadOfficerGAIcon();
            }
        }
        private void UpdateHeadOfficerGAIcon()
        {
            HeadOfficerGAIcon = IsEdit ? (SelectedHeadOfficerGA != null ? "fas-times" : "fas-chevron-down") : null;
            HeadOfficerGAIconColor = !IsEdit ? default(Color) : (SelectedHeadOfficerGA != null ? Color.Red : Color.Gray);
        }

        public ICommand HeadOfficerGASelectCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    CheckLoadHeadOfficerGAAndPushPage();
                });
            }
        }


        public ICommand HeadOfficerGAToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsEdit)
                        return;

                    if (SelectedHeadOfficerGA != null)
                    {
                        SelectedHeadOfficerGA = null;
                    }
                    else
                    {
                        CheckLoadHeadOfficerGAAndPushPage();
                    }
                });
            }
        }


        /// <summary>
        /// The type-out head officer list, filled here or by LoadDataTransferTypeOut. It is kept
        /// apart from the type-in list.
        /// </summary>
        bool _headOfficerGALoaded = false;
        List<ERPActor> _headOfficersGA = new List<ERPActor>();
        private async void CheckLoadHeadOfficerGAAndPushPage()
        {

            if (!this._headOfficerGALoaded)
            {
                IsLoading = true;
                var result = await Services.ErpApiServices.GetAssetBorrowFormGAHeadOfficerListAsync();
                IsLoading = false;

                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._headOfficerGALoaded = true;
                        this._headOfficersGA = result.Data;
                    }
                }

            }

            var headOfficerGASelectPage = new ActorListPage(AppResource.Borrow_HeadOfficer, this._headOfficersGA);
            headOfficerGASelectPage.ActorSelected += ActorSelectPage_HeadOfficerGASelected;
            OnPushPage?.Invoke(this, headOfficerGASelectPage);
        }

        void ActorSelectPage_HeadOfficerGASelected(object sender, ERPActor e)
        {
            SelectedHeadOfficerGA = e;
        }




        /// <summary>
        /// Raised with each page this view model wants shown. If nothing is subscribed, the ?. call
        /// does nothing and no picker or list page opens.
        /// </summary>
        public event EventHandler<Page> OnPushPage;

        public event EventHandler OnBorrowFormUpdated;
        /// <summary>
        /// Raised after a successful add, and also after a successful update in
        /// UpdateBorrowFormAsync.
        /// </summary>
        public event EventHandler OnBorrowFormAdded;

        /// <summary>
        /// Add mode. IsAdd and IsEdit are set before SetDataFromModel, so the new-form status text
        /// shows and fields look editable. TransferType defaults to "I".
        /// CheckLoadSelectorDataAndSetIsEdit then loads the lookups, applies the user's defaults
        /// and sets IsEdit again, which restyles once IsAdmin has been read.
        /// </summary>
        public AssetBorrowFormDetailPageViewModel()
        {
            _borrowForm = null;
            this.IsAdd = true;
            this.IsEdit = true;
            SetDataFromModel();

            this.CheckLoadSelectorDataAndSetIsEdit();
        }

        /// <summary>
        /// Shows an existing form. ReadOnly is computed from the passed form right away, and again
        /// after LoadDetailAsync fetches the full detail by its Id.
        /// </summary>
        public AssetBorrowFormDetailPageViewModel(ERPAssetBorrowForm assetBorrowForm, bool readOnly = false)
        {
            _borrowForm = assetBorrowForm;
            _clientReadonly = readOnly;
            UpdateReadOnly();

            LoadDetailAsync(_borrowForm.Id);
        }

        /// <summary>
        /// Shows a form by id only. With _borrowForm still null, ReadOnly starts true, because a
        /// null status is not "N", until the fetched detail arrives.
        /// </summary>
        public AssetBorrowFormDetailPageViewModel(int assetBorrowFormId, bool readOnly = false)
        {
            _clientReadonly = readOnly;
            UpdateReadOnly();
            LoadDetailAsync(assetBorrowFormId);
        }

        /// <summary>
        /// Only status "N" with no caller lock leaves the form writable. Example: readOnly false
        /// with Status "N" gives false; readOnly true, or any other status including null, gives
        /// true.
        /// </summary>
        private void UpdateReadOnly()
        {
            ReadOnly = _clientReadonly || _borrowForm?.Status != "N";
        }

        /// <summary>
        /// Fetches the full form and replaces _borrowForm only when data comes back. It then always
        /// refreshes the displayed fields, so a failed call shows the previous form again, or empty
        /// fields if there was none.
        /// </summary>
        private async void LoadDetailAsync(int borrowFormId)
        {
            IsLoading = true;
            var result = await Services.ErpApiServices.GetAssetBorrowFormDetailAsync(borrowFormId);
            IsLoading = false;
            if (result != null)
            {
                if (result.Data != null)
                {
                    _borrowForm = result.Data;
                    UpdateReadOnly();
                }
            }

            SetDataFromModel();
        }

        /// <summary>
        /// Recolours every field for the current IsEdit. Editable fields get Black text on the
        /// default background, locked ones Gray on WhiteSmoke, and each picker's icon is refreshed.
        /// Source and target organizations follow extra type and admin rules.
        /// </summary>
        private void UpdateEnabledStyle()
        {
            bool isEdit = IsEdit;
            TransferDateTextColor = isEdit ? Color.Black : Color.Gray;
            TransferDateBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            SourceOfficerFullNameTextColor = isEdit ? Color.Black : Color.Gray;
            SourceOfficerFullNameBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateSourceOfficerFullNameIcon();
            // Source organization example: editing a type-out form gives Gray on WhiteSmoke for a
            // non-admin and Black on default for an admin. Type-in forms, or any form outside edit
            // mode, give Black on the default background.
            SourceOrganizationTextColor = isEdit &&  !_isTypeIn ? (IsAdmin ? Color.Black : Color.Gray) : Color.Black;
            SourceOrganizationBackColor = !isEdit || _isTypeIn? default(Color) : (IsAdmin ? default(Color) : Color.WhiteSmoke);

            UpdateSourceOrganizationIcon();
            SourceDivisionNameTextColor = isEdit ? Color.Black : Color.Gray; 
            SourceDivisionNameBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateSourceDivisionNameIcon();
            PhoneTextColor = isEdit ? Color.Black : Color.Gray;
            PhoneBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            // The target organization looks editable only to admins in edit mode, matching
            // TargetOrganizationSelectCommand.
            TargetOrganizationTextColor = isEdit && _isAdmin ? Color.Black : Color.Gray;
            TargetOrganizationBackColor = !isEdit || !_isAdmin ? Color.WhiteSmoke : default(Color);
            UpdateTargetOrganizationIcon();
            TargetDivisionNameTextColor = isEdit ? Color.Black : Color.Gray;
            TargetDivisionNameBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateTargetDivisionNameIcon();
            ReasonTextColor = isEdit ? Color.Black : Color.Gray;
            ReasonBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            FromDateTextColor = isEdit ? Color.Black : Color.Gray;
            FromDateBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            DueDateTextColor = isEdit ? Color.Black : Color.Gray;
            DueDateBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            DirectorTextColor = isEdit ? Color.Black : Color.Gray;
            DirectorBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateDirectorIcon();
            ApproverTextColor = isEdit ? Color.Black : Color.Gray;
            ApproverBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateApproverIcon();

            OfficerTextColor = isEdit ? Color.Black : Color.Gray;
            OfficerBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateOfficerIcon();

            HeadOfficerTextColor = isEdit ? Color.Black : Color.Gray;
            HeadOfficerBackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateHeadOfficerIcon();


            HeadOfficerGATextColor = isEdit ? Color.Black : Color.Gray;
            HeadOfficerGABackColor = isEdit ? default(Color) : Color.WhiteSmoke;
            UpdateHeadOfficerGAIcon();
        }

        /// <summary>
        /// Copies the form into the display properties; with no form, fields are empty and the type
        /// defaults to "I". Display texts are written directly. Selected objects are resolved from
        /// stored ids only in CheckLoadSelectorDataAndSetIsEdit and in the type loaders.
        /// </summary>
        private void SetDataFromModel()
        {
            IsAdmin = App.IsERPAdmin;
            Code = _borrowForm?.Code;
            TransferDate = _borrowForm?.TransferDate;
            StatusText = _isAdd ? AppResource.AssetBorrowFormN : _borrowForm?.DisplayStatus;
            // Assigned before the target division flag below, because its setter updates IsTypeIn,
            // which that flag reads. It also starts loading the head officer or approver lists for
            // the type.
            TransferType = _borrowForm?.TransferType ?? "I";
            SourceOfficerFullNameText = _borrowForm?.SourceOfficerFullName;
            PositionName = _borrowForm?.PositionName;
            // The source division row shows when the stored source organization id equals 5.
            IsSourceOrganizationDivisionDisplay = _borrowForm != null && _borrowForm?.SourceOrganizationId == 5;
            // Texts join abbreviation and name with a dash. With no form both parts are blank and
            // only the separator shows.
            SourceOrganizationText = $"{_borrowForm?.SourceOrganizationAbb} - {_borrowForm?.SourceOrganizationName}";
            SourceDivisionNameText = $"{_borrowForm?.SourceDivisionAbb} - {_borrowForm?.SourceDivisionName}";
            Phone = _borrowForm?.Phone;
            IsTargetOrganizationDivisionDisplay = _borrowForm != null && _isTypeIn && _borrowForm?.TargetOrganizationId == 5;

            TargetOrganizationText = $"{_borrowForm?.TargetOrganizationAbb} - {_borrowForm?.TargetOrganizationName}";
            TargetDivisionNameText = $"{_borrowForm?.TargetDivisionAbb} - {_borrowForm?.TargetDivisionName}";
            Reason = _borrowForm?.Reason;
            FromDate = _borrowForm?.FromDate;
            DueDate = _borrowForm?.DueDate;
            DirectorText = _borrowForm?.DirectorName;
            ApproverText = _borrowForm?.ApproverName;
            OfficerText = _borrowForm?.OfficerName;
            HeadOfficerText = _borrowForm?.HeadOfficerName;
            Attachments = _borrowForm != null && _borrowForm.FileDatas != null && _borrowForm.FileDatas.Count() > 0 ? new ObservableCollection<ERPAssetAttachment>(_borrowForm.FileDatas) : new ObservableCollection<ERPAssetAttachment>();
        }

        /// <summary>
        /// Checks the required fields and lists every missing one in a single alert. Only when none
        /// is missing does it send the new form. The target organization is required only for
        /// type-in forms.
        /// </summary>
        private async void AddBorrowFormAsync()
        {
            List<string> requireErrors = new List<string>();
            if (!_transferDate.HasValue)
            {
                requireErrors.Add($"-{AppResource.Borrow_Date}");
            }
            if (string.IsNullOrEmpty(_transferType))
            {
                requireErrors.Add($"-{AppResource.TransferType_Borrow}");
            }
            if (_selectedSourceOfficerFullName == null)
            {
                requireErrors.Add($"-{AppResource.Borrow_SourceOfficerName}");
            }
            if (_selectedTargetOrganization == null && _isTypeIn == true)
            {
                requireErrors.Add($"-{AppResource.TransferTarget}");
            }
            if (string.IsNullOrEmpty(_reason))
            {
                requireErrors.Add($"-{AppResource.Reason}");
            }
            if (!_fromDate.HasValue)
            {
                requireErrors.Add($"-{AppResource.Borrow_FromDate}");
            }
            if (!_dueDate.HasValue)
            {
                requireErrors.Add($"-{AppResource.Borrow_DueDate}");
            }
            if (_selectedDirector == null)
            {
                requireErrors.Add($"-{AppResource.Director}");
            }


            // Example: with reason and due date empty, the alert shows the PleaseInput text, then
            // one dash-prefixed line each for Reason and Borrow_DueDate, joined by
            // Environment.NewLine.
            if (requireErrors.Count > 0)
            {
                requireErrors.Insert(0, AppResource.PleaseInput);
                string message = string.Join(Environment.NewLine, requireErrors);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }

            // Both head officer pickers feed one id: the type-in list when the type is "I", the GA
            // list otherwise.
            int? headOfficerId = TransferType == "I" ? SelectedHeadOfficer?.Id : SelectedHeadOfficerGA?.Id;
            IsLoading = true;
                    
                    // For a new form _borrowForm is null, so the status goes as "N". Divisions are
                    // sent as both name and id.
                    var result = await Services.ErpApiServices.AddAssetBorrowFormAsync(
                        _code,
                        TransferDate ?? DateTime.Now,
                        _transferType,
                        SelectedSourceOfficerFullName?.Id,
                        _positionName,
                        Phone,
                        SelectedSourceDivisionName?.Name,
                        SelectedSourceOrganization?.Id,
                        SelectedTargetDivisionName?.Name,
                        SelectedTargetOrganization?.Id,
                        Reason,
                        _borrowForm?.Status ?? "N",
                        SelectedDirector?.Id,
                        SelectedOfficer?.Id,
                        headOfficerId,
                        FromDate,
                        DueDate,
                        SelectedApprover?.Id,
                        SelectedSourceDivisionName?.Id,
                        SelectedTargetDivisionName?.Id
                        );

                    IsLoading = false;
                    // A null result ends without an alert, with loading cleared. A non-zero Result
                    // shows the server's message and leaves the page as it was, so the user can
                    // retry.
                    if (result != null)
                    {
                        if (result.Result == 0)
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetBorrowFormSuccessfully, AppResource.Close);
                            OnBorrowFormAdded?.Invoke(this, EventArgs.Empty);
                        }
                        else
                        {
                            await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                        }
                    }
        }


        /// <summary>
        /// Runs the same required-field checks as adding, then sends the edited values with the
        /// form's Id and its current Status unchanged.
        /// </summary>
        private async void UpdateBorrowFormAsync()
        {

            List<string> requireErrors = new List<string>();
            if (!_transferDate.HasValue)
            {
                requireErrors.Add($"-{AppResource.Borrow_Date}");
            }
            if (string.IsNullOrEmpty(_transferType))
            {
                requireErrors.Add($"-{AppResource.TransferType_Borrow}");
            }
            if (_selectedSourceOfficerFullName == null)
            {
                requireErrors.Add($"-{AppResource.Borrow_SourceOfficerName}");
            }
            if (_selectedTargetOrganization == null && _isTypeIn == true)
            {
                requireErrors.Add($"-{AppResource.TransferTarget}");
            }
            if (string.IsNullOrEmpty(_reason))
            {
                requireErrors.Add($"-{AppResource.Reason}");
            }
            if (!_fromDate.HasValue)
            {
                requireErrors.Add($"-{AppResource.Borrow_FromDate}");
            }
            if (!_dueDate.HasValue)
            {
                requireErrors.Add($"-{AppResource.Borrow_DueDate}");
            }
            if (_selectedDirector == null)
            {
                requireErrors.Add($"-{AppResource.Director}");
            }


            if (requireErrors.Count > 0)
            {
                requireErrors.Insert(0, AppResource.PleaseInput);
                string message = string.Join(Environment.NewLine, requireErrors);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, message, AppResource.Close);
                return;
            }

            // Chooses the head officer id the same way as in AddBorrowFormAsync.
            int? headOfficerId = TransferType == "I" ? SelectedHeadOfficer?.Id : SelectedHeadOfficerGA?.Id;
            IsLoading = true;
            var result = await Services.ErpApiServices.UpdateAssetBorrowFormAsync(
                _borrowForm?.Id,
                _code,
                TransferDate ?? DateTime.Now,
                _transferType,
                SelectedSourceOfficerFullName?.Id,
                _positionName,
                Phone,
                SelectedSourceDivisionName?.Name,
                SelectedSourceOrganization?.Id,
                SelectedTargetDivisionName?.Name,
                SelectedTargetOrganization?.Id,
                Reason,
                _borrowForm?.Status,
                SelectedDirector?.Id,
                SelectedOfficer?.Id,
                headOfficerId,
                FromDate,
                DueDate,
                SelectedApprover?.Id,
                SelectedSourceDivisionName?.Id,
                SelectedTargetDivisionName?.Id
                );
            IsLoading = false;
            if (result != null)
            {
                // Edit mode ends before the reload, so the refreshed fields appear in the locked
                // style. SaveCommand runs this only with a form present, so _borrowForm.Id is
                // available.
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetBorrowFormSuccessfully, AppResource.Close);
                    IsEdit = false;
                    LoadDetailAsync(_borrowForm.Id);
                    OnBorrowFormAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Loads the type-in head officer list once and selects the form's HeadOfficerId from it.
        /// For a new form, or an id not in the list, the selection is null.
        /// </summary>
        async void LoadDataTransferTypeIn()
        {
            // Head Officer
            if (_isTypeIn && !_headOfficerLoaded)
            {
                // The loading flag covers only this fetch. The selection below runs whether or not
                // the fetch succeeded.
                IsLoading = true;
                var tempResult = await Services.ErpApiServices.GetAssetBorrowFormInvHeadOfficerListAsync();
                IsLoading = false;
                if (tempResult != null)
                {
                    if (tempResult.Result == 0)
                    {
                        this._headOfficerLoaded = true;
                        this._headOfficers = tempResult.Data;
                    }
                }

            }

            this.SelectedHeadOfficer = _borrowForm != null && _borrowForm.HeadOfficerId.HasValue ? this._headOfficers?.FirstOrDefault(x => x.Id == _borrowForm.HeadOfficerId.Value) : null;
        }

        /// <summary>
        /// Type-out counterpart of LoadDataTransferTypeIn. It loads approvers and GA head officers
        /// once each, then selects the form's ApproverId and HeadOfficerId. The HeadOfficerId is
        /// matched against the GA list here and against the type-in list in LoadDataTransferTypeIn.
        /// </summary>
        async void LoadDataTransferTypeOut()
        {
            //Approver
            if (!_isTypeIn && !this._approverLoaded)
            {
                var result = await Services.ErpApiServices.GetAssetBorrowFormApproverListAsync();
                IsLoading = false;
                if (result != null)
                {
                    if (result.Result == 0)
                    {
                        this._approverLoaded = true;
                        this._approvers = result.Data;
                    }
                }

            }
            // Applies after the approver fetch. Without a stored ApproverId, or for a new form,
            // the approver is cleared.
            this.SelectedApprover = _borrowForm != null && _borrowForm.ApproverId.HasValue ? this._approvers?.FirstOrDefault(x => x.Id == _borrowForm.ApproverId.Value) : null;

            // Head Officer
            if (!_isTypeIn && !_headOfficerGALoaded)
            {
                IsLoading = true;
                var tempResult = await Services.ErpApiServices.GetAssetBorrowFormGAHeadOfficerListAsync();
                IsLoading = false;
                if (tempResult != null)
                {
                    if (tempResult.Result == 0)
                    {
                        this._headOfficerGALoaded = true;
                        this._headOfficersGA = tempResult.Data;
                    }
                }

            }

            // Uses the same HeadOfficerId field as the type-in selection, looked up in the GA list
            // instead.
            this.SelectedHeadOfficerGA = _borrowForm != null && _borrowForm.HeadOfficerId.HasValue ? this._headOfficersGA?.FirstOrDefault(x => x.Id == _borrowForm.HeadOfficerId.Value) : null;
        }
    }
}
