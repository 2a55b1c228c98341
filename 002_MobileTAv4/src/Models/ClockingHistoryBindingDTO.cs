/*
 * Wraps one clocking record for display in a bound list. The constructor copies the record's
 * fields through the property setters, formats the employee name for the current language, picks
 * an in/out colour from the app resources and derives the picture flags. Each of the project,
 * preset, address and device setters also sets a matching Has flag from whether its text is null
 * or empty. ShowClockingType is true only when all four flags are false, so the clocking type is
 * shown only when none of that context is. Each notifying setter raises its change through
 * BaseViewModel's OnPropertyChanged.
 */
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using MobileTAv4.Views;
using Xamarin.Forms;

namespace MobileTAv4.Models
{
    public class ClockingHistoryBindingDTO : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the notifying properties below; in this class each is written only
        /// through its property setter.
        /// </summary>
        private string _employeeId;
        private string _employeeName;
        private string _icon;
        private System.DateTime _logDate;
        private int? _deviceType;
        private byte[] _picture;
        private Color _inOutBackColor;
        private string _inOutMode;
        private byte[] _FacePicture;
        private bool _hasFacePicture;
        private bool _hasEmpPicture;
        private string _projectName;
        private bool _hasProject;
        private string _presetName;
        private bool _hasPreset;
        private string _address;
        private bool _hasAddress;
        private string _deviceName;
        private bool _hasDevice;
        private string _clockingType;
        private string _clockingTypeDisplay;

        public string EmployeeId { get { return _employeeId; } set { _employeeId = value; OnPropertyChanged("EmployeeId"); } }
        public string EmployeeName { get { return _employeeName; } set { _employeeName = value; OnPropertyChanged("EmployeeName"); } }
        public string Icon { get { return _icon; } set { _icon = value; OnPropertyChanged("Icon"); } }
        public System.DateTime LogDate { get { return _logDate; } set { _logDate = value; OnPropertyChanged("LogDate"); } }
        public int? DeviceType { get { return _deviceType; } set { _deviceType = value; OnPropertyChanged("DeviceType"); } }
        public byte[] Picture { get { return _picture; } set { _picture = value; OnPropertyChanged("Picture"); } }
        public Color InOutBackColor { get { return _inOutBackColor; } set { _inOutBackColor = value; OnPropertyChanged("InOutBackColor"); } }
        public string InOutMode { get { return _inOutMode; } set { _inOutMode = value; OnPropertyChanged("InOutMode"); } }
        public byte[] FacePicture
        {
            get
            {
                return _FacePicture;
            }
            set
            {
                _FacePicture = value;
                OnPropertyChanged("FacePicture");
            }
        }
        public bool HasFacePicture
        {
            get
            {
                return _hasFacePicture;
            }
            set
            {
                _hasFacePicture = value;
                OnPropertyChanged("HasFacePicture");
            }
        }
        public bool HasEmpPicture
        {
            get
            {
                return _hasEmpPicture;
            }
            set
            {
                _hasEmpPicture = value;
                OnPropertyChanged("HasEmpPicture");
            }
        }
        /// <summary>
        /// LogId and FlowId raise no change notice, so a binding sees only the value present when
        /// it reads them.
        /// </summary>
        public int LogId { get; set; }
        public int? FlowId { get; set; }
        public string ProjectName
        {
            get
            {
                return _projectName;
            }
            set
            {
                _projectName = value;
                // Empty text counts as no project, the same as null; the flag is updated before
                // ProjectName's own notice fires.
                this.HasProject = !string.IsNullOrEmpty(value);
                OnPropertyChanged("ProjectName");
            }
        }
        public bool HasProject
        {
            get
            {
                return _hasProject;
            }
            set
            {
                _hasProject = value;
                OnPropertyChanged("HasProject");
            }
        }
        public string PresetName
        {
            get
            {
                return _presetName;
            }
            set
            {
                _presetName = value;
                // Same rule as ProjectName: a null or empty preset name clears HasPreset.
                this.HasPreset = !string.IsNullOrEmpty(value);
                OnPropertyChanged("PresetName");
            }
        }
        public bool HasPreset
        {
            get
            {
                return _hasPreset;
            }
            set
            {
                _hasPreset = value;
                OnPropertyChanged("HasPreset");
            }
        }
        public string Address
        {
            get
            {
                return _address;
            }
            set
            {
                _address = value;
                // A null or empty address clears HasAddress.
                this.HasAddress = !string.IsNullOrEmpty(value);
                OnPropertyChanged("Address");
            }
        }
        public bool HasAddress
        {
            get
            {
                return _hasAddress;
            }
            set
            {
                _hasAddress = value;
                OnPropertyChanged("HasAddress");
            }
        }
        public string DeviceName
        {
            get
            {
                return _deviceName;
            }
            set
            {
                _deviceName = value;
                // A null or empty device name clears HasDevice.
                this.HasDevice = !string.IsNullOrEmpty(value);
                OnPropertyChanged("DeviceName");
            }
        }
        public bool HasDevice
        {
            get
            {
                return _hasDevice;
            }
            set
            {
                _hasDevice = value;
                OnPropertyChanged("HasDevice");
            }
        }
        public string ClockingType
        {
            get
            {
                return _clockingType;
            }
            set
            {
                _clockingType = value;
                OnPropertyChanged("ClockingType");
            }
        }
        public string ClockingTypeDisplay
        {
            get
            {
                return _clockingTypeDisplay;
            }
            set
            {
                _clockingTypeDisplay = value;
                OnPropertyChanged("ClockingTypeDisplay");
            }
        }

        /// <summary>
        /// Computed on each read from the four Has flags; no setter here names ShowClockingType in
        /// OnPropertyChanged. Example: a record with only DeviceName set gives false.
        /// </summary>
        public bool ShowClockingType
        {
            get
            {
                return !HasDevice && !HasProject && !HasPreset && !HasAddress;
            }
        }
        /// <summary>
        /// Plain flag with no change notice; nothing in this class reads or writes it.
        /// </summary>
        public bool ImageSeted { get; set; }

        public ClockingHistoryBindingDTO(ClockingViewDTO clockingViewDTO)
        {
            this.EmployeeId = clockingViewDTO.employeeId;
            // The displayed name is built from both the full name and the local full name, using
            // the current app language.
            this.EmployeeName = Utility.FormatAndLocalizeEmployeeName(clockingViewDTO.employeeFullName, clockingViewDTO.employeeLocalFullName, App.GetLang());
            this.Icon = clockingViewDTO.GetIcon();
            this.LogDate = clockingViewDTO.dateTime.DateTime;
            this.InOutMode = clockingViewDTO.inoutMode;
            // IN gives pixelGreen, OUT gives pixelRed, and any other mode, null included, gives
            // pixelGray; all three keys must be defined in Application.Current.Resources.
            InOutBackColor = clockingViewDTO.inoutMode == DeviceInOutModes.IN.ToString() ? (Color)Application.Current.Resources["pixelGreen"] : clockingViewDTO.inoutMode == DeviceInOutModes.OUT.ToString() ? (Color)Application.Current.Resources["pixelRed"] : (Color)Application.Current.Resources["pixelGray"];
            // True when the record reports a picture or has no device id; e.g. hasPicture false
            // with an empty deviceId still gives true.
            this.HasFacePicture = clockingViewDTO.hasPicture || string.IsNullOrEmpty(clockingViewDTO.deviceId);
            this.HasEmpPicture = clockingViewDTO.hasPictureProfile;
            this.LogId = clockingViewDTO.logId;
            this.FlowId = clockingViewDTO.flowId;
            // These four setters also set HasAddress, HasProject, HasPreset and HasDevice, which
            // ShowClockingType reads.
            this.Address = clockingViewDTO.location;
            this.ProjectName = clockingViewDTO.projectName;
            this.PresetName = clockingViewDTO.presetLocationName;
            this.DeviceName = clockingViewDTO.deviceName;
            this.DeviceType = clockingViewDTO.deviceTypeId;
            this.ClockingType = clockingViewDTO.clockingType;
            // The raw clocking type is kept next to the display form that Utility derives from it.
            this.ClockingTypeDisplay = Utility.GetDisplayDeviceClockingType(clockingViewDTO.clockingType);
        }
    }
}
