using Android.Content;
using Android.Content.PM;
using Plugin.CurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.ApplicationServices))]
namespace MobileTAv4.Droid.Services
{
    public class ApplicationServices : MobileTAv4.Services.IApplication
    {
        /// <summary>
        /// Finishes every activity of the app, so the app leaves the screen.
        /// </summary>
        public void closeApplication()
        {
            CrossCurrentActivity.Current.Activity?.FinishAffinity();
        }

        /// <summary>
        /// On Android the app's backup is set in its manifest; at run time there is nothing to
        /// switch off.
        /// </summary>
        public string disableBackUp()
        {
            return null;
        }

        /// <summary>
        /// The version name, for example "1.0".
        /// </summary>
        public string GetVersion()
        {
            return PackageInfo.VersionName;
        }

        /// <summary>
        /// The version code, for example "1".
        /// </summary>
        public string GetBuild()
        {
            return PackageInfo.LongVersionCode.ToString();
        }

        /// <summary>
        /// Opens the app's page in the store.
        /// </summary>
        public void RateApp()
        {
            var context = Android.App.Application.Context;
            var intent = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + context.PackageName));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }

        public void OpenLocationSetting()
        {
            CrossCurrentActivity.Current.Activity.StartActivity(new Intent(Android.Provider.Settings.ActionLocationSourceSettings));
        }

        static PackageInfo PackageInfo
        {
            get
            {
                var context = Android.App.Application.Context;
                return context.PackageManager.GetPackageInfo(context.PackageName, 0);
            }
        }
    }
}
