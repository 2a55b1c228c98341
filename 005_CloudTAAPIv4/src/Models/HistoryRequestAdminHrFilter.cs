/*
 * Filter for searching request history across chosen employees and organizations. It can narrow by
 * flow id, flow type, leave type, status, approver level, a string date range and text, with
 * detail and attachment switches.
 */
namespace CloudTAAPIv4.Models
{
    public class HistoryRequestAdminHrFilter
    {
        public string[] employeeIds { get; set; }
        public int[] organizeIds { get; set; }
        public int[] flowId { get; set; }
        public int[] flowType { get; set; }
        public int[] leaveType { get; set; }
        public int[] status { get; set; }
        public int? approverLevel { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string textSearch { get; set; }
        public bool excludeDetail { get; set; }
        public bool includeAttachment { get; set; }
    }

}
