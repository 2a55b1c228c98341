/*
 * A row linking one employee to one organization. It carries the employee's names and position, a
 * thumbnail, leader and default-organization flags, and a display order.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeOrganizationViewDTO
    {
        public string employeeId { get; set; }
        public int organizationId { get; set; }
        public string firstname { get; set; }
        public string lastname { get; set; }
        public string localFirstname { get; set; }
        public string localLastname { get; set; }
        public bool isLeader { get; set; }
        public int displayOrder { get; set; }
        public bool isDefaultOrganization { get; set; }
        public byte[] thumbnail { get; set; }
        public string position { get; set; }
    }
}
