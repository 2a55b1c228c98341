using MobileTAv4.Models;
using MobileTAv4.Services;
using Plugin.FirebasePushNotification;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class DeviceClockingDetailPage : ContentPage, IPageManager
    {
    }
}
