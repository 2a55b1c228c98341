/*
 * Shows a detail page for one employee and time value, with loading views kept above the other
 * content and bindings served by a view model built from both arguments.
 */
using MobileTAv4.ViewModels;
using Xamarin.CommunityToolkit.Effects;
using MobileTAv4.Resources.Language;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FaceClockingDetailPage : ContentPage
    {
        FaceClockingDetailPageViewModel _vm;

        public FaceClockingDetailPage(string employeeId, string datetime)
        {
            InitializeComponent();
            // RaiseChild moves a view to the top of the layout's drawing order, so raising
            // loading_layout second leaves it above loading.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);

            // The same view model is kept in _vm and used for the page's bindings.
            BindingContext = _vm = new FaceClockingDetailPageViewModel(employeeId, datetime);
        }
    }
}
