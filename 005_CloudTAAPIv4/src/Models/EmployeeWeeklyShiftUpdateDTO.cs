/*
 * Same fields as the weekly shift add request, plus an integer id.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeWeeklyShiftUpdateDTO
    {
        public int id { get; set; }
        public string employeeId { get; set; }
        public int weeklyShiftId { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
    }
}
