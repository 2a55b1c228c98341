/*
 * Gives two shapes of a fiscal year: a view with typed dates and audit fields, and an add input
 * whose dates are plain strings.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class FiscalYearsViewDTO
    {
        public int id { get; set; }
        public DateTime startDate { get; set; }
        public DateTime endDate { get; set; }
        public string description { get; set; }
        public string createdUser { get; set; }
        /// <summary>
        /// Audit times are DateTimeOffset while the year bounds are DateTime, so only the audit
        /// times carry an offset.
        /// </summary>
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }

    public class FiscalYearsAddDTO
    {
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string description { get; set; }
    }
}
