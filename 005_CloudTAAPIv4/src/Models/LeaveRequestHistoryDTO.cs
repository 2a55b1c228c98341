/*
 * Holds one leave record of a request flow as plain properties, with no behavior.
 */
using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// The leave record of a leave request flow, in the shape of OnsitRequestHistoryDTO.
    /// </summary>
    public class LeaveRequestHistoryDTO
    {
        public int Id { get; set; }
        public string EmployeeId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LocalFirstName { get; set; }
        public string LocalLastName { get; set; }
        public int LeaveTypeId { get; set; }
        public string LeaveTypeName { get; set; }
        /// <summary>
        /// The leave span is a DateTime with no offset, while the audit times in CreatedTime and
        /// UpdatedTime are DateTimeOffset and keep theirs.
        /// </summary>
        public DateTime FromDateTime { get; set; }
        public DateTime ToDateTime { get; set; }
        public string Detail { get; set; }
        public int Minutes { get; set; }
        public string CreatedUser { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public string UpdatedUser { get; set; }
        public DateTimeOffset UpdatedTime { get; set; }
    }
}
