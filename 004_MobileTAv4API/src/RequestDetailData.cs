using System.Collections.Generic;

namespace MobileTAv4.API
{
    /// <summary>
    /// One leave, onsite, overtime or time entry request as read for its detail page. requestBy is
    /// the requester's name; checkDate and checkDate2 are the first and last day of the request.
    /// </summary>
    public class RequestDetailData : ResponseBody
    {
        public string flowId { get; set; }
        public string flowType { get; set; }
        public string employeeId { get; set; }
        public string requestBy { get; set; }
        public string attachFile { get; set; }
        public string leaveId { get; set; }
        public string requestLeaveId { get; set; }
        public bool? isPay { get; set; }
        public bool canSelectLeavePay { get; set; }
        public string checkDate { get; set; }
        public string checkDate2 { get; set; }
        public List<UserData> currentLevelEmployees { get; set; }
        public string cancelStatusDisplay { get; set; }
    }
}
