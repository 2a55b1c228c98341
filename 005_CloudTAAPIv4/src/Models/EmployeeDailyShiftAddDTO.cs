/*
 * Request bodies for assigning a daily shift to an employee on one date; the update form adds the
 * id of the existing assignment, and workDate travels as a string rather than a DateTime.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeDailyShiftAddDTO
    {
        public string employeeId { get; set; }
        public int dailyShiftId { get; set; }
        /// <summary>
        /// format: yyyy-MM-dd
        /// </summary>
        public string workDate { get; set; }
    }

    public class EmployeeDailyShiftUpdateDTO
    {
        public int id { get; set; }
        public string employeeId { get; set; }
        public int dailyShiftId { get; set; }
        /// <summary>
        /// format: yyyy-MM-dd
        /// </summary>
        public string workDate { get; set; }

    }
}
