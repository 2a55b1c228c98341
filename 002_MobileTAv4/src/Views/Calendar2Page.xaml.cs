/*
 * Shows one employee's attendance calendar, either the signed-in user's own or another member's,
 * and the page acts as its own binding context so the XAML binds straight to the properties below.
 * Each constructor builds the layout, picks the employee id, sets placeholder day details and
 * embeds a Calendar control whose events it subscribes to. Month summaries come from
 * APIv4.GetCalendarSummary. CheckAndCreateCalendarTask decides whether a month must load, and
 * either starts the request or pushes the date on a waiting stack. LoadCalendarSummaryAsync then
 * caches each day's summary and feeds it to the Calendar control. Commands toggle the log, hint,
 * stats and detail panels and navigate to clocking, a profile or today.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Runtime.CompilerServices;
using System.Windows.Input;
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Plugin.Media;
using static CloudTAAPIv4.APIv4;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar2Page : ContentPage, IPageManager
    {
        /// <summary>
        /// Employee whose summaries, profile page and stats are requested. Each constructor sets it
        /// once, and on the own calendar it is null when App.UserProfile is null.
        /// </summary>
        private string _empIdForCalendarData;
        private bool _showEmployeeProfile;
        /// <summary>
        /// True for the signed-in user's own calendar. MemberDetailCommand and StatsToggleCommand
        /// act only when it is false.
        /// </summary>
        public bool SelfCalendar
        {
            get { return _showEmployeeProfile; }
            set
            {
                _showEmployeeProfile = value;
                OnPropertyChanged();
            }
        }

        private string _employeeId;
        public string EmployeeId
        {
            get { return _employeeId; }
            set { _employeeId = value; OnPropertyChanged(); }
        }

        private string _employeeFullname;
        public string EmployeeFullname
        {
            get { return _employeeFullname; }
            set { _employeeFullname = value; OnPropertyChanged(); }
        }

        private string _employeePosition;
        public string EmployeePosition
        {
            get { return _employeePosition; }
            set { _employeePosition = value; OnPropertyChanged(); }
        }

        private byte[] _employeePicture;
        public byte[] EmployeePicture
        {
            get { return _employeePicture; }
            set { _employeePicture = value; OnPropertyChanged(); }
        }

        private List<BarItem> _barItems = new List<BarItem>();
        public List<BarItem> BarSources
        {
            get { return _barItems; }
            set { _barItems = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Writers insert at index 0, so the newest entry comes first.
        /// </summary>
        private List<string> _eventLogs = new List<string>();
        public List<string> EventLogs
        {
            get { return _eventLogs; }
            set { _eventLogs = value; OnPropertyChanged(); }
        }

        private string _dayDesc;
        public string DayDescription
        {
            get { return _dayDesc; }
            set
            {
                _dayDesc = value;
                // HasDescription stays true while an event load runs, even with an empty
                // description. IsEventLoading applies the same rule from its side, so the flag is
                // right whichever of the two is set last.
                HasDescription = !string.IsNullOrEmpty(_dayDesc) || IsEventLoading;
                OnPropertyChanged();
            }
        }

        private bool _hasDescription;
        public bool HasDescription
        {
            get { return _hasDescription; }
            set { _hasDescription = value; OnPropertyChanged(); }
        }

        private Color _dayBackColor;
        public Color DayBackColor
        {
            get { return _dayBackColor; }
            set { _dayBackColor = value; OnPropertyChanged(); }
        }

        private string _inTime = "-";
        public string InTime
        {
            get { return _inTime; }
            set { _inTime = value; OnPropertyChanged(); }
        }

        private string _outTime = "-";
        public string OutTime
        {
            get { return _outTime; }
            set { _outTime = value; OnPropertyChanged(); }
        }

        private bool _showLog;
        public bool ShowLog
        {
            get { return _showLog; }
            set { _showLog = value; OnPropertyChanged(); }
        }

        private bool _showDetail;
        public bool ShowDetail
        {
            get { return _showDetail; }
            set { _showDetail = value; OnPropertyChanged(); }
        }

        private bool _isLogLoading;
        public bool IsLogLoading
        {
            get { return _isLogLoading; }
            set { _isLogLoading = value; OnPropertyChanged(); }
        }

        private bool _isLoading;
        public bool IsLoading
        {
            get { return _isLoading; }
            set { _isLoading = value; OnPropertyChanged(); }
        }

        private bool _isEventLoading;
        public bool IsEventLoading
        {
            get { return _isEventLoading; }
            set
            {
                _isEventLoading = value;
                HasDescription = !string.IsNullOrEmpty(DayDescription) || _isEventLoading;
                OnPropertyChanged();
            }
        }

        private List<CalendarEventForBinding> _events = new List<CalendarEventForBinding>();
        public List<CalendarEventForBinding> Events
        {
            get { return _events; }
            set { _events = value; OnPropertyChanged(); }
        }

        private List<EmployeeCalendarDetailPeriodViewDTO> _shiftPeriods = new List<EmployeeCalendarDetailPeriodViewDTO>();
        public List<EmployeeCalendarDetailPeriodViewDTO> ShiftPeriods
        {
            get { return _shiftPeriods; }
            set { _shiftPeriods = value; OnPropertyChanged(); }
        }

        private string _workingTimeText;
        public string WorkingTimeText
        {
            get { return _workingTimeText; }
            set
            {
                _workingTimeText = value;
                // Whitespace-only text counts as no working time, unlike DayDescription, which
                // only checks for null or empty.
                HasWorkingTime = !string.IsNullOrWhiteSpace(_workingTimeText);
                OnPropertyChanged();
            }
        }

        private bool _hasWorkingTime;
        public bool HasWorkingTime
        {
            get { return _hasWorkingTime; }
            set { _hasWorkingTime = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Each get builds a new Command. Hiding the log clears the day detail. Showing it reloads
        /// the selected date's detail with false as the second argument, where RefreshCommand
        /// passes true.
        /// </summary>
        public ICommand LogToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    ShowLog = !ShowLog;
                    if (!ShowLog)
                    {
                        ClearCalendarDetail();
                    }
                    else
                    {
                        if (SelectedDate.HasValue)
                            UpdateCalendarDetail(SelectedDate.Value, false);
                    }
                });
            }
        }

        /// <summary>
        /// The constructors store it with no time part, which matters because
        /// LoadCalendarSummaryAsync compares it with dto.date.Date.
        /// </summary>
        private DateTime? _selectedDate;
        public DateTime? SelectedDate
        {
            get { return _selectedDate; }
            set { _selectedDate = value; OnPropertyChanged(); }
        }

        public ICommand ClockingCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The navigation task is discarded, so the command returns before the page is
                    // pushed.
                    _ = Navigation.PushAsync(new GPSClockingPage());
                });
            }
        }

        public ICommand HintCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Ignored while the log is loading, so the hint cannot be toggled mid-load.
                    if (IsLogLoading) return;
                    ToggleHint(!IsHintVisible);
                });
            }
        }

        public ICommand TodayCommand
        {
            get
            {
                return new Command(() =>
                {
                    // The selection is set before the calendar control is moved to today.
                    SetSelectedDate(TodayDate);
                    if (cCalendar != null)
                        cCalendar.NavigateTo(TodayDate);
                });
            }
        }

        private DateTime _todayDate;
        public DateTime TodayDate
        {
            get { return _todayDate; }
            set { _todayDate = value; OnPropertyChanged(); }
        }

        public ICommand MemberDetailCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Only another member's calendar opens a profile page; on the own calendar the
                    // tap does nothing.
                    if (!SelfCalendar)
                    {
                        _ = Navigation.PushAsync(new ProfilePage(_empIdForCalendarData));
                    }
                });
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (SelectedDate.HasValue)
                        UpdateCalendarDetail(SelectedDate.Value, true);
                    // The refreshing flag is cleared as soon as the command runs, not when the
                    // detail update ends.
                    IsRefreshAttendance = false;
                });
            }
        }

        public ICommand ItemTappedCommand
        {
            get
            {
                return new Command<CalendarEventForBinding>((calendar) =>
                {
                    // Taps are dropped while the full-page loading state is on.
                    if (IsLoading)
                        return;
                    CalendarEventTapped(calendar);
                });
            }
        }

        /// <summary>
        /// Month summaries keyed by the day's date with its time cut off; a later load of the same
        /// day overwrites the earlier entry.
        /// </summary>
        private Dictionary<DateTime, EmployeeCalendarSummaryViewDTO> _calendarSumDictionary = new Dictionary<DateTime, EmployeeCalendarSummaryViewDTO>();
        private Dictionary<DateTime, EmployeeCalendarDetailViewDTO> _calendarDetailDictionary = new Dictionary<DateTime, EmployeeCalendarDetailViewDTO>();

        private List<DateTime> _loadingDate = new List<DateTime>();
        /// <summary>
        /// Dates whose month request is in flight; CanExecuteMoreTask compares its count with
        /// _maxLoadingTask.
        /// </summary>
        private List<DateTime> _loadingMonth = new List<DateTime>();
        /// <summary>
        /// Months already fetched, keyed by their first day; RefreshCalendar removes one to force a
        /// reload.
        /// </summary>
        private List<DateTime> _loadedMonth = new List<DateTime>();
        /// <summary>
        /// Dates that could not start because the cap was reached. The last one pushed is popped
        /// first, so the most recently requested month is served first.
        /// </summary>
        private Stack<DateTime> _waitLoadingStack = new Stack<DateTime>();
        /// <summary>
        /// With a value of 1, only one month request runs at a time unless a caller passes
        /// initOrRefresh.
        /// </summary>
        private int _maxLoadingTask = 1;

        /// <summary>
        /// Read from application resources while fields initialise, before any constructor body
        /// runs, so a missing key makes page construction fail.
        /// </summary>
        private Color _pixelGreenColor = (Color)Application.Current.Resources["pixelGreen"];
        private Color _pixelRedColor = (Color)Application.Current.Resources["pixelRed"];

        /// <summary>
        /// Kept for the own calendar and set explicitly to Manager by the working-time constructor;
        /// only the member constructor takes it from its caller.
        /// </summary>
        private FlowAccessMode _flowAccessMode = FlowAccessMode.Manager;
        /// <summary>
        /// Created in every constructor; LoadCalendarSummaryAsync and TodayCommand push data and
        /// navigation into it.
        /// </summary>
        private Calendar cCalendar;
        
        public ICommand StatsToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Stats exist only for another member's calendar. The icon shows the view the
                    // button switches to: the calendar icon while stats are shown, the chart icon
                    // otherwise.
                    if (!SelfCalendar)
                    {
                        ShowStat = !ShowStat;
                        StatsToggleIcon = ShowStat ? "fas-calendar-alt" : "fas-chart-bar";
                    }
                });
            }
        }

        private string _statToggleIcon = "fas-chart-bar";
        public string StatsToggleIcon
        {
            get { return _statToggleIcon; }
            set { _statToggleIcon = value; OnPropertyChanged(); }
        }
        private bool _showStat;
        public bool ShowStat
        {
            get
            {
                return _showStat;
            }
            set
            {
                _showStat = value;
                // Stats load lazily when the panel is shown and _loadStatsComplete is false, and
                // the load starts before the change notification.
                if (_showStat && !_loadStatsComplete)
                {
                    SetStatsDataByEmployeeId(_empIdForCalendarData);
                }
                OnPropertyChanged();
            }
        }

        public ICommand DetailToggleCommand
        {
            get
            {
                return new Command(() =>
                {
                    ShowShiftName = !ShowShiftName;
                });
            }
        }
        private bool _showShifName;
        public bool ShowShiftName
        {
            get { return _showShifName; }
            set { _showShifName = value; OnPropertyChanged(); }
        }

        private bool _showError;
        public bool ShowError
        {
            get { return _showError; }
            set { _showError = value; OnPropertyChanged(); }
        }

        public ICommand HideErrorCommand
        {
            get
            {
                return new Command(() =>
                {
                    ShowError = false;
                });
            }
        }

        private bool _isRefreshAttendance;
        public bool IsRefreshAttendance
        {
            get { return _isRefreshAttendance; }
            set { _isRefreshAttendance = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Forces the selected date's month to be fetched again. Dropping the month's first day
        /// from _loadedMonth makes IsMonthNeedLoading return true, and initOrRefresh bypasses the
        /// concurrency cap. With no selected date it does nothing.
        /// </summary>
        private void RefreshCalendar()
        {
            if (SelectedDate.HasValue)
            {
                // For a selection on the 15th, the key removed is the 1st of that month at
                // midnight.
                var date = new DateTime(SelectedDate.Value.Year, SelectedDate.Value.Month, 1);
                lock (_loadedMonth)
                {
                    _loadedMonth.Remove(date);
                }
                EventLogs.Insert(0, $"Refesh : {SelectedDate.Value.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}");
                CheckAndCreateCalendarTask(SelectedDate.Value, true);
            }
        }

        /// <summary>
        /// Entry point for loading the month containing dateTime. It returns early when that month
        /// needs no load, and otherwise starts the request or queues the date.
        /// </summary>
        private void CheckAndCreateCalendarTask(DateTime dateTime, bool initOrRefresh = false)
        {
            if (!IsMonthNeedLoading(dateTime))
                return;

            // With initOrRefresh set, the request starts even when the cap is reached, so an
            // initial or refresh load is never queued.
            if (initOrRefresh || CanExecuteMoreTask())
            {
                LoadCalendarSummaryAsync(dateTime);
            }
            else
            {
                PushWaitingStack(dateTime);
                EventLogs.Insert(0, $"PushWaitingStack : {dateTime.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}");
            }
        }

        /// <summary>
        /// True when the month's first day is not in _loadedMonth, or when this exact date is in
        /// _loadingMonth. The second test uses dateTime itself, not the month start. It locks
        /// _loadedMonth then _loadingMonth, and code taking both should keep this order.
        /// </summary>
        private bool IsMonthNeedLoading(DateTime dateTime)
        {
            lock (_loadedMonth)
            {
                lock (_loadingMonth)
                {
                    var monthStart = new DateTime(dateTime.Year, dateTime.Month, 1);
                    return !_loadedMonth.Contains(monthStart) || _loadingMonth.Contains(dateTime);
                }
            }
        }

        /// <summary>
        /// True while _loadingMonth holds fewer than _maxLoadingTask entries; with the cap of 1,
        /// only when nothing is loading.
        /// </summary>
        private bool CanExecuteMoreTask()
        {
            lock (_loadingMonth)
            {
                return _loadingMonth.Count < _maxLoadingTask;
            }
        }

        private void PushWaitingStack(DateTime dateTime)
        {
            lock (_waitLoadingStack)
            {
                _waitLoadingStack.Push(dateTime);
            }
        }

        /// <summary>
        /// Returns the most recently pushed date, or null when the stack is empty.
        /// </summary>
        private DateTime? PopWaitingStack()
        {
            lock (_waitLoadingStack)
            {
                return _waitLoadingStack != null && _waitLoadingStack.Count > 0 ? _waitLoadingStack.Pop() : (DateTime?)null;
            }
        }

        /// <summary>
        /// Declared async void, so callers cannot await it and every exception is caught here and
        /// turned into ShowError. The request spans the whole month of dateTime. On success each
        /// returned day is cached, shown in the detail if it is the selected day, and pushed to the
        /// Calendar control. Every path ends with CheckAndExecuteWaitingTask.
        /// </summary>
        private async void LoadCalendarSummaryAsync(DateTime dateTime, bool displayLoading = false)
        {
            try
            {
                if (displayLoading)
                    IsLoading = true;

                var startDateInMonth = new DateTime(dateTime.Year, dateTime.Month, 1);
                // For a date in a 30-day month the range runs from the 1st to the 30th;
                // DaysInMonth gives 29 for February in a leap year.
                var endDateInMonth = new DateTime(dateTime.Year, dateTime.Month, DateTime.DaysInMonth(dateTime.Year, dateTime.Month));
                // Registered before the await, so CanExecuteMoreTask sees it while the request
                // runs.
                AddLoadingTask(dateTime);

                EventLogs.Insert(0, $"Doing Task : {dateTime.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}");
                var result = await APIv4.GetCalendarSummary(_empIdForCalendarData, startDateInMonth, endDateInMonth, true);
                EventLogs.Insert(0, $"Task Complete Task : {dateTime.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture)}");

                // The spinner is cleared before the result is checked, so it goes away on both
                // success and failure.
                if (displayLoading)
                    IsLoading = false;

                if (result.IsSuccess)
                {
                    // Only a successful response moves the date from loading to loaded. A failed
                    // response leaves the month unloaded, so a later check can request it again.
                    RemoveLoadingTask(dateTime);
                    AddLoadedTask(dateTime);
                    if (result.ResultDatas != null && result.ResultDatas.Count > 0)
                    {
                        foreach (var dto in result.ResultDatas)
                        {
                            if (_calendarSumDictionary.ContainsKey(dto.date.Date))
                            {
                                _calendarSumDictionary[dto.date.Date] = dto;
                            }
                            else
                            {
                                _calendarSumDictionary.Add(dto.date.Date, dto);
                            }

                            // The open day's detail is refreshed when its summary arrives.
                            if (SelectedDate != null && SelectedDate == dto.date.Date)
                            {
                                SetDayDetail(dto);
                            }

                            var context = new Calendar.CalendarContext(dto);
                            cCalendar.UpdateCalendarContext(context);
                        }
                    }
                }
                else
                {
                    // A not-found response is taken as no data and raises no error banner; any
                    // other failure does.
                    if (result.HttpStatusCode != HttpStatusCode.NotFound)
                        ShowError = true;
                    RemoveLoadingTask(dateTime);
                }

                CheckAndExecuteWaitingTask();
            }
            catch (Exception)
            {
                // Same cleanup as the failure path, so an exception does not stall the waiting
                // stack.
                ShowError = true;
                RemoveLoadingTask(dateTime);
                CheckAndExecuteWaitingTask();
                if (displayLoading)
                    IsLoading = false;
            }
        }

        private Dictionary<DateTime, EmployeeCalendarDetailViewDTO> _calendarDetails = new Dictionary<DateTime, EmployeeCalendarDetailViewDTO>();

        public Calendar2Page(DateTime? sDate = null)
        {
            // Only this constructor records the creation time in stamp.
            stamp = DateTime.Now;
            _fastRender = App.IsFastCPU;

            InitializeComponent();
            // The event rows are built by LoadDataTemplate.
            BindableLayout.SetItemTemplate(lstEvents, new DataTemplate(LoadDataTemplate));

            // Each RaiseChild moves its view to the top. After these four calls error_layout is
            // uppermost, then loading, hint_layout and calendar_layout.
            absolute_layout.RaiseChild(calendar_layout);
            absolute_layout.RaiseChild(hint_layout);
            absolute_layout.RaiseChild(loading);
            absolute_layout.RaiseChild(error_layout);

            absQuota.RaiseChild(iconSearch);

            // Control sizes and the calendar height are chosen by whether the screen is short.
            ControlSize = App.Display.IsLowHeightScreen ? CalendarPageControlSize.SmallSize() : CalendarPageControlSize.MediumSize();
            _calendarSize = App.Display.IsLowHeightScreen ? 284.3809524 : 340.6666667;

            // The own calendar uses the signed-in user's employee id, and no profile header is
            // filled in.
            _empIdForCalendarData = App.UserProfile?.employeeId;
            SelfCalendar = true;

            SetDefaultDayDetail();

            TodayDate = DateTime.Now.Date;
            SelectedDate = sDate != null ? sDate.Value.Date : TodayDate;

            // The Calendar control starts on the requested date or today. Its handlers are
            // attached before it is placed in calendarContainer.
            cCalendar = new Calendar(sDate != null ? sDate.Value.Date : DateTime.Now.Date);
            cCalendar.SelectedDateChanged += CarouselCalendarView_SelectedDateChanged;
            cCalendar.ModeChanged += CCalendar_ModeChanged;
            cCalendar.MonthChanged += CCalendar_MonthChanged;
            cCalendar.Initialed += CCalendar_Initialed;
            calendarContainer.Content = cCalendar;

            // Set last, after the properties above hold their first values.
            BindingContext = this;
        }

        /// <summary>
        /// Opens another member's calendar at today, with the caller's access mode, and fills the
        /// profile header from memberDTO.
        /// </summary>
        public Calendar2Page(MembersWithPictureViewDTO memberDTO, FlowAccessMode flowAccessMode)
        {
            _fastRender = App.IsFastCPU;

            InitializeComponent();
            // The event rows are built by LoadDataTemplate.
            BindableLayout.SetItemTemplate(lstEvents, new DataTemplate(LoadDataTemplate));

            absolute_layout.RaiseChild(calendar_layout);
            absolute_layout.RaiseChild(hint_layout);
            absolute_layout.RaiseChild(loading);
            absolute_layout.RaiseChild(error_layout);

            absQuota.RaiseChild(iconSearch);

            ControlSize = App.Display.IsLowHeightScreen ? CalendarPageControlSize.SmallSize() : CalendarPageControlSize.MediumSize();
            _calendarSize = App.Display.IsLowHeightScreen ? 284.3809524 : 340.6666667;

            _empIdForCalendarData = memberDTO.employeeId;

            _flowAccessMode = flowAccessMode;
            SelfCalendar = false;

            SetDefaultDayDetail();

            TodayDate = DateTime.Now.Date;
            SelectedDate = TodayDate;

            // Built without a start date, unlike in the other two constructors.
            cCalendar = new Calendar();
            cCalendar.SelectedDateChanged += CarouselCalendarView_SelectedDateChanged;
            cCalendar.ModeChanged += CCalendar_ModeChanged;
            cCalendar.MonthChanged += CCalendar_MonthChanged;
            cCalendar.Initialed += CCalendar_Initialed;
            calendarContainer.Content = cCalendar;

            BindingContext = this;

            // Runs after BindingContext is set, so the header values reach the view through
            // property change notifications.
            SetProfileBinding(memberDTO);
        }

        /// <summary>
        /// Opens a member's calendar reached from working-time statistics, at sDate when given, and
        /// always in manager mode.
        /// </summary>
        public Calendar2Page(MemberStatisticPageViewModel.MemberWorkingTimeBinding memberDTO, DateTime? sDate = null)
        {
            _fastRender = App.IsFastCPU;

            InitializeComponent();
            // The event rows are built by LoadDataTemplate.
            BindableLayout.SetItemTemplate(lstEvents, new DataTemplate(LoadDataTemplate));

            absolute_layout.RaiseChild(calendar_layout);
            absolute_layout.RaiseChild(hint_layout);
            absolute_layout.RaiseChild(loading);
            absolute_layout.RaiseChild(error_layout);

            absQuota.RaiseChild(iconSearch);

            ControlSize = App.Display.IsLowHeightScreen ? CalendarPageControlSize.SmallSize() : CalendarPageControlSize.MediumSize();
            _calendarSize = App.Display.IsLowHeightScreen ? 284.3809524 : 340.6666667;

            _empIdForCalendarData = memberDTO.EmployeeId;

            _flowAccessMode = FlowAccessMode.Manager;
            SelfCalendar = false;

            SetDefaultDayDetail();

            TodayDate = DateTime.Now.Date;
            SelectedDate = sDate != null ? sDate.Value.Date : TodayDate;

            cCalendar = new Calendar(sDate != null ? sDate.Value.Date : DateTime.Now.Date);
            cCalendar.SelectedDateChanged += CarouselCalendarView_SelectedDateChanged;
            cCalendar.ModeChanged += CCalendar_ModeChanged;
            cCalendar.MonthChanged += CCalendar_MonthChanged;
            cCalendar.Initialed += CCalendar_Initialed;
            calendarContainer.Content = cCalendar;

            BindingContext = this;

            SetProfileBinding(memberDTO);
        }

        /// <summary>
        /// Fills the header. The picture is fetched only when _fastRender is set; otherwise
        /// EmployeePicture stays null.
        /// </summary>
        private void SetProfileBinding(MembersWithPictureViewDTO memberDTO)
        {
            EmployeeId = memberDTO.employeeId;
            EmployeeFullname = memberDTO.fullName;
            EmployeePosition = memberDTO.position;
            if (_fastRender)
            {
                LoadEmployeePictureAsync(EmployeeId);
            }
        }

        private void SetProfileBinding(MemberStatisticPageViewModel.MemberWorkingTimeBinding memberDTO)
        {
            EmployeeId = memberDTO.EmployeeId;
            EmployeeFullname = memberDTO.FullName;
            EmployeePosition = memberDTO.Position;
            if (_fastRender)
            {
                LoadEmployeePictureAsync(EmployeeId);
            }
        }

        /// <summary>
        /// Fire-and-forget; prefers the cropped picture and falls back to the full one. A failed
        /// result leaves the current picture untouched.
        /// </summary>
        public async void LoadEmployeePictureAsync(string employeeId)
        {
            var result = await EmployeePictureServices.GetLastUpdatedFullPictureAsync(employeeId);
            if (result.IsSuccess)
            {
                EmployeePicture = result.Cropped != null ? result.Cropped : result.Picture;
            }
        }

        /// <summary>
        /// Placeholder state shown before any summary arrives: dashes for every value and the green
        /// background.
        /// </summary>
        private void SetDefaultDayDetail()
        {
            WorkingTimeText = $"{AppResource.WorkingTime} : - ";
            DayDescription = $"{AppResource.ShiftName} : - ";
            DayBackColor = _pixelGreenColor;
            InTime = "-";
            OutTime = "-";
        }
        System.DateTime stamp;
        bool appeared;

        bool _fastRender = false;

        private List<SumLeaveUsageViewModels> _leaveQutotas = new List<SumLeaveUsageViewModels>();
        private List<BarItem> _leaveUsages;
        private decimal _usedLateEarly = 0.0m;
        private string _lateEarlyDescription;
        private decimal _usedOnsite = 0.0m;
        private string _onsiteDescription;
        private decimal _usedAbsent = 0.0m;
        private string _absentDescription;

        bool _IsQuotaLoading = false;
        bool _IsWorkLoading = false;

        bool _quotaSuccess = false;
        bool _workStatSuccess = false;
        #region Calendar Detail Binding

        public bool ShowIcon {
            get { return _showIcon; }
            set { _showIcon = value; OnPropertyChanged("ShowIcon"); }
        }

        #region Toggle Calendar

        private bool _isHintVisible;
        public bool IsHintVisible
        {
            get { return _isHintVisible; }
            set { _isHintVisible = value; OnPropertyChanged("IsHintVisible"); }
        }

        #endregion
        /// <summary>
        /// Slides hint_layout in from above or back up out of view. Showing sets IsHintVisible
        /// before the slide, so the panel is visible while it moves. Hiding slides it up by its own
        /// height first and only then makes it invisible. The lock covers only the queueing of the
        /// work on the main thread, not the animation.
        /// </summary>
        private void ToggleHint(bool visible, bool animation = true)
        {
            if (hint_layout == null) return;
            lock (hint_layout)
            {
                // 250 ms when the caller asks for animation and animations are enabled app-wide,
                // otherwise 0, which makes the move instant.
                var length = animation && MobileTAv4.App.IsAnimationEnable ? 250 : 0;
                Device.BeginInvokeOnMainThread(async () =>
                {
                    if (visible)
                    {
                        this.IsHintVisible = visible;
                        await hint_layout.TranslateTo(0, 0, (uint)length, Easing.SinIn);
                    }
                    else
                    {
                        await hint_layout.TranslateTo(0, -hint_layout.Bounds.Height, (uint)length, Easing.SinIn);
                        this.IsHintVisible = visible;
                    }
                });
            }
        }

        /// <summary>
        /// Each constructor replaces it with the value chosen by screen height.
        /// </summary>
        private double _calendarSize = 340.6666667;

        private bool _showIcon;

        private CalendarPageControlSize _contolSize;
        public CalendarPageControlSize ControlSize
        {
            get { return _contolSize; }
            set
            {
                _contolSize = value;
                OnPropertyChanged();
            }
        }

        private bool _initialed;

        /// <summary>
        /// ShowStat reads this to decide whether showing the stats panel starts a load.
        /// </summary>
        private bool _loadStatsComplete;

        #endregion
    }
}
