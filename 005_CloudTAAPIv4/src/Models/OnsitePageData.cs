using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// What the on-site request screen loads.
    /// </summary>
    public class OnsitePageData
    {

        /// <summary>
        /// รบร้องขอ การลา ต้องการ การอนุมัติ ก่อน หรือไม่
        /// </summary>
        public bool RequireApprove { get; set; }

        /// <summary>
        /// Time zone picked in advance, from the list in TimezoneSelection.
        /// </summary>
        public string DefaultTimezone { get; set; }
        /// <summary>
        /// ระบบ ใช้งาน Project หรือไม่
        /// </summary>
        public bool UseProject { get; set; }

        /// <summary>
        /// Time zones the user may choose from.
        /// </summary>
        public List<TimeZoneInfoViewDTO> TimezoneSelection { get; set; }

        /// <summary>
        /// ข้อมูล รายชื่อ ผู้อนุมัติ
        /// </summary>
        public List<OrganizationApproverMinimalViewDTO> Approvers { get; set; }
    }
}
