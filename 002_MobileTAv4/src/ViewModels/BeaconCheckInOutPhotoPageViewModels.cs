/*
 * Shows one existing clocking, read only, on a beacon photo page. It can be built from a clocking
 * already in hand, in which case SetClocking fills the bound properties at once. It can also be
 * built from a log id, in which case OnAppear fetches the mobile clocking from the API the first
 * time the page appears. SetClocking is the one place where mode, time, device name, comment and
 * picture become display text, colour and image. Each property raises PropertyChanged on every
 * set, even when the value is unchanged.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The older beacon clocking photo page opened on a clocking already made: shows it, read only.
    /// </summary>
    public class BeaconCheckInOutPhotoPageViewModels : BaseViewModel
    {
        INavigation Navigation;
        /// <summary>
        /// Non-null only while a log-id load is still pending; OnAppear clears it before fetching.
        /// </summary>
        string _logId;

        #region properties
        private bool _isCheckInMode;
        public bool IsCheckInMode
        {
            get { return _isCheckInMode; }
            set { _isCheckInMode = value; OnPropertyChanged("IsCheckInMode"); }
        }

        private bool _showImgLayout = true;
        public bool ShowImgLayout
        {
            get { return _showImgLayout; }
            set { _showImgLayout = value; OnPropertyChanged("ShowImgLayout"); }
        }

        private string _checkInOutText;
        public string CheckInOutText
        {
            get { return _checkInOutText; }
            set { _checkInOutText = value; OnPropertyChanged("CheckInOutText"); }
        }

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

        private string _beaconName;
        public string BeaconName
        {
            get { return _beaconName; }
            set { _beaconName = value; OnPropertyChanged("BeaconName"); }
        }

        private string _detail;
        public string Detail
        {
            get { return _detail; }
            set { _detail = value; OnPropertyChanged("Detail"); }
        }

        private ImageSource _checkInOutImageSource;
        public ImageSource CheckInOutImageSource
        {
            get { return _checkInOutImageSource; }
            set { _checkInOutImageSource = value; OnPropertyChanged("CheckInOutImageSource"); }
        }
        #endregion

        public BeaconCheckInOutPhotoPageViewModels(INavigation nav, string logId)
        {
            Navigation = nav;
            _logId = logId;
        }

        /// <summary>
        /// A null clocking leaves every display property at its default, for example a null label
        /// and a transparent back colour.
        /// </summary>
        public BeaconCheckInOutPhotoPageViewModels(INavigation nav, MobileClockingData mClocking)
        {
            Navigation = nav;
            if (mClocking != null)
                SetClocking(mClocking.mode, mClocking.datetime, mClocking.deviceName, mClocking.comment, mClocking.picture);
        }

        public BeaconCheckInOutPhotoPageViewModels(INavigation nav, ClockingData clocking)
        {
            Navigation = nav;
            // ClockingData is passed with a null comment, so Detail stays empty for this source.
            if (clocking != null)
                SetClocking(clocking.mode, clocking.datetime, clocking.deviceName, null, clocking.picture);
        }

        /// <summary>
        /// A page opened by log id loads the clocking the first time it appears.
        /// </summary>
        public async Task OnAppear()
        {
            if (string.IsNullOrEmpty(_logId))
                return;

            // The id is copied and the field cleared before the await. A second OnAppear, during
            // or after the request, therefore returns at once, and the clocking is fetched at most
            // once per view model; a failed load is not tried again on the next appearance.
            var logId = _logId;
            _logId = null;
            IsLoading = true;
            ResponseObject response = await MobileTA_API_Service.GetMobileClocking(logId);
            IsLoading = false;
            // Success alone is not enough: Data must also be a MobileClockingData, or the error
            // branch runs.
            if (response.Success && response.Data is MobileClockingData mClocking)
            {
                SetClocking(mClocking.mode, mClocking.datetime, mClocking.deviceName, mClocking.comment, mClocking.picture);
            }
            else if (App.CurrentPageIs(typeof(BeaconCheckInOutPhotoPage)))
            {
                // The alert is shown only while this page is still the current one, so a user who
                // has already left sees no error.
                await Application.Current.MainPage.DisplayAlert(LocaleResource.Error, response.Message, LocaleResource.OK);
            }
        }

        public void OnDisAppear()
        {
            // Clears the spinner when the page leaves, even if the OnAppear load is still
            // awaiting; that load sets IsLoading false again when it finishes.
            IsLoading = false;
        }

        private void SetClocking(string mode, string datetime, string deviceName, string comment, string picture)
        {
            // A mode other than "in" or "out" leaves the label and back colour as they were, while
            // the remaining fields below are still set.
            if (mode == "in")
            {
                CheckInOutText = LocaleResource.lblBLEClockIn;
                CheckInOutBackColor = Color.FromHex("#009933");
            }
            else if (mode == "out")
            {
                CheckInOutText = LocaleResource.lblBLEClockOut;
                CheckInOutBackColor = Color.FromHex("#cc0000");
            }
            DatetimeText = Utility.ToDateTimeFormat(datetime, true);
            BeaconName = deviceName;
            Detail = comment;
            // The picture arrives as base64 text and is turned into an ImageSource for the
            // binding.
            CheckInOutImageSource = Utility.ImageBase64toImageSource(picture);
        }
    }
}
