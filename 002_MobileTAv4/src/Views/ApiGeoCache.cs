/*
 * Pairs one latitude and longitude with the geocoder results found for that point, for reuse.
 */
using MobileTAv4.API;
using MobileTAv4.Models.GoogleGeocodeModel;
using System.Collections.Generic;

namespace MobileTAv4.Views
{
    public class ApiGeoCache
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public List<GeocoderData> GeoDatas { get; set; }
    }
}
