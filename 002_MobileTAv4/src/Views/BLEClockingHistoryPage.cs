/*
 * Builds a compiled XAML page that lifts its loading views above the rest of absLayout and binds
 * to a history view model, made either from a log id or from a clocking record with an optional
 * project.
 */
using Xamarin.Forms;
using MobileTAv4.ViewModels;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Xamarin.Forms.Internals;
using zxing = ZXing;
using MobileTAv4.API;

namespace MobileTAv4.Views
{ 
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class BLEClockingHistoryPage : ContentPage
    {
        private BLEClockingHistoryPageViewModel _vm;
        public BLEClockingHistoryPage(string logId)
        {
            InitializeComponent();
            // InitializeComponent must run first to create absLayout and both loading views;
            // raising loading_layout second leaves it topmost.
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            this.BindingContext = _vm = new BLEClockingHistoryPageViewModel(logId);
        }

        public BLEClockingHistoryPage(MobileClockingData mClocking, ProjectData project = null)
        {
            InitializeComponent();
            absLayout.RaiseChild(loading);
            absLayout.RaiseChild(loading_layout);
            this.BindingContext = _vm = new BLEClockingHistoryPageViewModel(mClocking, project);
        }
    }

   
}
