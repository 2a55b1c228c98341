/*
 * Builds the asset return list page from its XAML, then copies the view model's title and binding
 * context onto the named elements.
 */
using CloudTAAPIv4.Service;
using ContextMenu;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.ViewModels;
using Plugin.FirebasePushNotification;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class AssetReturnListPage : ContentPage
	{
		public AssetReturnListPage()
		{
			InitializeComponent();

			// Runs after InitializeComponent; a BindingContext of any other type makes this cast
			// throw, and a null one fails on PageTitle.
			contentPage.Title = ((AssetReturnListPageViewModel)this.BindingContext).PageTitle;
			contentPage.BindingContext = this.BindingContext;

			loading_layout.BindingContext = this.BindingContext;
		}
	}
}
