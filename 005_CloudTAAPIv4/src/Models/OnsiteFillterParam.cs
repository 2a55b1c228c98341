/*
 * Filter for onsite lookups; the arrays let one filter match several employees and statuses within
 * a date range.
 */
using CloudTAAPIv4.Constant;
using System;

namespace CloudTAAPIv4.Models
{  
    public class OnsiteFillterParam
    {
        public string[] EmployeeId { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
        public FlowActivityTypes[] Status { get; set; }
    }

}
