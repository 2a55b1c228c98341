using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace MobileTAv4.Models.GoogleGeocodeModel
{
    /// <summary>
    /// The reply of the Google geocoding service (reverse geocoding of a position).
    /// </summary>
    public class GoogleGeocodeResult
    {
        public List<GoogleGeocode> results { get; set; }
        public string status { get; set; }
        public string error_message { get; set; }
    }

    /// <summary>
    /// One address found for the position.
    /// </summary>
    public class GoogleGeocode
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public string place_id { get; set; }
        public List<string> types { get; set; }

        /// <summary>
        /// The short name of the address part typed "country", e.g. "TH"; null when there is none.
        /// </summary>
        [JsonIgnore]
        public string CountryCode => address_components?.FirstOrDefault(c => c.types != null && c.types.Contains("country"))?.short_name;
    }

    public class AddressComponent
    {
        public string long_name { get; set; }
        public string short_name { get; set; }
        public List<string> types { get; set; }
    }

    public class Geometry
    {
        public GeoLocation location { get; set; }
        public string location_type { get; set; }
    }

    public class GeoLocation
    {
        public double lat { get; set; }
        public double lng { get; set; }
    }
}
