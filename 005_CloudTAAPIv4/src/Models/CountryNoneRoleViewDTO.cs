/*
 * Holds a country entry for the login screen with a derived dialling code. Alongside it sit plain
 * classes for a VPN flag, a time zone, flag images, a currency and network connection details.
 */
namespace CloudTAAPIv4.Models
{
    /// <summary>
    /// use for login screen
    /// </summary>
    public class CountryNoneRoleViewDTO
    {
        public int id { get; set; }
        /// <summary>
        /// 2 digit
        /// </summary>
        public string code { get; set; }
        public string name { get; set; }
        public string phoneCode { get; set; }
        /// <summary>
        /// Prefixes the stored code with a plus sign, so phoneCode "95" gives "+95". A null or
        /// empty phoneCode yields an empty string rather than a lone "+".
        /// </summary>
        public string phoneCodeFull
        {
            get
            {
                if (!string.IsNullOrEmpty(phoneCode))
                {
                    return string.Format("+{0}", phoneCode);
                }
                else
                {
                    return string.Empty;
                }
            }
        }
    }

    /// <summary>
    /// These property names are kept in snake_case, unlike the camelCase models around them;
    /// renaming one changes the name it serializes and binds under.
    /// </summary>
    public class Security
    {
        public bool is_vpn { get; set; }
    }

    public class Timezone
    {
        public string name { get; set; }
        public string abbreviation { get; set; }
        public int gmt_offset { get; set; }
        public string current_time { get; set; }
        public bool is_dst { get; set; }
    }

    public class Flag
    {
        public string emoji { get; set; }
        public string unicode { get; set; }
        public string png { get; set; }
        public string svg { get; set; }
    }

    public class CurrencyFromIP
    {
        public string currency_name { get; set; }
        public string currency_code { get; set; }
    }

    public class Connection
    {
        public int autonomous_system_number { get; set; }
        public string autonomous_system_organization { get; set; }
        public string connection_type { get; set; }
        public string isp_name { get; set; }
        public string organizaton_name { get; set; }
    }

}
