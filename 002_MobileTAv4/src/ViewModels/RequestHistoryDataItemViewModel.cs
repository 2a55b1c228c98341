using MobileTAv4.API;
using System;
using System.Collections.Generic;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// One request of the request history as the request detail pages read it: who it was sent to,
    /// its status and approval date, and the leave quota of each requested shift.
    /// </summary>
    public class RequestHistoryDataItemViewModel : BaseViewModel
    {
        public List<ManagerData> _RequestTo { get; set; }
        public List<RequestQuotaData> Quota { get; set; } = new List<RequestQuotaData>();
        public RequestStatus requestStatus { get; set; }
        public DateTime? approveDate { get; set; }
    }

    /// <summary>
    /// Quota counts of one requested day and shift.
    /// </summary>
    public class RequestQuotaData
    {
        public DateTime RequestDate { get; set; }
        public LeaveShift ShiftType { get; set; }
        public int? CountWaitRequest { get; set; }
        public int? CountApproveRequest { get; set; }
        public int? CountRemainQuota { get; set; }
        public int? CountAllQuota { get; set; }
    }

    /// <summary>
    /// Waiting is the default, so an unset status is not taken for a decision.
    /// </summary>
    public enum RequestStatus
    {
        Waiting,
        Approved,
        Rejected
    }

    public enum LeaveShift
    {
        None,
        Morning,
        Afternoon,
        Night
    }
}
