/*
 * Supplies the building blocks of the calendar control: year and month picker entries, per-day
 * status contexts, day cells and month pages. A CalendarMonth builds its grid once, with a title
 * row, a day-name row and 42 CalendarDaySlot cells. UpdateMonthIndex then refills those same cells
 * whenever the page is pointed at another month. Taps on a cell and on the title go to the owning
 * Calendar's SlotTapped and OnMonthSelectCommand. Contexts are matched to cells by date, so a
 * context for a day not shown changes nothing.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CloudTAAPIv4.Models;

using MobileTAv4.Helpers;

using Xamarin.Forms;

namespace MobileTAv4.Views
{
    public partial class Calendar
    {
        /// <summary>
        /// One entry of the year or month picker. Value is the Gregorian year or the 1-based month;
        /// Display is what the list shows.
        /// </summary>
        public class SelectableItem : BindableObject
        {
            bool _isSelected;

            public string Display { get; set; }
            public int Value { get; set; }
            public bool IsSelected => _isSelected;
            /// <summary>
            /// CalendarDaySlot uses the same colour to mark a selected day cell.
            /// </summary>
            public Color BackColor => _isSelected ? Color.FromHex("#40428DE1") : Color.White;

            public void Select() => SetSelected(true);
            public void UnSelect() => SetSelected(false);

            /// <summary>
            /// Raises change for BackColor as well as IsSelected, because BackColor is computed
            /// from the same field and has no setter of its own.
            /// </summary>
            void SetSelected(bool selected)
            {
                _isSelected = selected;
                OnPropertyChanged(nameof(IsSelected));
                OnPropertyChanged(nameof(BackColor));
            }

            public override string ToString() => Display;
        }

        /// <summary>
        /// What the calendar shows on one day: the day's status colour and whether it is a
        /// holiday, from the employee's calendar summary of that day.
        /// </summary>
        public class CalendarContext
        {
            public DateTime _DATE { get; }
            public Color StatusColor { get; }
            public bool IsHoliday { get; }

            public CalendarContext(EmployeeCalendarSummaryViewDTO dto)
            {
                // The time of day is dropped, so the context can be matched to a cell by date
                // alone.
                _DATE = dto.date.Date;
                // An empty colour string gives no dot; any other string is parsed as a hex colour.
                StatusColor = string.IsNullOrEmpty(dto.statusColor) ? Color.Transparent : Color.FromHex(dto.statusColor);
                // Either holiday flag makes the day number red in SetContext.
                IsHoliday = dto.isHoliday || dto.isWeeklyShiftHoliday;
            }
        }

        /// <summary>
        /// One cell of a month page. Cells of the days before and after the month have no Date.
        /// </summary>
        public class CalendarDaySlot : ContentView
        {
            readonly Label _dayLabel;
            readonly BoxView _statusDot;

            public DateTime? Date { get; private set; }
            public bool IsSelected { get; private set; }

            public CalendarDaySlot(CalendarMonth month)
            {
                _dayLabel = new Label { HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center, TextColor = Color.Black };
                _statusDot = new BoxView { WidthRequest = 6, HeightRequest = 6, CornerRadius = 3, HorizontalOptions = LayoutOptions.Center, Color = Color.Transparent };
                // The grey background shows through the one-unit top and left padding and draws
                // the lines between cells.
                Padding = new Thickness(1, 1, 0, 0);
                BackgroundColor = Color.FromHex("#EFEFEF");
                Content = new StackLayout
                {
                    Spacing = 1,
                    BackgroundColor = Color.White,
                    Children = { _dayLabel, _statusDot }
                };
                GestureRecognizers.Add(new TapGestureRecognizer
                {
                    Command = new Command(() => month.Owner?.SlotTapped.Execute(this))
                });
            }

            public void SetDate(DateTime? date, double fontSize)
            {
                Date = date;
                // Cells outside the month get null text and show no number.
                _dayLabel.Text = date?.Day.ToString();
                _dayLabel.FontSize = fontSize;
                // Resetting context and selection stops a reused cell from keeping the previous
                // month's dot, red number or highlight.
                SetContext(null);
                SetSelected(false);
            }

            public void SetContext(CalendarContext context)
            {
                _statusDot.Color = context?.StatusColor ?? Color.Transparent;
                _dayLabel.TextColor = context != null && context.IsHoliday ? Color.Red : Color.Black;
            }

            public void SetSelected(bool selected)
            {
                IsSelected = selected;
                ((StackLayout)Content).BackgroundColor = selected ? Color.FromHex("#40428DE1") : (Date.HasValue ? Color.White : Color.FromHex("#F5F5F5"));
            }
        }

        /// <summary>
        /// One page of the carousel: a month (keyed by its first day, _MonthIndex) as a title row,
        /// the day-of-week row and six weeks of day cells, Sunday first.
        /// </summary>
        public class CalendarMonth : ContentView
        {
            readonly Calendar _calendar;
            readonly Label _title;
            readonly List<CalendarDaySlot> _slots = new List<CalendarDaySlot>();

            /// <summary>
            /// Always the first day of the shown month, as set by UpdateMonthIndex.
            /// </summary>
            public DateTime _MonthIndex { get; private set; }

            /// <summary>
            /// The calendar this page belongs to: the one it was made with, else the one it is
            /// shown in.
            /// </summary>
            public Calendar Owner
            {
                // The calendar given to the constructor wins. Otherwise the parent chain is walked
                // up to the first Calendar, and the result is null when the page is not placed
                // inside one.
                get
                {
                    if (_calendar != null)
                        return _calendar;
                    Element element = Parent;
                    while (element != null && !(element is Calendar))
                        element = element.Parent;
                    return element as Calendar;
                }
            }

            /// <summary>
            /// Falls back to the medium size when there is no owner, for example during
            /// construction through the one-argument constructor.
            /// </summary>
            CalendarControlSize Size => Owner?.ControlSize ?? CalendarControlSize.MediumSize();

            public CalendarMonth(DateTime monthIndex) : this(monthIndex, null, null)
            {
            }

            public CalendarMonth(DateTime monthIndex, Calendar calendar, List<CalendarContext> contexts)
            {
                _calendar = calendar;
                // Size is read once, after _calendar is set, so the owner's size applies whenever
                // a calendar was passed in.
                var size = Size;

                var grid = new Grid { RowSpacing = 0, ColumnSpacing = 0, BackgroundColor = Color.White };
                for (int c = 0; c < 7; c++)
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
                // Row 0 holds the title, and row 1 the day names; the six week rows that follow
                // start at row 2.
                grid.RowDefinitions.Add(new RowDefinition { Height = size.HeaderFrameSize });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                _title = new Label { FontSize = size.HeaderFontSize, FontAttributes = FontAttributes.Bold, TextColor = Color.Black, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center };
                _title.GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(() => Owner?.OnMonthSelectCommand.Execute(null)) });
                grid.Children.Add(_title, 0, 7, 0, 1);

                var dayNames = Utility.GetDayOfWeekNamesArray(App.GetLang());
                for (int c = 0; c < 7; c++)
                {
                    grid.Children.Add(new Label { Text = dayNames[c], FontSize = size.DayOfWeekFontSize, FontAttributes = FontAttributes.Bold, TextColor = Color.Gray, HorizontalTextAlignment = TextAlignment.Center }, c, 1);
                }

                // Six rows of seven cells, 42 in all, cover any month. For example, a 31-day month
                // starting on Saturday has an offset of 6 and needs 37 cells.
                for (int r = 0; r < 6; r++)
                {
                    grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    for (int c = 0; c < 7; c++)
                    {
                        var slot = new CalendarDaySlot(this);
                        _slots.Add(slot);
                        grid.Children.Add(slot, c, r + 2);
                    }
                }

                Content = grid;
                // The cells are filled last, because filling needs the title label and the slots
                // created above.
                UpdateMonthIndex(monthIndex, contexts);
            }

            /// <summary>
            /// Points the page at another month: the cells get that month's days and the contexts
            /// of those days; any selection is cleared.
            /// </summary>
            public void UpdateMonthIndex(DateTime monthIndex, List<CalendarContext> contexts)
            {
                // Any day of the month is normalised to its first day, so the key and the offset
                // do not depend on the day passed in.
                _MonthIndex = new DateTime(monthIndex.Year, monthIndex.Month, 1);
                _title.Text = _MonthIndex.GetMonthTitle(App.GetLang());

                // DayOfWeek counts Sunday as 0, which matches the Sunday-first columns, so the
                // value is the number of blank cells before day 1.
                var offset = (int)_MonthIndex.DayOfWeek;
                var days = DateTime.DaysInMonth(_MonthIndex.Year, _MonthIndex.Month);
                var fontSize = Size.SlotDaySize;
                for (int i = 0; i < _slots.Count; i++)
                {
                    // For example, a 30-day month starting on Wednesday has offset 3. Cell 0 gives
                    // day -2, which is blank, and cell 3 gives day 1. Cell 32 gives day 30, and
                    // cells 33 to 41 are blank.
                    var day = i - offset + 1;
                    _slots[i].SetDate(day >= 1 && day <= days ? _MonthIndex.AddDays(day - 1) : (DateTime?)null, fontSize);
                }

                if (contexts != null)
                {
                    // The list may span several months; only the contexts of this month are
                    // applied.
                    foreach (var context in contexts.Where(x => x._DATE.Year == _MonthIndex.Year && x._DATE.Month == _MonthIndex.Month))
                        UpdateSlotContext(context);
                }
            }

            public void UpdateSlotContext(CalendarContext context)
            {
                // Cells without a Date never match, so a context for a day this page does not show
                // is ignored.
                _slots.FirstOrDefault(x => x.Date == context._DATE.Date)?.SetContext(context);
            }

            public void ClearAllSelected()
            {
                // Only the cells that are currently highlighted are reset.
                foreach (var slot in _slots.Where(x => x.IsSelected))
                    slot.SetSelected(false);
            }

            public void SetSlotDateSelected(DateTime date)
            {
                ClearAllSelected();
                // This leaves at most one cell selected; a date outside the shown month leaves
                // none selected.
                _slots.FirstOrDefault(x => x.Date == date.Date)?.SetSelected(true);
            }
        }
    }
}
