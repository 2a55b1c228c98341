/*
 * Groups the criteria for selecting employees into one request object, with a nested condition
 * type for each aspect: identity, organization, weekly and daily shift, leave quota, preset
 * location and device. Each section is a reference, so a request can leave any of them null. Shift
 * date ranges travel as strings, not parsed dates.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeFilterConditionDTO
    {
        public EmployeeCondition employee { get; set; }
        public OrganizationCondition organization { get; set; }
        public WeeklyShiftCondition weeklyShift { get; set; }
        public DailyShiftCondition dailyShift { get; set; }
        public EmployeeLeaveQuotaCondition leaveQuota { get; set; }
        public PresetLocationCondition presetLocation { get; set; }
        public DeviceCondition device { get; set; }
    }

    public class EmployeeCondition
    {
        public string[] employeeId { get; set; }
        public string[] firstName { get; set; }
        public string[] lastName { get; set; }
        public bool? isActive { get; set; }
        /// <summary>
        /// The @ prefix only allows the word as an identifier; the property name is still partial.
        /// It is a plain bool, so an omitted value reads as false.
        /// </summary>
        public bool @partial { get; set; }
        /// <summary>
        /// Nullable byte, matching the byte gender on the employee DTOs, so it can be left unset.
        /// </summary>
        public byte? gender { get; set; }
    }
    public class OrganizationCondition
    {
        public int[] organizationId { get; set; }
        public bool includeChildOrganization { get; set; }
    }
    public class WeeklyShiftCondition
    {
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public int[] shiftId { get; set; }
    }
    public class DailyShiftCondition
    {
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public int[] shiftId { get; set; }
    }

    public class PresetLocationCondition
    {
        public int[] inPresetLocations { get; set; }
        public int[] notInPresetLocations { get; set; }
    }

    public class DeviceCondition
    {
        public string[] assignedDevices { get; set; }
        public string[] unAssignedDevices { get; set; }
    }
}
