using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Calendar Filter class
    /// </summary>
    public class CalendarQueryDTO
    {
        /// <summary>
        /// Employee Ids (Choose Multiple Employee only secure access mode)
        /// </summary>
        /// <value>The employee ids.</value>
        public string[] employeeIds { get; set; }

        /// <summary>
        /// From Date
        /// </summary>
        /// <value>From date.</value>
        public DateTime fromDate { get; set; }
        /// <summary>
        /// To Date
        /// </summary>
        /// <value>To date.</value>
        public DateTime toDate { get; set; }
        /// <summary>
        /// Include Weekly Shift
        /// </summary>
        /// <value><c>true</c> if [include weekly shift]; otherwise, <c>false</c>.</value>
        public bool includeWeeklyShift { get; set; }
        /// <summary>
        /// Include Daily Shift
        /// </summary>
        /// <value><c>true</c> if [include daily shift]; otherwise, <c>false</c>.</value>
        public bool includeDailyShift { get; set; }
        /// <summary>
        /// Include Organization Holiday
        /// </summary>
        /// <value><c>true</c> if [include organization holiday]; otherwise, <c>false</c>.</value>
        public bool includeOrganizationHoliday { get; set; }
        /// <summary>
        /// Include Employee Holiday
        /// </summary>
        /// <value><c>true</c> if [include employee holiday]; otherwise, <c>false</c>.</value>
        public bool includeEmployeeHoliday { get; set; }
        /// <summary>
        /// Include Weekly Shift Holiday
        /// </summary>
        /// <value><c>true</c> if [include default weekly shift holiday]; otherwise, <c>false</c>.</value>
        public bool includeDefaultWeeklyShiftHoliday { get; set; }
        /// <summary>
        /// Include Clocking
        /// </summary>
        /// <value><c>true</c> if [include clocking]; otherwise, <c>false</c>.</value>
        public bool includeClocking { get; set; }
        /// <summary>
        /// Include Detail of Shift
        /// </summary>
        /// <value>if set to <c>true</c> [include shift detail].</value>
        public bool includeShiftDetail { get; set; }
        /// <summary>
        /// Include Result of Time Scan
        /// </summary>
        /// <value><c>true</c> if [include working time]; otherwise, <c>false</c>.</value>
        public bool includeWorkingTime { get; set; }
        /// <summary>
        /// Update time scan result (please wait for 5 - 10 min before get latest result)
        /// </summary>
        /// <value><c>true</c> if [working time last update]; otherwise, <c>false</c>.</value>
        public bool workingTimeLastUpdate { get; set; }
    }

    /// <summary>
    /// Class EmployeeCalendarViewDTO.
    /// </summary>
    public class EmployeeCalendarViewDTO
    {
        /// <summary>
        /// Gets or sets the employee identifier.
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }

        /// <summary>
        /// Gets or sets the first name.
        /// </summary>
        /// <value>The first name.</value>
        public string firstName { get; set; }
        /// <summary>
        /// Gets or sets the last name.
        /// </summary>
        /// <value>The last name.</value>
        public string lastName { get; set; }


        /// <summary>
        /// Gets or sets the employee weekly shifts.
        /// </summary>
        /// <value>The employee weekly shifts.</value>
        public List<EmployeeWeeklyShiftCalendarView> employeeWeeklyShifts { get; set; }

        /// <summary>
        /// Gets or sets the employee daily shifts.
        /// </summary>
        /// <value>The employee daily shifts.</value>
        public List<EmployeeDailyShiftCalendarView> employeeDailyShifts { get; set; }

        /// <summary>
        /// Gets or sets the employee holidays.
        /// </summary>
        /// <value>The employee holidays.</value>
        public List<EmployeeHolidayCalendarView> employeeHolidays { get; set; }

        /// <summary>
        /// Gets or sets the organization holidays.
        /// </summary>
        /// <value>The organization holidays.</value>
        public List<OrganizationHolidayCalendarView> organizationHolidays { get; set; }

        /// <summary>
        /// Gets or sets the weekly shift holidays.
        /// </summary>
        /// <value>The default shift holidays.</value>
        public List<bool?> defaultShiftHolidays { get; set; }

        /// <summary>
        /// Gets or sets the employee clockings.
        /// </summary>
        /// <value>The employee clockings.</value>
        public List<EmployeeClockingCalendarView> employeeClockings { get; set; }

        /// <summary>
        /// Gets or sets the employee shifts.
        /// </summary>
        /// <value>The employee shifts.</value>
        public List<EmployeeShiftCalendarView> employeeShifts { get; set; }

        /// <summary>
        /// Gets or sets the employee working times.
        /// </summary>
        /// <value>The employee working times.</value>
        public List<EmployeeWorkingTimeCalendarView> employeeWorkingTimes { get; set; }
    }

    /// <summary>
    /// Employee Calendar Detail
    /// </summary>
    public class EmployeeWorkingTimeCalendarView
    {
        /// <summary>
        /// Employee Id
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }
        /// <summary>
        /// Date
        /// </summary>
        /// <value>The date.</value>
        public DateTime date { get; set; }

        /// <summary>
        /// In Time
        /// </summary>
        /// <value>In time.</value>
        public DateTimeOffset inTime { get; set; }
        /// <summary>
        /// Gets or sets the out time.
        /// </summary>
        /// <value>The out time.</value>
        public DateTimeOffset outTime { get; set; }
        /// <summary>
        /// Late Minutes
        /// </summary>
        /// <value>The late minutes.</value>
        public int lateMinutes { get; set; }

        /// <summary>
        /// Early Minutes
        /// </summary>
        /// <value>The early minutes.</value>
        public int earlyMinutes { get; set; }

        /// <summary>
        /// In or Out
        /// </summary>
        /// <value>The inout code.</value>
        public int inoutCode { get; set; }

        /// <summary>
        /// In or Out
        /// </summary>
        /// <value>The inout status.</value>
        public string inoutStatus { get; set; }

        /// <summary>
        /// Is weekly shift holiday
        /// </summary>
        /// <value><c>true</c> if this instance is weekly shift holiday; otherwise, <c>false</c>.</value>
        public bool isWeeklyShiftHoliday { get; set; }
        /// <summary>
        /// Is Employee holiday
        /// </summary>
        /// <value><c>true</c> if this instance is employee holiday; otherwise, <c>false</c>.</value>
        public bool isEmployeeHoliday { get; set; }

        /// <summary>
        /// Is Anywally holiday
        /// </summary>
        /// <value><c>true</c> if this instance is holiday; otherwise, <c>false</c>.</value>
        public bool isHoliday { get; set; }
    }

    /// <summary>
    /// Employee Calendar Detail
    /// </summary>
    public class EmployeeWeeklyShiftCalendarView
    {
        /// <summary>
        /// Fork Id
        /// </summary>
        /// <value>The identifier.</value>
        public int id { get; set; }

        /// <summary>
        /// Employee Id
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }

        /// <summary>
        /// Weekly Shift Identifier
        /// </summary>
        /// <value>The weekly shift identifier.</value>
        public int weeklyShiftId { get; set; }

        /// <summary>
        /// Weekly Shift Name
        /// </summary>
        /// <value>The name of the weekly shift.</value>
        public string weeklyShiftName { get; set; }

        /// <summary>
        /// Weekly Shift Short Name
        /// </summary>
        /// <value>The name of the weekly shift short.</value>
        public string weeklyShiftShortName { get; set; }

        /// <summary>
        /// Start Date of this Shift
        /// </summary>
        /// <value>The start date.</value>
        public DateTime startDate { get; set; }

        /// <summary>
        /// End Date of this Shift (before set other Fork's StartDate)
        /// </summary>
        /// <value>The end date.</value>
        public DateTime? endDate { get; set; }

        /// <summary>
        /// Gets or sets the holidays.
        /// </summary>
        /// <value>The holidays.</value>
        public List<bool?> holidays { get; set; }

        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        /// <value>The fill color.</value>
        public string fillColor { get; set; }


    }
    /// <summary>
    /// Form Daily Shift On Calendar
    /// </summary>
    public class EmployeeDailyShiftCalendarView
    {
        /// <summary>
        /// Fork Id
        /// </summary>
        /// <value>The identifier.</value>
        public int id { get; set; }
        /// <summary>
        /// Employee Id
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }

        /// <summary>
        /// Daily shift Identifier
        /// </summary>
        /// <value>The daily shift identifier.</value>
        public int dailyShiftId { get; set; }
        /// <summary>
        /// Daily Shift Name
        /// </summary>
        /// <value>The name of the daily shift.</value>
        public string dailyShiftName { get; set; }

        /// <summary>
        /// Daily Shift Short Name
        /// </summary>
        /// <value>The name of the daily shift short.</value>
        public string dailyShiftShortName { get; set; }

        /// <summary>
        /// Date employee change shift
        /// </summary>
        /// <value>The work date.</value>
        public DateTime workDate { get; set; }


        /// <summary>
        /// Gets or sets the fill color.
        /// </summary>
        /// <value>The fill color.</value>
        public string fillColor { get; set; }
    }
    /// <summary>
    /// Emplyee Holiday on calendar
    /// </summary>
    public class EmployeeHolidayCalendarView
    {
        /// <summary>
        /// Employee Id
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }

        /// <summary>
        /// Date of holiday
        /// </summary>
        /// <value>The date.</value>
        public DateTime date { get; set; }

        /// <summary>
        /// Type of holiday
        /// </summary>
        /// <value>The type.</value>
        public int type { get; set; }

        /// <summary>
        /// Description of this holiday
        /// </summary>
        /// <value>The description.</value>
        public string description { get; set; }

        /// <summary>
        /// Local Description of this holiday
        /// </summary>
        /// <value>The local description.</value>
        public string localDescription { get; set; }

    }

    /// <summary>
    /// Organization holiday on calendar
    /// </summary>
    public class OrganizationHolidayCalendarView
    {
        /// <summary>
        /// Organization Id
        /// </summary>
        /// <value>The organization identifier.</value>
        public int organizationId { get; set; }

        /// <summary>
        /// Date of holiday
        /// </summary>
        /// <value>The date.</value>
        public DateTime date { get; set; }

        /// <summary>
        /// Type of holiday
        /// </summary>
        /// <value>The type.</value>
        public int type { get; set; }

        /// <summary>
        /// Description of this holiday
        /// </summary>
        /// <value>The description.</value>
        public string description { get; set; }

        /// <summary>
        /// Local Description
        /// </summary>
        /// <value>The local description.</value>
        public string localDescription { get; set; }
    }
    /// <summary>
    /// Employee Clocking for calendar
    /// </summary>
    public class EmployeeClockingCalendarView
    {
        /// <summary>
        /// Employee Id
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }

        /// <summary>
        /// Employee Full Name
        /// </summary>
        /// <value>The name of the employee full.</value>
        public string employeeFullName { get; set; }
        /// <summary>
        /// Employee Local Name
        /// </summary>
        /// <value>The name of the employee local full.</value>
        public string employeeLocalFullName { get; set; }

        /// <summary>
        /// Time of Clocking
        /// </summary>
        /// <value>The date time.</value>
        public DateTimeOffset dateTime { get; set; }

        /// <summary>
        /// Device Scan
        /// </summary>
        /// <value>The device identifier.</value>
        public string deviceId { get; set; }

        /// <summary>
        /// Forced In/Out
        /// </summary>
        /// <value>The inout mode.</value>
        public string inoutMode { get; set; }

        /// <summary>
        /// Type of time attendance
        /// </summary>
        /// <value>The type of the clocking.</value>
        public string clockingType { get; set; }

        /// <summary>
        /// Type of time attendance name type
        /// </summary>
        /// <value>The name of the clocking type.</value>
        public string clockingTypeName { get; set; }

        /// <summary>
        /// Has GPS
        /// </summary>
        /// <value><c>true</c> if this instance has GPS; otherwise, <c>false</c>.</value>
        public bool hasGPS { get; set; }
        
        /// <summary>
        /// Has Picture
        /// </summary>
        /// <value><c>true</c> if this instance has picture; otherwise, <c>false</c>.</value>
        public bool hasPicture { get; set; }
        /// <summary>
        /// Has Picture Profile
        /// </summary>
        /// <value><c>true</c> if this instance has picture profile; otherwise, <c>false</c>.</value>
        public bool hasPictureProfile { get; set; }
        
        /// <summary>
        /// Log Id
        /// </summary>
        /// <value>The log identifier.</value>
        public int logId { get; set; }
        /// <summary>
        /// Device Name
        /// </summary>
        /// <value>The name of the device.</value>
        public string deviceName { get; set; }

        /// <summary>
        /// GPS Latitude
        /// </summary>
        /// <value>The latitude.</value>
        public double? latitude { get; set; }

        /// <summary>
        /// GPS Longitude
        /// </summary>
        /// <value>The longitude.</value>
        public double? longitude { get; set; }

        /// <summary>
        /// Address of GPS
        /// </summary>
        /// <value>The location.</value>
        public string location { get; set; }

        /// <summary>
        /// Time zone id
        /// </summary>
        /// <value>The timezone identifier.</value>
        public string timezoneId { get; set; }

        /// <summary>
        /// Project Id
        /// </summary>
        /// <value>The project identifier.</value>
        public int? projectId { get; set; }
        /// <summary>
        /// Project Name
        /// </summary>
        /// <value>The name of the project.</value>
        public string projectName { get; set; }

        /// <summary>
        /// Preset Location
        /// </summary>
        /// <value>The preset location identifier.</value>
        public int? presetLocationId { get; set; }

        /// <summary>
        /// Preset Location Name
        /// </summary>
        /// <value>The name of the preset location.</value>
        public string presetLocationName { get; set; }

        /// <summary>
        /// Set Date
        /// </summary>
        /// <value>The set date.</value>
        public DateTime? setDate { get; set; }

        /// <summary>
        /// Remark
        /// </summary>
        /// <value>The remark.</value>
        public string remark { get; set; }
        
        /// <summary>
        /// Radius
        /// </summary>
        /// <value>The radius.</value>
        public double? radius { get; set; }


        /// <summary>
        /// Preset Latitude
        /// </summary>
        /// <value>The preset latitude.</value>
        public double? presetLatitude { get; set; }
        /// <summary>
        /// Preset Longitude
        /// </summary>
        /// <value>The preset longtitude.</value>
        public double? presetLongtitude { get; set; }
        /// <summary>
        /// Preset Radius
        /// </summary>
        /// <value>The preset radius.</value>
        public double? presetRadius {get;set;}

        /// <summary>
        /// Location Type
        /// 1. Point
        /// 2. Road
        /// </summary>
        /// <value>The location type identifier.</value>
        public int? locationTypeId { get; set; }

        /// <summary>
        /// Location Type Name
        /// </summary>
        /// <value>The name of the location type.</value>
        public string locationTypeName { get; set; }
        /// <summary>
        /// Gets or sets the organizations.
        /// </summary>
        /// <value>The organizations.</value>
        public List<EmployeeOrganizationDetail> organizations { get; set; }
    }

    /// <summary>
    /// Employee Shift Calendar view
    /// </summary>
    public class EmployeeShiftCalendarView
    {
        /// <summary>
        /// Employee Id
        /// </summary>
        /// <value>The employee identifier.</value>
        public string employeeId { get; set; }

        /// <summary>
        /// Date of this result shift
        /// </summary>
        /// <value>The date.</value>
        public DateTime date { get; set; }

        /// <summary>
        /// Is calculate from weekly shift
        /// </summary>
        /// <value><c>true</c> if this instance is default; otherwise, <c>false</c>.</value>
        public bool isDefault { get; set; }
        /// <summary>
        /// Is calculate from daily shift
        /// </summary>
        /// <value><c>true</c> if this instance is daily shift; otherwise, <c>false</c>.</value>
        public bool isDailyShift { get; set; }
        /// <summary>
        /// Is calculate from holiday
        /// </summary>
        /// <value><c>true</c> if this instance is holiday; otherwise, <c>false</c>.</value>
        public bool isHoliday { get; set; }

        /// <summary>
        /// Get day description data
        /// </summary>
        /// <value>The day description.</value>
        public string dayDescription { get; set; }

        /// <summary>
        /// Get shift id data
        /// </summary>
        /// <value>The shift identifier.</value>
        public int shiftId { get; set; }
        /// <summary>
        /// Get shift name data
        /// </summary>
        /// <value>The name of the shift.</value>
        public string shiftName { get; set; }
        /// <summary>
        /// Get shift short name data
        /// </summary>
        /// <value>The name of the shift short.</value>
        public string shiftShortName { get; set; }
        /// <summary>
        /// Is shift work flex time mode
        /// </summary>
        /// <value><c>true</c> if this instance is flex time; otherwise, <c>false</c>.</value>
        public bool isFlexTime { get; set; }

        /// <summary>
        /// Before IN minuit
        /// </summary>
        /// <value>The before offset.</value>
        public int beforeOffset { get; set; }
        /// <summary>
        /// After IN minuit
        /// </summary>
        /// <value>The after offset.</value>
        public int afterOffset { get; set; }
        /// <summary>
        /// Flex Time Step minuit
        /// </summary>
        /// <value>The flex time step.</value>
        public int flexTimeStep { get; set; }
   

        /// <summary>
        /// Detail of this shift result
        /// </summary>
        /// <value>The periods.</value>
        public List<ShiftPeriodViewDTO> periods { get; set; }
    }

    /// <summary>
    /// Employee Shift every period
    /// </summary>
    public class ShiftPeriodViewDTO
    {
        /// <summary>
        /// Fork Id
        /// </summary>
        /// <value>The identifier.</value>
        public int id { get; set; }

        /// <summary>
        /// Daily shift identifier
        /// </summary>
        /// <value>The shift identifier.</value>
        public int shiftId { get; set; }

        /// <summary>
        /// Day of shift
        /// </summary>
        /// <value>The shift day identifier.</value>
        public int? shiftDayId { get; set; }

        /// <summary>
        /// Day name
        /// </summary>
        /// <value>The name of the shift day.</value>
        public string shiftDayName { get; set; }

        /// <summary>
        /// Type of day
        /// </summary>
        /// <value>The type of the day.</value>
        public int? dayType { get; set; }

        /// <summary>
        /// Day type name
        /// </summary>
        /// <value>The name of the day type.</value>
        public string dayTypeName { get; set; }

        /// <summary>
        /// Time working period start time
        /// </summary>
        /// <value>The start time.</value>
        public System.TimeSpan startTime { get; set; }

        /// <summary>
        /// Time working period end time
        /// </summary>
        /// <value>The end time.</value>
        public System.TimeSpan endTime { get; set; }

        /// <summary>
        /// Ref: Start time - Start on next day
        /// </summary>
        /// <value><c>true</c> if [start next day]; otherwise, <c>false</c>.</value>
        public bool startNextDay { get; set; }

        /// <summary>
        /// Ref: End time - End on next day
        /// </summary>
        /// <value><c>true</c> if [end next day]; otherwise, <c>false</c>.</value>
        public bool endNextDay { get; set; }

        /// <summary>
        /// This period is OT period
        /// </summary>
        /// <value><c>true</c> if this instance is over time; otherwise, <c>false</c>.</value>
        public bool isOverTime { get; set; }

        /// <summary>
        /// Value of OT rate
        /// </summary>
        /// <value>The over time rate.</value>
        public decimal? overTimeRate { get; set; }

        /// <summary>
        /// Created User
        /// </summary>
        /// <value>The created user.</value>
        public string createdUser { get; set; }
        /// <summary>
        /// Created Time
        /// </summary>
        /// <value>The created time.</value>
        public System.DateTimeOffset createdTime { get; set; }

        /// <summary>
        /// Modified User
        /// </summary>
        /// <value>The updated user.</value>
        public string updatedUser { get; set; }

        /// <summary>
        /// Modified Time
        /// </summary>
        /// <value>The updated time.</value>
        public System.DateTimeOffset updatedTime { get; set; }
    }
}
