using MobileTAv4.ViewModels;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnDetailPage:ContentPage
    {
    }
}
