using Plugin.FirebasePushNotification;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetReturnFormDetailPage : ContentPage
    {
    }
}
