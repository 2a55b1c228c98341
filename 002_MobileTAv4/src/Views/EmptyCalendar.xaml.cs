/*
 * Shows an empty calendar placeholder with weekday headers and a loading indicator, sized for the
 * device's screen height. The constructor picks the control size and view height from the display
 * flag, brings the loading element to the front and binds the view to itself so the XAML reads
 * these properties.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using MobileTAv4.Helpers;
using Utility = MobileTAv4.Helpers.Utility;

namespace MobileTAv4.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EmptyCalendar : ContentView
    {
        #region Public Properties
        private double _viewHeight = 340.6666667;

        /// <summary>
        /// Read once when the view is built, so later language changes aren't reflected; DayOfWeek1
        /// to DayOfWeek7 need at least seven entries.
        /// </summary>
        private string[] _dayOfWeek = Utility.GetDayOfWeekNamesArray(App.GetLang());

        private Calendar.CalendarControlSize _contolSize;
        public Calendar.CalendarControlSize ControlSize
        {
            get => _contolSize; set
            {
                _contolSize = value;
                OnPropertyChanged();
            }
        }
        public double ViewHeight
        {
            get => _viewHeight; set
            {
                _viewHeight = value;
                OnPropertyChanged();
            }
        }
        public string DayOfWeek1 => _dayOfWeek[0];
        public string DayOfWeek2 => _dayOfWeek[1];
        public string DayOfWeek3 => _dayOfWeek[2];
        public string DayOfWeek4 => _dayOfWeek[3];
        public string DayOfWeek5 => _dayOfWeek[4];
        public string DayOfWeek6 => _dayOfWeek[5];
        public string DayOfWeek7 => _dayOfWeek[6];
        #endregion

        #region Constructors
        public EmptyCalendar()
        {
            InitializeComponent();
            // Low-height screens get the small size with height 284.3809524; all others get medium
            // with 340.6666667.
            ControlSize = App.Display.IsLowHeightScreen? Calendar.CalendarControlSize.SmallSize(): Calendar.CalendarControlSize.MediumSize();
            ViewHeight = App.Display.IsLowHeightScreen ? 284.3809524 : 340.6666667;
            // Moves the loading element to the top of the grid's drawing order so it covers its
            // siblings.
            grid.RaiseChild(loading);
            BindingContext = this;
        }
        #endregion
    }
}
