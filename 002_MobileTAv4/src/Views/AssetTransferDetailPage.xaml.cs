/*
 * Xamarin.Forms page with no code-behind logic beyond loading its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;


namespace MobileTAv4.Views
{
	public partial class AssetTransferDetailPage : ContentPage
	{
		public AssetTransferDetailPage ()
		{
			// Builds the controls declared in the paired XAML.
			InitializeComponent ();
		}
	}
}
