namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ เพิ่ม Employee เข้า เป็นสมาชิก ของ Organization
    /// </summary>
    public class EmployeeOrganizationAddDTO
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
        /// ลำดับการแสดงผล
        /// </summary>
        public int displayOrder { get; set; }
    }
}
