/*
 * Request body for editing an employee's details and default organization.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class EmployeeUpdateDTO
    {
        public string id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string localFirstName { get; set; }
        public string localLastName { get; set; }
        public byte gender { get; set; }
        public string position { get; set; }
        public string userId { get; set; }
        /// <summary>
        /// Non-nullable here, unlike in the add request, so a value left unset stays at
        /// default(DateTime).
        /// </summary>
        public DateTime startWorkingDate { get; set; }
        public DateTime? endWorkingDate { get; set; }
        public string email { get; set; }
        public string mobileNo { get; set; }
        public string telephoneNo { get; set; }
        public bool isActive { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// Nullable here, while the add request uses a plain int that defaults to 0.
        /// </summary>
        public int? defaultOrganization { get; set; }
    }
}
