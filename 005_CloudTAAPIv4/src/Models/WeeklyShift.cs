/*
 * Data shapes for weekly shifts: view classes with and without their periods and spans, add and
 * update payloads, and per-day period and span rows for reading and posting. A shift's day rows
 * come in two forms: periods carry times of day with next-day flags, and spans carry integer
 * minute bounds. The add payload carries only the shift's own fields, so only the update payload
 * can carry rows. Post rows leave out their own id and the audit fields that the view rows carry.
 */
using System;

namespace CloudTAAPIv4.Models
{
    public class WeeklyShiftViewDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool isDefault { get; set; }
        public string shortName { get; set; }
        public string fillColor { get; set; }
        public bool isActive { get; set; }
        public bool isFlexTime { get; set; }
        public int beforeOffset { get; set; }
        public int afterOffset { get; set; }
        public int flexTimeStep { get; set; }
        /// <summary>
        /// shiftMode is a plain int, not an enum, so any number passes through these classes
        /// unchecked.
        /// </summary>
        public int shiftMode { get; set; }
        /// <summary>
        /// notificationOffsetMinutes is nullable, so null stays distinct from an offset of zero.
        /// </summary>
        public int? notificationOffsetMinutes { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }

    public class WeeklyShiftViewIncludePeriodDTO
    {
        public int id { get; set; }
        public string name { get; set; }
        public bool isDefault { get; set; }
        public string shortName { get; set; }
        public string fillColor { get; set; }
        public bool isActive { get; set; }
        public bool isFlexTime { get; set; }
        public int beforeOffset { get; set; }
        public int afterOffset { get; set; }
        public int flexTimeStep { get; set; }
        public int shiftMode { get; set; }
        public int? notificationOffsetMinutes { get; set; }
        /// <summary>
        /// Neither list has an initializer, so both are null until assigned, and a reader must
        /// handle null as well as empty.
        /// </summary>
        public System.Collections.Generic.List<WeeklyShiftSpanViewDTO> spans { get; set; }
        public System.Collections.Generic.List<WeeklyShiftPeriodViewDTO> periods { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }

    public class WeeklyShiftAddDTO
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

    public class WeeklyShiftUpdateDTO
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
        /// <summary>
        /// Periods and spans are independent nullable lists; nothing here requires either one or
        /// checks them against shiftMode.
        /// </summary>
        public System.Collections.Generic.List<WeeklyShiftPeriodPostDTO> periods { get; set; }
        public System.Collections.Generic.List<WeeklyShiftSpanPostDTO> spans { get; set; }
    }

    public class WeeklyShiftPeriodViewDTO
    {
        public int id { get; set; }
        public int weeklyShiftId { get; set; }
        public int shiftDayId { get; set; }
        public string shiftDayName { get; set; }
        public string shiftDayLocalName { get; set; }
        /// <summary>
        /// startTime and endTime are times of day, and the NextDay flags move them past midnight.
        /// So 22:00 to 06:00 can be written as startTime 22:00, endTime 06:00 and endNextDay true.
        /// </summary>
        public TimeSpan startTime { get; set; }
        public TimeSpan endTime { get; set; }
        public bool startNextDay { get; set; }
        public bool endNextDay { get; set; }
        public bool isOverTime { get; set; }
        /// <summary>
        /// overTimeRate is nullable, so a row can have isOverTime set and no rate, and nothing here
        /// ties the two together.
        /// </summary>
        public decimal? overTimeRate { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }

    public class WeeklyShiftSpanViewDTO
    {
        public int id { get; set; }
        public int weeklyShiftId { get; set; }
        public int shiftDayId { get; set; }
        public string shiftDayName { get; set; }
        public string shiftDayLocalName { get; set; }
        /// <summary>
        /// fromMinute and toMinute are plain ints, with no range or order enforced here.
        /// </summary>
        public int fromMinute { get; set; }
        public int toMinute { get; set; }
        public bool isOverTime { get; set; }
        public decimal? overTimeRate { get; set; }
        public string createdUser { get; set; }
        public DateTimeOffset createdTime { get; set; }
        public string updatedUser { get; set; }
        public DateTimeOffset updatedTime { get; set; }
    }

    public class WeeklyShiftPeriodPostDTO
    {
        /// <summary>
        /// weeklyShiftId is a plain field of the row; nothing here checks it against the id of the
        /// update payload that holds the row.
        /// </summary>
        public int weeklyShiftId { get; set; }
        public int shiftDayId { get; set; }
        public TimeSpan startTime { get; set; }
        public TimeSpan endTime { get; set; }
        public bool startNextDay { get; set; }
        public bool endNextDay { get; set; }
        public bool isOverTime { get; set; }
        public decimal? overTimeRate { get; set; }
    }

    public class WeeklyShiftSpanPostDTO
    {
        public int weeklyShiftId { get; set; }
        public int shiftDayId { get; set; }
        public int fromMinute { get; set; }
        public int toMinute { get; set; }
        public bool isOverTime { get; set; }
        public decimal? overTimeRate { get; set; }
    }
}
