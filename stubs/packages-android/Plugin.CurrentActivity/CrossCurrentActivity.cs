// Stand-in for Plugin.CurrentActivity (package Plugin.CurrentActivity, not served here): the activity
// the app is showing and the application context, set by the launcher activity's Init.
using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        Activity Activity { get; set; }
        Context AppContext { get; }
        void Init(Activity activity, Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        static readonly Lazy<ICurrentActivity> implementation = new Lazy<ICurrentActivity>(() => new CurrentActivityImplementation());

        public static ICurrentActivity Current => implementation.Value;
    }

    public class CurrentActivityImplementation : ICurrentActivity
    {
        public Activity Activity { get; set; }

        public Context AppContext { get; private set; }

        public void Init(Activity activity, Bundle bundle)
        {
            Activity = activity;
            AppContext = activity.ApplicationContext;
        }
    }
}
