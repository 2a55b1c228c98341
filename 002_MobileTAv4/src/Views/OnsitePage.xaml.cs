using FFImageLoading;
using FFImageLoading.Transformations;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using MobileTAv4.Utilities;
using MobileTAv4.Utilities.Helpers;
using MobileTAv4.ViewModels;
using MobileTAv4.ViewModels.Onsite;
using Plugin.DeviceInfo;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;
using LanguageResource = MobileTAv4.Resources.Languages.Resource;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OnsitePage : ContentPage, IMemoryCleaner
    {
    }
}
