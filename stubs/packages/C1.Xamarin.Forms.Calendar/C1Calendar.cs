// Stand-in for C1.Xamarin.Forms.Calendar (ComponentOne calendar, a licensed package not available here).
// It lays out a month (or the months of a year, or the years of a decade) as plain Xamarin.Forms views,
// builds each slot from the page's templates, raises the slot-loading events the pages handle, and lets
// a tap select a day, step to the previous/next period, or change the view mode through the header.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace C1.Xamarin.Forms.Calendar
{
    public enum CalendarViewMode
    {
        Month,
        Year,
        Decade
    }

    public class CalendarHeaderLoadingEventArgs : EventArgs
    {
        public CalendarHeaderLoadingEventArgs(DateTime date, View headerSlot)
        {
            Date = date;
            HeaderSlot = headerSlot;
        }

        public DateTime Date { get; }
        public View HeaderSlot { get; set; }
    }

    public class CalendarDayOfWeekSlotLoadingEventArgs : EventArgs
    {
        public CalendarDayOfWeekSlotLoadingEventArgs(DayOfWeek dayOfWeek, View dayOfWeekSlot)
        {
            DayOfWeek = dayOfWeek;
            DayOfWeekSlot = dayOfWeekSlot;
        }

        public DayOfWeek DayOfWeek { get; }
        public View DayOfWeekSlot { get; set; }
    }

    public class CalendarDaySlotLoadingEventArgs : EventArgs
    {
        public CalendarDaySlotLoadingEventArgs(DateTime date, bool isAdjacentDay, View daySlot)
        {
            Date = date;
            IsAdjacentDay = isAdjacentDay;
            DaySlot = daySlot;
        }

        public DateTime Date { get; }
        public bool IsAdjacentDay { get; }
        public View DaySlot { get; set; }
    }

    public class CalendarMonthSlotLoadingEventArgs : EventArgs
    {
        public CalendarMonthSlotLoadingEventArgs(int year, int month, View monthSlot)
        {
            Year = year;
            Month = month;
            MonthSlot = monthSlot;
        }

        public int Year { get; }
        public int Month { get; }
        public View MonthSlot { get; set; }
    }

    public class CalendarYearSlotLoadingEventArgs : EventArgs
    {
        public CalendarYearSlotLoadingEventArgs(int year, View yearSlot)
        {
            Year = year;
            YearSlot = yearSlot;
        }

        public int Year { get; }
        public View YearSlot { get; set; }
    }

    public class CalendarSelectionChangedEventArgs : EventArgs
    {
        public CalendarSelectionChangedEventArgs(IList<DateTime> selectedDates)
        {
            SelectedDates = selectedDates;
        }

        public IList<DateTime> SelectedDates { get; }
    }

    public class C1Calendar : ContentView
    {
        static readonly Color SelectionColor = Color.FromRgba(0, 120, 215, 80);

        public static readonly BindableProperty DisplayDateProperty = BindableProperty.Create(nameof(DisplayDate), typeof(DateTime), typeof(C1Calendar), DateTime.Today,
            propertyChanged: (b, o, n) => ((C1Calendar)b).OnDisplayDateChanged((DateTime)o, (DateTime)n));
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(C1Calendar), null, BindingMode.TwoWay,
            propertyChanged: (b, o, n) => ((C1Calendar)b).OnSelectedDateChanged((DateTime?)o, (DateTime?)n));
        public static readonly BindableProperty DaySlotTemplateProperty = BindableProperty.Create(nameof(DaySlotTemplate), typeof(DataTemplate), typeof(C1Calendar), null,
            propertyChanged: (b, o, n) => ((C1Calendar)b).RebuildIfShown());
        public static readonly BindableProperty AdjacentDaySlotTemplateProperty = BindableProperty.Create(nameof(AdjacentDaySlotTemplate), typeof(DataTemplate), typeof(C1Calendar), null,
            propertyChanged: (b, o, n) => ((C1Calendar)b).RebuildIfShown());

        readonly Dictionary<DateTime, View> daySlots = new Dictionary<DateTime, View>();
        CalendarViewMode viewMode = CalendarViewMode.Month;
        bool built;

        public DateTime DisplayDate { get => (DateTime)GetValue(DisplayDateProperty); set => SetValue(DisplayDateProperty, value); }
        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public DataTemplate DaySlotTemplate { get => (DataTemplate)GetValue(DaySlotTemplateProperty); set => SetValue(DaySlotTemplateProperty, value); }
        public DataTemplate AdjacentDaySlotTemplate { get => (DataTemplate)GetValue(AdjacentDaySlotTemplateProperty); set => SetValue(AdjacentDaySlotTemplateProperty, value); }
        public CalendarViewMode ViewMode => viewMode;

        public event EventHandler<CalendarHeaderLoadingEventArgs> HeaderLoading;
        public event EventHandler<CalendarDayOfWeekSlotLoadingEventArgs> DayOfWeekSlotLoading;
        public event EventHandler<CalendarDaySlotLoadingEventArgs> DaySlotLoading;
        public event EventHandler<CalendarMonthSlotLoadingEventArgs> MonthSlotLoading;
        public event EventHandler<CalendarYearSlotLoadingEventArgs> YearSlotLoading;
        public event EventHandler<CalendarSelectionChangedEventArgs> SelectionChanged;
        public event EventHandler DisplayDateChanged;
        public event EventHandler ViewModeChanged;

        /// <summary>Reloads every slot.</summary>
        public void Refresh() => Build();

        /// <summary>
        /// The animated argument is ignored in this stub, which swaps the view at once; in
        /// ComponentOne's calendar it selects an animated transition between modes.
        /// </summary>
        public Task ChangeViewModeAsync(CalendarViewMode mode, DateTime? displayDate = null, bool animated = true)
        {
            bool modeChanged = mode != viewMode;
            viewMode = mode;
            built = false; // the new display date builds nothing until the mode is in place
            if (displayDate.HasValue)
                DisplayDate = displayDate.Value;
            Build();
            if (modeChanged)
                ViewModeChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        /// <summary>Moves one month, year or decade back (-1) or forward (+1), as the header arrows do.</summary>
        public void Navigate(int step)
        {
            var d = DisplayDate;
            switch (viewMode)
            {
                case CalendarViewMode.Month: DisplayDate = new DateTime(d.Year, d.Month, 1).AddMonths(step); break;
                case CalendarViewMode.Year: DisplayDate = d.AddYears(step); break;
                default: DisplayDate = d.AddYears(10 * step); break;
            }
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            if (!built)
                Build();
        }

        void OnDisplayDateChanged(DateTime oldValue, DateTime newValue)
        {
            bool samePeriod = viewMode == CalendarViewMode.Month
                ? oldValue.Year == newValue.Year && oldValue.Month == newValue.Month
                : oldValue.Year == newValue.Year;
            if (samePeriod)
                return;
            RebuildIfShown();
            DisplayDateChanged?.Invoke(this, EventArgs.Empty);
        }

        void OnSelectedDateChanged(DateTime? oldValue, DateTime? newValue)
        {
            if (oldValue.HasValue && daySlots.TryGetValue(oldValue.Value.Date, out var oldSlot))
                oldSlot.BackgroundColor = Color.Default;
            if (newValue.HasValue && daySlots.TryGetValue(newValue.Value.Date, out var newSlot))
                newSlot.BackgroundColor = SelectionColor;
            SelectionChanged?.Invoke(this, new CalendarSelectionChangedEventArgs(
                newValue.HasValue ? new List<DateTime> { newValue.Value } : new List<DateTime>()));
        }

        void RebuildIfShown()
        {
            if (built)
                Build();
        }

        void Build()
        {
            built = true;
            daySlots.Clear();
            var layout = new StackLayout { Spacing = 0 };
            layout.Children.Add(BuildHeader());
            switch (viewMode)
            {
                case CalendarViewMode.Month: layout.Children.Add(BuildMonth()); break;
                case CalendarViewMode.Year: layout.Children.Add(BuildYear()); break;
                default: layout.Children.Add(BuildDecade()); break;
            }
            Content = layout;
        }

        View BuildHeader()
        {
            var d = DisplayDate;
            var headerDate = viewMode == CalendarViewMode.Decade ? new DateTime(d.Year - d.Year % 10, 1, 1) : new DateTime(d.Year, d.Month, 1);
            View slot = new Label
            {
                Text = viewMode == CalendarViewMode.Month ? headerDate.ToString("MMMM yyyy", CultureInfo.CurrentCulture)
                     : viewMode == CalendarViewMode.Year ? headerDate.Year.ToString()
                     : $"{headerDate.Year} - {headerDate.Year + 9}",
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            var args = new CalendarHeaderLoadingEventArgs(headerDate, slot);
            HeaderLoading?.Invoke(this, args);
            slot = args.HeaderSlot ?? slot;
            // Tapping the header zooms out: month, then year, then decade.
            OnTap(slot, () => { if (viewMode != CalendarViewMode.Decade) ChangeViewModeAsync(viewMode + 1); });

            var previous = new Button { Text = "<" };
            previous.Clicked += (s, e) => Navigate(-1);
            var next = new Button { Text = ">" };
            next.Clicked += (s, e) => Navigate(1);

            var header = new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Auto },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Auto }
                }
            };
            header.Children.Add(previous, 0, 0);
            header.Children.Add(slot, 1, 0);
            header.Children.Add(next, 2, 0);
            return header;
        }

        View BuildMonth()
        {
            var grid = NewGrid(7);
            var culture = CultureInfo.CurrentCulture;
            for (int i = 0; i < 7; i++)
            {
                var dayOfWeek = (DayOfWeek)i;
                View slot = new Label { Text = culture.DateTimeFormat.GetAbbreviatedDayName(dayOfWeek), HorizontalTextAlignment = TextAlignment.Center };
                var args = new CalendarDayOfWeekSlotLoadingEventArgs(dayOfWeek, slot);
                DayOfWeekSlotLoading?.Invoke(this, args);
                grid.Children.Add(args.DayOfWeekSlot ?? slot, i, 0);
            }

            var first = new DateTime(DisplayDate.Year, DisplayDate.Month, 1);
            var start = first.AddDays(-(int)first.DayOfWeek);
            for (int i = 0; i < 42; i++)
            {
                var date = start.AddDays(i);
                bool adjacent = date.Month != first.Month;
                var template = adjacent ? AdjacentDaySlotTemplate ?? DaySlotTemplate : DaySlotTemplate;
                View slot = template?.CreateContent() as View ?? new Label { Text = date.Day.ToString(), HorizontalTextAlignment = TextAlignment.Center };
                var args = new CalendarDaySlotLoadingEventArgs(date, adjacent, slot);
                DaySlotLoading?.Invoke(this, args);
                slot = args.DaySlot ?? slot;
                if (SelectedDate.HasValue && SelectedDate.Value.Date == date)
                    slot.BackgroundColor = SelectionColor;
                daySlots[date] = slot;
                OnTap(slot, () =>
                {
                    SelectedDate = date;
                    if (adjacent)
                        DisplayDate = date;
                });
                grid.Children.Add(slot, i % 7, 1 + i / 7);
            }
            return grid;
        }

        View BuildYear()
        {
            var grid = NewGrid(4);
            int year = DisplayDate.Year;
            var culture = CultureInfo.CurrentCulture;
            for (int month = 1; month <= 12; month++)
            {
                int m = month;
                View slot = new Label { Text = culture.DateTimeFormat.GetAbbreviatedMonthName(m), HorizontalTextAlignment = TextAlignment.Center };
                var args = new CalendarMonthSlotLoadingEventArgs(year, m, slot);
                MonthSlotLoading?.Invoke(this, args);
                slot = args.MonthSlot ?? slot;
                OnTap(slot, () => ChangeViewModeAsync(CalendarViewMode.Month, new DateTime(year, m, 1)));
                grid.Children.Add(slot, (m - 1) % 4, (m - 1) / 4);
            }
            return grid;
        }

        View BuildDecade()
        {
            var grid = NewGrid(4);
            int firstYear = DisplayDate.Year - DisplayDate.Year % 10;
            for (int i = 0; i < 10; i++)
            {
                int year = firstYear + i;
                View slot = new Label { Text = year.ToString(), HorizontalTextAlignment = TextAlignment.Center };
                var args = new CalendarYearSlotLoadingEventArgs(year, slot);
                YearSlotLoading?.Invoke(this, args);
                slot = args.YearSlot ?? slot;
                OnTap(slot, () => ChangeViewModeAsync(CalendarViewMode.Year, new DateTime(year, DisplayDate.Month, 1)));
                grid.Children.Add(slot, i % 4, i / 4);
            }
            return grid;
        }

        static Grid NewGrid(int columns)
        {
            var grid = new Grid { RowSpacing = 0, ColumnSpacing = 0 };
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            return grid;
        }

        static void OnTap(View view, Action action)
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (s, e) => action();
            view.GestureRecognizers.Add(tap);
        }
    }
}
