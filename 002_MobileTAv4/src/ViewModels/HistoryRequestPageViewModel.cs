/*
 * Loads the user's request history from MobileTA_API_Service.GetApprovals_by_EmployeeId and turns
 * each ApprovalData record into a RequestHistoryDataItem with a colour, an icon and date and time
 * text for display. The constructor, the search method and the pull-to-refresh command all end in
 * GetRequestHistory. They pass a date range taken from App.HistoryRequestStartDate and
 * App.HistoryRequestEndDate as yyyyMMdd strings, or empty strings when no range is set. The
 * IsLoading, IsRefreshing and IsFillter flags are shared by these paths and also drive IsBusy and
 * IsEnableBtn. Results are applied on the main thread, and only while HistoryRequestPage is the
 * current page in the MainPage detail navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Input;
using Xamarin.Forms;

using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Views;

using static MobileTAv4.API.MobileTA_API_Service;

namespace MobileTAv4.ViewModels
{
    public class HistoryRequestPageViewModel : BaseViewModel
    {
        /// <summary>
        /// The constructor creates each of these commands once, and the view binds to them; they
        /// have private setters, so they are never replaced afterwards.
        /// </summary>
        public ICommand lstRequest_Refreshing { get; private set; }
        public ICommand ShowHint_Click { get; private set; }
        public ICommand FilterCommand { get; private set; }

        bool _IsEnableBtn;
        public bool IsEnableBtn
        { get { return _IsEnableBtn; } set { _IsEnableBtn = value; OnPropertyChanged("IsEnableBtn"); } }

        string _filterIcon;
        public string filterIcon
        { get { return _filterIcon; } set { _filterIcon = value; OnPropertyChanged("filterIcon"); } }

        bool _ShowHintPanel;
        public bool ShowHintPanel
        { get { return _ShowHintPanel; } set { _ShowHintPanel = value; OnPropertyChanged("ShowHintPanel"); } }

        bool _IsLoading;
        /// <summary>
        /// One assignment here updates four bound values: IsBusy follows the flag, and IsEnableBtn
        /// is its inverse, so buttons are disabled while a load is running.
        /// </summary>
        public bool IsLoading
        { get { return _IsLoading; } set { _IsLoading = value; IsBusy = value; IsEnableBtn = !value; OnPropertyChanged("IsLoading"); } }

        int _CheckCount;
        /// <summary>
        /// Set to the number of records in the last response that had data; the view is not
        /// notified when it changes.
        /// </summary>
        public int CheckCount
        { get { return _CheckCount; } set { _CheckCount = value; } }


        bool _IsFillter;
        /// <summary>
        /// True after a filtered search starts and false after a pull-to-refresh; it also writes
        /// IsBusy, so it can override the value that IsLoading set.
        /// </summary>
        public bool IsFillter
        { get { return _IsFillter; } set { _IsFillter = value; IsBusy = value; OnPropertyChanged("IsFillter"); } }

        string _GetStartDate;
        public string GetStartDate
        { get { return _GetStartDate; } set { _GetStartDate = value; OnPropertyChanged("GetStartDate"); } }

        string _GetEndDate;
        public string GetEndDate
        { get { return _GetEndDate; } set { _GetEndDate = value; OnPropertyChanged("GetEndDate"); } }

        bool _isRefreshing;
        public bool IsRefreshing
        { get { return _isRefreshing; } set { _isRefreshing = value; OnPropertyChanged("IsRefreshing"); } }

        DateTime _startDate = DateTime.Now;
        /// <summary>
        /// Assigning a date also rewrites GetStartDate, which holds the text shown to the user and
        /// the emptiness test used by the refresh handler.
        /// </summary>
        public DateTime StartDate
        {
            get { return _startDate; }
            set
            {
                _startDate = value;
                GetStartDate = Utility.ToDateFormat(_startDate);
                OnPropertyChanged("StartDate");
            }
        }

        DateTime _endDate = DateTime.Now;
        /// <summary>
        /// Mirrors StartDate by keeping GetEndDate in step with the new value.
        /// </summary>
        public DateTime EndDate
        {
            get { return _endDate; }
            set
            {
                _endDate = value;
                GetEndDate = Utility.ToDateFormat(_endDate);
                OnPropertyChanged("EndDate");
            }
        }

        List<RequestHistoryDataItem> _requestList;
        public List<RequestHistoryDataItem> RequestList
        { get { return _requestList; } set { _requestList = value; OnPropertyChanged("RequestList"); } }

        List<RequestHistoryDataItem> _requestListFillter;
        /// <summary>
        /// After a completed load this holds the same list instance as RequestList, because both
        /// are assigned tmpList.
        /// </summary>
        public List<RequestHistoryDataItem> RequestListFillter
        { get { return _requestListFillter; } set { _requestListFillter = value; } }

        bool _showFilter;
        public bool ShowFilter { get { return _showFilter; } set { _showFilter = value; OnPropertyChanged("ShowFilter"); } }

        /// <summary>
        /// Chooses the first load: a date-filtered search when either global date is set, otherwise
        /// an unfiltered load of the first page.
        /// </summary>
        public HistoryRequestPageViewModel()
        {
            bool hasFilter = false;

            ShowHint_Click = new Command(ShowHint_ClickEvent);
            lstRequest_Refreshing = new Command(lstRequest_RefreshingEvent);
            FilterCommand = new Command(FilterCommand_ClickedEvent);

            //check if have global filter date .
            if (App.HistoryRequestStartDate != default(DateTime))
            {
                StartDate = App.HistoryRequestStartDate;
                hasFilter = true;
            }

            if (App.HistoryRequestEndDate != default(DateTime))
            {
                EndDate = App.HistoryRequestEndDate;
                hasFilter = true;
            }

            if (hasFilter)
            {
                // The icon shows which state the filter button is in: the clear-filter image while
                // a range is active, the plain filter image otherwise.
                filterIcon = "DataClearFiltersicon.png";
                // These reformat the App dates directly, overwriting the text that the StartDate
                // and EndDate setters wrote just above.
                GetStartDate = Utility.ToDateFormat(App.HistoryRequestStartDate);
                GetEndDate = Utility.ToDateFormat(App.HistoryRequestEndDate);

                btnSearch_ClickedEvent();
            }
            else
            {
                filterIcon = "DataFilledFiltericon.png";
                // Empty text here makes lstRequest_RefreshingEvent send no date range on a later
                // refresh.
                GetStartDate = "";
                GetEndDate = "";

                GetRequestHistory(false, "", "");
            }

        }

        /// <summary>
        /// Toggles the hint panel and always closes the filter panel, so at most one of the two
        /// panels is open.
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
        /// Mirror of ShowHint_ClickEvent: toggles the filter panel and closes the hint panel.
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
        /// Ignored while a load is running, so repeated taps do not start overlapping requests.
        /// </summary>
        public void btnSearch_ClickedEvent()
        {
            if (IsLoading == false)
            {
                ShowFilter = false;

                IsFillter = true;
                // The list is cleared before the request, so the old results vanish while the
                // filtered ones load.
                RequestList = new List<RequestHistoryDataItem>();

                // The en-US culture pins the yyyyMMdd text to Gregorian years whatever the device
                // culture is; for example, a start date of 5 March gives "20xx0305".
                GetRequestHistory(false, App.HistoryRequestStartDate.ToString("yyyyMMdd", new CultureInfo("en-US")), App.HistoryRequestEndDate.ToString("yyyyMMdd", new CultureInfo("en-US")));
            }
        }

        /// <summary>
        /// If a load is already running, the refresh spinner is turned off at once and no new
        /// request is sent.
        /// </summary>
        private void lstRequest_RefreshingEvent()
        {
            if (!IsLoading)
            {
                string s_startDate = "";
                string s_endDate = "";

                // IsRefreshing must be true before GetRequestHistory runs, so that call skips
                // setting IsLoading and the list's own spinner is shown instead.
                IsRefreshing = true;

                IsFillter = false;
                RequestList = new List<RequestHistoryDataItem>();

                // A range is sent only when both date texts are non-empty; if either is empty, the
                // full unfiltered history is requested.
                if (GetStartDate != "" && GetEndDate != "")
                {
                    s_startDate = App.HistoryRequestStartDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                    s_endDate = App.HistoryRequestEndDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
                }

                GetRequestHistory(false,s_startDate,s_endDate);
            }
            else
            {
                IsRefreshing = false;
            }
        }

        /// <summary>
        /// Fetches one page of up to 20 records and builds display items from them. When addData is
        /// true, the new page is appended to a copy of the current RequestList; otherwise it
        /// replaces it.
        /// </summary>
        public async void GetRequestHistory(bool addData = false, string startDate = "", string endDate = "")
        {
            Color getColor = default(Color);
            List<string> hasDate = new List<string>();

            // A pull-to-refresh already shows its own indicator, so IsLoading, and with it IsBusy
            // and the disabled buttons, is set only for other loads.
            if (!IsRefreshing)
            {
                IsLoading = true;
            }

            // The server is asked for a 1-based inclusive record range; the first page is records
            // 1 to 20.
            string intStart = "1";
            string intEnd = "20";

            string displayStartDate = string.Empty;
            string displayEndDate = string.Empty;
            string displayDate = string.Empty;
            string displayTime = string.Empty;
            string getIcon = string.Empty;

            var responseTeamMember = new ResponseObject();

            var tmpList = new List<RequestHistoryDataItem>();

            var tmpList2 = new List<RequestHistoryDataItem>();

            if (addData)
            {
                tmpList.AddRange(RequestList);

                RequestListFillter.AddRange(RequestList);

                // Paging example: with 20 items already loaded, intStart becomes "21" and intEnd
                // becomes "40".
                intStart = (tmpList.Count + 1).ToString();
                intEnd = (tmpList.Count + 20).ToString();
            }


            // Only the employee id, the paging range, the two dates and the final "yes" argument
            // are filled in; every other filter is an empty string.
            responseTeamMember = await GetApprovals_by_EmployeeId(App.ProfileData.employeeId, intStart, intEnd, "", "", startDate, endDate, "", "", "", "", "", "", "yes");

            // The response is used only if the user is still on HistoryRequestPage inside a
            // MainPage navigation stack; otherwise it is dropped and no flags are reset here.
            if (Xamarin.Forms.Application.Current.MainPage is MainPage)
            {
                var navigationPage = ((MainPage)Xamarin.Forms.Application.Current.MainPage).Detail as NavigationPage;

                if (navigationPage != null && navigationPage.CurrentPage is HistoryRequestPage)
                {
                    // The bound properties are changed on the UI thread, because the await may
                    // resume on another thread.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        if (responseTeamMember.Data == null)
                        {
                            // With no data, only IsLoading and IsRefreshing are cleared, and the
                            // current list is left as it is.
                            IsLoading = false;
                            IsRefreshing = false;
                        }
                        else
                        {
                            // Data is an object on ResponseObject and is cast to
                            // List<ApprovalData> here; a payload of any other type would throw at
                            // this cast.
                            CheckCount = ((List<ApprovalData>)responseTeamMember.Data).Count;

                            foreach (var item in (List<ApprovalData>)responseTeamMember.Data)
                            {
                                displayStartDate = string.Empty;
                                displayEndDate = string.Empty;

                                displayStartDate = Utility.ToDateFormat(item.fromDate);
                                displayEndDate = Utility.ToDateFormat(item.toDate);

                                // getColor and getIcon are declared outside the loop, so a status
                                // or type not listed keeps the value from the previous item, or
                                // the default for the first item.
                                switch (item.proceedStatus)
                                {
                                    case "Reject":
                                        getColor = Color.FromHex("A00000");
                                        break;
                                    case "Request":
                                        getColor = Color.FromHex("0078D3");
                                        break;
                                    case "Approve":
                                        getColor = Color.FromHex("019F2A");
                                        break;
                                    case "Cancel":
                                        getColor = Color.Gray;
                                        break;
                                }

                                switch (item.TypeLowercase)
                                {
                                    case "leave":
                                        getIcon = "fa-university";
                                        break;
                                    case "onsite":
                                        getIcon = "fa-briefcase";
                                        break;
                                    case "entry":
                                        getIcon = "fa-id-card-o";
                                        break;
                                    case "overtime":
                                        getIcon = "fa-clock-o";
                                        break;
                                }

                                // Example: with fromDate and toDate both formatting to the same
                                // day, DisplayDate is that one day; if they differ, it is "start -
                                // end". With no end date, the start alone is used, and if both are
                                // empty, the text from the previous item stays.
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

                                // Times follow the same rule as dates: a single HH:mm when there
                                // is no end time or the two times match, and "from - to"
                                // otherwise.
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



                                // Only the fields the list shows are filled; selectedItem keeps
                                // the raw ApprovalData for DisplayTitle and for any later use of
                                // the item.
                                tmpList.Add(new RequestHistoryDataItem { 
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

                            // RequestList is replaced with the new list rather than changed in
                            // place, so the bound list view gets a property change and redraws.
                            RequestList = tmpList;
                            RequestListFillter = tmpList;
                            IsLoading = false;

                            IsRefreshing = false;
                        }
                    });
                }
            }
        }
    }

    /// <summary>
    /// Display row for one history request; GetRequestHistory fills only some of these properties,
    /// and the rest keep their defaults.
    /// </summary>
    public class RequestHistoryDataItem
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

        public string RequestEndDate { get; set; }



        public string EntryDate { get; set; }

        public string InOutType { get; set; }
        public bool IncludeHoliday { get; set; }

        public string ProjectCode { get; set; }

        public string ProjectName { get; set; }

        public string OnsiteLocation { get; set; }
        public string Detail { get; set; }
        public ImageSource ImageTakeLeave { get; set; }



        /// <summary>
        /// Returns the formatted start date only when it parses under en-US rules; otherwise it
        /// returns the literal pattern text "dd/MM/yyyy".
        /// </summary>
        public string DisplayRequestStartDate
        {
            get
            {
                DateTime tmpOut;

                if (DateTime.TryParse(RequestStartDate, new CultureInfo("en-US"), DateTimeStyles.None, out tmpOut))
                {
                    return Utility.ToDateFormat(RequestStartDate);
                }
                else
                {
                    return "dd/MM/yyyy";
                }
            }
        }

        /// <summary>
        /// Despite its name, this yields the request date run through ToDateFormat, with the same
        /// fallback to the pattern text.
        /// </summary>
        public string DisplayRequestTime
        {
            get
            {
                DateTime tmpOut;

                if (DateTime.TryParse(RequestDate, new CultureInfo("en-US"), DateTimeStyles.None, out tmpOut))
                {
                    return Utility.ToDateFormat(RequestDate);
                }
                else
                {
                    return "dd/MM/yyyy";
                }
            }
        }

        /// <summary>
        /// The title depends on the request type and on App.ProfileData.language: th-TH gets fixed
        /// localized strings, and any other language gets English. Leave requests use the leave
        /// type name from the record, and an unknown type shows "...".
        /// </summary>
        public string DisplayTitle
        {
            get
            {
                // selectedItem must be set before this is read, or the switch throws a
                // NullReferenceException.
                switch (selectedItem.TypeUppercase.ToLower())
                {
                    case "onsite":
                        if (App.ProfileData.language == "th-TH")
                        {
                            return "การปฏิบัติงานนอกสถานที่";
                        } else
                        {
                            return "Onsite";
                        }
                    case "leave":
                        if (App.ProfileData.language == "th-TH")
                        {
                            return selectedItem.leaveTypeNameTh;
                        }
                        else
                        {
                            return selectedItem.leaveTypeName;
                        }
                    case "overtime":
                        if (App.ProfileData.language == "th-TH")
                        {
                            return "การทำงานล่วงเวลา";
                        } else
                        {
                            return "OverTime";
                        }
                    case "entry":
                        if (App.ProfileData.language == "th-TH")
                        {
                            return "บันทึกเวลา";
                        } else
                        {
                            return "Entry";
                        }
                    default:
                        return "...";
                }
                

                
            }
        }

        public ApprovalData selectedItem { get; set; }
    }
}
