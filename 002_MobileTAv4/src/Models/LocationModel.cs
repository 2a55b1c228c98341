using MobileTAv4.Services;
using System;
using System.Collections.Generic;

namespace MobileTAv4.Models
{
    /// <summary>
    /// generic class to store lat-long. This class can be user for any third party operation (Google Map, HMS Kit Map etc)
    /// </summary>
    public class LocationModel
    {
        /// <summary>
        /// Latitude and longitude in degrees, stored as given.
        /// </summary>
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public string Address { get; set; }
        public double? Radius { get; set; }
        /// <summary>
        /// Address and Radius stay null with this constructor.
        /// </summary>
        public LocationModel(double lat, double lng)
        {
            this.Latitude = lat;
            this.Longitude = lng;
        }
        /// <summary>
        /// Radius is optional; null means no radius was given.
        /// </summary>
        public LocationModel(double lat, double lng, string address, double? rad = null)
        {
            this.Latitude = lat;
            this.Longitude = lng;
            this.Address = address;
            this.Radius = rad;
        }
    }

    /// <summary>
    /// model for cached current location data
    /// </summary>
    public class CurrentLocationData
    {
        /// <summary>
        /// Last known position together with the presets and addresses resolved for it.
        /// </summary>
        public Plugin.Geolocator.Abstractions.Position currentPosition { get; set; }
        public List<GeoModel> enteredPresets { get; set; }
        public List<GeoModel> geoAddresses { get; set; }
        public Plugin.Geolocator.Abstractions.Position lastAddressPosition { get; set; }
        public GeoModel selectedGeo { get; set; }
        /// <summary>
        /// Time of the last refresh of this cached data.
        /// </summary>
        public DateTime lastUpdateTime { get; set; }
    }
}
