using MobileTAv4.Handles;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Plugin.Clipboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnDetailPage : ContentPage
    {
	}
}
