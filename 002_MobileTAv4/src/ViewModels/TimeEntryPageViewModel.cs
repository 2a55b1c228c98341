/*
 * Drives a clock-in and clock-out page. It loads the employee's approvers and entry types from the
 * API, shows a live clock that ticks from the server's time, and posts a single in or out entry.
 * The clock has two modes, held in IsUseTimeAuto. In auto mode, timer() fetches server time and a
 * 500 ms loop advances ServerTime. In manual mode, the EntryDate and EntryTime setters (when
 * FlagDate or FlagTime is on) stop the loop and show the picked values. Loops are stopped through
 * the shared cancellation field, and the click handler reads whichever mode is active to build the
 * entry's date and time strings.
 */
using MobileTAv4.API;

using MobileTAv4.Models;

using System;

using System.Collections.Generic;

using System.Globalization;

using System.Linq;

using System.Threading;

using System.Threading.Tasks;

using System.Windows.Input;

using Xamarin.Forms;



namespace MobileTAv4.ViewModels
{
    public class TimeEntryPageViewModel : BaseViewModel
    {

        private string _managerName;
        /// <summary>
        /// Shared stop signal for the running clock loop. timer(false) replaces it and cancels the
        /// old one, while each loop keeps the source that was current when it started.
        /// </summary>
        private CancellationTokenSource cancellation;
        /// <summary>
        /// Bound to StartTimer, which moves the page from manual mode back to the auto clock.
        /// </summary>
        public ICommand Refresh_Click { private set; get; }
        public ICommand btnClockIn_Clicked { private set; get; }
        public ICommand btnClockOut_Clicked { private set; get; }
        /// <summary>
        /// Every approver's display name, one per line, as built by GetManagers.
        /// </summary>
        private string _AllmanagerName;
        public string ManagerName 
        {
            get 
            { 
                return _managerName; 
            } 
            set 
            {
                _managerName = value;
                OnPropertyChanged(nameof(ManagerName));
            }
        }
        public string AllManagerName
        {
            get
            {
                return _AllmanagerName;
            }
            set
            {
                _AllmanagerName = value;
                OnPropertyChanged(nameof(AllManagerName));
            }
        }
        
        private bool _IsLoading;
        /// <summary>
        /// Setting this also sets the base class IsBusy, so both flags match whenever they change
        /// through here.
        /// </summary>
        public bool IsLoading 
        {
            get 
            { 
            return _IsLoading; 
            }
            set 
            { 
                _IsLoading = value; 
                IsBusy = value; 
                OnPropertyChanged(nameof(IsLoading)); 
            }
        }

        /// <summary>
        /// Plain bound visibility flags that only store and notify; of these, only ProjectVisible
        /// is assigned within this class.
        /// </summary>
        private bool _DateSelectVisible;
        public bool DateSelectVisible
        {
            get
            {
                return _DateSelectVisible;
            }
            set
            {
                _DateSelectVisible = value;
                OnPropertyChanged(nameof(DateSelectVisible));
            }
        }

        private bool _ProjectVisible;
        public bool ProjectVisible
        {
            get
            {
                return _ProjectVisible;
            }
            set
            {
                _ProjectVisible = value;
                OnPropertyChanged(nameof(ProjectVisible));
            }
        }

        private bool _DateAutoVisible = true;
        public bool DateAutoVisible
        {
            get
            {
                return _DateAutoVisible;
            }
            set
            {
                _DateAutoVisible = value;
                OnPropertyChanged(nameof(DateAutoVisible));
            }
        }

        private bool _TimeAutoVisible = true;
        public bool TimeAutoVisible
        {
            get
            {
                return _TimeAutoVisible;
            }
            set
            {
                _TimeAutoVisible = value;
                OnPropertyChanged(nameof(TimeAutoVisible));
            }
        }

        private bool _TimeSelectVisible;
        public bool TimeSelectVisible
        {
            get
            {
                return _TimeSelectVisible;
            }
            set
            {
                _TimeSelectVisible = value;
                OnPropertyChanged(nameof(TimeSelectVisible));
            }
        }

        private bool _IsUseTimeAuto = true;
        /// <summary>
        /// Selects the clock mode read by timer, StartTimer and the click handler. It raises no
        /// change notification, and every call to timer overwrites it.
        /// </summary>
        public bool IsUseTimeAuto 
        {
            get
            {
                return _IsUseTimeAuto;
            }
            set
            {
                _IsUseTimeAuto = value;
            }
        }

        private int _getCountManager;
        public int GetCountManager 
        {
            get
            { return _getCountManager; }
            set
            {
                _getCountManager = value;
            }
        }

        private List<ListDataItem> _entryTypes;
        /// <summary>
        /// Assigning a non-empty list also selects its first item; an empty or null list leaves the
        /// previous SelectedEntryType in place.
        /// </summary>
        public List<ListDataItem> EntryTypes 
        {
            get { return _entryTypes; }
            set
            {
                _entryTypes = value;
                if (_entryTypes != null && _entryTypes.Count > 0)
                {
                    SelectedEntryType = _entryTypes.FirstOrDefault();
                }
                OnPropertyChanged(nameof(EntryTypes));
            }
        }

        private string _Detail;
        public string Detail 
        { 
            get { return _Detail; }
            set { _Detail = value; OnPropertyChanged(nameof(Detail)); }
        }

        private string _FulldayAuto;
        /// <summary>
        /// Bracketed day label such as "( Monday )", or the Thai label when the profile language is
        /// th-TH.
        /// </summary>
        public string FulldayAuto 
        {
            get
            {
                return _FulldayAuto;
            }
            set
            {
                _FulldayAuto = value;
                OnPropertyChanged(nameof(FulldayAuto));
            }
        }

        private string _DateAuto;
        public string DateAuto
        {
            get
            {
                return _DateAuto;
            }
            set
            {
                _DateAuto = value;
                OnPropertyChanged(nameof(DateAuto));
            }
        }
        private string _TimeAuto;
        public string TimeAuto
        {
            get
            {
                return _TimeAuto;
            }
            set
            {
                _TimeAuto = value;
                OnPropertyChanged(nameof(TimeAuto));
            }
        }

        private string _TimeAutoH;
        /// <summary>
        /// Hour text shown to the left of the blinking colon; TimeAutoM holds the minute text on
        /// its right.
        /// </summary>
        public string TimeAutoH
        {
            get
            {
                return _TimeAutoH;
            }
            set
            {
                _TimeAutoH = value;
                OnPropertyChanged(nameof(TimeAutoH));
            }
        }

        private string _TimeAutoM;
        public string TimeAutoM
        {
            get
            {
                return _TimeAutoM;
            }
            set
            {
                _TimeAutoM = value;
                OnPropertyChanged(nameof(TimeAutoM));
            }
        }

        private ProjectData _selectedProject;
        public ProjectData SelectedProject
        {
            get { return _selectedProject; }
            set
            { 
                _selectedProject = value;
                OnPropertyChanged(nameof(SelectedProject));
            }
        }

        private bool _ShowColon;
        /// <summary>
        /// The clock loop flips this every 500 ms so the colon blinks, and it is forced true
        /// whenever the clock stops or a time is picked.
        /// </summary>
        public bool ShowColon
        {
            get
            {
                return _ShowColon;
            }
            set
            {
                _ShowColon = value;
                OnPropertyChanged(nameof(ShowColon));
            }
        }


        private ListDataItem _selectedEntryType;
        public ListDataItem SelectedEntryType 
        {
            get { return _selectedEntryType; }
            set
            {
                _selectedEntryType = value;
                OnPropertyChanged(nameof(SelectedEntryType)); 
            }
        }

        private List<CheckPointType> _checkPointTypes;
        /// <summary>
        /// Like EntryTypes, a non-empty list selects its first item.
        /// </summary>
        public List<CheckPointType> CheckPointTypes
        {
            get { return _checkPointTypes; }
            set
            {
                _checkPointTypes = value;
                if (_checkPointTypes != null && _checkPointTypes.Count > 0)
                {
                    SelectedCheckPointType = _checkPointTypes.FirstOrDefault();
                }
                OnPropertyChanged(nameof(CheckPointTypes));
            }
        }

        private CheckPointType _selectedCheckPointType;
        public CheckPointType SelectedCheckPointType
        {
            get { return _selectedCheckPointType; }
            set
            {
                _selectedCheckPointType = value;
                OnPropertyChanged(nameof(SelectedCheckPointType));
            }
        }


        private bool _FlagTime;
        /// <summary>
        /// When true, setting EntryTime switches the clock to manual mode and shows the picked
        /// time. It raises no notification, and this class only reads it.
        /// </summary>
        public bool FlagTime 
        {
            get { return _FlagTime; }
            set { _FlagTime = value; }
        
        }

        private bool _FlagDate;
        /// <summary>
        /// When true, setting EntryDate switches the clock to manual mode and shows the picked
        /// date.
        /// </summary>
        public bool FlagDate 
        {
            get { return _FlagDate; }
            set { _FlagDate = value; }
        
        }



        private DateTime _ServerTime;
        /// <summary>
        /// Current clock value in auto mode. It is seeded from the server and advanced one second
        /// for every two loop ticks.
        /// </summary>
        public DateTime ServerTime
        {
            get 
            { 
                return _ServerTime; 
            }
            set 
            {
                _ServerTime = value;
                OnPropertyChanged(nameof(ServerTime));
            }
        }

        private DateTime _entryDate;
        public DateTime EntryDate
        {
            get
            {
                return _entryDate;
            }
            set
            {
                _entryDate = value;
                // timer(false) runs first because it resets DateAuto and FulldayAuto to the
                // device's today; the next two lines then replace them with the picked date.
                if (FlagDate == true)
                {
                    timer(false);
                    DateAuto = Helpers.Utility.ToDateFormat(value);
                    FulldayAuto = "( " + ChangeLanguageDay(value.DayOfWeek.ToString(), App.ProfileData.language) + " )";
                }
                OnPropertyChanged(nameof(EntryDate));
            }
        }

        private TimeSpan _entryTime;
        public TimeSpan EntryTime
        {
            get
            {
                return _entryTime;
            }
            set
            {
                _entryTime = value;
                if (FlagTime == true)
                {
                    // For a TimeSpan, "hh" is the hours component, so 13:05:00 gives "13:05:00"
                    // here rather than a 12-hour value.
                    TimeAuto = value.ToString("hh") + ":" + value.ToString("mm") + ":" + value.ToString("ss");
                    timer(false);
                    TimeAutoH = value.ToString("hh");
                    TimeAutoM = value.ToString("mm");
                    ShowColon = true;
                    // Re-running the date setter is needed because timer(false) just reset the
                    // date labels to today. With FlagDate on, this restores the picked date's
                    // labels.
                    EntryDate = EntryDate;
                }
                OnPropertyChanged(nameof(EntryTime));
            }
        }

        private bool _ManagerIcon;
        public bool ManagerIcon
        {
            get
            {
                return _ManagerIcon;
            }
            set
            {
                _ManagerIcon = value;
                OnPropertyChanged(nameof(ManagerIcon));
            }
        }

        private string _ErrorText;
        public string ErrorText
        {
            get
            {
                return _ErrorText;
            }
            set
            {
                _ErrorText = value;
                OnPropertyChanged(nameof(ErrorText));
            }
        }

        private bool _HaveNoApprover;
        public bool HaveNoApprover
        {
            get
            {
                return _HaveNoApprover;
            }
            set
            {
                _HaveNoApprover = value;
                // Keeps the button flag the inverse of this one.
                HaveNoApproverbtn = !_HaveNoApprover;
                OnPropertyChanged(nameof(HaveNoApprover));
            }
        }

        private bool _HaveNoApproverbtn;
        public bool HaveNoApproverbtn
        {
            get
            {
                return _HaveNoApproverbtn;
            }
            set
            {
                _HaveNoApproverbtn = value;
                OnPropertyChanged(nameof(HaveNoApproverbtn));
            }
        }


        public TimeEntryPageViewModel(DateTime selectedDate)
        {
            // Created before anything can call timer(false), which exchanges and cancels this
            // source.
            cancellation = new CancellationTokenSource();
            IsLoading = false;

            Refresh_Click = new Command(StartTimer);
            btnClockIn_Clicked = new Command(o => btnClockIn_Out_ClickedEvent("in"));
            btnClockOut_Clicked = new Command(o => btnClockIn_Out_ClickedEvent("out"));
            // Fills the in/out list and selects its first item, if the profile language produced
            // one.
            CheckPointTypes = GetCheckPointType();
            ProjectVisible = App.ProfileData.useClockingProject;
            // FlagDate and FlagTime are still false here, so these two setters only store the
            // values and do not touch the clock.
            EntryDate = selectedDate;
            EntryTime = new TimeSpan(9,0,0); ;


            ErrorText = Resources.Language.LocaleResource.NotHaveManager;
            HaveNoApprover = false;
            // Fire-and-forget call: the constructor returns before the API calls finish.
            GetInitialData();
        }

        /// <summary>
        /// Loads approvers, then entry types, one after the other, with IsLoading covering both
        /// calls.
        /// </summary>
        private async void GetInitialData()
        {
            IsLoading = true;
            await GetManagers();
            await GetEntryType();
            IsLoading = false;
        }

        /// <summary>
        /// Shows the first approver as ManagerName and all of them in AllManagerName. A failed call
        /// changes nothing, so HaveNoApprover stays false as the constructor left it.
        /// </summary>
        private async Task GetManagers()
        {
            string ReturnNanager = string.Empty;
            string MangaNanager = string.Empty;
            int num = 0;
            ResponseObject result = await MobileTA_API_Service.GetApprovers(App.ProfileData.employeeId, "", "");
            if (result.Success == true)
            {
                // Data that is not a List<ApproverData> becomes null and is treated like an empty
                // list.
                List<ApproverData> getManager = result.Data as List<ApproverData>;
                if (getManager != null && getManager.Count > 0)
                {
                    foreach (var data in getManager)
                    {
                        // Thai names are used only for th-TH; every other language gets Fullname.
                        if (App.ProfileData.language == "th-TH")
                        {
                            if (num == 0)
                            {
                                ReturnNanager = data.FullnameTH;
                            }                            
                            MangaNanager = MangaNanager + data.FullnameTH + "\r\n";
                        }
                        else
                        {
                            if (num == 0)
                            {
                                ReturnNanager = data.Fullname;
                            }
                            MangaNanager = MangaNanager + data.Fullname + "\r\n";
                        }
                        num += 1;
                    }
                    // Drops the two-character "\r\n" after the last name. For approvers A and B,
                    // "A\r\nB\r\n" becomes "A\r\nB".
                    AllManagerName = MangaNanager.Substring(0, MangaNanager.Length - 2);
                    ManagerName = ReturnNanager;
                    // The icon signals that there are more names than ManagerName shows.
                    if (getManager.Count > 1)
                    {
                        ManagerIcon = true;
                    }
                    else
                    {
                        ManagerIcon = false;
                    }
                }
                else
                {
                    HaveNoApprover = true;
                }
                
            }
        }


        /// <summary>
        /// Acts only in manual mode. It stops any loop, copies the last ServerTime's hour, minute
        /// and second into EntryTime, then restarts the auto clock with a fresh server fetch. In
        /// auto mode it does nothing.
        /// </summary>
        public void StartTimer()
        {
            if (IsUseTimeAuto == false)
            {
                timer(false);
                EntryTime = new TimeSpan(ServerTime.Hour, ServerTime.Minute, ServerTime.Second);
                timer();
            }
        }

        /// <summary>
        /// Switches the clock mode, and both modes first reset the date labels to the device's
        /// today. Auto mode awaits server time and starts a 500 ms loop. Manual mode cancels the
        /// current loop by swapping in a new source; that path has no await, so it finishes before
        /// the caller's next line.
        /// </summary>
        public async void timer(bool timeAuto = true)
        {
            IsUseTimeAuto = timeAuto;
            // Shared by every tick of this call's loop. It alternates so that one tick shows the
            // colon and the next hides it and adds a second.
            bool showHideColon = false;
            DateAuto = Helpers.Utility.ToDateFormat(DateTime.Now);
            FulldayAuto = "( " + ChangeLanguageDay(DateTime.Now.DayOfWeek.ToString(), App.ProfileData.language) + " )";
            if (IsUseTimeAuto == true)
            {
                // Captures the current source before the server time request, so that a manual
                // pick made while it is pending stops this loop too; the loop only watches its
                // own token, even after the field is replaced.
                var ct = cancellation;
                var result = await MobileTA_API_Service.GetServerTime();
                if (result.Success == true)
                {
                    var serverTime = (result.Data as ServerTimeData).localTime;// get from api server
                    DateTime dtTime = DateTime.Now;//will result the current datetime
                    // A failed request or a parse failure keeps the previous ServerTime, so the
                    // clock resumes from its last value.
                    if (DateTime.TryParse(serverTime, new CultureInfo("en-US"), DateTimeStyles.None, out dtTime))
                    {
                        ServerTime = dtTime;
                    }
                }
                // Returning false ends the Device timer; returning true schedules the next tick
                // 500 ms later.
                Device.StartTimer(TimeSpan.FromMilliseconds(500), () => {
                    if (ct.IsCancellationRequested == true)
                        return false;

                    // Updates the date labels only when ServerTime crosses into a new day, for
                    // example when it ticks past 23:59:59.
                    if (Helpers.Utility.ToDateFormat(ServerTime) != DateAuto)
                    {
                        DateAuto = Helpers.Utility.ToDateFormat(ServerTime);
                        FulldayAuto = "( " + ChangeLanguageDay(ServerTime.DayOfWeek.ToString(), App.ProfileData.language) + " )";
                    }

                    TimeAuto = ServerTime.ToString("HH:mm:ss", new CultureInfo(App.ProfileData.language));
                    if (showHideColon == true)
                    {
                        TimeAutoH = ServerTime.ToString("HH", new CultureInfo(App.ProfileData.language));
                        TimeAutoM = ServerTime.ToString("mm", new CultureInfo(App.ProfileData.language));
                        ShowColon = true;
                    }
                    else
                    {
                        TimeAutoH = ServerTime.ToString("HH", new CultureInfo(App.ProfileData.language));
                        TimeAutoM = ServerTime.ToString("mm", new CultureInfo(App.ProfileData.language));
                        ShowColon = false;
                        // Only the hiding tick adds a second, so two ticks advance the clock by
                        // exactly one second. The first tick shows 08:00:00 without a colon and
                        // moves to 08:00:01; the second shows 08:00:01 with the colon.
                        ServerTime = ServerTime.AddSeconds(1);
                    }
                    showHideColon = !showHideColon;
                    return true;

                });
            }
            else
            {
                // Interlocked.Exchange installs the new source and returns the old one. The old
                // loop sees the cancel on its next tick and stops, while later auto calls capture
                // the new source.
                var oldToken = Interlocked.Exchange(ref cancellation, new CancellationTokenSource());
                oldToken.Cancel();//stop old timer
                ShowColon = true;
            }
        }


        /// <summary>
        /// Expects an English DayOfWeek name. For th-TH it matches case-insensitively and returns a
        /// fixed Thai label, or an empty string for any other text. Other languages get the input
        /// back unchanged.
        /// </summary>
        private string ChangeLanguageDay(string day, string language) 
        {
            if (language == "th-TH")
            {
                if (day.ToLower().ToString() == "sunday")
                {
                    return "วันอาทิตย์";
                }
                else if (day.ToLower().ToString() == "monday")
                {
                    return "วันจันทร์";
                }
                else if (day.ToLower().ToString() == "tuesday")
                {
                    return "วันอังคาร";
                }
                else if (day.ToLower().ToString() == "wednesday")
                {
                    return "วันพุธ";
                }
                else if (day.ToLower().ToString() == "thursday")
                {
                    return "วันพฤหัสบดี";
                }
                else if (day.ToLower().ToString() == "friday")
                {
                    return "วันศุกร์";
                }
                else if (day.ToLower().ToString() == "saturday")
                {
                    return "วันเสาร์";
                }
                else
                {
                    return "";
                }
            }
            else
            {
                return day;
            }
        
        }

        /// <summary>
        /// Posts one clock entry with mode "in" or "out". Alerts appear only while TimeEntryPage is
        /// current, so a user who has left gets no popup. IsLoading is cleared on every exit path.
        /// </summary>
        private async void btnClockIn_Out_ClickedEvent(string mode)
        {
            try
            {
                // Device time in en-US yyyyMMdd and HHmmss formats; once validation passes, the
                // server time or the picked time replaces it.
                string date = DateTime.Now.ToString("yyyyMMdd", new CultureInfo("en-US"));
                string time = DateTime.Now.ToString("HHmmss", new CultureInfo("en-US"));

                IsLoading = true;
                // An entry type whose Value is empty counts as not chosen.
                if (SelectedEntryType != null && SelectedEntryType.Value != "")
                {
                    if (Detail == "" || Detail == null)
                    {
                        if (App.CurrentPageIs(typeof(Views.TimeEntryPage)))
                            await Application.Current.MainPage.DisplayAlert(Resources.Language.LocaleResource.Warning, Resources.Language.LocaleResource.msgPleaseEnterDetail, Resources.Language.LocaleResource.OK);
                        IsLoading = false;
                        return;
                    }
                    // Auto mode sends the ticking server clock. Manual mode combines EntryDate's
                    // calendar date with the time text held in TimeAuto.
                    if (IsUseTimeAuto == true)
                    {
                        date = ServerTime.ToString("yyyyMMdd", new CultureInfo("en-US"));
                        time = ServerTime.ToString("HHmmss", new CultureInfo("en-US"));
                    }
                    else
                    {
                        string[] getdate = EntryDate.ToString("yyyy/MM/dd", new CultureInfo("en-US")).Split('/');
                        // TimeAuto must be three colon-separated numbers, as both the EntryTime
                        // setter and the clock loop write it.
                        string[] gettime = TimeAuto.Split(':');
                        int year = 0;
                        // A year above 2500 is shifted down by 543 before the DateTime is built,
                        // so 2567 becomes 2024.
                        if (int.Parse(getdate[0]) > 2500)
                        {
                            year = int.Parse(getdate[0]) - 543;
                        }
                        else
                        {
                            year = int.Parse(getdate[0]);
                        }
                        DateTime gettimeF = new DateTime(year, int.Parse(getdate[1]), int.Parse(getdate[2]), int.Parse(gettime[0]), int.Parse(gettime[1]), int.Parse(gettime[2]));

                        date = gettimeF.ToString("yyyyMMdd", new CultureInfo("en-US"));
                        time = gettimeF.ToString("HHmmss", new CultureInfo("en-US"));
                    }
                    // The API takes a list, but this handler always sends exactly one entry, with
                    // an empty project code when no project is chosen.
                    List<EntryData> entry = new List<EntryData>
                    {
                        new EntryData()
                        {
                            employeeId = App.ProfileData.employeeId,
                            entryType = SelectedEntryType.Value,
                            date = date,
                            time = time,
                            mode = mode,
                            detail = Detail,
                            projectCode = SelectedProject != null ? SelectedProject.projectCode : string.Empty
                        }
                    };
                    ResponseObject result = await MobileTA_API_Service.InsertEntries(entry);
                    if (result.Success == true)
                    {
                        if (App.CurrentPageIs(typeof(Views.TimeEntryPage)))
                        {
                            // On success the server's message is shown, and then the app returns
                            // to the home page.
                            await Application.Current.MainPage.DisplayAlert(Resources.Language.LocaleResource.Success, result.Message, Resources.Language.LocaleResource.OK);
                            (Xamarin.Forms.Application.Current.MainPage as Views.MainPage).GotoHomePage();
                        }
                    }
                    else
                    {
                        if (App.CurrentPageIs(typeof(Views.TimeEntryPage)))
                            await Application.Current.MainPage.DisplayAlert(Resources.Language.LocaleResource.Error, result.Message, Resources.Language.LocaleResource.OK);
                    }
                }
                else
                {
                    if (App.CurrentPageIs(typeof(Views.TimeEntryPage)))
                        await Application.Current.MainPage.DisplayAlert(Resources.Language.LocaleResource.Warning, Resources.Language.LocaleResource.msgPleaseSelectEntryType, Resources.Language.LocaleResource.OK);
                }
                IsLoading = false;
            }
            catch (Exception)
            {
                // Any exception only ends loading, with no alert.
                IsLoading = false;
            }
        }

        /// <summary>
        /// Builds the in/out pair with titles in the profile language; any language other than
        /// th-TH or en-US yields an empty list.
        /// </summary>
        private List<CheckPointType> GetCheckPointType()
        {
            List<CheckPointType> getCheckPointTypes = new List<CheckPointType>();
            if (App.ProfileData.language == "th-TH")
            {
                getCheckPointTypes.Add(new CheckPointType() { value = "in", Title = "เข้า" });
                getCheckPointTypes.Add(new CheckPointType() { value = "out", Title = "ออก" });
            }
            else if(App.ProfileData.language == "en-US")
            {
                getCheckPointTypes.Add(new CheckPointType() { value = "in", Title = "in" });
                getCheckPointTypes.Add(new CheckPointType() { value = "out", Title = "out" });
            }
            return getCheckPointTypes;
        }

        /// <summary>
        /// Value is always the reason field whatever language is shown, so the posted entryType
        /// does not depend on language. A failed or empty response, or another language, assigns an
        /// empty list.
        /// </summary>
        private async Task GetEntryType()
        {
            List<ListDataItem> lstListDataItem = new List<ListDataItem>();
            ResponseObject result = await MobileTA_API_Service.GetEntryTypes();
            if (result.Success == true && result.HasData == true)
            {
                List<EntryTypeData> types = result.Data as List<EntryTypeData>;
                foreach (EntryTypeData type in types)
                {
                    if (App.ProfileData.language == "th-TH")
                    {
                        lstListDataItem.Add(new ListDataItem() { ShowData = type.reasonTh, Value = type.reason });
                    }
                    else if (App.ProfileData.language == "en-US")
                    {
                        lstListDataItem.Add(new ListDataItem() { ShowData = type.reason, Value = type.reason });
                    }
                }
            }
            EntryTypes = lstListDataItem;
        }


    }

    /// <summary>
    /// Pairs an in/out value with its display title for the check-point list.
    /// </summary>
    public class CheckPointType
    {
        public string value { get; set; }
        public string Title { get; set; }

    }
}
