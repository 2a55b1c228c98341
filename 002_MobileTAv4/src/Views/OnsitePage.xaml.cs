using FFImageLoading;
using FFImageLoading.Transformations;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Plugin.DeviceInfo;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnsitePage : ContentPage, IMemoryCleaner
    {
        public OnsitePage()
        {
            InitializeComponent();
        }


        public void CleanupPage()
        {
            System.GC.Collect();
        }
    }
}
