// Stands in for Android.Net, Android.Net.Http and Android.Net.Wifi of Mono.Android: Uri (a parsed
// string), SslError and the Wi-Fi connection info.
namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string _value;

        Uri(string value)
        {
            _value = value;
        }

        public static Uri Parse(string uriString) => new Uri(uriString);

        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);

        public override string ToString() => _value;
    }
}

namespace Android.Net.Http
{
    public class SslError : Java.Lang.Object
    {
        public SslError(int primaryError)
        {
            PrimaryError = primaryError;
        }

        public int PrimaryError { get; }
    }
}

namespace Android.Net.Wifi
{
    public class WifiInfo : Java.Lang.Object
    {
        public string SSID { get; internal set; }
        public string BSSID { get; internal set; }
        /// <summary>-1 when no network is connected.</summary>
        public int NetworkId { get; internal set; }
    }

    /// <summary>
    /// The stand-in device is on the Wi-Fi named by ANDROID_WIFI_SSID (default AndroidWifi, as on the
    /// emulator) with access point ANDROID_WIFI_BSSID; ANDROID_WIFI_SSID set empty means no Wi-Fi.
    /// </summary>
    public class WifiManager : Java.Lang.Object
    {
        public WifiInfo ConnectionInfo
        {
            get
            {
                var ssid = global::System.Environment.GetEnvironmentVariable("ANDROID_WIFI_SSID") ?? "AndroidWifi";
                if (ssid.Length == 0)
                    return new WifiInfo { SSID = "<unknown ssid>", BSSID = "02:00:00:00:00:00", NetworkId = -1 };
                return new WifiInfo
                {
                    SSID = "\"" + ssid + "\"",
                    BSSID = global::System.Environment.GetEnvironmentVariable("ANDROID_WIFI_BSSID") ?? "00:13:10:85:fe:01",
                    NetworkId = 0,
                };
            }
        }
    }
}
