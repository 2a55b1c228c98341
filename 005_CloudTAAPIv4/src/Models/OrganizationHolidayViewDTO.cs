using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ View Holiday ของ Organization
    /// </summary>
    public class OrganizationHolidayViewDTO
    {

        /// <summary>
        /// Id ของ Organization
        /// </summary>
        public int organizationId { get; set; }

        /// <summary>
        /// วันที่
        /// </summary>
        public DateTime date { get; set; }


        /// <summary>
        /// คำอธิบาย วันหยุด
        /// </summary>
        public string description { get; set; }


        /// <summary>
        /// ชนิดของวันหยุด
        /// ทำงาน หรือ หยุดงาน
        /// </summary>
        public int type { get; set; }
        /// <summary>
        /// คำอธิบาย ภาษา ท้องอื่น วันหยุด
        /// </summary>
        public string localDescription { get; set; }
        /// <summary>
        /// level ของ Organization เพื่อใช้สำหรับแสดง ปฏิทิน ให้เห็น Holiday ของ Parent ซึ่งจะทำให้เห็น
        /// </summary>
        public int level { get; set; }

        #region
        /// <summary>
        /// ชื่อ AC ที่ tag
        /// </summary>
        public string createdUser { get; set; }

        /// <summary>
        /// วัน เวลาที่ สร้าง
        /// </summary>
        public DateTimeOffset createdTime { get; set; }

        /// <summary>
        /// ชื่อ AC ที่ ปรับ ปรุง
        /// </summary>
        public string updatedUser { get; set; }

        /// <summary>
        /// วันเวลาที่ปรับปรุง
        /// </summary>
        public DateTimeOffset updatedTime { get; set; }
        #endregion
    }
}
