using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้ในการ บันทึก New Record สำหรับ Move Shift
    /// </summary>
    public class ChangeShiftAddDTO
    {
        /// <summary>
        /// The employee the shift change is recorded for; agentId below may name a different person
        /// acting for them.
        /// </summary>
        public string employeeId { get; set; }
        /// <summary>
        /// วันหยุด ที่ต้องการ สลับ เข้า
        /// </summary>
        public string fromDate { get; set; }
        /// <summary>
        /// ShiftId ที่ต้องการ เปลี่ยนแปลง //Weekly ,Daily
        /// </summary>
        public int newShiftId { get; set; }
        /// <summary>
        /// Shift Type ที่ต้องการ เปลี่ยนแปลง // Weekly,Daily
        /// </summary>
        public int newShiftType { get; set; }
        /// <summary>
        /// รายละเอียด การทำงาน
        /// </summary>
        public string detail { get; set; }

        /// <summary>
        /// Property  ในการระบุ รหัสพนักงานอ
        /// </summary>
        public string agentId { get; set; }
        /// <summary>
        /// Property  ในการระบุว่า Agent เป็น Approver
        /// </summary>
        public bool isApprover { get; set; }
    }
}
