/*
 * Input for a day-off switch check: an employee id plus two date strings.
 */
namespace CloudTAAPIv4.Models
{
    public class DayOffSwitchValidateDTO
    {
        public string employeeId { get; set; }
        public string fromDate { get; set; }
        public string newDate { get; set; }
    }
}
