using System;
using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// DailyShiftViewIncludePeriodDTO repeats every field here and adds spans and periods, so a
    /// field added to this class must be added there too.
    /// </summary>
    public class DailyShiftViewDTO
    {
        public int id { get; set; }
        public string name { get; set; }

        public string shortName { get; set; }
        /// <summary>
        /// FillColor for calendar
        /// </summary>
        public string fillColor { get; set; }

        public bool isActive { get; set; }
        public bool isFlexTime { get; set; }

        public int beforeOffset { get; set; }

        public int afterOffset { get; set; }

        public int flexTimeStep { get; set; }

        public int shiftMode { get; set; }

        /// <summary>
        /// In minute
        /// </summary>
        public int? notificationOffsetMinutes { get; set; }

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
    }

    /// <summary>
    /// Get dailyshift with period
    /// </summary>
    public class DailyShiftViewIncludePeriodDTO
    {
        public int id { get; set; }
        public string name { get; set; }

        public string shortName { get; set; }
        /// <summary>
        /// FillColor for calendar
        /// </summary>
        public string fillColor { get; set; }

        public bool isActive { get; set; }
        public bool isFlexTime { get; set; }

        public int beforeOffset { get; set; }

        public int afterOffset { get; set; }

        public int flexTimeStep { get; set; }

        public int shiftMode { get; set; }

        /// <summary>
        /// In minute
        /// </summary>
        public int? notificationOffsetMinutes { get; set; }
        /// <summary>
        /// Spans hold whole minutes, while periods hold TimeSpan times of day with next-day flags.
        /// Both lists belong to the same daily shift.
        /// </summary>
        public List<DailyShiftSpanViewDTO> spans { get; set; }
        public List<DailyShiftPeriodViewDTO> periods { get; set; }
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
    }

    /// <summary>
    /// The create body has no periods or spans. Only DailyShiftUpdateDTO carries those lists.
    /// </summary>
    public class DailyShiftAddDTO
    {
       
        public string name { get; set; }
        public string shortName { get; set; }
        public string fillColor { get; set; }
        public bool isActive { get; set; }
        public bool isFlexTime { get; set; }
        public int beforeOffset { get; set; }
        public int afterOffset { get; set; }
        public int flexTimeStep { get; set; }
        public int shiftMode { get; set; }
        public int? notificationOffsetMinutes { get; set; }
    }


    /// <summary>
    /// This carries the full period and span lists. Each posted item also holds its own
    /// dailyShiftId besides this id.
    /// </summary>
    public class DailyShiftUpdateDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public string shortName { get; set; }
        public string fillColor { get; set; }
        public bool isActive { get; set; }
        public bool isFlexTime { get; set; }
        public int beforeOffset { get; set; }
        public int afterOffset { get; set; }
        public int flexTimeStep { get; set; }
        public int shiftMode { get; set; }
        public int? notificationOffsetMinutes { get; set; }
        public List<DailyShiftPeriodPostDTO> periods { get; set; }
        public List<DailyShiftSpanPostDTO> spans { get; set; }

    }

    /// <summary>
    /// Get Period detail
    /// </summary>
    public class DailyShiftPeriodViewDTO
    {
        public int id { get; set; }
        public int dailyShiftId { get; set; }
        public int dayType { get; set; }

        /// <summary>
        /// use this
        /// </summary>
        public TimeSpan startTime { get; set; }
        /// <summary>
        /// use this
        /// </summary>
        public TimeSpan endTime { get; set; }
        /// <summary>
        /// startTime and endTime are times of day, and these flags move each one to the following
        /// day. Example: 22:00 to 06:00 with endNextDay true is an eight-hour period.
        /// </summary>
        public bool startNextDay { get; set; }
        public bool endNextDay { get; set; }
        public bool isOverTime { get; set; }
        /// <summary>
        /// The model does not tie this to isOverTime. A null rate may appear with overtime set, and
        /// a rate may appear without it.
        /// </summary>
        public decimal? overTimeRate { get; set; }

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

    }

    /// <summary>
    /// Get span detail
    /// </summary>
    public class DailyShiftSpanViewDTO
    {
        public int id { get; set; }
        public int dailyShiftId { get; set; }
        public int dayType { get; set; }
        /// <summary>
        /// These are whole minutes, unlike the TimeSpan times of periods, so any seconds are lost
        /// when converting.
        /// </summary>
        public int fromMinute { get; set; }
        public int toMinute { get; set; }
        public bool isOverTime { get; set; }
        public decimal? overTimeRate { get; set; }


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
    }

    /// <summary>
    /// This is the posted form of DailyShiftPeriodViewDTO, without id or audit fields.
    /// </summary>
    public class DailyShiftPeriodPostDTO
    {
        public int dailyShiftId { get; set; }
        public int dayType { get; set; }

        /// <summary>
        /// use this
        /// </summary>
        public TimeSpan startTime { get; set; }
        /// <summary>
        /// use this
        /// </summary>
        public TimeSpan endTime { get; set; }
        /// <summary>
        /// These follow the same next-day rule as the flags on DailyShiftPeriodViewDTO.
        /// </summary>
        public bool startNextDay { get; set; }
        public bool endNextDay { get; set; }
        public bool isOverTime { get; set; }
        public decimal? overTimeRate { get; set; }
    }

    /// <summary>
    /// Post span detail
    /// </summary>
    public class DailyShiftSpanPostDTO
    {
        public int dailyShiftId { get; set; }
        public int dayType { get; set; }
        public int fromMinute { get; set; }
        public int toMinute { get; set; }
        public bool isOverTime { get; set; }
        public decimal? overTimeRate { get; set; }


       
    }
}
