/*
 * Fills a clocking detail view from a MobileClockingData that is either passed in or fetched by
 * log id. The log-id constructor starts GetLogDataAsync without awaiting it, so the properties
 * fill in later while IsLoading is true. On success that path also looks up the project by code,
 * and on failure it alerts only if BLEClockingHistoryPage is the current page. SetClocking maps
 * mode, time, picture, device, address and comment onto bindable properties, and each setter
 * raises its own change.
 */
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Detail of one beacon or Wi-Fi clocking, given or loaded by its log id.
    /// </summary>
    public class BLEClockingHistoryPageViewModel : BaseViewModel
    {
        #region properties
        private string _detailTitle = LocaleResource.Detail;
        public string DetailTitle
        {
            get { return _detailTitle; }
            set { _detailTitle = value; OnPropertyChanged("DetailTitle"); }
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

        private ImageSource _clockingImageSource;
        public ImageSource ClockingImageSource
        {
            get { return _clockingImageSource; }
            set { _clockingImageSource = value; OnPropertyChanged("ClockingImageSource"); }
        }

        private string _deviceLabel = LocaleResource.lblDeviceName;
        public string DeviceLabel
        {
            get { return _deviceLabel; }
            set { _deviceLabel = value; OnPropertyChanged("DeviceLabel"); }
        }

        private string _deviceName;
        public string DeviceName
        {
            get { return _deviceName; }
            set { _deviceName = value; OnPropertyChanged("DeviceName"); }
        }

        private string _address;
        public string Address
        {
            get { return _address; }
            set
            {
                _address = value;
                OnPropertyChanged("Address");
                // HasAddress is computed from Address, so its change is raised here; nothing else
                // notifies it.
                OnPropertyChanged("HasAddress");
            }
        }
        public bool HasAddress => !string.IsNullOrEmpty(Address);

        private string _remark;
        public string Remark
        {
            get { return _remark; }
            set { _remark = value; OnPropertyChanged("Remark"); }
        }

        private string _projectFullname;
        public string ProjectFullname
        {
            get { return _projectFullname; }
            set { _projectFullname = value; OnPropertyChanged("ProjectFullname"); }
        }

        private bool _showProject;
        public bool ShowProject
        {
            get { return _showProject; }
            set { _showProject = value; OnPropertyChanged("ShowProject"); }
        }
        #endregion

        /// <summary>
        /// Returns before any data arrives; GetLogDataAsync is async void and fills the properties
        /// when the API answers.
        /// </summary>
        public BLEClockingHistoryPageViewModel(string logId)
        {
            GetLogDataAsync(logId);
        }

        public BLEClockingHistoryPageViewModel(MobileClockingData mClocking, ProjectData project = null)
        {
            SetClocking(mClocking);
            // Without a project, ShowProject stays false and ProjectFullname stays null; with one
            // it reads "code : name".
            if (project != null)
            {
                ShowProject = true;
                ProjectFullname = string.Format("{0} : {1}", project.projectCode, project.projectName);
            }
        }

        private async void GetLogDataAsync(string logId)
        {
            IsLoading = true;
            ResponseObject response = await MobileTA_API_Service.GetMobileClocking(logId);
            // Data must be a MobileClockingData for success; any other payload goes to the error
            // branch and shows response.Message.
            if (response.Success && response.Data is MobileClockingData mClocking)
            {
                SetClocking(mClocking);
                if (!string.IsNullOrEmpty(mClocking.projectCode))
                {
                    ShowProject = true;
                    var ret = await MobileTA_API_Service.GetProjects(mClocking.projectCode, "", "no", "");
                    // Only the first returned project is used; a failed or empty reply shows "-"
                    // while ShowProject stays true.
                    var project = (ret != null && ret.Success) ? (ret.Data as List<ProjectData>)?.FirstOrDefault() : null;
                    ProjectFullname = project != null ? string.Format("{0} : {1}", project.projectCode, project.projectName) : "-";
                }
                IsLoading = false;
            }
            else
            {
                IsLoading = false;
                // Skips the alert when the user has already left the detail page.
                if (App.CurrentPageIs(typeof(BLEClockingHistoryPage)))
                    await Application.Current.MainPage.DisplayAlert(LocaleResource.Error, response.Message, LocaleResource.OK);
            }
        }

        private void SetClocking(MobileClockingData mClocking)
        {
            // A null clocking leaves every property as it was.
            if (mClocking == null)
                return;
            // "in" gives clock-in text on green and "out" gives clock-out text on red; any other
            // mode leaves the text null and the background transparent.
            if (mClocking.mode == "in")
            {
                CheckInOutText = LocaleResource.lblBLEClockIn;
                CheckInOutBackColor = Color.FromHex("#009933");
            }
            else if (mClocking.mode == "out")
            {
                CheckInOutText = LocaleResource.lblBLEClockOut;
                CheckInOutBackColor = Color.FromHex("#cc0000");
            }
            DatetimeText = Utility.ToDateTimeFormat(mClocking.datetime, true);
            ClockingImageSource = Utility.ImageBase64toImageSource(mClocking.picture);
            DeviceName = mClocking.deviceName;
            Address = mClocking.gpsLocation;
            Remark = mClocking.comment;
        }
    }
}
