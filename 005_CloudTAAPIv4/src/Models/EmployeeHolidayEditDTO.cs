/*
 * Same fields as the add request, used when editing an employee holiday.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeHolidayEditDTO
    {
        public string employeeId { get; set; }
        public string date { get; set; }
        public string description { get; set; }
        public string localDescription { get; set; }
        public int type { get; set; }
    }
}
