using ContextMenu;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetMaintenanceFormDetailPage : ContentPage
	{

	}
}
