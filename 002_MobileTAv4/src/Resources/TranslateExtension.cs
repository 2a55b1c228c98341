/*
 * Looks up localized strings in the app's resource file, for XAML markup and for code through Get.
 * The culture is fixed when the extension is created, using only the language part of
 * App.GetLang(). A missing key falls back to the key text itself.
 */
using System;
using System.Globalization;
using System.Reflection;
using System.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Resources
{

    /// <summary>
    /// Makes Text the content property, so markup can give the key without naming Text.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        CultureInfo ci;
        const string ResourceId = "MobileTAv4.Resources.AppResource";

        public TranslateExtension()
        {
            string lang = App.GetLang();
            if (!string.IsNullOrEmpty(lang))
            {
                // Only the part before the first hyphen is used, so zh-TW becomes zh; with no
                // language set the culture is en.
                ci = new CultureInfo(lang.Split('-')[0]);
            }
            else
            {
                ci = new CultureInfo("en");
            }
        }

        public string Text { get; set; }

        /// <summary>
        /// The text of the key in the app's current language, as the markup gives it.
        /// </summary>
        public static string Get(string key)
        {
            // Passes a null service provider, which ProvideValue never reads.
            return (string)new TranslateExtension { Text = key }.ProvideValue(null);
        }

        public object ProvideValue(IServiceProvider serviceProvider)
        {

            // A null key yields an empty string instead of an error.
            if (Text == null)
                return "";

            ResourceManager resmgr = new ResourceManager(ResourceId, typeof(TranslateExtension).GetTypeInfo().Assembly);

            string result = resmgr.GetString(Text, ci);
            // An unknown key falls back to the key text, so a missing translation shows the key
            // instead of a blank.
            if (result == null)
            {
                result = Text;
            }
            return result;
        }
    }
}
