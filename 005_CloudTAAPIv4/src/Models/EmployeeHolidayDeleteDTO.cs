/*
 * Names an employee holiday by employee id and date string.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeHolidayDeleteDTO
    {
        public string employeeId { get; set; }
        public string date { get; set; }
    }
}
