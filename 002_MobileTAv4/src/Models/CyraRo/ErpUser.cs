/*
 * User record with first and last name, email, a token string, user, officer and organisation ids,
 * and a list of role ids as longs.
 */
using System.Collections.Generic;

namespace MobileTAv4.Models.CyraRo
{
    public class ErpUser
    {
        public string Name { get; set; }
        public string LastName { get; set; }
        public string Email { get; set; }
        public string Token { get; set; }
        public int UserId { get; set; }
        public int OfficerId { get; set; }
        public int OrganizationId { get; set; }
        public List<long> AllRole { get; set; }
    } 
}
