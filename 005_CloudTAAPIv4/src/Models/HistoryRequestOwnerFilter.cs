/*
 * Request history filter with no employee or organization list. It has only flow, leave type,
 * status, approver level, date range and text criteria, plus detail and attachment switches.
 */
namespace CloudTAAPIv4.Models
{
    public class HistoryRequestOwnerFilter
    {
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
