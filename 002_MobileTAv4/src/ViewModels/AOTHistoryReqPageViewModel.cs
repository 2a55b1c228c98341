/*
 * Drives a page listing requests for the employee in App.ProfileData, fetched from the approvals
 * service and turned into display rows with a status colour, a type icon and formatted date and
 * time ranges. The constructor chooses between a date-filtered and an unfiltered first load, based
 * on the range stored on App. Pull-to-refresh repeats the load, reusing that range only while
 * GetStartDate and GetEndDate are non-empty. GetRequestHistory awaits one page from the service,
 * then rebuilds RequestList on the main thread, while IsLoading, IsRefreshing and IsBusy track the
 * request. Opening either the hint panel or the filter panel closes the other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Views;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// Holds list, filter and panel state for the page; several setters also write other properties
    /// such as IsBusy or the display strings, so one assignment can change more than one binding.
    /// </summary>
    public class AOTHistoryReqPageViewModel : BaseViewModel
    {
        private bool _IsEnableBtn;
        /// <summary>
        /// Within this class it is set only by IsLoading, as its inverse, so buttons bound to it
        /// are off while a load runs.
        /// </summary>
        public bool IsEnableBtn
        {
            get { return _IsEnableBtn; }
            set { _IsEnableBtn = value; OnPropertyChanged("IsEnableBtn"); }
        }

        /// <summary>
        /// Starts at the current time, but GetStartDate stays unset until StartDate is assigned,
        /// because only the property setter formats the text.
        /// </summary>
        private DateTime _startDate = DateTime.Now;

        private DateTime _endDate = DateTime.Now;

        /// <summary>
        /// Bound commands, each assigned once in the constructor.
        /// </summary>
        public ICommand lstRequest_Refreshing { get; private set; }
        public ICommand ShowHint_Click { get; private set; }
        public ICommand FilterCommand { get; private set; }

        /// <summary>
        /// Image name showing whether a date filter is active; chosen in the constructor.
        /// </summary>
        private string _filterIcon;
        public string filterIcon
        {
            get { return _filterIcon; }
            set { _filterIcon = value; OnPropertyChanged("filterIcon"); }
        }


        private bool _ShowHintPanel;
        public bool ShowHintPanel
        {
            get { return _ShowHintPanel; }
            set { _ShowHintPanel = value; OnPropertyChanged("ShowHintPanel"); }
        }

        private bool _IsLoading;
        public bool IsLoading
        {
            get { return _IsLoading; }
            // Mirrors the value into IsBusy and its inverse into IsEnableBtn, so one assignment
            // starts or ends both the busy state and the button lock.
            set { _IsLoading = value; IsBusy = value; IsEnableBtn = !value; OnPropertyChanged("IsLoading"); }
        }

        /// <summary>
        /// Item count of the last page returned; the setter raises no change notification, so
        /// bindings do not see updates.
        /// </summary>
        private int _CheckCount = 0;
        public int CheckCount
        {
            get { return _CheckCount; }
            set { _CheckCount = value; }
        }

        private bool _IsFillter;
        public bool IsFillter
        {
            get { return _IsFillter; }
            // True after a search and false after a refresh; the setter also overwrites IsBusy, so
            // setting it false clears a busy state that IsLoading had raised.
            set { _IsFillter = value; IsBusy = value; OnPropertyChanged("IsFillter"); }
        }

        private string _GetStartDate;
        /// <summary>
        /// Display text for the start date; an empty string means no filter, and the refresh
        /// handler tests for exactly that.
        /// </summary>
        public string GetStartDate
        {
            get { return _GetStartDate; }
            set { _GetStartDate = value; OnPropertyChanged("GetStartDate"); }
        }

        private string _GetEndDate;
        public string GetEndDate
        {
            get { return _GetEndDate; }
            set { _GetEndDate = value; OnPropertyChanged("GetEndDate"); }
        }
        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get => _isRefreshing;
            set { _isRefreshing = value; OnPropertyChanged("IsRefreshing"); }
        }
        /// <summary>
        /// Setting the date also rewrites GetStartDate through Utility.ToDateFormat, keeping the
        /// value and its text in step.
        /// </summary>
        public DateTime StartDate
        {
            get => _startDate;
            set
            {
                _startDate = value;
                this.GetStartDate = Utility.ToDateFormat(_startDate);
                OnPropertyChanged("StartDate");
            }
        }
        public DateTime EndDate
        {
            get => _endDate;
            set
            {
                _endDate = value;
                this.GetEndDate = Utility.ToDateFormat(_endDate);
                OnPropertyChanged("EndDate");
            }
        }



        private List<AOTReqHistoryDataItem> _requestList;
        public List<AOTReqHistoryDataItem> RequestList
        {
            get
            {
                return _requestList;
            }
            set
            {
                _requestList = value;
                OnPropertyChanged("RequestList");
            }
        }

        private List<AOTReqHistoryDataItem> _requestListFillter;
        /// <summary>
        /// Raises no change notification; GetRequestHistory assigns it the same list instance as
        /// RequestList.
        /// </summary>
        public List<AOTReqHistoryDataItem> RequestListFillter
        {
            get
            {
                return _requestListFillter;
            }
            set
            {
                _requestListFillter = value;
            }
        }
        private bool _showFilter = false;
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
        /// A non-default date on App for either end counts as an active filter: the clear-filter
        /// icon is shown and a search runs with App's dates. Otherwise the unfiltered history loads
        /// with empty date strings.
        /// </summary>
        public AOTHistoryReqPageViewModel()
        {
            bool tmpHaveDate = false;
            ShowHint_Click = new Command(ShowHint_ClickEvent);
            lstRequest_Refreshing = new Command(lstRequest_RefreshingEvent);
            FilterCommand = new Command(FilterCommand_ClickedEvent);
            if (App.HistoryRequestStartDate != default(DateTime))
            {
                StartDate = App.HistoryRequestStartDate;
                tmpHaveDate = true;
            }
            if (App.HistoryRequestEndDate != default(DateTime))
            {
                EndDate = App.HistoryRequestEndDate;
                tmpHaveDate = true;
            }

            if (tmpHaveDate)
            {
                this.filterIcon = "DataClearFiltersicon.png";
                // Sets both texts from App's values even when only one of them was non-default,
                // overriding what the StartDate and EndDate setters wrote.
                GetStartDate = Utility.ToDateFormat(App.HistoryRequestStartDate);
                GetEndDate = Utility.ToDateFormat(App.HistoryRequestEndDate);
                btnSearch_ClickedEvent();
            }
            else
            {
                this.filterIcon = "DataFilledFiltericon.png";
                GetStartDate = "";
                GetEndDate = "";
                GetRequestHistory();
            }


        }

        /// <summary>
        /// Toggles the hint panel and always closes the filter panel first.
        /// </summary>
        private void ShowHint_ClickEvent()
        {
            ShowFilter = false;
            if (ShowHintPanel)
            {
                ShowHintPanel = false;
            }
            else
            {
                ShowHintPanel = true;
            }
        }

        /// <summary>
        /// Toggles the filter panel and always closes the hint panel first.
        /// </summary>
        private void FilterCommand_ClickedEvent()
        {
            ShowHintPanel = false;
            if (ShowFilter)
            {
                ShowFilter = false;
            }
            else
            {
                ShowFilter = true;
            }
        }

        /// <summary>
        /// Ignored while a load runs. Otherwise it closes the filter panel, clears the list and
        /// requests the first page bounded by App's dates, formatted as yyyyMMdd under en-US so the
        /// digits and calendar do not follow the device culture.
        /// </summary>
        public void btnSearch_ClickedEvent()
        {
            if (!IsLoading)
            {
                ShowFilter = false;
                IsFillter = true;
                RequestList = new List<AOTReqHistoryDataItem>();

                GetRequestHistory(false, App.HistoryRequestStartDate.ToString("yyyyMMdd", new CultureInfo("en-US")), App.HistoryRequestEndDate.ToString("yyyyMMdd", new CultureInfo("en-US")));
            }
        }
        /// <summary>
        /// If a load is already running, the refresh only drops the spinner. Otherwise the list is
        /// cleared and reloaded from the first page, passing App's dates only when both display
        /// strings are non-empty, so an unfiltered list refreshes unfiltered.
        /// </summary>
        private void lstRequest_RefreshingEvent()
        {
            if (!IsLoading)
            {
                string getStartDate = "";
                string getEndDate = "";
                IsRefreshing = true;
                IsFillter = false;
                RequestList = new List<AOTReqHistoryDataItem>();
                if (GetStartDate != "" && GetEndDate != "")
                {
                    getStartDate = App.HistoryRequestStartDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                    getEndDate = App.HistoryRequestEndDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                }
                GetRequestHistory(false, getStartDate, getEndDate);
            }
            else
            {
                IsRefreshing = false;
            }

        }

        /// <summary>
        /// Declared async void, so callers cannot await it or see when the rows arrive. Paging
        /// values are sent as strings, and a plain call asks for skip "1" and take "20".
        /// </summary>
        public async void GetRequestHistory(bool addData = false, string startDate = "", string endDate = "")
        {
            // During pull-to-refresh the list's own spinner shows progress, so IsLoading, and with
            // it IsBusy and the button lock, is not raised.
            if (!this.IsRefreshing)
            {
                this.IsLoading = true;
            }

            Color getColor = new Color();

            string skip = "1";
            string take = "20";
            string displayStartDate = string.Empty;
            string displayEndDate = string.Empty;
            string displayDate = string.Empty;
            string displayTime = string.Empty;

            string getIcon = string.Empty;

            ResponseObject responseTeamMember = new ResponseObject();
            List<AOTReqHistoryDataItem> tmpList = new List<AOTReqHistoryDataItem>();
            // With addData, the rows already shown are kept at the front of the new list and the
            // next range is requested.
            if (addData)
            {
                tmpList.AddRange(RequestList);
                RequestListFillter.AddRange(RequestList);
                // Example: with 20 rows loaded, skip becomes "21" and take becomes "40".
                skip = (tmpList.Count + 1).ToString();
                take = (tmpList.Count + 20).ToString();
            }

            responseTeamMember = await MobileTA_API_Service.GetApprovals_by_EmployeeId(App.ProfileData.employeeId, skip, take, startDate: startDate, endDate: endDate, IncludeSelfMe: "yes");
            // Rows are built only when the main page is a MainPage whose Detail navigation page
            // still shows AOTHistoryReqPage; otherwise nothing below runs.
            if (Application.Current.MainPage is Views.MainPage mp)
            {
                if (mp.Detail is NavigationPage np && np.CurrentPage is Views.AOTHistoryReqPage)
                {
                    // Properties bound to the view are changed on the main thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // A response with no data clears the loading and refreshing flags but
                        // leaves the list as it was.
                        if (responseTeamMember.Data == null)
                        {
                            this.IsLoading = false;
                            IsRefreshing = false;
                            return;
                        }
                        // Records how many items this response held, not counting any rows kept
                        // from earlier pages.
                        CheckCount = ((List<ApprovalData>)responseTeamMember.Data).Count;
                        

                        foreach (var item in (List<ApprovalData>)responseTeamMember.Data)
                        {
                            displayStartDate = string.Empty;
                            displayEndDate = string.Empty;
                            displayStartDate = Utility.ToDateFormat(item.fromDate);
                            displayEndDate = Utility.ToDateFormat(item.toDate);

                            // Status text picks the row colour; only "allow" is compared ignoring
                            // case, while the other statuses must match exactly.
                            if (item.proceedStatus == "Reject")
                            {
                                getColor = Color.FromHex("A00000");
                            }
                            else if (item.proceedStatus == "Request")
                            {
                                getColor = Color.FromHex("0078D3");
                            }
                            else if (item.proceedStatus == "Approve")
                            {
                                getColor = Color.FromHex("019F2A");
                            }
                            else if (item.proceedStatus == "Cancel")
                            {
                                getColor = Color.Gray;
                            }
                            else if (item.proceedStatus.ToLower() == "allow")
                            {
                                getColor = Color.FromHex("20D4C5");
                            }


                            // TypeLowercase selects a Font Awesome icon name for each request
                            // type.
                            if (item.TypeLowercase == "leave")
                            {
                                getIcon = "fa-university";
                            }
                            else if (item.TypeLowercase == "onsite")
                            {
                                getIcon = "fa-briefcase";
                            }
                            else if (item.TypeLowercase == "entry")
                            {
                                getIcon = "fa-id-card-o";
                            }
                            else if (item.TypeLowercase == "overtime")
                            {
                                getIcon = "fa-clock-o";
                            }

                            // A single date is shown when both ends format the same or when only
                            // the start exists; differing ends are joined as "start - end".
                            if (displayEndDate != "")
                            {
                                displayDate = displayStartDate;
                                if (displayStartDate != displayEndDate)
                                {
                                    displayDate = displayStartDate + " - " + displayEndDate;
                                }
                            }
                            else if (displayStartDate != "")
                            {
                                displayDate = displayStartDate;
                            }

                            // Times follow the same rule, formatted as HH:mm; an empty toTime
                            // shows only the start time.
                            if (item.toTime != "")
                            {
                                displayTime = Utility.ToTimeFormat(item.fromTime, "HH:mm");
                                if (item.fromTime != item.toTime)
                                {
                                    displayTime = Utility.ToTimeFormat(item.fromTime, "HH:mm") + " - " + Utility.ToTimeFormat(item.toTime, "HH:mm");
                                }
                            }
                            else
                            {
                                displayTime = Utility.ToTimeFormat(item.fromTime, "HH:mm");
                            }

                            tmpList.Add(new AOTReqHistoryDataItem
                            {
                                SetColor = getColor,
                                Icon = getIcon,
                                ApproveDate = item.proceedStatusDate,
                                RequestDate = item.requestDate,
                                RequestStatus = item.proceedStatus,
                                DisplayTime = displayTime,
                                DisplayDate = displayDate,
                                RequestStartDate = Utility.ToDateFormat(item.fromDate),
                                RequestEndDate = Utility.ToDateFormat(item.toDate),

                                selectedItem = item
                            });
                        }

                        // Both properties end up referring to the same list, and the RequestList
                        // assignment raises the change that redraws the view.
                        RequestList = tmpList;
                        RequestListFillter = tmpList;
                        // Cleared only after the rows are in place, so the busy state and button
                        // lock last until the list is filled.
                        this.IsLoading = false;
                        IsRefreshing = false;
                    });
                }
            }
        }

    }

    /// <summary>
    /// Row model for one request; GetRequestHistory fills the colour, icon, status, dates and
    /// display strings, and keeps the source ApprovalData in selectedItem for DisplayTitle.
    /// </summary>
    public class AOTReqHistoryDataItem
    {
        public Color SetColor { get; set; }

        public string EntryType { get; set; }

        public string ApproveDate { get; set; }

        public string ApproveBy { get; set; }

        public string RequestTo { get; set; }

        public string RequestName { get; set; }

        public string RequestDate { get; set; }
        public string Icon { get; set; }

        public ImageSource ImageMember { get; set; }

        public string Position { get; set; }

        public string LeaveType { get; set; }
        public string RequestStatus { get; set; }
        public string RequestStartDate { get; set; }
        public string DisplayDate { get; set; }
        public string DisplayTime { get; set; }
        /// <summary>
        /// Reformats RequestStartDate when it parses under en-US rules; otherwise it returns the
        /// literal text dd/MM/yyyy as a placeholder.
        /// </summary>
        public string DisplayRequestStartDate
        {
            get
            {
                bool IsValidDate = DateTime.TryParse(RequestStartDate, new CultureInfo("en-US"), DateTimeStyles.None, out DateTime resultDate);
                if (IsValidDate)
                {
                    return Utility.ToDateFormat(RequestStartDate);
                }
                return "dd/MM/yyyy";
            }
        }
        /// <summary>
        /// Picks the title by request type, lowercased from selectedItem.TypeUppercase. When the
        /// profile language is th-TH the Thai text is returned, and leave requests show the leave
        /// type name in the matching language. Unknown types show "...".
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                switch (selectedItem.TypeUppercase.ToLower())
                {
                    case "onsite":
                        if (MobileTAv4.App.ProfileData.language == "th-TH")
                        {
                            return "การปฏิบัติงานนอกสถานที่";
                        }
                        else
                        {
                            return "Onsite";
                        }
                    case "leave":
                        if (MobileTAv4.App.ProfileData.language == "th-TH")
                        {
                            return selectedItem.leaveTypeNameTh;
                        }
                        else
                        {
                            return selectedItem.leaveTypeName;
                        }
                    case "overtime":
                        if (MobileTAv4.App.ProfileData.language == "th-TH")
                        {
                            return "การทำงานล่วงเวลา";
                        }
                        else
                        {
                            return "OverTime";
                        }
                    case "entry":
                        if (MobileTAv4.App.ProfileData.language == "th-TH")
                        {
                            return "บันทึกเวลา";
                        }
                        else
                        {
                            return "Entry";
                        }
                    default:
                        return "...";
                }
            }
        }
        /// <summary>
        /// Same parse-or-placeholder rule as DisplayRequestStartDate, applied to RequestDate.
        /// </summary>
        public string DisplayRequestTime
        {
            get
            {
                bool IsValidDate = DateTime.TryParse(RequestDate, new CultureInfo("en-US"), DateTimeStyles.None, out DateTime resultDate);
                if (IsValidDate)
                {
                    return Utility.ToDateFormat(RequestDate);
                }
                return "dd/MM/yyyy";
            }
        }
        public string RequestEndDate { get; set; }
        public string EntryDate { get; set; }
        public string InOutType { get; set; }
        public bool IncludeHoliday { get; set; }
        public string ProjectCode { get; set; }
        public string ProjectName { get; set; }
        public string OnsiteLocation { get; set; }
        public string Detail { get; set; }
        public ImageSource ImageTakeLeave { get; set; }

        public ApprovalData selectedItem { get; set; }
    }

}
