namespace MobileTAv4.Models
{
    /// <summary>
    /// A push notice as the older pages keep it: what to do (action "notify" or "proceed"), its
    /// text, and the request it is about.
    /// </summary>
    public class FCMData
    {
        public string action { get; set; }
        public string subject { get; set; }
        public string requestId { get; set; }
        public string requestType { get; set; }
        public string flowId { get; set; }
    }
}
