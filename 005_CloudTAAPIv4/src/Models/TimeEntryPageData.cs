using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// What the time entry screen loads.
    /// </summary>
    public class TimeEntryPageData
    {
        /// <summary>
        /// บริษัท ต้อง การอนุมัติ OT ก่อน หรือไม่
        /// </summary>
        public bool RequireApprove { get; set; }
        /// <summary>
        /// Timezone default ของ user
        /// </summary>
        public string DefaultTimezone { get; set; }
        /// <summary>
        /// เปิดใช้งาน ระบบ Project หรือไม่
        /// </summary>
        public bool UseProject { get; set; }
        /// <summary>
        /// ต้องการ แนบไฟล์ หรือไม่
        /// </summary>
        public bool RequireAttachment { get; set; }
        /// <summary>
        /// คัดเลือก Timezone ที่ต้องการ เลือก
        /// </summary>
        public List<TimeZoneInfoViewDTO> TimezoneSelection { get; set; }
        /// <summary>
        /// ข้อมูล รายชื่อ ผู้อนุมัติ
        /// </summary>
        public List<OrganizationApproverMinimalViewDTO> Approvers { get; set; }
    }
}
