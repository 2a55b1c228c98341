using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;

/*
 * mobileClocking
 * Read(GET) Clocking Log
 * ?employeeId=0003&fromDate=2018-01-01&toDate=2018-01-31&mode=All
 * mode = GPS|iBeacon|Wifi|Offline|All, if mode=All ใช้งานแบบเดิม
 * 
 * 
 * mobileClocking/today
 * Retrieve clocking log today.
    ?employeeId=0003&mode=All
 * 
 * 
 * mobileClocking/yesterday
 * Retrieve clocking log yesterday.
 *      ?employeeId=0003&mode=All
 * 
 * 
 *mobileClocking (POST)
 *Clocking
{
	"mobileClocking": [{
		"logId": "",
		"employeeId": "0003",
		"date": "",
		"time": "",
		"timezone": "",
		"partner": "",
		"clockIn": "2019-08-25T08:15:29Z",
		"clockOut": "2019-08-25T20:15:29Z",
		"gpsLat": "123.123",
		"gpsLong": "23.3424",
		"comment": "ทดสอบ",
		"favoriteCode": "xxx",
		"projectCode": "003",
		"stampMethod": "GPS",        "stampMethod" : "iBeacon"
		"stampScreenshot": "<base64 encoded>",
		"remoteAddr": "255.255.255.255",
		"tag": "7",
		"remark": "[Server debug]sdfasdf",
		"deviceProperty": {}
	}]
}
 */

/*
mobileClocking/lastClocking
{
  "lastClockingDate": "2019-06-12T06:49:15Z",
  "remark": "debug[server]"
}
*/

namespace MobileTAv4.API
{
    public class ResponseMobileClockingData : ResponseBody
    {
        /// <summary>
        /// A public field, not a property; Json.NET binds it by its own name, so the JSON key must
        /// be "mobile_clockings".
        /// </summary>
        public List<MobileClockingData> mobile_clockings;
    }

    /// <summary>
    /// One clocking log entry as read back from the server; several members bind to JSON names that
    /// differ from the property names, so renaming a property leaves its wire name unchanged.
    /// </summary>
    public class MobileClockingData : ResponseBody
    {
        /// <summary>
        /// Bound to "rowid" and typed int, so a non-numeric rowid makes deserialization fail.
        /// </summary>
        [JsonProperty("rowid")] public int logId { get; set; }
        [JsonProperty("empId")] public string employeeId { get; set; }
        /// <summary>
        /// The wire name is "stampMethod", with values such as GPS, iBeacon, Wifi or Offline.
        /// </summary>
        [JsonProperty("stampMethod")] public string mode { get; set; }
        [JsonProperty("timestamp")] public string datetime { get; set; }
        public string gpsLat { get; set; }
        public string gpsLong { get; set; }
        public string gpsLocation { get; set; }
        public string comment { get; set; }
        public string favoriteCode { get; set; }
        public string projectCode { get; set; }

        /// <summary>
        /// Carries the base64 screenshot sent as "stampScreenshot".
        /// </summary>
        [JsonProperty("stampScreenshot")] public string picture { get; set; }

        public string type { get; set; }

        [JsonProperty("device_name")] public string deviceName { get; set; }
    }
}
