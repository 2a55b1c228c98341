/*
 * Holds state for a photo page opened for a GPS clocking. The constructor keeps the navigation,
 * the page's views and the clocking's mode, time, coordinates, address, offsets and area code. It
 * also reads once from the profile whether a GPS picture is required. The page calls OnAppearing
 * with its permission result to decide whether the camera opens, and OnDisappearing to close it.
 */
using System;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The older GPS clocking photo page: holds the clocking it was opened for and whether the
    /// camera is needed and open.
    /// </summary>
    public class ClockingPhotoPageViewModel : BaseViewModel
    {
        INavigation Navigation;
        View _liveCamera;
        View _profileImg;
        View _clockingImg;
        View _btmLayout;
        View _detailRow;

        string _mode;
        DateTime _dateTime;
        double _gpsLat;
        double _gpsLong;
        string _address;
        double? _offset;
        double? _dstOffset;
        string _favAreaCode;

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

        public ClockingPhotoPageViewModel(INavigation nav, View liveCamera, View profileImg, View clockingImg, View btmLayout, View detailRow,
            string mode, DateTime dateTime, double gpsLat, double gpsLong, string address, double? offset, double? dstOffset, string favAreaCode)
        {
            Navigation = nav;
            _liveCamera = liveCamera;
            _profileImg = profileImg;
            _clockingImg = clockingImg;
            _btmLayout = btmLayout;
            _detailRow = detailRow;
            _mode = mode;
            _dateTime = dateTime;
            _gpsLat = gpsLat;
            _gpsLong = gpsLong;
            _address = address;
            _offset = offset;
            _dstOffset = dstOffset;
            _favAreaCode = favAreaCode;

            // A missing profile or setting reads as false, so the camera never opens in that case.
            IsRequirePic = App.ProfileData?.gpsPicture ?? false;
        }

        /// <summary>
        /// The camera opens only when a picture is required and camera and storage are granted.
        /// </summary>
        public void OnAppearing(bool hasPermissions)
        {
            // There is no check-in mode flag here. For example, picture required and permissions
            // granted gives true, and either one false gives false.
            IsCamaraOpen = IsRequirePic && hasPermissions;
        }

        public void OnDisappearing()
        {
            // Always closes on leaving, so the next OnAppearing decides afresh from the flags.
            IsCamaraOpen = false;
        }
    }
}
