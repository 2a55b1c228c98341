/*
 * Builds the page from its XAML, brings two loading views in front of the layout's other children,
 * then binds the page to a view model made from the employee id and datetime.
 */
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class QRCodeClockingDetailPage : ContentPage
    {
        QRCodeClockingDetailPageViewModel _vm = null;
        public QRCodeClockingDetailPage(string employeeId, string datetime)
        {
            InitializeComponent();
            // Each RaiseChild moves a view to the top of absLayout's drawing order, so
            // loading_layout, raised second, ends up in front of loading.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            BindingContext = _vm = new QRCodeClockingDetailPageViewModel(employeeId, datetime);
        }
    }
}
