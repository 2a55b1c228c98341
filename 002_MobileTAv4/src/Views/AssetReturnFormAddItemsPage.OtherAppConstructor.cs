/*
 * Builds this page from its compiled XAML and focuses the asset code entry when HasSoftInput is
 * true.
 */
using CloudTAv4.Managers;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels.Ic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetReturnFormAddItemsPage : ContentPage
    {
        public AssetReturnFormAddItemsPage()
        {
            InitializeComponent();
            // Runs after InitializeComponent, because AssetCodeEntry is only assigned once the
            // XAML loads.
            if (HasSoftInput)
                AssetCodeEntry.Focus();
        }
    }
}
