/*
 * Shapes one employee's day for a dashboard calendar: holiday flags, in/out, onsite and leave
 * status strings with a display color, and a pending flag. A nested detail adds shift names,
 * planned working times, the holiday name and actual in and out times, and repeats employeeId and
 * isHoliday from its parent.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Use in  dashboard calendar widget
    /// </summary>
    public class EmployeeCalendarSummaryViewDTO
    {
        public string employeeId { get; set; }
        public DateTime date { get; set; }
        public bool isHoliday { get; set; }
        public bool isWeeklyShiftHoliday { get; set; }
        public string inoutStatus { get; set; }
        public string onsiteStatus { get; set; }
        public string leaveStatus { get; set; }
        public string statusColor { get; set; }
        public bool isPendingStatus { get; set; }
       public EmployeeSummaryDetail summaryDetail { get; set; }
    }
    /// <summary>
    /// Sumary List to display in calendar holiday tooltip
    /// </summary>
    public class EmployeeSummaryDetail
    {
        public string employeeId { get; set; }
        public string shiftName { get; set; }
        public string shiftShortName { get; set; }
        public DateTimeOffset? startWorkingTime { get; set; }
        public DateTimeOffset? endWorkingTime { get; set; }
        public bool isHoliday { get; set; }
        public string holidayName { get; set; }
        /// <summary>
        /// Both times are nullable, so a day with no clocking in or out can carry null here while
        /// the shift times are still set.
        /// </summary>
        public DateTimeOffset? inTime { get; set; }
        public DateTimeOffset? outTime { get; set; }
    }
}
