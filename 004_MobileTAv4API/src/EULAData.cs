namespace MobileTAv4.API.APIData
{
    /// <summary>
    /// One licence agreement; content is HTML.
    /// </summary>
    public class EULAData
    {
        public string content { get; set; }
    }
}
