// Stand-in for Plugin.Geolocator.CrossGeolocator (package Xam.Plugin.Geolocator, not served here). There is
// no GPS: the position is what the device stand-in sets through GeolocatorImplementation.SetPosition.
using System;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        static readonly Lazy<GeolocatorImplementation> implementation =
            new Lazy<GeolocatorImplementation>(() => new GeolocatorImplementation(), LazyThreadSafetyMode.PublicationOnly);

        public static bool IsSupported => true;

        public static IGeolocator Current => implementation.Value;

        /// <summary>The implementation behind Current, for the device stand-in to drive.</summary>
        public static GeolocatorImplementation Implementation => implementation.Value;
    }

    public class GeolocatorImplementation : IGeolocator
    {
        readonly object gate = new object();
        Position lastPosition;
        TaskCompletionSource<Position> waitingFix;

        public bool IsListening { get; private set; }

        /// <summary>Settable by the device stand-in (a phone with or without location services).</summary>
        public bool IsGeolocationAvailable { get; set; } = true;

        /// <summary>Settable by the device stand-in (location switched on or off).</summary>
        public bool IsGeolocationEnabled { get; set; } = true;

        public event EventHandler<PositionErrorEventArgs> PositionError;
        public event EventHandler<PositionEventArgs> PositionChanged;

        /// <summary>
        /// Sets the device's current position (the device stand-in's "set the GPS position" command):
        /// a pending GetPositionAsync gets it, and listeners get PositionChanged.
        /// </summary>
        public void SetPosition(Position position)
        {
            if (position == null)
                throw new ArgumentNullException(nameof(position));
            if (position.Timestamp == default(DateTimeOffset))
                position.Timestamp = DateTimeOffset.UtcNow;
            TaskCompletionSource<Position> waiting;
            bool listening;
            lock (gate)
            {
                lastPosition = position;
                waiting = waitingFix;
                waitingFix = null;
                listening = IsListening;
            }
            waiting?.TrySetResult(new Position(position));
            if (listening)
                PositionChanged?.Invoke(this, new PositionEventArgs(new Position(position)));
        }

        public void SetPosition(double latitude, double longitude, double accuracy = 5, bool isFromMockProvider = false)
            => SetPosition(new Position(latitude, longitude) { Accuracy = accuracy, IsFromMockProvider = isFromMockProvider });

        /// <summary>Raises PositionError to the listeners (the device stand-in losing its fix).</summary>
        public void RaisePositionError(GeolocationError error)
        {
            if (IsListening)
                PositionError?.Invoke(this, new PositionErrorEventArgs(error));
        }

        public Task<Position> GetLastKnownLocationAsync()
        {
            lock (gate)
                return Task.FromResult(lastPosition == null ? null : new Position(lastPosition));
        }

        /// <summary>The current position, or the next one set within the timeout; null when none comes.</summary>
        public async Task<Position> GetPositionAsync(TimeSpan? timeout = null, CancellationToken? cancelToken = null, bool includeHeading = false)
        {
            Task<Position> fix;
            lock (gate)
            {
                if (lastPosition != null)
                    return new Position(lastPosition);
                if (waitingFix == null)
                    waitingFix = new TaskCompletionSource<Position>();
                fix = waitingFix.Task;
            }
            var token = cancelToken ?? CancellationToken.None;
            var delay = Task.Delay(timeout ?? Timeout.InfiniteTimeSpan, token);
            var done = await Task.WhenAny(fix, delay).ConfigureAwait(false);
            if (done == fix)
                return fix.Result;
            token.ThrowIfCancellationRequested();
            return null;
        }

        /// <summary>Starts listening; a position already known is reported at once, as a live GPS would.</summary>
        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance, bool includeHeading = false)
        {
            Position known;
            lock (gate)
            {
                IsListening = true;
                known = lastPosition;
            }
            if (known != null)
                Task.Run(async () =>
                {
                    await Task.Delay(minimumTime < TimeSpan.FromSeconds(1) ? minimumTime : TimeSpan.FromSeconds(1)).ConfigureAwait(false);
                    if (IsListening)
                        PositionChanged?.Invoke(this, new PositionEventArgs(new Position(known)));
                });
            return Task.FromResult(true);
        }

        public Task<bool> StopListeningAsync()
        {
            IsListening = false;
            return Task.FromResult(true);
        }
    }
}
