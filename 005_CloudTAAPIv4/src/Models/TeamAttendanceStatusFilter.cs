/*
 * Filter for one team attendance day; its self and sub-organization options default to true,
 * unlike those in OrganizationMemberQueryDTO.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class TeamAttendanceStatusFilter
    {
        public DateTime date { get; set; }
        public bool onlyDefaultMember { get; set; } = false;

        public bool includeSelf { get; set; } = true;
        public bool includeSubOrganization { get; set; } = true;
    }
}
