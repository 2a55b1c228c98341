using Xamarin.Forms;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The views of one calendar day slot, kept until the day's data arrives: the day number and
    /// the status dot.
    /// </summary>
    public class CalendarDaySlotTemplate
    {
        public Label LabelDay { get; set; }
        public Frame Dot { get; set; }
    }
}
