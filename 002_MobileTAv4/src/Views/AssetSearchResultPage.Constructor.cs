using CloudTAAPIv4.Models;
using MobileTAv4.Resources;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetSearchResultPage : ContentPage
    {
        public AssetSearchResultPage() : this(false)
        {
            // The readOnly constructor builds the XAML tree and sets the view model, whose
            // ClickedAssetCommannd row taps invoke.
        }
    }
}
