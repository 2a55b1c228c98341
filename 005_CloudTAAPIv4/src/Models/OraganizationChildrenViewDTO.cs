using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ View Children & Employees ใน Node นั้นๆ
    /// </summary>
    public class OraganizationChildrenMemberViewDTO
    {
        /// <summary>
        /// Content of one tree node: its child units, members and approvers.
        /// </summary>
        public List<OraganizationChildrenViewDTO> children { get; set; }
        public List<OraganizationChildrenEmployeeViewDTO> employees { get; set; }

        public List<OraganizationChildrenApproverViewDTO> approvers { get; set; }
    }

    /// <summary>
    /// ใช้สำหรับ View Organizations
    /// </summary>
    public class OraganizationChildrenViewDTO
    {
        /// <summary>
        /// Basic data of a child unit, enough to draw the tree.
        /// </summary>
        public int id { get; set; }
        public int? parentId { get; set; }
        public string  name { get; set; }
        public int displayOrder { get; set; }
    }
    /// <summary>
    /// ใช้สำหรับ View Employee Children ใน Node นั้นๆ
    /// </summary>
    public class OraganizationChildrenEmployeeViewDTO
    {

        /// <summary>
        /// Member id and display name.
        /// </summary>
        public string employeeId { get; set; }
        public string fullname { get; set; }

        /// <summary>
        /// Check ว่า User นี้ เป็น Manager ของ Organization นี้หรือไม่
        /// ใช้สำหรับ การ เช่น ดู default menu เป็่นต้น
        /// </summary>
        public bool isManager { get; set; }
    }
    /// <summary>
    /// ใช้สำหรับ View Organization Approver Children ใน Node นั้นๆ
    /// </summary>
    public class OraganizationChildrenApproverViewDTO
    {
        /// <summary>
        /// รหัสพนักงาน 
        /// </summary>
        public string employeeId { get; set; }

        /// <summary>
        /// Fullname ของพนักงาน
        /// </summary>
        public string employeeFullname { get; set; }

        /// <summary>
        /// FlowType
        /// </summary>
        public int flowType { get; set; }
        /// <summary>
        /// ระดับการอนุมันติ (1,2,3,)
        /// </summary>
        public int approverLevel { get; set; }
    }
}
