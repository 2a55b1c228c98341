/*
 * Gives the page a parameterless constructor that does nothing but load its compiled XAML layout.
 */
using Newtonsoft.Json;
using MobileTAv4.LoginPage;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Models.MD;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetWriteOffGroupAddItemPage : ContentPage
    {
        public AssetWriteOffGroupAddItemPage ()
		{
			// Controls named in the XAML stay null until this call creates them.
			InitializeComponent();



		}
    }
}
