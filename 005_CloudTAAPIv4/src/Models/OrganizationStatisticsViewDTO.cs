using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ View สถิติของ  Organization
    /// </summary>
    public class OrganizationStatisticsViewDTO
    {
        /// <summary>
        /// ใช้สำหรับ ดู วัน เวลา ว่าเป็น วันที่เท่าไหร่ 
        /// </summary>
        public DateTime date { get; set; }

        /// <summary>
        /// สถิติ ของ Organization
        /// </summary>
        public List<OrganizationStatisticsDetail> statistics { get; set; }


    }


    /// <summary>
    /// รายระเอียด สถิติ  ของ Organization
    /// </summary>
    public class OrganizationStatisticsDetail
    {
        /// <summary>
        /// รหัส ของ สถิติ Organization  เช่น 1=สถิติ การทำงาน และ 2=สถิติการลา
        /// </summary>
        public int code { get; set; }

        /// <summary>
        /// ชื่อของ สถิติ Organization  เช่น 1=สถิติ การทำงาน และ 2=สถิติการลา
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// ค่าของ สถิติ
        /// </summary>
        public int value { get; set; }

        /// <summary>
        /// ใช้สำหรับ ดู วัน เวลา ว่า ค่าของ สถิตินี้ ถูกปรับ วัน เวลา ล่าสุด เป็น เวลาอะไร
        /// เพื่อดู การ update error
        /// </summary>
        public DateTimeOffset updatedTime { get; set; }

    }
}
