/*
 * Defines the data shapes exchanged with the time-attendance API: tokens, calendar days,
 * clockings, employees, entries, holidays, beacons, leaves and quotas. Most classes are plain
 * property bags. CalendarData and ClockingData add read-only members that parse string date fields
 * with the en-US culture, falling back to DateTime.MinValue, and map status or type codes to
 * colors, icons and English or Thai labels. ClockingData also carries static validators, each
 * checking a posted clocking for one channel and collecting every problem into a ValidatorDetail.
 * Codes are matched after lowercasing, so those source fields must be non-null before the derived
 * members are read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace MobileTAv4.API
{
    #region OT Data
    public class AuthorizationTokenData : ResponseBody
    {
        public string accessToken { get; set; }
    }
    /// <summary>
    /// Like the other Response classes here, this wraps a single list whose property name is the
    /// key the list travels under.
    /// </summary>
    public class ResponseCalendarData : ResponseBody
    {
        public List<CalendarData> calendars { get; set; }
    }
    /// <summary>
    /// One calendar day of an employee's attendance. The raw fields are strings and minute counts,
    /// and the members below turn them into a parsed day and a marker color.
    /// </summary>
    public class CalendarData : ResponseBody
    {
        public string employeeId { get; set; }
        public string datetime { get; set; }
        public string intime { get; set; }
        public string outtime { get; set; }
        public int lateminutes { get; set; }
        public int earlyminutes { get; set; }
        public string inoutstatus { get; set; }
        public string holiday { get; set; }
        public string weekend { get; set; }

        /// <summary>
        /// Inside this class DateTime names the property below, so this is the ticks of the parsed
        /// day at midnight, letting days be compared without their time part. An unparsable
        /// datetime gives 0, the ticks of DateTime.MinValue.
        /// </summary>
        public long DatetimeTicks
        {
            get
            {
                return DateTime.Date.Ticks;
            }
        }

        /// <summary>
        /// Parses datetime with en-US rules. TryParse sets the result to DateTime.MinValue on
        /// failure, so a bad or missing string yields MinValue instead of throwing.
        /// </summary>
        public DateTime DateTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                var format = new CultureInfo("en-US");
                DateTime.TryParse(datetime, format, DateTimeStyles.None, out result);

                return result;
            }
        }
        /// <summary>
        /// Picks the calendar marker color from inoutstatus. Known statuses map directly. An empty
        /// status runs a chain of checks on the raw fields, and any unknown status gets the same
        /// value as a weekend or future day.
        /// </summary>
        public string DotColor
        {
            get
            {
                var stat = inoutstatus.ToLower();
                switch (stat)
                {
                    case "in/out":
                        return "#00a000";
                    case "late/early":
                        return "#ff6600";
                    case "incomplete":
                        return "#808080";
                    // With no status, lateness is checked first, so lateminutes 5 with both times
                    // present still returns "#ff6600". Otherwise both times present give
                    // "#00a000", and exactly one gives "#808080".
                    case "":
                        if (earlyminutes > 0 || lateminutes > 0)
                            return "#ff6600";
                        if (!string.IsNullOrWhiteSpace(intime) && !string.IsNullOrWhiteSpace(outtime))
                            return "#00a000";
                        else if (!string.IsNullOrWhiteSpace(intime) || !string.IsNullOrWhiteSpace(outtime))
                            return "#808080";
                        
                        // Only the text "yes", in any letter case, marks a weekend or holiday.
                        // Null, blank or any other value counts as false.
                        bool isWeekend = !string.IsNullOrWhiteSpace(weekend) && weekend.ToLower() == "yes" ? true : false;
                        bool isHoliday = !string.IsNullOrWhiteSpace(holiday) && holiday.ToLower() == "yes" ? true : false;
                        // A working day with no clock times gets "#808080" once it is today or
                        // earlier, compared by date ticks against the local current date. A future
                        // working day, a weekend or a holiday falls through to "#00ffffff".
                        if (!isWeekend && !isHoliday)
                            if (DatetimeTicks <= DateTime.Now.Date.Ticks)
                                return "#808080";
                        return "#00ffffff";
                    case "leave":
                        return "#c00000";
                    case "onsite":
                        return "#0099ff";
                    default:
                        return "#00ffffff";
                }
            }
        }

        /// <summary>
        /// Only leave and onsite statuses count as requests. Every listed clocking status and any
        /// unknown value returns false. Like DotColor, this needs inoutstatus to be non-null.
        /// </summary>
        public bool IsRequest
        {
            get
            {
                switch (inoutstatus.ToLower())
                {
                    case "leave":
                    case "onsite":
                        return true;
                    case "in/out":
                    case "late/early":
                    case "incomplete":
                    case "":
                    default:
                        return false;
                }
            }
        }
    }
    /// <summary>
    /// Wraps the list of clockings returned in one response.
    /// </summary>
    public class ResponseClockingData : ResponseBody
    {
        public List<ClockingData> clockings { get; set; }
    }

    /// <summary>
    /// A single clock-in or clock-out event. It overrides the AttendanceData display members using
    /// two codes: type, the clocking channel, drives texts, icons and the arrow flag, while mode
    /// drives the badge and background color.
    /// </summary>
    public class ClockingData : AttendanceData
    {
        public string gpsLat { get; set; }
        public string gpsLong { get; set; }
        public string gpsLocation { get; set; }
        public string comment { get; set; }
        public string favoriteCode { get; set; }
        public string projectCode { get; set; }
        public string tzRawOffset { get; set; }
        public string tzDstOffset { get; set; }
        public string employeeId { get; set; }
        public string datetime { get; set; }
        public string deviceId { get; set; }
        public string mode { get; set; }
        public string type { get; set; }
        public string hasGPS { get; set; }
        public string hasPicture { get; set; }
        public int logId { get; set; }
        public string deviceName { get; set; }
        /// <summary>
        /// The display members below treat a non-zero requestId on a manual, reader or password
        /// clocking as linked to a request. Zero means no request.
        /// </summary>
        public int requestId { get; set; }
        public string picture { get; set; }


        /// <summary>
        /// Performs the same parse as FromDateTime and ToDateTime; all three read the one datetime
        /// field.
        /// </summary>
        public DateTime Date
        {
            get
            {
                DateTime result = DateTime.MinValue;
                var format = new CultureInfo("en-US");
                DateTime.TryParse(datetime, format, DateTimeStyles.None, out result);
                return result;
            }
        }

        /// <summary>
        /// English label of the clocking channel. Password, reader and manual give an empty string,
        /// the same as unknown types.
        /// </summary>
        public string ClockingByEN
        {
            get
            {
                switch (type.ToLower())
                {
                    case "finger":
                        return "Fingerprint";
                    case "card":
                        return "ID Card";
                    case "beacon":
                        return "IBeacon";
                    case "wifi":
                        return "Wifi";
                    case "mobile":
                        return "Mobile";
                    case "password":
                        return "";
                    case "reader":
                        return "";
                    case "manual":
                        return "";
                    case "face":
                        return "Face Verify";
                    case "qrcode":
                        return "QR Code";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Thai counterpart of ClockingByEN with the same cases. Beacon, wifi and qrcode reuse the
        /// Latin labels unchanged.
        /// </summary>
        public string ClockingByTH
        {
            get
            {
                switch (type.ToLower())
                {
                    case "finger":
                        return "ลายนิ้วมือ";
                    case "card":
                        return "บัตรพนักงาน";
                    case "beacon":
                        return "IBeacon";
                    case "wifi":
                        return "Wifi";
                    case "mobile":
                        return "มือถือ";
                    case "password":
                        return "";
                    case "reader":
                        return "";
                    case "manual":
                        return "";
                    case "face":
                        return "ตรวจสอบใบหน้า";
                    case "qrcode":
                        return "QR Code";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// A clocking is a single instant, so FromDateTime and ToDateTime both parse datetime and
        /// always return the same value.
        /// </summary>
        public override DateTime FromDateTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                var format = new CultureInfo("en-US");
                DateTime.TryParse(datetime, format, DateTimeStyles.None, out result);
                return result;
            }
        }

        public override DateTime ToDateTime
        {
            get
            {
                DateTime result = DateTime.MinValue;
                var format = new CultureInfo("en-US");
                DateTime.TryParse(datetime, format, DateTimeStyles.None, out result);
                return result;
            }
        }

        public override string TypeLowercase => type.ToLower();

        public override string TypeUppercase => type.ToUpper();
        /// <summary>
        /// The badge shows the mode in capitals, so "in" becomes "IN".
        /// </summary>
        public override string DisplayType => mode.ToUpper();

        public override string DisplayTime => FromDateTime.ToString("HH:mm");

        /// <summary>
        /// For finger, card and beacon, the device name is shown unless it is exactly the empty
        /// string, in which case the lowercase type is shown. Password embeds its lowercased type
        /// in the text. Manual switches text on whether requestId is non-zero.
        /// </summary>
        public override string DisplayTextTH
        {
            get
            {
                switch (type.ToLower())
                {
                    case "finger":
                    case "card":
                    case "beacon":
                        if (deviceName != string.Empty)
                            return deviceName;
                        return type.ToLower();
                    case "mobile":
                        return "บันทึกเวลาทำงาน (GPS)";
                    case "wifi":
                        return "บันทึกเวลาทำงาน (Wifi)";
                    case "password":
                        return "บันทึกเวลาทำงานผ่านระบบ (" + type.ToLower() + ")";
                    case "reader":
                        return "บันทึกเวลาทำงานผ่านระบบ";
                    case "manual":
                        if (requestId != 0)
                            return "อนุมัติบันทึกเวลาทำงาน";
                        return "บันทึกเวลาทำงานผ่านระบบ";
                    case "face":
                        return "บันทึกเวลาทำงาน (ตรวจสอบใบหน้า)";
                    case "qrcode":
                        return "บันทึกเวลาทำงาน (QR Code)";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Follows the same branching as DisplayTextTH. For password the output is always "Clocking
        /// by System(password)", since that case matches only that type.
        /// </summary>
        public override string DisplayTextEN
        {
            get
            {
                switch (type.ToLower())
                {
                    case "finger":
                    case "card":
                    case "beacon":
                        if (deviceName != string.Empty)
                            return deviceName;
                        return type.ToLower();
                    case "mobile":
                        return "GPS Clocking";
                    case "wifi":
                        return "Wifi Clocking";
                    case "password":
                        return "Clocking by System(" + type.ToLower() + ")";
                    case "manual":
                        if (requestId != 0)
                            return "Approved Clocking";
                        return "Clocking by System";
                    case "reader":
                        return "Clocking by System";
                    case "face":
                        return "Clocking by Face verify";
                    case "qrcode":
                        return "Clocking by QR Code";
                    default:
                        return "";
                }
            }
        }
        /// <summary>
        /// Colors by mode, not type. The table matches ApprovalData.BackColor, so both kinds of row
        /// share one palette.
        /// </summary>
        public override string BackColor
        {
            get
            {
                switch (mode.ToLower())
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
        /// Device, GPS, wifi and face channels always show the arrow. Reader, password and manual
        /// show it only when requestId is non-zero. QR code shows it only when picture has
        /// non-whitespace content. Unknown types never do.
        /// </summary>
        public override bool ShowArrowIcon
        {
            get
            {
                switch (type.ToLower())
                {
                    case "mobile":
                    case "beacon":
                    case "wifi":
                    case "finger":
                    case "card":
                    case "face":
                        return true;
                    case "reader":
                    case "password":
                    case "manual":
                        if (requestId != 0)
                            return true;
                        return false;
                    case "qrcode":
                        if (!string.IsNullOrWhiteSpace(picture))
                            return true;
                        return false;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Chooses an icon class by channel. Card and password share one, as do reader and manual.
        /// Unknown types give an empty string.
        /// </summary>
        public override string Icon
        {
            get
            {
                switch (type.ToLower())
                {
                    case "finger":
                        return "fa-hand-pointer-o";
                    case "card":
                    case "password":
                        return "fa-id-card-o";
                    case "reader":
                    case "manual":
                        return "fa-clock-o";
                    case "mobile":
                        return "fa-map-marker";
                    case "beacon":
                        return "fa-bluetooth";
                    case "wifi":
                        return "fa-wifi";
                    case "face":
                        return "fa-user-circle-o";
                    case "qrcode":
                        return "fa-qrcode";
                    default:
                        return "";
                }
            }
        }

        /// <summary>
        /// Row identity for log details is the numeric logId as text, so 42 becomes "42".
        /// </summary>
        public override string LogDetailId => logId.ToString();

        /// <summary>
        /// Returns false for every clocking channel and true only for leave and onsite, the same
        /// rule CalendarData.IsRequest applies to its status field.
        /// </summary>
        public bool IsRequest
        {
            get
            {
                switch (type.ToLower())
                {
                    case "finger":
                    case "card":
                    case "mobile":
                    case "beacon":
                    case "wifi":
                    case "reader":
                    case "password":
                    case "manual":
                    case "face":
                    case "qrcode":
                        return false;
                    case "leave":
                    case "onsite":
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Validates a mobile GPS clocking before posting; cData must not be null. Every check runs
        /// even after one fails, so Message lists all problems as "- ..." lines ending in CRLF.
        /// Message stays null when all checks pass, since it is never set. deviceId must equal the
        /// fixed value in the check, mode must be exactly "in" or "out" and type exactly "mobile".
        /// These comparisons are ordinal and case-sensitive, so "IN" fails.
        /// </summary>
        public static ValidatorDetail IsValidateMoblieClockingPost(ClockingData cData)
        {
            var detail = new ValidatorDetail { Isvalid = true };
            if (string.IsNullOrEmpty(cData.employeeId))
            {
                detail.Isvalid = false;
                detail.Message += "- require employeeId.\r\n";
            }
            if (string.IsNullOrEmpty(cData.datetime))
            {
                detail.Isvalid = false;
                detail.Message += "- require datetime.\r\n";
            }
            if (string.IsNullOrEmpty(cData.deviceId) || !cData.deviceId.Equals("0000000000"))
            {
                detail.Isvalid = false;
                detail.Message += "- require deviceId ('0000000000').\r\n";
            }
            if (string.IsNullOrEmpty(cData.mode) || (!cData.mode.Equals("in") && !cData.mode.Equals("out")))
            {
                detail.Isvalid = false;
                detail.Message += "- require mode ('in' or 'out').\r\n";
            }
            if (string.IsNullOrEmpty(cData.type) || !cData.type.Equals("mobile"))
            {
                detail.Isvalid = false;
                detail.Message += "- require type ('mobile').\r\n";
            }
            // Only presence is checked here; the coordinates are not parsed, so any non-empty text
            // such as "abc" passes.
            if (string.IsNullOrEmpty(cData.gpsLat) || string.IsNullOrEmpty(cData.gpsLong))
            {
                detail.Isvalid = false;
                detail.Message += "- require gpsLat & gpsLong.\r\n";
            }
            return detail;
        }

        /// <summary>
        /// Accumulates messages like the mobile check, but accepts any non-empty deviceId, requires
        /// type "beacon" and does not require GPS.
        /// </summary>
        public static ValidatorDetail IsValidateBLEClockingPost(ClockingData cData)
        {
            var detail = new ValidatorDetail { Isvalid = true };
            if (string.IsNullOrEmpty(cData.employeeId))
            {
                detail.Isvalid = false;
                detail.Message += "- require employeeId.\r\n";
            }
            if (string.IsNullOrEmpty(cData.datetime))
            {
                detail.Isvalid = false;
                detail.Message += "- require datetime.\r\n";
            }
            if (string.IsNullOrEmpty(cData.deviceId))
            {
                detail.Isvalid = false;
                detail.Message += "- require deviceId.\r\n";
            }
            if (string.IsNullOrEmpty(cData.mode) || (!cData.mode.Equals("in") && !cData.mode.Equals("out")))
            {
                detail.Isvalid = false;
                detail.Message += "- require mode ('in' or 'out').\r\n";
            }
            if (string.IsNullOrEmpty(cData.type) || !cData.type.Equals("beacon"))
            {
                detail.Isvalid = false;
                detail.Message += "- require type ('beacon').\r\n";
            }
            return detail;
        }

        /// <summary>
        /// Matches the beacon check except that type must be exactly "wifi".
        /// </summary>
        public static ValidatorDetail IsValidateWifiClockingPost(ClockingData cData)
        {
            var detail = new ValidatorDetail { Isvalid = true };
            if (string.IsNullOrEmpty(cData.employeeId))
            {
                detail.Isvalid = false;
                detail.Message += "- require employeeId.\r\n";
            }
            if (string.IsNullOrEmpty(cData.datetime))
            {
                detail.Isvalid = false;
                detail.Message += "- require datetime.\r\n";
            }
            if (string.IsNullOrEmpty(cData.deviceId))
            {
                detail.Isvalid = false;
                detail.Message += "- require deviceId.\r\n";
            }
            if (string.IsNullOrEmpty(cData.mode) || (!cData.mode.Equals("in") && !cData.mode.Equals("out")))
            {
                detail.Isvalid = false;
                detail.Message += "- require mode ('in' or 'out').\r\n";
            }
            if (string.IsNullOrEmpty(cData.type) || !cData.type.Equals("wifi"))
            {
                detail.Isvalid = false;
                detail.Message += "- require type ('wifi').\r\n";
            }
            return detail;
        }
    }

    /// <summary>
    /// Result of a ClockingData validator. Isvalid is false if any check failed, and Message holds
    /// the concatenated CRLF-terminated lines, or null when nothing failed.
    /// </summary>
    public class ValidatorDetail
    {
        public bool Isvalid { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// Plain record of a device log entry. All fields are free text, and nothing in this class
    /// checks them.
    /// </summary>
    public class DeviceLog
    {
        public string device { get; set; }
        public string platform { get; set; }
        public string os { get; set; }
        public string specs { get; set; }
        public string category { get; set; }
        public string message { get; set; }
    }
    /// <summary>
    /// Carries the same raw fields as CalendarData but none of its derived members, so datetime
    /// stays an unparsed string here.
    /// </summary>
    public class EmployeeDailyInOutData : ResponseBody
    {
        public string employeeId { get; set; }
        public string datetime { get; set; }
        public string intime { get; set; }
        public string outtime { get; set; }
        public int lateminutes { get; set; }
        public int earlyminutes { get; set; }
        public string inoutstatus { get; set; }
        public string holiday { get; set; }
        public string weekend { get; set; }
    }
    /// <summary>
    /// The name helpers join the parts with a space and do not check for null, so with both parts
    /// missing the result is a single space.
    /// </summary>
    public class EmployeeData : ResponseBody
    {
        public string employeeId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string firstNameTh { get; set; }
        public string lastNameTh { get; set; }
        public string userName { get; set; }
        public string position { get; set; }
        public List<OrganizationRoleData> organizes { get; set; }
        public string startDate { get; set; }
        public string endDate { get; set; }
        public string email { get; set; }
        public string status { get; set; }
        public string picture { get; set; }
        public string Fullname => firstName + " " + lastName;
        public string FullnameTH => firstNameTh + " " + lastNameTh;
    }
    /// <summary>
    /// One organization of an employee with the role the employee holds in it.
    /// </summary>
    public class OrganizationRoleData
    {
        public string organizationCode { get; set; }
        public string organizationName { get; set; }
        public string role { get; set; }
    }
    /// <summary>
    /// Wraps the pictures of a batch. Each entry carries its own employeeId and returnCode, so
    /// results are read per employee rather than per batch.
    /// </summary>
    public class EmployeePictureContainer
    {
        public List<EmployeePicture> pictures { get; set; }
    }
    public class EmployeePicture
    {
        public string employeeId { get; set; }
        public int returnCode { get; set; }
        public string picture { get; set; }
    }
    public class ResponseEntryData : ResponseBody
    {
        public List<EntryData> entries { get; set; }
    }
    /// <summary>
    /// A time-entry request. The date and time arrive as separate strings, and no member here joins
    /// or parses them.
    /// </summary>
    public class EntryData : ResponseBody
    {
        public string entryId { get; set; }
        public string employeeId { get; set; }
        public string entryType { get; set; }
        public string entryTypeTh { get; set; }
        public string date { get; set; }
        public string time { get; set; }
        public string mode { get; set; }
        public string detail { get; set; }
        public string projectCode { get; set; }
        public string requestDate { get; set; }
        public UserData requestBy { get; set; }
        public string proceedStatus { get; set; }
        public string proceedStatusDate { get; set; }
        public UserData proceedStatusBy { get; set; }
        public List<ManagerData> managers { get; set; }
    }

    public class ResponseEntryTypeData : ResponseBody
    {
        public List<EntryTypeData> entryTypes { get; set; }
    }

    /// <summary>
    /// The code field is numeric here, while LeaveTypeData.code is a string, so the two kinds of
    /// code cannot be compared directly.
    /// </summary>
    public class EntryTypeData : ResponseBody
    {
        public int code { get; set; }
        public string reason { get; set; }
        public string reasonTh { get; set; }

    }
    public class ResponseExtensionKeysData : ResponseBody
    {
        public List<ExtensionKeysData> extensionKeys { get; set; }
    }
    public class ExtensionKeysData : ResponseBody
    {
        public string name { get; set; }
        public string key { get; set; }
    }
    /// <summary>
    /// Every field, including coordinates, radius, offsets and the active flag, is a string.
    /// Nothing in this class converts or validates them.
    /// </summary>
    public class FavoriteAreaData
    {
        public string code { get; set; }
        public string fixedUtcOffset { get; set; }
        public string tzUtcOffset { get; set; }
        public string active { get; set; }
        public string name { get; set; }
        public string gpsLat { get; set; }
        public string gpsLong { get; set; }
        public string radius { get; set; }
        public string gpsLocation { get; set; }
        public string countryCode { get; set; }
    }
    /// <summary>
    /// Unlike ClockingData, the offsets are integers and localTime is already a DateTime, so
    /// reading them needs no parsing.
    /// </summary>
    public class GeocoderData
    {
        public string gpsLocation { get; set; }
        public string countryCode { get; set; }
        public int tzRawOffset { get; set; }
        public int tzDstOffset { get; set; }
        public DateTime localTime { get; set; }
    }

    public class ResponseHolidayData : ResponseBody
    {
        public List<HolidayData> holidays { get; set; }
    }
    public class HolidayData : ResponseBody
    {
        public string holiday { get; set; }
        public string holidayName { get; set; }
        public string holidayNameTh { get; set; }
        public string recurrent { get; set; }

        public string employeeId { get; set; }

        /// <summary>
        /// Parses the holiday string with en-US rules, giving DateTime.MinValue when it fails.
        /// </summary>
        public DateTime HolidayDate
        {
            get
            {
                DateTime result = DateTime.MinValue;
                var format = new CultureInfo("en-US");
                DateTime.TryParse(holiday, format, DateTimeStyles.None, out result);
                return result;
            }
        }

        /// <summary>
        /// Ticks of HolidayDate with its time of day kept, and 0 after a failed parse. Unlike
        /// CalendarData.DatetimeTicks, this does not strip the time, so a holiday string that
        /// includes a time yields ticks past midnight.
        /// </summary>
        public long HolidayDateTick
        {
            get
            {
                return HolidayDate.Ticks;
            }
        }
    }

    public class ResponseIBeaconReaderData : ResponseBody
    {
        public List<IBeaconReaderData> beacons { get; set; }
    }

    /// <summary>
    /// The uuid, major and minor fields are kept as strings. The favorite field is an object
    /// reference and is null unless set.
    /// </summary>
    public class IBeaconReaderData : ResponseBody
    {
        public string deviceId { get; set; }
        public string name { get; set; }
        public string uuid { get; set; }
        public string major { get; set; }
        public string minor { get; set; }

        public FavoriteAreaData favorite { get; set; }
    }
    public class ResponseLeaveData : ResponseBody
    {
        public List<LeaveData> leaves { get; set; }
    }
    /// <summary>
    /// String fields default to empty, so reading one that was never set gives "" rather than null.
    /// The user references and the managers list default to null. The nullable approverLevel and
    /// isPay fields stay null when missing, while isCanPay defaults to 0.
    /// </summary>
    public class LeaveData : ResponseBody
    {
        public string leaveId { get; set; } = string.Empty;
        public string employeeId { get; set; } = string.Empty;
        public string leaveType { get; set; } = string.Empty;
        public string leaveTypeTh { get; set; } = string.Empty;
        public string detail { get; set; } = string.Empty;
        public string fromDate { get; set; } = string.Empty;
        public string toDate { get; set; } = string.Empty;
        public string fromTime { get; set; } = string.Empty;
        public string toTime { get; set; } = string.Empty;
        public string fullDay { get; set; } = string.Empty;
        public string dayOff { get; set; } = string.Empty;
        public string requestDate { get; set; } = string.Empty;
        public UserData requestBy { get; set; } = null;
        public string proceedStatus { get; set; } = string.Empty;
        public string proceedStatusDate { get; set; } = string.Empty;
        public UserData proceedStatusBy { get; set; } = null;
        public string attachFile { get; set; } = string.Empty;
        public string attachName { get; set; } = string.Empty;
        public string dailyWorkId { get; set; } = string.Empty;
        public string dailyShiftId { get; set; } = string.Empty;
        public List<ManagerData> managers { get; set; } = null;
        public int? approverLevel { get; set; }
        public int? isPay { get; set; }
        public int isCanPay { get; set; }
    }

    public class LeaveSummariesList : ResponseBody
    {
        public List<LeaveSummariesData> leaveSummaries { get; set; }
    }

    /// <summary>
    /// Leave counts are stored in several units: Limits, Leaves and Remains sit alongside their
    /// hour counterparts. LeaveQuotaList holds quota rows, each tied to an organization and a leave
    /// type.
    /// </summary>
    public class LeaveSummariesData : ResponseBody
    {
        public string EmployeeId { get; set; }
        public int Year { get; set; }
        public string LeaveTypeName { get; set; }
        public string TimeUnit { get; set; }
        public int Limits { get; set; }
        public int LimitHours { get; set; }
        public int Leaves { get; set; }
        public int LeaveHours { get; set; }
        public int LeaveMinutes { get; set; }
        public int Remains { get; set; }
        public int RemainHours { get; set; }
        public bool IsTimeUnit { get; set; }
        public bool RemainMinutes { get; set; }
        public List<LeaveQuotaDetail> LeaveQuotaList { get; set; }
    }

    /// <summary>
    /// The count fields are nullable, so a count the response omits stays null instead of reading
    /// as zero.
    /// </summary>
    public class LeaveQuotaDetail
    {
        public string EmployeeID { get; set; }
        public int OrgId { get; set; }
        public string OrgName { get; set; }
        public int GroupOrgId { get; set; }
        public string GroupOrgName { get; set; }
        public int LeaveTypeId { get; set; }
        public string LeaveTypeName { get; set; }
        public int ShiftType { get; set; }
        public DateTime RequestDate { get; set; }
        public int? CountWaitRequest { get; set; }
        public int? CountApproveRequest { get; set; }
        public int? CountRemainQuota { get; set; }
        public int? CountAllQuota { get; set; }
    }

    public class ResponseLeaveTypes : ResponseBody
    {
        public List<LeaveTypeData> LeaveTypes { get; set; }
    }

    public class LeaveTypeData : ResponseBody
    {
        public string code { get; set; }
        public string name { get; set; }
        public string nameTh { get; set; }
        public string canAttach { get; set; }
        public string timeUnit { get; set; }
        public string leaveCheckUnit { get; set; }
        public int isCanPay { get; set; }
        /// <summary>
        /// Chooses the Thai name only when the shared MobileTA_API_Service.Language equals "th-TH"
        /// exactly. Any other value, including "th" alone, gets the English name. The choice is
        /// made on each read, so a language change shows without reloading the list.
        /// </summary>
        public string DisplayName
        {
            get
            {
                if (MobileTA_API_Service.Language == "th-TH")
                    return nameTh;
                else
                    return name;
            }
        }
    }
    /// <summary>
    /// The approverLevel field is nullable. The name helpers join the parts with a space and do not
    /// check for null, so missing parts leave a stray space.
    /// </summary>
    public class ManagerData
    {
        public string managerId { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string firstNameTh { get; set; }
        public string lastNameTh { get; set; }
        public int? approverLevel { get; set; }

        public string FullName => firstName + " " + lastName;
        public string FullNameTH => firstNameTh + " " + lastNameTh;
    }
    #endregion
}
