/*
 * Sets or clears the app icon badge count through the Badge plugin and mirrors the count in a
 * low-priority notification that opens SplashScreen when tapped. SetBadge does all the work, and
 * ClearBadge calls it with zero. Zero both clears the badge and cancels the notification, which is
 * posted under a fixed tag and id. IsSupported asks the package manager whether any broadcast
 * receiver handles the badge-count-update intent.
 */
using System;

using Android.App;
using Android.Content;
using Android.Content.PM;
using AndroidX.Core.App;
using Plugin.CurrentActivity;
using Plugin.Badge;
using Android.Graphics;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.BadgeServices))]
namespace MobileTAv4.Droid.Services
{
	public class BadgeServices : MobileTAv4.Services.IBadge
    {
        /// <summary>
        /// Intent action used only by IsSupported to probe for launchers that listen for
        /// badge-count broadcasts.
        /// </summary>
        string INTENT_ACTION = "android.intent.action.BADGE_COUNT_UPDATE";
        public void SetBadge(int badgeNumber, string titleForAndroid = null, string contentFormatForAndroid = null)
        {
            // Negative counts change neither the badge nor the notification; zero goes to the
            // clearing branch below.
            if (badgeNumber < 0)
            {
                return;
            }
            try
            {
                var title = string.IsNullOrEmpty(titleForAndroid) ? "Notification" : titleForAndroid;
                var contentFormat = string.IsNullOrEmpty(contentFormatForAndroid) ? "You have {0} notification." : contentFormatForAndroid;
                // Uses the current activity as context, so a foreground activity is needed; any
                // failure, including a null activity, is caught and only logged.
                var context = CrossCurrentActivity.Current.Activity;
                var notificationManager = NotificationManager.FromContext(context);
                if (badgeNumber > 0)
                {
                    CrossBadge.Current.SetBadge(badgeNumber);

                    var intent = new Intent(context, typeof(SplashScreen));
                    // UpdateCurrent refreshes an existing pending intent with request code 0
                    // instead of adding another, and Immutable stops other apps from changing the
                    // intent.
                    PendingIntent pendingIntent = PendingIntent.GetActivity(context, 0, intent, PendingIntentFlags.UpdateCurrent | PendingIntentFlags.Immutable);

                    // With badgeNumber 3 and no format the text reads "You have 3 notification.";
                    // SetNumber also carries the count for launchers that read it from
                    // notifications, and Secret visibility hides the notification on the lock
                    // screen.
                    var notification = new NotificationCompat.Builder(context, "CTA-NOTI_badge")
                    .SetPriority(NotificationCompat.PriorityMin)
                    .SetContentIntent(pendingIntent)
                    .SetContentTitle(title)
                    .SetContentText(string.Format(contentFormat, badgeNumber))
                    .SetSmallIcon(2131165876)
                    .SetColor(Color.ParseColor("#428DE1"))
                    .SetNumber(badgeNumber)
                    .SetVisibility((int)NotificationVisibility.Secret)
                    .SetDefaults((int)NotificationDefaults.All)
                    .Build();

                    // Tag "cta_badge_update" with id 0 names this one notification, so each call
                    // replaces the last and Cancel below removes it.
                    notificationManager.Notify("cta_badge_update", 0, notification);
                }
                else
                {
                    CrossBadge.Current.ClearBadge();
                    notificationManager.Cancel("cta_badge_update", 0);
                }
            }
            catch (Exception exp)
            {
                System.Console.WriteLine("(DEFAULT) unable to set badge: " + exp.Message);
            }
        }

        Bitmap GetBitmapIcon()
        {
            var context = CrossCurrentActivity.Current.Activity;
            var drawable = context.GetDrawable(2131165808);
            var bitmap = Bitmap.CreateBitmap(drawable.IntrinsicWidth, drawable.IntrinsicHeight, Bitmap.Config.Argb8888);
            var canvas = new Canvas(bitmap);
            drawable.SetBounds(0, 0, canvas.Width, canvas.Height);
            drawable.Draw(canvas);
            return bitmap;
        }

        public void ClearBadge()
        {
            SetBadge(0);
        }

        /// <summary>
        /// True when at least one broadcast receiver is registered for the badge intent; a null or
        /// empty result means unsupported.
        /// </summary>
        public bool IsSupported()
        {
            var activety = CrossCurrentActivity.Current.Activity;
            var intent = new Intent(INTENT_ACTION);
            var resolveInfoList = activety.PackageManager.QueryBroadcastReceivers(intent, 0);
            return resolveInfoList != null && resolveInfoList.Count > 0;
        }
    }
}
