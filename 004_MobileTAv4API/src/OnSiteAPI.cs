using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;


/*
 * mobileOnsite
 * Read(GET) Onsite Information.
 * employeeId=0003&fromDate=2018-01-01&toDate=2018-01-31
 * employeeId is optional. If it is not specified, the server will retrieve onsite information for current user.
 */

/*
 * mobileOnsite
 * Create(POST) Onsite Information.
 {
	"mobileOnsite": [{
		"employeeId": "0003",
		"projectCode": "3uiq438",
		"place": "Cafe",
		"detail": "Meeting1",
		"fromDate": "2018-12-02",
		"toDate": "2018-12-03",
		"fromTime": "08:15",
		"toTime": "17:30",
		"dayoff":"1",
		"includeWeekend": "true",
		"attach": "<base64 encoded>"
	}]
}
 */

namespace MobileTAv4.API
{
    public class ResponseOnSiteData : ResponseBody
    {
        public List<OnSiteData> onSites { get; set; }
    }

    /// <summary>
    /// One on-site request as read back, including its approval state and the users who requested
    /// and processed it.
    /// </summary>
    public class OnSiteData : ResponseBody
    {
        /// <summary>
        /// Kept as a string here, while the clocking log types the same "rowid" key as int.
        /// </summary>
        [JsonProperty("rowid")] public string onsiteId { get; set; }
        /// <summary>
        /// The wire key is "EmpId" with a capital E, unlike "empId" in the clocking log.
        /// </summary>
        [JsonProperty("EmpId")] public string employeeId { get; set; }
        [JsonProperty("projectCode")] public string projectCode { get; set; }
        [JsonProperty("projectName")] public string projectName { get; set; }
        public string place { get; set; }
        public string detail { get; set; }
        /// <summary>
        /// The read shape uses dateFrom, dateTo, timeFrom and timeTo, while the POST body uses
        /// fromDate, toDate, fromTime and toTime.
        /// </summary>
        [JsonProperty("dateFrom")] public string fromDate { get; set; }
        [JsonProperty("dateTo")] public string toDate { get; set; }
        [JsonProperty("timeFrom")] public string fromTime { get; set; }
        [JsonProperty("timeTo")] public string toTime { get; set; }
        public string dayoff { get; set; }
        public string includeWeekend { get; set; }
        [JsonProperty("requestDate")] public string requestDate { get; set; }
        /// <summary>
        /// A nested user object, null when the server omits it.
        /// </summary>
        [JsonProperty("requestByInfo")] public UserData requestBy { get; set; }
        [JsonProperty("proceedStatus")] public string proceedStatus { get; set; }
        [JsonProperty("proceedStatusDate")] public string proceedStatusDate { get; set; }
        [JsonProperty("proceedStatusByInfo")] public UserData proceedStatusBy { get; set; }
        [JsonProperty("managers")] public List<ManagerData> managers { get; set; }
        public string attachFile { get; set; }
        public string attachName { get; set; }
    }
}
