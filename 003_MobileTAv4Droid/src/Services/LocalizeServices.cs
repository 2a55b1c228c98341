using System.Globalization;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(MobileTAv4.Droid.Services.LocalizeServices))]
namespace MobileTAv4.Droid.Services
{
    public class LocalizeServices : MobileTAv4.Services.ILocalize
    {
        /// <summary>
        /// Makes the culture, for example "th-TH", the app's default for .NET and Java formatting.
        /// It completes at once, so a caller may wait on it from the main thread.
        /// </summary>
        public Task SetLocale(string culture)
        {
            var ci = new CultureInfo(culture);
            CultureInfo.DefaultThreadCurrentCulture = ci;
            CultureInfo.DefaultThreadCurrentUICulture = ci;
            CultureInfo.CurrentCulture = ci;
            CultureInfo.CurrentUICulture = ci;
            Java.Util.Locale.Default = new Java.Util.Locale(ci.TwoLetterISOLanguageName);
            return Task.CompletedTask;
        }
    }
}
