using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// What the move-shift screen loads.
    /// </summary>
    public class MoveShiftPageData
    {
        /// <summary>
        /// รบร้องขอ การลา ต้องการ การอนุมัติ ก่อน หรือไม่
        /// </summary>
        public bool RequireApprove { get; set; }

        /// <summary>
        /// ข้อมูล รายชื่อ ผู้อนุมัติ
        /// </summary>
        public List<OrganizationApproverMinimalViewDTO> Approvers { get; set; }
    }
}
