/*
 * A holiday entry as returned for display, with audit fields. Unlike the add and edit requests,
 * the date here is a DateTime. organizationId is nullable, so an entry need not carry one.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class EmployeeHolidayViewDTO
    {
        public string employeeId { get; set; }
        public int? organizationId { get; set; }
        public DateTime date { get; set; }
        public string description { get; set; }
        public int type { get; set; }
        public string localDescription { get; set; }
        public int level { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }
}
