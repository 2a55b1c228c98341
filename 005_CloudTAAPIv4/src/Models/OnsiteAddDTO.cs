namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ บันทึก ข้อมูล ไปปฏิบัติงานนอกสถานที่
    /// </summary>
    public class OnsiteAddDTO
    {
        /// <summary>
        /// รหัส พนักงาน ที่ต้องการลา
        /// </summary>
        public string EmployeeId { get; set; }

        /// <summary>
        /// วันที่เริ่มต้น การ การไปปฏิบัติงานนอกสถานที่ format yyyy-MM-dd HH:mm
        /// </summary>
        public string FromDatetime { get; set; }

        /// <summary>
        /// วันที่สิ้นสุด การ การไปปฏิบัติงานนอกสถานที่ format yyyy-MM-dd HH:mm
        /// </summary>
        public string ToDatetime { get; set; }
        /// <summary>
        /// สถานที่
        /// </summary>
        public string Place { get; set; }
        /// <summary>
        /// รายละเอียด การไปปฏิบัติงานนอกสถานที่
        /// </summary>
        public string Detail { get; set; }

        /// <summary>
        /// เปิดใช้งาน อนุญาตให้ เพิ่มวันหยุด จาก การไป OnsiteWork
        /// ใช้สำหรับ Flex Shift เท่านั้น
        /// </summary>
        public int AddWeekendFlg { get; set; }
        /// <summary>
        /// Id Project
        /// </summary>
        public int? ProjectId { get; set; }
        
        /// <summary>
        /// Time zone name used to read FromDatetime and ToDatetime, which are sent as text with no
        /// offset.
        /// </summary>
        public string timeZoneId { get; set; }

    }
}
