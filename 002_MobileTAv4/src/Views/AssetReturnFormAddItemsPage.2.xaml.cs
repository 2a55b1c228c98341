using MobileTAv4.ViewModels;
using MobileTAv4.ViewModels.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnFormAddItemsPage : ContentPage
    {
    }
}
