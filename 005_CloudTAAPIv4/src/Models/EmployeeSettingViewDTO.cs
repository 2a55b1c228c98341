/*
 * Describes one setting as it applies to one employee. It holds a key, descriptions, display order
 * and a byte type code. The current and default values are strings. It also carries an untyped
 * selection list, flags for default use, employee level and self editing, and audit fields.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class EmployeeSettingViewDTO
    {
        public string employeeId { get; set; }
        public int settingId { get; set; }
        public string key { get; set; }
        public string description { get; set; }
        public string localDescription { get; set; }
        public int displayOrder { get; set; }
        public byte type { get; set; }
        public string value { get; set; }
        public string defaultValue { get; set; }
        public List<object> selection { get; set; }
        public bool useDefault { get; set; }
        public bool employeeLevel { get; set; }
        public bool selfEditable { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }
}
