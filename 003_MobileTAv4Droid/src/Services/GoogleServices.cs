/*
 * Gets device positions from Google Play services' fused location provider for shared code. The
 * class is itself the location callback. StartFuseLoactionMonitorAsync registers it for updates,
 * OnLocationResult raises PositionChanged with the first fix of each batch, and
 * StopFuseLoactionMonitorAsync unregisters it. LocationExtensions converts Android locations to
 * the Geolocator Position type that both the event and GetLastLocationFromDeviceAsync return.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Android.Gms.Common;
using Android.Gms.Location;
using Plugin.CurrentActivity;
using Plugin.Geolocator.Abstractions;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.GoogleServices))]
namespace MobileTAv4.Droid.Services
{
	public class GoogleServices : LocationCallback, MobileTAv4.Services.IGoogle
	{
		/// <summary>
		/// Created in the constructor and again on each start; stop and last-location calls use
		/// whichever instance is current.
		/// </summary>
		private FusedLocationProviderClient _fusedLocationProviderClient;

		public event EventHandler<MobileTAv4.Services.PositionResultEventArgs> PositionChanged;

		public GoogleServices()
		{
			_fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(CrossCurrentActivity.Current.AppContext);
		}

		public bool IsGoogleServiceAvialable()
		{
			try
			{
				var queryResult = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(CrossCurrentActivity.Current.AppContext);

				// Only Success counts as available; user-resolvable errors, such as Play services
				// needing an update, also return false.
				if (queryResult == ConnectionResult.Success)
				{
					return true;
				}
				else if (GoogleApiAvailability.Instance.IsUserResolvableError(queryResult))
				{
					var errorString = GoogleApiAvailability.Instance.GetErrorString(queryResult);
				}

				return false;
			}
			catch
			{
				return false;
			}
		}

		public async Task StartFuseLoactionMonitorAsync(int intervalMillisec = 1000)
		{
			try
			{
				this._fusedLocationProviderClient = LocationServices.GetFusedLocationProviderClient(CrossCurrentActivity.Current.AppContext);

				// With the default 1000 ms the fastest interval is 500 ms, so updates may arrive
				// twice as often when other apps request location; odd values round down, so 1001
				// gives 500.
				var locationRequest = new LocationRequest()
					.SetPriority(LocationRequest.PriorityHighAccuracy)
					.SetInterval(intervalMillisec)
					.SetFastestInterval(intervalMillisec / 2);

				// A null looper makes the provider deliver callbacks on the calling thread's
				// looper.
				await this._fusedLocationProviderClient.RequestLocationUpdatesAsync(locationRequest, this, null);
			}
			catch
			{
			}
		}

		public async Task StopFuseLoactionMonitorAsync()
		{
			try
			{
				await this._fusedLocationProviderClient.RemoveLocationUpdatesAsync(this);
			}
			catch (Exception exp)
			{
			}
		}

		public async Task<Position> GetLastLocationFromDeviceAsync()
		{
			try
			{
				// Returns null when the provider has no cached fix or the call throws, so callers
				// must handle null.
				var location = await this._fusedLocationProviderClient.GetLastLocationAsync();
				return location?.ToPosition();
			}
			catch
			{
				return null;
			}
		}

		public override void OnLocationResult(LocationResult result)
		{
			// A batch can hold several fixes, but only the first is reported.
			if (result.Locations.Any())
			{
				var location = result.Locations.First();
				this.PositionChanged?.Invoke(this, new MobileTAv4.Services.PositionResultEventArgs(location.ToPosition()));
			}
		}

		public override void OnLocationAvailability(LocationAvailability locationAvailability)
		{
			base.OnLocationAvailability(locationAvailability);
		}
	}

    public static class LocationExtensions
    {
		/// <summary>
		/// Accuracy, altitude, heading and speed are copied only when the location flags them as
		/// present and otherwise keep the Position defaults; coordinates, time and the mock flag
		/// are always copied.
		/// </summary>
		public static Position ToPosition(this Android.Locations.Location location)
		{
			var position = new Position();
			if (location.HasAccuracy)
			{
				position.Accuracy = location.Accuracy;
			}
			if (location.HasAltitude)
			{
				position.Altitude = location.Altitude;
			}
			if (location.HasBearing)
			{
				position.Heading = location.Bearing;
			}
			if (location.HasSpeed)
			{
				position.Speed = location.Speed;
			}
			position.Longitude = location.Longitude;
			position.Latitude = location.Latitude;
			position.Timestamp = location.GetTimestamp();
			position.IsFromMockProvider = location.IsFromMockProvider;
			return position;
		}

		public static DateTimeOffset GetTimestamp(this Android.Locations.Location location)
		{
			try
			{
				// Location.Time counts milliseconds since the Unix epoch, so 0 maps to the epoch
				// and 1500 to 1.5 seconds after it; an out-of-range value falls back to the epoch.
				return DateTimeOffset.FromUnixTimeMilliseconds(location.Time);
			}
			catch
			{
				return DateTimeOffset.FromUnixTimeMilliseconds(0);
			}
		}
	}
}
