using MobileTAv4.Views.CloudERP;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Controllers;
using static MobileTAv4.Models.PersonalUse.MarkerLocationDetail;
using MobileTAv4.Models.Common;
using static MobileTAv4.CultureHelper;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetTransferListPage : ContentPage
    {

    }
}
