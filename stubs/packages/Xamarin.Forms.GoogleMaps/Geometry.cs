// Stand-in for the geometry types of the package Xamarin.Forms.GoogleMaps (not served here): Position,
// Distance, MapSpan and Bounds, with the package's own maths (clamping, great-circle distance, spans).
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position : IEquatable<Position>
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            Longitude = Math.Min(Math.Max(longitude, -180.0), 180.0);
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public bool Equals(Position other) => Latitude == other.Latitude && Longitude == other.Longitude;
        public override bool Equals(object obj) => obj is Position p && Equals(p);
        public override int GetHashCode() => (Latitude.GetHashCode() * 397) ^ Longitude.GetHashCode();
        public static bool operator ==(Position left, Position right) => left.Equals(right);
        public static bool operator !=(Position left, Position right) => !left.Equals(right);
        public override string ToString() => $"{Latitude}, {Longitude}";
    }

    public struct Distance : IEquatable<Distance>
    {
        const double MetersPerMile = 1609.344;
        const double MetersPerKilometer = 1000.0;
        internal const double EarthRadiusKm = 6371.0;

        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }
        public double Miles => Meters / MetersPerMile;
        public double Kilometers => Meters / MetersPerKilometer;

        public static Distance FromMeters(double meters) => new Distance(meters);
        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * MetersPerKilometer);
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);

        /// <summary>Great-circle (haversine) distance between two positions.</summary>
        public static Distance BetweenPositions(Position position1, Position position2)
        {
            double lat1 = position1.Latitude * Math.PI / 180, lat2 = position2.Latitude * Math.PI / 180;
            double dLat = lat2 - lat1;
            double dLon = (position2.Longitude - position1.Longitude) * Math.PI / 180;
            double a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Sin(dLon / 2) * Math.Sin(dLon / 2);
            return FromKilometers(EarthRadiusKm * 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a)));
        }

        public bool Equals(Distance other) => Meters.Equals(other.Meters);
        public override bool Equals(object obj) => obj is Distance d && Equals(d);
        public override int GetHashCode() => Meters.GetHashCode();
        public static bool operator ==(Distance left, Distance right) => left.Equals(right);
        public static bool operator !=(Distance left, Distance right) => !left.Equals(right);
    }

    public sealed class MapSpan
    {
        const double EarthCircumferenceKm = Distance.EarthRadiusKm * 2 * Math.PI;
        const double MinimumRangeDegrees = 0.001 / EarthCircumferenceKm * 360; // one metre

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, MinimumRangeDegrees), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, MinimumRangeDegrees), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        /// <summary>Half of the shorter side of the span.</summary>
        public Distance Radius
        {
            get
            {
                double latKm = LatitudeDegrees / 360 * EarthCircumferenceKm;
                double lngKm = LongitudeDegrees / 360 * LatitudeCircumferenceKm(Center);
                return Distance.FromKilometers(Math.Min(latKm, lngKm) / 2);
            }
        }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
            => new MapSpan(center, 2 * radius.Kilometers / EarthCircumferenceKm * 360,
                                   2 * radius.Kilometers / LatitudeCircumferenceKm(center) * 360);

        static double LatitudeCircumferenceKm(Position position)
            => EarthCircumferenceKm * Math.Cos(position.Latitude * Math.PI / 180.0);
    }

    public sealed class Bounds
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }
        public Position NorthEast { get; }
        public Position Center => new Position((SouthWest.Latitude + NorthEast.Latitude) / 2, (SouthWest.Longitude + NorthEast.Longitude) / 2);

        /// <summary>True when the position lies inside; a box whose west edge is east of its east edge crosses the 180th meridian.</summary>
        public bool Contains(Position position)
        {
            if (position.Latitude < SouthWest.Latitude || position.Latitude > NorthEast.Latitude)
                return false;
            if (SouthWest.Longitude <= NorthEast.Longitude)
                return position.Longitude >= SouthWest.Longitude && position.Longitude <= NorthEast.Longitude;
            return position.Longitude >= SouthWest.Longitude || position.Longitude <= NorthEast.Longitude;
        }
    }
}
