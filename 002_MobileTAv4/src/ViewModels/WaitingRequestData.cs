/*
 * Mutable holder pairing a request date with three independent flags: calendar, holiday and
 * attendance.
 */
using System;

namespace MobileTAv4.ViewModels
{
    internal sealed class WaitingRequestData
    {
        /// <summary>
        /// Defaults to DateTime.MinValue, and every flag to false, until set.
        /// </summary>
        public DateTime RequestDate { get; set; }
        public bool NeedRequestCalendar { get; set; }
        public bool NeedRequestHoliday { get; set; }
        public bool NeedRequestAttendance { get; set; }
    }
}
