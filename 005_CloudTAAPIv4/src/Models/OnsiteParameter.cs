/*
 * Employee, date range and ids for one onsite query; ProjectId and OnsiteId are not nullable, so
 * they default to 0 when unset.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class OnsiteParameter
    {
        public string EmployeeId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }

        public int ProjectId { get; set; }
        public int OnsiteId { get; set; }
    }
}
