namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ แก้ไข Organization
    /// </summary>
    public class OrganizationEditDTO : OrganizationAddDTO
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        public int id { get; set; }
    }
}
