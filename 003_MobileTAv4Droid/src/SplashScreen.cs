using Android.App;
using Android.Content;
using Android.OS;

namespace MobileTAv4.Droid
{
    /// <summary>
    /// Opened by the badge notification (BadgeServices): brings up the main activity and closes.
    /// </summary>
    [Activity(NoHistory = true)]
    public class SplashScreen : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            StartActivity(new Intent(this, typeof(MainActivity)));
            Finish();
        }
    }
}
