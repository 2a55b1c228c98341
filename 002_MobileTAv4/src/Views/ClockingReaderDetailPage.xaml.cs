/*
 * Shows one ClockingData record by binding it through a view model, keeping the loading overlay
 * above the page content, and implementing IMemoryCleaner.
 */
using System;
using MobileTAv4.API;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Services;


namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClockingReaderDetailPage : ContentPage, IMemoryCleaner
    {
        private ClockingReaderDetailPageViewModel _vm;

        public ClockingReaderDetailPage(ClockingData cData)
        {
            InitializeComponent();

            // Move loaded indicator to front
            absLayout.RaiseChild(loading);
            // RaiseChild puts a child on top, so loading_layout, raised last, sits above loading.
            absLayout.RaiseChild(loading_layout);
            // The same view model is kept in _vm and used as the binding source.
            BindingContext = _vm = new ClockingReaderDetailPageViewModel(cData);
        }
        public void CleanupPage()
        {
            // Forces a garbage collection; nothing here releases _vm or the binding.
            GC.Collect();
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
