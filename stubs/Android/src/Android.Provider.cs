// Stands in for Android.Provider.Settings of Mono.Android: the system and global settings 003 reads,
// with the stand-in device's values (brightness 128 of 255, animations at normal speed).
using System.Collections.Generic;
using Android.Content;

namespace Android.Provider
{
    public static class Settings
    {
        public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS";

        /// <summary>
        /// Only these two settings exist here, and every ContentResolver argument is ignored; a
        /// real device has many more settings.
        /// </summary>
        static readonly Dictionary<string, string> Values = new Dictionary<string, string>
        {
            ["screen_brightness"] = "128",
            ["animator_duration_scale"] = "1.0",
        };

        static string Get(string name)
        {
            lock (Values)
                return Values.TryGetValue(name, out var v) ? v : null;
        }

        public class SettingNotFoundException : global::System.Exception
        {
            public SettingNotFoundException(string name) : base(name)
            {
            }
        }

        public static class System
        {
            public const string AnimatorDurationScale = "animator_duration_scale";
            public const string ScreenBrightness = "screen_brightness";

            public static int GetInt(ContentResolver cr, string name)
                => int.Parse(Get(name) ?? throw new SettingNotFoundException(name), global::System.Globalization.CultureInfo.InvariantCulture);

            public static float GetFloat(ContentResolver cr, string name, float def)
                => Get(name) is string v ? float.Parse(v, global::System.Globalization.CultureInfo.InvariantCulture) : def;
        }

        public static class Global
        {
            public const string AnimatorDurationScale = "animator_duration_scale";

            public static float GetFloat(ContentResolver cr, string name, float def) => System.GetFloat(cr, name, def);
        }
    }
}
