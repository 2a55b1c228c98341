namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ Filter Holiday ของ Organization
    /// </summary>
    public class OrganizationHolidayFilterDTO
    {
        /// <summary>
        /// Id ของ Organization
        /// </summary>
        public int organizationId { get; set; }
        /// <summary>
        /// ปี
        /// </summary>
        public int year { get; set; }

        /// <summary>
        /// ค้นหาวันหยุด ใน parent องค์กร
        /// </summary>
        public bool searchParent { get; set; }
    }
}
