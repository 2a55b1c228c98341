namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ บันทึกข้อมูล Employee และ Organization
    /// </summary>
    public class EmployeeOrganizationUpdateDTO
    {
        /// <summary>
        /// รหัสพนักงาน
        /// </summary>
        public string employeeId { get; set; }

        /// <summary>
        /// รหัสองค์กร
        /// </summary>
        public int organizationId { get; set; }
        /// <summary>
        /// พนักงาน ที่จะกำหนดให้เป็นหัวหน้าหรือไม่
        /// </summary>
        public bool isLeader { get; set; }

        /// <summary>
        /// พนักงาน ที่จะกำหนดให้เป็น ค่าเริ่มตันของ หน่วยองค์กร
        /// </summary>
        public bool isDefault { get; set; }
        /// <summary>
        /// ลำดับการแสดงผล
        /// </summary>
        public int displayOrder { get; set; }
    }
    /// <summary>
    /// ใช้สำหรับ ว ข้อมูล Organization  
    /// </summary>
    public class OrganizationMinimumViewDTO
    {
        /// <summary>
        /// รหัสองค์กร
        /// </summary>
        public int organizationId { get; set; }

        /// <summary>
        /// ชื่อองค์กร
        /// </summary>
        public string organizationName { get; set; }
    }
}
