/*
 * Loads one QR code clocking from the server when the view model is built and exposes it as
 * bindable properties for the detail page. The constructor starts GetLogDataAsync without awaiting
 * it, so the properties stay empty until the response arrives, and IsLoading brackets the request.
 * On success every display property is set on the main thread from the returned ClockingData. On
 * failure an error alert is shown only if the QR code clocking detail page is still the current
 * page.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Detail of one QR code clocking, loaded from the employee id and timestamp as the face
    /// clocking detail is.
    /// </summary>
    public class QRCodeClockingDetailPageViewModel : BaseViewModel
    {
        #region properties
        private string _checkInOutText;
        public string CheckInOutText
        {
            get { return _checkInOutText; }
            set { _checkInOutText = value; OnPropertyChanged("CheckInOutText"); }
        }

        /// <summary>
        /// Starts transparent, so no badge colour shows before the mode is known or when the mode
        /// is neither "in" nor "out".
        /// </summary>
        Color _checkInOutBackColor = Color.Transparent;
        public Color CheckInOutBackColor
        {
            get { return _checkInOutBackColor; }
            set { _checkInOutBackColor = value; OnPropertyChanged("CheckInOutBackColor"); }
        }

        private string _dateTimeText;
        public string DatetimeText
        {
            get { return _dateTimeText; }
            set { _dateTimeText = value; OnPropertyChanged("DatetimeText"); }
        }

        private ImageSource _qrCodeImageSource;
        public ImageSource QRCodeImageSource
        {
            get { return _qrCodeImageSource; }
            set { _qrCodeImageSource = value; OnPropertyChanged("QRCodeImageSource"); }
        }

        private bool _showImgLayout;
        public bool ShowImgLayout
        {
            get { return _showImgLayout; }
            set { _showImgLayout = value; OnPropertyChanged("ShowImgLayout"); }
        }

        private string _DeviceName;
        public string DeviceName
        {
            get { return _DeviceName; }
            set { _DeviceName = value; OnPropertyChanged("DeviceName"); }
        }

        private string _typeIcon;
        public string TypeIcon
        {
            get { return _typeIcon; }
            set { _typeIcon = value; OnPropertyChanged("TypeIcon"); }
        }

        private string _clockingBy;
        public string ClockingBy
        {
            get { return _clockingBy; }
            set { _clockingBy = value; OnPropertyChanged("ClockingBy"); }
        }
        #endregion

        public QRCodeClockingDetailPageViewModel(string employeeId, string datetime)
        {
            // The call is not awaited: the constructor returns before the data arrives, and the
            // async void method reports progress only through IsLoading and the bound properties.
            GetLogDataAsync(employeeId, datetime);
        }

        private async void GetLogDataAsync(string employeeId, string datetime)
        {
            IsLoading = true;
            // The "qrcode" argument selects the QR code kind of clocking for the given employee
            // and timestamp.
            ResponseObject response = await MobileTA_API_Service.GetClocking(employeeId, datetime, "qrcode");
            IsLoading = false;
            // The pattern both checks the type of Data and binds it to cData, so a successful
            // response carrying any other data falls through to the error branch.
            if (response.Success && response.Data is ClockingData cData)
            {
                // Setting the bound properties inside BeginInvokeOnMainThread keeps the UI updates
                // on the main thread, whatever thread the await resumed on.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Any other mode leaves the text unset and the colour transparent.
                    if (cData.mode == "in")
                    {
                        CheckInOutText = LocaleResource.lblBLEClockIn;
                        CheckInOutBackColor = Color.FromHex("#009933");
                    }
                    else if (cData.mode == "out")
                    {
                        CheckInOutText = LocaleResource.lblBLEClockOut;
                        CheckInOutBackColor = Color.FromHex("#cc0000");
                    }
                    DeviceName = cData.deviceName;
                    DatetimeText = Utility.ToDateTimeFormat(cData.datetime, true);
                    // The image area is shown only when a picture string came back, but the source
                    // is still set from the possibly empty string.
                    ShowImgLayout = !string.IsNullOrEmpty(cData.picture);
                    QRCodeImageSource = Utility.ImageBase64toImageSource(cData.picture);
                    TypeIcon = cData.Icon;
                    // Thai text is used only when the profile language is exactly "th-TH"; every
                    // other language gets the English text.
                    ClockingBy = App.ProfileData.language == "th-TH" ? cData.ClockingByTH : cData.ClockingByEN;
                });
            }
            else if (App.CurrentPageIs(typeof(QRCodeClockingDetailPage)))
            {
                await Application.Current.MainPage.DisplayAlert(LocaleResource.Error, response.Message, LocaleResource.OK);
            }
        }
    }
}
