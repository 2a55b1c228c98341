/*
 * Holds a latitude and longitude pair, in degrees, for a clocking.
 */
namespace MobileTAv4.Models
{
    public class CacheClockingData
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
    }
}
