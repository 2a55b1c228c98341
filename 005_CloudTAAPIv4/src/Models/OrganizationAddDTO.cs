namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ เพิ่ม Organization
    /// </summary>
    public class OrganizationAddDTO
    {
        /// <summary>
        /// ชื่อองค์กร
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// รหัสองค์กร
        /// </summary>
        public string code { get; set; }

        /// <summary>
        /// รหัสผู้บังคับบัญชา หรือ หัวหน้ากอง
        /// </summary>
        public int? parentId { get; set; }

        /// <summary>
        /// องค์กรที่เป็น Company หรือไม่
        /// </summary>
        public bool isCompany { get; set; }

    }
}
