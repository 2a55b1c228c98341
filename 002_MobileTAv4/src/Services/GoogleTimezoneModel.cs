namespace MobileTAv4.Services
{
    /// <summary>
    /// Reply of the Google Time Zone API (GoogleApiServices.GetOffset); offsets are in seconds.
    /// </summary>
    public class GoogleTimezoneModel
    {
        public int dstOffset { get; set; }
        public int rawOffset { get; set; }
        public string status { get; set; }
        public string timeZoneId { get; set; }
        public string timeZoneName { get; set; }
    }
}
