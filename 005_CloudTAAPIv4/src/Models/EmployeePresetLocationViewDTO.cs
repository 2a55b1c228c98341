/*
 * Pairs an employee id with one preset location view.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeePresetLocationViewDTO
    {
        public string employeeId { get; set; }
        public PresetLocationViewDTO presetLocation { get; set; }
    }
}
