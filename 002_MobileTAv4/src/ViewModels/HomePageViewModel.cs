/*
 * Code-behind for a XAML-compiled content page whose constructor only builds the markup-defined
 * controls through InitializeComponent, with a private view-model slot declared alongside.
 */
using MobileTAv4.Resources;
using MobileTAv4.Views;
using PanCardView.EventArgs;
using Xamarin.CommunityToolkit.Effects;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.ViewModels
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
    {
        HomePageViewModel _vm { get; set; }

        public HomePage()
        {
            InitializeComponent();
        }
    }
}
