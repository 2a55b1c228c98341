/*
 * Code-behind for a compiled XAML page that builds its layout and binds it to a new asset counting
 * list view model.
 */
using CloudTAAPIv4;
using MobileTAv4.Resources;
using MobileTAv4.ViewModels;
using Plugin.Media.Abstractions;
using ZXing.Mobile;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;


namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetCountingPage : ContentPage
    {
        public AssetCountingPage()
        {
            InitializeComponent();

            // Each constructed page gets its own new view model instance, and the page's XAML
            // bindings resolve against it.
            this.BindingContext = new AssetCountingListPageViewModel();
        }
    }
}
