/*
 * Query options for listing organization members by text, leader, organization, date and
 * attendance status.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class OrganizationMemberQueryDTO
    {
        public string filterText { get; set; }
        public string leaderId { get; set; }
        public int? organizationId { get; set; }
        public bool includeSubOrganization { get; set; } = false;
        public bool includeSelf { get; set; } = false;
        /// <summary>
        /// The status filters are bool?, so each can stay unset, distinct from false; the three
        /// plain bools default to false.
        /// </summary>
        public bool? ontime { get; set; }
        public bool? late { get; set; }
        public bool? onsite { get; set; }
        public bool? leave { get; set; }
        public bool? absent { get; set; }
        public bool? dayOff { get; set; }
        public bool onlyDefaultMember { get; set; } = false;
        public DateTime? date { get; set; }
    }
}
