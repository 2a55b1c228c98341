using System;

namespace CloudTAAPIv4.Models
{
    public class OnsitRequestHistoryDTO
    {
        /// <summary>
        /// Key of the on-site record in this history row.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// รหัส พนักงาน ที่ต้องการลา
        /// </summary>
        public string EmployeeId { get; set; }

        /// <summary>
        /// ชื่อ ภาษาอังกฤษ ของ พนักงาน
        /// </summary>
        public string FirstName { get; set; }

        /// <summary>
        /// นามสกุล ประภาษาอังกฤษ ของ พนักงาน
        /// </summary>
        public string LastName { get; set; }

        /// <summary>
        /// ชื่อ ภาษาท้องถิ่น ของ พนักงาน
        /// </summary>
        public string LocalFirstName { get; set; }
        /// <summary>
        /// นามสกุล ประภาษาท้องถิ่น ของ พนักงาน
        /// </summary>
        public string LocalLastName { get; set; }

        /// <summary>
        /// วันที่เริ่มต้น การลา
        /// </summary>
        public DateTime FromDateTime { get; set; }

        /// <summary>
        /// วันที่สิ้นสุด การลา
        /// </summary>
        public DateTime ToDateTime { get; set; }

        /// <summary>
        /// สถานที่
        /// </summary>
        public string Place { get; set; }

        /// <summary>
        /// รายละเอียด การไป การ OnsiteWork
        /// </summary>
        public string Detail { get; set; }
        /// <summary>
        /// ช่างความยาวนาที ในการ  Onsite
        /// </summary>
        public int Minutes { get; set; }


        /// <summary>
        /// Id Project
        /// </summary>
        public int? ProjectId { get; set; }
        /// <summary>
        /// Code and name of the project, carried alongside ProjectId for display.
        /// </summary>
        public string projectCode { get; set; }
        public string projectName { get; set; }
        /// <summary>
        /// เปิดใช้งาน อนุญาตให้ เพิ่มวันหยุด จาก การ ไป OnsiteWork
        /// ใช้สำหรับ Flex Shift เท่านั้น
        /// </summary>
        public int AddWeekendFlg { get; set; }

        #region for taCloudAudit
        /// <summary>
        /// รำชื่อ AC ที่ tag
        /// </summary>
        public string CreatedUser { get; set; }

        /// <summary>
        /// วัน เวลาที่ สร้าง
        /// </summary>
        public DateTimeOffset CreatedTime { get; set; }

        /// <summary>
        /// ชื่อ AC ที่ ปรับ ปรุง
        /// </summary>

        public string UpdatedUser { get; set; }

        /// <summary>
        /// วันเวลาที่ปรับปรุง
        /// </summary>
        public DateTimeOffset UpdatedTime { get; set; }
        #endregion
    }



}
