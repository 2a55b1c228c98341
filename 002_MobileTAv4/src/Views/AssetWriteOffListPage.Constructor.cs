using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class AssetWriteOffListPage : ContentPage
    {
        public AssetWriteOffListPage()
        {
            InitializeComponent();

            var vm = new AssetWriteOffListPageViewModel();
            vm.OnPushPage += (sender, page) => Navigation.PushAsync(page);
            // The filter goes above the list and the loading overlay above both.
            absLayout.RaiseChild(filter);
            absLayout.RaiseChild(loading_layout);
            BindingContext = vm;
        }
    }
}
