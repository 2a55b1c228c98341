/*
 * Page constructor that lifts the loading indicator and its layout to the front of the absolute
 * layout and blanks the title.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPage : ContentPage
    {
        public LoadingPage()
        {
            InitializeComponent();

            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);

            this.Title = "";

        }
    }
}
