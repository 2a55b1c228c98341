using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ RETURN DATA การ ลบ Employee ออก จาก Organization
    /// </summary>
    public class EmployeeOrganizationDeleteReturnDTO
    {

        /// <summary>
        /// รหัสพนักงาน
        /// </summary>
        public string employeeId { get; set; }

        /// <summary>
        /// ชื่อ พนักงาน
        /// </summary>
        public string employeeName { get; set; }
        /// <summary>
        /// รหัสองค์กร
        /// </summary>
        public int organizationId { get; set; }
        /// <summary>
        ///  ชื่อ องค์กร
        /// </summary>
        public string organizationName { get; set; }


        /// <summary>
        /// รหัส องค์กร เริ่มตัน ใหม่ (ในกรณี ไม่มี ระบบส่ง null ไม่ให้ใหม่)
        /// </summary>
        public int? newDefaultOrgId { get; set; }

        /// <summary>
        /// ชื่อ องค์กร เริ่มตัน ใหม่ (ในกรณี ไม่มี ระบบส่ง null ไม่ให้ใหม่)
        /// </summary>
        public string newDefaultOrgName { get; set; }

        /// <summary>
        /// ชื่อ org ที่มีอยู้ ให้เลือกเป็น Default
        /// </summary>
        public List<OrganizationMinimumViewDTO> selectionOrgs { get; set; }
    }
}
