using System;

namespace MobileTAv4.API
{
    /// <summary>
    /// A flat copy of an AttendanceData (a clocking or an approval) that can be stored and read
    /// back as JSON; the source record is kept in Clocking or Approval.
    /// </summary>
    public class AttendanceDataContext
    {
        public string LogId { get; set; }
        public DateTime FromDateTime { get; set; }
        public string Type { get; set; }
        public string DisplayType { get; set; }
        public string BackColor { get; set; }
        public string DisplayTime { get; set; }
        public string DisplayTextEN { get; set; }
        public string DisplayTextTH { get; set; }
        public string Icon { get; set; }
        public bool ShowArrowIcon { get; set; }
        public ClockingData Clocking { get; set; }
        public ApprovalData Approval { get; set; }

        /// <summary>
        /// Thai text only for the exact language "th-TH", as in LeaveTypeData.DisplayName.
        /// </summary>
        public string DisplayText => MobileTA_API_Service.Language == "th-TH" ? DisplayTextTH : DisplayTextEN;
    }
}
