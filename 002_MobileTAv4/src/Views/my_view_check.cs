namespace MobileTAv4.Views
{
    /// <summary>
    /// The clocking status that the server sends to TimeEntryPage as JSON text: NONE (next is
    /// clock-in) or IN (next is clock-out), with the date and time of the last entry.
    /// </summary>
    public class my_view_check
    {
        public string CheckDate { get; set; }
        public string CheckStatus { get; set; }
        public string EntryTime { get; set; }
        public string DateAuto { get; set; }
        public string FulldayAuto { get; set; }
    }
}
