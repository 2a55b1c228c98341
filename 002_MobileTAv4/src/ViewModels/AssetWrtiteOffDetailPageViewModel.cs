/*
 * Backs a detail page that shows, edits or creates one asset write-off record held in _writeOff.
 * Given a record or an id, the view model loads the record from ErpApiServices and then copies its
 * fields into bindable properties with SetDataFromModel; with no argument it starts in add mode
 * with editable, mostly empty fields. The view edits those properties, and Cancel copies the
 * record back in to discard the edits. Save and Add check the required fields, call the API, show
 * an alert with the outcome and raise an event, while Group and Attachment hand a new page to
 * OnPushPage. IsLoading is set around every API call, and each command checks it, so taps during a
 * request do nothing.
 */
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class AssetWrtiteOffDetailPageViewModel: BaseViewModel
    {
        #region -- Public Events --

        /// <summary>
        /// The view model only builds the page; a subscriber must do the navigation, and with no
        /// subscriber the tap does nothing.
        /// </summary>
        public event EventHandler<Page> OnPushPage;

        /// <summary>
        /// Raised only when the update returns Result 0, after the success alert closes and after
        /// the reload has been started, not finished.
        /// </summary>
        public event EventHandler OnWriteOffUpdated;

        /// <summary>
        /// Raised only when the add returns Result 0, after the success alert closes; the view
        /// model stays in add mode, so the subscriber decides what comes next.
        /// </summary>
        public event EventHandler OnWriteOffAdded;

        #endregion

        #region -- Public Properties --

        public bool IsLoading
        {
            set
            {
                _isLoading = value;
                OnPropertyChanged(nameof(IsLoading));
            }
            get
            {
                return _isLoading;
            }
        }

        /// <summary>
        /// The setter also restyles every field through UpdateEnabledStyle, so this property is the
        /// way to switch between the read-only and editable look; writing _isEdit directly would
        /// leave the colors stale.
        /// </summary>
        public bool IsEdit
        {
            set
            {
                _isEdit = value;
                OnPropertyChanged(nameof(IsEdit));

                UpdateEnabledStyle();
            }
            get
            {
                return _isEdit;
            }
        }

        /// <summary>
        /// True only from the parameterless constructor; it picks the new-record status text and is
        /// the only state in which AddCommand acts.
        /// </summary>
        public bool IsAdd
        {
            set
            {
                _isAdd = value;
                OnPropertyChanged(nameof(IsAdd));
            }
            get
            {
                return _isAdd;
            }
        }

        public string Code
        {
            set
            {
                _code = value;
                OnPropertyChanged(nameof(Code));
            }
            get
            {
                return _code;
            }
        }

        public DateTime? WriteOffDate
        {
            set
            {
                _writeOffDate = value;
                OnPropertyChanged(nameof(WriteOffDate));
            }
            get
            {
                return _writeOffDate;
            }
        }

        public Color WriteOffDateColor
        {
            set
            {
                _writeOffDateColor = value;
                OnPropertyChanged(nameof(WriteOffDateColor));
            }
            get
            {
                return _writeOffDateColor;
            }
        }

        public Color WriteOffDateBackColor
        {
            set
            {
                _writeOffDateBackColor = value;
                OnPropertyChanged(nameof(WriteOffDateBackColor));
            }
            get
            {
                return _writeOffDateBackColor;
            }
        }

        public string StatusText
        {
            set
            {
                _statusText = value;
                OnPropertyChanged(nameof(StatusText));
            }
            get
            {
                return _statusText;
            }
        }

        /// <summary>
        /// Holds the one-letter type code; both the field and SetDataFromModel fall back to "W"
        /// when there is no value.
        /// </summary>
        public string SelectedType
        {
            set
            {
                _selecedType = value;
                OnPropertyChanged(nameof(SelectedType));
            }
            get
            {
                return _selecedType;
            }
        }

        /// <summary>
        /// Maps the code to its localized name, e.g. "D" gives AppResource.WriteOffTypeD; empty or
        /// unmatched codes give null. Sent as TypeName on add and update, and it raises no change
        /// notification of its own.
        /// </summary>
        public string GetSelectedTypeName
        {
            get
            {
                if (string.IsNullOrEmpty(_selecedType))
                    return null;
                if (_selecedType == "W")
                    return AppResource.WriteOffTypeW;
                if (_selecedType == "D")
                    return AppResource.WriteOffTypeD;
                if (_selecedType == "T")
                    return AppResource.WriteOffTypeT;
                if (_selecedType == "E")
                    return AppResource.WriteOffTypeE;
                return null;
            }
        }

        public Color SelectedTypeColor
        {
            set
            {
                _selectedTypeColor = value;
                OnPropertyChanged(nameof(SelectedTypeColor));
            }
            get
            {
                return _selectedTypeColor;
            }
        }

        public string RefDocument
        {
            set
            {
                _refDocument = value;
                OnPropertyChanged(nameof(RefDocument));
            }
            get
            {
                return _refDocument;
            }
        }

        public Color RefDocumentColor
        {
            set
            {
                _refDocuemntColor = value;
                OnPropertyChanged(nameof(RefDocumentColor));
            }
            get
            {
                return _refDocuemntColor;
            }
        }

        public Color RefDocumentBackColor
        {
            set
            {
                _refDocumentBackColor = value;
                OnPropertyChanged(nameof(RefDocumentBackColor));
            }
            get
            {
                return _refDocumentBackColor;
            }
        }

        public DateTime? RefDate
        {
            set
            {
                _refDate = value;
                OnPropertyChanged(nameof(RefDate));
            }
            get
            {
                return _refDate;
            }
        }

        public Color RefDateColor
        {
            set
            {
                _refDateColor = value;
                OnPropertyChanged(nameof(RefDateColor));
            }
            get
            {
                return _refDateColor;
            }
        }

        public Color RefDateBackColor
        {
            set
            {
                _refDateBackColor = value;
                OnPropertyChanged(nameof(RefDateBackColor));
            }
            get
            {
                return _refDateBackColor;
            }
        }

        public string Description
        {
            set
            {
                _description = value;
                OnPropertyChanged(nameof(Description));
            }
            get
            {
                return _description;
            }
        }

        public Color DescriptionColor
        {
            set
            {
                _descriptionColor = value;
                OnPropertyChanged(nameof(DescriptionColor));
            }
            get
            {
                return _descriptionColor;
            }
        }

        public Color DescriptionBackColor
        {
            set
            {
                _descriptionBackColor = value;
                OnPropertyChanged(nameof(DescriptionBackColor));
            }
            get
            {
                return _descriptionBackColor;
            }
        }

        /// <summary>
        /// Every get builds a new Command with no can-execute check, so the guard lives inside the
        /// action; this one only enters edit mode when not loading and not already editing.
        /// </summary>
        public ICommand EditCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading && !_isEdit)
                    {
                        IsEdit = true;
                    }
                });
            }
        }

        /// <summary>
        /// Requires edit mode and a loaded record, because the update reads _writeOff.Id.
        /// </summary>
        public ICommand SaveCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading && _isEdit && _writeOff != null)
                    {
                        UpdateWriteOffAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Leaves edit mode first, which greys the fields, then copies the record back in, dropping
        /// unsaved edits; in add mode _writeOff is null, so the fields reset to empty with type
        /// "W".
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading && _isEdit)
                    {
                        IsEdit = false;
                        SetDataFromModel();
                    }
                });
            }
        }

        /// <summary>
        /// Only active in add mode; the required-field checks happen inside AddWriteOffAsync.
        /// </summary>
        public ICommand AddCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading && _isAdd)
                    {
                        AddWriteOffAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Both child pages take the current record, so they open only once a record is loaded.
        /// </summary>
        public ICommand GroupCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading && _writeOff != null)
                    {
                        OnPushPage?.Invoke(this, new AssetWriteOffGroupListPage(_writeOff));
                    }
                });
            }
        }

        public ICommand AttachmentCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading && _writeOff != null)
                    {
                        OnPushPage?.Invoke(this, new AssetWriteOffAttachmentListPage(_writeOff));
                    }
                });
            }
        }

        #endregion

        #region -- Priveate --

        /// <summary>
        /// Uses null-conditional reads, so with no record every field becomes null except the type,
        /// which becomes "W". In add mode the status always shows AppResource.AssetWriteOffN,
        /// whatever the record holds.
        /// </summary>
        private void SetDataFromModel()
        {
            Code = _writeOff?.Code;
            WriteOffDate = _writeOff?.WriteOffDate;
            StatusText = _isAdd ? AppResource.AssetWriteOffN : _writeOff?.StatusName;
            SelectedType = _writeOff?.Type ?? "W";
            RefDocument = _writeOff?.ReferenceDocument;
            RefDate = _writeOff?.ReferenceDate;
            Description = _writeOff?.Description;
        }

        /// <summary>
        /// Editable fields get black text and the default Color value as background; read-only
        /// fields get gray text on WhiteSmoke. The type selector only changes its text color.
        /// </summary>
        private void UpdateEnabledStyle()
        {
            bool enable = _isEdit;

            WriteOffDateColor = enable ? Color.Black : Color.Gray;
            WriteOffDateBackColor = enable ? default : Color.WhiteSmoke;

            SelectedTypeColor = enable ? Color.Black : Color.Gray;

            RefDocumentColor = enable ? Color.Black : Color.Gray;
            RefDocumentBackColor = enable ? default : Color.WhiteSmoke;

            RefDateColor = enable ? Color.Black : Color.Gray;
            RefDateBackColor = enable ? default : Color.WhiteSmoke;

            DescriptionColor = enable ? Color.Black : Color.Gray;
            DescriptionBackColor = enable ? default : Color.WhiteSmoke;
        }

        #endregion

        #region -- Private --

        /// <summary>
        /// The initial colors below match what UpdateEnabledStyle gives when _isEdit is false, so a
        /// page opened for viewing starts read-only without that method being called.
        /// </summary>
        bool _isLoading = false;

        bool _isEdit = false;

        bool _isAdd = false;

        string _code = null;

        DateTime? _writeOffDate = null;
        Color _writeOffDateColor = Color.Gray;
        Color _writeOffDateBackColor = Color.WhiteSmoke;

        string _statusText = null;

        string _selecedType = "W";
        Color _selectedTypeColor = Color.Gray;

        string _refDocument = null;
        Color _refDocuemntColor = Color.Gray;
        Color _refDocumentBackColor = Color.WhiteSmoke;

        DateTime? _refDate = null;
        Color _refDateColor = Color.Gray;
        Color _refDateBackColor = Color.WhiteSmoke;

        string _description = null;
        Color _descriptionColor = Color.Gray;
        Color _descriptionBackColor = Color.WhiteSmoke;

        /// <summary>
        /// Null in add mode, and also with the id constructor until its load returns data.
        /// </summary>
        ERPAssetWriteOff _writeOff = null;

        #endregion

        /// <summary>
        /// The record must be non-null because its Id is read at once; the fields stay blank until
        /// the reload finishes, since only LoadDetailAsync calls SetDataFromModel on this path.
        /// </summary>
        public AssetWrtiteOffDetailPageViewModel(ERPAssetWriteOff writeOff)
        {
            _writeOff = writeOff;

            LoadDetailAsync(_writeOff.Id);
        }

        /// <summary>
        /// IsAdd is set before SetDataFromModel so the status shows the new-record text; setting
        /// IsEdit also applies the editable colors.
        /// </summary>
        public AssetWrtiteOffDetailPageViewModel()
        {
            _writeOff = null;

            IsAdd = true;
            IsEdit = true;

            SetDataFromModel();
        }

        /// <summary>
        /// If the load returns no data, _writeOff stays null, the fields stay empty, and Save,
        /// Group and Attachment do nothing.
        /// </summary>
        public AssetWrtiteOffDetailPageViewModel(int writeOffId)
        {
            LoadDetailAsync(writeOffId);
        }

        /// <summary>
        /// Declared async void so constructors can start it without awaiting; callers carry on
        /// before it ends. When the call returns nothing, the previous record is kept and the
        /// fields are still refreshed from it.
        /// </summary>
        private async void LoadDetailAsync(int writeOffId)
        {
            IsLoading = true;

            var result = await ErpApiServices.GetAssetWriteOffDetailAsync(writeOffId);

            IsLoading = false;

            if (result != null && result.Data != null)
            {
                _writeOff = result.Data;
            }

            SetDataFromModel();
        }

        private async void AddWriteOffAsync()
        {
            // Each missing required value adds a "-" line with its label; e.g. with no date and no
            // type the alert reads PleaseInput, then "-" plus the date label, then "-" plus the
            // type label, joined by newlines. The method returns before IsLoading is touched.
            List<string> errorMessages = new List<string>();

            if (!WriteOffDate.HasValue)
                errorMessages.Add(string.Format("-{0}", AppResource.WriteOffDate));

            if (string.IsNullOrEmpty(_selecedType))
                errorMessages.Add(string.Format("-{0}", AppResource.Type));

            if (errorMessages.Count > 0)
            {
                errorMessages.Insert(0, AppResource.PleaseInput);
                string errorMessage = string.Join(Environment.NewLine, errorMessages);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, errorMessage, AppResource.Close);
                return;
            }

            // A new record is always sent with status "N" and the AssetWriteOffN name, matching
            // the status text shown in add mode.
            IsLoading = true;

            var result = await ErpApiServices.AddAssetWriteOffAsync(
                Code: Code,
                WriteOffDate: WriteOffDate.Value,
                Status: "N",
                StatusName: AppResource.AssetWriteOffN,
                Type: _selecedType,
                TypeName: GetSelectedTypeName,
                ReferenceDocument: RefDocument,
                ReferenceDate: RefDate,
                Description: Description);

            IsLoading = false;

            // Result 0 counts as success; any other value shows the server's message. A null
            // result shows no alert and leaves the page in add mode.
            if (result != null)
            {
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.AddAssetWriteOffSuccessfully, AppResource.Close);

                    OnWriteOffAdded?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }

        /// <summary>
        /// Uses the same required-field checks and alert format as AddWriteOffAsync.
        /// </summary>
        private async void UpdateWriteOffAsync()
        {
            List<string> errorMessages = new List<string>();

            if (!WriteOffDate.HasValue)
                errorMessages.Add(string.Format("-{0}", AppResource.WriteOffDate));

            if (string.IsNullOrEmpty(_selecedType))
                errorMessages.Add(string.Format("-{0}", AppResource.Type));

            if (errorMessages.Count > 0)
            {
                errorMessages.Insert(0, AppResource.PleaseInput);
                string errorMessage = string.Join(Environment.NewLine, errorMessages);
                await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, errorMessage, AppResource.Close);
                return;
            }

            IsLoading = true;

            // Status and status name are taken from the loaded record unchanged; only the editable
            // fields come from the properties.
            var result = await ErpApiServices.UpdateAssetWriteOffAsync(
                Id: _writeOff.Id,
                Code: Code,
                WriteOffDate: WriteOffDate.Value,
                Status: _writeOff?.Status,
                StatusName: _writeOff?.StatusName,
                Type: _selecedType,
                TypeName: GetSelectedTypeName,
                ReferenceDocument: RefDocument,
                ReferenceDate: RefDate,
                Description: Description);

            IsLoading = false;

            if (result != null)
            {
                if (result.Result == 0)
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, AppResource.UpdateAssetWriteOffSuccessfully, AppResource.Close);

                    // Leaving edit mode first greys the fields; the reload is not awaited, so
                    // OnWriteOffUpdated fires while the fresh record may still be loading.
                    IsEdit = false;
                    LoadDetailAsync(_writeOff.Id);

                    OnWriteOffUpdated?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(AppResource.DailogTitle, result.Message, AppResource.Close);
                }
            }
        }
    }
}
