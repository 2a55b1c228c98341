/*
 * Holds the display state of one clocking record from a reader device and exposes it to a bound
 * page through change notifications. The constructor assigns the record to ClockingData. That
 * setter copies the record's fields into the separate bindable properties, and setting Mode in
 * turn sets the check-in/out label and background color. Every setter stores the value and then
 * raises PropertyChanged under the property's own name.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class ClockingReaderDetailPageViewModel : BaseViewModel
    {
        #region properties
        private string _mode;
        public string Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // Only the exact, case-sensitive values "in" and "out" change the label and color.
                // Any other mode, including null, leaves the earlier values in place: null text
                // and a transparent background if Mode was never set to either.
                if(_mode == "in")
                {
                    CheckInOutText = LocaleResource.lblBLEClockIn;  //"Check In"
                    CheckInOutBackColor = Color.FromHex("#009933");
                }
                else if(_mode == "out")
                {
                    CheckInOutText = LocaleResource.lblBLEClockOut; //"Check Out";
                    CheckInOutBackColor = Color.FromHex("#cc0000");
                }
                OnPropertyChanged("Mode");
            }
        }

        private string _checkInOutText;
        public string CheckInOutText
        {
            get { return _checkInOutText; }
            set
            {
                _checkInOutText = value;
                OnPropertyChanged("CheckInOutText");
            }
        }

        /// <summary>
        /// Starts transparent so nothing is colored until a recognised mode arrives.
        /// </summary>
        Color _checkInOutBackColor = Color.Transparent;
        public Color CheckInOutBackColor
        {
            get { return _checkInOutBackColor; }
            set
            {
                _checkInOutBackColor = value;
                OnPropertyChanged("CheckInOutBackColor");
            }
        }

        private string _dateTimeText;
        public string DatetimeText
        {
            get { return _dateTimeText; }
            set
            {
                _dateTimeText = value;
                OnPropertyChanged("DatetimeText");
            }
        }

        private ImageSource _deviceImageSource;
        public ImageSource DeviceImageSource
        {
            get
            {
                return _deviceImageSource;
            }
            set
            {
                _deviceImageSource = value;
                OnPropertyChanged("DeviceImageSource");
            }
        }

        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set
            {
                _DeviceName = value;
                OnPropertyChanged("DeviceName");
            }
        }

        private string _typeIcon;
        public string TypeIcon
        {
            get { return _typeIcon; }
            set
            {
                _typeIcon = value;
                OnPropertyChanged("TypeIcon");
            }
        }

        private string _clockingBy;
        public string ClockingBy
        {
            get
            {
                return _clockingBy;
            }
            set
            {
                _clockingBy = value;
                OnPropertyChanged("ClockingBy");
            }
        }

        private MobileTAv4.API.ClockingData _clockingData;
        public MobileTAv4.API.ClockingData ClockingData
        {
            get
            {
                return _clockingData;
            }
            set
            {
                _clockingData = value;
                // A null record is still stored and notified, but every derived property keeps its
                // previous value.
                if (_clockingData != null)
                {
                    // Mode goes first because its setter also updates CheckInOutText and
                    // CheckInOutBackColor.
                    Mode = _clockingData.mode;
                    DeviceName = _clockingData.deviceName;
                    // The detail pages pass true as the second argument here, while the history
                    // list passes false for its rows.
                    DatetimeText = Utility.ToDateTimeFormat(_clockingData.datetime, true);
                    // The image is a fixed bundled file, not anything carried by the record.
                    DeviceImageSource = ImageSource.FromFile("PB7.png");
                    TypeIcon = _clockingData.Icon;
                    // Only the exact code "th-TH" selects the Thai clocking-by text; any other
                    // language value, including null, gets the English one. App.ProfileData has to
                    // be set before a record is assigned, or reading its language throws.
                    if (App.ProfileData.language == "th-TH")
                    {
                        ClockingBy = _clockingData.ClockingByTH;
                    }
                    else
                    {
                        ClockingBy = _clockingData.ClockingByEN;
                    }
                }
                OnPropertyChanged("ClockingData");
            }
        }

        /// <summary>
        /// Nothing in this class sets this flag, so it stays false unless a caller sets it.
        /// </summary>
        private bool _IsLoading;
        public bool IsLoading
        {
            get
            {
                return _IsLoading;
            }
            set
            {
                _IsLoading = value;
                OnPropertyChanged("IsLoading");
            }
        }
        #endregion

        /// <summary>
        /// The record is assigned through the property rather than the field, so the setter runs
        /// and fills every bindable property before the page binds to them.
        /// </summary>
        public ClockingReaderDetailPageViewModel(MobileTAv4.API.ClockingData cData)
        {
            ClockingData = cData;
        }
    }
}
