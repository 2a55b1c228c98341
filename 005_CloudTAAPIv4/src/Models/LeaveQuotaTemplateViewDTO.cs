/*
 * Defines read models for leave quota templates: a summary row, the same row with its rule list,
 * and one rule per leave type. Each rule repeats the numeric codes of the update input. A display
 * name sits beside each code, so a client can show rules without its own lookups.
 */
using CloudTAAPIv4.Constant;
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// A leave quota template as listed, without its per-leave-type rules.
    /// </summary>
    public class LeaveQuotaTemplateViewDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool isDefault { get; set; }
        public bool isActive { get; set; }
        public DateTimeOffset createTime { get; set; }
        public string createUser { get; set; }
        public DateTimeOffset updateTime { get; set; }
        public string updateUser { get; set; }
    }

    /// <summary>
    /// Repeats the summary fields instead of inheriting from LeaveQuotaTemplateViewDTO, so a change
    /// to one must be copied to the other.
    /// </summary>
    public class LeaveQuotaTemplateViewWithDetailsDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool isDefault { get; set; }
        public bool isActive { get; set; }
        public List<LeaveQuotaTemplateDetailDTO> leaveQuotas { get; set; }
        public DateTimeOffset createTime { get; set; }
        public string createUser { get; set; }
        public DateTimeOffset updateTime { get; set; }
        public string updateUser { get; set; }
    }

    /// <summary>
    /// Field for field the rule of LeaveQuotaForUpdateQuotaTemplateDTO, plus a name string beside
    /// each code.
    /// </summary>
    public class LeaveQuotaTemplateDetailDTO
    {
        public int leaveTypeId { get; set; }
        public string leaveTypeName { get; set; }
        public int quotaType { get; set; }
        public string quotaTypeName { get; set; }
        public int minimumUnit { get; set; }
        /// <summary>
        /// Each *UnitName string labels the int unit just above it, for example minimumUnit with
        /// minimumUnitName; the two are not tied together here.
        /// </summary>
        public string minimumUnitName { get; set; }
        public int minimumValue { get; set; }
        public int maximumUnit { get; set; }
        public string maximumUnitName { get; set; }
        public int maximumValue { get; set; }
        public int stepUnit { get; set; }
        public string stepUnitName { get; set; }
        public int stepValue { get; set; }
        public int limitUnit { get; set; }
        public string limitUnitName { get; set; }
        public int limitValue { get; set; }
        public int limitDays { get; set; }
        public int limitHours { get; set; }
        public int limitMinutes { get; set; }
        public int limitTimes { get; set; }
        public bool useDefault { get; set; }
    }
}
