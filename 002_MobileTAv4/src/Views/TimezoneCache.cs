/*
 * Stores the nullable time zone and daylight offsets found for one latitude and longitude.
 */
namespace MobileTAv4.Views
{
    public class TimezoneCache
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public int? tzOffset { get; set; }

        public int? dstOffset { get; set; }
    }
}
