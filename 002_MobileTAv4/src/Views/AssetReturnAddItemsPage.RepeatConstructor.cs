/*
 * Constructs the asset-return add-items page; its constructor does nothing but load the layout
 * declared in the page's XAML.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using XLabs.Ioc;
using XLabs.Platform.Device;
using XLabs.Platform.Services;
using XLabs.Platform.Services.Geolocation;
using Plugin.DeviceInfo;
using ZXing.Net.Mobile.Forms;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.ObjectModel;
using Xamarin.CommunityToolkit.Effects;
using CarouselView.FormsPlugin.Abstractions;
using Plugin.FirebasePushNotification;
using Newtonsoft.Json;
using static MobileTAv4.ConstantApp;
using FFImageLoading.Forms;
using MobileTAv4.Models.CyraRo;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnAddItemsPage : ContentPage
    {
        public AssetReturnAddItemsPage()
        {
            // This call creates the controls declared in XAML and fills their named fields, so any
            // code touching those fields must come after it, or the fields are still null.
            InitializeComponent();
        }        
    }
}
