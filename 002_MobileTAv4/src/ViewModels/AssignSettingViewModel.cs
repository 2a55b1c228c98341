/*
 * Drives a screen that applies one employee-level setting to many employees at once. The
 * constructor loads the setting list and the time zones. Choosing a setting clears the previous
 * rows, fetches the ids of employees filtered by that setting's key and then their current values,
 * and picks one editor kind (switch, picker or text entry) for the shared input panel and for each
 * row. SetCommand copies the panel values onto all rows, SubmitCommand sends them as one update
 * list, and CancelCommand discards edits by rebuilding rows from the last fetched data. Employee
 * thumbnails load lazily per id, at most once, from cache and from the service.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Network work runs in async void methods, so callers never wait for it. Property changes made
    /// after an await are posted with Device.BeginInvokeOnMainThread so the UI thread applies them.
    /// </summary>
    public class AssignSettingViewModel : BaseViewModel
    {
        #region Loading

        private bool _IsLoading;

        /// <summary>
        /// Also drives the base class's IsBusy. Every command below checks this flag, so taps are
        /// ignored while a request is in flight.
        /// </summary>
        public bool IsLoading
        {
            get => _IsLoading;
            set
            {
                _IsLoading = value;
                IsBusy = value;
                OnPropertyChanged();
            }
        }


        private bool _ShowButton;
        /// <summary>
        /// True whenever a setting is selected; it is set from the SelectedSetting setter.
        /// </summary>
        public bool ShowButton
        {
            set
            {
                _ShowButton = value;
                OnPropertyChanged();
            }
            get => _ShowButton;
        }
        #endregion

        /// <summary>
        /// Filled once by InitDataAsync with the settings queried at employee level.
        /// </summary>
        private List<Settings> _lstSetting = new List<Settings>();
        public List<Settings> LstSetting
        {
            get => _lstSetting;
            set
            {
                _lstSetting = value;
                OnPropertyChanged();
            }
        }
        /// <summary>
        /// Filled once by InitDataAsync; turned into picker choices when a Timezone setting is
        /// selected.
        /// </summary>
        private List<TimeZoneInfoViewDTO> _lstTimezone = new List<TimeZoneInfoViewDTO>();
        public List<TimeZoneInfoViewDTO> LstTimezone
        {
            get => _lstTimezone;
            set
            {
                _lstTimezone = value;
                OnPropertyChanged();
            }
        }

        private Settings _SelectedSetting;
        /// <summary>
        /// Selecting a setting, or clearing it to null, discards the rows, the cached server rows
        /// and the record of requested pictures, then starts a reload without waiting. The setter
        /// returns before any data arrives.
        /// </summary>
        public Settings SelectedSetting
        {
            get => _SelectedSetting;
            set
            {
                _SelectedSetting = value;

                ShowButton = _SelectedSetting != null;
                EmployeeSettingBindingList = new ObservableCollection<EmployeeSettingBindingDTO>();
                _baesEmployeeSetting = new List<EmployeeSettingListViewDTO>();
                // Resetting this lets pictures be requested again for employees that appear under
                // the new setting.
                _loadedEmployeeId = new List<string>();
                GetEmployeeSettingByTypeAsync();
                OnPropertyChanged();
            }
        }

        private bool _IsSearchExpand;
        public bool IsSearchExpand
        {
            get => _IsSearchExpand;
            set
            {
                _IsSearchExpand = value;
                // Keeps the chevron icon in step with the expanded state.
                UpdateIconSearch();
                OnPropertyChanged();
            }
        }



        private string _IconSearch = "fas-angle-down";
        public string IconSearch
        {
            get => _IconSearch;
            set
            {
                _IconSearch = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// SettingTypeBool, SettingTypeEntry and SettingTypePicker choose the input the shared
        /// panel shows. GetEmployeeSettingByTypeAsync sets at most one of them true, and
        /// UpdateEmployeeSettingData reads them in bool, picker, text order to choose which panel
        /// value to copy.
        /// </summary>
        private bool _SettingTypeBool;
        public bool SettingTypeBool
        {
            get => _SettingTypeBool;
            set
            {
                _SettingTypeBool = value;
                OnPropertyChanged();
            }
        }

        private bool _SettingTypeEntry;
        public bool SettingTypeEntry
        {
            get => _SettingTypeEntry;
            set
            {
                _SettingTypeEntry = value;
                OnPropertyChanged();
            }
        }

        private bool _SettingTypePicker;
        public bool SettingTypePicker
        {
            get => _SettingTypePicker;
            set
            {
                _SettingTypePicker = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Turning this on immediately resets ValueBool, ValueText and SelectedSelection to the
        /// setting's default. Turning it off leaves the panel values as they are.
        /// </summary>
        private bool _UseDefault;
        public bool UseDefault
        {
            get => _UseDefault;
            set
            {
                _UseDefault = value;
                if (_UseDefault)
                {
                    SetDefaultValue();
                }
                OnPropertyChanged();
            }
        }

        private bool _ShowSelection;
        public bool ShowSelection
        {
            get => _ShowSelection;
            set
            {
                _ShowSelection = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Choices for the panel picker. The list is also passed to each row's constructor, where a
        /// non-empty list makes rows that are neither YesNo nor Timezone into pickers.
        /// </summary>
        private List<SelectionDTO> _lstSelection;
        public List<SelectionDTO> ListSelection
        {
            get => _lstSelection;
            set
            {
                _lstSelection = value;
                OnPropertyChanged();
            }
        }

        private bool _ValueBool;
        public bool ValueBool
        {
            get => _ValueBool;
            set
            {
                _ValueBool = value;
                OnPropertyChanged();
            }
        }

        private string _ValueText;
        public string ValueText
        {
            get => _ValueText;
            set
            {
                _ValueText = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Copied to rows by matching Value, not by reference, so it need not be an instance from a
        /// row's own list.
        /// </summary>
        private SelectionDTO _SelectedSelection;
        public SelectionDTO SelectedSelection
        {
            set
            {
                _SelectedSelection = value;
                OnPropertyChanged();
            }
            get => _SelectedSelection;
        }

        /// <summary>
        /// Each read of these command properties builds a new Command. All four commands do nothing
        /// while IsLoading is true.
        /// </summary>
        public ICommand SearchToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        IsSearchExpand = !IsSearchExpand;
                    }
                });
            }
        }

        /// <summary>
        /// Copies the panel's value onto every listed row. Nothing is sent until SubmitCommand
        /// runs.
        /// </summary>
        public ICommand SetCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        UpdateEmployeeSettingData();
                    }
                });
            }
        }

        public ICommand SubmitCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        SaveEmployeeSettingsAsync();
                    }
                });
            }
        }

        /// <summary>
        /// Rebuilds all rows from the last fetched server data, dropping unsaved edits made through
        /// SetCommand or in the rows themselves.
        /// </summary>
        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        BindEmployeeSettingData();
                    }
                });
            }
        }

        private ObservableCollection<EmployeeSettingBindingDTO> _employeeSettingBindingList = new ObservableCollection<EmployeeSettingBindingDTO>();
        public ObservableCollection<EmployeeSettingBindingDTO> EmployeeSettingBindingList
        {
            get => _employeeSettingBindingList;
            set
            {
                _employeeSettingBindingList = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Server rows for the selected setting as last fetched, kept so CancelCommand can rebuild
        /// from them. Becomes null after a failed fetch of employee values.
        /// </summary>
        private List<EmployeeSettingListViewDTO> _baesEmployeeSetting = new List<EmployeeSettingListViewDTO>();
        /// <summary>
        /// Employee ids whose picture has already been requested. The list also serves as the lock
        /// object.
        /// </summary>
        private List<string> _loadedEmployeeId = new List<string>();

        /// <summary>
        /// Starts loading without waiting, so the view model exists with empty lists until the
        /// requests finish.
        /// </summary>
        public AssignSettingViewModel()
        {
            InitDataAsync();
        }

        /// <summary>
        /// If either request fails, its list keeps its previous value (initially empty) and no
        /// message is shown. The time zones are fetched even when the settings request fails.
        /// </summary>
        private async void InitDataAsync()
        {
            Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
            var responseSettings = await APIv4.GetSettings(new SettingQueryDTO
            {
                EmployeeLevel = true
            });
            if (responseSettings.IsSuccess)
            {
                LstSetting = responseSettings.ResultDatas;
            }

            var responseTimezones = await APIv4.GetAllTimeZones(true);
            if (responseTimezones.IsSuccess)
            {
                LstTimezone = responseTimezones.ResultDatas;
            }
            Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
        }

        /// <summary>
        /// Makes two requests in sequence: first the ids of employees filtered by the selected key,
        /// then those employees' values for that key. IsLoading is cleared on every exit path:
        /// after a failed first request, after the second request, or at once when no setting is
        /// selected.
        /// </summary>
        private async void GetEmployeeSettingByTypeAsync()
        {
            if (SelectedSetting != null)
            {
                var filter = new EmployeeSettingFilterDTO();
                filter.settings = new EmployeeSettingCondition { key = SelectedSetting.key };

                Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
                var response = await APIv4.GetEmployeeSettingFiltersAsync(filter);
                // On failure only the loading flag is cleared; the rows stay empty from the
                // setter's reset.
                if (!response.IsSuccess) Device.BeginInvokeOnMainThread(() => { IsLoading = false; });

                if (response.IsSuccess)
                {
                    var empFilter = response.ResultDatas;
                    var responseEmpSettings = await APIv4.GetByEmployeeSettingByEmployeeId(new EmployeeSettingGetListDTO()
                    {
                        employeeId = empFilter.ToArray(),
                        key = SelectedSetting.key
                    });
                    Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
                    if (responseEmpSettings.IsSuccess)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // Setting UseDefault runs SetDefaultValue at once, possibly before
                            // ListSelection is replaced below. The SetDefaultValue queued at the
                            // end runs again after the block that assigns ListSelection.
                            UseDefault = true;
                        });

                        _baesEmployeeSetting = responseEmpSettings.ResultDatas;
                        // type holds the numeric setting type, which is compared with each
                        // SettingTypes member's GetHashCode().
                        if (SelectedSetting.type == SettingTypes.YesNo.GetHashCode())
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                SettingTypeBool = true;
                                SettingTypeEntry = false;
                                SettingTypePicker = false;
                                ListSelection = new List<SelectionDTO>();
                            });
                        }
                        else if (SelectedSetting.type == SettingTypes.Timezone.GetHashCode())
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                SettingTypeBool = false;
                                SettingTypeEntry = false;
                                SettingTypePicker = true;
                                // Time zone choices use the zone id as Value and its name as the
                                // label. The list is null if the time zones failed to load.
                                ListSelection = LstTimezone?.Select(x => new SelectionDTO(x.TimeZoneId, x.TimeZoneName))?.ToList();
                            });
                        }
                        else if (SelectedSetting.type == SettingTypes.Number.GetHashCode()
                            || SelectedSetting.type == SettingTypes.SingleSelection.GetHashCode()
                            || SelectedSetting.type == SettingTypes.MultiSelection.GetHashCode()
                            )
                        {
                            // Number, SingleSelection and MultiSelection share one path. A setting
                            // with predefined selections gets a picker whose entries use the same
                            // string for value and label, so selection {5, 10} gives choices
                            // ("5","5") and ("10","10"). Without selections the panel uses free
                            // text entry.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                SettingTypeBool = false;
                                SettingTypeEntry = false;
                                SettingTypePicker = false;
                                if (SelectedSetting.selection != null && SelectedSetting.selection.Count > 0)
                                {
                                    SettingTypePicker = true;
                                    ListSelection = SelectedSetting.selection?.Select(x => new SelectionDTO(x.ToString()))?.ToList();
                                }
                                else
                                {
                                    SettingTypeEntry = true;
                                    ListSelection = new List<SelectionDTO>();
                                }
                            });
                        }
                        else
                        {
                            // Any other type shows no panel input and has an empty choice list, so
                            // its rows become text entries.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                SettingTypeBool = false;
                                SettingTypeEntry = false;
                                SettingTypePicker = false;
                                ListSelection = new List<SelectionDTO>();
                            });
                        }
                    }
                    else
                    {
                        // When fetching employee values fails, the row source becomes null and the
                        // bind below produces an empty list. ListSelection and UseDefault keep
                        // whatever they held.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            SettingTypeBool = false;
                            SettingTypeEntry = false;
                            SettingTypePicker = false;

                            _baesEmployeeSetting = null;
                        });
                    }
                    // Queued after the branches above, so rows and panel defaults are built from
                    // the ListSelection chosen there.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        BindEmployeeSettingData();
                        SetDefaultValue();
                    });
                }

            }
            else
            {
                // With no setting there is nothing to load, and SetDefaultValue returns at once
                // for a null setting.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsLoading = false;
                    SetDefaultValue();
                });
            }
        }

        /// <summary>
        /// Each row receives the current ListSelection, so rows must be rebuilt after it changes. A
        /// null source yields an empty collection instead of an exception.
        /// </summary>
        private void BindEmployeeSettingData()
        {
            EmployeeSettingBindingList = new ObservableCollection<EmployeeSettingBindingDTO>(_baesEmployeeSetting?.Select(x => new EmployeeSettingBindingDTO(x, ListSelection)) ?? Enumerable.Empty<EmployeeSettingBindingDTO>());
        }

        /// <summary>
        /// UseDefault takes priority over the editor flags: each row's IsDefault setter then resets
        /// that row to its own default. Otherwise the bool, picker or text value is written in that
        /// priority, and rows are marked non-default so the update sends their value.
        /// </summary>
        private void UpdateEmployeeSettingData()
        {
            if (EmployeeSettingBindingList != null && EmployeeSettingBindingList.Count > 0)
            {
                foreach (var item in EmployeeSettingBindingList)
                {
                    if (UseDefault)
                    {
                        item.IsDefault = true;
                    }
                    else
                    {
                        item.IsDefault = false;
                        if (SettingTypeBool)
                        {
                            item.SetValue(ValueBool);

                        }
                        else if (SettingTypePicker)
                        {
                            // SetValue ignores a null selection, so each row keeps its current
                            // choice.
                            item.SetValue(SelectedSelection);
                        }
                        else
                        {
                            item.SetValue(ValueText);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Mirrors the setting's default into the panel. For YesNo, a default of "true" gives
        /// ValueBool true and ValueText "True", and a null or unparsable default gives false. For
        /// other types the default is looked up by Value in ListSelection: with choice ("5","5")
        /// and default "5", SelectedSelection is that choice and ValueText is "5". With no match,
        /// SelectedSelection is null and ValueText is the raw default.
        /// </summary>
        private void SetDefaultValue()
        {
            if (SelectedSetting == null)
            {
                return;
            }

            if (SelectedSetting.type == SettingTypes.YesNo.GetHashCode())
            {
                ValueBool = Boolean.TryParse(SelectedSetting.defaultValue, out bool available) ? available : false;
                ValueText = ValueBool.ToString();
                SelectedSelection = null;
            }
            else
            {
                SelectedSelection = ListSelection?.FirstOrDefault(x => x.Value == SelectedSetting.defaultValue);
                ValueText = SelectedSelection != null ? SelectedSelection.Name : SelectedSetting.defaultValue;
                ValueBool = false;
            }
        }
        /// <summary>
        /// An expanded search shows fas-angle-up and a collapsed one shows fas-angle-down.
        /// </summary>
        private void UpdateIconSearch()
        {
            IconSearch = IsSearchExpand ? "fas-angle-up" : "fas-angle-down";
        }

        /// <summary>
        /// Sends one update per row in a single request, built from the row's ids, its IsDefault
        /// flag and GetSaveValue(). The server's ResultMessage is shown either way, with OK on
        /// success and Close on failure. With no rows it only asks the user to select an item.
        /// </summary>
        public async void SaveEmployeeSettingsAsync()
        {
            if (EmployeeSettingBindingList != null && EmployeeSettingBindingList.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
                var resultUpdate = await APIv4.UpdateEmployeeSettings(EmployeeSettingBindingList?.Select(item => new EmployeeSettingUpdateDTO
                {
                    employeeId = item.EmployeeId,
                    settingId = item.SettingId,
                    useDefault = item.IsDefault,
                    value = item.GetSaveValue()
                }).ToList()
                    );
                Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
                if (resultUpdate.IsSuccess)
                {
                    await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle
                       , resultUpdate.ResultMessage, Resources.AppResource.OK);
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle
                       , resultUpdate.ResultMessage, Resources.AppResource.Close);
                }
            }
            else
            {
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle
                       , Resources.AppResource.SelectItem, Resources.AppResource.OK);
            }
        }

        /// <summary>
        /// Only the first call per id since the last setting change or failed fetch starts the
        /// loads. The cache and latest-thumbnail lookups run concurrently and both write the same
        /// row, so whichever finishes last sets the picture.
        /// </summary>
        public void LoadEmployeePicture(string employeeId)
        {
            if (NeedRequestEmployeePic(employeeId))
            {
                SetFromCacheAsync(employeeId);
                GetLastedAsync(employeeId);
            }
        }

        /// <summary>
        /// The check and the add happen under one lock, so two concurrent calls for the same id
        /// cannot both get true.
        /// </summary>
        private bool NeedRequestEmployeePic(string employeeId)
        {
            lock (_loadedEmployeeId)
            {
                if (!_loadedEmployeeId.Contains(employeeId))
                {
                    _loadedEmployeeId.Add(employeeId);
                    return true;
                }

                return false;
            }
        }

        private void RemoveLoadedEmployeePic(string employeeId)
        {
            lock (_loadedEmployeeId)
            {
                if (_loadedEmployeeId.Contains(employeeId))
                {
                    _loadedEmployeeId.Remove(employeeId);
                }
            }
        }

        /// <summary>
        /// A failed fetch forgets the id, which lets a later LoadEmployeePicture call retry. The
        /// row is looked up when the result arrives, so a picture for an employee no longer listed
        /// is dropped.
        /// </summary>
        public async void GetLastedAsync(string employeeId)
        {
            var thumbnial = await Services.EmployeePictureServices.GetLastUpdatedThumbnailAsync(employeeId);
            if (thumbnial.IsSuccess)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var item = EmployeeSettingBindingList?.FirstOrDefault(x => x.EmployeeId == employeeId);
                    if (item != null)
                    {
                        item.EmployeePicture = thumbnial.Picture;
                    }
                });
            }
            else
            {
                RemoveLoadedEmployeePic(employeeId);
            }
        }

        /// <summary>
        /// A cache miss (null) leaves the row unchanged and does not clear the loaded mark, so
        /// GetLastedAsync alone decides whether a retry is allowed.
        /// </summary>
        public async void SetFromCacheAsync(string employeeId)
        {
            var employeePicture = await Services.EmployeePictureServices.GetEmployeePictureCacheAsync(employeeId);
            if (employeePicture != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    var item = EmployeeSettingBindingList?.FirstOrDefault(x => x.EmployeeId == employeeId);
                    if (item != null)
                    {
                        item.EmployeePicture = employeePicture.Thumbnail;
                    }
                });
            }
        }
    }

    /// <summary>
    /// Value is what gets compared and saved, and Name is what is shown. The one-argument form uses
    /// the same text for both.
    /// </summary>
    public class SelectionDTO
    {
        public string Value { get; set; }
        public string Name { get; set; }

        public SelectionDTO(string s)
        {
            Value = s;
            Name = s;
        }

        public SelectionDTO(string v, string n)
        {
            Value = v;
            Name = n;
        }
    }

    /// <summary>
    /// One employee's row. It holds the setting metadata, the editor kind and three possible value
    /// holders (Value, BoolValue, SelectedItem); GetSaveValue reads only the one that matches the
    /// editor kind.
    /// </summary>
    public class EmployeeSettingBindingDTO : BaseViewModel
    {
        private string _employeeId;
        public string EmployeeId
        {
            set
            {
                _employeeId = value;
                OnPropertyChanged();
            }
            get => _employeeId;
        }

        private int _settingId;
        public int SettingId
        {
            set
            {
                _settingId = value;
                OnPropertyChanged();
            }
            get => _settingId;
        }

        private string _empName;
        public string EmployeeName
        {
            set
            {
                _empName = value;
                OnPropertyChanged();
            }
            get => _empName;
        }

        private byte _settingType;
        public byte SettingType
        {
            set
            {
                _settingType = value;
                OnPropertyChanged();
            }
            get => _settingType;
        }

        private string _settingKey;
        public string SettingKey
        {
            set
            {
                _settingKey = value;
                OnPropertyChanged();
            }
            get => _settingKey;
        }

        private string _settingDefaultValue;
        public string SettingDefaultValue
        {
            set
            {
                _settingDefaultValue = value;
                OnPropertyChanged();
            }
            get => _settingDefaultValue;
        }

        private string _value;
        public string Value
        {
            set
            {
                _value = value;
                OnPropertyChanged();
            }
            get => _value;
        }

        private bool _boolValue;
        public bool BoolValue
        {
            set
            {
                _boolValue = value;
                OnPropertyChanged();
            }
            get => _boolValue;
        }

        private SelectionDTO _selectedItem;
        public SelectionDTO SelectedItem
        {
            set
            {
                _selectedItem = value;
                OnPropertyChanged();
            }
            get => _selectedItem;
        }

        /// <summary>
        /// Setting true resets the row's value to the setting default through SetToDefaultValue,
        /// using whichever editor flag is set at that moment. Setting false keeps the current
        /// value.
        /// </summary>
        private bool _isDefault;
        public bool IsDefault
        {
            set
            {
                _isDefault = value;
                if (_isDefault)
                {
                    SetToDefaultValue();
                }
                OnPropertyChanged();
            }
            get => _isDefault;
        }

        private bool _isPicker;
        public bool IsPicker
        {
            set
            {
                _isPicker = value;
                OnPropertyChanged();
            }
            get => _isPicker;
        }

        private bool _isEntry;
        public bool IsEntry
        {
            set
            {
                _isEntry = value;
                OnPropertyChanged();
            }
            get => _isEntry;
        }

        private bool _isSwitch;
        public bool IsSwitch
        {
            set
            {
                _isSwitch = value;
                OnPropertyChanged();
            }
            get => _isSwitch;
        }

        /// <summary>
        /// Each row has its own collection, so SelectedItem can be matched against the instances
        /// this row's picker holds.
        /// </summary>
        private ObservableCollection<SelectionDTO> _selections;
        public ObservableCollection<SelectionDTO> Selection
        {
            set
            {
                _selections = value;
                OnPropertyChanged();
            }
            get => _selections;
        }

        private byte[] _employeePicture;
        public byte[] EmployeePicture
        {
            get => _employeePicture;
            set
            {
                _employeePicture = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Picker: the choice whose Value equals the default, or null if none matches. Switch: the
        /// parsed default, or false if empty or unparsable. Otherwise: the raw default string.
        /// </summary>
        public void SetToDefaultValue()
        {
            if (IsPicker)
            {
                SelectedItem = Selection?.FirstOrDefault(x => x.Value == SettingDefaultValue);
            }
            else if (IsSwitch)
            {
                BoolValue = !String.IsNullOrEmpty(SettingDefaultValue) && Boolean.TryParse(SettingDefaultValue, out bool available) ? available : false;
            }
            else
            {
                Value = SettingDefaultValue;
            }
        }

        /// <summary>
        /// Switch values save as "True" or "False", and a picker with no selection saves null.
        /// </summary>
        public string GetSaveValue()
        {
            return IsPicker ? SelectedItem?.Value
                : IsSwitch ? BoolValue.ToString() : Value;
        }

        public void SetValue(bool bvalue)
        {
            BoolValue = bvalue;
        }

        public void SetValue(string svalue)
        {
            Value = svalue;
        }

        /// <summary>
        /// Matches by Value against this row's own Selection, so the selected object is one the
        /// picker holds. A null argument keeps the current SelectedItem, while a value with no
        /// match sets it to null.
        /// </summary>
        public void SetValue(SelectionDTO selectionDTO)
        {
            if (selectionDTO == null) return;

            SelectedItem = Selection?.FirstOrDefault(x => x.Value == selectionDTO.Value);
        }

        /// <summary>
        /// Builds a row from a server record and the shared choices. IsDefault is assigned before
        /// the editor flags, so its SetToDefaultValue call takes the text branch and writes
        /// SettingDefaultValue into Value. The branches below then set the flags and load the
        /// employee's stored value.
        /// </summary>
        public EmployeeSettingBindingDTO(EmployeeSettingListViewDTO employeeSetting, List<SelectionDTO> selections)
        {
            EmployeeId = employeeSetting.employeeId;
            SettingId = employeeSetting.settingId;
            EmployeeName = Helpers.Utility.FormatAndLocalizeEmployeeName(employeeSetting.employeeFullName, employeeSetting.employeeFullLocalName, App.GetLang());

            SettingKey = employeeSetting.key;
            SettingDefaultValue = employeeSetting.defaultValue;
            SettingType = employeeSetting.type;
            IsDefault = employeeSetting.useDefault;
            // YesNo rows use a switch with an empty choice list. An empty or unparsable stored
            // value reads as false, so a stored "False" or "abc" both give BoolValue false.
            if (SettingType == SettingTypes.YesNo.GetHashCode())
            {
                Selection = new ObservableCollection<SelectionDTO>();
                IsSwitch = true;
                IsEntry = false;
                IsPicker = false;
                SetValue(!String.IsNullOrEmpty(employeeSetting.value) && Boolean.TryParse(employeeSetting.value, out bool available) ? available : false);
            }
            else if (SettingType == SettingTypes.Timezone.GetHashCode())
            {
                // Time zone rows are always pickers over the given choices. A stored value with no
                // matching id leaves SelectedItem null.
                Selection = new ObservableCollection<SelectionDTO>(selections);
                IsSwitch = false;
                IsEntry = false;
                IsPicker = true;
                SetValue(Selection?.FirstOrDefault(x => x.Value == employeeSetting.value));
            }
            else
            {
                // Every other type becomes a picker when shared choices exist, and a text entry
                // holding the raw stored value otherwise. With choices "5" and "10" and a stored
                // "10", the "10" choice is selected; a stored "7" selects nothing.
                IsSwitch = false;
                IsEntry = false;
                IsPicker = false;
                if (selections != null && selections.Count > 0)
                {
                    IsPicker = true;
                    Selection = new ObservableCollection<SelectionDTO>(selections);
                    SetValue(Selection?.FirstOrDefault(x => x.Value == employeeSetting.value));
                }
                else
                {
                    IsEntry = true;
                    Selection = new ObservableCollection<SelectionDTO>();
                    SetValue(employeeSetting.value);
                }
            }
        }
    }

    public class EmployeeSettingListViewDTOShow : EmployeeSettingListViewDTO
    {
        public bool booleantype { get; set; }
        public bool entrytype { get; set; }
    }
}
