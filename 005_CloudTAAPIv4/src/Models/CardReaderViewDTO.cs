using System;
using System.Linq;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// This is a read model with display and audit fields. Creating and editing a reader go through
    /// CardReaderAddDTO and CardReaderEditDTO, which carry neither the audit fields nor the icon.
    /// </summary>
    public class CardReaderViewDTO
    {
      
        /// <summary>
        /// SerialNumber which will be need for Clocking. For GPS reader, SerialNumber is "GPS". 
        /// </summary>
        public string serialNo { get; set; }

        /// <summary>
        /// Human friendly description. Ex: "Tower C reader", "Guard Post"...
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// . No need to store. Just for displaying our admin panel. 3.timestamp of the latest reader activity. Even inout/serial to get from employee endpoint, History should have data, it is simple for future plotting on front-end
        /// </summary>
        public DateTimeOffset? lastActive { get; set; }

        /// <summary>
        /// Type of Reader: (v4.common.devicetype)
        /// 1 Fingerprint reader (R307 or ML10X)
        /// 2020-11-14 : remove FaceTerminals
        /// 2021-08-05: add card reader
        /// 4 .....Card Reader
        /// 5 .....BT Beacon
        /// 6 .....Fingerprint ML10X v.3
        /// 7 .....Combo Device (Fingerprint/Card Reader
        /// </summary>
        public int deviceTypeId { get; set; }

        /// <summary>
        /// [v4.common.CardReaders.CardReaderType] 0 for Fingerprint Reader, 1 for BLE Reader and 2 for GPS.
        /// </summary>
        public int type { get; set; }

        /// <summary>
        /// Active of inactive
        /// </summary>
        public bool isActive { get; set; }

        /// <summary>
        /// For BLE Reader. Beacon UUID
        /// </summary>
        public string uuid { get; set; }

        /// <summary>
        /// For BLE Reader.  Beacon major version.
        /// </summary>
        public int? major { get; set; }

        /// <summary>
        /// For BLE Reader. Beacon minor version.
        /// </summary>
        public int? minor { get; set; }

        /// <summary>
        /// For GPS Reader. GPS latitude of the reader.
        /// </summary>
        public double? latitude { get; set; }

        /// <summary>
        /// For GPS Reader. GPS longitude of the reader.
        /// </summary>
        public double? longitude { get; set; }

        /// <summary>
        ///Fingerprint reader timezone ID. Used for activity log. TZ database name Ex:Asia/Yangon. Tool to find timezone is here : https://momentjs.com/timezone/
        /// </summary>
        public string timeZoneId { get; set; }

        /// <summary>
        /// Timezone abbreviation
        /// </summary>
        public string tz { get; set; }

        /// <summary>
        /// Timezone full name
        /// </summary>
        public string timeZoneName { get; set; }

        /// <summary>
        /// For GPS and BLE Reader. Location name of the reader.
        /// </summary>
        public string location { get; set; }

        /// <summary>
        /// For GPS Reader. Accepted area in meters.
        /// </summary>
        public double? radius { get; set; }

        /// <summary>
        /// TA Device Password
        /// </summary>
        public string password { get; set; }

        /// <summary>
        /// Device firmware version.
        /// </summary>
        public string firmware { get; set; }

        /// <summary>
        /// Connection protocol (tcp or udp).
        /// </summary>
        public string protocol { get; set; }

        /// <summary>
        /// For Wifi Reader. Wifi SSID of the reader.
        /// </summary>
        public string ssid { get; set; }

        /// <summary>
        /// For Wifi Reader. Wifi BSSID of the reader.
        /// </summary>
        public string bssid { get; set; }

        /// <summary>
        /// For Company admin of FT and BLE --> Public Access (1)
        /// For Company Admin of others --> Company's devices (Not public for other companies)
        /// For TA Admin of Fingerprint Reader and BLE Reader --> Public Access (1)
        /// For TA Admin of GPS and Wifi Reader --> Not available for public access.
        /// </summary>
        public bool publicAccess { get; set; }

        /// <summary>
        /// For GPS Reader. Enable to get GPS from Employee's mobile device.
        /// </summary>
        public bool useGPS { get; set; }

        /// <summary>
        /// AWS user name
        /// </summary>
        public string createdUser { get; set; }

        /// <summary>
        /// UTC Time of created time
        /// </summary>
        public DateTimeOffset createdTime { get; set; }

        /// <summary>
        /// AWS user name
        /// </summary>
        public string updatedUser { get; set; }

        /// <summary>
        /// UTC time of updated time
        /// </summary>
        public DateTimeOffset updatedTime { get; set; }

        /// <summary>
        /// INOUT Mode
        /// 0: In/Out Separate, 1: IN Only and 2: OUT Only
        /// </summary>
        public int? inOutMode { get; set; }
        //--------------------------------------------------------------------------------------------
        public string deviceTypeName { get; set; }
        public byte[] deviceTypeIcon { get; set; }
        /// <summary>
        /// MemberwiseClone is shallow. The copy shares the deviceTypeIcon array with the original,
        /// so changing bytes in one shows in the other. Strings cannot change in place, so only the
        /// array is shared in a way that matters.
        /// </summary>
        public CardReaderViewDTO Clone()
        {
            // MemberwiseClone keeps the runtime type of this object, so this cast always succeeds.
            return this.MemberwiseClone() as CardReaderViewDTO;
        }
    }
    /// <summary>
    /// This is the create body. It has no type, timezone name, firmware, protocol, password or
    /// audit fields, so those cannot be set on create through this model.
    /// </summary>
    public class CardReaderAddDTO
    {
        /// <summary>
        /// SerialNumber which will be need for Clocking. For GPS reader, SerialNumber is "GPS". 
        /// It is being used as DeviceIdforExternal on clocking device
        /// </summary>
        public string serialNo { get; set; }

        /// <summary>
        /// Human friendly description. Ex: "Tower C reader", "Guard Post"...
        /// </summary>
        public string description { get; set; }

        /// <summary>
        /// Type of Reader: (v4.common.devicetype)
        /// 1 Fingerprint reader (R307 or ML10X)
        /// 2020-11-14 : remove FaceTerminals
        /// 2021-08-05: add card reader
        /// 4 .....Card Reader
        /// 5 .....BT Beacon
        /// 6 .....Fingerprint ML10X v.3
        /// 7 .....Combo Device (Fingerprint/Card Reader
        /// </summary>
        public int deviceTypeId { get; set; }

        /// <summary>
        /// Active of inactive
        /// </summary>
        public bool isActive { get; set; }

        /// <summary>
        /// For BLE Reader. Beacon UUID
        /// </summary>
        public string uuid { get; set; }

        /// <summary>
        /// For BLE Reader.  Beacon minor major version.
        /// </summary>
        public int? major { get; set; }

        /// <summary>
        /// For BLE Reader. Beacon minor version.
        /// </summary>
        public int? minor { get; set; }

        /// <summary>
        /// INOUT Mode
        /// 0: In/Out Separate, 1: IN Only and 2: OUT Only
        /// </summary>
        public int? inOutMode { get; set; }

        /// <summary>
        /// For GPS and BLE Reader. Location name of the reader.
        /// </summary>
        public string location { get; set; }

        /// <summary>
        /// For GPS Reader. Accepted area in meters.
        /// </summary>
        public double? radius { get; set; }
        /// <summary>
        /// For GPS Reader. GPS latitude of the reader.
        /// </summary>
        public double? latitude { get; set; }

        /// <summary>
        /// For GPS Reader. GPS longitude of the reader.
        /// </summary>
        public double? longitude { get; set; }

        /// <summary>
        ///Fingerprint reader timezone ID. Used for activity log. TZ database name Ex:Asia/Yangon. Tool to find timezone is here : https://momentjs.com/timezone/ 
        /// </summary>
        public string timeZoneId { get; set; }

        /// <summary>
        /// For Wifi Reader. Wifi SSID of the reader.
        /// </summary>
        public string ssid { get; set; }

        /// <summary>
        /// For Wifi Reader. Wifi BSSID of the reader.
        /// </summary>
        public string bssid { get; set; }
        /// <summary>
        /// This follows the same access rules as publicAccess on CardReaderViewDTO.
        /// </summary>
        public bool publicAccess { get; set; }

        /// <summary>
        /// For GPS Reader. Enable to get GPS from Employee's mobile device.
        /// </summary>
        public bool useGPS { get; set; }
    }

    /// <summary>
    /// The edit body is the whole add body plus password. It has no separate id, so the inherited
    /// serialNo is the only identifier it carries.
    /// </summary>
    public class CardReaderEditDTO : CardReaderAddDTO
    {
        /// <summary>
        /// TA Device Password
        /// </summary>
        public string password { get; set; }

    }

    /// <summary>
    /// This is the only shown model that hands a password back after an add, since CardReaderAddDTO
    /// takes none.
    /// </summary>
    public class CardReaderAddReturnDTO
    {
        public string serialNo { get; set; }
        public string password { get; set; }
    }
    /// <summary>
    /// deviceType is a string here, while the reader models hold an int deviceTypeId. loadIcon
    /// defaults to false when omitted.
    /// </summary>
    public class CardReaderGetQueryDTO
    {
        public bool loadIcon { get; set; }
        public string withOutEmployeeId { get; set; }
        public string deviceType { get; set; }
    }
}
