/*
 * Tells shared code whether the device plays animations by reading Android's animator duration
 * scale, where zero means animations are off. The global setting is tried first, then the system
 * setting, and if both reads throw the answer is true.
 */
using Android.App;
using Android.Provider;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.AnimationServices))]
namespace MobileTAv4.Droid.Services
{
    /// <summary>
    /// Keeps every member through linking, because the class is only created by reflection through
    /// the Xamarin.Forms dependency registration above.
    /// </summary>
    [Android.Runtime.Preserve(AllMembers = true)]
    public class AnimationServices : MobileTAv4.Services.IAnimation
    {
        public bool IsAnimationEnable()
        {
            var resolver = Application.Context.ContentResolver;
            try
            {
                // The default of 1 applies when the setting is absent, so a missing value counts
                // as enabled.
                var animationDuration = Settings.Global.GetFloat(resolver, Settings.Global.AnimatorDurationScale, 1);
                return animationDuration > 0;
            }
            catch 
            {
                try
                {
                    var animationDuration = Settings.System.GetFloat(resolver, Settings.System.AnimatorDurationScale, 1);
                    return animationDuration > 0;
                }
                catch
                {
                    return true;
                }
            }
        }

    }
}
