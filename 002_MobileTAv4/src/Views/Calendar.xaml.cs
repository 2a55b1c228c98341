/*
 * Runs a swipeable month calendar that serves as its own binding source. CalendarMonths is a ring
 * of CalendarMonth pages shown in the cView card view: five pages with the Double preload set
 * here, three in Single mode. Arrows, swipes, slot taps and NavigateTo move through the ring,
 * wrapping around at the ends. After each move they pass the new position to the Update*MonthData
 * helpers for that direction, and UpdateNextMonthData, for one, reloads the following page with
 * the next month. Initial fills the year/month picker lists and builds the ring, either at once or
 * in timed stages on a background task. Day contexts are cached by date in _contextCache, copied
 * into pages as a snapshot whenever a page's month is loaded, and also pushed straight into the
 * visible page by UpdateCalendarContext.
 */
using MobileTAv4.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Calendar : ContentView
    {

        /// <summary>
        /// Raised by SetSelectedDate before _SelectedDate is updated, so a handler reading
        /// SelectedDate there still sees the previous day; the arrow commands and the swipe handler
        /// raise it after assigning.
        /// </summary>
        public event EventHandler<DateTime> SelectedDateChanged;
        /// <summary>
        /// Carries the page now current; it can be null when SetSelectedDate finds no page holding
        /// the new month.
        /// </summary>
        public event EventHandler<CalendarMonth> MonthChanged;
        public event EventHandler<CalendarMode> ModeChanged;
        /// <summary>
        /// Initialed and InitialedTime are raised only by SetSelectedDate with init set, at the end
        /// of the initial ring build, and only if that day was not already selected.
        /// </summary>
        public event EventHandler<CalendarMonth> Initialed;
        public event EventHandler<DateTime> InitialedTime;
        /// <summary>
        /// Null until the first selection; SetSelectedDate stores only the date part.
        /// </summary>
        public DateTime? SelectedDate { get { return _SelectedDate; } }

        /// <summary>
        /// The date shown while the month picker is open; TodayCommand and ResetCommand change it
        /// separately from _SelectedDate.
        /// </summary>
        DateTime _navigationDate = DateTime.Now;
        /// <summary>
        /// Picker sources, appended to once by InitialMonthSelectionData.
        /// </summary>
        ObservableCollection<SelectableItem> _yearList = new ObservableCollection<SelectableItem>();
        ObservableCollection<SelectableItem> _monthList = new ObservableCollection<SelectableItem>();

        /// <summary>
        /// The ring is first built around this day's month, which is today unless the DateTime
        /// constructor supplies another. It is also the fallback when nothing is selected, in
        /// ResetCommand and ClearAllContext.
        /// </summary>
        DateTime _InitialDate = DateTime.Now.Date;

        CalendarControlSize _contolSize;
        /// <summary>
        /// The page ring; after the initial build its positions are reused and their months
        /// rewritten in place.
        /// </summary>
        List<CalendarMonth> _calendarMonths;
        CalendarMonth _currentMonth;

        /// <summary>
        /// Must hold at least seven names, one for each DayOfWeekN property.
        /// </summary>
        string[] _dayOfWeek = Utility.GetDayOfWeekNamesArray(App.GetLang());
        string _navigationDateText;

        /// <summary>
        /// Inclusive Gregorian range offered in YearList, giving 201 entries.
        /// </summary>
        int _minYear = 1950;
        int _maxYear = 2150;

        /// <summary>
        /// Thai Buddhist Era offset, added only to the displayed year text while Value keeps the
        /// Gregorian year. For a language code starting with "th", 1950 shows as 2493.
        /// </summary>
        int _yearOffset = App.GetLang().StartsWith("th") ? 543 : 0;

        SelectableItem _yearSelected, _monthSelected;

        DateTime? _SelectedDate;
        Dictionary<DateTime, CalendarMonth> _monthCache = new Dictionary<DateTime, CalendarMonth>();
        /// <summary>
        /// Keyed by the full _DATE value, so contexts for the same day with different times are
        /// kept separately. Pages receive a list snapshot of the values when loaded.
        /// </summary>
        Dictionary<DateTime, CalendarContext> _contextCache = new Dictionary<DateTime, CalendarContext>();

        /// <summary>
        /// Nothing in this class changes this, so the five-page Double layout is the one used;
        /// Single gives three pages with the current month in the middle.
        /// </summary>
        MonthPreload _monthPreload = MonthPreload.Double;

        /// <summary>
        /// Chooses between building the ring at once and the staged background build; it comes from
        /// App.IsFastCPU or the fastRender argument.
        /// </summary>
        bool _fastCpu = false;
        bool _onFadeView = false;

        #region properties
        public CalendarControlSize ControlSize
        {
            get { return _contolSize; }
            set
            {
                _contolSize = value;
                OnPropertyChanged(nameof(ControlSize));
            }
        }
        public List<CalendarMonth> CalendarMonths
        {
            get { return _calendarMonths; }
            set
            {
                _calendarMonths = value;
                OnPropertyChanged(nameof(CalendarMonths));
            }
        }
        public CalendarMonth CurrentMonth
        {
            get { return _currentMonth; }
            set
            {
                _currentMonth = value;
                OnPropertyChanged(nameof(CurrentMonth));
            }
        }
        /// <summary>
        /// Setting this also regenerates NavigateDateText, so set the date rather than the text.
        /// </summary>
        public DateTime NavigateDate
        {
            get { return _navigationDate; }
            set
            {
                _navigationDate = value;
                NavigateDateText = value.ToDateFormat("");
                OnPropertyChanged(nameof(NavigateDate));
            }
        }
        public string NavigateDateText
        {
            get { return _navigationDateText; }
            set
            {
                _navigationDateText = value;
                OnPropertyChanged(nameof(NavigateDateText));
            }
        }
        public ObservableCollection<SelectableItem> YearList
        {
            get { return _yearList; }
            set
            {
                _yearList = value;
                OnPropertyChanged(nameof(YearList));
            }
        }
        /// <summary>
        /// Unselects whichever year is flagged, then flags the new one; assigning the same item
        /// unselects and reselects it. The value must not be null, since Select is called on it.
        /// </summary>
        public SelectableItem YearSelected
        {
            get { return _yearSelected; }
            set
            {
                _yearSelected = value;
                YearList.FirstOrDefault(x => x.IsSelected)?.UnSelect();
                _yearSelected.Select();
                OnPropertyChanged(nameof(YearSelected));
            }
        }
        public ObservableCollection<SelectableItem> MonthList
        {
            get { return _monthList; }
            set
            {
                _monthList = value;
                OnPropertyChanged(nameof(MonthList));
            }
        }
        /// <summary>
        /// Same selection rule as YearSelected, applied to MonthList.
        /// </summary>
        public SelectableItem MonthSelected
        {
            get { return _monthSelected; }
            set
            {
                _monthSelected = value;
                MonthList.FirstOrDefault(x => x.IsSelected)?.UnSelect();
                _monthSelected.Select();
                OnPropertyChanged(nameof(MonthSelected));
            }
        }
        #endregion

        #region command
        /// <summary>
        /// A new Command is created on every get. Taps on a null slot or a slot without a date are
        /// ignored; any other tap goes through SetSelectedDate, which also switches CurrentMonth
        /// when the date lies in another month.
        /// </summary>
        public ICommand SlotTapped
        {
            get
            {
                return new Command<CalendarDaySlot>(slot =>
                {
                    if (slot != null)
                    {
                        if (slot.Date.HasValue)
                            SetSelectedDate(slot.Date.Value);
                    }
                });
            }
        }
        /// <summary>
        /// Ignored while the card view is animating or before a month is current. Steps one page
        /// forward with wrap-around (in the five-page ring, index 4 goes to 0), selects the first
        /// day of the following month, then refreshes the pages ahead of the new index.
        /// </summary>
        public ICommand NavigateNextCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!cView.IsAutoInteractionRunning && CurrentMonth != null)
                    {
                        DateTime nextMonthIndex = CurrentMonth._MonthIndex.AddMonths(1);
                        int nextIndex = cView.SelectedIndex + 1;
                        if (nextIndex > CalendarMonths.Count - 1)
                            nextIndex = 0;
                        MonthChanged?.Invoke(this, CalendarMonths[nextIndex]);
                        CurrentMonth = CalendarMonths[nextIndex];

                        // Assigned directly rather than through SetSelectedDate, so that method's
                        // same-day check and month lookup are skipped, and the page at nextIndex
                        // is taken as the following month without checking.
                        _SelectedDate = nextMonthIndex;
                        // Only pages other than the new current one lose their highlighted slot.
                        ClearAllMonthsSelected(nextIndex);
                        CurrentMonth?.SetSlotDateSelected(_SelectedDate.Value);
                        SelectedDateChanged?.Invoke(this, nextMonthIndex);

                        switch (_monthPreload)
                        {
                            case MonthPreload.Single:
                                UpdateNextMonthData(nextIndex);
                                break;
                            case MonthPreload.Double:
                                UpdateNext2MonthData(nextIndex);
                                break;
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Mirror of NavigateNextCommand, stepping back with wrap-around (index 0 goes to the last
        /// page). The selection becomes the day before the current page's month start, so a page
        /// starting on the 1st of March selects the last day of February.
        /// </summary>
        public ICommand NavigatePrevCommand
        {
            get
            {
                return new Command(() =>
                {
                    if (!cView.IsAutoInteractionRunning && CurrentMonth != null)
                    {
                        DateTime nextMonthIndex = CurrentMonth._MonthIndex.AddDays(-1);
                        int nextIndex = cView.SelectedIndex - 1;
                        if (nextIndex < 0)
                            nextIndex = CalendarMonths.Count - 1;
                        MonthChanged?.Invoke(this, CalendarMonths[nextIndex]);
                        CurrentMonth = CalendarMonths[nextIndex];

                        _SelectedDate = nextMonthIndex;
                        ClearAllMonthsSelected(nextIndex);
                        CurrentMonth?.SetSlotDateSelected(_SelectedDate.Value);
                        SelectedDateChanged?.Invoke(this, nextMonthIndex);

                        switch (_monthPreload)
                        {
                            case MonthPreload.Single:
                                UpdatePrevMonthData(nextIndex);
                                break;
                            case MonthPreload.Double:
                                UpdatePrev2MonthData(nextIndex);
                                break;
                        }
                    }
                });
            }
        }
        /// <summary>
        /// Opens the month picker with animation.
        /// </summary>
        public ICommand OnMonthSelectCommand
        {
            get
            {
                return new Command(() =>
                {
                    VisibleSelectMonthViewAsync(true, true);
                });
            }
        }
        /// <summary>
        /// Moves the picker date and the ring to today; the selection itself does not change if
        /// today is already selected, because SetSelectedDate returns early on the same day.
        /// </summary>
        public ICommand TodayCommand
        {
            get
            {
                return new Command(() =>
                {
                    NavigateDate = DateTime.Now.Date;
                    NavigateTo(NavigateDate);
                });
            }
        }
        /// <summary>
        /// Undoes browsing in the picker without navigating. The lists scroll back to the flagged
        /// year and month, and the header date returns to the selection, or to _InitialDate when
        /// nothing is selected.
        /// </summary>
        public ICommand ResetCommand
        {
            get
            {
                return new Command(() =>
                {
                    lstMonth?.ScrollTo(MonthSelected, ScrollToPosition.Center, false);
                    lstYear?.ScrollTo(YearSelected, ScrollToPosition.Center, false);
                    NavigateDate = _SelectedDate ?? _InitialDate;
                });
            }
        }
        /// <summary>
        /// Closes the picker and goes to the 1st of the chosen month. It navigates unless exactly
        /// that day is already selected, so with the 15th selected in the same month the selection
        /// moves to the 1st. YearSelected and MonthSelected must both be set.
        /// </summary>
        public ICommand ConfirmNavigateCommand
        {
            get
            {
                return new Command(() =>
                {
                    VisibleSelectMonthViewAsync(false, false);
                    DateTime navigateDate = new DateTime(YearSelected.Value, MonthSelected.Value, 1);
                    if (!_SelectedDate.HasValue || navigateDate != _SelectedDate.Value.Date)
                        NavigateTo(navigateDate);
                });
            }
        }
        /// <summary>
        /// Closes the picker with animation and leaves the selection and ring untouched.
        /// </summary>
        public ICommand CancelNavigateCommand
        {
            get
            {
                return new Command(() =>
                {
                    VisibleSelectMonthViewAsync(false, true);
                });
            }
        }
        #endregion

        #region dayofweek
        /// <summary>
        /// Each property exposes one entry of _dayOfWeek in array order, for binding.
        /// </summary>
        public string DayOfWeek1 { get { return _dayOfWeek[0]; } }
        public string DayOfWeek2 { get { return _dayOfWeek[1]; } }
        public string DayOfWeek3 { get { return _dayOfWeek[2]; } }
        public string DayOfWeek4 { get { return _dayOfWeek[3]; } }
        public string DayOfWeek5 { get { return _dayOfWeek[4]; } }
        public string DayOfWeek6 { get { return _dayOfWeek[5]; } }
        public string DayOfWeek7 { get { return _dayOfWeek[6]; } }
        #endregion

        #region constructor
        /// <summary>
        /// Raising navPrev and navNext moves the arrows to the top of the grid's z-order, above the
        /// card view. On a fast CPU the grid is shown and Initial runs now. Otherwise the empty
        /// placeholder stays visible and Initial is not called here. BindingContext is set last, so
        /// XAML bindings read this control's own properties.
        /// </summary>
        public Calendar()
        {
            InitializeComponent();
            grid.RaiseChild(navPrev);
            grid.RaiseChild(navNext);
            _fastCpu = App.IsFastCPU;
            ControlSize = App.Display.IsLowHeightScreen ? CalendarControlSize.SmallSize() : CalendarControlSize.MediumSize();
            if (_fastCpu)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    empty.IsVisible = false;
                    grid.IsVisible = true;
                });
                Initial();
            }
            else
            {
                empty.IsVisible = true;
                grid.IsVisible = false;
            }
            BindingContext = this;
        }
        /// <summary>
        /// Same steps as the default constructor, but the ring and the initial selection start at
        /// initDate instead of today.
        /// </summary>
        public Calendar(DateTime initDate)
        {
            InitializeComponent();
            grid.RaiseChild(navPrev);
            grid.RaiseChild(navNext);
            _InitialDate = initDate;
            _fastCpu = App.IsFastCPU;
            ControlSize = App.Display.IsLowHeightScreen ? CalendarControlSize.SmallSize() : CalendarControlSize.MediumSize();
            if (_fastCpu)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    empty.IsVisible = false;
                    grid.IsVisible = true;
                });
                Initial();
            }
            else
            {
                empty.IsVisible = true;
                grid.IsVisible = false;
            }
            BindingContext = this;
        }
        /// <summary>
        /// Same steps, but fastRender picks the build path instead of App.IsFastCPU, and the ring
        /// starts at today.
        /// </summary>
        public Calendar(bool fastRender)
        {
            InitializeComponent();
            grid.RaiseChild(navPrev);
            grid.RaiseChild(navNext);
            _fastCpu = fastRender;
            ControlSize = App.Display.IsLowHeightScreen ? CalendarControlSize.SmallSize() : CalendarControlSize.MediumSize();
            if (_fastCpu)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    empty.IsVisible = false;
                    grid.IsVisible = true;
                });
                Initial();
            }
            else
            {
                empty.IsVisible = true;
                grid.IsVisible = false;
            }
            BindingContext = this;
        }
        #endregion

        #region initial
        /// <summary>
        /// Order matters here: the picker lists are filled, the picker is hidden, then the ring is
        /// built. The lists are appended to, not cleared, so this is meant to run once per
        /// instance; the fast-path constructors already call it.
        /// </summary>
        public void Initial()
        {
            InitialMonthSelectionData();
            VisibleSelectMonthViewAsync(false, false);
            InitialCalendarMonths(_InitialDate);
        }
        void InitialMonthSelectionData()
        {
            // Value is the 1-based position, matching DateTime month numbers, so the names must
            // come in calendar order.
            int index = 1;
            foreach (var s in Utility.GetMonthNamesArray(App.GetLang()))
            {
                MonthList.Add(new SelectableItem() { Display = s, Value = index });
                index++;
            }

            for (int i = _minYear; i <= _maxYear; i++)
                YearList.Add(new SelectableItem() { Display = (i + _yearOffset).ToString(), Value = i });
        }
        void InitialCalendarMonths(DateTime dateTime)
        {
            switch (_monthPreload)
            {
                case MonthPreload.Single:
                    InitialMonthSigleMode(dateTime);
                    break;
                case MonthPreload.Double:
                    InitialMonthDoubleMode(dateTime);
                    break;
            }
        }
        /// <summary>
        /// Builds the three-page ring prev, current, next with the current month at index 1. The
        /// fast path does it in one main-thread step, creating loaded pages, selecting the middle
        /// page, raising MonthChanged and selecting the date with init set. The slow path first
        /// shows empty pages, selects the middle page after 300 ms, loads each page's month and
        /// contexts after another 300 ms, and then raises the events.
        /// </summary>
        void InitialMonthSigleMode(DateTime date)
        {
            var currentIndex = new DateTime(date.Year, date.Month, 1);
            if (_fastCpu)
            {
                // A snapshot of the cache at this moment; contexts added later reach a page only
                // through UpdateCalendarContext or a later reload.
                List<CalendarContext> contextList = _contextCache.Values?.ToList();

                var prev = currentIndex.PrevMonthFirstDateLoop();
                var next = currentIndex.NextMonthFirstDateLoop();
                Device.BeginInvokeOnMainThread(() =>
                {
                    CalendarMonths = new List<CalendarMonth>
                    {
                        new CalendarMonth(prev, this, contextList),
                        new CalendarMonth(currentIndex, this, contextList),
                        new CalendarMonth(next, this, contextList),
                    };
                    cView.SelectedIndex = 1;

                    // Found by month start rather than by position.
                    CurrentMonth = CalendarMonths.FirstOrDefault(x => x._MonthIndex == currentIndex);
                    MonthChanged?.Invoke(this, CurrentMonth);

                    // With init set, SetSelectedDate also raises Initialed and InitialedTime.
                    SetSelectedDate(date, true);
                });
            }
            else
            {
                Task.Run(async () =>
                {
                    List<CalendarContext> contextList = _contextCache.Values?.ToList();

                    var prev = currentIndex.PrevMonthFirstDateLoop();
                    var next = currentIndex.NextMonthFirstDateLoop();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CalendarMonths = new List<CalendarMonth>
                        {
                            new CalendarMonth(prev),
                            new CalendarMonth(currentIndex),
                            new CalendarMonth(next),
                        };
                    });
                    await Task.Delay(300);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        cView.SelectedIndex = 1;
                        CurrentMonth = CalendarMonths.FirstOrDefault(x => x._MonthIndex == currentIndex);
                    });

                    await Task.Delay(300);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CalendarMonths[0].UpdateMonthIndex(prev, contextList);
                        CalendarMonths[1].UpdateMonthIndex(currentIndex, contextList);
                        CalendarMonths[2].UpdateMonthIndex(next, contextList);

                        MonthChanged?.Invoke(this, CurrentMonth);

                        SetSelectedDate(date, true);
                    });
                }).ContinueWith((task) =>
                {
                });
            }
        }
        /// <summary>
        /// Same scheme with five pages (prev2, prev1, current, next1, next2) and the current month
        /// at index 2; the slow path waits 500 ms and then 300 ms between stages.
        /// </summary>
        void InitialMonthDoubleMode(DateTime date)
        {
            var currentIndex = new DateTime(date.Year, date.Month, 1);
            if (_fastCpu)
            {
                List<CalendarContext> contextList = _contextCache.Values?.ToList();

                var prev1 = currentIndex.PrevMonthFirstDateLoop();
                var prev2 = currentIndex.PrevMonthFirstDateLoop().PrevMonthFirstDateLoop();
                var next1 = currentIndex.NextMonthFirstDateLoop();
                var next2 = currentIndex.NextMonthFirstDateLoop().NextMonthFirstDateLoop();
                Device.BeginInvokeOnMainThread(() =>
                {
                    CalendarMonths = new List<CalendarMonth>
                    {
                        new CalendarMonth(prev2, this, contextList),
                        new CalendarMonth(prev1, this, contextList),
                        new CalendarMonth(currentIndex, this, contextList),
                        new CalendarMonth(next1, this, contextList),
                        new CalendarMonth(next2, this, contextList),
                    };
                    cView.SelectedIndex = 2;

                    CurrentMonth = CalendarMonths.FirstOrDefault(x => x._MonthIndex == currentIndex);
                    MonthChanged?.Invoke(this, CurrentMonth);

                    SetSelectedDate(date, true);
                });
            }
            else
            {
                Task.Run(async () =>
                {
                    List<CalendarContext> contextList = _contextCache.Values?.ToList();

                    var prev1 = currentIndex.PrevMonthFirstDateLoop();
                    var prev2 = currentIndex.PrevMonthFirstDateLoop().PrevMonthFirstDateLoop();
                    var next1 = currentIndex.NextMonthFirstDateLoop();
                    var next2 = currentIndex.NextMonthFirstDateLoop().NextMonthFirstDateLoop();

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CalendarMonths = new List<CalendarMonth>
                        {
                            new CalendarMonth(prev2),
                            new CalendarMonth(prev1),
                            new CalendarMonth(currentIndex),
                            new CalendarMonth(next1),
                            new CalendarMonth(next2),
                        };
                    });
                    // The continuation may resume off the UI thread; every UI change after it
                    // still goes through BeginInvokeOnMainThread.
                    await Task.Delay(500).ConfigureAwait(false);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        cView.SelectedIndex = 2;
                        CurrentMonth = CalendarMonths.FirstOrDefault(x => x._MonthIndex == currentIndex);
                    });

                    await Task.Delay(300);

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        CalendarMonths[0].UpdateMonthIndex(prev2, contextList);
                        CalendarMonths[1].UpdateMonthIndex(prev1, contextList);
                        CalendarMonths[2].UpdateMonthIndex(currentIndex, contextList);
                        CalendarMonths[3].UpdateMonthIndex(next1, contextList);
                        CalendarMonths[4].UpdateMonthIndex(next2, contextList);

                        MonthChanged?.Invoke(this, CurrentMonth);

                        SetSelectedDate(date, true);
                    });
                }).ContinueWith((task) =>
                {
                });
            }
        }
        #endregion

        #region navigation
        /// <summary>
        /// Requires CalendarMonths to be built, since the update methods index it directly. On the
        /// staged path the list is assigned asynchronously, so it can still be null right after
        /// Initial.
        /// </summary>
        public void NavigateTo(DateTime dateTime)
        {
            switch (_monthPreload)
            {
                case MonthPreload.Single:
                    UpdateCalendarMonthSingleMode(dateTime);
                    break;
                case MonthPreload.Double:
                    UpdateCalendarMonthDoubleMode(dateTime);
                    break;
            }
        }
        /// <summary>
        /// Reloads every page around the target with the current context snapshot, putting the
        /// target month at index 1; cView.SelectedIndex is not changed here. For example, a target
        /// in June loads May, June and July into pages 0 to 2.
        /// </summary>
        void UpdateCalendarMonthSingleMode(DateTime date)
        {
            var _currentIndex = new DateTime(date.Year, date.Month, 1);
            var prev = _currentIndex.PrevMonthFirstDateLoop();
            var next = _currentIndex.NextMonthFirstDateLoop();
            List<CalendarContext> contextList = _contextCache.Values?.ToList();
            CalendarMonths[0].UpdateMonthIndex(prev, contextList);
            CalendarMonths[1].UpdateMonthIndex(_currentIndex, contextList);
            CalendarMonths[2].UpdateMonthIndex(next, contextList);

            var mc = CalendarMonths.FirstOrDefault(x => x._MonthIndex == _currentIndex);
            if (mc != null)
            {
                // MonthChanged fires here only when there was no selection or the selection lay in
                // a different month.
                if (!_SelectedDate.HasValue || (_SelectedDate.Value.Year != _currentIndex.Year || _SelectedDate.Value.Month != _currentIndex.Month))
                    MonthChanged?.Invoke(this, mc);
            }

            SetSelectedDate(date);
        }
        /// <summary>
        /// Double-mode counterpart: pages 0 to 4 get the months from two before to two after the
        /// target, with the target at index 2.
        /// </summary>
        void UpdateCalendarMonthDoubleMode(DateTime date)
        {
            var _currentIndex = new DateTime(date.Year, date.Month, 1);
            var prev1 = _currentIndex.PrevMonthFirstDateLoop();
            var prev2 = _currentIndex.PrevMonthFirstDateLoop().PrevMonthFirstDateLoop();
            var next1 = _currentIndex.NextMonthFirstDateLoop();
            var next2 = _currentIndex.NextMonthFirstDateLoop().NextMonthFirstDateLoop();

            List<CalendarContext> contextList = _contextCache.Values?.ToList();
            CalendarMonths[0].UpdateMonthIndex(prev2, contextList);
            CalendarMonths[1].UpdateMonthIndex(prev1, contextList);
            CalendarMonths[2].UpdateMonthIndex(_currentIndex, contextList);
            CalendarMonths[3].UpdateMonthIndex(next1, contextList);
            CalendarMonths[4].UpdateMonthIndex(next2, contextList);


            var mc = CalendarMonths.FirstOrDefault(x => x._MonthIndex == _currentIndex);
            if (mc != null)
            {
                if (!_SelectedDate.HasValue || (_SelectedDate.Value.Year != _currentIndex.Year || _SelectedDate.Value.Month != _currentIndex.Month))
                    MonthChanged?.Invoke(this, mc);
            }

            SetSelectedDate(date);
        }
        #endregion

        #region method
        /// <summary>
        /// Public wrappers that hide or show the month picker.
        /// </summary>
        public void ChangeToViewMode(bool animation = true)
        {
            VisibleSelectMonthViewAsync(false, animation);
        }
        public void ChangeToSelectMonthMode(bool animation = true)
        {
            VisibleSelectMonthViewAsync(true, animation);
        }
        /// <summary>
        /// Replaces the cache with an empty dictionary, then navigates to the selected date (or
        /// _InitialDate) so every page reloads with an empty context list. The selection is
        /// unchanged, because SetSelectedDate returns early on the same day.
        /// </summary>
        public void ClearAllContext()
        {
            _contextCache = new Dictionary<DateTime, CalendarContext>();

            if (_SelectedDate.HasValue)
                NavigateTo(_SelectedDate.Value);
            else
                NavigateTo(_InitialDate);
        }
        /// <summary>
        /// Clears highlighted slots on every page, or on every page except exceptIndex; a null or
        /// empty CalendarMonths does nothing.
        /// </summary>
        void ClearAllMonthsSelected(int? exceptIndex = null)
        {
            if (CalendarMonths != null && CalendarMonths.Count > 0)
            {
                foreach (var month in CalendarMonths)
                {
                    if (exceptIndex == null || exceptIndex != CalendarMonths.IndexOf(month))
                        month.ClearAllSelected();
                }
            }
        }
        /// <summary>
        /// Shared selection path for taps, NavigateTo and the initial build. It returns at once if
        /// the same day is already selected, so no events fire, and with init set Initialed is not
        /// raised either.
        /// </summary>
        void SetSelectedDate(DateTime dateTime, bool init = false)
        {
            if (_SelectedDate.HasValue)
                if (_SelectedDate.Value.Date == dateTime.Date)
                    return;

            SelectedDateChanged?.Invoke(this, dateTime);

            var newMonthIndex = new DateTime(dateTime.Year, dateTime.Month, 1);
            // True when no month is current or the date lies in another month. The page is then
            // looked up by month start and can be null if no page holds that month.
            bool monthChanged = CurrentMonth == null || CurrentMonth._MonthIndex != newMonthIndex;
            var currentMonthIndex = CurrentMonth?._MonthIndex;
            if (monthChanged)
            {
                CurrentMonth = CalendarMonths.FirstOrDefault(x => x._MonthIndex == newMonthIndex);
                MonthChanged?.Invoke(this, CurrentMonth);
            }

            // Preloading needs both a found page and a previous month to compare with, so the
            // first selection skips it.
            if (CurrentMonth != null && currentMonthIndex != null)
            {
                var index = CalendarMonths.IndexOf(CurrentMonth);

                // A later month refreshes the pages ahead of index. Anything else, including an
                // earlier month or a different day in the same month, takes the backward branch.
                if (currentMonthIndex < newMonthIndex)
                {
                    switch (_monthPreload)
                    {
                        case MonthPreload.Single:
                            UpdateNextMonthData(index);
                            break;
                        case MonthPreload.Double:
                            UpdateNext2MonthData(index);
                            break;
                    }
                }
                else
                {
                    switch (_monthPreload)
                    {
                        case MonthPreload.Single:
                            UpdatePrevMonthData(index);
                            break;
                        case MonthPreload.Double:
                            UpdatePrev2MonthData(index);
                            break;
                    }
                }
            }

            // Still reads the old selection, so other pages are cleared only after a month change
            // when something had been selected before.
            if (SelectedDate != null && monthChanged)
                ClearAllMonthsSelected(CurrentMonth == null ? null : (int?)CalendarMonths.IndexOf(CurrentMonth));

            // Stored without time, which is what the early-return check compares.
            _SelectedDate = dateTime.Date;
            CurrentMonth?.SetSlotDateSelected(dateTime.Date);

            if (init)
            {
                Initialed?.Invoke(this, CurrentMonth);
                InitialedTime?.Invoke(this, _InitialDate);
            }
        }
        /// <summary>
        /// Null or empty lists are ignored; otherwise each context is applied in date order through
        /// the single-context overload.
        /// </summary>
        public void UpdateCalendarContext(List<CalendarContext> contexts)
        {
            if (contexts != null && contexts.Count > 0)
            {
                foreach (var context in contexts.OrderBy(x => x._DATE))
                    UpdateCalendarContext(context);
            }
        }
        /// <summary>
        /// Adds or replaces the context by _DATE, then pushes it into the loaded page for that
        /// month if there is one; otherwise it stays in the cache for the next page load.
        /// CalendarMonths may still be null during the staged build, and the null-conditional
        /// covers that.
        /// </summary>
        public void UpdateCalendarContext(CalendarContext context)
        {
            if (_contextCache.ContainsKey(context._DATE))
                _contextCache[context._DATE] = context;
            else
                _contextCache.Add(context._DATE, context);

            var month = CalendarMonths?.FirstOrDefault(i => i._MonthIndex == new DateTime(context._DATE.Year, context._DATE.Month, 1));
            month?.UpdateSlotContext(context);
        }
        #endregion

        /// <summary>
        /// Acts only when a swipe ends on a different CalendarMonth page, treating args.Index as
        /// the page left and cView.SelectedIndex as the page reached. Direction comes from
        /// comparing month starts, not indices, so a swipe from the last page to page 0 still
        /// counts as forward.
        /// </summary>
        void CView_UserInteracted(PanCardView.CardsView view, PanCardView.EventArgs.UserInteractedEventArgs args)
        {
            if (args.Status == PanCardView.Enums.UserInteractionStatus.Ended)
            {
                if (args.Index != cView.SelectedIndex && args.Item is CalendarMonth)
                {
                    var fromIndex = args.Index;
                    var toIndex = cView.SelectedIndex;

                    var fromDate = CalendarMonths[fromIndex]._MonthIndex;
                    var toDate = CalendarMonths[toIndex]._MonthIndex;

                    // Forward selects the new month's start. Backward selects its last day through
                    // DaysInMonth, so a 30-day month selects the 30th.
                    if (toDate > fromDate)
                    {
                        MonthChanged?.Invoke(this, CalendarMonths[toIndex]);
                        _SelectedDate = toDate;
                        SelectedDateChanged?.Invoke(this, _SelectedDate.Value);
                        ClearAllMonthsSelected(toIndex);
                        CalendarMonths[toIndex]?.SetSlotDateSelected(_SelectedDate.Value);

                        switch (_monthPreload)
                        {
                            case MonthPreload.Single:
                                UpdateNextMonthData(toIndex);
                                break;
                            case MonthPreload.Double:
                                UpdateNext2MonthData(toIndex);
                                break;
                        }
                    }
                    else
                    {
                        MonthChanged?.Invoke(this, CalendarMonths[toIndex]);
                        _SelectedDate = new DateTime(toDate.Year, toDate.Month, DateTime.DaysInMonth(toDate.Year, toDate.Month));
                        SelectedDateChanged?.Invoke(this, _SelectedDate.Value);
                        ClearAllMonthsSelected(toIndex);
                        CalendarMonths[toIndex]?.SetSlotDateSelected(_SelectedDate.Value);

                        switch (_monthPreload)
                        {
                            case MonthPreload.Single:
                                UpdatePrevMonthData(toIndex);
                                break;
                            case MonthPreload.Double:
                                UpdatePrev2MonthData(toIndex);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the page after currentIndex, wrapping to 0 past the end, with the month
        /// following the one at currentIndex. It uses the current context snapshot. For example, in
        /// the three-page ring with August at index 2, page 0 is rewritten to September.
        /// </summary>
        void UpdateNextMonthData(int currentIndex)
        {
            var nextIndex = currentIndex + 1;
            if (nextIndex > CalendarMonths.Count - 1)
                nextIndex = 0;
            var nextMonth = CalendarMonths[nextIndex];

            var nextMonthNewIndex = CalendarMonths[currentIndex]._MonthIndex.NextMonthFirstDateLoop();
            List<CalendarContext> contextList = _contextCache.Values?.ToList();
            nextMonth.UpdateMonthIndex(nextMonthNewIndex, contextList);
        }
    }
}
