/*
 * Carries a new string value for one setting of one employee, plus a useDefault flag.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeSettingUpdateDTO
    {
        public string employeeId { get; set; }
        public int settingId { get; set; }
        public string value { get; set; }
        public bool useDefault { get; set; }
    }
}
