/*
 * Defines read models for a time-entry record and an overtime request. Both carry StatusLevel and
 * MaxApproveLevel and the action, approver and notify lists from FlowViewDTO.cs. A client can
 * therefore show the same approval trail for either kind of record. The overtime view follows the
 * leave and onsite views, with an OvertimeViewModels payload in place of their history types.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class TimeEntryViewDTO
    {
        public int id { get; set; }
        public string employeeId { get; set; }
        public string employeeName { get; set; }
        public string employeeLocalName { get; set; }
        public DateTimeOffset entryTime { get; set; }
        /// <summary>
        /// The numeric mode comes paired with its ready-made text, so a client can show the label
        /// without its own lookup.
        /// </summary>
        public int inOutMode { get; set; }
        public string inOutModeText { get; set; }
        public string detail { get; set; }
        /// <summary>
        /// logId and projectId are nullable, unlike id, so an entry can exist without either link.
        /// </summary>
        public int? logId { get; set; }
        public int? projectId { get; set; }
        public string ProjectCode { get; set; }
        public string projectName { get; set; }
        public int status { get; set; }
        public string statusText { get; set; }
        public string submitterId { get; set; }
        public string submitterName { get; set; }
        public List<FlowActionViewDTO> actions { get; set; }
        public List<FlowApproverViewDTO> approvers { get; set; }
        public List<FlowNotifyViewDTO> notifys { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }

        public int StatusLevel { get; set; }
        public int MaxApproveLevel { get; set; }
    }

    /// <summary>
    /// Property casing is mixed (id, statusText and the lists are lowercase, the rest Pascal case),
    /// which matters to any serializer set to match names case-sensitively.
    /// </summary>
    public class FlowOvertimeViewDTO
    {
        public int id { get; set; }
        public int Type { get; set; }
        public string EmployeeId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LocalFirstName { get; set; }
        public string LocalLastName { get; set; }
        public int Status { get; set; }
        public string statusText { get; set; }
        public int StatusLevel { get; set; }
        public int MaxApproveLevel { get; set; }
        public DateTime RequestDate { get; set; }
        public string CreatedFullname { get; set; }
        public string CreatedFullnameEng { get; set; }
        public string UpdatedFullname { get; set; }
        public string UpdatedFullnameEng { get; set; }
        public int TotalMinutes { get; set; }
        public int HourPerDay { get; set; }

        public List<FlowActionViewDTO> actions { get; set; }
        public List<FlowApproverViewDTO> approvers { get; set; }
        public List<FlowNotifyViewDTO> notifys { get; set; }
        /// <summary>
        /// The overtime details are held as OvertimeViewModels, where the leave and onsite views
        /// use their own history types.
        /// </summary>
        public OvertimeViewModels Overtime { get; set; }
    }
}
