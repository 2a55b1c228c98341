/*
 * Reads and sets screen brightness for shared code. GetBrightness reads the system-wide setting,
 * but SetBrightness only overrides the brightness of the current activity window. A value set here
 * is therefore not what GetBrightness returns afterwards.
 */
using System;
using Android.App;
using Android.Provider;
using Android.Views;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.BrightnessService))]
namespace MobileTAv4.Droid.Services
{
    public class BrightnessService : MobileTAv4.Services.IBrightnessService
    {
        [Obsolete]
        public float GetBrightness()
        {
            // Reads the raw integer system setting, usually 0–255, and scales it to the 0–1 window
            // value that SetBrightness writes.
            return Settings.System.GetInt(MainActivity.thisMainActivity.ContentResolver, "screen_brightness") / 255f;
        }

        [Obsolete]
        public void SetBrightness(float brightness)
        {
            var window = ((Activity)Xamarin.Forms.Forms.Context).Window;
            // The window attributes are copied into a new object and then assigned back, because
            // changes apply only when the Attributes property is set again.
            var attributes = new WindowManagerLayoutParams();
            attributes.CopyFrom(window.Attributes);
            attributes.ScreenBrightness = brightness;
            window.Attributes = attributes;
        }
    }
}
