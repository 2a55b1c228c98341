/*
 * Shows the signed-in employee's clocking history as a list, with an optional date filter and
 * pull-to-refresh. The constructor sets a default range covering the last seven days. It then
 * either reruns the search saved in App.HistoryCheckInOutStartDate and
 * App.HistoryCheckInOutEndDate, or loads unfiltered history along with the preset-area and project
 * lists when the profile enables them. Every load goes through GetCheckInOutHistory, which fetches
 * on a background task and then, on the main thread, turns each MobileClockingData into a
 * CheckInOutDataItem before replacing CheckInOutList. Search and refresh do nothing while
 * IsLoading is true.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Resources.Language;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace MobileTAv4.ViewModels
{
    public class HistoryCheckInOutPageViewModel : BaseViewModel
    {
        #region properties
        private bool _IsEnableBtn;
        public bool IsEnableBtn
        {
            get
            {
                return _IsEnableBtn;
            }
            set
            {
                _IsEnableBtn = value;
                OnPropertyChanged("IsEnableBtn");
            }
        }

        private bool _IsLoading;
        /// <summary>
        /// The new modifier hides an inherited IsLoading, so code holding a BaseViewModel reference
        /// reaches the base member instead. Setting this one also sets IsBusy and sets IsEnableBtn
        /// to the opposite value, which disables the buttons while a load runs.
        /// </summary>
        public new bool IsLoading
        {
            get
            {
                return _IsLoading;
            }
            set
            {
                _IsLoading = value;
                IsBusy = value;
                IsEnableBtn = !value;
                OnPropertyChanged("IsLoading");
            }
        }

        private string _filterIcon;
        public string filterIcon
        {
            get
            {
                return _filterIcon;
            }
            set
            {
                _filterIcon = value;
                OnPropertyChanged("filterIcon");
            }
        }

        private string _GetStartDate;
        public string GetStartDate
        {
            get
            {
                return _GetStartDate;
            }
            set
            {
                _GetStartDate = value;
                OnPropertyChanged("GetStartDate");
            }
        }

        private Color _filterColor;
        public Color filterColor
        {
            get
            {
                return _filterColor;
            }
            set
            {
                _filterColor = value;
                OnPropertyChanged("filterColor");
            }
        }


        private string _GetEndDate;

        public string GetEndDate
        {
            get
            {
                return _GetEndDate;
            }
            set
            {
                _GetEndDate = value;
                OnPropertyChanged("GetEndDate");
            }
        }

        private bool _CheckIn = true;
        public bool CheckIn
        {
            get
            {
                return _CheckIn;
            }
            set
            {
                _CheckIn = value;
            }
        }
        private bool _CheckOut = true;
        public bool CheckOut
        {
            get
            {
                return _CheckOut;
            }
            set
            {
                _CheckOut = value;
            }
        }

        private bool _isRefreshing = false;
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        private bool _IsFilter;
        public bool IsFilter
        {
            get
            {
                return _IsFilter;
            }
            set
            {
                _IsFilter = value;
                OnPropertyChanged("IsFilter");
            }
        }

        /// <summary>
        /// Holds the number of records in the most recent successful response only. When pages are
        /// appended it counts just the last page, not the whole list, and it raises no change
        /// notification.
        /// </summary>
        int _CheckCount;
        public int CheckCount
        {
            get
            {
                return _CheckCount;
            }
            set
            {
                _CheckCount = value;
            }
        }

        private DateTime _startDate;
        public DateTime StartDate
        {
            get
            {
                return _startDate;
            }
            set
            {
                _startDate = value;
                // Keeps the display text in step with the date. The constructor may overwrite this
                // text afterwards.
                GetStartDate = Utility.ToDateFormat(_startDate);

                OnPropertyChanged("StartDate");
            }
        }

        private DateTime _endDate;
        public DateTime EndDate
        {
            get
            {
                return _endDate;
            }
            set
            {
                // Adds 23 hours, 59 minutes and 59 seconds to whatever time the value already has.
                // A date at 00:00:00 therefore becomes 23:59:59 of the same day, so the range
                // takes in that whole day.
                value = value.AddHours(23);
                value = value.AddMinutes(59);
                value = value.AddSeconds(59);
                _endDate = value;
                GetEndDate = Utility.ToDateFormat(_endDate);
                OnPropertyChanged("EndDate");
            }
        }

        private List<CheckInOutDataItem> _checkInOutList;
        public List<CheckInOutDataItem> CheckInOutList
        {
            get { return _checkInOutList; }
            set
            {
                _checkInOutList = value;
                OnPropertyChanged("CheckInOutList");
            }
        }

        /// <summary>
        /// Both lists stay null until GetCheckInOutHistory is asked to fetch them. They are used to
        /// turn each record's favoriteCode into a preset name and its projectCode into a project
        /// name. The search handler fetches a list again only while it is still null.
        /// </summary>
        public List<MobileTAv4.API.FavoriteAreaData> PresetAreaDatas;
        public List<MobileTAv4.API.ProjectData> ProjectDatas;

        private bool _showFilter;
        public bool ShowFilter
        {
            get
            {
                return _showFilter;
            }
            set
            {
                _showFilter = value;
                OnPropertyChanged("ShowFilter");
            }
        }
        /// <summary>
        /// The expression body builds a new Command on every read; each one toggles the filter
        /// panel.
        /// </summary>
        public ICommand FilterCommand => new Command(() =>
        {
            ShowFilter = !ShowFilter;
        });

        #endregion

        #region command

        public ICommand lstCheckInOut_Refreshing { get; private set; }

        #endregion

        #region field
        /// <summary>
        /// Page size for every request. The first page asks for rows "1" to "10"; with 10 rows
        /// already shown, the next page asks for "11" to "20".
        /// </summary>
        public int _rowOfRequestDataOnce = 10;
        #endregion
        public HistoryCheckInOutPageViewModel()
        {
            // Set when either saved date is present, and it selects the filtered path below.
            var loadHistoryFilter = false;

            filterIcon = "fa-filter";
            lstCheckInOut_Refreshing = new Command(lstCheckInOut_RefreshingEvent);

            // EndDate is set first because StartDate is derived from it. Today becomes today at
            // 23:59:59 through the EndDate setter, and StartDate lands seven days earlier, also at
            // 23:59:59.
            EndDate = DateTime.Now.Date;
            StartDate = this.EndDate.AddDays(-7);

            //if last date search
            if (App.HistoryCheckInOutStartDate != DateTime.MinValue)
            {
                // DateTime.MinValue means no start date was saved; any saved start date replaces
                // the seven-day default.
                StartDate = App.HistoryCheckInOutStartDate;
                loadHistoryFilter = true;
            }

            if (App.HistoryCheckInOutEndDate != DateTime.MinValue)
            {
                // A saved end date passes through the EndDate setter, which adds 23:59:59 to
                // whatever time it carries.
                EndDate = App.HistoryCheckInOutEndDate;
                loadHistoryFilter = true;
            }

            if (loadHistoryFilter)
            {
                // The display texts are built from the saved App dates directly, not from
                // StartDate and EndDate.
                filterIcon = "DataClearFiltersicon.png";
                GetStartDate = Utility.ToDateFormat(App.HistoryCheckInOutStartDate);
                GetEndDate = Utility.ToDateFormat(App.HistoryCheckInOutEndDate);
                // On this path both lists are still null, so the search fetches the preset areas
                // and projects when the profile enables them.
                ButtonSearch_ClickedEvent();
            }
            else
            {
                filterIcon = "DataFilledFiltericon.png";
                // Empty texts mark the unfiltered state. The refresh handler checks them to decide
                // whether to send a date range.
                GetStartDate = "";
                GetEndDate = "";
                // Preset areas and projects are fetched on the first load; later searches and
                // refreshes reuse the lists already held.
                bool getPreset = App.ProfileData.favoriteGPS;
                bool getProject = App.ProfileData.useClockingProject;
                // Sends empty date strings, the same form the refresh handler uses when no range
                // is shown.
                GetCheckInOutHistory(false, "", "", getPreset, getProject);
            }
        }

        #region method

        public void ButtonSearch_ClickedEvent()
        {
            // Ignored while a load is running, so a second tap does not start another request.
            if (!IsLoading)
            {
                IsFilter = true;
                // The list is cleared at once so the old rows vanish before the new results
                // arrive.
                CheckInOutList = new List<CheckInOutDataItem>();
                // Both dates use the pattern yyyyMMddHHmmss with the en-US culture, so the digits
                // and the Gregorian year stay the same whatever the device culture, including
                // Thai. For example, a bound at 23:59:59 ends in "235959". The search reads the
                // saved App dates, and each list is fetched only if it is enabled and not yet
                // loaded.
                GetCheckInOutHistory(false, App.HistoryCheckInOutStartDate.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")), App.HistoryCheckInOutEndDate.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")), PresetAreaDatas == null && App.ProfileData.favoriteGPS, ProjectDatas == null && App.ProfileData.useClockingProject);
                // Closes the filter panel once the search has started.
                ShowFilter = false;
            }
        }

        private void lstCheckInOut_RefreshingEvent()
        {
            // These stay empty unless both date texts are shown, which requests history without a
            // date range.
            string startdate = "";
            string enddate = "";
            if (!IsLoading)
            {
                // IsRefreshing is raised before the call so GetCheckInOutHistory does not also set
                // IsLoading; the pull-to-refresh indicator shows the progress instead.
                IsRefreshing = true;
                IsFilter = false;
                CheckInOutList = new List<CheckInOutDataItem>();
                // A range is sent only when both texts are non-empty, and it is taken from the
                // StartDate and EndDate properties.
                if (GetStartDate != "" && GetEndDate != "")
                {
                    startdate = this.StartDate.ToString("yyyyMMddHHmmss", new CultureInfo("en-US"));
                    enddate = this.EndDate.ToString("yyyyMMddHHmmss", new CultureInfo("en-US"));
                }

                // A refresh always restarts from the first page and never fetches the preset or
                // project lists again.
                GetCheckInOutHistory(false, startdate, enddate);
            }
            else
            {
                // While a load runs, the refresh indicator is dropped at once so the spinner does
                // not stay on screen.
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Requests rows _start to _end of the employee's clockings for the given range and builds
        /// the display rows. With addData true, the new page is appended after the rows already
        /// held; otherwise the list is replaced from row 1. When getPreset or getProject is true,
        /// the preset-area or project list is fetched first so names can be looked up while the
        /// rows are built. The method returns before any data arrives.
        /// </summary>
        public void GetCheckInOutHistory(bool addData = false, string startDate = "", string endDate = "", bool getPreset = false, bool getProject = false)
        {
            string _start = "1";
            string _end = _rowOfRequestDataOnce.ToString();
            string setIcon = string.Empty;
            string setCheckInOutType = "";
            string setTtitle = "";
            var address = string.Empty;
            bool setHasTitle = false;
            Position getPosition = new Position();
            Color checkInOut = new Color();

            List<MobileClockingData> lstMobileClockingData = new List<MobileClockingData>();
            List<CheckInOutDataItem> temp = new List<CheckInOutDataItem>();
            ResponseObject response = new ResponseObject();

            string date = string.Empty;

            // During a pull-to-refresh the loading flag stays down, so the refresh indicator is
            // the only busy signal.
            if (!IsRefreshing)
            {
                IsLoading = true;
            }
            if (addData)
            {
                // Needs a non-null CheckInOutList, since AddRange throws on null. With 10 rows
                // held, the range becomes "11" to "20".
                temp.AddRange(CheckInOutList);
                _start = (temp.Count + 1).ToString();
                _end = (temp.Count + _rowOfRequestDataOnce).ToString();
            }

            // Not awaited: the service calls run on a pool thread, and the results come back only
            // through the main-thread block below.
            Task.Run(async () =>
            {
                if (getPreset)
                {
                    // Reset to an empty list before the request, so a failed fetch leaves an empty
                    // list rather than null. The search handler then does not fetch it again.
                    PresetAreaDatas = new List<FavoriteAreaData>();
                    ResponseObject responsePresetList = await MobileTA_API_Service.GetFavoriteAreas();
                    if (responsePresetList.Success && responsePresetList.Data != null && responsePresetList.Data is List<FavoriteAreaData>)
                    {
                        var presetList = responsePresetList.Data as List<FavoriteAreaData>;
                        PresetAreaDatas = presetList != null ? presetList : new List<FavoriteAreaData>();
                    }
                }

                if (getProject)
                {
                    ProjectDatas = new List<ProjectData>();
                    ResponseObject responseProjectList = await MobileTA_API_Service.GetProjects("", "", "no", "");
                    if (responseProjectList.Success && responseProjectList.Data != null && responseProjectList.Data is List<ProjectData>)
                    {
                        var projectList = responseProjectList.Data as List<ProjectData>;
                        ProjectDatas = projectList != null ? projectList : new List<ProjectData>();
                    }
                }

                var getMobileClocking = await MobileTA_API_Service.GetMobileClockings("", App.ProfileData.employeeId, startDate, endDate, _start, _end, "yes");
                ResponseObject responseMobileClockingList = getMobileClocking;

                // Building the rows and setting bound properties happen on the main thread, as
                // these properties drive visible controls.
                Device.BeginInvokeOnMainThread(() =>
                {
                    // On failure the list keeps whatever it had, which is empty after a search or
                    // refresh; only the loading flags are reset, and no message is shown.
                    if (responseMobileClockingList.Success)
                    {
                        // The cast throws if Data is not a List<MobileClockingData>.
                        CheckCount = ((List<MobileClockingData>)responseMobileClockingList.Data).Count();
                        lstMobileClockingData = (List<MobileClockingData>)responseMobileClockingList.Data;

                        foreach (var en in lstMobileClockingData)
                        {
                            setHasTitle = false;
                            setTtitle = string.Empty;
                            response = new ResponseObject();
                            date = string.Empty;

                            setIcon = string.Empty;
                            checkInOut = new Color();
                            address = string.Empty;
                            getPosition = new Position();

                            // Only "in" gets green; every other mode, unknown ones included, is
                            // shown in red.
                            if (en.mode == "in")
                            {
                                checkInOut = Color.Green;
                            }
                            else
                            {
                                checkInOut = Color.Red;
                            }

                            // This text is not reset at the top of the loop. A mode other than
                            // "in" or "out" keeps the previous record's text, or empty for the
                            // first record.
                            if (en.mode == "in")
                            {
                                setCheckInOutType = "In";
                            }
                            else if (en.mode == "out")
                            {
                                setCheckInOutType = "Out";
                            }

                            // Only empty coordinates are skipped. double.Parse uses the invariant
                            // culture and throws on text it cannot read.
                            if ((en.gpsLat != "") && (en.gpsLong != ""))
                            {
                                getPosition = new Position(double.Parse(en.gpsLat, CultureInfo.InvariantCulture), double.Parse(en.gpsLong, CultureInfo.InvariantCulture));
                            }

                            // A record with an empty datetime gets an empty time text.
                            if (en.datetime != "")
                            {
                                date = Utility.ToDateTimeFormat(en.datetime, false);
                            }

                            // The type decides the icon and where the address comes from. "mobile"
                            // uses the GPS location text, while "beacon" and "wifi" use the device
                            // name; any other type leaves both empty.
                            if (en.type == "mobile")
                            {
                                setIcon = "fa-map-marker";
                                address = en.gpsLocation;

                                // check Preset
                                if (!string.IsNullOrWhiteSpace(en.favoriteCode) && PresetAreaDatas != null && PresetAreaDatas.Count > 0 && PresetAreaDatas.Any(x => x.code == en.favoriteCode))
                                {
                                    // Any has already confirmed a match, so First cannot throw;
                                    // with duplicate codes, the first preset in the list wins.
                                    FavoriteAreaData presetArea = PresetAreaDatas.First(x => x.code == en.favoriteCode);
                                    setHasTitle = true;
                                    setTtitle = presetArea.name;
                                }

                            }
                            else if (en.type == "beacon")
                            {
                                setIcon = "fa-bluetooth";
                                address = en.deviceName;
                            }
                            else if (en.type == "wifi")
                            {
                                setIcon = "fa-wifi";
                                address = en.deviceName;
                            }

                            // check Project
                            string setPorjectName = string.Empty;
                            string setProjectCode = string.Empty;
                            if (!string.IsNullOrWhiteSpace(en.projectCode) && ProjectDatas != null && ProjectDatas.Count > 0 && ProjectDatas.Any(x => x.projectCode == en.projectCode))
                            {
                                // The first project with a matching code wins. With no match, code
                                // and name stay empty and ProjectNameFormatted shows "-".
                                ProjectData setProject = ProjectDatas.First(x => x.projectCode == en.projectCode);
                                setPorjectName = setProject.projectName;
                                setProjectCode = setProject.projectCode;
                            }


                            // HasProject follows the profile setting, not whether a project was
                            // found for this record.
                            temp.Add(new CheckInOutDataItem
                            {
                                HasTitle = setHasTitle,
                                CheckInOutTitle = setTtitle,
                                HasProject = App.ProfileData.useClockingProject,
                                ProjectCode = setProjectCode,
                                ProjectName = setPorjectName,
                                CheckInOutAddress = address,
                                CheckInOutPosition = getPosition,
                                CheckInOutType = setCheckInOutType,
                                CheckInOutTime = date,
                                CheckInOutImg = Utility.ImageBase64toImageSource(en.picture),
                                CheckInOutDetail = en.comment,
                                CheckInOutColor = checkInOut,
                                icon = setIcon,
                                en = en,
                            });
                        }
                        // The whole list is replaced with one notification. When appending, temp
                        // already holds the earlier rows followed by the new page.
                        CheckInOutList = temp;
                    }
                    // Both flags are cleared whether or not the request succeeded; the IsLoading
                    // setter also re-enables the buttons.
                    IsLoading = false; IsRefreshing = false;
                });
            });
        }

        #endregion
    }

    /// <summary>
    /// One row of the history list. Its plain auto-properties raise no change notification, so each
    /// row is built complete before the list is assigned.
    /// </summary>
    public class CheckInOutDataItem
    {
        public Position CheckInOutPosition { get; set; }
        public string CheckInOutType { get; set; }
        public Color CheckInOutColor { get; set; }
        public string CheckInOutTime { get; set; }
        public ImageSource CheckInOutImg { get; set; }
        public bool HasTitle { get; set; }
        public string CheckInOutTitle { get; set; }
        public bool HasProject { get; set; }
        public string ProjectCode { get; set; }
        public string ProjectName { get; set; }
        /// <summary>
        /// Joins code and name when either is present. Code "A1" and name "Site" give "A1 : Site",
        /// and code "A1" alone gives "A1 : ". When both are blank or null, it returns "-".
        /// </summary>
        public string ProjectNameFormatted
        {
            get
            {
                if(!string.IsNullOrWhiteSpace(ProjectCode) || !string.IsNullOrWhiteSpace(ProjectName))
                {
                    return string.Format("{0} : {1}", ProjectCode, ProjectName);
                }
                return "-";
            }
        }
        public string CheckInOutAddress { get; set; }
        public string CheckInOutDetail { get; set; }
        public string icon { get; set; }

        // whole data
        public MobileTAv4.API.MobileClockingData en { get; set; }
    }
}
