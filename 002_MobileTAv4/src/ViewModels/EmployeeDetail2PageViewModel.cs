/*
 * Drives an employee detail screen in three modes: adding a new employee, loading one by id, or
 * starting from an employee DTO already in hand. Each constructor sets the mode first. It then
 * runs a load that fills `_baseEmployee`, the base picture strings and the settings lists
 * (languages, roles, timezone offset), and finally copies everything into bindable properties on
 * the main thread. Edit-state setters (OnEdit, SendMail, NeedPassword, NewUser) cascade into row
 * heights, alignment and required markers, so one assignment can change several other properties.
 * Save, add, delete and resend commands build DTOs from the bound properties, call APIv4, and
 * report back only through the Warning and Success events.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using MobileTAv4.Views;
using SkiaSharp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Holds both the editable copy of an employee (the bound properties) and the loaded original
    /// (`_baseEmployee` plus the base picture strings). Cancel and reload rebuild the former from
    /// the latter.
    /// </summary>
    public class EmployeeDetail2PageViewModel : BaseViewModel
    {
        /// <summary>
        /// Subscribers receive the text of API failures, the missing-email message, and the result
        /// of resending the new-user mail, whether it succeeded or not.
        /// </summary>
        public event EventHandler<string> Warning;
        /// <summary>
        /// Carries an ImagePage built by PictureCommand; the subscriber decides how to show it.
        /// </summary>
        public event EventHandler<Page> PushModal;
        /// <summary>
        /// Carries a PhotoCroppingPage built by PushToCropPage, whose Done event is already wired
        /// back to this view model.
        /// </summary>
        public event EventHandler<Page> PushNavigation;
        /// <summary>
        /// Raised with the server's message; the bool in SuccessEventArgs is true after delete and
        /// add, and false after update.
        /// </summary>
        public event EventHandler<SuccessEventArgs> Success;

        /// <summary>
        /// FullName is never typed directly; the FirstName and LastName setters rebuild it from
        /// these fields.
        /// </summary>
        private string _empId, _firstName, _lastName, _fullName, _localFirstName, _localLastName, _userName, _password, _confirmPassword;
        /// <summary>
        /// The password, new-user and lock rows start at height 0 (hidden). They only open when the
        /// OnEdit, NeedPassword or NewUser setters run UpdateLockRow or set the heights.
        /// </summary>
        private GridLength _passwordRowHeight = new GridLength(0, GridUnitType.Absolute),
            _newUserRowHeight = new GridLength(0, GridUnitType.Absolute),
            _lockRowHeight = new GridLength(0, GridUnitType.Absolute),
            _orgRowHeight;
        private ObservableCollection<PickerDataStringItem> _languages;
        private PickerDataStringItem _selectedLang;
        private string _email, _mobile, _telephone;
        private DateTime? _startWorkingDate, _endWorkingDate;
        private string _position;
        /// <summary>
        /// Starts as an empty collection so bindings and the org handlers have something before
        /// loading ends; InitialViewDataAsync replaces it wholesale.
        /// </summary>
        private ObservableCollection<EmployeeOrganizationDetailBindingDTO> _employeeOrgs = new ObservableCollection<EmployeeOrganizationDetailBindingDTO>();
        private bool _isActive;
        /// <summary>
        /// `_lockUntil` keeps only the date part, which the hour and minute pickers complete;
        /// `_lockUntilDisplay` keeps the full date-time as loaded.
        /// </summary>
        private DateTime? _lockUntil, _lockUntilDisplay;
        /// <summary>
        /// Same value UpdateLockRow assigns outside edit mode.
        /// </summary>
        private Thickness _lockMargin = new Thickness(15, 0, 0, 0);
        private string _remark;
        private TextAlignment _OrgLabelTextVerAlign, _LockLabelTextVerAlign;
        private LayoutOptions _OrgLabelVerAlign, _LockLabelVerAlign;
        /// <summary>
        /// Same strings the gender setters assign when a gender is cleared.
        /// </summary>
        private string _maleIcon = "far-circle";
        private string _femaleIcon = "far-circle";
        private string _currentImageSource;
        /// <summary>
        /// `_basePic64` is the full picture as loaded; the CurrentImageSource setter compares
        /// against it to decide PictureChange. `_basePic64Crop` is the stored cropped version,
        /// shown while the picture is unchanged.
        /// </summary>
        public string _basePic64 = string.Empty;
        public string _basePic64Crop = string.Empty;
        private ImageSource _currentImageSourceShow;
        /// <summary>
        /// Field initialisers read Application.Current.Resources, so building this object depends
        /// on the app and this resource key being available.
        /// </summary>
        private Color _radioColor = (Color)Application.Current.Resources["pixelGray"];
        private string _danger;
        private bool _NewUser, _needPassword;
        /// <summary>
        /// Null in add mode. A non-null employee with an empty userId is what turns NewUser and
        /// NeedPassword on during editing.
        /// </summary>
        public EmployeeViewDTO _baseEmployee;
        /// <summary>
        /// Language names from the settings call; Languages is projected from this list.
        /// </summary>
        private List<string> langs = new List<string>();
        private string _emailDanger;
        private ObservableCollection<SwitchModel> _roles = new ObservableCollection<SwitchModel>();
        /// <summary>
        /// Role names from the settings call; Roles is rebuilt from this on every
        /// InitialViewDataAsync.
        /// </summary>
        private List<string> _allRoles = new List<string>();
        private bool _onEdit, _SendMail;
        private bool _pictureChange;
        /// <summary>
        /// Pickers for the hour and minute of the lock-out time; GetSelectLockUntil adds their
        /// TimeValue to the selected date.
        /// </summary>
        private TimeItem _selectedHour, _selectedMin;
        private List<TimeItem> _hours, _minutes;
        /// <summary>
        /// Always set to PictureChange || OnEdit by the setters of those two properties.
        /// </summary>
        private bool _btmVisible;

        private bool _isAddMode;
        private bool _showToolbarIcon;
        private bool _isLoading;
        private bool _isMaleSelected;
        private bool _isFemaleSelected;

        /// <summary>
        /// Crop rectangle returned by PhotoCroppingPage; null means no new crop. It feeds both the
        /// local preview and the X/Y/Width/Height sent to the API, and InitialViewDataAsync resets
        /// it to null.
        /// </summary>
        private SKRect? newCrop = null;

        /// <summary>
        /// One-shot flags: once true, later InitialViewDataAsync calls skip the settings request
        /// and the last-picture request.
        /// </summary>
        private bool _hasSetting = false;
        private bool _loadPicture = false;

        /// <summary>
        /// Offset in seconds (used with TimeSpan.FromSeconds) of the employee's default timezone;
        /// it stays 0 when no default timezone matches an entry in the selection list.
        /// </summary>
        private int _empTzOffset;
        
        public string EmployeeId
        {
            get { return _empId; }
            set { _empId = value; OnPropertyChanged(nameof(EmployeeId)); }
        }
        public string FirstName
        {
            get { return _firstName; }
            // Rebuilds FullName with the current last name; for example, FirstName "Ann" with a
            // null last name gives "Ann " with a trailing space.
            set { _firstName = value; FullName = $"{value} {_lastName}"; OnPropertyChanged(nameof(FirstName)); }
        }
        public string LastName
        {
            get { return _lastName; }
            // Mirror of FirstName: keeps the stored first name and swaps in the new last name.
            set { _lastName = value; FullName = $"{_firstName} {value}"; OnPropertyChanged(nameof(LastName)); }
        }
        public string FullName
        {
            get { return _fullName; }
            set { _fullName = value; OnPropertyChanged(nameof(FullName)); }
        }
        public string LocalFirstName
        {
            get { return _localFirstName; }
            set { _localFirstName = value; OnPropertyChanged(nameof(LocalFirstName)); }
        }
        public string LocalLastName
        {
            get { return _localLastName; }
            set { _localLastName = value; OnPropertyChanged(nameof(LocalLastName)); }
        }
        public string Username
        {
            get { return _userName; }
            set { _userName = value; OnPropertyChanged(nameof(Username)); }
        }
        public string Password
        {
            get { return _password; }
            set { _password = value; OnPropertyChanged(nameof(Password)); }
        }
        public string ConfirmPassword
        {
            get { return _confirmPassword; }
            set { _confirmPassword = value; OnPropertyChanged(nameof(ConfirmPassword)); }
        }
        /// <summary>
        /// The row-height properties are bound to grid rows; height 0 hides a row.
        /// </summary>
        public GridLength PasswordRowHeight
        {
            get { return _passwordRowHeight; }
            set { _passwordRowHeight = value; OnPropertyChanged(nameof(PasswordRowHeight)); }
        }
        public GridLength NewUserRowHeight
        {
            get { return _newUserRowHeight; }
            set { _newUserRowHeight = value; OnPropertyChanged(nameof(NewUserRowHeight)); }
        }
        public GridLength LockRowHeight
        {
            get { return _lockRowHeight; }
            set { _lockRowHeight = value; OnPropertyChanged(nameof(LockRowHeight)); }
        }
        public GridLength OrgRowHeight
        {
            get { return _orgRowHeight; }
            set { _orgRowHeight = value; OnPropertyChanged(nameof(OrgRowHeight)); }
        }

        public ObservableCollection<PickerDataStringItem> Languages
        {
            get { return _languages; }
            set { _languages = value; OnPropertyChanged(nameof(Languages)); }
        }
        public PickerDataStringItem SelectedLanguage
        {
            get { return _selectedLang; }
            set { _selectedLang = value; OnPropertyChanged(nameof(SelectedLanguage)); }
        }
        public string Email
        {
            get { return _email; }
            set { _email = value; OnPropertyChanged(nameof(Email)); }
        }
        public string Mobile
        {
            get { return _mobile; }
            set { _mobile = value; OnPropertyChanged(nameof(Mobile)); }
        }
        public string Telephone
        {
            get { return _telephone; }
            set { _telephone = value; OnPropertyChanged(nameof(Telephone)); }
        }
        public DateTime? StartWorkingDate
        {
            get { return _startWorkingDate; }
            set { _startWorkingDate = value; OnPropertyChanged(nameof(StartWorkingDate)); }
        }
        public DateTime? EndWorkingDate
        {
            get { return _endWorkingDate; }
            set { _endWorkingDate = value; OnPropertyChanged(nameof(EndWorkingDate)); }
        }
        public string Position
        {
            get { return _position; }
            set { _position = value; OnPropertyChanged(nameof(Position)); }
        }
        public ObservableCollection<EmployeeOrganizationDetailBindingDTO> EmployeeOrgs
        {
            get { return _employeeOrgs; }
            set { _employeeOrgs = value; OnPropertyChanged(nameof(EmployeeOrgs)); }
        }
        public bool IsActive
        {
            get { return _isActive; }
            set { _isActive = value; OnPropertyChanged(nameof(IsActive)); }
        }
        public DateTime? LockedAccountUntil
        {
            get { return _lockUntil; }
            set { _lockUntil = value; OnPropertyChanged(nameof(LockedAccountUntil)); }
        }
        public DateTime? LockedAccountUntilDisplay
        {
            get { return _lockUntilDisplay; }
            set { _lockUntilDisplay = value; OnPropertyChanged(nameof(LockedAccountUntilDisplay)); }
        }
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; OnPropertyChanged(nameof(Remark)); }
        }
        public TextAlignment OrgLabelTextVerAlign
        {
            get { return _OrgLabelTextVerAlign; }
            set { _OrgLabelTextVerAlign = value; OnPropertyChanged(nameof(OrgLabelTextVerAlign)); }
        }
        public LayoutOptions OrgLabelVerAlign
        {
            get { return _OrgLabelVerAlign; }
            set { _OrgLabelVerAlign = value; OnPropertyChanged(nameof(OrgLabelVerAlign)); }
        }
        public TextAlignment LockLabelTextVerAlign
        {
            get { return _LockLabelTextVerAlign; }
            set { _LockLabelTextVerAlign = value; OnPropertyChanged(nameof(LockLabelTextVerAlign)); }
        }
        public LayoutOptions LockLabelVerAlign
        {
            get { return _LockLabelVerAlign; }
            set { _LockLabelVerAlign = value; OnPropertyChanged(nameof(LockLabelVerAlign)); }
        }

        public Thickness LockMargin
        {
            get { return _lockMargin; }
            set { _lockMargin = value; OnPropertyChanged(nameof(LockMargin)); }
        }
        public string MaleIcon
        {
            get { return _maleIcon; }
            set { _maleIcon = value; OnPropertyChanged(nameof(MaleIcon)); }
        }
        public string FemaleIcon
        {
            get { return _femaleIcon; }
            set { _femaleIcon = value; OnPropertyChanged(nameof(FemaleIcon)); }
        }
        public string CurrentImageSource
        {
            get { return _currentImageSource; }
            // PictureChange must be set before UpdateDisplayImage runs, because that method reads
            // it to choose its branch. A value equal to `_basePic64`, with no pending crop, counts
            // as unchanged.
            set
            {
                _currentImageSource = value;
                PictureChange = (_currentImageSource != _basePic64 || newCrop != null);
                UpdateDisplayImage();
                OnPropertyChanged(nameof(CurrentImageSource));
            }
        }

        /// <summary>
        /// Chooses the preview from four cases. If the picture is unchanged it shows the stored
        /// crop, or the full base picture when there is no stored crop. If it has changed it shows
        /// a locally cropped copy when a crop is pending, otherwise the new picture as is.
        /// "profile_generic.png" is passed as the fallback to the helper in every case.
        /// </summary>
        private void UpdateDisplayImage()
        {
            if (!PictureChange)
            {
                if (!string.IsNullOrEmpty(_basePic64Crop))
                    CurrentImageSourceShow = Utility.ImageBase64toImageSource(_basePic64Crop, "profile_generic.png");
                else
                    CurrentImageSourceShow = Utility.ImageBase64toImageSource(_basePic64, "profile_generic.png");
            }
            else
            {
                if (newCrop != null)
                {
                    // Decodes, crops with the rectangle truncated to int (Left 10.7 becomes 10),
                    // and re-encodes; the same truncation is used when the crop is sent to the
                    // API.
                    var orgPic = Convert.FromBase64String(CurrentImageSource);
                    byte[] bs = Drawing2DServices.CropImage(orgPic, (int)newCrop.Value.Left, (int)newCrop.Value.Top, (int)newCrop.Value.Width, (int)newCrop.Value.Height);
                    CurrentImageSourceShow = Utility.ImageBase64toImageSource(Convert.ToBase64String(bs), "profile_generic.png");
                }
                else
                {
                    CurrentImageSourceShow = Utility.ImageBase64toImageSource(CurrentImageSource, "profile_generic.png");
                }
            }
        }

        public ImageSource CurrentImageSourceShow
        {
            get { return _currentImageSourceShow; }
            set { _currentImageSourceShow = value; OnPropertyChanged(nameof(CurrentImageSourceShow)); }
        }
        public Color RadioColor
        {
            get { return _radioColor; }
            set { _radioColor = value; OnPropertyChanged(nameof(RadioColor)); }
        }
        public string Danger
        {
            get { return _danger; }
            set { _danger = value; OnPropertyChanged(nameof(Danger)); }
        }
        public bool NewUser
        {
            get { return _NewUser; }
            set
            {
                _NewUser = value;
                // Opens the new-user row to 50 units, or collapses it to 0.
                NewUserRowHeight = value ? new GridLength(50, GridUnitType.Absolute) : new GridLength(0, GridUnitType.Absolute);
                UpdateLockRow();
                OnPropertyChanged(nameof(NewUser));
            }
        }
        public bool NeedPassword
        {
            get { return _needPassword; }
            set
            {
                // Turning this off nulls both password fields, so a password typed earlier is not
                // sent once the row is hidden; the lock row is then recomputed.
                _needPassword = value;
                PasswordRowHeight = value ? new GridLength(50, GridUnitType.Absolute) : new GridLength(0, GridUnitType.Absolute);
                if (!value)
                {
                    Password = null;
                    ConfirmPassword = null;
                }
                UpdateLockRow();
                OnPropertyChanged(nameof(NeedPassword));
            }
        }
        public string EmailDanger
        {
            get { return _emailDanger; }
            set { _emailDanger = value; OnPropertyChanged(nameof(EmailDanger)); }
        }
        public bool OnEdit
        {
            get { return _onEdit; }
            set
            {
                _onEdit = value;
                // NeedPassword needs three things: editing, no existing userId, and no mail being
                // sent. In add mode with SendMail false, both NeedPassword and NewUser become
                // true; with SendMail true the password row is hidden instead and EmailDanger
                // shows " *".
                RadioColor = _onEdit ? (Color)Application.Current.Resources["pixelBlue"] : (Color)Application.Current.Resources["pixelGray"];
                NeedPassword = _onEdit && (_baseEmployee == null || string.IsNullOrEmpty(_baseEmployee.userId)) && !SendMail;
                NewUser = _onEdit && (_baseEmployee == null || string.IsNullOrEmpty(_baseEmployee.userId));
                Danger = value ? " *" : string.Empty;
                EmailDanger = (value && SendMail) ? " *" : string.Empty;
                BtmVisible = _pictureChange || _onEdit;
                // The "User" role switch stays disabled in every mode; the other switches are
                // enabled only while editing.
                if (Roles != null && Roles.Count > 0)
                    foreach (var role in Roles)
                        role.Enabled = value && role.Text != "User";
                UpdateLockRow();
                OnPropertyChanged(nameof(OnEdit));
            }
        }
        public bool SendMail
        {
            get { return _SendMail; }
            set
            {
                // Reuses the OnEdit rule with the new value. Its NeedPassword assignment also
                // reruns UpdateLockRow through that setter.
                _SendMail = value;
                NeedPassword = _onEdit && (_baseEmployee == null || string.IsNullOrEmpty(_baseEmployee.userId)) && !value;
                EmailDanger = (_onEdit && value) ? " *" : string.Empty;
                OnPropertyChanged(nameof(SendMail));
            }
        }

        /// <summary>
        /// The lock row is hidden whenever a password is needed. Otherwise it is Auto height with
        /// the label top-aligned and a 15-unit top margin while editing, and 50 units with the
        /// label centred while viewing. For example, OnEdit true and NeedPassword false give Auto,
        /// Start, Start and Thickness(15, 15, 0, 0).
        /// </summary>
        private void UpdateLockRow()
        {
            LockRowHeight = !NeedPassword ? (OnEdit ? GridLength.Auto : new GridLength(50, GridUnitType.Absolute)) : new GridLength(0, GridUnitType.Absolute);
            LockLabelVerAlign = !NeedPassword && OnEdit ? LayoutOptions.Start : LayoutOptions.Center;
            LockLabelTextVerAlign = !NeedPassword && OnEdit ? TextAlignment.Start : TextAlignment.Center;
            LockMargin = !NeedPassword && OnEdit ? new Thickness(15, 15, 0, 0) : new Thickness(15, 0, 0, 0);
        }
        public bool PictureChange
        {
            get { return _pictureChange; }
            // Keeps BtmVisible in step, so a changed picture shows the bottom buttons even when
            // not editing.
            set { _pictureChange = value; BtmVisible = _pictureChange || _onEdit; OnPropertyChanged(nameof(PictureChange)); }
        }
        public TimeItem SelectedHour
        {
            get { return _selectedHour; }
            set { _selectedHour = value; OnPropertyChanged(nameof(SelectedHour)); }
        }
        public TimeItem SelectedMin
        {
            get { return _selectedMin; }
            set { _selectedMin = value; OnPropertyChanged(nameof(SelectedMin)); }
        }
        public List<TimeItem> Hours
        {
            get { return _hours; }
            set { _hours = value; OnPropertyChanged(nameof(Hours)); }
        }
        public List<TimeItem> Minutes
        {
            get { return _minutes; }
            set { _minutes = value; OnPropertyChanged(nameof(Minutes)); }
        }
        public bool BtmVisible
        {
            get { return _btmVisible; }
            set { _btmVisible = value; OnPropertyChanged(nameof(BtmVisible)); }
        }

        public bool IsAddMode
        {
            get { return _isAddMode; }
            // Add mode starts in edit mode and hides the toolbar icon. The other constructors set
            // ShowToolbarIcon again right after this.
            set
            {
                _isAddMode = value;
                ShowToolbarIcon = !value;
                OnEdit = value;
                OnPropertyChanged(nameof(IsAddMode));
            }
        }
        public bool ShowToolbarIcon
        {
            get { return _showToolbarIcon; }
            set { _showToolbarIcon = value; OnPropertyChanged(nameof(ShowToolbarIcon)); }
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged(nameof(IsLoading)); }
        }

        /// <summary>
        /// Male is checked first and 0 means no gender chosen. The setters below keep at most one
        /// of the two flags true.
        /// </summary>
        public byte GetGenderByte
        {
            get
            {
                return IsMaleSelected ? (byte)Genders.Male : IsFemaleSelected ? (byte)Genders.Female : (byte)0;
            }
        }
        public bool IsMaleSelected
        {
            get { return _isMaleSelected; }
            set
            {
                // Selecting one gender clears the other. The recursion stops because assigning
                // false never touches the opposite flag.
                _isMaleSelected = value;
                MaleIcon = _isMaleSelected ? "far-dot-circle" : "far-circle";
                if (_isMaleSelected)
                    IsFemaleSelected = false;
                OnPropertyChanged(nameof(IsMaleSelected));
            }
        }
        public bool IsFemaleSelected
        {
            get { return _isFemaleSelected; }
            set
            {
                _isFemaleSelected = value;
                FemaleIcon = _isFemaleSelected ? "far-dot-circle" : "far-circle";
                if (_isFemaleSelected)
                    IsMaleSelected = false;
                OnPropertyChanged(nameof(IsFemaleSelected));
            }
        }

        /// <summary>
        /// Each get returns a new Command; taps are ignored outside edit mode. Toggling the
        /// selected gender off leaves neither selected, so GetGenderByte gives 0.
        /// </summary>
        public ICommand MaleToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (OnEdit)
                        IsMaleSelected = !IsMaleSelected;
                });
            }
        }
        public ICommand FemaleToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (OnEdit)
                        IsFemaleSelected = !IsFemaleSelected;
                });
            }
        }

        public ICommand DefaultOrgCommand
        {
            get
            {
                // Keeps exactly one default among the orgs: tapping a non-default entry makes it
                // default and clears all the others. Tapping the current default does nothing, so
                // the default can't be cleared this way.
                return new Command<EmployeeOrganizationDetailBindingDTO>((EmployeeOrganizationDetailBindingDTO e) =>
                {
                    if (OnEdit && e != null && !e.IsDefault)
                    {
                        e.IsDefault = true;
                        EmployeeOrgs?.Where(x => x != e)?.ToList()?.ForEach(x => x.IsDefault = false);
                    }
                });
            }
        }

        public ICommand LeaderCommad
        {
            get
            {
                // Flips the leader flag on a single entry; any number of orgs may be marked as
                // leader.
                return new Command<EmployeeOrganizationDetailBindingDTO>((EmployeeOrganizationDetailBindingDTO e) =>
                {
                    if (OnEdit && e != null)
                        e.IsLeader = !e.IsLeader;
                });
            }
        }

        public ICommand DeleteOrgCommand
        {
            get
            {
                // If the removed entry was the default, the first remaining entry is promoted.
                // Removing the last entry leaves an empty list with no default.
                return new Command<EmployeeOrganizationDetailBindingDTO>((EmployeeOrganizationDetailBindingDTO e) =>
                {
                    if (OnEdit && e != null)
                    {
                        EmployeeOrgs?.Remove(e);
                        if (EmployeeOrgs != null && EmployeeOrgs.Count > 0)
                        {
                            if (!EmployeeOrgs.Any(x => x.IsDefault))
                                EmployeeOrgs.First().IsDefault = true;
                        }
                    }
                });
            }
        }

        /// <summary>
        /// Adds a picked organization unless its id is already listed. The new entry becomes
        /// default only when no existing entry is default: on an empty list, org 5 goes in as
        /// default, then org 7 goes in as non-default.
        /// </summary>
        private void OrganizationTreePage_OrgSelected(object sender, OrganizationTreeItem e)
        {
            if (EmployeeOrgs != null && EmployeeOrgs.Any(o => o.OrganizationId == e.Id))
                return;
            // The null branch only creates the collection; the line that follows always recomputes
            // noDefault from the collection's contents.
            var noDefault = false;
            if (EmployeeOrgs == null)
            {
                noDefault = true;
                EmployeeOrgs = new ObservableCollection<EmployeeOrganizationDetailBindingDTO>();
            }
            noDefault = !EmployeeOrgs.Any(x => x.IsDefault);
            EmployeeOrgs.Add(new EmployeeOrganizationDetailBindingDTO()
            {
                IsDefault = noDefault,
                IsLeader = false,
                OrganizationId = e.Id,
                OrganizationName = e.Name
            });

        }

        /// <summary>
        /// Same rule as OrganizationTreePage_OrgSelected, but reading OrgId and OrgName from an
        /// OrgEmpModel.
        /// </summary>
        private void _orgPage_OrganizationSelected(object sender, OrgEmpModel e)
        {
            if (EmployeeOrgs != null && EmployeeOrgs.Any(o => o.OrganizationId == e.OrgId))
                return;
            var noDefault = false;
            if (EmployeeOrgs == null)
            {
                noDefault = true;
                EmployeeOrgs = new ObservableCollection<EmployeeOrganizationDetailBindingDTO>();
            }
            noDefault = !EmployeeOrgs.Any(x => x.IsDefault);
            EmployeeOrgs.Add(new EmployeeOrganizationDetailBindingDTO()
            {
                IsDefault = noDefault,
                IsLeader = false,
                OrganizationId = e.OrgId,
                OrganizationName = e.OrgName
            });
        }
        public ObservableCollection<SwitchModel> Roles
        {
            get { return _roles; }
            set { _roles = value; OnPropertyChanged(nameof(Roles)); }
        }
        public ICommand RoleToggleCommad
        {
            get
            {
                // Flips a role switch only while editing; the change reaches the API through the
                // IsToggled filter in the save and add DTOs.
                return new Command<SwitchModel>((SwitchModel s) =>
                {
                    if (OnEdit && s != null)
                        s.IsToggled = !s.IsToggled;
                });
            }
        }

        public ICommand PictureCommand
        {
            get
            {
                // Opens an ImagePage with the full, uncropped picture string; it does nothing
                // while loading or when there is no picture.
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        if (!string.IsNullOrEmpty(CurrentImageSource))
                        {
                            var page = new ImagePage(CurrentImageSource);
                            PushModal?.Invoke(this, page);
                        }
                    }
                });
            }
        }

        public ICommand SendMailCommand
        {
            get
            {
                // Needs an existing userId. SendAgainAsync checks this again and also needs a
                // stored email.
                return new Command(() =>
                {
                    if (!IsLoading && _baseEmployee != null && !string.IsNullOrEmpty(_baseEmployee.userId))
                        SendAgainAsync();
                });
            }
        }

        public ICommand EditCommand
        {
            get
            {
                // Only enters edit mode; the OnEdit setter does the rest (row heights, markers,
                // role switches).
                return new Command(() =>
                {
                    if (!IsLoading)
                        OnEdit = true;
                });
            }
        }
        public ICommand DeleteCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Deletion is only attempted for an existing employee, and only after the
                    // confirmation dialog in DeleteEmployeeAsync.
                    if (!IsLoading)
                        DeleteEmployeeAsync();
                });
            }
        }
        public ICommand SaveCommand
        {
            get
            {
                return new Command(() =>
                {
                    // UpdateEmployeeAsync returns at once in add mode, since there is no
                    // `_baseEmployee`.
                    if (!IsLoading)
                        UpdateEmployeeAsync();
                });
            }
        }
        public ICommand AddEmployeeCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                        AddEmployeeAsync();
                });
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!IsLoading)
                    {
                        // Leaves edit mode, then copies `_baseEmployee` back into the properties,
                        // dropping unsaved edits and any pending crop. Once the flags are set,
                        // this reapplies the stored data without calling the API again.
                        OnEdit = false;
                        InitialViewDataAsync();
                    }
                });
            }
        }

        public ICommand SendAgainCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Guarded by NewUser rather than userId. SendAgainAsync still needs a stored
                    // userId and email before it sends anything.
                    if (!IsLoading && !NewUser)
                        SendAgainAsync();
                });
            }
        }

        private async void SendAgainAsync()
        {
            var user = App.UserProfile;
            if (user != null && _baseEmployee != null && !string.IsNullOrEmpty(_baseEmployee.userId))
            {
                // Checks the email saved on the loaded employee, not the Email field being edited.
                if (string.IsNullOrEmpty(_baseEmployee.email))
                {
                    Warning?.Invoke(this, AppResource.EmailRequire);
                    return;
                }
                // IsLoading is set directly here, not through BeginInvokeOnMainThread as in the
                // other async methods.
                IsLoading = true;
                var result = await APIv4.SendNewUserMailAsync(user?.companyCode, _baseEmployee?.userId);
                IsLoading = false;
                // Both outcomes go through Warning. On success the message includes the stored
                // email address.
                Warning?.Invoke(this, result.IsSuccess ?
                    string.Format(AppResource.PlsCheckEmailForSetPwd, _baseEmployee.email)
                    : result.ResultMessage);
            }
        }

        #region Constructor

        public EmployeeDetail2PageViewModel()
        {
            // IsAddMode = true runs the OnEdit cascade while `_baseEmployee` is still null and
            // SendMail is false, so NeedPassword and NewUser start as true.
            IsAddMode = true;

            _baseEmployee = null;
            _basePic64 = _baseEmployee?.picture != null ? Convert.ToBase64String(_baseEmployee.picture) : string.Empty;

            Hours = Helpers.Utility.GetHoursInterval(1);
            Minutes = Helpers.Utility.GetMinsInterval(1);

            // With no employee, the picture step is skipped and the settings request is made with
            // a null id.
            InitialViewDataAsync();
        }

        /// <summary>
        /// Does not call InitialViewDataAsync itself; LoadEmployeeDataAsync calls it only after a
        /// successful fetch. Because these methods are async void, the constructor returns before
        /// any data arrives.
        /// </summary>
        public EmployeeDetail2PageViewModel(string employeeId, bool enableToolbar = true)
        {
            IsAddMode = false;

            ShowToolbarIcon = enableToolbar;

            Hours = Helpers.Utility.GetHoursInterval(1);
            Minutes = Helpers.Utility.GetMinsInterval(1);

            LoadEmployeeDataAsync(employeeId);
        }

        public EmployeeDetail2PageViewModel(CloudTAAPIv4.Models.EmployeeViewDTO employee, bool enableToolbar = true)
        {
            IsAddMode = false;

            ShowToolbarIcon = enableToolbar;

            _baseEmployee = employee;
            // This picture is only provisional: `_loadPicture` is still false, so
            // InitialViewDataAsync fetches the last updated picture and replaces it.
            _basePic64 = _baseEmployee?.picture != null ? Convert.ToBase64String(_baseEmployee.picture) : string.Empty;

            Hours = Helpers.Utility.GetHoursInterval(1);
            Minutes = Helpers.Utility.GetMinsInterval(1);

            InitialViewDataAsync();
        }

        /// <summary>
        /// Fetches the "full" employee and builds `_basePic64Crop` locally from the picture and the
        /// x, y, width and height values. Setting `_loadPicture` keeps InitialViewDataAsync from
        /// overwriting this picture. After a save it reloads data but not settings, because
        /// `_hasSetting` stays true. On failure only Warning is raised and the properties keep
        /// their values.
        /// </summary>
        private async void LoadEmployeeDataAsync(string employeeId)
        {
            Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
            var empResult = await APIv4.GetEmployee(employeeId, "full");
            Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
            if (empResult.IsSuccess)
            {
                _baseEmployee = empResult.ResultData;
                _basePic64 = _baseEmployee?.picture != null ? Convert.ToBase64String(_baseEmployee.picture) : string.Empty;
                // A crop is made only when the picture and all four of x, y, width and height are
                // present; otherwise the stored crop is empty and the preview falls back to the
                // full picture.
                if (_baseEmployee?.picture != null && _baseEmployee.x != null && _baseEmployee.y != null && _baseEmployee.width != null && _baseEmployee.height != null)
                {
                    var bs = Drawing2DServices.CropImage(_baseEmployee.picture, _baseEmployee.x.Value, _baseEmployee.y.Value, _baseEmployee.width.Value, _baseEmployee.height.Value);
                    _basePic64Crop = bs != null ? Convert.ToBase64String(bs) : string.Empty;
                }
                else
                    _basePic64Crop = string.Empty;

                _loadPicture = true;
                InitialViewDataAsync();
            }
            else
            {
                Warning?.Invoke(this, empResult.ResultMessage);
            }
        }
        #endregion

        /// <summary>
        /// Runs in three phases: fetch the last picture once, fetch the settings once, then copy
        /// everything into the properties on the main thread. IsLoading goes true in each fetch
        /// phase and false only in the copy phase.
        /// </summary>
        private async void InitialViewDataAsync()
        {
            // get last picture

            if (!_loadPicture && _baseEmployee != null)
            {
                Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
                var lastUpdPicResult = await EmployeePictureServices.GetLastUpdatedFullPictureAsync(_baseEmployee.id);
                _loadPicture = true;
                // A failed fetch clears both `_basePic64Crop` and `_baseEmployee.picture`, so the
                // preview falls back to the generic image.
                _basePic64Crop = lastUpdPicResult.IsSuccess && lastUpdPicResult.Cropped != null ? Convert.ToBase64String(lastUpdPicResult.Cropped) : string.Empty;
                _baseEmployee.picture = lastUpdPicResult.IsSuccess ? lastUpdPicResult.Picture : null;
                _basePic64 = _baseEmployee?.picture != null ? Convert.ToBase64String(_baseEmployee.picture) : string.Empty;
            }
            if (!_hasSetting)
            {
                Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
                var empResult = await APIv4.GetUserDetailPageData(_baseEmployee?.id);
                _hasSetting = true;

                langs = empResult.IsSuccess ? empResult.ResultData?.DefaultLanguageSelection : new List<string>();
                Languages = new ObservableCollection<PickerDataStringItem>(langs?.Select(l => new PickerDataStringItem() { Value = l, Name = l }));
                if (empResult.ResultData != null && !string.IsNullOrEmpty(empResult.ResultData.DefaultTimezone))
                {
                    // The default timezone is matched by TimeZoneId; if none matches, the offset
                    // is 0. Without a default timezone the previous offset is kept.
                    var empTz = empResult.ResultData.TimezoneSelection?.FirstOrDefault(x => x.TimeZoneId == empResult.ResultData.DefaultTimezone);
                    _empTzOffset = empTz?.TotalOffset ?? 0;
                }
                // _allRoles is assigned whenever settings data is present. Without it the role list
                // stays as it was, which is empty on first load.
                if (empResult.ResultData != null)
                    _allRoles = empResult.ResultData.RoleSelection != null && empResult.ResultData.RoleSelection.Count > 0 ? empResult.ResultData.RoleSelection.ToList() : new List<string>();
            }

            // newCrop is reset before CurrentImageSource is assigned, so the setter compares the
            // picture with `_basePic64` alone. When they match, PictureChange is false and
            // BtmVisible follows OnEdit.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;

                newCrop = null;
                EmployeeId = _baseEmployee?.id;
                FirstName = _baseEmployee?.firstName;
                LastName = _baseEmployee?.lastName;
                LocalFirstName = _baseEmployee?.localFirstName;
                LocalLastName = _baseEmployee?.localLastName;
                CurrentImageSource = _baseEmployee?.picture != null ? Convert.ToBase64String(_baseEmployee.picture) : string.Empty;
                IsMaleSelected = _baseEmployee?.gender == (byte)Genders.Male;
                // Applied in order: male first, then female. At most one can match the gender
                // byte, and setting female to false never clears male. A gender that is neither
                // value leaves both cleared.
                IsFemaleSelected = _baseEmployee?.gender == (byte)Genders.Female;
                Username = _baseEmployee?.userName;
                Password = string.Empty;
                ConfirmPassword = string.Empty;
                // Matched by Value; a stored language that is not in the settings list leaves no
                // selection (null).
                SelectedLanguage = _baseEmployee != null && !string.IsNullOrEmpty(_baseEmployee.preferLanguage) ? Languages?.FirstOrDefault(x => x.Value == _baseEmployee.preferLanguage) : null;
                Email = _baseEmployee?.email;
                Mobile = _baseEmployee?.mobileNo;
                Telephone = _baseEmployee?.telephoneNo;
                StartWorkingDate = _baseEmployee?.startWorkingDate;
                EndWorkingDate = _baseEmployee?.endWorkingDate;
                Position = _baseEmployee?.position;
                // Copies each organization into a binding DTO, whose setters turn IsDefault and
                // IsLeader into colors.
                EmployeeOrgs = _baseEmployee != null && _baseEmployee.organizations != null && _baseEmployee.organizations.Count > 0 ? new ObservableCollection<EmployeeOrganizationDetailBindingDTO>(_baseEmployee?.organizations?.Select(o => new EmployeeOrganizationDetailBindingDTO()
                {
                    IsDefault = o.isDefault,
                    IsLeader = o.isLeader,
                    OrganizationId = o.organizationId,
                    OrganizationName = o.organizationName
                })) : new ObservableCollection<EmployeeOrganizationDetailBindingDTO>();
                // "User" is always switched on; the other roles are on when the employee's roles
                // contain them. Enabled takes the OnEdit value at rebuild time. With roles
                // ["User","Admin"], an employee holding ["Admin"], and editing on: User is on and
                // disabled, Admin is on and enabled.
                Roles = _allRoles != null && _allRoles.Count > 0 ? new ObservableCollection<SwitchModel>(_allRoles?.Select(r => new SwitchModel()
                {
                    Text = r,
                    IsToggled = r == "User" || (_baseEmployee != null && _baseEmployee.roles != null && _baseEmployee.roles.Contains(r)),
                    Enabled = OnEdit && r != "User"
                })) : new ObservableCollection<SwitchModel>();
                // A new employee starts as active.
                IsActive = (_baseEmployee != null) ? _baseEmployee.isActive : true;
                // Splits the lock-out time read from DateTimeOffset.DateTime (in its own offset):
                // a date-only value here, and the hour and minute through the pickers below. A
                // lock at 14:30 gives midnight of that day, SelectedHour 14 and SelectedMin 30, as
                // long as the lists hold those values.
                LockedAccountUntil = _baseEmployee?.lockAccountUntil?.DateTime.Date;
                LockedAccountUntilDisplay = _baseEmployee?.lockAccountUntil?.DateTime;
                // When there is no lock or no matching item, the first item of each list is
                // selected.
                SelectedHour = _baseEmployee != null && _baseEmployee.lockAccountUntil != null && Hours != null && Hours.Any(x => x.TimeValue == _baseEmployee.lockAccountUntil.Value.DateTime.Hour) ? Hours.First(x => x.TimeValue == _baseEmployee.lockAccountUntil.Value.DateTime.Hour) : Hours?.FirstOrDefault();
                SelectedMin = _baseEmployee != null && _baseEmployee.lockAccountUntil != null && Minutes != null && Minutes.Any(x => x.TimeValue == _baseEmployee.lockAccountUntil.Value.DateTime.Minute) ? Minutes.First(x => x.TimeValue == _baseEmployee.lockAccountUntil.Value.DateTime.Minute) : Minutes?.FirstOrDefault();
                Remark = _baseEmployee?.remark;
            });
        }

        /// <summary>
        /// Each call builds a new cropping page and wires its Done event back to
        /// PhotoCroppingPage_Done before handing the page to PushNavigation.
        /// </summary>
        private void PushToCropPage(string base64)
        {
            var page = new PhotoCroppingPage(base64);
            page.Done += PhotoCroppingPage_Done;
            PushNavigation?.Invoke(this, page);
        }

        private void PhotoCroppingPage_Done(object sender, PhotoCroppingPage.DoneEventArgs e)
        {
            // newCrop must be set before CurrentImageSource, so the setter sees the crop and marks
            // PictureChange true even if the string is unchanged.
            newCrop = e.CropPosition;
            CurrentImageSource = e.Base64;
            UpdateDisplayImage();
        }

        private async void DeleteEmployeeAsync()
        {
            if (_baseEmployee == null)
                return;
            // Uses Application.Current.MainPage for the confirmation, so a dialog appears even
            // though no page reference is held here.
            bool answer = await Application.Current.MainPage.DisplayAlert(AppResource.Confirmation,
                AppResource.ConfirmDeleteEmployee,
                AppResource.Confirm, AppResource.Cancel);
            if (answer)
            {
                Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
                var updateResult = await APIv4.DeleteEmployeeWithUserAsync(_baseEmployee.id);
                Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
                if (updateResult.IsSuccess)
                {
                    // Raised with true, like AddEmployeeAsync; only the update path passes false.
                    Success?.Invoke(this, new SuccessEventArgs(updateResult.ResultMessage, true));
                }
                else
                {
                    Warning?.Invoke(this, updateResult.ResultMessage);
                }
            }
        }

        /// <summary>
        /// Adds the picked hour and minute to the date-only lock value and tags the result with the
        /// employee's timezone offset. For example, midnight plus 14 h and 30 min with an offset of
        /// 25200 s gives 14:30 +07:00. Without a date it returns null and the pickers are ignored.
        /// DateTimeOffset rejects offsets that are not whole minutes.
        /// </summary>
        private DateTimeOffset? GetSelectLockUntil()
        {
            var lockUntil = LockedAccountUntil?.AddHours(SelectedHour != null ? SelectedHour.TimeValue : 0).AddMinutes(SelectedMin != null ? SelectedMin.TimeValue : 0);
            return lockUntil != null ? new DateTimeOffset(lockUntil.Value, TimeSpan.FromSeconds(_empTzOffset)) : (DateTimeOffset?)null;
        }

        private async void UpdateEmployeeAsync()
        {
            if (_baseEmployee == null)
                return;
            Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
            // The password fields are sent even when blank. Picture data is included only when
            // PictureChange is true, with null crop fields if there is no new crop.
            // updateOrganizations and updateRoles are true, so the full org list and the
            // switched-on roles (including "User") are sent.
            EmployeeUpdateDataDTO updateDTO = new EmployeeUpdateDataDTO()
            {
                EmployeeId = _baseEmployee.id,
                FirstName = FirstName,
                LastName = LastName,
                LocalFirstName = LocalFirstName,
                LocalLastName = LocalLastName,
                Gender = GetGenderByte,
                Username = Username,
                Password = Password,
                ConfirmPassword = ConfirmPassword,
                Email = Email,
                TelephoneNo = Telephone,
                MobileNo = Mobile,
                StartWorkingDate = StartWorkingDate?.ToDateFormat(),
                EndWorkingDate = EndWorkingDate.ToDateFormat(),
                IsActive = IsActive,
                LockoutEnd = GetSelectLockUntil()?.ToDateTimeOffsetFormat(),
                Position = Position,
                Picture = (PictureChange ? new PictureUpdateDTO()
                {
                    Picture = CurrentImageSource,
                    X = (int?)newCrop?.Left,
                    Y = (int?)newCrop?.Top,
                    Width = (int?)newCrop?.Width,
                    Height = (int?)newCrop?.Height
                } : null),
                Organizations = EmployeeOrgs?.Select(s => new EmployeeOrganizationUpdateDTO()
                {
                    organizationId = s.OrganizationId,
                    isDefault = s.IsDefault,
                    isLeader = s.IsLeader
                })?.ToList(),
                Roles = Roles?.Where(x => x.IsToggled)?.Select(x => x.Text)?.ToList(),
                updateOrganizations = true,
                updateRoles = true,
                PreferLanguage = SelectedLanguage?.Value,
                Remark = Remark
            };
            var updateResult = await APIv4.UpdateEmployeesWithUserAsync(updateDTO);
            Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
            if (updateResult.IsSuccess)
            {
                // When the edited employee is the signed-in user, the cached profile is updated
                // and saved locally. The picture is cropped first when a new crop exists, so the
                // cached picture shows the new selection.
                if (updateDTO.EmployeeId == App.UserProfile.employeeId)
                {
                    App.UserProfile.firstName = FirstName;
                    App.UserProfile.lastName = LastName;
                    App.UserProfile.position = Position;
                    if (newCrop != null)
                    {
                        var orgPic = Convert.FromBase64String(CurrentImageSource);
                        byte[] bs = Drawing2DServices.CropImage(orgPic, (int)newCrop.Value.Left, (int)newCrop.Value.Top, (int)newCrop.Value.Width, (int)newCrop.Value.Height);
                        App.UserProfile.picture = Convert.ToBase64String(bs);
                    }
                    else
                    {
                        App.UserProfile.picture = CurrentImageSource;
                    }
                    await App.SavePropertierDataAsync(AppLocalDataType.ProfileData, App.UserProfile);
                }
                // Raises Success with false, leaves edit mode, then reloads from the API so the
                // properties and the base picture reflect the saved record.
                Success?.Invoke(this, new SuccessEventArgs(updateResult.ResultMessage, false));
                OnEdit = false;
                LoadEmployeeDataAsync(_baseEmployee.id);
            }
            else
            {
                Warning?.Invoke(this, updateResult.ResultMessage);
            }
        }

        private async void AddEmployeeAsync()
        {
            Device.BeginInvokeOnMainThread(() => { IsLoading = true; });
            // Unlike update, this sends the EmployeeId typed by the user, always sends the picture
            // string (empty when there is none) with flat crop fields, and passes SendMail as
            // informUserByEmail. No updateOrganizations flag is set here.
            EmployeeCreateDTO createDTO = new EmployeeCreateDTO()
            {
                EmployeeId = EmployeeId,
                FirstName = FirstName,
                LastName = LastName,
                LocalFirstName = LocalFirstName,
                LocalLastName = LocalLastName,
                Gender = GetGenderByte,
                Username = Username,
                Password = Password,
                ConfirmPassword = ConfirmPassword,
                Email = Email,
                TelephoneNo = Telephone,
                MobileNo = Mobile,
                StartWorkingDate = StartWorkingDate?.ToDateFormat(),
                EndWorkingDate = EndWorkingDate?.ToDateFormat(),
                IsActive = IsActive,
                LockoutEnd = GetSelectLockUntil()?.ToDateTimeOffsetFormat(),
                Position = Position,
                Picture = CurrentImageSource,
                X = (int?)newCrop?.Left,
                Y = (int?)newCrop?.Top,
                Width = (int?)newCrop?.Width,
                Height = (int?)newCrop?.Height,
                Organizations = EmployeeOrgs?.Select(s => new EmployeeOrganizationUpdateDTO()
                {
                    organizationId = s.OrganizationId,
                    isDefault = s.IsDefault,
                    isLeader = s.IsLeader
                })?.ToList(),
                Roles = Roles?.Where(x => x.IsToggled)?.Select(x => x.Text)?.ToList(),
                updateRoles = true,
                informUserByEmail = SendMail,
                PreferLanguage = SelectedLanguage?.Value,
                Remark = Remark
            };
            var addResult = await APIv4.AddEmployeesWithUserAsync(createDTO);
            Device.BeginInvokeOnMainThread(() => { IsLoading = false; });
            if (addResult.IsSuccess)
            {
                // Raised with true, the same flag the delete path uses.
                Success?.Invoke(this, new SuccessEventArgs(addResult.ResultMessage, true));
            }
            else
            {
                Warning?.Invoke(this, addResult.ResultMessage);
            }
        }

        /// <summary>
        /// One bindable organization row: IsDefault and IsLeader drive the star and leader colors,
        /// and OrganizationId is what gets sent back to the API.
        /// </summary>
        public class EmployeeOrganizationDetailBindingDTO : BaseViewModel
        {
            /// <summary>
            /// Both colors start gray, matching the false defaults of the two flags.
            /// </summary>
            private Color _leaderColor = (Color)Application.Current.Resources["pixelGray"];
            private Color _defaultColor = (Color)Application.Current.Resources["pixelGray"];
            private bool _isDefault;
            private bool _isLeader;
            public int OrganizationId { get; set; }
            public string OrganizationName { get; set; }
            public bool IsDefault
            {
                get { return _isDefault; }
                set
                {
                    _isDefault = value;
                    // A default entry turns "pixelYellow"; clearing the flag returns it to
                    // "pixelGray".
                    DefaultColor = value ? (Color)Application.Current.Resources["pixelYellow"] : (Color)Application.Current.Resources["pixelGray"];
                    OnPropertyChanged(nameof(IsDefault));
                }
            }
            public bool IsLeader
            {
                get { return _isLeader; }
                set
                {
                    _isLeader = value;
                    // A leader entry turns "pixelBlue"; clearing the flag returns it to
                    // "pixelGray".
                    LeaderColor = value ? (Color)Application.Current.Resources["pixelBlue"] : (Color)Application.Current.Resources["pixelGray"];
                    OnPropertyChanged(nameof(IsLeader));
                }
            }
            public Color LeaderColor
            {
                get { return _leaderColor; }
                set { _leaderColor = value; OnPropertyChanged(nameof(LeaderColor)); }
            }
            public Color DefaultColor
            {
                get { return _defaultColor; }
                set { _defaultColor = value; OnPropertyChanged(nameof(DefaultColor)); }
            }
        }
    }
}
