// Stands in for the AndroidX libraries as 003 calls them: NotificationCompat.Builder
// (AndroidX.Core.App) and ViewCompat.SetElevation (AndroidX.Core.View).
using Android.App;
using Android.Content;

namespace AndroidX.Core.App
{
    public static class NotificationCompat
    {
        public const int PriorityMin = -2;
        public const int PriorityLow = -1;
        public const int PriorityDefault = 0;
        public const int PriorityHigh = 1;

        public class Builder : Java.Lang.Object
        {
            readonly Notification _n = new Notification();

            public Builder(Context context, string channelId)
            {
                _n.ChannelId = channelId;
            }

            public Builder SetPriority(int pri) { _n.Priority = pri; return this; }
            public Builder SetContentIntent(PendingIntent intent) { _n.ContentIntent = intent; return this; }
            public Builder SetContentTitle(string title) { _n.Title = title; return this; }
            public Builder SetContentText(string text) { _n.Text = text; return this; }
            public Builder SetSmallIcon(int icon) { _n.Icon = icon; return this; }
            public Builder SetColor(int argb) { _n.Color = argb; return this; }
            public Builder SetNumber(int number) { _n.Number = number; return this; }
            public Builder SetVisibility(int visibility) { _n.Visibility = visibility; return this; }
            public Builder SetDefaults(int defaults) { _n.Defaults = defaults; return this; }

            /// <summary>
            /// Returns the one object this builder fills, so later setters still change it;
            /// AndroidX makes a new Notification on each Build.
            /// </summary>
            public Notification Build() => _n;
        }
    }
}

namespace AndroidX.Core.View
{
    public static class ViewCompat
    {
        public static void SetElevation(Android.Views.View view, float elevation) => view.Elevation = elevation;
    }
}
