/*
 * Code-behind for a page that lists past requests and can filter them by a date range. The view
 * model holds the list, the dates and their display text. The page copies the chosen dates into
 * App.HistoryRequestStartDate and App.HistoryRequestEndDate so they are kept outside this page.
 * Tapping a row opens its detail page. When the last row of a list of at least 20 comes into view,
 * the page asks the view model for more rows, passing the date range only while a filter is
 * active.
 */
using MobileTAv4.Helpers;
using MobileTAv4.API;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using System;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static Xamarin.Forms.Button;
using MobileTAv4.Converters;
using static Xamarin.Essentials.Permissions;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AOTHistoryReqPage : ContentPage, IMemoryCleaner
    {
        public bool IsInitail { get => _IsInitial; set => _IsInitial = value; }
        public bool IsCancelAction { get => _IsCancelAction; set => _IsCancelAction = value; }

        private bool _IsInitial;
        private bool _IsCancelAction;
        private AOTHistoryReqPageViewModel _vm;

        public AOTHistoryReqPage()
        {
            InitializeComponent();
            BindingContext = _vm = new AOTHistoryReqPageViewModel();
        }

        private void TapCloseStartDate_Tapped(object sender, EventArgs e)
        {
            _vm.GetStartDate = "";
            // default(DateTime) stands for "no date" in the App-level value, matching the cleared
            // display text.
            App.HistoryRequestStartDate = default(DateTime);
        }

        private void TapCloseEndDate_Tapped(object sender, EventArgs e)
        {
            _vm.GetEndDate = "";
            App.HistoryRequestEndDate = default(DateTime);
        }

        private async void lstRequest_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            _vm.IsLoading = true;
            // Clearing the selection lets the same row be tapped again later.
            lstRequest.SelectedItem = null;
            var item = e.Item as AOTReqHistoryDataItem;
            // The detail page gets the log id, the lowercase type, the flow id and the flow type
            // of the tapped item; IsLoading stays true until the push has finished.
            await Navigation.PushAsync(new AOTHistoryReqDetailPage(((AttendanceData)item.selectedItem).LogDetailId, ((AttendanceData)item.selectedItem).TypeLowercase, true, item.selectedItem.flowId, item.selectedItem.flowType));
            _vm.IsLoading = false;
        }

        private void btnSearch_Clicked(object sender, EventArgs e)
        {
            IsCancelAction = false;
            // Filtering needs both date fields to be non-empty; otherwise the dates are reset and
            // the unfiltered history is reloaded with empty date strings.
            if (dpStartDate.Text != "" && dpEndDate.Text != "")
            {
                _vm.filterIcon = "DataClearFiltersicon.png";
                App.HistoryRequestStartDate = _vm.StartDate;
                App.HistoryRequestEndDate = _vm.EndDate;
                _vm.btnSearch_ClickedEvent();
                // IsCancelAction becomes true only after a filtered search has run.
                IsCancelAction = true;
            }
            else
            {
                _vm.filterIcon = "DataFilledFiltericon.png";
                App.HistoryRequestStartDate = default(DateTime);
                App.HistoryRequestEndDate = default(DateTime);
                _vm.GetRequestHistory(false, "", "");
            }
            _vm.ShowFilter = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public void CleanupPage()
        {
            // IMemoryCleaner cleanup here does nothing beyond forcing a garbage collection.
            GC.Collect();
        }

        private void absLayout_Tapped(object s, EventArgs e)
        {
            _vm.ShowFilter = false;
            _vm.ShowHintPanel = false;
        }

        private void startDate_Focused(object s, EventArgs e)
        {
            startDate.Focus();
            // The first focus on an empty start date fills it from StartDate; if the end date is
            // also empty, it is set to the same day, so the range covers a single day.
            if (_vm.GetStartDate == "")
            {
                _vm.GetStartDate = Utility.ToDateFormat(_vm.StartDate);
                App.HistoryRequestStartDate = _vm.StartDate;
                if (_vm.GetEndDate == "")
                {
                    _vm.EndDate = _vm.StartDate;
                    _vm.GetEndDate = Utility.ToDateFormat(_vm.EndDate);
                    App.HistoryRequestEndDate = _vm.EndDate;
                }
            }
        }

        private void endDate_Focused(object s, EventArgs e)
        {
            endDate.Focus();
            if (_vm.GetEndDate == "")
            {
                _vm.GetEndDate = Utility.ToDateFormat(_vm.EndDate);
                App.HistoryRequestEndDate = _vm.EndDate;
            }
        }

        private void lstRequest_ItemAppearing(object sender, ItemVisibilityEventArgs e)
        {
            var data = (AOTReqHistoryDataItem)e.Item;
            if (_vm.RequestList.Count != 0)
            {
                var last_data = _vm.RequestList[_vm.RequestList.Count - 1];
                // More rows load only when the appearing row is the current last one, the list has
                // at least 20 rows, no load or refresh is running, and CheckCount is not zero.
                if (data == last_data && _vm.RequestList.Count >= 20 && !_vm.IsLoading && _vm.CheckCount != 0 && !_vm.IsRefreshing)
                {
                    if (_vm.IsFillter)
                    {
                        // Dates are sent as yyyyMMdd under the en-US culture, so the digits do not
                        // depend on the device's culture settings.
                        _vm.GetRequestHistory(true, _vm.StartDate.ToString("yyyyMMdd", new CultureInfo("en-US")), _vm.EndDate.ToString("yyyyMMdd", new CultureInfo("en-US")));
                    }
                    else
                    {
                        _vm.GetRequestHistory(true, "", "");
                    }
                }
            }
        }
    }
}
