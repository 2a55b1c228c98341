/*
 * Extends the setting view with the employee's display names, a picture flag and the employee's
 * organizations, for list screens.
 */
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class EmployeeSettingListViewDTO : EmployeeSettingViewDTO
    {
        public string employeeFullName { get; set; }
        public string employeeFullLocalName { get; set; }
        public bool hasPicture { get; set; }
        public List<EmployeeOrganizationDetail> organizations { get; set; }
    }

}
