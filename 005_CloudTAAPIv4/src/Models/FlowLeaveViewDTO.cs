/*
 * Defines read models for two kinds of approval flow. Each pairs the request header (requester
 * names, status, current and maximum approval level, request date) with the flow's action,
 * approver and notify lists from FlowViewDTO.cs, plus a typed payload. The leave view adds
 * attachments. The onsite view adds creator and updater names and duration fields instead.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class FlowLeaveViewDTO
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string EmployeeId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LocalFirstName { get; set; }
        public string LocalLastName { get; set; }
        public int Status { get; set; }
        public string StatusText { get; set; }
        /// <summary>
        /// A plain int read against MaxApproveLevel on the next line; nothing here keeps it within
        /// that bound.
        /// </summary>
        public int StatusLevel { get; set; }
        public int MaxApproveLevel { get; set; }
        public DateTime RequestDate { get; set; }

        public List<FlowActionViewDTO> Actions { get; set; }
        public List<FlowApproverViewDTO> Approvers { get; set; }
        public List<FlowNotifyViewDTO> Notifys { get; set; }
        /// <summary>
        /// The leave payload sits beside the shared flow lists, so one object carries both the
        /// request details and its approval trail.
        /// </summary>
        public LeaveRequestHistoryDTO Leave { get; set; }
        /// <summary>
        /// Only the leave view carries attachments; FlowOnsiteViewDTO has no counterpart.
        /// </summary>
        public List<FlowActionAttachmentViewModelsDTO> Attachment { get; set; }
    }

    /// <summary>
    /// Shares the header fields and flow lists of FlowLeaveViewDTO but does not inherit from it, so
    /// a field added to one must be added to the other by hand.
    /// </summary>
    public class FlowOnsiteViewDTO
    {
        public int Id { get; set; }
        public int Type { get; set; }
        public string EmployeeId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LocalFirstName { get; set; }
        public string LocalLastName { get; set; }
        public int Status { get; set; }
        public string StatusText { get; set; }
        public int StatusLevel { get; set; }
        public int MaxApproveLevel { get; set; }
        public DateTime RequestDate { get; set; }
        public string CreatedFullname { get; set; }
        public string CreatedFullnameEng { get; set; }
        public string UpdatedFullname { get; set; }
        /// <summary>
        /// Duration in whole minutes, held alongside HourPerDay; both are ints, so a fraction of a
        /// minute or hour cannot be stored.
        /// </summary>
        public int TotalMinutes { get; set; }
        public int HourPerDay { get; set; }
        public List<FlowActionViewDTO> Actions { get; set; }
        public List<FlowApproverViewDTO> Approvers { get; set; }
        public List<FlowNotifyViewDTO> Notifys { get; set; }
        public OnsitRequestHistoryDTO Onsite { get; set; }
    }
}
