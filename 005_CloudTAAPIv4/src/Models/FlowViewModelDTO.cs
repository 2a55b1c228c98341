/*
 * Holds inputs and outputs for creating and changing an approval flow. These are the flow id and
 * employee returned after adding, the full creation request, and a modify request naming an
 * activity type.
 */
using System;
using CloudTAAPIv4.Constant;

namespace CloudTAAPIv4.Models
{
    public class FlowAddReturnDTO
    {
        public int flowId { get; set; }
        public string employeeId { get; set; }
    }
    public class CreateFlow
    {
        /// <summary>
        /// Nullable, so a creation request can be built before any flow id exists.
        /// </summary>
        public int? FlowId { get; set; }
        /// <summary>
        /// Defaults to true, so a CreateFlow built without setting it requires approval.
        /// </summary>
        public bool RequiredApproval { get; set; } = true;
        public FlowTypes flowTypes { get; set; }
        public FlowActivityTypes activityTypes { get; set; }
        public string SubmitterId { get; set; }
        public string agentId { get; set; }        
        public string actionId { get; set; }
        public string Remark { get; set; }
        public DateTimeOffset CreatedTime { get; set; }
        public DateTimeOffset UpdatedTime { get; set; }
    }

    public class FlowModifyDTO
    {
        public int Id { get; set; }
        public string ActionId { get; set; }
        public FlowActivityTypes ActivityTypes { get; set; }
        public string Remark { get; set; }
    }
}
