/*
 * Assigns a weekly shift to an employee between start and end dates given as strings.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeWeeklyShiftAddDTO
    {
        public string employeeId { get; set; }
        public int weeklyShiftId { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
    }
}
