/*
 * Pairs one latitude and longitude with the Google geocode addresses returned for that point.
 */
using MobileTAv4.Models.GoogleGeocodeModel;
using System.Collections.Generic;

namespace MobileTAv4.Views
{
    public class GoogleGeoCache
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public List<GoogleGeocode> Addresses { get; set; }
    }
}
