/*
 * Provides the pieces shared by the flow views: one action taken on a flow, a flow type's approval
 * setup, one approver with a level, and one notify recipient.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class FlowActionViewDTO
    {
        public int actionId { get; set; }
        public string employeeId { get; set; }
        public string employeeName { get; set; }
        public string EmployeeLocalName { get; set; }
        public int actionCode { get; set; }
        public string actionText { get; set; }
        public string remark { get; set; }
        public int Level { get; set; }
        public DateTimeOffset actionTime { get; set; }
    }

    public class FlowApprovalViewDTO
    {
        public int flowType { get; set; }
        public bool requireApprover { get; set; }
        public List<FlowApproverViewDTO> approvers { get; set; }
    }

    public class FlowApproverViewDTO
    {
        public string approverId { get; set; }
        public string approverName { get; set; }
        public string ApproverLocalName { get; set; }
        /// <summary>
        /// A plain int; nothing here orders approvers or stops several of them sharing one level.
        /// </summary>
        public int approverLevel { get; set; }
        public string ApproveerPosition { get; set; }
    }

    public class FlowNotifyViewDTO
    {
        public string notifyId { get; set; }
        public string notifyName { get; set; }
    }
}
