namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// Where an IP address is, with its time zone, flag, currency and connection. The snake-case
    /// names are the JSON keys.
    /// </summary>
    public class CountryFromIp
    {
        public string ip_address { get; set; }
        public string city { get; set; }
        public string region { get; set; }
        public string region_iso_code { get; set; }
        public string postal_code { get; set; }
        public string country { get; set; }
        public string country_code { get; set; }
        public string continent { get; set; }
        public string continent_code { get; set; }
        public double longitude { get; set; }
        public double latitude { get; set; }
        public Security security { get; set; }
        public Timezone timezone { get; set; }
        public Flag flag { get; set; }
        public CurrencyFromIP currency { get; set; }
        public Connection connection { get; set; }
    }
}
