using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ ดึงข้อมูล สำหรับหน้า /overtime/request ใน APP
    /// </summary>
    public class OvertimePageData
    {

        /// <summary>
        /// ระยะเวลา การใช้งาน OT
        /// 30 นาที 1 ชัวโมง เป็นต้น
        /// </summary>
        public int OvertimeInterval { get; set; }


        /// <summary>
        /// บริษัท ต้อง การอนุมัติ OT ก่อน หรือไม่
        /// </summary>
        public bool RequireApprove { get; set; }

        /// <summary>
        /// เปิดใช้งาน ระบบ Project หรือไม่
        /// </summary>
        public bool UseProject { get; set; }

        /// <summary>
        /// ข้อมูล รายชื่อ ผู้อนุมัติ
        /// </summary>
        public List<OrganizationApproverMinimalViewDTO> Approvers { get; set; }
    }
}
