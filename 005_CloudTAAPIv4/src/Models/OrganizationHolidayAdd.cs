using CloudTAAPIv4.Constant;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ Add Holiday ของ Organization
    /// </summary>
    public class OrganizationHolidayAdd
    {
        /// <summary>
        /// Id ของ Organization
        /// </summary>
        public int organizationId { get; set; }

        /// <summary>
        /// วันที่
        /// </summary>
        public string date { get; set; }


        /// <summary>
        /// คำอธิบาย วันหยุด
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// คำอธิบาย ภาษาท้องถิ่น วันหยุด
        /// </summary>
        public string localDescription { get; set; }
        /// <summary>
        /// ชนิดของวันหยุด
        /// ทำงาน หรือ หยุดงาน
        /// </summary>
        public int type { get; set; }
    }
}
