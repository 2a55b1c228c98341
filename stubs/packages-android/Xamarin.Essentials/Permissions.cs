// Stands in for Xamarin.Essentials.Permissions and PermissionStatus (Android build of
// Xamarin.Essentials). There is no OS dialog on the stand-in phone: a permission's status is the one
// the Plugin.Permissions stand-in holds for it (Granted until the phone says otherwise), and asking
// for it gets that answer.
using System.Threading.Tasks;
using Plugin.Permissions;
using PluginPermission = Plugin.Permissions.Abstractions.Permission;
using PluginPermissionStatus = Plugin.Permissions.Abstractions.PermissionStatus;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown = 0,
        Denied = 1,
        Disabled = 2,
        Granted = 3,
        Restricted = 4,
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            public abstract Task<PermissionStatus> CheckStatusAsync();

            public abstract Task<PermissionStatus> RequestAsync();
        }

        /// <summary>An Android permission, answered by the phone's permission state.</summary>
        public abstract class BasePlatformPermission : BasePermission
        {
            internal abstract PluginPermission Permission { get; }

            public override async Task<PermissionStatus> CheckStatusAsync()
                => ToStatus(await CrossPermissions.Current.CheckPermissionStatusAsync(Permission).ConfigureAwait(false));

            public override async Task<PermissionStatus> RequestAsync()
            {
                var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission).ConfigureAwait(false);
                return results.TryGetValue(Permission, out var status) ? ToStatus(status) : PermissionStatus.Unknown;
            }

            static PermissionStatus ToStatus(PluginPermissionStatus status)
            {
                switch (status)
                {
                    case PluginPermissionStatus.Denied: return PermissionStatus.Denied;
                    case PluginPermissionStatus.Disabled: return PermissionStatus.Disabled;
                    case PluginPermissionStatus.Granted: return PermissionStatus.Granted;
                    case PluginPermissionStatus.Restricted: return PermissionStatus.Restricted;
                    default: return PermissionStatus.Unknown;
                }
            }
        }

        public class Camera : BasePlatformPermission
        {
            internal override PluginPermission Permission => PluginPermission.Camera;
        }

        public class LocationWhenInUse : BasePlatformPermission
        {
            internal override PluginPermission Permission => PluginPermission.Location;
        }

        public class LocationAlways : BasePlatformPermission
        {
            /// <summary>
            /// LocationAlways reads and asks the same single Location status as LocationWhenInUse
            /// in this stub, whereas Xamarin.Essentials on newer Android also requires the
            /// background location permission for it.
            /// </summary>
            internal override PluginPermission Permission => PluginPermission.Location;
        }

        public class StorageRead : BasePlatformPermission
        {
            internal override PluginPermission Permission => PluginPermission.Storage;
        }

        public class StorageWrite : BasePlatformPermission
        {
            /// <summary>
            /// StorageWrite shares the one Storage status with StorageRead here, whereas
            /// Xamarin.Essentials checks WRITE_EXTERNAL_STORAGE and READ_EXTERNAL_STORAGE
            /// separately.
            /// </summary>
            internal override PluginPermission Permission => PluginPermission.Storage;
        }
    }
}
