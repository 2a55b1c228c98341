using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Plugin.Clipboard;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetReturnDetailPage : ContentPage
    {
	}
}
