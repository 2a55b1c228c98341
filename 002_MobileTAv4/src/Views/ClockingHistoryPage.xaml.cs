/*
 * Code-behind for the clocking history page: the constructor creates the view model, subscribes to
 * its events so it can clear the start and end date pickers and push pages, then sets it as the
 * binding context. Appearing list items go to the view model while it is not loading, and
 * IPageManager exposes its loading flag.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Resources;
using MobileTAv4.Models;
using MobileTAv4.ViewModels;
using MobileTAv4.Services;


namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ClockingHistoryPage : ContentPage, IPageManager
    {
        public ClockingHistoryPage()
        {
            InitializeComponent();

            absLayout.RaiseChild(filter_layout);
            // Raising loading after filter_layout puts the loading view above the filter layout
            // too.
            absLayout.RaiseChild(loading);

            var vm = new ClockingHistoryPageViewModel();

            vm.PickerFromCleared += ClockingHistoryPageViewModel_PickerFromCleared;
            vm.PickerToCleared += ClockingHistoryPageViewModel_PickerToCleared;
            vm.Navigated += ClockingHistoryPageViewModel_Navigated;

            // On iOS the selected value is committed only when the picker is dismissed, not while
            // scrolling.
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(startDate, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);
            Xamarin.Forms.PlatformConfiguration.iOSSpecific.Picker.SetUpdateMode(endDate, Xamarin.Forms.PlatformConfiguration.iOSSpecific.UpdateMode.WhenFinished);

            BindingContext = vm;
        }

        private void ClockingHistoryPageViewModel_PickerToCleared(object sender, EventArgs e)
        {
            endDate.CleanDate();
        }

        private void ClockingHistoryPageViewModel_PickerFromCleared(object sender, EventArgs e)
        {
            startDate.CleanDate();
        }

        private void ClockingHistoryPageViewModel_Navigated(object sender, Page e)
        {
            // Not awaited; if Navigation is null, nothing is pushed.
            Navigation?.PushAsync(e);
        }

        private void LstCheckInOut_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            // Items are ignored unless this view model is the context, it is not loading, and the
            // item is a ClockingHistoryBindingDTO.
            if (!(BindingContext is ClockingHistoryPageViewModel vm)) return;

            if (!vm.IsLoading)
            {
                if (e.Item is ClockingHistoryBindingDTO model)
                {
                    vm.ItemAppearing(model);
                }
            }
        }

        public bool IsPageLoading()
        {
            // False when the binding context is not this view model.
            return (BindingContext is ClockingHistoryPageViewModel vm) && vm.IsLoading;
        }

        public void SetPageLoading(bool flag)
        {
            if (!(BindingContext is ClockingHistoryPageViewModel vm)) return;

            vm.IsLoading = flag;
        }
    }
}
