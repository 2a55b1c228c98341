/*
 * Time zone view shapes: one with a computed total offset, one with IANA and country lists, and
 * country code pairs.
 */
namespace CloudTAAPIv4.Models
{
    public class TimeZoneInfoViewDTO
    {
        public string TimeZoneId { get; set; }
        public string TimeZoneName { get; set; }
        public int Offset { get; set; }
        public int DstOffset { get; set; }
        public bool SupportDst { get; set; }
        /// <summary>
        /// TotalOffset is computed on each read, so it always follows Offset and DstOffset; for
        /// example, 420 and 60 give 480.
        /// </summary>
        public int TotalOffset { get { return Offset + DstOffset; } }
    }

    public class TimeZoneIanaInfoViewDTO
    {
        public string timeZoneId { get; set; }
        public string timeZoneName { get; set; }
        public int offset { get; set; }
        public int dstOffset { get; set; }
        public bool supportDst { get; set; }
        public bool isDst { get; set; }
        /// <summary>
        /// Here totalOffset is a stored property, so nothing keeps it equal to offset plus
        /// dstOffset.
        /// </summary>
        public int totalOffset { get; set; }

        public System.Collections.Generic.List<IanaAndCountryViewDTO> IanaCountries { get; set; }
    }

    public class IanaAndCountryViewDTO
    {
        public string Iana { get; set; }

        public string CountryCode { get; set; }

        public string CountryName { get; set; }
    }

    public class CountryCodeAndNameDTO
    {
        public string CountryCode { get; set; }
        public string CountryName { get; set; }
    }
}
