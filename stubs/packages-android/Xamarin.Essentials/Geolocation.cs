// Stands in for Xamarin.Essentials.Geolocation, GeolocationRequest, GeolocationAccuracy and Location
// (Android build of Xamarin.Essentials). The device's position is the one the phone was told, which
// the Plugin.Geolocator stand-in keeps (the device stand-in's "gps" command sets it there), so both
// APIs report the same fix, mock flag included.
using System;
using System.Threading.Tasks;
using Plugin.Geolocator;

namespace Xamarin.Essentials
{
    public static class Geolocation
    {
        /// <summary>The last fix of the device; null when there is none or location is switched off.</summary>
        public static async Task<Location> GetLastKnownLocationAsync()
        {
            var gps = CrossGeolocator.Implementation;
            if (!gps.IsGeolocationEnabled)
                return null;
            var position = await gps.GetLastKnownLocationAsync().ConfigureAwait(false);
            if (position == null)
                return null;
            return new Location
            {
                Latitude = position.Latitude,
                Longitude = position.Longitude,
                Altitude = position.Altitude,
                Timestamp = position.Timestamp,
                IsFromMockProvider = position.IsFromMockProvider,
            };
        }
    }

    public enum GeolocationAccuracy
    {
        Default = 0,
        Lowest = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Best = 5,
    }

    public class GeolocationRequest
    {
        public TimeSpan Timeout { get; set; }

        public GeolocationAccuracy DesiredAccuracy { get; set; }
    }

    public class Location
    {
        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double? Altitude { get; set; }
        public bool IsFromMockProvider { get; set; }
    }
}
