// Stands in for Android.Locations.Location of Mono.Android and the Google Play services location API
// (Android.Gms.Common, Android.Gms.Location) as 003 calls them. The fused provider reports the position
// the device is given through SetMockLocationAsync, to every registered callback on the main thread.
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Locations
{
    public class Location : Java.Lang.Object
    {
        float? _accuracy, _bearing, _speed;
        double? _altitude;

        public Location(string provider)
        {
            Provider = provider;
        }

        public string Provider { get; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        /// <summary>Milliseconds since the Unix epoch.</summary>
        public long Time { get; set; }
        public bool IsFromMockProvider { get; set; }

        public bool HasAccuracy => _accuracy.HasValue;
        public float Accuracy { get => _accuracy ?? 0; set => _accuracy = value; }
        public bool HasAltitude => _altitude.HasValue;
        public double Altitude { get => _altitude ?? 0; set => _altitude = value; }
        public bool HasBearing => _bearing.HasValue;
        public float Bearing { get => _bearing ?? 0; set => _bearing = value; }
        public bool HasSpeed => _speed.HasValue;
        public float Speed { get => _speed ?? 0; set => _speed = value; }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
        public const int ServiceMissing = 1;
    }

    /// <summary>Play services are installed and up to date on the stand-in device.</summary>
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        /// <summary>
        /// Always reports Success here, whatever the context; the real GoogleApiAvailability checks
        /// the device and can return an error code.
        /// </summary>
        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        /// <summary>
        /// Only ServiceMissing counts as resolvable here, while the real method also accepts other
        /// codes, such as an update being required.
        /// </summary>
        public bool IsUserResolvableError(int errorCode) => errorCode == ConnectionResult.ServiceMissing;

        /// <summary>
        /// Any code other than Success gives "SERVICE_MISSING" here; the real method names each
        /// code.
        /// </summary>
        public string GetErrorString(int errorCode) => errorCode == ConnectionResult.Success ? "SUCCESS" : "SERVICE_MISSING";
    }
}

namespace Android.Gms.Location
{
    using Android.Locations;

    public static class LocationServices
    {
        public static FusedLocationProviderClient GetFusedLocationProviderClient(Context context) => new FusedLocationProviderClient();
    }

    public class LocationRequest : Java.Lang.Object
    {
        public const int PriorityHighAccuracy = 100;

        public int Priority { get; private set; }
        public long Interval { get; private set; }
        public long FastestInterval { get; private set; }

        public LocationRequest SetPriority(int priority) { Priority = priority; return this; }
        public LocationRequest SetInterval(long millis) { Interval = millis; return this; }
        public LocationRequest SetFastestInterval(long millis) { FastestInterval = millis; return this; }
    }

    public class LocationAvailability : Java.Lang.Object
    {
        public bool IsLocationAvailable { get; internal set; }
    }

    public class LocationResult : Java.Lang.Object
    {
        public IList<Location> Locations { get; internal set; }
    }

    public class LocationCallback : Java.Lang.Object
    {
        public virtual void OnLocationResult(LocationResult result)
        {
        }

        public virtual void OnLocationAvailability(LocationAvailability locationAvailability)
        {
        }
    }

    /// <summary>All clients share the device's one fused provider.</summary>
    public class FusedLocationProviderClient : Java.Lang.Object
    {
        static readonly object Sync = new object();
        static readonly List<LocationCallback> Callbacks = new List<LocationCallback>();
        static Location _last;

        /// <summary>
        /// The request's priority and intervals are ignored here. Callbacks get updates only when a
        /// mock position is set, not on the requested schedule.
        /// </summary>
        public Task RequestLocationUpdatesAsync(LocationRequest request, LocationCallback callback, Looper looper)
        {
            Location last;
            lock (Sync)
            {
                if (!Callbacks.Contains(callback))
                    Callbacks.Add(callback);
                last = _last;
            }
            var handler = new Handler(looper ?? Looper.MainLooper);
            handler.Post(() => callback.OnLocationAvailability(new LocationAvailability { IsLocationAvailable = last != null }));
            if (last != null)
                handler.Post(() => callback.OnLocationResult(new LocationResult { Locations = new List<Location> { last } }));
            return Task.CompletedTask;
        }

        public Task RemoveLocationUpdatesAsync(LocationCallback callback)
        {
            lock (Sync)
                Callbacks.Remove(callback);
            return Task.CompletedTask;
        }

        public Task<Location> GetLastLocationAsync()
        {
            lock (Sync)
                return Task.FromResult(_last);
        }

        /// <summary>
        /// Does nothing here, and mock locations are accepted without it, whereas the real client
        /// must first be put in mock mode.
        /// </summary>
        public Task SetMockModeAsync(bool isMockMode) => Task.CompletedTask;

        /// <summary>The device's new position, delivered to the registered callbacks.</summary>
        public Task SetMockLocationAsync(Location location)
        {
            LocationCallback[] callbacks;
            lock (Sync)
            {
                _last = location;
                callbacks = Callbacks.ToArray();
            }
            // Delivery always uses the main looper here, even for a callback registered with
            // another looper, which the real client would use.
            var handler = new Handler(Looper.MainLooper);
            foreach (var callback in callbacks)
                handler.Post(() => callback.OnLocationResult(new LocationResult { Locations = new List<Location> { location } }));
            return Task.CompletedTask;
        }
    }
}
