/*
 * Describes one employee's working status for a date: scheduled start and end, actual in and out
 * times, late and early minutes, and a day-off flag.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class EmployeeWorkingTimeStatusView
    {
        public DateTimeOffset checkTime { get; set; }
        public string employeeId { get; set; }
        public string fullName { get; set; }
        public string localFullName { get; set; }
        public DateTime date { get; set; }
        /// <summary>
        /// Scheduled times are DateTime? without an offset, while in and out times are
        /// DateTimeOffset?, so comparing them means settling which zone the scheduled times are in.
        /// </summary>
        public DateTime? startWorkingTime { get; set; }
        public DateTime? endWorkingTime { get; set; }
        public DateTimeOffset? inTime { get; set; }
        public DateTimeOffset? outTime { get; set; }
        public int lateMinutes { get; set; }
        public int earlyMinutes { get; set; }
        public bool isDayOff { get; set; }
        public string status { get; set; }
        public string position { get; set; }
        public string orgname { get; set; }
        public bool hasPicture { get; set; }
    }
}
