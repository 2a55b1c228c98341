/*
 * Starts the Android side of the app. After the base activity is created, Forms, the
 * current-activity plug-in and the calendar renderer are set up, an XLabs resolver is registered
 * if none exists, the badge channel is created and push notifications are prepared. Only then is
 * App built and loaded. Push-notification intents go to the push plug-in both at launch and when
 * the single-top activity receives a new intent, and permission results go to the permissions
 * plug-in before the base class sees them.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Plugin.CurrentActivity;
using Plugin.FirebasePushNotification;
using Plugin.Permissions;
using XLabs.Ioc;
using XLabs.Platform.Device;

namespace MobileTAv4.Droid
{
    /// <summary>
    /// The launcher activity: starts Xamarin.Forms and the plug-ins, then loads the app.
    /// </summary>
    [Activity(Icon = "@drawable/icon", MainLauncher = true, LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    public class MainActivity : Xamarin.Forms.Platform.Android.FormsAppCompatActivity
    {
        /// <summary>
        /// The running main activity, for services that need an activity (BrightnessService).
        /// </summary>
        public static MainActivity thisMainActivity;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Set right after base.OnCreate, so services that read it get the running instance; a
            // recreated activity overwrites the earlier one.
            thisMainActivity = this;

            Xamarin.Forms.Forms.Init(this, savedInstanceState);
            CrossCurrentActivity.Current.Init(this, savedInstanceState);
            XamCal.Android.XamCalRenderer.Init();

            // App reads the display from the XLabs resolver while it is built.
            if (!Resolver.IsSet)
            {
                // The IsSet check means a second OnCreate in the same process keeps the resolver
                // already in place instead of setting another.
                var container = new SimpleContainer();
                container.Register<IDevice>(t => AndroidDevice.CurrentDevice);
                Resolver.SetResolver(container.GetResolver());
            }

            CreateBadgeNotificationChannel();
            FirebasePushNotificationManager.Initialize(this, false);

            LoadApplication(new App());
            // This runs after LoadApplication, so the notification that launched the activity is
            // handled once App exists.
            FirebasePushNotificationManager.ProcessIntent(this, Intent);
        }

        protected override void OnNewIntent(Intent intent)
        {
            // With LaunchMode.SingleTop, tapping a notification while this activity is on top
            // arrives here rather than in OnCreate, so the intent is passed on here too.
            base.OnNewIntent(intent);
            FirebasePushNotificationManager.ProcessIntent(this, intent);
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            PermissionsImplementation.Current.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// The channel of BadgeServices' notification, quiet like the notification's minimum
        /// priority.
        /// </summary>
        void CreateBadgeNotificationChannel()
        {
            // Notification channels exist only from Android 8.0 (O); older versions post without
            // one.
            if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                return;
            // The id "CTA-NOTI_badge" is the key a notification names to post in this channel;
            // creating a channel with an id that already exists does not add a second one.
            var channel = new NotificationChannel("CTA-NOTI_badge", "Notification badge", NotificationImportance.Min);
            channel.SetShowBadge(true);
            NotificationManager.FromContext(this).CreateNotificationChannel(channel);
        }
    }
}
