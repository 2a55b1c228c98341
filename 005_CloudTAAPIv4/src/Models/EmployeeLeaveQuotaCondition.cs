/*
 * Holds the leave quota part of an employee filter: one fiscal year and an array of leave types,
 * each with an optional quota id. A third type pairs an employee, a leave type and a fiscal year.
 */
namespace CloudTAAPIv4.Models
{
    public class EmployeeLeaveQuotaCondition
    {
        public int fiscalYearId { get; set; }
        public EmployeeLeaveQuotaTypeDTO[] leaveType { get; set; }
    }
    public class EmployeeLeaveQuotaTypeDTO
    {
        public int leaveTypeId { get; set; }
        public int? leaveQuotaId { get; set; }
    }

    public class EmployeeLeaveQuotaMinimum
    {
        public string EmployeeId { get; set; }
        public int LeaveTypeId { get; set; }
        public int FiscalYearId { get; set; }
    }

}
