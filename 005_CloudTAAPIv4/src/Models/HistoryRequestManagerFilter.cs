/*
 * Request history filter over a set of employee ids. It has the same criteria as the admin filter
 * except organizations, plus a canApproveOnly switch.
 */
namespace CloudTAAPIv4.Models
{
    public class HistoryRequestManagerFilter
    {
        public string[] employeeIds { get; set; }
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
        public bool canApproveOnly { get; set; }

    }

}
