/*
 * Page whose constructor only loads the XAML-defined layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    public partial class TestLoading : ContentPage
    {
        public TestLoading()
        {
            InitializeComponent();
        }
    }
}
