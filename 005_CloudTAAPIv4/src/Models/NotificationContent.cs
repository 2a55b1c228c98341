using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ การ View  NotificationContents Record
    /// ปรบพนักงาน
    /// </summary>
    public class NotificationContentsViewDTO
    {
        /// <summary>
        /// Key of this content row, also the id sent back in NotificationContentSeenDTO and
        /// NotificationContentDeleteDTO.
        /// </summary>
        public int id { get; set; }

        /// <summary>
        ///  Reference Id to Notification
        /// </summary>
        public int? notificationId { get; set; }
        /// <summary>
        /// Nullable because content can exist without a source record behind it.
        /// </summary>
        public int? sourceType { get; set; }
        public int? subType { get; set; }
        public int? sourceId { get; set; }
        /// <summary>
        /// Not nullable, so an absent value deserializes as 0.
        /// </summary>
        public int notificationType { get; set; }
        public string title { get; set; }
        public string body { get; set; }
        /// <summary>
        /// Priority, channel, icon and sound are passed as strings, leaving their meaning to the
        /// receiving app.
        /// </summary>
        public string priority { get; set; }
        public string channelId { get; set; }
        public string icon { get; set; }
        public string sound { get; set; }


        /// <summary>
        /// รหัสพนักงาน
        /// </summary>
        public string employeeId { get; set; }
        /// <summary>
        ///  ชือ Username
        /// </summary>
        public string userName { get; set; }


        /// <summary>
        ///  สถานะการอ่าน
        /// </summary>
        public bool seen { get; set; }
        /// <summary>
        /// สถานะ การลบ
        /// </summary>
        public bool deleted { get; set; }



        #region Audit
        /// <summary>
        /// ชื่อ user
        /// </summary>
        public string createdUser { get; set; }
        /// <summary>
        /// วัน/เวลา ที่สร้าง
        /// </summary>
        public DateTimeOffset createdTime { get; set; }
        /// <summary>
        /// ชื่อ user ที่ปรับปรุง
        /// </summary>
        public string updatedUser { get; set; }
        /// <summary>
        /// วัน/เวลา ที่ปรับปรุง
        /// </summary>
        public DateTimeOffset updatedTime { get; set; }
        #endregion

    }

    /// <summary>
    /// ใช้สำหรับ การบันทึกสถนานะ การอ่าน
    /// </summary>
    public class NotificationContentSeenDTO
    {
        /// <summary>
        /// Only the content id is needed to mark one item as read.
        /// </summary>
        public int id { get; set; }
    }
    /// <summary>
    /// ใช้สำหรับ การ Delete Notification
    /// </summary>
    public class NotificationContentDeleteDTO
    {
        /// <summary>
        /// Only the content id is needed to delete one item.
        /// </summary>
        public int id { get; set; }
    }
}
