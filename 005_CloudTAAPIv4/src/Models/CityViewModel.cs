/*
 * Carries one city record with names, coordinates, country code, admin name, capital flag and
 * population, plus a distance that stays null when unset.
 */
namespace CloudTAAPIv4.Models
{
    public class CityViewModel
    {
        public int id { get; set; }
        public string name { get; set; }
        public string asciiName { get; set; }
        public decimal lattitude { get; set; }
        public decimal longitude { get; set; }
        public string countryCode { get; set; }
        public string adminName { get; set; }
        public int capital { get; set; }
        public int population { get; set; }
        public double? distance { get; set; }
    }
}
