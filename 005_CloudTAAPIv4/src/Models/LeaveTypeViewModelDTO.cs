/*
 * Gives three shapes of a leave type: a view with audit fields, an add input without id or audit
 * fields, and an update input that adds the id. None inherits from another, so the shared settings
 * are declared three times. A new setting must be added to each.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class LeaveTypeViewDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public string localName { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// A byte code, not an enum, so any value from 0 to 255 passes through unchecked.
        /// </summary>
        public byte gender { get; set; }
        public bool includeWeekend { get; set; }
        public bool viewStatistics { get; set; }
        public bool allowUploadFile { get; set; }
        public bool compensateLateEarly { get; set; }        
        public bool isActive { get; set; }
        public int noticePeriod { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }

    public class LeaveTypeAddDTO
    {
        public string name { get; set; }
        public string localName { get; set; }
        public string remark { get; set; }
        public byte gender { get; set; }
        public bool includeWeekend { get; set; }
        public bool viewStatistics { get; set; }
        public bool allowUploadFile { get; set; }
        public bool compensateLateEarly { get; set; }
        public bool isActive { get; set; }
        public int noticePeriod { get; set; }
    }

    /// <summary>
    /// Same fields as LeaveTypeAddDTO plus id, which names the leave type being changed.
    /// </summary>
    public class LeaveTypeUpdateDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public string localName { get; set; }
        public string remark { get; set; }
        public byte gender { get; set; }
        public bool includeWeekend { get; set; }
        public bool viewStatistics { get; set; }
        public bool allowUploadFile { get; set; }
        public bool compensateLateEarly { get; set; }
        public bool isActive { get; set; }
        public int noticePeriod { get; set; }
    }
}
