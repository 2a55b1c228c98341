using MobileTAv4.Helpers;
using MobileTAv4.ViewModels;
using Plugin.Geolocator;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetTransferDetailPage : ContentPage
    {
    }
}
