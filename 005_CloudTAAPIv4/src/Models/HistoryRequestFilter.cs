/*
 * Request history filter with capitalized flow, leave type and status arrays, employee ids, an
 * approver id and level. It takes either a string date range or an integer month and year, plus
 * excludeDetail, forApprove and includeAttachment switches.
 */
namespace CloudTAAPIv4.Models
{
    public class HistoryRequestFilter
    {
        public int[] FlowId { get; set; }
        public int[] FlowType { get; set; }
        public int[] LeaveType { get; set; }
        public int[] Status { get; set; }
        public string[] employeeId { get; set; }
        public string ApprovalId { get; set; }
        public int? ApproverLevel { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }
        public int Month { get; set; }
        public int Year { get; set; }
        public bool excludeDetail { get; set; }
        public bool forApprove { get; set; }
        public bool includeAttachment { get; set; }
    }
}
