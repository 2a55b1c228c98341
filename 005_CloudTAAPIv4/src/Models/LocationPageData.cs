/*
 * Default map coordinates; either value may be null when not set.
 */
namespace CloudTAAPIv4.Models
{
    public class LocationPageData
    {
        public double? DefaultLatitude { get; set; }
        public double? DefaultLongitude { get; set; }
    }
}
