/*
 * Static location facade offering a one-shot lookup and a continuous monitor, each of which first
 * requests location-when-in-use permission. The monitor prefers the Google fused provider and
 * falls back to the Geolocator plugin listener. Whichever source is active forwards fixes to the
 * static PositionChanged event through a shared 250 ms throttle based on wall-clock time. Because
 * the throttle timestamp is shared state, an initial last-known fix raised at start also delays
 * the first live fix.
 */
using MobileTAv4.Resources;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace MobileTAv4.Services
{
    public static class LocationManagerServices
    {
        public static event EventHandler<PositionErrorEventArgs> PositionError;
        public static event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// Minimum wall-clock gap between raised PositionChanged events, shared by both sources.
        /// </summary>
        static int UpdateIntervalMillisec = 250;
        static DateTime LastLocationUpdated = DateTime.MinValue;
        static object LockLocationUpdate = new object();
        /// <summary>
        /// While this is false, the plugin listener starts only when the fused provider is not
        /// being watched.
        /// </summary>
        static bool useBothApiIfAvailable = false;

        /// <summary>
        /// Set when fused monitoring starts; it decides whether the plugin listener is also started
        /// and whether stopping touches the fused provider.
        /// </summary>
        static bool isFuseWatching = false;

        public static bool IsGeoLocatorAvailable()
        {
            return CrossGeolocator.Current.IsGeolocationAvailable;
        }

        public static bool IsGeoLocatorEnable()
        {
            return CrossGeolocator.Current.IsGeolocationEnabled;
        }

        public static bool IsMonitoring()
        {
            return CrossGeolocator.Current.IsListening;
        }





        /// <summary>
        /// Returns a failed result with a message instead of throwing, covering permission denied,
        /// location unavailable, a failed fresh fix, or any exception message.
        /// </summary>
        public static async Task<LocationResult> GetLocationAsync(bool useLastKnowLocation = false)
        {
            var resp = await MobileTAv4.Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse());
            if (resp != PermissionStatus.Granted)
            {
                return new LocationResult { IsSuccess = false, Position = null, Message = AppResource.PermissionDenied };
            }

            Position position = null;
            try
            {
                var locator = CrossGeolocator.Current;

                //  ลอง get จาก google fuse ก่อน
                IGoogle iGoogle = DependencyService.Get<IGoogle>();
                // The last known position is read first, so that with useLastKnowLocation a cached
                // fix can be returned without waiting for a fresh one.
                position = iGoogle != null && iGoogle.IsGoogleServiceAvialable() ? await iGoogle.GetLastLocationFromDeviceAsync() : await locator.GetLastKnownLocationAsync();

                if (useLastKnowLocation)
                {
                    if (position != null)
                    {
                        return new LocationResult { IsSuccess = true, Position = position };
                    }
                }

                if (!(locator.IsGeolocationAvailable && locator.IsGeolocationEnabled))
                {
                    return new LocationResult { IsSuccess = false, Position = null, Message = AppResource.LocationUnavailable };
                }

                // Requests a fresh fix with heading, waiting up to 20 seconds; this replaces the
                // cached value.
                position = await locator.GetPositionAsync(timeout: TimeSpan.FromSeconds(20), cancelToken: null, includeHeading: true);
            }
            catch (Exception ex)
            {
                return new LocationResult { IsSuccess = false, Position = null, Message = ex.Message };
            }
            // A null position from the fresh request counts as a failure.
            return new LocationResult { IsSuccess = position != null, Position = position, Message = position != null ? string.Empty : AppResource.GetCurrentLocationFail };
        }



        /// <summary>
        /// Returns false if permission is denied or any step throws; otherwise returns true when at
        /// least one source is watching.
        /// </summary>
        public static async Task<bool> StartMonitoringLocationAsync(int intervalMillisec = 1000, int minimumDistanceForUpdate = 10, bool includeHeading = true, bool useLastKnowForFirstLocation = false)
        {
            var resp = await MobileTAv4.Helpers.Utility.CheckAndRequestPermissionAsync(new Permissions.LocationWhenInUse());
            if (resp != PermissionStatus.Granted)
            {
                return false;
            }
            try
            {
                var locator = CrossGeolocator.Current;
                IGoogle iGoogle = DependencyService.Get<IGoogle>();
                if (useLastKnowForFirstLocation)
                {

                    // The initial fix is the fused last location if available, otherwise the
                    // plugin's last known position. Raising it updates the throttle time, so live
                    // fixes in the next 250 ms are dropped.
                    var last = iGoogle != null && iGoogle.IsGoogleServiceAvialable() ? await iGoogle.GetLastLocationFromDeviceAsync() : null;
                    if (last != null)
                    {
                        LastLocationUpdated = DateTime.Now;
                        PositionChanged?.Invoke(iGoogle, new PositionEventArgs(last));
                    }
                    else
                    {
                        var lastPosition = locator != null ? await locator.GetLastKnownLocationAsync() : null;
                        if (lastPosition != null)
                        {
                            LastLocationUpdated = DateTime.Now;
                            PositionChanged?.Invoke(locator, new PositionEventArgs(lastPosition));
                        }
                    }
                }



                if (iGoogle != null && iGoogle.IsGoogleServiceAvialable())
                {
                    // intervalMillisec goes to the fused provider; minimumDistanceForUpdate and
                    // includeHeading apply only to the plugin listener.
                    await iGoogle.StartFuseLoactionMonitorAsync(intervalMillisec);

                    isFuseWatching = true;
                    iGoogle.PositionChanged += IGoogle_PositionChanged;
                }

                if (!isFuseWatching || useBothApiIfAvailable)
                {

                    if (!locator.IsListening)
                    {
                        await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromMilliseconds(intervalMillisec), minimumDistanceForUpdate, includeHeading);
                        locator.PositionChanged += Locator_PositionChanged;
                        locator.PositionError += Locator_PositionError;
                    }

                }
                return locator.IsListening || isFuseWatching;

            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Stops the plugin listener if it is running and the fused monitor if it was started,
        /// detaching the handlers in each case.
        /// </summary>
        public static async Task StopMonitoringLocationAsync()
        {

            var locator = CrossGeolocator.Current;
            if (locator.IsListening)
            {
                await CrossGeolocator.Current.StopListeningAsync();
                locator.PositionChanged -= Locator_PositionChanged;
                locator.PositionError -= Locator_PositionError;
            }

            IGoogle iGoogle = DependencyService.Get<IGoogle>();
            if (isFuseWatching && iGoogle != null)
            {
                await iGoogle.StopFuseLoactionMonitorAsync();

                iGoogle.PositionChanged -= IGoogle_PositionChanged;
            }
        }

        private static void Locator_PositionError(object sender, PositionErrorEventArgs e)
        {
            PositionError?.Invoke(sender, e);
        }

        private static void Locator_PositionChanged(object sender, PositionEventArgs e)
        {

            lock (LockLocationUpdate)
            {
                // Example: with an event raised at t=100 ms, a fix arriving at t=300 ms is
                // dropped, while one at t=350 ms is raised and becomes the new reference time.
                if (DateTime.Now - LastLocationUpdated < TimeSpan.FromMilliseconds(UpdateIntervalMillisec))
                {
                    return;
                }
                LastLocationUpdated = DateTime.Now;
                PositionChanged?.Invoke(sender, e);
            }
        }

        private static void IGoogle_PositionChanged(object sender, PositionResultEventArgs e)
        {
            lock (LockLocationUpdate)
            {
                if (DateTime.Now - LastLocationUpdated < TimeSpan.FromMilliseconds(UpdateIntervalMillisec))
                {
                    return;
                }
                LastLocationUpdated = DateTime.Now;
                // Fused results are wrapped in PositionEventArgs so that subscribers see one event
                // type from both sources.
                PositionChanged?.Invoke(sender, new PositionEventArgs(e.Position));
            }
        }
    }
}
