/*
 * Code-behind for a compiled XAML page that only loads its layout and, through IMemoryCleaner,
 * forces a garbage collection when cleanup is requested.
 */
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using MobileTAv4.Resources.Language;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OvertimePage : ContentPage, IMemoryCleaner
    {
        public OvertimePage()
        {
            InitializeComponent();
        }

        public void CleanupPage()
        {
            // Runs a blocking collection of all generations; nothing on the page is released
            // first.
            System.GC.Collect();
        }
    }
}
