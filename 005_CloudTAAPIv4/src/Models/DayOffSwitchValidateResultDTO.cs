/*
 * Result of a day-off switch check, with one validity flag and one error message for each of the
 * two dates.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class DayOffSwitchValidateResultDTO
    {

        public bool isFromDateValid { get; set; }
        public bool isNewDateValid { get; set; }
        public string fromDateInvalidMessage { get; set; }
        public string newDateInvalidMessage { get; set; }


        /// <summary>
        /// These are nullable, so they stay null unless a working time is set.
        /// </summary>
        public TimeSpan? fromDateStartWorkTime { get; set; }
        public TimeSpan? fromDateEndWorkTime { get; set; }
    }
}
