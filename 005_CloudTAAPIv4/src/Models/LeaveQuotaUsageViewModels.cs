/*
 * Defines the filter input and the result shapes for leave usage. The filter narrows by employees,
 * leave types, statuses and a date range. Each result row holds a quota summary for one employee
 * and leave type, with a list of usage periods. Quota, usage and remaining amounts appear both
 * split into days, hours and minutes and as totals in minutes or decimal days.
 */
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class LeavesUsageFillterParam
    {
        public string[] employeeId { get; set; }
        public int[] leaveTypes { get; set; }
        /// <summary>
        /// Defaults to true rather than null, so a filter built without setting it still carries
        /// true; only an explicit null leaves it unset.
        /// </summary>
        public bool? isActive { get; set; } = true;
        public int[] leaveStatus { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public bool? viewStatistics { get; set; }
    }

    public class SumLeaveUsageViewModels
    {
        public string employeeId { get; set; }
        public int leaveTypeId { get; set; }
        public string leaveTypeName { get; set; }
        public string leaveTypeLocalName { get; set; }
        /// <summary>
        /// fiscalYearId is nullable but the fiscal dates are not, so with no fiscal year they stay
        /// at DateTime.MinValue unless set.
        /// </summary>
        public int? fiscalYearId { get; set; }
        public DateTime fiscalStartDate { get; set; }
        public DateTime fiscalEndDate { get; set; }
        public int quotaType { get; set; }
        public int quotaTotalMinutes { get; set; }
        public int quotaDays { get; set; }
        public int quotaHours { get; set; }
        public int quotaMinutes { get; set; }
        public string unitName { get; set; }
        public int quotalimitTimes { get; set; }
        public int quotaMinUnit { get; set; }
        public string quotaMinUnitName { get; set; }
        public int quotaMinValue { get; set; }
        public int quotaMaxUnit { get; set; }
        public string quotaMaxUnitName { get; set; }
        public int quotaMaxValue { get; set; }
        /// <summary>
        /// Decimal days sit beside the int parts, so a fractional day such as 1.5 can be shown
        /// without rebuilding it from minutes.
        /// </summary>
        public double quotaDecimalDays { get; set; }
        public List<UsagesViewModel> usages { get; set; }
    }

    public class UsagesViewModel
    {
        public DateTime fromDate { get; set; }
        public DateTime toDate { get; set; }
        public bool isCurrentQuota { get; set; }
        public bool isUsaged { get; set; }
        public int usagedDays { get; set; }
        public int usagedHours { get; set; }
        public int usagedMinutes { get; set; }
        /// <summary>
        /// Usage and remaining amounts each come in three forms (split parts, total minutes and
        /// decimal days), and nothing here keeps them in sync.
        /// </summary>
        public int usagedTotalMinutes { get; set; }
        public double usagedDecimalDays { get; set; }
        public bool isRemain { get; set; }
        public int remainDays { get; set; }
        public int remainHours { get; set; }
        public int remainMinutes { get; set; }
        public int remainTotalMinutes { get; set; }
        public double remainDecimalDays { get; set; }
        public int requestedTimes { get; set; }
        public bool isRequest { get; set; }
    }
}
