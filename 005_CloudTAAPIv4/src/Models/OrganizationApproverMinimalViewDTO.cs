namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Smaller approver shape sent to request screens, with names already joined.
    /// </summary>
    public class OrganizationApproverMinimalViewDTO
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
        /// ระดับการอนุมันติ (1,2,3,)
        /// </summary>
        public int approverLevel { get; set; }

        /// <summary>
        /// Full names in the local language and in English.
        /// </summary>
        public string localFullName { get; set; }
        public string fullName { get; set; }
    }
}
