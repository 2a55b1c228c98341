using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Leave settings for the mobile app, in the shape of OnsiteSetting and OvertimeSetting.
    /// </summary>
    public class LeaveSetting
    {
        public bool RequiredApproval { get; set; }
        public bool MobileNotification { get; set; }
        public bool EmailNotification { get; set; }
        public string EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeePosition { get; set; }
        public List<FlowApproverViewDTO> Approvers { get; set; }
        public List<FlowNotifyViewDTO> Notifies { get; set; }
    }
}
