namespace MobileTAv4.Views
{
    /// <summary>
    /// The last clock-in or clock-out that TimeEntryPage keeps on the device (see DataAccess).
    /// </summary>
    public class TimeEntry
    {
        public int ID { get; set; }
        public string CheckDate { get; set; }
        public string CheckStatus { get; set; }
        public string EntryDate { get; set; }
        public string EntryReason { get; set; }
        public string EntryTime { get; set; }
        public string ShowHour { get; set; }
        public string ShowMin { get; set; }
    }
}
