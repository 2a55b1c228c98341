// Stand-in for the Plugin.Geolocator.Abstractions types of the package Xam.Plugin.Geolocator (not served
// here): Position, its event arguments, IGeolocator and GeolocatorUtils with a real great-circle distance.
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Plugin.Geolocator.Abstractions
{
    public class Position
    {
        public Position()
        {
        }

        public Position(double latitude, double longitude)
        {
            Timestamp = DateTimeOffset.UtcNow;
            Latitude = latitude;
            Longitude = longitude;
        }

        public Position(Position position)
        {
            if (position == null)
                throw new ArgumentNullException(nameof(position));
            Timestamp = position.Timestamp;
            Latitude = position.Latitude;
            Longitude = position.Longitude;
            Altitude = position.Altitude;
            AltitudeAccuracy = position.AltitudeAccuracy;
            Accuracy = position.Accuracy;
            Heading = position.Heading;
            Speed = position.Speed;
            IsFromMockProvider = position.IsFromMockProvider;
        }

        public DateTimeOffset Timestamp { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double Accuracy { get; set; }
        public double AltitudeAccuracy { get; set; }
        public double Heading { get; set; }
        public double Speed { get; set; }
        public bool IsFromMockProvider { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position ?? throw new ArgumentNullException(nameof(position));
        }

        public Position Position { get; private set; }
    }

    public enum GeolocationError
    {
        PositionUnavailable,
        Unauthorized
    }

    public class PositionErrorEventArgs : EventArgs
    {
        public PositionErrorEventArgs(GeolocationError error)
        {
            Error = error;
        }

        public GeolocationError Error { get; private set; }
    }

    /// <summary>
    /// The library's interface also has members such as DesiredAccuracy and
    /// GetAddressesForPositionAsync, and its StartListeningAsync takes a further listener-settings
    /// argument. This stub declares none of them.
    /// </summary>
    public interface IGeolocator
    {
        bool IsListening { get; }
        bool IsGeolocationAvailable { get; }
        bool IsGeolocationEnabled { get; }

        event EventHandler<PositionErrorEventArgs> PositionError;
        event EventHandler<PositionEventArgs> PositionChanged;

        Task<Position> GetLastKnownLocationAsync();
        Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? cancelToken = null, bool includeHeading = false);
        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false);
        Task<bool> StopListeningAsync();
    }

    public static class GeolocatorUtils
    {
        const double EarthRadiusKm = 6371.0;
        const double KmPerMile = 1.609344;

        public enum DistanceUnits
        {
            Kilometers,
            Miles,
            Meters
        }

        /// <summary>Great-circle (haversine) distance between two points given in degrees.</summary>
        public static double CalculateDistance(double latitudeStart, double longitudeStart,
            double latitudeEnd, double longitudeEnd, DistanceUnits units = DistanceUnits.Kilometers)
        {
            double dLat = ToRadians(latitudeEnd - latitudeStart);
            double dLon = ToRadians(longitudeEnd - longitudeStart);
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) +
                       Math.Cos(ToRadians(latitudeStart)) * Math.Cos(ToRadians(latitudeEnd)) *
                       Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
            double km = EarthRadiusKm * c;
            return units == DistanceUnits.Miles ? km / KmPerMile : units == DistanceUnits.Meters ? km * 1000 : km;
        }

        public static double CalculateDistance(this Position position, Position position2, DistanceUnits units = DistanceUnits.Kilometers)
            => CalculateDistance(position.Latitude, position.Longitude, position2.Latitude, position2.Longitude, units);

        static double ToRadians(double degrees) => degrees * Math.PI / 180.0;
    }
}
