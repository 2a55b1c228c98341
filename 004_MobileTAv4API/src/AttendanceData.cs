/*
 * Defines an abstract attendance record built on ResponseBody. Each concrete record must supply
 * its time range, its type in two casings, its display strings, a background color, an arrow flag
 * and an icon. Only the two tick properties are computed here, from the ends of the range.
 */
using Newtonsoft.Json;
using System;

namespace MobileTAv4.API
{
    public abstract class AttendanceData : ResponseBody
    {
        public abstract string                       LogDetailId      { get; }
        public abstract DateTime                     FromDateTime     { get; }
        public abstract DateTime                     ToDateTime       { get; }
        public abstract string                       TypeUppercase    { get; }
        public abstract string                       TypeLowercase    { get; }
        public abstract string                       DisplayType      { get; }
        public abstract string                       DisplayTime      { get; }
        public abstract string                       DisplayTextTH    { get; }
        public abstract string                       DisplayTextEN    { get; }
        public abstract string                       BackColor        { get; }
        public abstract bool                         ShowArrowIcon    { get; }
        public abstract string                       Icon             { get; }

        /// <summary>
        /// Date drops the time of day, so 08:00 and 23:59 on the same day give the same tick count.
        /// Comparing FromDateTick with ToDateTick therefore shows whether a record spans more than
        /// one calendar day.
        /// </summary>
        public long                                     FromDateTick        { get { return FromDateTime.Date.Ticks; } }
        public long                                     ToDateTick          { get { return ToDateTime.Date.Ticks; } }
    }
}
