/*
 * Leave request values with DateTime bounds, inheriting created and updated audit fields from
 * ModelBase.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class LeaveParameter : ModelBase
    {
        public string employeeId { get; set; }
        public int leaveTypeId { get; set; }
        public DateTime fromTime { get; set; }
        public DateTime toTime { get; set; }
        public string detail { get; set; }
    }
}
