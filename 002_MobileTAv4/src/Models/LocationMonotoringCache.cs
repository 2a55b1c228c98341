/*
 * Records one location monitoring snapshot and formats it into three display strings.
 */
using System;

namespace MobileTAv4.Models
{
    public class LocationMonotoringCache
    {
        public DateTimeOffset TimeStamp { get; set; }
        public int MonitoringCount { get; set; }
        public LocationMonotoringState State { get; set; }
        public Services.LocationManager2.CTALocation Position { get; set; }
        public double MovingDistance { get; set; }
        /// <summary>
        /// E.g. a count of 3 gives text starting with [3], followed by State and TimeStamp.
        /// </summary>
        public string TitleInfo { get { return string.Format("[{0}] {1} : {2}", this.MonitoringCount, this.State, this.TimeStamp); } }
        /// <summary>
        /// With Position null, the ?. operators give null, so the values print as blanks.
        /// </summary>
        public string PositionInfo { get { return string.Format("latitude {0} , longitude {1} , Altitude {2}", this.Position?.Latitude, this.Position?.Longitude, this.Position?.Altitude); } }
        /// <summary>
        /// The denominator is the fixed 50, printed with two decimals: a distance of 12.3 shows as
        /// 12.30/50.00.
        /// </summary>
        public string MovingDistanceInfo { get { return string.Format("moving distance for update address {0:0.00}/{1:0.00} meters", this.MovingDistance, 50); } }
    }
}
