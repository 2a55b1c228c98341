/*
 * Describes one workflow request, such as onsite, time entry, overtime, leave or shift move, as
 * listed in a request history, along with employee name fields and approval state. Most members
 * are plain values the caller fills. Two computed properties derive results from them: an icon
 * class from FlowType, and a waiting flag from the three approval levels. Two small types hold the
 * overtime detail and compensation periods attached to the request.
 */
using CloudTAAPIv4.Constant;
using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    public class EmployeeHistoryViewModel
    {
        #region employee info
        public string EmployeeId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LocalFirstName { get; set; }
        public string LocalLastName { get; set; }
        public string position { get; set; }

        #endregion
        public int FlowId { get; set; }
        public int FlowType { get; set; }

        public string FlowTypeName { get; set; }
        /// <summary>
        /// Casts FlowType to FlowTypes and picks an icon class. The cast never throws, so an int
        /// with no enum member gets the heart-pulse class, as does any type besides the five
        /// listed.
        /// </summary>
        public string CssFlowType
        {
            get
            {
                var css = "lnr lnr-heart-pulse";
                var cssType = (FlowTypes)FlowType;
                switch (cssType)
                {
                    case FlowTypes.Onsite: css = "fas-business-time"; break;
                    case FlowTypes.TimeEntry: css = "fas-envelope"; break;
                    case FlowTypes.Overtime: css = "far-clock"; break;
                    case FlowTypes.Leave: css = "fas-briefcase-medical"; break;
                    case FlowTypes.MoveShift: css = "fas-exchange-alt"; break;
                    default:
                        css = "lnr lnr-heart-pulse";
                        break;
                }
                return css;
            }
        }
        public int? ApprovalLevel { get; set; }
        public int? MaxApproveLevel { get; set; }
        /// <summary>
        /// True only when both nullable levels are set, MaxApproveLevel is above StatusLevel, and
        /// ApprovalLevel equals StatusLevel. Example: StatusLevel 1, ApprovalLevel 1,
        /// MaxApproveLevel 2 gives true. MaxApproveLevel 1, ApprovalLevel 2, or a null in either
        /// level gives false.
        /// </summary>
        public bool WaitingApproval
        {
            get
            {
                if (ApprovalLevel != null &&
                    MaxApproveLevel != null &&
                    MaxApproveLevel > StatusLevel &&
                    ApprovalLevel == StatusLevel)
                {
                    return true;
                }
                return false;
            }
        }
        public int Status { get; set; }
        public string StatusText { get; set; }
        public int StatusLevel { get; set; }

        // Leave
        public int LeaveType { get; set; }
        public string LeaveTypeName { get; set; }
        public string LeaveTypeLocalName { get; set; }

        //Move shift
        public int fromShiftId { get; set; }
        public int fromShiftType { get; set; }
        public string fromShiftName { get; set; }
        /// <summary>
        /// The shift start and end times are non-nullable, so when left unset they hold
        /// default(DateTime).
        /// </summary>
        public DateTime fromShiftStartWorkingTime { get; set; }
        public DateTime fromShiftEndWorkingTime { get; set; }
        public int newShiftId { get; set; }
        public int newShiftType { get; set; }
        public string newShiftName { get; set; }
        public DateTime newShiftStartWorkingTime { get; set; }
        public DateTime newShiftEndWorkingTime { get; set; }

        public int moveShiftType { get; set; }


        public DateTime FromDateTime { get; set; }
        public DateTime ToDateTime { get; set; }
        public int Minutes { get; set; }
        public string Detail { get; set; }
        public string Place { get; set; }
        public string Remark { get; set; }
        public string TimeZoneID { get; set; }

        #region Project
        public int? ProjectId { get; set; }
        public string projectCode { get; set; }
        public string projectName { get; set; }
        #endregion

        #region TimeEntry
        /// <summary>
        /// Nullable and offset-aware, unlike FromDateTime and ToDateTime, which are plain DateTime
        /// values.
        /// </summary>
        public DateTimeOffset? EntryTime { get; set; }
        public int InOutMode { get; set; }

        #endregion

        public double HourPerDay { get; set; }
        public bool isReqRemark { get; set; }
        public bool canApprove { get; set; }
        public bool canCancel { get; set; }
        public List<FlowActionViewDTO> actions { get; set; }
        public List<FlowApproverViewDTO> approvers { get; set; }
        public List<FlowNotifyViewDTO> notifies { get; set; }
        public List<FlowActionAttachmentViewModelsDTO> attachment { get; set; }
        public bool hasAttachment { get; set; }

        public bool includeHoliday { get; set; }
        public List<FlowOvertimeDetailViewDTO> overtimeDetails { get; set; }

        public List<FlowOvertimeCompensationViewDTO> overtimeCompensations { get; set; }
        public OvertimeEstimedUsageDTO overtimeEstimatedUsage { get; set; }
    }
    /// <summary>
    /// One overtime period with its decimal rate and flags for whether it falls on a holiday or a
    /// weekend.
    /// </summary>
    public class FlowOvertimeDetailViewDTO
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
        public decimal Rate { get; set; }
        public bool IsHoliday { get; set; }
        public bool IsWeekend { get; set; }
    }

    /// <summary>
    /// Holds only the start and end of one compensation period, with no rate or day flags.
    /// </summary>
    public class FlowOvertimeCompensationViewDTO
    {
        public DateTime From { get; set; }
        public DateTime To { get; set; }
    }
}
