/*
 * Maps a font weight or style to the family string the running platform expects. It chooses Athiti
 * when the app language begins with "th" and Roboto otherwise. On Android the value is the bundled
 * file name, then "#", then the family; on iOS it is the bare font name. Each property checks
 * _disableCustomFont first and returns an empty string while that flag is true, before the
 * language or platform is read. On platforms other than Android and iOS, every property except
 * Italic returns an empty string.
 */
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public class FontSelector
    {
        /// <summary>
        /// Master switch tested at the top of each getter. While it is true, callers get
        /// string.Empty and no language or platform lookup happens.
        /// </summary>
        private static bool _disableCustomFont = true;

        public static string Light
        {
            get
            {
                if (_disableCustomFont)
                    return string.Empty;

                var font = string.Empty;
                // The language is matched by prefix, so both "th-TH" and plain "th" pick Athiti.
                // If GetLang returned null, StartsWith would throw a NullReferenceException here.
                if (App.GetLang().StartsWith("th"))
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            // Light's Android family is "Athiti Light", while Regular and Bold
                            // share the family "Athiti" and differ only in the file they name.
                            font = "Athiti-Light.ttf#Athiti Light";
                            break;
                        case Device.iOS:
                            font = "Athiti-Light";
                            break;
                    }
                }
                else
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Roboto-Light.ttf#Roboto Light";
                            break;
                        case Device.iOS:
                            font = "Roboto-Light";
                            break;
                    }
                }
                // font starts out empty, so a platform that matches neither switch arm returns
                // string.Empty.
                return font;
            }
        }

        /// <summary>
        /// Uses the same language and platform lookup as Light, but with the Regular font files.
        /// </summary>
        public static string Regular
        {
            get
            {
                if (_disableCustomFont)
                    return string.Empty;

                var font = string.Empty;
                if (App.GetLang().StartsWith("th"))
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Athiti-Regular.ttf#Athiti";
                            break;
                        case Device.iOS:
                            font = "Athiti-Regular";
                            break;
                    }
                }
                else
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Roboto-Regular.ttf#Roboto";
                            break;
                        case Device.iOS:
                            font = "Roboto-Regular";
                            break;
                    }
                }
                return font;
            }
        }

        public static string Bold
        {
            get
            {
                if (_disableCustomFont)
                    return string.Empty;

                var font = string.Empty;
                if (App.GetLang().StartsWith("th"))
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            // On Android, Bold names the Bold file but keeps the same "#Athiti" or
                            // "#Roboto" family suffix as Regular.
                            font = "Athiti-Bold.ttf#Athiti";
                            break;
                        case Device.iOS:
                            font = "Athiti-Bold";
                            break;
                    }
                }
                else
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Roboto-Bold.ttf#Roboto";
                            break;
                        case Device.iOS:
                            font = "Roboto-Bold";
                            break;
                    }
                }
                return font;
            }
        }

        /// <summary>
        /// Same as Bold, except the Android value is only the file name, for example
        /// "Roboto-Bold.ttf" instead of "Roboto-Bold.ttf#Roboto". The iOS values match Bold.
        /// </summary>
        public static string BoldNoHash
        {
            get
            {
                if (_disableCustomFont)
                    return string.Empty;

                var font = string.Empty;
                if (App.GetLang().StartsWith("th"))
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Athiti-Bold.ttf";
                            break;
                        case Device.iOS:
                            font = "Athiti-Bold";
                            break;
                    }
                }
                else
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Roboto-Bold.ttf";
                            break;
                        case Device.iOS:
                            font = "Roboto-Bold";
                            break;
                    }
                }
                return font;
            }
        }

        /// <summary>
        /// Returns the bare bold font name on both platforms, with no extension and no family
        /// suffix, so Android gets the same string as iOS, for example "Athiti-Bold".
        /// </summary>
        public static string BoldNoExt
        {
            get
            {
                if (_disableCustomFont)
                    return string.Empty;

                var font = string.Empty;
                if (App.GetLang().StartsWith("th"))
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Athiti-Bold";
                            break;
                        case Device.iOS:
                            font = "Athiti-Bold";
                            break;
                    }
                }
                else
                {
                    switch (Device.RuntimePlatform)
                    {
                        case Device.Android:
                            font = "Roboto-Bold";
                            break;
                        case Device.iOS:
                            font = "Roboto-Bold";
                            break;
                    }
                }
                return font;
            }
        }

        /// <summary>
        /// Italic ignores the language and always uses Roboto, so Thai text gets no Athiti italic.
        /// </summary>
        public static string Italic
        {
            get
            {
                if (_disableCustomFont)
                    return string.Empty;

                switch (Device.RuntimePlatform)
                {
                    case Device.Android:
                        return "Roboto-Italic.ttf#Roboto";
                    case Device.iOS:
                        return "Roboto-Italic";
                    // Unlike the other properties, an unlisted platform falls back to the Android
                    // file-and-family form instead of an empty string.
                    default:
                        return "Roboto-Italic.ttf#Roboto";
                }
            }
        }
    }
}
