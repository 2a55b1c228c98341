// Stand-in for XLabs.Platform.Device.AndroidDevice (the Android part of package XLabs.Platform, not
// served here): the device the launcher activity registers with the XLabs resolver, its display read
// from the Android display metrics.
using Android.App;
using Android.Util;

namespace XLabs.Platform.Device
{
    public class AndroidDevice : IDevice
    {
        static AndroidDevice _current;

        AndroidDevice()
        {
            DisplayMetrics metrics = Application.Context.Resources.DisplayMetrics;
            Display = new Display(metrics.HeightPixels, metrics.WidthPixels, metrics.Xdpi, metrics.Ydpi, metrics.Density);
        }

        public static IDevice CurrentDevice => _current ?? (_current = new AndroidDevice());

        public IDisplay Display { get; }
    }
}
