namespace CloudTAAPIv4.Models
{

    /// <summary>
    /// ใช้สำหรับ View ข้อมูล Organizations
    /// </summary>
    public class OrganizationViewDTO
    {
        /// <summary>
        /// Primary Key
        /// </summary>
        public int id { get; set; }

        /// <summary>
        /// ลำดับการแสดงผล
        /// </summary>
        public int displayOrder { get; set; }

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



        /// <summary>
        /// ชนิดของ Object จะ Copy Object (Value ) ไปใช้
        /// </summary>
        /// <returns></returns>
        public OrganizationViewDTO Clone()
        {
            // MemberwiseClone copies fields shallowly; every field here is a value type or a
            // string, so the copy can be changed without touching the original.
            var organizationDTO = this.MemberwiseClone() as OrganizationViewDTO;
            return organizationDTO;
        }

    }
}
