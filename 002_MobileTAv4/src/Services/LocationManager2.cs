/*
 * Streams device positions to the LocationUpdated callback, combining the Google fused provider
 * (when it is available and requested) with the Geolocator plugin listener. StartMonitoringAsync
 * checks permission, resets the throttle state and subscribes to each source. Both sources convert
 * their fixes into CTALocation and pass them through one locked throttle, which drops fixes that
 * are closer in time than the configured interval. StopMonitoring unsubscribes and stops whichever
 * sources were started.
 */
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.Services
{
    public class LocationManager2
    {
        public class MonitoringOptions
        {
            public TimeSpan LocationInterval { get; set; }
            public GeolocationAccuracy DesiredAccuracy { get; set; }
            public bool UseFuseLocation { get; set; }
        }

        public class CTALocation
        {
            public double Latitude { get; set; }
            public double Longitude { get; set; }
            public double? Altitude { get; set; }
            public DateTimeOffset Timestamp { get; set; }
            public bool IsFromMockProvider { get; set; }
        }


        /// <summary>
        /// Minimum gap between raised updates, compared against fix timestamps. It is zero until
        /// monitoring starts, which lets every fix with a non-decreasing timestamp through.
        /// </summary>
        TimeSpan locationInterval = TimeSpan.Zero;
        object lockCheckLocaiton = new object();
        /// <summary>
        /// The last fix that was passed on; while this is null, the next fix is passed on
        /// unconditionally.
        /// </summary>
        CTALocation _lastLocation = null;
        bool _isFuseLocation;
        IGoogle iGoogle = null;
        public Action<CTALocation> LocationUpdated;

        public async Task<bool> StartMonitoringAsync()
        {
            return await StartMonitoringAsync(new MonitoringOptions
            {
                LocationInterval = TimeSpan.FromMilliseconds(250),
                DesiredAccuracy = GeolocationAccuracy.Default,
                UseFuseLocation = true
            });
        }

        public async Task<bool> StartMonitoringAsync(MonitoringOptions monitoringOptions)
        {
            // Without location permission, nothing is subscribed and false is returned.
            var resp = await MobileTAv4.Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse());
            if (resp != PermissionStatus.Granted)
            {
                return false;
            }

            // Clearing the previous fix lets the first update after a restart pass the throttle.
            _lastLocation = null;

            var request = new GeolocationRequest();
            request.DesiredAccuracy = monitoringOptions.DesiredAccuracy;
            request.Timeout = TimeSpan.FromSeconds(30);

            CTALocation lastKnow = null;

            locationInterval = monitoringOptions.LocationInterval;

            iGoogle = DependencyService.Get<IGoogle>();
            if (monitoringOptions.UseFuseLocation)
            {

                var last = iGoogle != null && iGoogle.IsGoogleServiceAvialable() ? await iGoogle.GetLastLocationFromDeviceAsync() : null;
                if (last != null)
                {
                    lastKnow = new CTALocation { Latitude = last.Latitude, IsFromMockProvider = last.IsFromMockProvider, Longitude = last.Longitude, Altitude = last.Altitude, Timestamp = last.Timestamp };
                }
            }

            if (lastKnow == null)
            {
                var last = await Geolocation.GetLastKnownLocationAsync();
                if (last != null)
                {
                    lastKnow = new CTALocation { Latitude = last.Latitude, Longitude = last.Longitude, Altitude = last.Altitude, Timestamp = last.Timestamp, IsFromMockProvider = last.IsFromMockProvider };
                }
            }




            // The fused provider always starts with a fixed 250 ms interval, whatever
            // LocationInterval is set to.
            if (monitoringOptions.UseFuseLocation && iGoogle != null && iGoogle.IsGoogleServiceAvialable())
            {
                _isFuseLocation = true;
                await iGoogle.StartFuseLoactionMonitorAsync(250);
                iGoogle.PositionChanged += IGoogle_PositionChanged;
            }

            // If the plugin is already listening, this method does not attach its PositionChanged
            // handler. When started here, the plugin uses the configured interval, a minimum
            // distance of 1 and no heading.
            if (!CrossGeolocator.Current.IsListening)
            {

                await CrossGeolocator.Current.StartListeningAsync(monitoringOptions.LocationInterval, 1, false);
                CrossGeolocator.Current.PositionChanged += Current_PositionChanged;
            }

            // Returns true once permission is granted, even if no new listener was started.
            return true;
        }

        private void Current_PositionChanged(object sender, PositionEventArgs e)
        {
            if (e.Position != null)
            {
                CheckAndRiseLocaitonUpdated(new CTALocation { IsFromMockProvider = e.Position.IsFromMockProvider, Latitude = e.Position.Latitude, Longitude = e.Position.Longitude, Altitude = e.Position.Altitude, Timestamp = e.Position.Timestamp });
            }
        }

        private void IGoogle_PositionChanged(object sender, PositionResultEventArgs e)
        {
            if (e.Position != null)
            {
                CheckAndRiseLocaitonUpdated(new CTALocation { IsFromMockProvider = e.Position.IsFromMockProvider, Latitude = e.Position.Latitude, Longitude = e.Position.Longitude, Altitude = e.Position.Altitude, Timestamp = e.Position.Timestamp });
            }
        }

        /// <summary>
        /// Each source is detached before it is stopped. The fused path runs only if
        /// StartMonitoringAsync started it.
        /// </summary>
        public void StopMonitoring()
        {
            if (iGoogle != null && _isFuseLocation)
            {
                _isFuseLocation = false;
                iGoogle.PositionChanged -= IGoogle_PositionChanged;
                iGoogle.StopFuseLoactionMonitorAsync();
            }
            if (CrossGeolocator.Current.IsListening)
            {
                CrossGeolocator.Current.PositionChanged -= Current_PositionChanged;
                CrossGeolocator.Current.StopListeningAsync();
            }
        }

        /// <summary>
        /// Runs under a lock because both providers can call in. Example with a 250 ms interval:
        /// after a fix at 10.000 s, a fix at 10.200 s is dropped, while one at 10.300 s is copied,
        /// stored and raised. A fix with an older timestamp gives a negative gap and is dropped.
        /// </summary>
        private void CheckAndRiseLocaitonUpdated(CTALocation location)
        {

            lock (lockCheckLocaiton)
            {
                if (location != null)
                {
                    if ((_lastLocation == null) || (location.Timestamp - _lastLocation.Timestamp >= locationInterval))
                    {
                        var newLocation = new CTALocation { IsFromMockProvider = location.IsFromMockProvider, Latitude = location.Latitude, Longitude = location.Longitude, Altitude = location.Altitude, Timestamp = location.Timestamp };
                        _lastLocation = newLocation;
                        LocationUpdated?.Invoke(newLocation);
                    }
                }
            }

        }
    }
}
