/*
 * Request body for adding a holiday to one employee, with the date sent as a string.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeHolidayAddDTO
    {
        public string employeeId { get; set; }
        public string date { get; set; }
        public string description { get; set; }
        public string localDescription { get; set; }
        public int type { get; set; }
    }
}
