// Stand-in for PermissionsImplementation.OnRequestPermissionsResult (the Android part of package
// Plugin.Permissions, not served here): the answers the phone gave become the permissions' statuses.
using Android.Content.PM;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public static class PermissionsResults
    {
        /// <summary>
        /// This stub ignores requestCode and applies every answer it is given, whereas the real
        /// plugin first checks that the code is its own request code.
        /// </summary>
        public static void OnRequestPermissionsResult(this PermissionsImplementation permissions, int requestCode, string[] names, Android.Content.PM.Permission[] grantResults)
        {
            for (var i = 0; i < names.Length && i < grantResults.Length; i++)
            {
                var permission = ToPermission(names[i]);
                if (permission != Abstractions.Permission.Unknown)
                    permissions.SetStatus(permission, grantResults[i] == Android.Content.PM.Permission.Granted ? PermissionStatus.Granted : PermissionStatus.Denied);
            }
        }

        static Abstractions.Permission ToPermission(string name)
        {
            switch (name)
            {
                case "android.permission.CAMERA": return Abstractions.Permission.Camera;
                case "android.permission.ACCESS_FINE_LOCATION":
                case "android.permission.ACCESS_COARSE_LOCATION": return Abstractions.Permission.Location;
                case "android.permission.READ_EXTERNAL_STORAGE":
                case "android.permission.WRITE_EXTERNAL_STORAGE": return Abstractions.Permission.Storage;
                // Names other than camera, location and storage are skipped in this stub; the real
                // plugin also maps others, such as contacts, microphone and calendar.
                default: return Abstractions.Permission.Unknown;
            }
        }
    }
}
