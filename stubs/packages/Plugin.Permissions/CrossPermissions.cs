// Stand-in for Plugin.Permissions (package Plugin.Permissions, not served here). There is no OS dialog:
// each permission has a status that the device stand-in sets (Granted until it says otherwise).
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
    public enum Permission
    {
        Unknown,
        Camera,
        Location,
        Storage
    }

    public enum PermissionStatus
    {
        Denied,
        Disabled,
        Granted,
        Restricted,
        Unknown
    }

    public interface IPermissions
    {
        Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
        Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
        bool OpenAppSettings();
    }
}

namespace Plugin.Permissions
{
    public static class CrossPermissions
    {
        static readonly Lazy<PermissionsImplementation> implementation =
            new Lazy<PermissionsImplementation>(() => new PermissionsImplementation(), LazyThreadSafetyMode.PublicationOnly);

        public static bool IsSupported => true;

        public static IPermissions Current => implementation.Value;
    }

    public class PermissionsImplementation : IPermissions
    {
        static readonly Lazy<PermissionsImplementation> current = new Lazy<PermissionsImplementation>(() => (PermissionsImplementation)CrossPermissions.Current);

        readonly Dictionary<Permission, PermissionStatus> statuses = new Dictionary<Permission, PermissionStatus>();

        /// <summary>The implementation behind CrossPermissions.Current.</summary>
        public static PermissionsImplementation Current => current.Value;

        /// <summary>How many times the app asked to open its settings page.</summary>
        public int AppSettingsOpened { get; private set; }

        /// <summary>Sets what the phone answers for a permission (the device stand-in's part).</summary>
        public void SetStatus(Permission permission, PermissionStatus status)
        {
            lock (statuses)
                statuses[permission] = status;
        }

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            lock (statuses)
                return Task.FromResult(statuses.TryGetValue(permission, out var s) ? s : PermissionStatus.Granted);
        }

        public async Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var result = new Dictionary<Permission, PermissionStatus>();
            foreach (var p in permissions)
                result[p] = await CheckPermissionStatusAsync(p).ConfigureAwait(false);
            return result;
        }

        public bool OpenAppSettings()
        {
            AppSettingsOpened++;
            return true;
        }
    }
}
