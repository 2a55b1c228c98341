namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// ใช้สำหรับ Delete Organization Approver
    /// </summary>
    public class OrganizationApproverDeleteDTO
    {

        /// <summary>
        /// รหัสพนักงาน 
        /// </summary>
        public string employeeId { get; set; }

        /// <summary>
        /// หน่วยองค์กร
        /// </summary>
        public int organizationId { get; set; }
    }
}
