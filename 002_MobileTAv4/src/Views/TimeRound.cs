namespace MobileTAv4.Views
{
    /// <summary>
    /// The overtime rounds handed to AddRequestView, kept as their JSON text.
    /// </summary>
    public class TimeRound
    {
        public string Content { get; set; }
    }
}
