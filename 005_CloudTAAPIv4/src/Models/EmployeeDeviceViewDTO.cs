/*
 * Describes a device as linked to one employee, combining reader settings for GPS, Wi-Fi, beacon
 * and time zone with the employee's enroll number on that device. Read-only properties turn the
 * enroll number and the numeric type into display values: a presence flag, a labelled description
 * and an icon name. Two small request classes pair a device serial number with an employee id, one
 * for adding the link and one for deleting it.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class EmployeeDeviceViewDTO
    {
        public string serialNo { get; set; }
        public string enrollNo { get; set; }
        public string enrollName { get; set; }
        public string description { get; set; }
        public int deviceTypeId { get; set; }
        public string deviceTypeName{ get; set; }
        public byte[] deviceTypeIcon { get; set; }
        public int type { get; set; }
        /// <summary>
        /// True only when enrollNo is neither null nor empty; a value made only of whitespace still
        /// counts as present.
        /// </summary>
        public bool hasEnrollNo
        {
            get
            {
                return !string.IsNullOrEmpty(enrollNo);
            }
        }
        /// <summary>
        /// DEscription + EnrollNo (if available)
        /// </summary>
        public string descriptionWithEnrollNo
        {
            get
            {
                if (!string.IsNullOrEmpty(enrollNo))
                {
                    // The format puts description first even though it is argument {1}, so
                    // description "Gate A" with enrollNo "12" gives "Gate A (E/N.12)".
                    return string.Format("{1} (E/N.{0})", enrollNo, description);
                }
                else
                {
                    // Without an enroll number the description is returned unchanged, null
                    // included.
                    return description;
                }
            }
        }

        public bool useGPS { get; set; }
        public double? latitude { get; set; }
        public double? longitude { get; set; }
        public string location { get; set; }
        public double? radius { get; set; }
        public string timeZoneId { get; set; }
        public string timeZoneName { get; set; }
        public double offset { get; set; }
        public double dstOffset { get; set; }
        /// <summary>
        /// Will be use for card reader only
        /// </summary>
        public string tz { get; set; }
        public string ssid { get; set; }
        public string bssid { get; set; }
        public string uuid { get; set; }
        public int? major { get; set; }
        public int? minor { get; set; }
        public bool publicAccess { get; set; }

        //audit information- no need to show
        public string createdUser { get; set; }
        public DateTimeOffset? createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset? updatedTime { get; set; }

        public string typeIcon
        {
            get
            { 
                // Maps type 1, 2 and 3 to fingerprint, Bluetooth and Wi-Fi icon names; every other
                // value, 0 included, gives an empty string.
                switch (type )//ACTIVITY_LOG INOUT_MODE, INOUT, 1 is scan finger event only , 2 is bluetooth scanner device
                {
                    case 1:
                        return "fas-fingerprint";
                    case 2:
                        return "fab-bluetooth-b";
                    case 3:
                        return "fas-wifi";
                    default:
                        return "";
                }
            }
        }
    }

    /// <summary>
    /// Will be use "SerialNo" as DeviceId in AF API parameter 
    /// </summary>
    public class DeviceEmployeeDeleteDTO
    {
        public string serialNo { get; set; }
        public string employeeId { get; set; }
    }
    /// <summary>
    /// Will be use "SerialNo" as DeviceId in AF API parameter 
    /// </summary>
    public class DeviceEmployeeAddDTO
    {
        public string serialNo { get; set; }
        public string employeeId { get; set; }
    }
}
