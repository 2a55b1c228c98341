/*
 * Carries an array of employee ids as one request body.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeSettingGetListOTOSDTO
    {
        public string[] employeeId { get; set; }
    }
}
