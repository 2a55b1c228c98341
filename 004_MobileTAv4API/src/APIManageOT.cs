/*
 * Holds the response shapes the API layer uses for announcements, pending approvals and approver
 * lists. ApprovalData is the one with logic. It overrides the display members of AttendanceData so
 * an approval row can be shown beside other attendance rows, choosing texts, short codes, colors
 * and icons from flowType and a status color from proceedStatus. Its start and end moments come
 * from parsing the date strings with the en-US culture and adding the separate time strings. Every
 * member that lowercases flowType or proceedStatus needs that field set, since ToLower on a null
 * string throws.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MobileTAv4.API
{
    /// <summary>
    /// All announcement fields, dates and priority included, are kept as raw strings here, so any
    /// ordering or date filtering has to convert them first.
    /// </summary>
    public class AnnouncementData
    {
        public string title { get; set; }
        public string detail { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string priority { get; set; }
    }

    public class ApprovalList : ResponseBody
    {
        public List<ApprovalData> approvals { get; set; }
    }

    public class ApprovalData : AttendanceData
    {
        public string employeeId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        /// <summary>
        /// Returns empty only when both parts are null or empty. If just one part is set the space
        /// is kept, so a firstName of "A" with no lastName gives "A ".
        /// </summary>
        public string FullName
        {
            get
            {
                if (string.IsNullOrEmpty(firstName) && string.IsNullOrEmpty(lastName))
                    return string.Empty;

                return firstName + " " + lastName;
            }
        }
        /// <summary>
        /// Applies the FullName rule to the Thai-name fields. Unlike FullNameTh below, it yields an
        /// empty string rather than a lone space when neither part is set.
        /// </summary>
        public string LocalFullName
        {
            get
            {
                if (string.IsNullOrEmpty(firstNameTh) && string.IsNullOrEmpty(lastNameTh))
                    return string.Empty;

                return firstNameTh + " " + lastNameTh;
            }
        }
        public string firstNameTh { get; set; }
        public string lastNameTh { get; set; }
        public string FullNameTh => firstNameTh + " " + lastNameTh;
        public string flowId { get; set; }
        public string flowType { get; set; }
        public string leaveTypeName { get; set; }
        public string leaveTypeNameTh { get; set; }
        public string requestId { get; set; }
        public string fromDate { get; set; }
        public string toDate { get; set; }
        public string fromTime { get; set; }
        public string toTime { get; set; }
        public string datetime { get; set; }
        public string requestDate { get; set; }
        public UserData requestBy { get; set; }
        public string proceedStatus { get; set; }
        public string proceedStatusDate { get; set; }
        public UserData proceedStatusBy { get; set; }
        public List<ManagerData> managers { get; set; }

        /// <summary>
        /// Parses fromDate with en-US rules (month before day for numeric dates) and adds fromTime
        /// as an offset, so fromTime "08:30" lands on that date at 08:30. An unparsable fromTime
        /// leaves the date at midnight. An unparsable fromDate makes TryParse leave
        /// DateTime.MinValue, and fromTime is then ignored.
        /// </summary>
        public override DateTime FromDateTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                var format = new CultureInfo("en-US");
                if (DateTime.TryParse(fromDate, format, DateTimeStyles.None, out result))
                {
                    if (TimeSpan.TryParse(fromTime, out TimeSpan time))
                        result = result.Add(time);

                    return result;
                }
                return result;
            }
        }
        /// <summary>
        /// Mirrors FromDateTime for toDate and toTime, with the same MinValue and midnight
        /// fallbacks.
        /// </summary>
        public override DateTime ToDateTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                var format = new CultureInfo("en-US");
                if (DateTime.TryParse(toDate, format, DateTimeStyles.None, out result))
                {
                    if (TimeSpan.TryParse(toTime, out TimeSpan time))
                        result = result.Add(time);

                    return result;
                }
                return result;
            }
        }
        public override string TypeLowercase => flowType.ToLower();
        /// <summary>
        /// Maps flowType, in any letter case, to a short badge code. Any type outside the four
        /// listed ones yields an empty string.
        /// </summary>
        public override string DisplayType
        {
            get
            {
                switch (flowType.ToLower())
                {
                    case "onsite":
                        return "SITE";
                    case "entry":
                        return "ET";
                    case "leave":
                        return "LV";
                    case "overtime":
                        return "OT";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Shows only the start time. An unparsable fromDate gives "00:00", read from
        /// DateTime.MinValue.
        /// </summary>
        public override string DisplayTime => FromDateTime.ToString("HH:mm");

        /// <summary>
        /// For leave rows the text is the leave type name sent with the record rather than a fixed
        /// label, so it is null if leaveTypeNameTh was never set.
        /// </summary>
        public override string DisplayTextTH
        {
            get
            {
                switch (flowType.ToLower())
                {
                    case "onsite":
                        return "ปฏิบัติงานนอกสถานที่";
                    case "entry":
                        return "บันทึกเวลาทำงาน";
                    case "leave":
                        return leaveTypeNameTh;
                    case "overtime":
                        return "ทำงานล่วงเวลา";
                    default:
                        return "";
                }
            }
        }
        public override string DisplayTextEN
        {
            get
            {
                switch (flowType.ToLower())
                {
                    case "onsite":
                        return "Onsite";
                    case "entry":
                        return "Entry";
                    case "leave":
                        return leaveTypeName;
                    case "overtime":
                        return "Overtime";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Returns exactly what DisplayTextTH returns for each flowType.
        /// </summary>
        public string DisplayTypeOnlyTextTH
        {
            get
            {
                switch (flowType.ToLower())
                {
                    case "onsite":
                        return "ปฏิบัติงานนอกสถานที่";
                    case "entry":
                        return "บันทึกเวลาทำงาน";
                    case "leave":
                        return leaveTypeNameTh;
                    case "overtime":
                        return "ทำงานล่วงเวลา";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Returns exactly what DisplayTextEN returns for each flowType.
        /// </summary>
        public string DisplayTypeOnlyTextEN
        {
            get
            {
                switch (flowType.ToLower())
                {
                    case "onsite":
                        return "Onsite";
                    case "entry":
                        return "Entry";
                    case "leave":
                        return leaveTypeName;
                    case "overtime":
                        return "Overtime";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Uses the same color table as ClockingData.BackColor. The "in" and "out" entries take
        /// effect only if flowType carries those values.
        /// </summary>
        public override string BackColor
        {
            get
            {
                switch (flowType.ToLower())
                {
                    case "in":
                        return "#00a000";
                    case "out":
                        return "#c00000";
                    case "onsite":
                        return "#0099ff";
                    case "entry":
                        return "#336699";
                    case "leave":
                        return "#c00000";
                    case "overtime":
                        return "#336699";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Keys on proceedStatus rather than flowType. These values are eight-digit hex strings,
        /// unlike the six-digit BackColor values, and reject and cancel share one value.
        /// </summary>
        public string StatusColor
        {
            get
            {
                switch (proceedStatus.ToLower())
                {
                    case "request":
                        return "#FF4169e1";
                    case "approve":
                        return "#FF008000";
                    case "reject":
                        return "#FFcc0000";
                    case "cancel":
                        return "#FFcc0000";
                    default:
                        return "";
                }
            }
        }
        public override bool ShowArrowIcon => true;

        /// <summary>
        /// Entry and overtime share one icon class. Unknown types give an empty class name.
        /// </summary>
        public override string Icon
        {
            get
            {
                switch (flowType.ToLower())
                {
                    case "onsite":
                        return "fa-briefcase";
                    case "leave":
                        return "fa-university";
                    case "entry":
                    case "overtime":
                        return "fa-clock-o";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Identifies the row by its requestId string, whereas ClockingData uses its numeric logId.
        /// </summary>
        public override string LogDetailId => requestId;

        public override string TypeUppercase => flowType.ToUpper();
    }

    public class ResponseApproverData : ResponseBody
    {
        public List<ApproverData> approvers { get; set; }
    }
    /// <summary>
    /// The approverLevel field is nullable, so a missing level stays null rather than 0. The name
    /// helpers join the parts with a space and do not check for null.
    /// </summary>
    public class ApproverData : ResponseBody
    {
        public string employeeId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string firstNameTh { get; set; }
        public string lastNameTh { get; set; }
        public string organizationCode { get; set; }
        public string organizationName { get; set; }
        public string roleName { get; set; }
        public int? approverLevel { get; set; }
        public string Fullname => firstName + " " + lastName;
        public string FullnameTH => firstNameTh + " " + lastNameTh;
    }
}
