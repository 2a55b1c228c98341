/*
 * Carries an update to a leave quota template picked by id. It also defines the per-leave-type
 * quota rule that both the add and update inputs use.
 */
using CloudTAAPIv4.Constant;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class LeaveQuotaTemplateUpdateDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool isActive { get; set; }
        public List<LeaveQuotaForUpdateQuotaTemplateDTO> leaveQuotas { get; set; }
    }

    public class LeaveQuotaForUpdateQuotaTemplateDTO
    {
        public int leaveTypeId { get; set; }
        public int quotaType { get; set; }
        /// <summary>
        /// Rules come as unit-and-value int pairs for minimum, maximum, step and limit, with no
        /// range checked here.
        /// </summary>
        public int minimumUnit { get; set; }
        public int minimumValue { get; set; }
        public int maximumUnit { get; set; }
        public int maximumValue { get; set; }
        public int stepUnit { get; set; }
        public int stepValue { get; set; }
        public int limitUnit { get; set; }
        public int limitValue { get; set; }
        /// <summary>
        /// The limit also appears split into days, hours and minutes, next to limitTimes; nothing
        /// here keeps these in step with limitUnit and limitValue.
        /// </summary>
        public int limitDays { get; set; }
        public int limitHours { get; set; }
        public int limitMinutes { get; set; }
        public int limitTimes { get; set; }
        public bool useDefault { get; set; }
    }
}
