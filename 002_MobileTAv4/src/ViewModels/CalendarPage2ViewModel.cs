/*
 * Holds the state behind a calendar page for one employee, either the signed-in user or a team
 * member, and covers month calendar entries, holidays per year, each day's attendance and shift
 * time. Setting DisplayDate loads holidays for its year and calendar entries for its month.
 * Setting SelectedDate shows that day's holiday name and attendance list, served from memory
 * first, then from stored properties, then from the server. Results are merged into dictionaries
 * keyed by ticks, written back to App property storage, and handed to the view through
 * NewCalendarSource and property-change notifications. Attendance fetches run off the UI thread
 * and share loadingDateDictionary under a lock so only one request per day is in flight; results
 * go back to the view through Device.BeginInvokeOnMainThread.
 */
using C1.Xamarin.Forms.Calendar;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Views;
using Plugin.FirebasePushNotification;
using Plugin.FirebasePushNotification.Abstractions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// One instance serves one employee, fixed by EmployeeId in the constructor; every storage key
    /// and API call below is scoped by that id.
    /// </summary>
    public class CalendarPage2ViewModel : BaseViewModel
    {
        /// <summary>
        /// Holidays keyed by HolidayDateTick; SetDisplayHoliday looks them up with
        /// selectedDate.Date.Ticks, so a key only matches when it is the tick count of a midnight.
        /// </summary>
        private Dictionary<long, HolidayData> _holidayDictionary = new Dictionary<long, HolidayData>();
        /// <summary>
        /// Calendar entries keyed by DatetimeTicks, merged month by month and stored whole under
        /// APP_PROP_CALENDAR_DATA_LIST_{EmployeeId}.
        /// </summary>
        private Dictionary<long, CalendarData> _calendarDictionary = new Dictionary<long, CalendarData>();
        /// <summary>
        /// Attendance lists per day, keyed by the Ticks of the selected DateTime; written by
        /// GetAttendacnceList, GetCacheAttendance and RefreshCalendar.
        /// </summary>
        private Dictionary<long, List<AttendanceDataContext>> _AttendanceDictionary = new Dictionary<long, List<AttendanceDataContext>>();
        private Queue<WaitingRequestData> _WaitingRequestQueue = new Queue<WaitingRequestData>();

        /// <summary>
        /// Keys are yyyyMMdd strings of attendance fetches in flight; the value is whether that
        /// fetch shows the loading indicator. Every access takes a lock on this dictionary because
        /// GetAttendacnceList is started through Task.Run.
        /// </summary>
        private Dictionary<string, bool> loadingDateDictionary = new Dictionary<string, bool>();
        /// <summary>
        /// Shift times keyed by calendar date; once a date is here, GetShiftTime answers from
        /// memory and makes no server call.
        /// </summary>
        private Dictionary<DateTime, ShiftTime> _shiftDictionary = new Dictionary<DateTime, ShiftTime>();

        /// <summary>
        /// Years, as "yyyy", whose holidays were fetched with data; a year that failed or came back
        /// empty is not added, so it is requested again on the next display change.
        /// </summary>
        List<string> yearLoaded = new List<string>();
        /// <summary>
        /// Carries calendar entries for the view to draw: the whole stored set from GetCacheData,
        /// but only the newly fetched entries from GetCalendarData and RefreshCalendar.
        /// </summary>
        public event EventHandler<List<CalendarData>> NewCalendarSource;
        /// <summary>
        /// Raised at the end of RefreshCommand in both of its branches.
        /// </summary>
        public event EventHandler RefreshComplete;
        /// <summary>
        /// Raised by HintCommand with null event args.
        /// </summary>
        public event EventHandler HintToggle;

        #region Constructors

        /// <summary>
        /// Constructor for the signed-in user: id and clocking-icon visibility come from
        /// App.ProfileData, and the icon is shown unless GPS clock-in is disabled. InitCalendarData
        /// is async void, so the constructor returns before the stored data is loaded.
        /// </summary>
        public CalendarPage2ViewModel(INavigation nav)
        {
            Navigation = nav;
            this._RefreshedToday = false;

            // EmployeeId has to be set before InitCalendarData, since the storage keys it builds
            // contain the id.
            this.EmployeeId = App.ProfileData.employeeId;
            this.ShowClockingIcon = !App.ProfileData.disableGPSClockIn;
            InitCalendarData();
        }

        /// <summary>
        /// Constructor for viewing a team member: setting TeamMember fills the member name,
        /// position and picture, and the clocking icon stays hidden.
        /// </summary>
        public CalendarPage2ViewModel(INavigation nav, TeamMemberData teamMember)
        {
            Navigation = nav;
            this._RefreshedToday = false;

            this.TeamMember = teamMember;
            this.EmployeeId = teamMember.employeeId;
            this.ShowClockingIcon = false;
            InitCalendarData();
        }

        /// <summary>
        /// Order matters: stored calendar data first, then NowDate, then SelectedDate, then
        /// DisplayDate. SetDisplayAttendance compares SelectedDate with NowDate to decide the
        /// one-time refresh of today, so NowDate must already hold today when SelectedDate is set.
        /// </summary>
        private async void InitCalendarData()
        {
            await GetCacheData();
            this.NowDate = DateTime.Now.Date;

            this.SelectedDate = this.NowDate;
            DisplayDate = NowDate;
        }

        private async Task GetCacheData()
        {
            // For an id "E01" the key is "APP_PROP_CALENDAR_DATA_LIST_E01"; GetCalendarData and
            // RefreshCalendar save under the same key.
            string appCalendarDataKey = $"APP_PROP_CALENDAR_DATA_LIST_{this.EmployeeId}";
            var tmpCalendarDictionary = await App.GetPropertierDataAsync<Dictionary<long, CalendarData>>(appCalendarDataKey);

            // A null or empty stored dictionary leaves CalendarDictionary as it is and raises no
            // event.
            if (tmpCalendarDictionary != null && tmpCalendarDictionary.Count > 0)
            {

                // The dictionary swap and the event are posted to the main thread because the
                // event handlers update the view.
                Device.BeginInvokeOnMainThread(() =>
                {

                    this.CalendarDictionary = tmpCalendarDictionary;
                    NewCalendarSource?.Invoke(this, CalendarDictionary.Values.ToList());
                });
            }
        }

        /// <summary>
        /// Fetches one month of calendar entries for the month of displayDate, merges them into
        /// CalendarDictionary, tells the view, and saves the merged dictionary. Being async void,
        /// callers do not wait for it.
        /// </summary>
        private async void GetCalendarData(DateTime displayDate)
        {
            DateTime firstDayOfYear = new DateTime(displayDate.Year, 1, 1);
            DateTime lastDayOfYear = new DateTime(displayDate.Year, 12, 31);

            DateTime firstDayOfMonth = new DateTime(displayDate.Year, displayDate.Month, 1);
            DateTime lastDayOfMonth = new DateTime(displayDate.Year, displayDate.Month, DateTime.DaysInMonth(displayDate.Year, displayDate.Month));

            DateTime now = new DateTime(this.NowDate.Year, this.NowDate.Month, DateTime.DaysInMonth(NowDate.Year, NowDate.Month));
            DateTime startWorkDate = this.TeamMember != null ? this.TeamMember.StartWorkDate : App.ProfileData.StartWorkDate;

            // A month is fetched when its first or its last day is on or after the start work
            // date. With a start on 15 March, February's last day is before it and is skipped,
            // while March's last day, the 31st, is not, so March is fetched.
            if (firstDayOfMonth >= startWorkDate || lastDayOfMonth >= startWorkDate)
            {
                // Formatting with en-US keeps Gregorian years and ASCII digits whatever the device
                // culture, so the server always gets yyyyMMdd such as 20xx0301.
                var fromFormat = firstDayOfMonth.ToString("yyyyMMdd", new CultureInfo("en-US"));
                var toFormat = lastDayOfMonth.ToString("yyyyMMdd", new CultureInfo("en-US"));

                string appCalendarDataKey = $"APP_PROP_CALENDAR_DATA_LIST_{this.EmployeeId}";
                var calendars = await GetCalendarDataAsync(fromFormat, toFormat);
                if (calendars != null && calendars.Count > 0)
                {
                    // The merge works on a copy so the bound dictionary is not mutated off the UI
                    // thread; the finished copy then replaces the property reference.
                    var tmpDictionary = new Dictionary<long, CalendarData>(this.CalendarDictionary);

                    await Task.Run(() =>
                    {

                        foreach (var calendar in calendars)
                        {
                            // An entry with an existing tick key replaces the old one, and a new
                            // key is added; if the list holds the same tick twice, the later entry
                            // wins.
                            if (tmpDictionary.Keys.Any(k => k == calendar.DatetimeTicks))
                            {
                                tmpDictionary[calendar.DatetimeTicks] = calendar;
                            }
                            else
                            {
                                tmpDictionary.Add(calendar.DatetimeTicks, calendar);
                            }
                        }

                        // This wait for Imidiate Effect
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            // The property holds the whole merged set, while the event passes only
                            // this fetch's entries.
                            CalendarDictionary = tmpDictionary;
                            NewCalendarSource?.Invoke(this, calendars);
                        });
                    });

                    // ============ SAVE DATA to CCACHE ===============

                    if (this.CalendarDictionary.Values != null)
                    {
                        // Saves the whole merged dictionary so GetCacheData can restore every
                        // month loaded so far on the next start.
                        await App.SavePropertierData<Dictionary<long, CalendarData>>(appCalendarDataKey, CalendarDictionary);
                    }
                }
            }
        }

        /// <summary>
        /// Returns null when the call fails, has no data, or its Data is not a
        /// List&lt;CalendarData&gt;; callers treat null and empty alike.
        /// </summary>
        private async Task<List<CalendarData>> GetCalendarDataAsync(string fromFormat, string toFormat)
        {
            var response = await MobileTA_API_Service.GetCalendars(EmployeeId, fromFormat, toFormat);
            if (response.Success && response.HasData)
            {
                return response.Data as List<CalendarData>;
            }
            return null;
        }

        /// <summary>
        /// Loads holidays for the year of displayDate at most once per successful year, merges them
        /// into HolidayDictionary, and then refreshes the holiday shown for the selected date.
        /// </summary>
        private async void GetHolidayData(DateTime displayDate)
        {
            string yearFormat = displayDate.ToString("yyyy", new CultureInfo("en-US"));
            // Years already in yearLoaded return at once; a year is recorded only by
            // GetHolidayDataAsync on a successful response with data.
            if (yearLoaded.Contains(yearFormat)) return;

            string appHolidayDataKey = $"APP_PROP_HOLIDAY_DATA_{this.EmployeeId}";
            var holidays = await GetHolidayDataAsync(yearFormat);
            if (holidays != null && holidays.Count > 0)
            {
                {
                    // Same copy-then-swap merge as the calendar data, keyed by HolidayDateTick,
                    // with later duplicates winning.
                    var tmpDictionary = new Dictionary<long, HolidayData>(this.HolidayDictionary);

                    await Task.Run(() =>
                    {

                        foreach (var holiday in holidays)
                        {
                            if (tmpDictionary.Keys.Any(k => k == holiday.HolidayDateTick))
                            {
                                tmpDictionary[holiday.HolidayDateTick] = holiday;
                            }
                            else
                            {
                                tmpDictionary.Add(holiday.HolidayDateTick, holiday);
                            }
                        }

                        // This wait for Imidiate Effect
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            HolidayDictionary = tmpDictionary;
                        });
                    });

                    if (this.HolidayDictionary.Values != null)
                    {
                        // Re-evaluates the holiday banner for the current SelectedDate, since the
                        // holiday list may have changed.
                        SetDisplayHoliday(this.SelectedDate);
                    }
                }
            }
        }

        private async Task<List<HolidayData>> GetHolidayDataAsync(string yearFormath)
        {
            // The two trailing empty strings are passed as they stand; only the year and employee
            // id select the data.
            var response = await MobileTA_API_Service.GetHolidays(yearFormath, EmployeeId, "", "");
            if (response.Success && response.HasData)
            {
                // The year is marked loaded here, before the caller merges, and only when the call
                // succeeded with data.
                this.yearLoaded.Add(yearFormath);
                return response.Data as List<HolidayData>;
            }
            return null;
        }

        /// <summary>
        /// Loads one day's attendance and shift time from the server unless a load for that day is
        /// already running. The result is sorted, saved to storage and put in AttendanceDictionary,
        /// and is shown only if that day is still selected.
        /// </summary>
        private async void GetAttendacnceList(DateTime selectedDate, bool showLoadingIndicator = true)
        {
            string selectedDateFormat = selectedDate.ToString("yyyyMMdd", new CultureInfo("en-US"));

            // A load for this day is already running, so no second request is made; the indicator
            // just follows that load's setting.
            if (ContainsLoadingDate(selectedDateFormat))
            {
                bool displayLoadingStatus;
                if (TryGetLoadingStatus(selectedDateFormat, out displayLoadingStatus))
                {
                    this.IsLoading = displayLoadingStatus;
                }
            }
            else
            {
                IsLoading = showLoadingIndicator;

                bool canAdd = false;
                // Check and add happen under one lock, so among concurrent callers for the same
                // day only one gets canAdd and sends the request.
                lock (loadingDateDictionary)
                {
                    if (!loadingDateDictionary.ContainsKey(selectedDateFormat))
                    {
                        loadingDateDictionary.Add(selectedDateFormat, showLoadingIndicator);
                        canAdd = true;
                    }
                }

                if (canAdd)
                {
                    Task<List<AttendanceDataContext>> taskAtt = GetAttendacnceListAsync(selectedDateFormat);
                    var attendanceList = await taskAtt;
                    // Removing the day after the fetch lets a later selection of that day request
                    // it again.
                    lock (loadingDateDictionary)
                    {
                        loadingDateDictionary.Remove(selectedDateFormat);
                    }

                    // Null means one of the server calls failed; the stored list and
                    // AttendanceDictionary then keep their previous contents.
                    if (attendanceList != null)
                    {
                        // Clockings and approvals arrive as two blocks; sorting by FromDateTime
                        // puts them into one time line.
                        attendanceList = attendanceList.OrderBy(x => x.FromDateTime).ToList();

                        // Saved under the per-day key that GetCacheAttendance reads, e.g.
                        // APP_PROP_ATTENDANCES_DATA_LIST_{EmployeeId}_yyyyMMdd.
                        await App.SavePropertierData<List<AttendanceDataContext>>($"APP_PROP_ATTENDANCES_DATA_LIST_{EmployeeId}_{selectedDateFormat}", attendanceList); ;
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            if (this.AttendanceDictionary.Keys.Any(k => k == selectedDate.Ticks))
                            {
                                this.AttendanceDictionary[selectedDate.Ticks] = attendanceList;
                            }
                            else
                            {
                                this.AttendanceDictionary.Add(selectedDate.Ticks, attendanceList);
                            }
                        });
                    }

                    await Task.WhenAll(taskAtt);
                    // The shift time is skipped, and treated as null, when the profile is missing
                    // or disables shifts on mobile.
                    ShiftTime shiftTime = (App.ProfileData != null && !App.ProfileData.disableShiftOnMobile) ? await GetShiftTime(selectedDate) : null;

                    // The result is applied only while the page is showing and the user is still
                    // on the day that was fetched; after a failed fetch the current list is kept.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsLoading = false;

                        if (!_IsDisAppear)
                        {
                            if (this.SelectedDate.Ticks == selectedDate.Ticks)
                            {
                                this.AttendanceList = attendanceList ?? this.AttendanceList;
                                // A shift is shown only when its weekend field is "no"; a
                                // startTime "08:00" and endTime "17:00" give "<WorkingTime> :
                                // 08:00 - 17:00".
                                this.IsShiftVisible = shiftTime != null && shiftTime.weekend == "no";
                                this.ShiftData = shiftTime != null && shiftTime.weekend == "no" ? $"{LocaleResource.WorkingTime} : {shiftTime.startTime} - {shiftTime.endTime}" : string.Empty;
                            }
                        }
                    });
                }
            }
        }

        /// <summary>
        /// Lock-guarded check for a running attendance load of the given yyyyMMdd day.
        /// </summary>
        private bool ContainsLoadingDate(string dateFormat)
        {
            lock (loadingDateDictionary)
            {
                return loadingDateDictionary.ContainsKey(dateFormat);
            }
        }

        /// <summary>
        /// Lock-guarded read of whether the running load for that day shows the loading indicator.
        /// </summary>
        private bool TryGetLoadingStatus(string dateFormat, out bool status)
        {
            lock (loadingDateDictionary)
            {
                return loadingDateDictionary.TryGetValue(dateFormat, out status);
            }
        }

        /// <summary>
        /// Returns the shift for the date from ShiftDictionary, or asks the server and keeps a
        /// non-null answer there; IsLoading is raised only around the server call.
        /// </summary>
        private async Task<ShiftTime> GetShiftTime(DateTime selectedDate)
        {
            if (this.ShiftDictionary.ContainsKey(selectedDate.Date))
            {
                return this.ShiftDictionary[selectedDate.Date];
            }

            IsLoading = true;

            string selectedDateFormat = selectedDate.Date.ToString("yyyyMMdd", new CultureInfo("en-US"));
            var response = await MobileTA_API_Service.GetShiftTime(EmployeeId, selectedDateFormat, "");

            IsLoading = false;


            // A successful response with no ShiftTime returns null and caches nothing, so that
            // date is asked for again next time.
            if (response.Success)
            {
                // When finish
                var shifttime = response.Data as ShiftTime;
                if (shifttime != null)
                {
                    if (this.ShiftDictionary.ContainsKey(selectedDate.Date))
                    {
                        this.ShiftDictionary[selectedDate.Date] = shifttime;
                    }
                    else
                    {
                        this.ShiftDictionary.Add(selectedDate.Date, shifttime);
                    }
                }

                return shifttime;
            }

            return null;
        }

        /// <summary>
        /// Reads a day's stored attendance list; when present, even if empty, it is put in
        /// AttendanceDictionary, shown at once, and true is returned.
        /// </summary>
        private async Task<bool> GetCacheAttendance(DateTime selectedDate)
        {
            string selectedFormat = selectedDate.ToString("yyyyMMdd", new CultureInfo("en-US"));
            var attendances = await App.GetPropertierDataAsync<List<AttendanceDataContext>>($"APP_PROP_ATTENDANCES_DATA_LIST_{EmployeeId}_{selectedFormat}");
            if (attendances != null)
            {
                if (this.AttendanceDictionary.Keys.Any(k => k == selectedDate.Ticks))
                {
                    this.AttendanceDictionary[selectedDate.Ticks] = attendances;
                }
                else
                {
                    this.AttendanceDictionary.Add(selectedDate.Ticks, attendances);
                }
                this.AttendanceList = attendances;  
                return true;
            }
            return false;
        }

        #endregion

        #region Privates

        /// <summary>
        /// Shows the Thai holiday name when the profile language is th-TH and the default name
        /// otherwise; if HolidayDictionary is null, IsHoliday and HolidayName are left unchanged.
        /// </summary>
        private void SetDisplayHoliday(DateTime selectedDate)
        {
            HolidayData holiday = null;
            if (this.HolidayDictionary != null)
            {
                if (this.HolidayDictionary.TryGetValue(selectedDate.Date.Ticks, out holiday))
                {
                    this.HolidayName = (App.ProfileData.language == "th-TH") ? holiday.holidayNameTh : holiday.holidayName;
                    this.IsHoliday = true;
                }
                else
                {
                    this.IsHoliday = false;
                }
            }
        }

        /// <summary>
        /// Three paths: a memory hit is shown and then refreshed without the indicator; a storage
        /// hit is shown and refreshed; nothing found clears the list and fetches with the
        /// indicator.
        /// </summary>
        private async void SetDisplayAttendance(DateTime selectedDate)
        {
            if (this.AttendanceDictionary.TryGetValue(selectedDate.Date.Ticks, out List<AttendanceDataContext> attendanceList))
            {
                this.AttendanceList = attendanceList;
                IsLoading = false;
                // GetAttendacnceList is async void, so the Task.Run task completes once that
                // method reaches its first await, not when its data arrives.
                await Task.Run(() => GetAttendacnceList(selectedDate, false));
            }
            else
            {
                // The list and the shift line are cleared first, so the previous day's data is not
                // left on screen while this day loads.
                AttendanceList = new List<AttendanceDataContext>();
                IsShiftVisible = false;
                if (await GetCacheAttendance(selectedDate))
                {
                    // _RefreshedToday makes the refresh of today that shows the indicator happen
                    // only once per instance; other stored days refresh silently.
                    if (this.SelectedDate == this.NowDate && !this._RefreshedToday)
                    {
                        this._RefreshedToday = true;
                        await Task.Run(() => GetAttendacnceList(selectedDate, true));
                    }

                    else
                    {
                        await Task.Run(() => GetAttendacnceList(selectedDate, false));

                    }
                }
                else
                {

                    await Task.Run(() => GetAttendacnceList(selectedDate, true));
                }
            }
        }

        /// <summary>
        /// Builds one day's combined list from clockings and non-entry approvals. It returns null
        /// when either server call fails, and also shows the messages when the calendar page is
        /// current.
        /// </summary>
        private async Task<List<AttendanceDataContext>> GetAttendacnceListAsync(string selectedDateFormat)
        {
            var clockingList = new List<ClockingData>();
            var approvalList = new List<ApprovalData>();

            // Clocking
            string fromDateTime = $"{selectedDateFormat}000000";
            string toDateTime = $"{selectedDateFormat}235959";

            // Ticks
            long? firstDateTick = null;
            long? lastDateTick = null;

            // Messages are deduplicated, so the same failure text from both calls appears once in
            // the alert.
            var errMsgs = new List<string>();

            // Clocking
            var clockingResponse = await MobileTA_API_Service.GetClockings(EmployeeId, fromDateTime, toDateTime, "", "", "", "no");
            // A successful call with no data leaves the list empty and is not an error.
            if (clockingResponse.Success && clockingResponse.HasData)
            {
                clockingList = clockingResponse.Data as List<ClockingData>;
                if (clockingList != null && clockingList.Count > 0)
                {
                    long minDateTick = clockingList.Min(t => t.FromDateTick);
                    long maxDateTick = clockingList.Max(t => t.ToDateTick);

                    if (firstDateTick == null || minDateTick < firstDateTick)
                    {
                        firstDateTick = minDateTick;
                    }

                    if (lastDateTick == null || maxDateTick > lastDateTick)
                    {
                        lastDateTick = maxDateTick;
                    }
                }
            }
            else if (!clockingResponse.Success && !errMsgs.Contains(clockingResponse.Message))
            {
                errMsgs.Add(clockingResponse.Message);
            }

            // Approval

            var approvalResponse = await MobileTA_API_Service.GetApprovals_by_EmployeeId(EmployeeId, "", "", "", "", selectedDateFormat, selectedDateFormat, "", "", "", "", "", "approve", "yes");
            if (approvalResponse.Success && approvalResponse.HasData)
            {
                approvalList = approvalResponse.Data as List<ApprovalData>;
                // Approvals whose flowType is "entry", in any letter case, are left out of the
                // day's list.
                approvalList = approvalList.Where(c => c.flowType.ToLower() != "entry").ToList();
                if (approvalList != null && approvalList.Count > 0)
                {
                    long minDateTick = approvalList.Min(t => t.FromDateTick);
                    long maxDateTick = approvalList.Max(t => t.ToDateTick);

                    if (firstDateTick == null || minDateTick < firstDateTick)
                    {
                        firstDateTick = minDateTick;
                    }

                    if (lastDateTick == null || maxDateTick > lastDateTick)
                    {
                        lastDateTick = maxDateTick;
                    }

                }
            }
            else if (!approvalResponse.Success && !errMsgs.Contains(approvalResponse.Message))
            {
                errMsgs.Add(approvalResponse.Message);
            }

            // Any error discards both results, so a day never shows clockings without its
            // approvals or the reverse.
            if (errMsgs.Count == 0)
            {
                var attList = new List<AttendanceDataContext>(); // MUST Create as newItem


                if (clockingList != null && clockingList.Count > 0)
                {
                    // Each item keeps its source object in Clocking or Approval, with the other
                    // left null, so handlers can tell the two kinds apart.
                    var convertedlist = clockingList.Select(c => new AttendanceDataContext()
                    {
                        LogId = c.LogDetailId,
                        FromDateTime = c.FromDateTime,
                        Type = c.TypeUppercase,
                        DisplayType = c.DisplayType,
                        BackColor = c.BackColor,
                        DisplayTime = c.DisplayTime,
                        DisplayTextEN = c.DisplayTextEN,
                        DisplayTextTH = c.DisplayTextTH,
                        Icon = c.Icon,
                        ShowArrowIcon = c.ShowArrowIcon,
                        Clocking = c,
                        Approval = null
                    }).ToList();

                    if (convertedlist != null && convertedlist.Count > 0)
                    {
                        attList.AddRange(convertedlist);
                    }
                }

                if (approvalList != null && approvalList.Count > 0)
                {
                    var convertedlist = approvalList.Select(c => new AttendanceDataContext()
                    {
                        LogId = c.LogDetailId,
                        FromDateTime = c.FromDateTime,
                        Type = c.TypeUppercase,
                        DisplayType = c.DisplayType,
                        BackColor = c.BackColor,
                        DisplayTime = c.DisplayTime,
                        DisplayTextEN = c.DisplayTextEN,
                        DisplayTextTH = c.DisplayTextTH,
                        Icon = c.Icon,
                        ShowArrowIcon = c.ShowArrowIcon,
                        Clocking = null,
                        Approval = c
                    }).ToList();

                    if (convertedlist != null && convertedlist.Count > 0)
                    {
                        attList.AddRange(convertedlist);
                    }
                }

                return attList;


            }
            else
            {
                // The alert is shown only while the calendar page is current, so a background
                // fetch does not raise it over another page.
                if (App.CurrentPageIs(typeof(CalendarPage2)))
                {
                    string errorMsg = string.Join(Environment.NewLine, errMsgs);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.DisplayAlert(LocaleResource.msgGetDataFail, errorMsg, LocaleResource.OK);
                    });

                }
            }

            return null;
        }

        /// <summary>
        /// Refreshes one day: its calendar entry from the server, then its attendance list. Unlike
        /// GetAttendacnceList it does not use loadingDateDictionary, storage or the shift lookup.
        /// </summary>
        protected async Task RefreshCalendar(DateTime refreshDate)
        {
            string selectedFormat = refreshDate.ToString("yyyyMMdd", new CultureInfo("en-US"));

            DateTime firstDayOfMonth = new DateTime(refreshDate.Year, refreshDate.Month, 1);
            DateTime lastDayOfMonth = new DateTime(refreshDate.Year, refreshDate.Month, DateTime.DaysInMonth(refreshDate.Year, refreshDate.Month));

            DateTime now = new DateTime(this.NowDate.Year, this.NowDate.Month, DateTime.DaysInMonth(NowDate.Year, NowDate.Month));
            DateTime startWorkDate = this.TeamMember != null ? this.TeamMember.StartWorkDate : App.ProfileData.StartWorkDate;

            if (firstDayOfMonth >= startWorkDate || lastDayOfMonth >= startWorkDate)
            {
                string appCalendarDataKey = $"APP_PROP_CALENDAR_DATA_LIST_{this.EmployeeId}";

                // From and to are the same day, so at most that day's entry is expected.
                var calendars = await GetCalendarDataAsync(selectedFormat, selectedFormat);
                if (calendars != null && calendars.Count > 0)
                {
                    // Only the first returned entry is merged, and it goes into the current
                    // dictionary in place rather than through a copy.
                    var calData = calendars.FirstOrDefault();
                    if (calData != null)
                    {
                        if (this.CalendarDictionary.Keys.Any(k => k == calData.DatetimeTicks))
                        {
                            this.CalendarDictionary[calData.DatetimeTicks] = calData;
                        }
                        else
                        {
                            this.CalendarDictionary.Add(calData.DatetimeTicks, calData);
                        }
                    }


                    this.NewCalendarSource?.Invoke(this, calendars);

                    // ============ SAVE DATA to CCACHE ===============

                    if (this.CalendarDictionary.Values != null)
                    {
                        await App.SavePropertierData<Dictionary<long, CalendarData>>(appCalendarDataKey, CalendarDictionary);
                    }
                }
            }

            // When the list comes back null or empty, the selected day's list is cleared below
            // instead of keeping the old one.
            var attList = await GetAttendacnceListAsync(selectedFormat);
            if (attList != null && attList.Count > 0)
            {

                // Remove then Add replaces any list already held for that tick.
                this.AttendanceDictionary.Remove(refreshDate.Ticks);
                this.AttendanceDictionary.Add(refreshDate.Ticks, attList);
                if (!_IsDisAppear)
                {
                    if (this.SelectedDate.Ticks == refreshDate.Ticks)
                    {
                        this.AttendanceList = attList;
                    }
                }
            }
            else if (!_IsDisAppear)
            {
                if (this.SelectedDate.Ticks == refreshDate.Ticks)
                {
                    this.AttendanceList = new List<AttendanceDataContext>();
                }

            }
        }

        /// <summary>
        /// Drops the member, the images and the shared dictionaries. After it runs, members that
        /// read these dictionaries without a null check cannot be used, so it has to be the last
        /// call on the instance.
        /// </summary>
        public void Cleanup()
        {
            this.TeamMember = null;
            this.MemberImageSource = null;
            this.HolidayDictionary = null;
            this.CalendarDictionary = null;
            AttendanceDictionary = null;
            this._WaitingRequestQueue = null;
            this.loadingDateDictionary = null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// While true, fetched attendance and shift results are still stored but are no longer
        /// pushed into AttendanceList or the shift fields.
        /// </summary>
        public bool _IsDisAppear;
        private bool _RefreshedToday;
        private bool _showMemberData;
        public bool ShowMemberData
        {
            get { return this._showMemberData; }
            set { this._showMemberData = value; }
        }

        TeamMemberData _teamMember;
        public TeamMemberData TeamMember
        {
            get { return this._teamMember; }
            // A non-null member fills the name (Thai when the profile language is th-TH), position
            // and picture, and shows the member panel; null leaves those fields as they were.
            set
            {
                this._teamMember = value;

                if (this._teamMember != null)
                {
                    this.ShowMemberData = true;
                    this.MemberFullname = App.ProfileData.language == "th-TH" ? _teamMember.FullNameTH : _teamMember.FullName;
                    this.MemberJobPos = _teamMember.position;
                    // "profile_generic.png" is passed as the fallback image for the member's
                    // base64 picture.
                    this.MemberImageSource = Utility.ImageBase64toImageSource(_teamMember.picture, "profile_generic.png", false);
                }
                OnPropertyChanged(nameof(TeamMember));
            }
        }

        string _memberFullname;
        public string MemberFullname
        {
            get { return _memberFullname; }
            set
            {
                this._memberFullname = value;
                OnPropertyChanged(nameof(MemberFullname));
            }
        }

        string _memberJobPos;
        public string MemberJobPos
        {
            get { return _memberJobPos; }
            set
            {
                this._memberJobPos = value;
                OnPropertyChanged(nameof(MemberJobPos));
            }
        }

        private ImageSource _memberImageSoutce;
        public ImageSource MemberImageSource
        {
            get { return _memberImageSoutce; }
            set
            {
                this._memberImageSoutce = value;
                OnPropertyChanged(nameof(MemberImageSource));
            }
        }

        private string _empId;
        /// <summary>
        /// Set only in the constructors and raises no change notification; cache keys and API calls
        /// read it.
        /// </summary>
        public string EmployeeId
        {
            get { return _empId; }
            set
            {
                this._empId = value;
            }
        }

        DateTime _nowDate;
        /// <summary>
        /// Setting it also rebuilds TodayText from the localized label and ToDateFormat.
        /// </summary>
        public DateTime NowDate
        {
            get { return _nowDate; }
            set
            {
                this._nowDate = value;
                this.TodayText = $"{LocaleResource.lblTodayDate} : {this._nowDate.ToDateFormat()}";
                OnPropertyChanged(nameof(NowDate));
            }
        }

        string _todayText;
        public string TodayText
        {
            get { return _todayText; }
            set
            {
                this._todayText = value;
                OnPropertyChanged(nameof(TodayText));
            }
        }


        string _selectedDateText;
        public string SelectedDateText
        {
            get => _selectedDateText;
            set
            {
                this.SetProperty(ref _selectedDateText, value);
                OnPropertyChanged(nameof(SelectedDateText));
            }
        }

        string _holidayName;
        public string HolidayName
        {
            get => _holidayName;
            set
            {
                this.SetProperty(ref _holidayName, value);
                OnPropertyChanged(nameof(HolidayName));
            }
        }

        private bool _isHoliday;
        public bool IsHoliday
        {
            get { return this._isHoliday; }
            set
            {
                this._isHoliday = value;
                OnPropertyChanged(nameof(IsHoliday));
            }
        }

        DateTime _displayDate;
        /// <summary>
        /// Each set starts a holiday load for the year, skipped if the year is already loaded, and
        /// a calendar fetch for the month, which is repeated on every set.
        /// </summary>
        public DateTime DisplayDate
        {
            get { return _displayDate; }
            set
            {
                this._displayDate = value;
                SetDisplayCalendar(this._displayDate);
                OnPropertyChanged(nameof(DisplayDate));
            }
        }

        /// <summary>
        /// Both loaders are async void, so they run concurrently and this returns before either
        /// finishes.
        /// </summary>
        private void SetDisplayCalendar(DateTime displayDate)
        {
            GetHolidayData(displayDate);
            GetCalendarData(displayDate);
        }

        DateTime _selectedDate;
        /// <summary>
        /// Order: the label text, then the holiday banner, then the attendance load, then the
        /// notification. "d/M/yy" is formatted in the profile's culture, so with th-TH the year
        /// comes from the Thai Buddhist calendar.
        /// </summary>
        public DateTime SelectedDate
        {
            get { return _selectedDate; }
            set
            {
                this._selectedDate = value;
                this.SelectedDateText = $"{LocaleResource.lblSelectedDate} : {this._selectedDate.ToString("d/M/yy", new CultureInfo(App.ProfileData.language))}";
                SetDisplayHoliday(this._selectedDate);
                SetDisplayAttendance(this._selectedDate);
                OnPropertyChanged(nameof(SelectedDate));
            }
        }

        List<AttendanceDataContext> _attendanceList;
        public List<AttendanceDataContext> AttendanceList
        {
            get { return _attendanceList; }
            set
            {
                _attendanceList = value;
                OnPropertyChanged(nameof(AttendanceList));
            }
        }

        bool _isLoading;
        /// <summary>
        /// While IsRefreshing is true, any value is stored as false, so the loading indicator never
        /// shows together with the pull-to-refresh spinner.
        /// </summary>
        public bool IsLoading
        {
            get
            {
                return _isLoading;
            }
            set
            {
                if (this.IsRefreshing)
                {
                    this._isLoading = false;
                }
                else
                {
                    this._isLoading = value;
                }

                OnPropertyChanged(nameof(IsLoading));
            }
        }

        bool _isRefreshing;
        public bool IsRefreshing
        {
            get { return _isRefreshing; }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged(nameof(IsRefreshing));
            }
        }

        private const int MaxRequestCount = 1;

        /// <summary>
        /// Each read of the property builds a new Command.
        /// </summary>
        public ICommand RefreshCommand
        {
            get
            {
                return new Command(async () =>
                {
                    if (!IsLoading)
                    {
                        // IsRefreshing is cleared first so that the next line's IsLoading = true
                        // is not forced back to false by the IsLoading setter.
                        IsRefreshing = false;
                        IsLoading = true;
                        await RefreshCalendar(SelectedDate);
                        IsLoading = false;

                        RefreshComplete?.Invoke(this, new EventArgs());
                    }
                    else
                    {
                        // A load is already running, so the pull-to-refresh is ended without
                        // starting a second one.
                        IsRefreshing = false;
                        RefreshComplete?.Invoke(this, new EventArgs());
                    }
                });
            }
        }

        public ICommand HintCommand
        {
            get
            {
                return new Command(() =>
                {
                    this.HintToggle?.Invoke(this, null);
                });
            }
        }

        private bool _ShowClockingIcon;
        public bool ShowClockingIcon
        {
            get { return _ShowClockingIcon; }
            set
            {
                this._ShowClockingIcon = value;
                OnPropertyChanged(nameof(ShowClockingIcon));
            }
        }

        bool _isShiftVisible;
        public bool IsShiftVisible
        {
            get { return _isShiftVisible; }
            set
            {
                _isShiftVisible = value;
                OnPropertyChanged(nameof(IsShiftVisible));
            }
        }

        private string _shiftData;

        public string ShiftData
        {
            get { return this._shiftData; }
            set
            {
                this._shiftData = value;
                OnPropertyChanged(nameof(ShiftData));
            }
        }

        public Dictionary<long, HolidayData> HolidayDictionary
        {
            get => _holidayDictionary;
            set
            {
                this._holidayDictionary = value;
                OnPropertyChanged(nameof(HolidayDictionary));
            }
        }

        public Dictionary<long, CalendarData> CalendarDictionary
        {
            get => _calendarDictionary;
            set
            {
                this._calendarDictionary = value;
                OnPropertyChanged(nameof(CalendarDictionary));
            }
        }

        public Dictionary<long, List<AttendanceDataContext>> AttendanceDictionary
        {
            get { return _AttendanceDictionary; }
            set
            {
                this._AttendanceDictionary = value;
                OnPropertyChanged(nameof(AttendanceDictionary));
            }
        }

        public INavigation Navigation { get; set; }


        /// <summary>
        /// Opens CheckInOutPage on the page's navigation stack without awaiting the push.
        /// </summary>
        public ICommand CheckInOutCommand
        {
            get
            {
                return new Command(() =>
                {
                    Navigation.PushAsync(new CheckInOutPage());
                });
            }
        }

        public ICommand ProfileCommand
        {
            get
            {
                return new Command(() =>
                {
                    // Does nothing for the signed-in user's own calendar; only a team member's
                    // calendar opens ProfilePage.
                    if (this.TeamMember != null)
                    {
                        Navigation.PushAsync(new ProfilePage(TeamMember));
                    }
                });
            }
        }

        /// <summary>
        /// Replacing this dictionary drops every cached shift, so GetShiftTime asks the server
        /// again for each date.
        /// </summary>
        public Dictionary<DateTime, ShiftTime> ShiftDictionary
        {
            get { return _shiftDictionary; }
            set
            {
                _shiftDictionary = value;
                OnPropertyChanged(nameof(ShiftDictionary));
            }
        }

        #endregion
    }
}
