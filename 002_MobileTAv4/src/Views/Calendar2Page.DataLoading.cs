/*
 * Loads and binds a calendar page's per-day detail and its personal statistics. Day detail is
 * cached in _calendarDetailDictionary, and _loadingDate records dates with a request in flight, so
 * selecting a date again does not start a duplicate request. IsEventLoading tracks whether the
 * currently selected date is still loading. Calendar control events (initialized, date selected,
 * month changed, mode changed) call SetSelectedDate to fill the day header from the summary cache,
 * and UpdateCalendarDetail to fill shift periods and events. SetStatsDataByEmployeeId starts the
 * leave-quota and work-statistics loads independently, and their success flags together set
 * _loadStatsComplete.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CloudTAAPIv4;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources;
using MobileTAv4.Services;
using Newtonsoft.Json;
using SkiaSharp;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class Calendar2Page : ContentPage, IPageManager
    {
        /// <summary>
        /// Without refresh, a cached date binds at once, and a date already loading only turns the
        /// spinner on and returns; that in-flight request binds its own result later. With refresh
        /// both checks are skipped, so a second request can start while one is still pending. The
        /// lock covers only the start of the request, because the async method returns to this
        /// caller at its first await.
        /// </summary>
        public void UpdateCalendarDetail(DateTime dateTime, bool refresh = false)
        {
            lock (_calendarDetailDictionary)
            {
                if (!refresh && _calendarDetailDictionary.ContainsKey(dateTime))
                {
                    var resData = _calendarDetailDictionary[dateTime];
                    IsEventLoading = false;
                    BindingCalendarDetail(resData);
                }
                else
                {
                    if (!refresh && _loadingDate.Contains(dateTime))
                    {
                        IsEventLoading = true;
                        return;
                    }
                    LoadingCalendarDetailAsync(dateTime);
                }
            }
        }

        /// <summary>
        /// Because this is async void, callers cannot await it and every exception must be handled
        /// inside. The date is added to _loadingDate before the request, then removed after it
        /// returns or throws.
        /// </summary>
        private async void LoadingCalendarDetailAsync(DateTime dateTime)
        {
            try
            {
                AddLoadingDate(dateTime);
                IsEventLoading = true;
                var response = await APIv4.GetCalendarDetail(_empIdForCalendarData, dateTime, false);
                RemoveLoadingDate(dateTime);
                // The spinner follows the date now selected, not the date that just finished. If
                // the user picks one date and then another, and the first finishes first, the
                // second is still in _loadingDate and the spinner stays on.
                if (SelectedDate == dateTime) IsEventLoading = false;
                else IsEventLoading = _loadingDate.Contains(SelectedDate.Value);
                
                if (response.IsSuccess)
                {
                    // An existing entry is overwritten, so a refresh replaces stale detail.
                    // Entries are keyed by the date part only.
                    if (_calendarDetailDictionary.ContainsKey(dateTime.Date))
                    {
                        _calendarDetailDictionary[dateTime.Date] = response.ResultData;
                    }
                    else
                    {
                        _calendarDetailDictionary.Add(dateTime.Date, response.ResultData);
                    }

                    // A late response for a date the user has already left is cached but not
                    // bound, so it cannot replace what is on screen.
                    if (SelectedDate == dateTime) BindingCalendarDetail(response.ResultData);
                }
                else if(response.HttpStatusCode != System.Net.HttpStatusCode.NotFound)
                {
                    // A NotFound response raises no error and caches nothing, so the next
                    // selection of this date requests it again.
                    ShowError = true;

                }
            }
            catch(Exception ex)
            {
                // This repeats the success-path cleanup. A date left in _loadingDate would make
                // UpdateCalendarDetail show the spinner and return without ever requesting that
                // date again.
                ShowError = true;
                RemoveLoadingDate(dateTime);
                if (SelectedDate == dateTime) IsEventLoading = false;
                else IsEventLoading = _loadingDate.Contains(SelectedDate.Value);
            }
        }

        /// <summary>
        /// A null result or a null events list binds null here, whereas ClearCalendarDetail binds
        /// empty lists.
        /// </summary>
        private void BindingCalendarDetail(EmployeeCalendarDetailViewDTO resultData)
        {
            ShiftPeriods = resultData?.periods;
            Events = resultData?.events?.Select(x => new CalendarEventForBinding(x)).ToList();
        }
        private void ClearCalendarDetail()
        {
            ShiftPeriods = new List<EmployeeCalendarDetailPeriodViewDTO>();
            Events = new List<CalendarEventForBinding>();
        }

        /// <summary>
        /// The Contains check keeps at most one entry per date, even when a refresh starts a second
        /// request for the same date.
        /// </summary>
        private void AddLoadingDate(DateTime dateTime)
        {
            lock(_loadingDate)
            {
                if (!_loadingDate.Contains(dateTime))
                {
                    _loadingDate.Add(dateTime);
                }
            }
        }

        private void RemoveLoadingDate(DateTime dateTime)
        {
            lock (_loadingDate)
            {
                if (_loadingDate.Contains(dateTime))
                {
                    _loadingDate.Remove(dateTime);
                }
            }
        }

        /// <summary>
        /// PopWaitingStack yields a nullable month. When one is waiting, it is logged and its
        /// summary load starts.
        /// </summary>
        private void CheckAndExecuteWaitingTask()
        {
            var waitingTask = PopWaitingStack();
            if(waitingTask != null)
            {
                EventLogs.Insert(0, $"Pop Wating Stack : {waitingTask.Value.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}");
                LoadCalendarSummaryAsync(waitingTask.Value, false);
            }
        }

        /// <summary>
        /// Any day of a month is stored as the 1st of that month, so the 17th and the 3rd of the
        /// same month share one entry.
        /// </summary>
        private void AddLoadingTask(DateTime date)
        {
            lock (_loadingMonth)
            {
                if (!_loadingMonth.Contains(new DateTime(date.Year, date.Month, 1)))
                {
                    _loadingMonth.Add(new DateTime(date.Year, date.Month, 1));
                }
            }
        }

        /// <summary>
        /// The date is normalized the same way as in AddLoadingTask, so any day of the month
        /// removes the stored entry.
        /// </summary>
        private void RemoveLoadingTask(DateTime date)
        {
            lock (_loadingMonth)
            {
                _loadingMonth.Remove(new DateTime(date.Year, date.Month, 1));
            }
        }

        /// <summary>
        /// Loaded months use the same first-of-month key as loading months.
        /// </summary>
        private void AddLoadedTask(DateTime date)
        {
            lock (_loadedMonth)
            {
                if (!_loadedMonth.Contains(new DateTime(date.Year, date.Month, 1)))
                {
                    _loadedMonth.Add(new DateTime(date.Year, date.Month, 1));
                }
            }
        }

        private void RemoveLoadedTask(DateTime date)
        {
            lock (_loadedMonth)
            {
                _loadedMonth.Remove(new DateTime(date.Year, date.Month, 1));
            }
        }

        /// <summary>
        /// SelectedDate is set first, because pending detail requests compare their date against it
        /// when they finish. If no summary is cached yet for the day, the default header is shown.
        /// </summary>
        private void SetSelectedDate(DateTime date)
        {
            SelectedDate = date;
            var calendar = GetCalendarSumary(date);
            if(calendar != null)
            {
                SetDayDetail(calendar);
            }
            else
            {
                SetDefaultDayDetail();
            }
        }

        /// <summary>
        /// A holiday gets the red color, the holiday name and a dash for working time. Any other
        /// day gets the green color and the shift name, or "-" when there is none. Working time is
        /// printed only when both start and end exist. If summaryDetail is null, nothing is
        /// assigned and the previous day's header stays on screen.
        /// </summary>
        private void SetDayDetail(EmployeeCalendarSummaryViewDTO calendar)
        {
            if(calendar != null && calendar.summaryDetail != null)
            {
                if (calendar.summaryDetail.isHoliday)
                {
                    ShowShiftName = true;
                    DayBackColor = _pixelRedColor;
                    DayDescription = calendar.summaryDetail.holidayName;
                    WorkingTimeText = $"{AppResource.WorkingTime} : - ";
                }
                else
                {
                    ShowShiftName = true;
                    DayBackColor = _pixelGreenColor;
                    DayDescription = $"{AppResource.ShiftName} : {(calendar.summaryDetail?.shiftName ?? "-")}";
                    if (calendar.summaryDetail.startWorkingTime != null && calendar.summaryDetail.endWorkingTime != null)
                    {
                        WorkingTimeText = $"{AppResource.WorkingTime} : {calendar.summaryDetail.startWorkingTime.Value.ToString("HH:mm")} - {calendar.summaryDetail.endWorkingTime.Value.ToString("HH:mm")}";
                    }
                    else
                    {
                        WorkingTimeText = $"{AppResource.WorkingTime} : - ";
                    }
                }
                
                InTime = calendar.summaryDetail.inTime == null ? "-" : calendar.summaryDetail.inTime.Value.ToString("HH:mm");
                OutTime = calendar.summaryDetail.outTime == null ? "-" : calendar.summaryDetail.outTime.Value.ToString("HH:mm");
            }
        }

        /// <summary>
        /// The lookup uses the date part, so the time of day in the argument is ignored.
        /// </summary>
        private EmployeeCalendarSummaryViewDTO GetCalendarSumary(DateTime date)
        {
            lock (_calendarSumDictionary)
            {
                if (_calendarSumDictionary.ContainsKey(date.Date))
                {
                    return _calendarSumDictionary[date.Date];
                }
                else
                    return null;
            }
        }

        /// <summary>
        /// The control's Initial runs at most once, and only when not fast-rendering. The rest of
        /// the setup continues in CCalendar_Initialed.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (!appeared)
            {
                appeared = true;
            }

            if(!_initialed && !_fastRender)
            {
                cCalendar.Initial();
                _initialed = true;
            }
        }
        /// <summary>
        /// A null month skips the detail setup, but the employee picture still loads unless
        /// fast-rendering is on.
        /// </summary>
        private void CCalendar_Initialed(object sender, Calendar.CalendarMonth month)
        {
            if(month != null)
            {
                ShowDetail = true;
                CheckAndCreateCalendarTask(month._MonthIndex);
                if (cCalendar.SelectedDate != null)
                {
                    SetSelectedDate(cCalendar.SelectedDate.Value);
                }
                else SetDefaultDayDetail();
            }
            if(!_fastRender)
                LoadEmployeePictureAsync(EmployeeId);
        }

        /// <summary>
        /// After a 500 ms delay, this reads the calendar's current month and selected date, then
        /// marks the page initialized.
        /// </summary>
        private async void InitialDayDataAsync()
        {
            await Task.Delay(500);
            CheckAndCreateCalendarTask(cCalendar.CurrentMonth._MonthIndex);
            _initialed = true;
            if (cCalendar.SelectedDate != null)
            {
                SetSelectedDate(cCalendar.SelectedDate.Value);
            }
            else SetDefaultDayDetail();
        }

        /// <summary>
        /// The old day's detail is cleared first so it does not stay visible while the new day
        /// loads. SelectedDate is then set before the detail request, so that request's completion
        /// check compares against this date.
        /// </summary>
        private void CarouselCalendarView_SelectedDateChanged(object sender, DateTime selectedDate)
        {
            ClearCalendarDetail();
            SetSelectedDate(selectedDate);
            UpdateCalendarDetail(selectedDate);
            EventLogs.Insert(0, $"SelectedDateChanged : {selectedDate.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}");
        }

        /// <summary>
        /// The month task is created with false here. At initialization the default is used
        /// instead.
        /// </summary>
        private void CCalendar_MonthChanged(object sender, Calendar.CalendarMonth month)
        {
            CheckAndCreateCalendarTask(month._MonthIndex, false);
            EventLogs.Insert(0, $"MonthChanged : {month._MonthIndex.ToString("dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture)}");
        }

        /// <summary>
        /// The detail panel is hidden only in Navigate mode.
        /// </summary>
        private void CCalendar_ModeChanged(object sender, Calendar.CalendarMode mode)
        {
            ShowDetail = (mode != Calendar.CalendarMode.Navigate);
        }

        /// <summary>
        /// Device-based clocking types open the device clocking page and GPS opens the GPS page.
        /// Events without an id, or of any other type, are ignored. On the user's own calendar the
        /// owner access mode is used; otherwise the page's own mode is used.
        /// </summary>
        private void LstViewAttendance_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            if (e.Item is CalendarEventForBinding calendarEvent)
            {
                if (calendarEvent.eventId.HasValue)
                {
                    switch (calendarEvent.eventType)
                    {
                        case "Finger":
                        case "QRCode":
                        case "Manual":
                        case "Password":
                        case "Card":
                        case "Face":
                        case "Wifi":
                        case "BLE":
                        case "WebClocking":
                            Navigation.PushAsync(new DeviceClockingDetailPage(calendarEvent.eventId.Value, SelfCalendar ? FlowAccessMode.Owner : _flowAccessMode, true));
                            break;
                        case "GPS":
                            Navigation.PushAsync(new GPSClockingDetailPage(calendarEvent.eventId.Value, SelfCalendar ? FlowAccessMode.Owner : _flowAccessMode, true));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// This does the same as the list-tap handler, and also opens the leave history page for
        /// submitted or approved leave.
        /// </summary>
        private void CalendarEventTapped(CalendarEventForBinding calendarEvent)
        {
            if (calendarEvent != null)
            {
                if (calendarEvent.eventId.HasValue)
                {
                    switch (calendarEvent.eventType)
                    {
                        case "Finger":
                        case "QRCode":
                        case "Manual":
                        case "Password":
                        case "Card":
                        case "Face":
                        case "Wifi":
                        case "BLE":
                        case "WebClocking":
                            Navigation.PushAsync(new DeviceClockingDetailPage(calendarEvent.eventId.Value, SelfCalendar ? FlowAccessMode.Owner : _flowAccessMode, true));
                            break;
                        case "GPS":
                            Navigation.PushAsync(new GPSClockingDetailPage(calendarEvent.eventId.Value, SelfCalendar ? FlowAccessMode.Owner : _flowAccessMode, true));
                            break;
                        case "LeaveSubmitted":
                        case "LeaveApproved":
                            Navigation.PushAsync(new HistoryLeavePage(calendarEvent.eventId.Value, SelfCalendar ? FlowAccessMode.Owner : _flowAccessMode, null));
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The page counts as loading while either the general flag or the day-detail flag is set.
        /// </summary>
        public bool IsPageLoading()
        {
            return IsLoading || IsEventLoading;
        }

        public void SetPageLoading(bool flag)
        {
            IsLoading = flag;
        }

        public List<BarItem> LeaveUsages
        {
            get { return _leaveUsages; }
            set
            {
                _leaveUsages = value;
                OnPropertyChanged(nameof(LeaveUsages));
            }
        }

        public decimal UsedLateEarly
        {
            get { return _usedLateEarly; }
            set
            {
                _usedLateEarly = value;
                OnPropertyChanged(nameof(UsedLateEarly));
            }
        }

        public string LateEarlyDescription
        {
            get { return _lateEarlyDescription; }
            set
            {
                _lateEarlyDescription = value;
                OnPropertyChanged(nameof(LateEarlyDescription));
            }
        }

        public decimal UsedOnsite
        {
            get { return _usedOnsite; }
            set
            {
                _usedOnsite = value;
                OnPropertyChanged(nameof(UsedOnsite));
            }
        }

        public string OnsiteDescription
        {
            get { return _onsiteDescription; }
            set
            {
                _onsiteDescription = value;
                OnPropertyChanged(nameof(OnsiteDescription));
            }
        }

        public decimal UsedAbsent
        {
            get { return _usedAbsent; }
            set
            {
                _usedAbsent = value;
                OnPropertyChanged(nameof(UsedAbsent));
            }
        }

        public string AbsentDescription
        {
            get { return _absentDescription; }
            set
            {
                _absentDescription = value;
                OnPropertyChanged(nameof(AbsentDescription));
            }
        }

        public bool IsQuotaLoading
        {
            get => _IsQuotaLoading;
            set
            {
                _IsQuotaLoading = value;
                OnPropertyChanged(nameof(IsQuotaLoading));
            }
        }

        public bool IsWorkLoading
        {
            get => _IsWorkLoading;
            set
            {
                _IsWorkLoading = value;
                OnPropertyChanged(nameof(IsWorkLoading));
            }
        }

        /// <summary>
        /// _loadStatsComplete becomes true once both this and WorkStatSuccess are true. Nothing
        /// here sets it back, and unlike the other properties this one raises no change
        /// notification.
        /// </summary>
        public bool QuotaSuccess
        {
            get => _quotaSuccess;
            set
            {
                _quotaSuccess = value;
                if (_quotaSuccess && _workStatSuccess) _loadStatsComplete = true;
            }
        }

        public bool WorkStatSuccess
        {
            get => _workStatSuccess;
            set
            {
                _workStatSuccess = value;
                if (_quotaSuccess && _workStatSuccess) _loadStatsComplete = true;
            }
        }

        /// <summary>
        /// Both loads start without being awaited, so they can finish in either order.
        /// </summary>
        public void SetStatsDataByEmployeeId(string empId)
        {
            GetStatisticDataAsync(empId);
            GetLeaveQuotaDataAsync(empId);
        }

        /// <summary>
        /// A null or empty id falls back to the signed-in profile's employee id. If there is no
        /// profile, a null id is still sent. The leave filter covers only today and accepted
        /// status.
        /// </summary>
        private async void GetLeaveQuotaDataAsync(string empId = null)
        {
            IsQuotaLoading = true;
            ShowIcon = false;
            string employeeId = null;
            if (string.IsNullOrEmpty(empId))
            {
                var profile = App.UserProfile;
                if (profile != null)
                    employeeId = profile.employeeId;
            }
            else
            {
                employeeId = empId;
            }

            var filterParam = new LeavesUsageFillterParam();
            filterParam.employeeId = new string[] { employeeId };
            filterParam.fromDate = DateTime.Now.Date.ToDateFormat();
            filterParam.toDate = DateTime.Now.Date.ToDateFormat();
            filterParam.leaveStatus = new int[] { FlowActivityTypes.Accepted.GetHashCode() };
            filterParam.viewStatistics = true;
            var leave = await APIv4.GetLeaveUsage(filterParam);

            var takeLeavePageData = await APIv4.GetTakeLeavePageData(employeeId);
            // The half-day format is used only when the page-data request succeeded, returned
            // data, and has UseHalfDayLeave set.
            var HalfDayLeaveActiveCode = takeLeavePageData.IsSuccess && takeLeavePageData.ResultData != null && takeLeavePageData.ResultData.UseHalfDayLeave;
            // The quota spinner goes off only after both requests have returned.
            IsQuotaLoading = false;
            try
            {
                if (leave.IsSuccess)
                {
                    QuotaSuccess = true;
                    var items = new List<BarItem>();
                    if (leave.ResultDatas != null && leave.ResultDatas.Count > 0)
                    {
                        // The icon is shown only when at least one quota item came back. A
                        // successful but empty result binds an empty list.
                        ShowIcon = true;
                        _leaveQutotas = leave.ResultDatas;
                        foreach (var c in leave.ResultDatas)
                        {
                            items.Add(c.ToBarItem(useDecimalDayformatOnly: HalfDayLeaveActiveCode));
                        }
                    }

                    LeaveUsages = new List<BarItem>(items);
                }
                else
                {
                    // A failed request also binds an empty list, so the bars clear instead of
                    // keeping earlier data.
                    LeaveUsages = new List<BarItem>();
                }
            }
            catch (Exception ex)
            {
            }
        }

        private async void GetStatisticDataAsync(string empId = null)
        {
            IsWorkLoading = true;

            // The statistics cover today only, and the boolean arguments are passed as they stand.
            var resWorkStat = await APIv4.GetPersonalStatistics(DateTime.Now.Date, DateTime.Now.Date, empId, true, false, false, true, false, true);

            IsWorkLoading = false;
            if (resWorkStat.IsSuccess)
            {
                WorkStatSuccess = true;
                try
                {
                    // This is the length of a working day in minutes, used below to roll minutes
                    // into days. For example, 8.5 hours gives 510. With no result data it defaults
                    // to 480.
                    var workingHour = resWorkStat.ResultData != null ? (int)(resWorkStat.ResultData.workingHours * (60)) : 480;
                    // Stat Late and Early
                    if (resWorkStat.ResultData != null && resWorkStat.ResultData.lateEarly != null)
                    {
                        var totalLateEarly = resWorkStat.ResultData.lateEarly.Sum(x => x.maxMinutes);
                        var usedLateEarly = resWorkStat.ResultData.lateEarly.Sum(x => x.totalMinutes);
                        var sumTimes = resWorkStat.ResultData.lateEarly.Sum(x => x.count);
                        // Hours and minutes are summed separately and then combined. For example,
                        // summed hours 1 and summed minutes 75 give 135, which displays as 2 hours
                        // and 15 minutes.
                        var sumMinutes = resWorkStat.ResultData.lateEarly.Sum(x => x.hours) * 60 + resWorkStat.ResultData.lateEarly.Sum(x => x.minutes);
                        var hours = (int)(sumMinutes / 60);
                        var minutes = sumMinutes % 60;
                        var convert = new List<string>();
                        if (hours > 0)
                        {
                            convert.Add($"{hours} {AppResource.HourAbbv}");
                        }
                        if (minutes > 0)
                        {
                            convert.Add($"{minutes} {AppResource.MinuteAbbv}");
                        }
                        var rDiffHoursMinuteDisp = string.Join(" ", convert);
                        string exDesc = !string.IsNullOrEmpty(rDiffHoursMinuteDisp) ? $"({rDiffHoursMinuteDisp})" : string.Empty;
                        // This is the percentage of the allowed minutes already used, and 0 when
                        // the allowance is 0. For example, 30 used of 120 gives 25.
                        UsedLateEarly = totalLateEarly == 0 ? 0 : ((decimal)usedLateEarly / (decimal)totalLateEarly) * 100;
                        // When both hours and minutes are zero, the bracketed part is empty and
                        // only the count is shown.
                        LateEarlyDescription = $"{sumTimes} {AppResource.Times} {exDesc}";
                    }
                    // Stat Onsite
                    if (resWorkStat.ResultData != null && resWorkStat.ResultData.onsite != null)
                    {
                        var totalOnsite = resWorkStat.ResultData.onsite.Sum(x => x.maxMinutes);
                        var usedOnsite = resWorkStat.ResultData.onsite.Sum(x => x.totalMinutes);
                        var sumTimes = resWorkStat.ResultData.onsite.Sum(x => x.count);
                        var days = resWorkStat.ResultData.onsite.Sum(x => x.days);
                        var totalMinutes = resWorkStat.ResultData.onsite.Sum(x => x.hours) * 60 + resWorkStat.ResultData.onsite.Sum(x => x.minutes);
                        // Minutes that fill whole working days are counted as days. For example,
                        // with a 480-minute day, 960 minutes add 2 days and leave nothing for
                        // hours and minutes.
                        var extraDays = workingHour == 0 ? 0 : totalMinutes / workingHour;
                        days += extraDays;
                        // With a zero-length working day nothing turns into days, and all minutes
                        // are shown as hours and minutes.
                        var lastDayTotalMinutes = workingHour == 0 ? totalMinutes : totalMinutes % workingHour;
                        var hours = (int)(lastDayTotalMinutes / 60);
                        var minutes = lastDayTotalMinutes % 60;
                        var convert = new List<string>();
                        if (days > 0)
                        {
                            convert.Add($"{days} {AppResource.DayAbbv}");
                        }
                        if (hours > 0)
                        {
                            convert.Add($"{hours} {AppResource.HourAbbv}");
                        }
                        if (minutes > 0)
                        {
                            convert.Add($"{minutes} {AppResource.MinuteAbbv}");
                        }
                        var hoursMinute = string.Join(" ", convert);
                        string exDesc = !string.IsNullOrEmpty(hoursMinute) ? $"({hoursMinute})" : string.Empty;
                        // Onsite and leave results are assigned on the main thread. Late/early
                        // values above are assigned directly.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UsedOnsite = totalOnsite == 0 ? 0 : ((decimal)usedOnsite / (decimal)totalOnsite) * 100;
                            OnsiteDescription = $"{sumTimes} {AppResource.Times} {exDesc}";
                        });
                    }
                    // Stat Leave
                    if (resWorkStat.ResultData != null && resWorkStat.ResultData.leave != null)
                    {
                        // The leave statistics use the same steps as onsite and are shown through
                        // the Absent properties.
                        var totalAbsent = resWorkStat.ResultData.leave.Sum(x => x.maxMinutes);
                        var usedAbsent = resWorkStat.ResultData.leave.Sum(x => x.totalMinutes);
                        var sumTimes = resWorkStat.ResultData.leave.Sum(x => x.count);
                        var days = resWorkStat.ResultData.leave.Sum(x => x.days);
                        var totalMinutes = resWorkStat.ResultData.leave.Sum(x => x.hours) * 60 + resWorkStat.ResultData.leave.Sum(x => x.minutes);
                        var extraDays = workingHour == 0 ? 0 : totalMinutes / workingHour;
                        days += extraDays;
                        var lastDayTotalMinutes = workingHour == 0 ? totalMinutes : totalMinutes % workingHour;
                        var hours = (int)(lastDayTotalMinutes / 60);
                        var minutes = lastDayTotalMinutes % 60;
                        var convert = new List<string>();
                        if (days > 0)
                        {
                            convert.Add($"{days} {AppResource.DayAbbv}");
                        }
                        if (hours > 0)
                        {
                            convert.Add($"{hours} {AppResource.HourAbbv}");
                        }
                        if (minutes > 0)
                        {
                            convert.Add($"{minutes} {AppResource.MinuteAbbv}");
                        }
                        var hoursMinute = string.Join(" ", convert);
                        string exDesc = !string.IsNullOrEmpty(hoursMinute) ? $"({hoursMinute})" : string.Empty;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            UsedAbsent = totalAbsent == 0 ? 0 : ((decimal)usedAbsent / (decimal)totalAbsent) * 100;
                            AbsentDescription = $"{sumTimes} {AppResource.Times} {exDesc}";
                        });
                    }

                }
                catch (Exception ex)
                {
                }
            }
        }
    }
}
