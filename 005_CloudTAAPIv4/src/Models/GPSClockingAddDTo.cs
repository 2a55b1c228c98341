using System;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// The GPS body is the only clocking body here with preset name, coordinates and radius, plus
    /// isWfh and isOnsite. BLE and Wi-Fi bodies lack these.
    /// </summary>
    public class GPSClockingAddDTO
    {
        public string employeeId { get; set; }
        public DateTimeOffset datetime { get; set; }
        /// <summary>
        /// Device SerialNo
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// 0 = device force to be IN or IN for mobile
        ///1 = device force to be OUT or OUT for mobile
        ///2 = base on [desKey] in [employee_inout_definition] table
        /// </summary>
        public string inOutMode { get; set; }
        public double? latitude { get; set; }
        public double? longitude { get; set; }
        public string location { get; set; }
        public string remark { get; set; }
        public string timezoneId { get; set; }
        public int? projectId { get; set;  }
        public string picture { get; set; }
        public int? presetLocationId { get; set; }
        public string presetName { get; set; }
        /// <summary>
        /// Preset coordinates and radius are decimal, but the clocked latitude and longitude are
        /// double, so comparing them means converting one side.
        /// </summary>
        public decimal? presetLatitude { get; set; }
        public decimal? presetLongitude { get; set; }
        public decimal? presetRadius { get; set; }
        /// <summary>
        /// From Mobile HealthScreening v 3.1.6
        /// </summary>
        public double? temperature { get; set; }
        /// <summary>
        /// This is null when the client sends no recognition figures, and each figure inside may
        /// also be null.
        /// </summary>
        public StatisticDTO statistics { get; set; }
        /// <summary>
        /// Work from Home
        /// </summary>
        public bool isWfh { get; set; }
        public bool isOnsite { get; set; }


    }
    /// <summary>
    /// The three device clocking bodies share no base type, so a field added to one is not present
    /// in the others.
    /// </summary>
    public class BLEClockingAddDTO
    {
        public string employeeId { get; set; }
        public DateTimeOffset datetime { get; set; }
        /// <summary>
        /// Device SerialNo
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// 0 = device force to be IN or IN for mobile
        ///1 = device force to be OUT or OUT for mobile
        ///2 = base on [desKey] in [employee_inout_definition] table
        /// </summary>
        public string inOutMode { get; set; }
        public double? latitude { get; set; }
        public double? longitude { get; set; }
        public string location { get; set; }
        public string remark { get; set; }
        public string timezoneId { get; set; }
        public int? projectId { get; set;  }
        public string picture { get; set; }
        public int? presetLocationId { get; set; }
        /// <summary>
        /// From Mobile HealthScreening v 3.1.6
        /// </summary>
        public double? temperature { get; set; }
        public StatisticDTO statistics { get; set; }

    }
    /// <summary>
    /// Field for field this is the same as BLEClockingAddDTO.
    /// </summary>
    public class WifiClockingAddDTO
    {
        public string employeeId { get; set; }
        public DateTimeOffset datetime { get; set; }
        /// <summary>
        /// Device SerialNo
        /// </summary>
        public string deviceId { get; set; }
        /// <summary>
        /// 0 = device force to be IN or IN for mobile
        ///1 = device force to be OUT or OUT for mobile
        ///2 = base on [desKey] in [employee_inout_definition] table
        /// </summary>
        public string inOutMode { get; set; }
        public double? latitude { get; set; }
        public double? longitude { get; set; }
        public string location { get; set; }
        public string remark { get; set; }
        public string timezoneId { get; set; }
        public int? projectId { get; set;  }
        public string picture { get; set; }
        public int? presetLocationId { get; set; }
        /// <summary>
        /// From Mobile HealthScreening v 3.1.6
        /// </summary>
        public double? temperature { get; set; }
        public StatisticDTO statistics { get; set; }

    }
    public class StatisticDTO
    {
        public int? recognizedTimeMilliseconds
        {
            get;
            set;
        }

        public float? averageLiveness
        {
            get;
            set;
        }

        public float? averageSimilarity
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Manual entry carries no deviceId, temperature or statistics. Its latitude and longitude are
    /// decimal here, not double as in the device bodies.
    /// </summary>
    public class TimeEntryClockingAddDTO
    {
        public string employeeId { get; set; }
        public DateTimeOffset datetime { get; set; }
        /// <summary>
        /// 0 = device force to be IN or IN for mobile
        ///1 = device force to be OUT or OUT for mobile
        ///2 = base on [desKey] in [employee_inout_definition] table
        /// </summary>
        public string inOutMode { get; set; }
        public decimal? latitude { get; set; }
        public decimal? longitude { get; set; }
        public string location { get; set; }
        public string remark { get; set; }
        public string timezoneId { get; set; }
        public int? projectId { get; set;  }
        public string picture { get; set; }
        public int? presetLocationId { get; set; }
    }
}
