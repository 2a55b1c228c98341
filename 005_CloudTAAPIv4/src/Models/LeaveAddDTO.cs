/*
 * Carries a leave request with times as strings, a full-day flag and an optional half-day type. An
 * optional attachment is given by name and content.
 */
namespace CloudTAAPIv4.Models
{
    public class LeaveAddDTO
    {
        public string employeeId { get; set; }
        public string agentId { get; set; }
        public int leaveTypeId { get; set; }
        public string fromTime { get; set; }
        public string toTime { get; set; }
        public string detail { get; set; }
        public bool fullDay { get; set; }
        public int? halfDayType { get; set; }
        public string attachedName { get; set; }
        public string attchedContent { get; set; }
        public bool isApprover { get; set; }
    }
}
