/*
 * Holds the server's local time, UTC time and timezone, each as an unparsed string.
 */
using System.Net.Http;
using System.Net.Http.Headers;


/*
 * serverTime (Read)
 * 
 */

namespace MobileTAv4.API
{
    public class ServerTimeData : ResponseBody
    {
        public string localTime { get; set; }

        public string utcTime { get; set; }

        public string timezone { get; set; }
    }
}
