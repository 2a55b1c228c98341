using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;


/*
 * wifi (Read)
 * parameter:  employeeId (optional)
 * parameter:  @deviceID = JSON array, multiple devices identifier.
 * parameter:  @wifiName = JSON array, multiple WiFi names.
 * parameter:  @area = JSON array, multiple area.
 *      For example : ["North Central","Head Office"]
 * If employeeId is specified, it will check for user favorite area.
 * 
 * 
 * wifi (Write: Create or Edit)
{
	"wifiConnection": [{
		"deviceId": "iOS:9cf00f12-cc14-4a1c-915a-50b3cb3bc329",
		"name": "myWiFi",
		"bssid": "00:5F:67:8E:9C:01"
	}
}
 */

namespace MobileTAv4.API
{
    public class ResponseWifiData : ResponseBody
    {
        public List<WifiData> wifi { get; set; }
    }

    /// <summary>
    /// One Wi-Fi point as returned by the wifi endpoint, matched by its bssid.
    /// </summary>
    public class WifiData : ResponseBody
    {
        public string deviceId { get; set; }
        public string name { get; set; }
        public string bssid { get; set; }
        /// <summary>
        /// Null when the server sends no favorite area.
        /// </summary>
        public FavoriteAreaData favorite { get; set; }
    }
}
