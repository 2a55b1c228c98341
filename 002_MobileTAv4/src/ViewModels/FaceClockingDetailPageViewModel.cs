/*
 * Fetches one face-scan clocking record from the service and presents its fields for binding. The
 * constructor starts GetLogDataAsync without awaiting it, so the view model is returned empty and
 * filled in later. That method raises IsLoading, asks MobileTA_API_Service.GetClocking for the
 * record with the type "face", and on success assigns ClockingData on the main thread. The
 * ClockingData setter spreads the record into mode, device name, time text, decoded face picture,
 * icon and the Thai or English clocking-by text. On failure the error alert appears only while
 * FaceClockingDetailPage is the current page, and the face image is replaced.
 */
using System;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    public class FaceClockingDetailPageViewModel : BaseViewModel
    {
        #region properties
        private string _mode;
        public string Mode
        {
            get { return _mode; }
            set
            {
                _mode = value;
                // Only the exact values "in" and "out" set the label and color; anything else
                // keeps the previous ones.
                if(_mode == "in")
                {
                    CheckInOutText = LocaleResource.lblBLEClockIn;      //"Check In"
                    CheckInOutBackColor = Color.FromHex("#009933");
                }
                else if(_mode == "out")
                {
                    CheckInOutText = LocaleResource.lblBLEClockOut;     //"Check Out";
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

        private ImageSource _faceImageSource;
        public ImageSource FaceImageSource
        {
            get
            {
                return _faceImageSource;
            }
            set
            {
                _faceImageSource = value;
                OnPropertyChanged("FaceImageSource");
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
                // With a null record only the stored value and its notification change; the
                // derived properties keep what they had.
                if (_clockingData != null)
                {
                    Mode = _clockingData.mode;
                    DeviceName = _clockingData.deviceName;
                    DatetimeText = Utility.ToDateTimeFormat(_clockingData.datetime, true);
                    // The record's picture is a base64 string, decoded into an image through the
                    // shared Utility helper.
                    FaceImageSource = Utility.ImageBase64toImageSource(_clockingData.picture);
                    TypeIcon = _clockingData.Icon;
                    // Only "th-TH" picks the Thai text; every other language value falls back to
                    // English.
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

        public FaceClockingDetailPageViewModel(string employeeId, string datetime)
        {
            // Not awaited, so every property is empty when the constructor returns. The page sees
            // the record only through the change notifications raised when it arrives.
            GetLogDataAsync(employeeId, datetime);
        }

        /// <summary>
        /// Declared async void so the constructor can start it; the caller gets no task to await or
        /// observe.
        /// </summary>
        private async void GetLogDataAsync(string employeeId, string datetime)
        {
            IsLoading = true;
            ResponseObject response = await MobileTA_API_Service.GetClocking(employeeId, datetime, "face");
            if (response.Success)
            {
                // The as cast gives null when Data is not a ClockingData; the setter then stores
                // null and leaves the displayed fields unchanged.
                MobileTAv4.API.ClockingData cData = response.Data as MobileTAv4.API.ClockingData;

                // The flag is cleared before the assignment is queued, so for a moment IsLoading
                // can read false while the fields still hold their old values.
                IsLoading = false;
                // The assignment is posted to the main thread because the setter raises the
                // notifications that update bound controls.
                Device.BeginInvokeOnMainThread(() =>
                {
                    ClockingData = cData;
                });
            }
            else
            {
                IsLoading = false;
                // The alert is shown only while the face detail page is current, so a load that
                // fails after the user has moved away does not pop up over another page.
                if (App.CurrentPageIs(typeof(FaceClockingDetailPage)) == true)
                {
                    await Application.Current.MainPage.DisplayAlert(LocaleResource.Error, response.Message, LocaleResource.OK);
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    // The image slot is still replaced through the same decoder, given no data,
                    // even though no record arrived.
                    FaceImageSource = Utility.ImageBase64toImageSource(string.Empty);
                });
            }
        }
    }
}
