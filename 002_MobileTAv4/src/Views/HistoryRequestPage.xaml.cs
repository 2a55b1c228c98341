/*
 * Code-behind for a request-history list page that binds to a HistoryRequestPageViewModel and
 * drives it from tap, search and scroll events. The start and end date filters are kept in the
 * view model and mirrored into the static App.HistoryRequestStartDate and
 * App.HistoryRequestEndDate, where a default DateTime marks a cleared date. A search either
 * applies both dates or reloads the unfiltered history. Scrolling to the last row requests the
 * next page with the same filter state.
 */
using MobileTAv4.Helpers;
using System;
using System.Globalization;
using MobileTAv4.API;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HistoryRequestPage : ContentPage, IMemoryCleaner
    {
        public bool IsInitail { get => IsInitial; set => IsInitial = value; }
        bool IsInitial;

        public bool IsCancelAction { get => _IsCancelAction; set => _IsCancelAction = value; }
        bool _IsCancelAction;

        HistoryRequestPageViewModel _vm;
        public HistoryRequestPage()
        {
            InitializeComponent();

            this._vm = new HistoryRequestPageViewModel();
            
            this.BindingContext = this._vm;

            // One-shot timer: returning false stops it after one run, so both date fields are
            // unfocused once, a second after construction.
            Device.StartTimer(TimeSpan.FromSeconds(1), () => {
                startDate.Unfocus();
                endDate.Unfocus();
                return false;
            });
        }

        private void TapCloseStartDate_Tapped(object sender, EventArgs e)
        {
            _vm.GetStartDate = "";
            // A default DateTime is the "no date" marker that btnSearch_Clicked also writes when
            // no filter applies.
            App.HistoryRequestStartDate = new DateTime();
        }

        private void TapCloseEndDate_Tapped(object sender, EventArgs e)
        {
            _vm.GetEndDate = "";
            App.HistoryRequestEndDate = new DateTime();

        }

        private async void lstRequest_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // IsLoading stays true while the detail page is pushed, which also blocks paging in
            // lstRequest_ItemVisibilityEvent.
            _vm.IsLoading = true;
            lstRequest.SelectedItem = null;
            var item = e.Item as RequestHistoryDataItem;
           
            await Navigation.PushAsync(new HistoryRequestDetailPage(item.selectedItem.LogDetailId, item.selectedItem.TypeLowercase, true,item.selectedItem.flowId,item.selectedItem.flowType));
            _vm.IsLoading = false;
        }

        private void btnSearch_Clicked(object sender, EventArgs e)
        {
            IsCancelAction = false;
            var startDatetext = dpStartDate.Text;
            var endDatetext = dpEndDate.Text;
            // Both fields must hold text; if only one is filled, the else branch clears both App
            // dates and loads the unfiltered list.
            if (startDatetext != "" && endDatetext != "")
            {
                _vm.filterIcon = "DataClearFiltersicon.png";
                App.HistoryRequestStartDate = _vm.StartDate;
                App.HistoryRequestEndDate = _vm.EndDate;
                _vm.btnSearch_ClickedEvent();
                // IsCancelAction becomes true only after a filtered search has been started.
                IsCancelAction = true;
            }
            else
            {
                _vm.filterIcon = "DataFilledFiltericon.png";
                App.HistoryRequestStartDate = new DateTime();
                App.HistoryRequestEndDate = new DateTime();

                _vm.GetRequestHistory(false, "","");
            }

            _vm.ShowFilter = false;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        public void CleanupPage()
        {
            
              GC.Collect();
        }

        void absLayout_Tapped(object s, EventArgs e)
        {
            _vm.ShowFilter = false;
            _vm.ShowHintPanel = false;
        }

        void startDate_Tapped(object s, EventArgs e)
        {
            ((VisualElement)startDate).Focus();
            // The first tap on an empty start field fills it from StartDate. If the end field is
            // also empty, it copies the start, so the range covers a single day.
            if (_vm.GetStartDate == "")
            {
                _vm.GetStartDate = _vm.StartDate.ToDateFormat();
                App.HistoryRequestStartDate = _vm.StartDate;
                if (_vm.GetEndDate == "")
                {
                    _vm.EndDate = _vm.StartDate;
                    _vm.GetEndDate = _vm.EndDate.ToDateFormat();
                    App.HistoryRequestEndDate = _vm.EndDate;
                }
            }
        }

        void endDate_Tapped(object s, EventArgs e)
        {

            ((VisualElement)endDate).Focus();
            if (_vm.GetEndDate == "")
            {
                _vm.GetEndDate = _vm.EndDate.ToDateFormat();
                App.HistoryRequestEndDate = _vm.EndDate;
            }
        }

        void lstRequest_ItemVisibilityEvent(object sender, ItemVisibilityEventArgs e)
        {
            var item = (RequestHistoryDataItem)e.Item;
            if(_vm.RequestList.Count != 0 )
            {
                var last_item = _vm.RequestList[_vm.RequestList.Count - 1];
                // Next page loads only when the shown row is the last one, at least 20 rows are
                // loaded, CheckCount is non-zero and no load or refresh is running.
                if (item == last_item && _vm.RequestList.Count >= 20 && !_vm.IsLoading && _vm.CheckCount != 0 && !_vm.IsRefreshing)
                {
                    if (_vm.IsFillter)
                    {
                        // Dates are formatted with the en-US culture, so the yyyyMMdd text uses
                        // Gregorian year-month-day digits whatever the device culture.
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
