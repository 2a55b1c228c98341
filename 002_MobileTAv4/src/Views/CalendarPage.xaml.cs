/*
 * Shows a month calendar whose day slots carry an attendance status dot and holiday or weekend
 * colouring, plus a colour legend and a list of attendance entries that open detail pages when
 * tapped. Each constructor creates the view model, subscribes to its events and then builds the
 * C1Calendar in code. When a day slot loads, its data is looked up in the view model's
 * CalendarDictionary. If nothing is found, the slot's label and dot are parked in
 * WaitingBindingDaySlotDictionary until NewCalendarSource delivers the data. Calendar navigation
 * writes SelectedDate and DisplayDate back into the view model. Headers, month names and years
 * switch to Thai names and Buddhist-era years when the profile language is th-TH.
 */
using C1.Xamarin.Forms.Calendar;
using FFImageLoading.Transformations;
using MobileTAv4.API;
using MobileTAv4.Converters;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.ViewModels;
using Plugin.DeviceInfo;
using Plugin.FirebasePushNotification;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage : ContentPage

    {
        /// <summary>
        /// The page's BindingContext. Every constructor sets it before InitCalendarData runs, so
        /// the calendar handlers that read it can rely on it being set.
        /// </summary>
        private CalendarPageViewModel _vm;

        /// <summary>
        /// Built in InitCalendarData rather than declared in XAML. All the slot-loading and
        /// navigation handlers below read it.
        /// </summary>
        C1Calendar calendar;
        /// <summary>
        /// The legend overlay. It stays null until InitHintContent runs, which is why
        /// _vm_HintToggle checks it.
        /// </summary>
        HintView hintGrid;

        /// <summary>
        /// True from OnDisappearing until the next OnAppearing. While it is set, the view-model
        /// event handlers leave the calendar alone.
        /// </summary>
        bool _IsDisappear = false;

        /// <summary>
        /// Holds day slots that rendered before their data existed, keyed by the ticks of the
        /// slot's date. calendar_DaySlotLoading adds entries, and _vm_NewCalendarSource styles and
        /// removes them.
        /// </summary>
        public Dictionary<long, CalendarDaySlotTemplate> WaitingBindingDaySlotDictionary
        {
            get
            {
                return _waitingBindingDaySlotDictionaryy;
            }
            set
            {
                _waitingBindingDaySlotDictionaryy = value;
            }
        }

        Dictionary<long, CalendarDaySlotTemplate> _waitingBindingDaySlotDictionaryy = new Dictionary<long, CalendarDaySlotTemplate>();

        protected override void OnAppearing()
        {
            base.OnAppearing();

            _IsDisappear = false;

            if(_vm != null)
            {
                // Mirrors the page's visibility into the view model so it can check the same
                // state.
                _vm._IsDisAppear = false;
            }
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            _IsDisappear = true;

            if (_vm != null)
            {
                _vm._IsDisAppear = true;
            }
        }

        /// <summary>
        /// All three constructors are private and differ only in the arguments passed to
        /// CalendarPageViewModel.
        /// </summary>
        private CalendarPage()
        {
            InitializeComponent();
            // Puts the loading view on top of the other children of absLayout2 so it is drawn
            // above them.
            absLayout2.RaiseChild(loading);

            this.BindingContext = _vm = new CalendarPageViewModel(this.Navigation);

            _vm.RefreshComplete += _vm_RefreshComplete;

            _vm.NewCalendarSource += _vm_NewCalendarSource;

            _vm.HintToggle += _vm_HintToggle;

            InitCalendarData();
        }

        /// <summary>
        /// The dates in needRefreshDates go straight to the view model.
        /// </summary>
        private CalendarPage(List<DateTime> needRefreshDates)
        {
            InitializeComponent();
            absLayout2.RaiseChild(loading);

            this.BindingContext = _vm = new CalendarPageViewModel(this.Navigation, needRefreshDates);

            _vm.RefreshComplete += _vm_RefreshComplete;

            _vm.NewCalendarSource += _vm_NewCalendarSource;

            _vm.HintToggle += _vm_HintToggle;

            InitCalendarData();
        }

        /// <summary>
        /// The member is handed to the view model, which then loads that team member's calendar
        /// data.
        /// </summary>
        private CalendarPage(TeamMemberData member)
        {
            InitializeComponent();
            absLayout2.RaiseChild(loading);

            this.BindingContext = _vm = new CalendarPageViewModel(this.Navigation, member);

            _vm.RefreshComplete += _vm_RefreshComplete;

            _vm.NewCalendarSource += _vm_NewCalendarSource;

            _vm.HintToggle += _vm_HintToggle;

            InitCalendarData();
        }

        /// <summary>
        /// Data that arrives late is matched to the slots waiting for it. Each new record whose
        /// DatetimeTicks equals a waiting key gets that slot's label and dot styled, and the entry
        /// is removed so it is styled only once. Records with no waiting slot are skipped, because
        /// calendar_DaySlotLoading styles them from CalendarDictionary when they render. For
        /// example, a 5 March slot drawn before any data is parked; when a record with the same
        /// ticks arrives, its dot gets its colour.
        /// </summary>
        private void _vm_NewCalendarSource(object sender, List<CalendarData> newCalendarData)
        {

            if(_IsDisappear == false)
            {
                if(newCalendarData != null && newCalendarData.Count > 0)
                {
                    CalendarDaySlotTemplate temp;

                    foreach (CalendarData c in newCalendarData)
                    {
                        if (WaitingBindingDaySlotDictionary.TryGetValue(c.DatetimeTicks, out temp))
                        {
                            SetDaySlotTemplate(c, temp.LabelDay, temp.Dot);
                            WaitingBindingDaySlotDictionary.Remove(c.DatetimeTicks);
                        }
                    }
                }
            }
        }

        private void _vm_RefreshComplete(object sender, EventArgs e)
        {
            if (_IsDisappear == false)
            {
                // Refreshes the calendar only while the page is visible.
                calendar.Refresh();
            }
        }

        private void _vm_HintToggle(object sender, EventArgs e)
        {

            if (hintGrid != null)
            {
                hintGrid.ToggleHintVisible();
            }
        }


        /// <summary>
        /// Builds the calendar into calendar_layout. A day slot is a StackLayout of the day label
        /// and the status dot, as calendar_DaySlotLoading reads it; the legend comes after.
        /// </summary>
        private void InitCalendarData()
        {
            // Adjacent-month days use a separate template with a single grey label and no dot. The
            // dot Frame starts transparent, so a day without data shows no dot.
            calendar = new C1Calendar
            {
                DaySlotTemplate = new DataTemplate(() => new StackLayout { Spacing = 0, Children = { new Label { HorizontalOptions = LayoutOptions.Center }, new Frame { WidthRequest = 8, HeightRequest = 8, Padding = 0, HasShadow = false, HorizontalOptions = LayoutOptions.Center, BackgroundColor = Color.Transparent } } }),
                AdjacentDaySlotTemplate = new DataTemplate(() => new StackLayout { Children = { new Label { HorizontalOptions = LayoutOptions.Center, TextColor = Color.FromHex("#BDBDBD") } } })
            };
            calendar.HeaderLoading += calendar_HeaderLoading;
            calendar.MonthSlotLoading += calendar_MonthSlotLoading;
            calendar.YearSlotLoading += calendar_YearSlotLoading;
            calendar.DayOfWeekSlotLoading += calendar_DayOfWeekSlotLoading;
            calendar.DaySlotLoading += calendar_DaySlotLoading;
            calendar.ViewModeChanged += calendar_ViewModeChanged;
            calendar.DisplayDateChanged += calendar_DisplayDateChanged;
            calendar.SelectionChanged += calendar_SelectionChanged;
            calendar_layout.Children.Add(calendar);

            InitHintContent();
        }

        /// <summary>
        /// Builds the legend entries, each pairing a dot colour with a localized meaning. HintView
        /// shows them in the order they are added.
        /// </summary>
        private void InitHintContent()
        {
            List<HintData> hintContentList = new List<HintData>();

            HintData h0 = new HintData()
            {
                Color = Color.FromHex("#00a000"),
                Detail = LocaleResource.calendarDotInOut
            };

            HintData h1 = new HintData()
            {
                Color = Color.FromHex("#ff6600"),
                Detail = LocaleResource.calendarDotLateEarly
            };

            HintData h2 = new HintData()
            {
                Color = Color.FromHex("#808080"),
                Detail = LocaleResource.calendarDotIncomplete
            };

            HintData h3 = new HintData()
            {
                Color = Color.FromHex("#c00000"),
                Detail = LocaleResource.calendarDotLeave
            };

            HintData h4 = new HintData()
            {
                Color = Color.FromHex("#0099ff"),
                Detail = LocaleResource.calendarDotOnsite
            };

            hintContentList.Add(h0);
            hintContentList.Add(h1);
            hintContentList.Add(h2);
            hintContentList.Add(h3);
            hintContentList.Add(h4);


            hintGrid = new HintView(hintContentList);
            absLayout.Children.Add(hintGrid);

            // Raises the legend to the top of absLayout so it overlays the calendar.
            absLayout.RaiseChild(hintGrid);
        }

        /// <summary>
        /// Styles one day slot from its record. A holiday turns the label red and outranks a
        /// weekend, which turns it grey; any other day keeps its default colour. The holiday and
        /// weekend fields match "yes" in any letter case. DotColor is parsed as a hex colour for
        /// the dot. A null record changes nothing, and a null label or frame is skipped.
        /// </summary>
        private void SetDaySlotTemplate(CalendarData cData, Label dayLabel, Frame frameStatusDot)
        {
            if (cData != null)
            {
                bool holiday = false;
                bool weekend = false;
                var color = "";

                color = cData.DotColor;

                holiday = cData.holiday.ToLower() == "yes" ? true : false;
                weekend = cData.weekend.ToLower() == "yes" ? true : false;

                if (dayLabel != null)
                {
                    if (holiday == true)
                    {
                        dayLabel.TextColor = Color.Red;
                    }
                    else if (weekend == true)
                    {
                        dayLabel.TextColor = Color.Gray;
                    }
                }

                if (frameStatusDot != null)
                {
                    frameStatusDot.BackgroundColor = Color.FromHex(color);
                }
            }
        }

        /// <summary>
        /// Sets the header text for the current view mode. For Thai, 543 is added to the Gregorian
        /// year, so 2024 shows as 2567. The Decade header spans ten years: a decade starting in
        /// 2020 shows "2020 - 2029", or "2563 - 2572" in Thai. Any other view mode leaves the
        /// header empty.
        /// </summary>
        private void calendar_HeaderLoading(object sender, CalendarHeaderLoadingEventArgs e)
        {
            var text = "";
            switch (calendar.ViewMode)
            {
                case CalendarViewMode.Month:
                    if (App.ProfileData.language == "th-TH")
                    {
                        text = Utility.GetStringMonthName(e.Date.Month, "th") + " " + ((e.Date.Year) + 543).ToString();
                    }
                    else
                    {
                        text = Utility.GetStringMonthName(e.Date.Month, "en") + " " + (e.Date.Year).ToString();
                    }
                    break;

                case CalendarViewMode.Year:
                    if (App.ProfileData.language == "th-TH")
                    {
                        text = ((e.Date.Year) + 543).ToString();
                    }
                    else
                    {
                        text = (e.Date.Year).ToString();
                    }
                    break;

                case CalendarViewMode.Decade:
                    if (App.ProfileData.language == "th-TH")
                    {
                        text = ((e.Date.Year) + 543).ToString() + " - " + ((e.Date.Year + 9) + 543).ToString();
                    }
                    else
                    {
                        text = (e.Date.Year).ToString() + " - " + (e.Date.Year + 9).ToString();
                    }
                    break;
            }

            (e.HeaderSlot as Label).Text = text;
        }

        /// <summary>
        /// Passes the profile's language code unchanged to the month short-name lookup.
        /// </summary>
        private void calendar_MonthSlotLoading(object sender, CalendarMonthSlotLoadingEventArgs e)
        {
            (e.MonthSlot as Label).Text = Utility.GetStringMonthShortName(e.Month, App.ProfileData.language);
        }

        /// <summary>
        /// Year slots apply the same +543 Thai offset as the header.
        /// </summary>
        private void calendar_YearSlotLoading(object sender, CalendarYearSlotLoadingEventArgs e)
        {
            if (App.ProfileData.language == "th-TH")
            {
                (e.YearSlot as Label).Text = ((e.Year) + 543).ToString();
            }
            else
            {
                (e.YearSlot as Label).Text = (e.Year).ToString();
            }

        }

        /// <summary>
        /// Only Thai replaces the weekday names; other languages keep the calendar's own names.
        /// </summary>
        private void calendar_DayOfWeekSlotLoading(object sender, CalendarDayOfWeekSlotLoadingEventArgs e)
        {
            if (App.ProfileData.language == "th-TH")
            {
                (e.DayOfWeekSlot as Label).Text = Utility.GetStringDayShortNameTH(e.DayOfWeek);
            }
        }

        /// <summary>
        /// Current-month days look up their record by the ticks of the date at midnight. A found
        /// record styles the slot at once; otherwise the slot's label and dot are stored under
        /// e.Date.Ticks until _vm_NewCalendarSource supplies the data. The casts assume the day
        /// template's Label-then-Frame order.
        /// </summary>
        private void calendar_DaySlotLoading(object sender, CalendarDaySlotLoadingEventArgs e)
        {
            if (!e.IsAdjacentDay)
            {
                var dayLabel = ((e.DaySlot as StackLayout).Children[0] as Label);
                var dayStatusDot = ((e.DaySlot as StackLayout).Children[1] as Frame);

                CalendarData cData = null;
                CalendarDaySlotTemplate cData2 = null;

                if (_vm.CalendarDictionary.TryGetValue(e.Date.Date.Ticks, out cData))
                {
                    SetDaySlotTemplate(cData, dayLabel, dayStatusDot);
                }
                else
                {
                    long date = e.Date.Ticks;
                    CalendarDaySlotTemplate c = new CalendarDaySlotTemplate()
                    {
                        LabelDay = dayLabel,
                        Dot = dayStatusDot
                    };

                    // An existing entry for the same date is replaced, so the controls from the
                    // latest render of that date are the ones styled later.
                    if (this.WaitingBindingDaySlotDictionary.TryGetValue(date, out cData2))
                    {
                        this.WaitingBindingDaySlotDictionary[date] = c;
                    }
                    else
                    {
                        this.WaitingBindingDaySlotDictionary.Add(date, c);
                    }
                }

                // Bolds today. The comparison matches only when the slot's date equals
                // DateTime.Now.Date exactly.
                if (e.Date == DateTime.Now.Date)
                {
                    (dayLabel as Label).FontAttributes = FontAttributes.Bold;
                }
                // The day number is set whether or not data was found.
                dayLabel.Text = e.Date.Day.ToString();
            }
            else
            {
                // Days from neighbouring months show only their number and get no data lookup or
                // dot.
                var labelDay = ((e.DaySlot as StackLayout).Children[0] as Label);

                if (labelDay != null)
                {
                    labelDay.Text = e.Date.Day.ToString();
                }
            }

        }



        /// <summary>
        /// Returning to Month view selects the first of the displayed month and passes the display
        /// date to the view model. For example, picking March 2024 in Year view selects 1 March
        /// 2024. Other modes only clear the loading flag.
        /// </summary>
        private void calendar_ViewModeChanged(object sender, EventArgs e)
        {
            DateTime now = calendar.DisplayDate;

            if (calendar.ViewMode == CalendarViewMode.Month)
            {
                DateTime displayDateLastpage = new DateTime(now.Year, now.Month, 1);
                _vm.SelectedDate = displayDateLastpage;
                calendar.SelectedDate = displayDateLastpage;

                _vm.DisplayDate = now;
            }
            else
            {
                _vm.IsLoading = false;
            }
        }

        /// <summary>
        /// When the displayed month changes, the selection moves to the new month's last day if the
        /// old selection was later than the display date, otherwise to its first day. For example,
        /// with 15 May selected, showing April selects 30 April, and showing June selects 1 June.
        /// The view model's DisplayDate is updated after the selection.
        /// </summary>
        private void calendar_DisplayDateChanged(object sender, EventArgs e)
        {
            DateTime now = calendar.DisplayDate;

            if (calendar.ViewMode == CalendarViewMode.Month)
            {
                if (_vm.SelectedDate > now)
                {
                    DateTime displayDateLastpage = new DateTime(now.Year, now.Month, DateTime.DaysInMonth(now.Year, now.Month));
                    _vm.SelectedDate = displayDateLastpage;
                    calendar.SelectedDate = displayDateLastpage;
                }
                else
                {
                    DateTime displayDateLastpage = new DateTime(now.Year, now.Month, 1);
                    _vm.SelectedDate = displayDateLastpage;
                    calendar.SelectedDate = displayDateLastpage;
                }

                _vm.DisplayDate = now;
            }
        }

        /// <summary>
        /// Takes the first selected date and updates the view model only when the calendar day
        /// differs. The stored value is rebuilt from year, month and day, dropping any time part.
        /// </summary>
        private void calendar_SelectionChanged(object sender, CalendarSelectionChangedEventArgs e)
        {
            DateTime? selectedDate = e.SelectedDates.FirstOrDefault();

            if (selectedDate != null)
            {
                if (_vm.SelectedDate.Date != selectedDate.Value.Date)
                {
                    _vm.SelectedDate = new DateTime(selectedDate.Value.Year, selectedDate.Value.Month, selectedDate.Value.Day);
                }
            }
        }

        private void lstTA_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Clears the selection so the row does not stay highlighted and the same row can be
            // tapped again.
            lstTA.SelectedItem = null;

            AttendanceDataContext b = e.Item as AttendanceDataContext;

            if (b != null)
            {
                // Types are compared in lower case. Entries clocked on devices such as card,
                // password, manual, finger or reader open nothing; mobile and beacon entries open
                // their clocking detail pages by LogId.
                switch (b.Type.ToLower())
                {
                    case "card":
                    case "password":
                    case "manual":
                    case "finger":
                    case "reader":
                        break;
                    case "mobile":
                        Navigation.PushAsync(new CheckInOutPage(b.LogId));
                        break;
                    case "beacon":
                        Navigation.PushAsync(new BLEClockingHistoryPage(b.LogId));
                        break;
                    case "onsite":
                    case "entry":
                    case "leave":
                    case "overtime":

                        // The four request types open one of two detail pages, and
                        // App.IsAotWellario decides which.
                        if (App.IsAotWellario())
                        {
                            // The request type is passed in lower case, along with true and two
                            // empty strings.
                            Navigation.PushAsync(new AOTHistoryReqDetailPage(b.LogId, b.Type.ToLower(), true, "", ""));
                        }
                        else
                        {
                            Navigation.PushAsync(new HistoryRequestDetailPage(b.LogId, b.Type.ToLower(), true, "", ""));
                        }
                       
                        break;
                }
            }
        }

        /// <summary>
        /// Jumps back to Month view at the view model's NowDate, with the animation flag set to
        /// true. Setting SelectedDate after the await makes it override the first- or last-of-month
        /// selection that the view-mode and display-date handlers may apply during the change.
        /// </summary>
        private async void lblToday_Tapped(object sender, EventArgs e)
        {
            await calendar.ChangeViewModeAsync(CalendarViewMode.Month, _vm.NowDate, true);
            calendar.SelectedDate = _vm.NowDate;
        }
    }
}
