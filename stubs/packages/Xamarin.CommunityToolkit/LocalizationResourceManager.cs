// Stand-in for Xamarin.CommunityToolkit's LocalizationResourceManager (package Xamarin.CommunityToolkit,
// not served here). Setting CurrentCulture really switches the thread cultures and raises PropertyChanged.
using System.ComponentModel;
using System.Globalization;
using System.Resources;
using System.Threading;

namespace Xamarin.CommunityToolkit.Helpers
{
    public class LocalizationResourceManager : INotifyPropertyChanged
    {
        static readonly LocalizationResourceManager current = new LocalizationResourceManager();

        ResourceManager resourceManager;
        CultureInfo currentCulture = Thread.CurrentThread.CurrentUICulture;

        LocalizationResourceManager()
        {
        }

        public static LocalizationResourceManager Current => current;

        public event PropertyChangedEventHandler PropertyChanged;

        public void Init(ResourceManager resource) => resourceManager = resource;

        public void Init(ResourceManager resource, CultureInfo initialCulture)
        {
            CurrentCulture = initialCulture;
            Init(resource);
        }

        public string GetValue(string text) => resourceManager?.GetString(text, CurrentCulture);

        public string this[string text] => GetValue(text);

        public CultureInfo CurrentCulture
        {
            get => currentCulture;
            set
            {
                currentCulture = value;
                Thread.CurrentThread.CurrentCulture = value;
                Thread.CurrentThread.CurrentUICulture = value;
                CultureInfo.DefaultThreadCurrentCulture = value;
                CultureInfo.DefaultThreadCurrentUICulture = value;
                Invalidate();
            }
        }

        public void Invalidate() => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(null));
    }
}
