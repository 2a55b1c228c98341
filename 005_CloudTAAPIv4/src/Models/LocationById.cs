using System.Collections.Generic;

namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// A place looked up by its place id, in the Google Places detail shape. The lower-case names
    /// are the JSON keys.
    /// </summary>
    public class LocationById
    {
        public List<AddressComponent> address_components { get; set; }
        public string formatted_address { get; set; }
        public Geometry geometry { get; set; }
        public string name { get; set; }
        public string place_id { get; set; }
        public List<string> types { get; set; }
    }

    public class Geometry
    {
        public Location location { get; set; }
        public string location_type { get; set; }
        public Viewport viewport { get; set; }
        public Bounds bounds { get; set; }
    }
}
