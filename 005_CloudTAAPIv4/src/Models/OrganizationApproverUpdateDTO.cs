namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ แก้ไข Organization Approver
    /// </summary>
    public class OrganizationApproverUpdateDTO
    {

        /// <summary>
        /// FlowType
        /// </summary>
        public int flowType { get; set; }
        /// <summary>
        /// รหัสพนักงาน 
        /// </summary>
        public string employeeId { get; set; }

        /// <summary>
        /// หน่วยองค์กร
        /// </summary>
        public int organizationId { get; set; }
        /// <summary>
        /// ระดับการอนุมัติ (1,2,3,..)
        /// </summary>
        public int approverLevel { get; set; }
    }
}
