/*
 * Shows an attendance calendar built on the C1 calendar control. It sizes the calendar from the
 * screen height, localises its header, month, year and day-of-week labels (Thai uses Buddhist-era
 * years), and colours each day slot from the view model's CalendarDictionary. Each constructor
 * creates the view model, subscribes to its RefreshComplete, NewCalendarSource and HintToggle
 * events, then runs InitCalendarData, which builds the legend overlay and sets the bindable sizing
 * properties. Calendar navigation and selection events write dates back into the view model, and
 * list taps open a detail page chosen by the attendance item's type. A visibility flag kept by
 * OnAppearing and OnDisappearing stops calendar refreshes while the page is hidden.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using C1.Xamarin.Forms.Calendar;
using MobileTAv4.API;
using MobileTAv4.Helpers;
using MobileTAv4.Models;
using MobileTAv4.Resources.Language;
using MobileTAv4.Services;
using MobileTAv4.ViewModels;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CalendarPage2 : ContentPage, IMemoryCleaner
    {
        /// <summary>
        /// Same instance as the page's BindingContext; created in each constructor, which
        /// subscribes this page to its events.
        /// </summary>
        CalendarPage2ViewModel _vm;
        HintView hintGrid;
        /// <summary>
        /// True from OnDisappearing until the next OnAppearing; while set, both refresh handlers
        /// skip calendar.Refresh.
        /// </summary>
        bool _IsDisappear = false;

        int _adjsh = 0;
        /// <summary>
        /// Raises PropertyChanged under its own name so bindings on the calendar see the new value;
        /// InitCalendarData sets the calendar's BindingContext to this page.
        /// </summary>
        public int SlotHeight
        {
            get { return _adjsh; }
            set 
            {
                _adjsh = value;
                OnPropertyChanged("SlotHeight");
            }
        }

        Thickness _sPadding;
        public Thickness SlotPadding
        {
            get { return _sPadding; }
            set
            {
                _sPadding = value;
                OnPropertyChanged("SlotPadding");
            }
        }

        private int _fontSize;
        public int FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                this.OnPropertyChanged("FontSize");
            }
        }

        private double _frameSize;
        public double FrameSize
        {
            get => _frameSize;
            set
            {
                _frameSize = value;
                this.OnPropertyChanged("FrameSize");
            }
        }

        private double _calendarHeight;
        public double CalendarHeight
        {
            get => _calendarHeight;
            set
            {
                _calendarHeight = value;
                this.OnPropertyChanged("CalendarHeight");
            }
        }

        private int _headerFontSize;
        public int HeaderFontSize
        {
            get => _headerFontSize;
            set
            {
                _headerFontSize = value;
                this.OnPropertyChanged("HeaderFontSize");
            }
        }

        private int _dowfs;
        public int DayOfWeekFontSize
        {
            get => _dowfs;
            set
            {
                _dowfs = value;
                this.OnPropertyChanged("DayOfWeekFontSize");
            }
        }

        /// <summary>
        /// Text colour for weekend days; InitCalendarData replaces it with the profile's
        /// dayOffColor, falling back to gray.
        /// </summary>
        private Color dayOfColor = Xamarin.Forms.Color.Gray;

        /// <summary>
        /// Holds day slots drawn before their CalendarData existed, keyed by the slot date's ticks;
        /// each key keeps only the most recently drawn label and dot for that date.
        /// </summary>
        private Dictionary<long, CalendarDaySlotTemplate> _waitingBindingDaySlotDictionaryy = new Dictionary<long, CalendarDaySlotTemplate>();
        public Dictionary<long, CalendarDaySlotTemplate> WaitingBindingDaySlotDictionary
        {
            get => _waitingBindingDaySlotDictionaryy;
            set { _waitingBindingDaySlotDictionaryy = value; }
        }

        public CalendarPage2()
        {
            InitializeComponent();

            // Raising both loading overlays puts them above the other children of absLayout2 so
            // they draw on top.
            absLayout2.RaiseChild(loading);
            absLayout2.RaiseChild(loading_layout);

            // The handlers are attached before InitCalendarData runs, so events raised from then
            // on reach this page.
            BindingContext = _vm = new CalendarPage2ViewModel(Navigation);
            _vm.RefreshComplete += _vm_RefreshComplete;
            _vm.NewCalendarSource += _vm_NewCalendarSource;
            _vm.HintToggle += _vm_HintToggle;

            InitCalendarData();
        }

        /// <summary>
        /// Same setup as the parameterless constructor, except that the view model also receives
        /// the team member whose calendar is shown.
        /// </summary>
        public CalendarPage2(TeamMemberData member)
        {
            InitializeComponent();

            absLayout2.RaiseChild(loading);
            absLayout2.RaiseChild(loading_layout);

            BindingContext = _vm = new CalendarPage2ViewModel(Navigation, member);
            _vm.RefreshComplete += _vm_RefreshComplete;
            _vm.NewCalendarSource += _vm_NewCalendarSource;
            _vm.HintToggle += _vm_HintToggle;

            InitCalendarData();
        }

        /// <summary>
        /// Clears the hidden flag on both the page and the view model so refreshes resume.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _IsDisappear = false;
            if (_vm != null) 
            { 
                _vm._IsDisAppear = false;
            }
        }

        /// <summary>
        /// Sets the hidden flag on both the page and the view model.
        /// </summary>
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
        /// Refreshes only when the page is visible and the new list holds at least one item; a null
        /// or empty list leaves the calendar as drawn.
        /// </summary>
        private void _vm_NewCalendarSource(object sender, List<CalendarData> newCalendarData)
        {
            if (!_IsDisappear)
            {
                if (newCalendarData != null && newCalendarData.Count > 0)
                {
                    if (calendar != null)
                        calendar.Refresh();
                }
            }
        }

        /// <summary>
        /// Unlike the new-source handler, this one refreshes whatever the data holds, as long as
        /// the page is visible.
        /// </summary>
        private void _vm_RefreshComplete(object sender, EventArgs e)
        {
            if (!_IsDisappear)
            {
                if (calendar != null)
                    calendar.Refresh();
            }
        }

        /// <summary>
        /// hintGrid is created in InitHintContent during construction, so it is set by the time the
        /// view model can raise this event.
        /// </summary>
        private void _vm_HintToggle(object sender, EventArgs e)
        {
            if (hintGrid != null)
                hintGrid.ToggleHintVisible();
        }

        /// <summary>
        /// Starts from default sizes, then overrides them by MainPage height. For example, a height
        /// of 800 takes the tall branch (slot 42, font 22, day-of-week 20), while 650 keeps the
        /// defaults (slot 40, font 20). A MainPage that has not been laid out yet reports a Height
        /// of -1, which falls into the small-screen branch.
        /// </summary>
        private void InitCalendarData()
        {
            InitHintContent();

            calendar.BindingContext = this;

            var screenHeight = Xamarin.Forms.Application.Current.MainPage.Height;
            var screenWidth = Xamarin.Forms.Application.Current.MainPage.Width;

            FontSize = 20;
            SlotHeight = 40;
            DayOfWeekFontSize = 14;
            HeaderFontSize = 22;
            FrameSize = 8;
            SlotPadding = new Thickness(0, 2, 0, 2);
            int iHoldAdjSH = 300;
            // Without profile data the colour stays gray; with profile data, an unparsable value
            // is expected to fall back to the "#808080" default passed in.
            dayOfColor = App.ProfileData != null ? Utility.StringToColor(App.ProfileData.dayOffColor, "#808080") : Xamarin.Forms.Color.Gray;

            CalendarHeight = 320;

            // Below 580 the slots, fonts and calendar shrink; heights from 580 to 720 keep the
            // defaults.
            if (screenHeight < 580)
            {
                SlotHeight = 32;
                SlotPadding = new Thickness(4, 2, 4, 2);
                FontSize = 18;
                FrameSize = 6;
                CalendarHeight = 300;
            }

            if (screenHeight > 720)
            {
                SlotHeight = 42;
                SlotPadding = new Thickness(4, 3, 4, 3);
                FontSize = 22;
                DayOfWeekFontSize = 20;
                HeaderFontSize = 24;
                FrameSize = 8;

                // Only tall screens enlarge the loading, today and empty labels; the other
                // branches leave their XAML sizes.
                lblLoading.FontSize = 20;
                lblToday.FontSize = 20;
                lblEmpty.FontSize = 20;

                CalendarHeight = 320;
            }

            // On iOS the calendar height is fixed at 300 whatever screen branch ran before.
            if (Device.RuntimePlatform == Device.iOS)
            {
                CalendarHeight = iHoldAdjSH;
            }
        }

        /// <summary>
        /// Builds a five-entry legend that pairs each status-dot colour with its localised meaning,
        /// then adds it to absLayout and raises it above the other children.
        /// </summary>
        private void InitHintContent()
        {
            hintGrid = new HintView(new List<HintData>()
            {
                new HintData(){Color = Color.FromHex("#00a000"), Detail = LocaleResource.calendarDotInOut},
                new HintData(){Color = Color.FromHex("#ff6600"), Detail = LocaleResource.calendarDotLateEarly},
                new HintData(){Color = Color.FromHex("#808080"), Detail = LocaleResource.calendarDotIncomplete},
                new HintData(){Color = Color.FromHex("#c00000"), Detail = LocaleResource.calendarDotLeave},
                new HintData(){Color = Color.FromHex("#0099ff"), Detail = LocaleResource.calendarDotOnsite},
            });
            absLayout.Children.Add(hintGrid);
            absLayout.RaiseChild(hintGrid);
        }

        /// <summary>
        /// Does nothing when cData is null. Holiday and weekend match "yes" without regard to case,
        /// and holiday wins, so a holiday that is also a weekend turns red; other days keep the
        /// label's current colour. The holiday and weekend fields must be non-null for ToLower, and
        /// DotColor must be a hex string for FromHex.
        /// </summary>
        private void SetDaySlotTemplate(CalendarData cData, Label dayLabel, Frame frameStatusDot)
        {
            if (cData != null)
            {
                bool isHoliday = false;
                bool isWeekend = false;
                string dotColor = "";

                dotColor = cData.DotColor;
                isHoliday = cData.holiday.ToLower() == "yes" ? true : false;
                isWeekend = cData.weekend.ToLower() == "yes" ? true : false;

                if (dayLabel != null)
                {
                    if (isHoliday)
                        dayLabel.TextColor = Xamarin.Forms.Color.Red;
                    else if (isWeekend)
                        dayLabel.TextColor = dayOfColor;
                }

                if (frameStatusDot != null)
                    frameStatusDot.BackgroundColor = Xamarin.Forms.Color.FromHex(dotColor);
            }
        }

        #region CalendarBindEvent

        /// <summary>
        /// Thai headers add 543 to the Gregorian year, for example 2024 becomes 2567. Decade view
        /// shows the start year and the start year plus 9, such as "2020 - 2029", or "2563 - 2572"
        /// in Thai. App.ProfileData must be non-null here.
        /// </summary>
        private void calendar_HeaderLoading(object sender, CalendarHeaderLoadingEventArgs e)
        {
            // The header slot is expected to be a Label; the text is assigned after the switch,
            // and any other view mode leaves it empty.
            var lbl_header = e.HeaderSlot as Label;
            string strHeader = "";

            switch (calendar.ViewMode)
            {
                case CalendarViewMode.Month:
                    if (App.ProfileData.language == "th-TH")
                        strHeader = Utility.GetStringMonthName(e.Date.Month, "th") + " " + (e.Date.Year + 543).ToString();
                    else
                        strHeader = Utility.GetStringMonthName(e.Date.Month, "en") + " " + e.Date.Year.ToString();
                    break;
                case CalendarViewMode.Year:
                    if (App.ProfileData.language == "th-TH")
                        strHeader = (e.Date.Year + 543).ToString();
                    else
                        strHeader = (e.Date.Year).ToString();
                    break;
                case CalendarViewMode.Decade:
                    if (App.ProfileData.language == "th-TH")
                        strHeader = (e.Date.Year + 543).ToString() + " - " + ((e.Date.Year) + 9 + 543).ToString();
                    else
                        strHeader = (e.Date.Year).ToString() + " - " + ((e.Date.Year) + 9).ToString();
                    break;
            }

            lbl_header.Text = strHeader;
        }

        /// <summary>
        /// Passes the full language code, whereas the header passes "th" or "en".
        /// </summary>
        private void calendar_MonthSlotLoading(object sender, CalendarMonthSlotLoadingEventArgs e)
        {
            var lbl_month = e.MonthSlot as Label;
            lbl_month.Text = Utility.GetStringMonthShortName(e.Month, App.ProfileData.language);
            
        }

        private void calendar_YearSlotLoading(object sender, CalendarYearSlotLoadingEventArgs e)
        {
            var lbl_Year = e.YearSlot as Label;
            if (App.ProfileData.language == "th-TH")
                lbl_Year.Text = (e.Year + 543).ToString();
            else
                lbl_Year.Text = (e.Year).ToString();
        }

        /// <summary>
        /// Only Thai replaces the text; other languages keep the control's own day-of-week text.
        /// </summary>
        private void calendar_DayOfWeekSlotLoading(object sender, CalendarDayOfWeekSlotLoadingEventArgs e)
        {
            var lbl_dayofweek = e.DayOfWeekSlot as Label;

            if (App.ProfileData.language == "th-TH")
            {
                lbl_dayofweek.Text = Utility.GetStringDayShortNameTH(e.DayOfWeek);
            }
        }

        /// <summary>
        /// A current-month slot is a StackLayout whose first child is a StackLayout holding the day
        /// Label and then the status-dot Frame. An adjacent-month slot has a Label as its first
        /// child and only receives the day number.
        /// </summary>
        private void calendar_DaySlotLoading(object sender, CalendarDaySlotLoadingEventArgs e)
        {
            if (!e.IsAdjacentDay)
            {
                var lbl_day = ((e.DaySlot as StackLayout).Children[0] as StackLayout).Children[0] as Label;
                var frame_StatusDot = ((e.DaySlot as StackLayout).Children[0] as StackLayout).Children[1] as Frame;
                CalendarData? cData = null;
                // The lookup key is the ticks of the date with its time part removed, so it
                // matches entries stored at midnight.
                if (_vm.CalendarDictionary.TryGetValue(e.Date.Date.Ticks, out cData))
                {
                    SetDaySlotTemplate(cData, lbl_day, frame_StatusDot);
                }
                else
                {
                    // No data yet for this date, so the slot's controls are parked under its date
                    // ticks for later coloring.
                    var slotKey = e.Date.Ticks;
                    CalendarDaySlotTemplate? holdK;
                    CalendarDaySlotTemplate holdTemplate = new CalendarDaySlotTemplate()
                    {
                        LabelDay = lbl_day,
                        Dot = frame_StatusDot
                    };
                    // Replaces an existing entry or adds a new one, so a redrawn date keeps only
                    // its latest controls.
                    if (WaitingBindingDaySlotDictionary.TryGetValue(slotKey, out holdK))
                    {
                        WaitingBindingDaySlotDictionary[slotKey] = holdTemplate;
                    }
                    else
                    {
                        WaitingBindingDaySlotDictionary.Add(slotKey, holdTemplate);
                    }
                }

                // Bolds the day only when the slot date equals today's date from the device clock.
                if (e.Date == DateTime.Now.Date)
                    lbl_day.FontAttributes = FontAttributes.Bold;

                lbl_day.Text = e.Date.Day.ToString();
            }
            else
            {
                var lbl_day = ((e.DaySlot as StackLayout).Children[0] as Label);

                if (lbl_day != null)
                    lbl_day.Text = e.Date.Day.ToString();
            }
        }

        /// <summary>
        /// On returning to Month view, selects the first day of the displayed month in both the
        /// view model and the control; for example, a display date of 15 March 2024 selects 1 March
        /// 2024. Year and Decade views only clear the loading flag.
        /// </summary>
        private void calendar_ViewModeChanged(object sender, EventArgs e)
        {
            DateTime _cDate = calendar.DisplayDate;

            if (calendar.ViewMode == CalendarViewMode.Month)
            {
                var dt = new DateTime(_cDate.Year, _cDate.Month, 1);
                _vm.SelectedDate = dt;
                calendar.SelectedDate = dt;
                _vm.DisplayDate = _cDate;
            }
            else
            {
                _vm.IsLoading = false;
            }
        }

        /// <summary>
        /// When the month changes, selects the last day of the new month if the view model's
        /// selected date lies after it (moving back), or else its first day. For example, with 10
        /// April selected, moving to March selects 31 March; DaysInMonth handles leap years, so
        /// February 2024 gives the 29th.
        /// </summary>
        private void calendar_DisplayDateChanged(object sender, EventArgs e)
        {
            DateTime _cDate = calendar.DisplayDate;

            if (calendar.ViewMode == CalendarViewMode.Month)
            {
                if (_vm.SelectedDate > _cDate)
                {
                    var dt = new DateTime(_cDate.Year, _cDate.Month, DateTime.DaysInMonth(_cDate.Year, _cDate.Month));
                    calendar.SelectedDate = dt;
                }
                else
                {
                    var dt = new DateTime(_cDate.Year, _cDate.Month, 1);
                    calendar.SelectedDate = dt;
                }

                _vm.DisplayDate = _cDate;
            }
        }

        /// <summary>
        /// Takes the first selected date, if any, and stores it with its time part removed, writing
        /// only when it differs from the current value.
        /// </summary>
        private void calendar_SelectionChanged(object sender, CalendarSelectionChangedEventArgs e)
        {
            DateTime? d = e.SelectedDates.Cast<DateTime?>().FirstOrDefault();

            if (d != null)
            {
                if (_vm != null)
                {
                    if (_vm.SelectedDate != d.Value)
                    {
                        _vm.SelectedDate = new DateTime(d.Value.Year, d.Value.Month, d.Value.Day);
                    }
                }
            }
        }

        /// <summary>
        /// Clearing the selection removes the highlight so the same row can be tapped again.
        /// </summary>
        private void lstTA_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            ((ListView)sender).SelectedItem = null;

            var item = e.Item as AttendanceDataContext;
            if (item != null)
            {
                // The type is matched in lower case; reader, password and any unlisted type open
                // nothing.
                switch (item.Type.ToLower())
                {
                    case "card":
                    case "finger":
                        Navigation.PushAsync(new ClockingReaderDetailPage(item.Clocking));
                        break;
                    case "reader":
                    case "password":
                        break;
                    case "overtime":
                    case "onsite":
                    case "leave":
                    case "entry":
                        // The AOT variant of the request detail page is used when App.IsAotAvsec
                        // is true; both pages receive the log id and the lower-cased type.
                        if (App.IsAotAvsec())
                        {
                            Navigation.PushAsync(new AOTHistoryReqDetailPage(item.LogId, item.Type.ToLower(), true));
                        }
                        else
                        {
                            Navigation.PushAsync(new HistoryRequestDetailPage(item.LogId, item.Type.ToLower(), true));
                        }
                        break;
                    case "manual":
                        // Manual clockings open a page only when they are linked to a request, and
                        // they show it as an "entry" request.
                        if (item.Clocking.requestId != 0)
                        {
                            if (App.IsAotAvsec())
                            {
                                Navigation.PushAsync(new AOTHistoryReqDetailPage(item.Clocking.requestId.ToString(), "entry", true));
                            }
                            else
                            {
                                Navigation.PushAsync(new HistoryRequestDetailPage(item.Clocking.requestId.ToString(), "entry", true));
                            }
                        }
                        break;
                    case "face":
                        // The clocking time is converted to the server date format before it is
                        // passed with the employee id.
                        var strDateTime3 = Utility.ToServerDateTimeToServerDateTimeFormat(item.Clocking.datetime);
                        Navigation.PushAsync(new FaceClockingDetailPage(item.Clocking.employeeId, strDateTime3));
                        break;
                    case "qrcode":
                        // QR code clockings open details only when the row shows its arrow icon.
                        if (item.ShowArrowIcon)
                        {
                            var strDateTime2 = Utility.ToServerDateTimeToServerDateTimeFormat(item.Clocking.datetime);
                            Navigation.PushAsync(new QRCodeClockingDetailPage(item.Clocking.employeeId, strDateTime2));
                        }
                        break;
                    case "beacon":
                    case "wifi":
                        Navigation.PushAsync(new BLEClockingHistoryPage(item.LogId));
                        break;
                    case "mobile":
                        Navigation.PushAsync(new CheckInOutPage(item.LogId));
                        break;

                }
            }
        }

        #endregion

        /// <summary>
        /// Sets SelectedDate after the await, so today wins over the first-of-month date that
        /// calendar_ViewModeChanged selects if the control raises that event on the mode change.
        /// </summary>
        async void lblToday_Tapped(object sender, EventArgs e)
        {
            await calendar.ChangeViewModeAsync(CalendarViewMode.Month, _vm.NowDate);
            calendar.SelectedDate = _vm.NowDate;
        }

        /// <summary>
        /// Only forces a garbage collection; the view model event subscriptions made in the
        /// constructor stay attached.
        /// </summary>
        public void CleanupPage()
        {
            GC.Collect();
        }
    }

}
