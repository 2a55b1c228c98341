// Stand-in for Plugin.FirebasePushNotification.FirebasePushNotificationManager (the Android part of
// package Plugin.FirebasePushNotification, not served here): Initialize registers with the push
// service stand-in and makes the default channel; ProcessIntent turns the extras of an intent that a
// tapped notice opened into OnNotificationOpened.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;

namespace Plugin.FirebasePushNotification
{
    public static class FirebasePushNotificationManager
    {
        public static string DefaultNotificationChannelId { get; set; } = "FirebasePushNotificationChannel";
        public static string DefaultNotificationChannelName { get; set; } = "General";
        public static NotificationImportance DefaultNotificationChannelImportance { get; set; } = NotificationImportance.Default;
        public static Type NotificationActivityType { get; set; }

        public static void Initialize(Context context, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
        {
            if (createDefaultNotificationChannel)
                NotificationManager.FromContext(context).CreateNotificationChannel(
                    new NotificationChannel(DefaultNotificationChannelId, DefaultNotificationChannelName, DefaultNotificationChannelImportance));
            if (autoRegistration)
                CrossFirebasePushNotification.Current.RegisterForPushNotifications();
        }

        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            var extras = intent?.Extras;
            if (extras == null || extras.KeySet().Count == 0)
                return;
            IDictionary<string, object> data = extras.KeySet().ToDictionary(k => k, k => extras.Get(k));
            CrossFirebasePushNotification.Implementation.RaiseNotificationOpened(data);
        }
    }
}
