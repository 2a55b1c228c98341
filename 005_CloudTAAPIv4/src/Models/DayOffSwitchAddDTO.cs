/*
 * Holds the string fields of a day-off switch request (employee, original and new date, detail and
 * agent) plus an approver flag.
 */
namespace CloudTAAPIv4.Models
{
    public class DayOffSwitchAddDTO
    {
        public string employeeId { get; set; }
        public string fromDate { get; set; }
        public string newDate { get; set; }
        public string detail { get; set; }
        public string agentId { get; set; }
        public bool isApprover { get; set; }
    }
}
