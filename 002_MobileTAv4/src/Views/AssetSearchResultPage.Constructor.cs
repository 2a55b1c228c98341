using CloudTAAPIv4.Models;
using MobileTAv4.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetSearchResultPage : ContentPage
    {
        public AssetSearchResultPage()
        {
            // Builds the XAML tree; row taps invoke ClickedAssetCommannd on the page's
            // BindingContext.
            InitializeComponent();
        }
    }
}
