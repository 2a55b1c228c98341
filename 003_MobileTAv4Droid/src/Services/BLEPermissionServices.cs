/*
 * Asks for the location permission through the Permissions plug-in and gives the result as the
 * Xamarin.Essentials PermissionStatus that the shared interface returns.
 */
using System.Threading.Tasks;
using Plugin.Permissions;
using Xamarin.Essentials;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.BLEPermissionServices))]
namespace MobileTAv4.Droid.Services
{
    public class BLEPermissionServices : MobileTAv4.Services.IBLEPermission
    {
        /// <summary>
        /// Android lets an app scan for Bluetooth devices only with the location permission.
        /// </summary>
        public async Task<PermissionStatus> RequestPermissionAsync()
        {
            var location = Plugin.Permissions.Abstractions.Permission.Location;
            var results = await CrossPermissions.Current.RequestPermissionsAsync(location);
            // Only Granted maps to Granted; any other status, or a result that lacks the location
            // entry, becomes Denied.
            return results.TryGetValue(location, out var status) && status == Plugin.Permissions.Abstractions.PermissionStatus.Granted
                ? PermissionStatus.Granted
                : PermissionStatus.Denied;
        }
    }
}
