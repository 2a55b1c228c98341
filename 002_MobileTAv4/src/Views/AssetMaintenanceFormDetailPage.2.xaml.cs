using CloudTAAPIv4.Entities;
using CloudTAAPIv4.Utils;
using ContextMenu;
using ContextMenu.Abstractions;
using MobileTAv4.AppCode;
using MobileTAv4.ViewModels;
using MobileTAv4.Views.Popup;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AssetMaintenanceFormDetailPage : ContentPage
	{

	}
}
