/*
 * Carries the fields a caller sends to create an employee, including optional working dates and an
 * optional picture string with a crop rectangle.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class EmployeeAddDTO
    {
        public string id { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string localFirstName { get; set; }
        public string localLastName { get; set; }
        public byte gender { get; set; }
        public string position { get; set; }
        public string userId { get; set; }
        public DateTime? startWorkingDate { get; set; }
        public DateTime? endWorkingDate { get; set; }
        public string email { get; set; }
        public string mobileNo { get; set; }
        public string telephoneNo { get; set; }
        public bool isActive { get; set; }
        public string remark { get; set; }
        public string picture { get; set; }
        /// <summary>
        /// The crop rectangle values are nullable, so any of them can be left out of the request.
        /// </summary>
        public int? x { get; set; }
        public int? y { get; set; }
        public int? width { get; set; }
        public int? height { get; set; }

        /// <summary>
        /// This is a plain int, unlike the nullable fields above, so an omitted value stays at 0.
        /// </summary>
        public int defaultOrganization { get; set; }
    }

}
