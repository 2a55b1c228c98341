using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Setting สำหรับ Mobile App
    /// </summary>
    public class OnsiteSetting
    {
        /// <summary>
        /// รบร้องขอ การลา ต้องการ การอนุมัติ ก่อน หรือไม่
        /// </summary>
        public bool RequiredApproval { get; set; }
        /// <summary>
        /// แจ้งเตือน ทาง Mobile ในขณะ ผู้มีอำนาจ
        /// อนุมัติ ปฎิเสทคำร้อง การลา
        /// </summary>
        public bool MobileNotification { get; set; }
        /// <summary>
        /// แจ้งเตือนทาง อีเมล in Reactive
        /// </summary>
        public bool EmailNotification { get; set; }
        /// <summary>
        /// ระบบ ใช้งาน Project หรือไม่
        /// </summary>
        public bool UseProject { get; set; }
        /// <summary>
        /// Details of the employee the settings were loaded for, shown on the request screen.
        /// </summary>
        public string EmployeeId { get; set; }
        public string EmployeeName { get; set; }
        public string EmployeePosition { get; set; }
        /// <summary>
        /// ข้อมูล รายชื่อ ผู้อนุมัติ
        /// </summary>
        public List<FlowApproverViewDTO> Approvers { get; set; }
        /// <summary>
        /// ข้อมูล รายชื่อ ผู้รับแจ้ง การอนุมัติ
        /// </summary>
        public List<FlowNotifyViewDTO> Notifies { get; set; }
    }
}
