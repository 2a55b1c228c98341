using CloudTAAPIv4.Constant;
using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Adds approval flow state to the add request, so every input field of OnsiteAddDTO comes
    /// along.
    /// </summary>
    public class OnsiteDTO : OnsiteAddDTO
    {
        /// <summary>
        /// ระบุ FlowType เพื่อนำเว้น Approval ทั้ง ต้นทาง และ ปลายทาง
        /// </summary>
        public FlowTypes flowTypes { get; set; }
        /// <summary>
        /// ระบุ Activity Type เพื่อ กำหนด ขั้นตอน เช่น ยืน ยันคำร้อง ยกเลิก เป็นต้น
        /// </summary>
        public FlowActivityTypes activityTypes { get; set; }


        /// <summary>
        /// The employee who sends the request, kept apart from EmployeeId and agentId.
        /// </summary>
        public string SubmitterId { get; set; }


        /// <summary>
        /// Property  ในการระบุ รหัสพนักงาน ที่ตัวเอง กำลังใช้งาน
        /// </summary>
        public string agentId { get; set; }
        /// <summary>
        /// Property  ในการระบุว่า Agent เป็น Approver
        /// </summary>
        public bool isApprover { get; set; }
    }
}
