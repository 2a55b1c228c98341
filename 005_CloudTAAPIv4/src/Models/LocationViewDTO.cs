namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// One address found for a position, with the time zone of that place. offset and dstOffset
    /// are in seconds, as in PresetLocationViewDTO.
    /// </summary>
    public class LocationViewDTO
    {
        public double latitude { get; set; }
        public double longitude { get; set; }
        public string location { get; set; }
        public string timezoneId { get; set; }
        public string timezoneName { get; set; }
        public double offset { get; set; }
        public double dstOffset { get; set; }
    }
}
