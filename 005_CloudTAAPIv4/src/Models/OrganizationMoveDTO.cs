namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ ย้าย Node ขององค์กร
    /// </summary>
    public class OrganizationMoveDTO
    {

        /// <summary>
        /// รหัสองค์กร ต้นทาง
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// ลำดับการแสดงผล ใหม่
        /// </summary>
        public int newDisplayOrder { get; set; }

        /// <summary>
        /// รหัสผู้บังคับบัญชา หรือ หัวหน้ากอง ใหม่
        /// </summary>
        public int? newParentId { get; set; }

    }
}
