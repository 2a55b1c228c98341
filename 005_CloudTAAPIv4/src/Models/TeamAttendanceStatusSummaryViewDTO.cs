/*
 * Describes one day's team attendance: a row per employee with times and status flags, plus the
 * shifts offered for selection.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class TeamAttendanceStatusSummaryViewDTO
    {
        public DateTime date { get; set; }
        /// <summary>
        /// Both sequences have no initializer and stay null until assigned.
        /// </summary>
        public IEnumerable<AttendanceStatusViewDTO> attendances { get; set; }
        public IEnumerable<AttendanceShiftSelectionViewDTO> shiftSelection { get; set; }
    }

    public class AttendanceStatusViewDTO
    {
        public string employeeId { get; set; }
        public string fullName { get; set; }
        public string localFullName { get; set; }
        public string position { get; set; }
        public bool hasPicture { get; set; }
        public string status { get; set; }
        public bool isSubmit { get; set; }
        public DateTime? startWorkingTime { get; set; }
        public DateTime? endWorkingTime { get; set; }
        public DateTimeOffset? inTime { get; set; }
        public DateTimeOffset? outTime { get; set; }
        public int lateMinutes { get; set; }
        public int earlyMinutes { get; set; }
        /// <summary>
        /// shiftId is nullable and pairs with isDailyShift, the same pair
        /// AttendanceShiftSelectionViewDTO carries with a non-null id.
        /// </summary>
        public int? shiftId { get; set; }
        public bool isDailyShift { get; set; }
        /// <summary>
        /// The five status flags are separate booleans, and nothing here keeps them exclusive of
        /// each other.
        /// </summary>
        public bool isOntime { get; set; }
        public bool isLate { get; set; }
        public bool isLeave { get; set; }
        public bool isOnsite { get; set; }
        public bool isAbsent { get; set; }
        public bool isDayOff { get; set; }

    }

    public class AttendanceShiftSelectionViewDTO
    {
        public int shiftId { get; set; }
        public bool isDailyShift { get; set; }
        public string shiftName { get; set; }
        public bool isDefault { get; set; }
    }
}
