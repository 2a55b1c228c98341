using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ การ View Notifications Record
    /// ใชในการบันทึกข้อมูล Parameter การแจ้งเตือน
    /// </summary>
    public class NotificationsViewDTO
    {
        /// <summary>
        /// Key 
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// ประเภท การแจ้งเตือน
        /// </summary>
        public int sourceType { get; set; }

        /// <summary>
        /// Display text for sourceType, filled in for viewing only; the add and edit shapes do not
        /// carry it.
        /// </summary>
        public string sourceTypeName { get; set; }
        /// <summary>
        /// ไอดี ของไฟล์ ที่จะแจ้งเตือน
        /// </summary>
        public int sourceId { get; set; }
        /// <summary>
        /// สะถานะ การแจ้งเตือน
        /// </summary>
        public int status { get; set; }

        /// <summary>
        /// ขอความ การแจ้งเตือน
        /// </summary>
        public string statusName { get; set; }
        /// <summary>
        /// ขอความเพิ่ม การแจ้งเตือน
        /// </summary>
        public string remark { get; set; }
        #region Audit
        /// <summary>
        /// Audit fields are filled on the server side; the add and edit shapes have none.
        /// </summary>
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }

        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
        #endregion
    }
    /// <summary>
    /// ใช้สำหรับ การ add Notifications Record
    /// ใชในการบันทึกข้อมูล Parameter การแจ้งเตือน
    /// </summary>
    public class NotificationAddDTO
    {
      
        /// <summary>
        /// ประเภท การแจ้งเตือน
        /// </summary>
        public int sourceType { get; set; }
     
        /// <summary>
        /// ไอดี ของไฟล์ ที่จะแจ้งเตือน
        /// </summary>
        public int sourceId { get; set; }
        /// <summary>
        /// สะถานะ การแจ้งเตือน
        /// </summary>
        public int status { get; set; }
      
        /// <summary>
        /// ขอความเพิ่ม การแจ้งเตือน
        /// </summary>
        public string remark { get; set; }
       
    }
    /// <summary>
    /// ใช้สำหรับ การ Edit Notifications Record
    /// ใชในการบันทึกข้อมูล Parameter การแจ้งเตือน
    /// </summary>
    public class NotificationEditDTO
    {
        /// <summary>
        /// key
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// ประเภท การแจ้งเตือน
        /// </summary>
        public int sourceType { get; set; }

        /// <summary>
        /// ไอดี ของไฟล์ ที่จะแจ้งเตือน
        /// </summary>
        public int sourceId { get; set; }
        /// <summary>
        /// สะถานะ การแจ้งเตือน
        /// </summary>
        public int status { get; set; }
       
        /// <summary>
        /// ขอความเพิ่ม การแจ้งเตือน
        /// </summary>
        public string remark { get; set; }

    }
}
