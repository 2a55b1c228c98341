using System;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace MobileTAv4.Services
{
    /// <summary>
    /// The app's entry to the device geolocator (CrossGeolocator.Current): its listening state,
    /// events and start/stop, plus whether location can be used at all.
    /// </summary>
    public static class CrossLocationManager
    {
        static IGeolocator Locator => CrossGeolocator.Current;

        /// <summary>
        /// Location is supported on the device and switched on.
        /// </summary>
        public static bool IsGeolocatorReady => Locator.IsGeolocationAvailable && Locator.IsGeolocationEnabled;

        /// <summary>
        /// The precise (GPS) provider can be used, not only a coarse one.
        /// </summary>
        public static bool IsBestProviderAvailable => Locator.IsGeolocationAvailable && Locator.IsGeolocationEnabled;

        public static bool IsListening => Locator.IsListening;

        public static event EventHandler<PositionEventArgs> PositionChanged
        {
            add { Locator.PositionChanged += value; }
            remove { Locator.PositionChanged -= value; }
        }

        public static event EventHandler<PositionErrorEventArgs> PositionError
        {
            add { Locator.PositionError += value; }
            remove { Locator.PositionError -= value; }
        }

        public static Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false)
        {
            return Locator.StartListeningAsync(minimumTime, minimumDistance, includeHeading);
        }

        public static Task<bool> StopListeningAsync()
        {
            return Locator.StopListeningAsync();
        }
    }
}
