/*
 * Holds state for a photo page opened for a beacon or Wi-Fi clocking. Each of the two public
 * constructors stores either the beacon reader or the Wi-Fi data, and both chain to a private
 * constructor that keeps the navigation, the page's views and the clocking time. Whether a picture
 * is needed is read once from the profile's beacon picture setting at construction. The page then
 * calls OnAppearing with its permission result to decide whether the camera opens, and
 * OnDisappearing to close it.
 */
using MobileTAv4.API;
using System;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The older beacon / Wi-Fi clocking photo page: holds the reader it was opened for and whether
    /// the camera is needed and open.
    /// </summary>
    public class BLEClockingPhotoPageViewModel : BaseViewModel
    {
        INavigation Navigation;
        View _liveCamera;
        View _profileImg;
        View _clockingImg;
        View _btmLayout;
        View _detailRow;
        DateTime _dateTime;
        IBeaconReaderData _beacon;
        WifiData _wifi;

        /// <summary>
        /// Starts true. OnAppearing keeps the camera closed whenever this is false, whatever the
        /// other flags are.
        /// </summary>
        private bool _isCheckInMode = true;
        public bool IsCheckInMode
        {
            get { return _isCheckInMode; }
            set { SetProperty(ref _isCheckInMode, value); }
        }

        private bool _isRequirePic;
        public bool IsRequirePic
        {
            get { return _isRequirePic; }
            set { SetProperty(ref _isRequirePic, value); }
        }

        private bool _isCamaraOpen;
        public bool IsCamaraOpen
        {
            get { return _isCamaraOpen; }
            set { SetProperty(ref _isCamaraOpen, value); }
        }

        /// <summary>
        /// The private constructor runs first, so the shared fields and IsRequirePic are set before
        /// the beacon is stored; _wifi stays null on this path.
        /// </summary>
        public BLEClockingPhotoPageViewModel(INavigation nav, View liveCamera, View profileImg, View clockingImg, View btmLayout, View detailRow, DateTime dateTime, IBeaconReaderData beacon)
            : this(nav, liveCamera, profileImg, clockingImg, btmLayout, detailRow, dateTime)
        {
            _beacon = beacon;
        }

        /// <summary>
        /// Mirrors the beacon constructor: the shared fields are set first, then the Wi-Fi data is
        /// stored, and _beacon stays null.
        /// </summary>
        public BLEClockingPhotoPageViewModel(INavigation nav, View liveCamera, View profileImg, View clockingImg, View btmLayout, View detailRow, DateTime dateTime, WifiData wifi)
            : this(nav, liveCamera, profileImg, clockingImg, btmLayout, detailRow, dateTime)
        {
            _wifi = wifi;
        }

        private BLEClockingPhotoPageViewModel(INavigation nav, View liveCamera, View profileImg, View clockingImg, View btmLayout, View detailRow, DateTime dateTime)
        {
            Navigation = nav;
            _liveCamera = liveCamera;
            _profileImg = profileImg;
            _clockingImg = clockingImg;
            _btmLayout = btmLayout;
            _detailRow = detailRow;
            _dateTime = dateTime;

            // A missing profile or setting reads as false, so no picture is required and the
            // camera never opens.
            IsRequirePic = App.ProfileData?.iBeaconPicture ?? false;
        }

        /// <summary>
        /// The camera opens only when a picture is required and camera and storage are granted.
        /// </summary>
        public void OnAppearing(bool hasPermissions)
        {
            // For example, check-in mode on, picture required and permissions denied gives false.
            // SetProperty skips equal values, so a repeat call with the same result raises no
            // PropertyChanged.
            IsCamaraOpen = IsCheckInMode && IsRequirePic && hasPermissions;
        }

        public void OnDisappearing()
        {
            IsCamaraOpen = false;
        }
    }
}
