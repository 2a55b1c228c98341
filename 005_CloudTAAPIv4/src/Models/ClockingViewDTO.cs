using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Use in Clocking report screen and employee profileto display clocking logs
    /// </summary>
    public class ClockingViewDTO : EmployeeClockingCalendarView
    {
        public int? deviceTypeId
        {
            get;
            set;
        }
        public byte[] picture { get; set; }
        public double? temperature { get; set; }
        public int? mask { get; set; } //v.3.1.6
        public int? flowId { get; set; }
        //use in App to hide temperature and mask clocking
        public bool hasTemp { get; set; }
        public bool hasMask { get; set; }
        public bool isWfh { get; set; }
        /// <summary>
        /// true 
        /// If isWfh == false && IsOnSite == false && IsAuthorized ==false  && clocking is OutSide ==> throw error
        /// If isWfh == false && IsOnSite == false && IsAuthorized ==true  && clocking is OutSide ==> OK
        /// </summary>
        public bool isOnsite { get; set; }
        /// <summary>
        /// This matches clockingType exactly and case-sensitively. Any unlisted value, including
        /// null, returns an empty string, so callers must handle no icon.
        /// </summary>
        public string GetIcon()
        {
            switch (clockingType)
            {
                case "Finger0":
                case "Finger1":
                case "Finger2":
                case "Finger3":
                case "Finger4":
                case "Finger5":
                case "Finger6":
                case "Finger7":
                case "Finger8":
                case "Finger9F":
                    return "fas-fingerprint";

                case "Password":
                case "Card":
                    return "fas-id-card";
                 case "GPS":
                    return "fas-map-marker-alt";
                 case "BLE":
                    return "fab-bluetooth-b";
                 // Manual, WebClocking and Overtime all return the same icon, so the icon alone
                 // cannot tell them apart.
                 case "Manual":
                case "WebClocking":
                    return "fas-clock";
                case "Face":
                    return "fas-user-circle";
                case "QRCode":
                    return "fas-qrcode";
                case "Onsite":
                case "OnsiteSubmitted":
                case "OnsiteApproved":
                    return "fas-business-time";
                case "TimeEntry":
                    return "fas-envelope";
                
           
                
                case "Overtime":
                    return "fas-clock";

                case "LeaveSubmitted":
                case "Leave":
                case "LeaveApproved":
                    return "fas-briefcase-medical";
                case "Wifi":
                    return "fas-wifi";
                
                default:
                    return "";
            }
        }
    }
    /// <summary>
    /// use for clocking part of insert clocking API
    /// </summary>
    public class ClockingResultDTO
    {
        public int logId { get; set; }
        public string employeeId { get; set; }
    }
    /// <summary>
    /// use for setClockingDate API
    /// </summary>
    public class ClockingSetDateDTO
    {
        /// <summary>
        /// These names are PascalCase, unlike the other models. The JSON keys follow these names
        /// unless a naming policy changes them.
        /// </summary>
        public int LogId { get; set; }
        public int InOutMode { get; set; }
        public DateTime? SetDate { get; set; }
       
    }
}
