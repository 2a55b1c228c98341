using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    // class to display Detail after create 
    //events for shift-card  in calendar month view
    //events for clocking-card  
    public class EmployeeCalendarDetailViewDTO
    {
        public DateTime date { get; set; } //calendar date is the actual day (might be cross over with the start or end time)
        //for example, calendar date is 1 Sep 10:00 PM but the shift time is 28 Aug 10:00 PM - 31 Aug 7:00 AM
        public string description { get; set; }
        public string shiftName { get; set; }
        public bool isDailyShift { get; set; }
        public bool isWeeklyShift { get; set; }
        public bool isDefaultShift { get; set; }
        public int shiftMode { get; set; }
        public DateTimeOffset? startWorkingTime { get; set; }
        public DateTimeOffset? endWorkingTime { get; set; }
        public List<EmployeeCalendarEventViewDTO> events { get; set; }
        public List<EmployeeCalendarDetailSpanViewDTO> spans { get; set; }
        public List<EmployeeCalendarDetailPeriodViewDTO> periods { get; set; }
    }
    // events for shift-card  
    public class EmployeeCalendarEventViewDTO
    {
        public DateTime calendarDate { get; set; }//for example, calendar date is 1 Sep 10:00 PM but the shift or clocking date is 28 Aug 10:00 PM
        public DateTimeOffset fromTime { get; set; }
        public DateTimeOffset toTime { get; set; }
        public string eventType { get; set; }
        public string eventAbbv { get; set; }
        public int? eventId { get; set; }
        public int? subEventId { get; set; }
        public string description { get; set; } //for clocking event
    }
    // periods for shift-card  
    public class EmployeeCalendarDetailPeriodViewDTO
    {
        public DateTime fromDateTime { get; set; }
        public DateTime toDateTime { get; set; }
        public bool isOvertime { get; set; }
        public decimal? overtimeRate { get; set; }
        /// <summary>
        /// The colour depends on isOvertime alone: one fixed colour for working time, another for
        /// overtime. overtimeRate never changes it.
        /// </summary>
        public string periodTypeBackColor
        {
            get
            {
                if (isOvertime == false)
                {
                    return "#00a000";
                }
                else
                {
                    return "#336699";
                }
            }

        }
        //period type "WT"- Workingtime,"OT" Overtime
        public string periodTypeAbbv
        {
            get
            {
                if (isOvertime == false)
                {
                    return "WT";
                }
                else
                {
                    return "OT";
                }
            }

        }
    }
    // display time picker
    public class PeriodForSelectedViewDTO
    {
        //for clocking model
        public int Index
        {
            get;
            set;
        }
        public DateTime fromDateTime
        {
            get;
            set;
        }
        public DateTime toDateTime
        {
            get;
            set;
        }
        public bool startNextDay
        {
            get;
            set;
        }
        public bool endNextDay
        {
            get;
            set;
        }
        public bool isOvertime
        {
            get;
            set;
        }
        public decimal? overtimeRate
        {
            get;
            set;
        }
        //for  daily-shift model
        public TimeSpan FromTime
        {
            get
            {
                // Only the time of day is kept. The date part, and so any move to the next day, is
                // dropped, and startNextDay and endNextDay carry that instead.
                return fromDateTime.TimeOfDay;
            }
        }
        public TimeSpan ToTime
        {
            get
            {
                return toDateTime.TimeOfDay;
            }
        }
        public string DisplayText
        {
            get
            {
                // The format puts each star after its own time, not in argument order: {0}{2} is
                // the from time with the start flag, and {1}{3} is the to time with the end flag.
                // Example: 22:00 to 06:00 with only endNextDay set gives "22:00 - 06:00*".
                // Invariant culture keeps the colon whatever the server culture.
                return string.Format("{0}{2} - {1}{3}", fromDateTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture), toDateTime.ToString("HH:mm", System.Globalization.CultureInfo.InvariantCulture), startNextDay ? "*" : string.Empty, endNextDay ? "*" : string.Empty);
            }
        }
    }
    // span for shift-card ,appear in shift day-period bar
    public class EmployeeCalendarDetailSpanViewDTO
    {
        /// <summary>
        /// These spans are TimeSpan offsets, unlike the whole-minute fromMinute and toMinute of
        /// DailyShiftSpanViewDTO.
        /// </summary>
        public TimeSpan fromSpan { get; set; }
        public TimeSpan toSpan { get; set; }
        public bool isOvertime { get; set; }
        public decimal? overtimeRate { get; set; }
    }
}
