/*
 * Lists the signed-in employee's clockings page by page, newest first, with an optional from/to
 * date filter. The constructor starts the first load. The view calls ItemAppearing as rows appear:
 * it asks for the next page when the last row is reached and fetches each row's face picture from
 * the log-picture cache. Search and pull-to-refresh both go through InitialClocking, which resets
 * paging and replaces the collection before loading again. The page listens to the events to clear
 * its date pickers and to show the detail page chosen for a tapped row.
 */
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using MobileTAv4.Models;
using MobileTAv4.Services;
using MobileTAv4.Views;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace MobileTAv4.ViewModels
{
    /// <summary>
    /// The signed-in employee's clocking history: paged, newest first, with an optional date range.
    /// </summary>
    public class ClockingHistoryPageViewModel : BaseViewModel
    {
        /// <summary>
        /// One-based page number sent to the API. ItemAppearing increments it and InitialClocking
        /// resets it to 1.
        /// </summary>
        int _pageIndex = 1;
        int _pageSize = 20;
        /// <summary>
        /// Becomes false once a page returns fewer than _pageSize rows or a load fails; while it is
        /// false, no further page is requested.
        /// </summary>
        bool _hasMore = true;
        /// <summary>
        /// The last row that already started a page load, so the same row appearing again does not
        /// request the next page twice.
        /// </summary>
        ClockingHistoryBindingDTO _lastCheck;

        public ClockingHistoryPageViewModel()
        {
            LoadClockingAsync();
        }

        #region Events
        public event EventHandler PickerFromCleared;
        public event EventHandler PickerToCleared;
        public event EventHandler<Page> Navigated;
        #endregion

        #region Properties
        private ObservableCollection<ClockingHistoryBindingDTO> _clockings = new ObservableCollection<ClockingHistoryBindingDTO>();
        public ObservableCollection<ClockingHistoryBindingDTO> Clockings
        {
            get
            {
                return _clockings;
            }
            set
            {
                _clockings = value;
                OnPropertyChanged("Clockings");
            }
        }

        private bool _isRefreshing;
        public bool IsRefreshing
        {
            get
            {
                return _isRefreshing;
            }
            set
            {
                _isRefreshing = value;
                OnPropertyChanged("IsRefreshing");
            }
        }

        private bool _showFilter;
        public bool ShowFilter
        {
            get
            {
                return _showFilter;
            }
            set
            {
                _showFilter = value;
                OnPropertyChanged("ShowFilter");
            }
        }

        private DateTime? _fromDateFilter;
        public DateTime? FromDateFilter
        {
            get
            {
                return _fromDateFilter;
            }
            set
            {
                _fromDateFilter = value;
                OnPropertyChanged("FromDateFilter");
                // ClearFromColor is computed from this value, so its change is raised here too.
                OnPropertyChanged("ClearFromColor");
            }
        }

        private DateTime? _toDateFilter;
        public DateTime? ToDateFilter
        {
            get
            {
                return _toDateFilter;
            }
            set
            {
                _toDateFilter = value;
                OnPropertyChanged("ToDateFilter");
                OnPropertyChanged("ClearToColor");
            }
        }

        /// <summary>
        /// The clear icon shows only while a date is set.
        /// </summary>
        public Color ClearFromColor => FromDateFilter.HasValue ? Color.Gray : Color.Transparent;
        public Color ClearToColor => ToDateFilter.HasValue ? Color.Gray : Color.Transparent;
        #endregion

        #region Commands
        public ICommand FilterCommand => new Command(() =>
        {
            if (!IsLoading)
                ShowFilter = !ShowFilter;
        });

        public ICommand ClearFromDateCommand => new Command(() =>
        {
            // Clearing only resets the filter; the list is not reloaded until Search or Refresh
            // runs.
            FromDateFilter = null;
            PickerFromCleared?.Invoke(this, EventArgs.Empty);
        });

        public ICommand ClearToDateCommand => new Command(() =>
        {
            ToDateFilter = null;
            PickerToCleared?.Invoke(this, EventArgs.Empty);
        });

        public ICommand SearchCommand => new Command(() =>
        {
            if (!IsLoading)
            {
                ShowFilter = false;
                InitialClocking();
            }
        });

        public ICommand RefreshCommand => new Command(() =>
        {
            // The pull indicator stops at once and IsLoading shows progress instead; a refresh
            // while a load is running is dropped.
            IsRefreshing = false;
            if (!IsLoading)
                InitialClocking();
        });

        /// <summary>
        /// GPS clockings open the GPS detail, every other kind the device detail.
        /// </summary>
        public ICommand RowTappedCommand => new Command((object param) =>
        {
            if (param is ClockingHistoryBindingDTO item)
            {
                Page page;
                // The comparison is case-sensitive, so only the exact text "GPS" opens the GPS
                // detail page.
                if (item.ClockingType == "GPS")
                    page = new GPSClockingDetailPage(item.LogId, FlowAccessMode.Owner, false);
                else
                    page = new DeviceClockingDetailPage(item.LogId, FlowAccessMode.Owner, false);
                // The page is handed to the view through the event rather than pushed here, since
                // this class holds no navigation.
                Navigated?.Invoke(this, page);
            }
        });
        #endregion

        public void InitialClocking()
        {
            _lastCheck = null;
            _pageIndex = 1;
            _hasMore = true;
            // Assigning a new collection raises Clockings, so the list rebinds empty before the
            // first page arrives.
            Clockings = new ObservableCollection<ClockingHistoryBindingDTO>();
            LoadClockingAsync();
        }

        /// <summary>
        /// Loads the row's face picture once (cache first), and the next page when the last row
        /// comes into view.
        /// </summary>
        public async void ItemAppearing(ClockingHistoryBindingDTO item)
        {
            // For example, with 20 rows loaded and _hasMore true, the 20th row appearing raises
            // _pageIndex to 2 and starts the load. If that row appears again, it matches
            // _lastCheck and nothing more is requested.
            if (_hasMore && Clockings.Count > 0 && Clockings.Last() == item && item != _lastCheck)
            {
                _lastCheck = item;
                _pageIndex++;
                LoadClockingAsync();
            }

            // ImageSeted is set before the await, so a row that scrolls back in during the fetch
            // is not fetched twice; a row that found no picture is not tried again.
            if (item.HasFacePicture && !item.ImageSeted)
            {
                item.ImageSeted = true;
                var pic = await LogPictureServices.GetLogPictureCacheAsync(item.LogId);
                if (pic != null && pic.picture != null)
                    item.FacePicture = pic.picture;
            }
        }

        private async void LoadClockingAsync()
        {
            IsLoading = true;
            // The end date covers its whole day.
            DateTime? to = ToDateFilter.HasValue ? ToDateFilter.Value.Date.AddDays(1).AddTicks(-1) : (DateTime?)null;
            var r = await APIv4.GetClockingHistoryAsync(App.UserProfile?.employeeId, FromDateFilter?.Date, to,
                loadPicture: false, descending: true, pageSize: _pageSize, pageIndex: _pageIndex);
            IsLoading = false;
            if (r.IsSuccess)
            {
                var datas = r.ResultDatas ?? new System.Collections.Generic.List<ClockingViewDTO>();
                // A full page means more may follow: 20 of 20 keeps paging, while 7 of 20 ends it.
                // A total that is an exact multiple of 20 costs one extra request that comes back
                // empty.
                _hasMore = datas.Count >= _pageSize;
                foreach (var item in datas)
                {
                    // Rows whose log id is already listed are skipped, so overlap between pages
                    // adds no duplicates.
                    if (!Clockings.Any(x => x.LogId == item.logId))
                        Clockings.Add(new ClockingHistoryBindingDTO(item));
                }
            }
            else
            {
                // After a failed load, paging stays stopped until InitialClocking runs again.
                _hasMore = false;
                await Application.Current.MainPage.DisplayAlert(Resources.AppResource.DailogTitle, r.ResultMessage, Resources.AppResource.Close);
            }
        }
    }
}
