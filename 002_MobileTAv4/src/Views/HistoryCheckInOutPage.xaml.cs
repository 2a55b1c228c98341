/*
 * Code-behind for a page that lists CheckInOutDataItem records, with a date-range filter and
 * incremental loading. Each handler keeps the view model's date strings in step with
 * App.HistoryCheckInOutStartDate and EndDate, where an empty string pairs with a default DateTime
 * to mean no bound. Search either loads the chosen range or clears both bounds and reloads
 * everything. Tapping a row opens a detail page picked by the record's type, and the last row
 * coming into view asks the view model for the next page.
 */
using System;
using System.Linq;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.ViewModels;
using MobileTAv4.Resources.Language;
using MobileTAv4.API;
using System.Net;
using WebResponse = System.Net.WebResponse;
using System.Data.Common;
using System.Globalization;
using Newtonsoft.Json.Linq;
using ZXing;
using MobileTAv4.Services;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryCheckInOutPage : ContentPage, IMemoryCleaner
    {
        /// <summary>
        /// Also the BindingContext, so every handler reads and writes page state through this one
        /// instance.
        /// </summary>
        HistoryCheckInOutPageViewModel _vm;
        public HistoryCheckInOutPage()
        {
            InitializeComponent();
            BindingContext = _vm = new HistoryCheckInOutPageViewModel();
        }
        private void TapCloseStartDate_Tapped(object sender, EventArgs e)
        {
            _vm.GetStartDate = "";
            // new DateTime() is DateTime.MinValue, stored app-wide as the "no start date" marker.
            App.HistoryCheckInOutStartDate = new DateTime();
        }
        private void TapCloseEndDate_Tapped(object sender, EventArgs e)
        {
            _vm.GetEndDate = "";
            App.HistoryCheckInOutEndDate = new DateTime();
        }
        private void LstCheckInOut_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            _vm.IsLoading = true;
            // Clearing the selection lets the same row be tapped again.
            lstCheckInOut.SelectedItem = null;

            var selectedItem = e.Item as CheckInOutDataItem;
            if (selectedItem == null)
                return;

            // Null when the project list is not loaded or has no matching code; the detail page
            // then receives null.
            ProjectData project = _vm.ProjectDatas == null ? null : _vm.ProjectDatas.FirstOrDefault(x => x.projectCode == selectedItem.ProjectCode);
            
            // Rows of any type other than mobile, beacon or wifi open no page.
            if (selectedItem.en.type == "mobile")
            {
                Navigation.PushAsync(new CheckInOutPage(selectedItem.en, _vm.PresetAreaDatas, project));
            }
            else if (selectedItem.en.type == "beacon" || selectedItem.en.type == "wifi")
            {
                Navigation.PushAsync(new BLEClockingHistoryPage(selectedItem.en, project));
            }
            _vm.IsLoading = false;
        }
        private void btnSearch_Clicked(object sender, EventArgs e)
        {
            // Only when both picker texts are filled is the range saved and searched; otherwise
            // both bounds are reset.
            if (dpStartDate.Text != "" && dpEndDate.Text != "")
            {
                App.HistoryCheckInOutStartDate = _vm.StartDate;
                App.HistoryCheckInOutEndDate = _vm.EndDate;

                _vm.filterIcon = "DataClearFiltersicon.png";
                _vm.ButtonSearch_ClickedEvent();
            }
            else
            {
                App.HistoryCheckInOutStartDate = new DateTime();
                App.HistoryCheckInOutEndDate = new DateTime();
                _vm.filterIcon = "DataFilledFiltericon.png";
                // Empty date strings request the unfiltered history.
                _vm.GetCheckInOutHistory(false, "", "", false, false);
            }

            _vm.ShowFilter = false;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        public void CleanupPage()
        {
            // Cleanup here consists only of forcing a garbage collection.
            GC.Collect();
        }
        private void FilterBackground_Tapped(object sender, EventArgs e)
        {
            _vm.ShowFilter = false;
        }
        private void TapStartDate_Tapped(object sender, EventArgs e)
        {
            // The first tap fills the empty start text from StartDate. If the end is still empty
            // too, it is set to the same day, so picking only a start yields a one-day range.
            if (_vm.GetStartDate == "")
            {
                _vm.GetStartDate = Utility.ToDateFormat(_vm.StartDate);
                App.HistoryCheckInOutStartDate = _vm.StartDate;
                if (_vm.GetEndDate == "")
                {
                    _vm.EndDate = _vm.StartDate;
                    _vm.GetEndDate = Utility.ToDateFormat(_vm.EndDate);
                    App.HistoryCheckInOutEndDate = _vm.EndDate;
                }
            }
            // Focus is moved to the start date control whether or not the text was just filled.
            startDate.Focus();
        }
        private void TapEndDate_Tapped(object sender, EventArgs e)
        {
            if (_vm.GetEndDate == "")
            {
                _vm.GetEndDate = Utility.ToDateFormat(_vm.EndDate);
                App.HistoryCheckInOutEndDate = _vm.EndDate;
            }
            endDate.Focus();
        }
        private void LstCheckInOut_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var currentItem = (CheckInOutDataItem)e.Item;
            var lastItem = _vm.CheckInOutList[_vm.CheckInOutList.Count - 1];
            // Paging fires only when the last row appears and the list holds at least one full
            // request's rows. With 20 rows per request, 20 loaded rows trigger it; 15 rows mean
            // the history is exhausted. It also requires no load or refresh in progress and a
            // nonzero CheckCount.
            if (currentItem == lastItem && _vm.CheckInOutList.Count >= _vm._rowOfRequestDataOnce && !_vm.IsLoading && _vm.CheckCount != 0 && !_vm.IsRefreshing)
            {
                if (_vm.IsFilter)
                {
                    // The en-US culture fixes the digits and calendar of the yyyyMMddHHmmss
                    // strings regardless of device locale.
                    _vm.GetCheckInOutHistory(true, _vm.StartDate.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")), _vm.EndDate.ToString("yyyyMMddHHmmss", new CultureInfo("en-US")), false, false);
                    return;
                }
                _vm.GetCheckInOutHistory(true, "", "", false, false);
            }
        }
    }
}
