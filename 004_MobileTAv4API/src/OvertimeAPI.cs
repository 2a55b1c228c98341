/*
 * Json.NET data classes for overtime requests. ResponseOvertimeData carries a list of OvertimeData
 * records, and each record maps the server's key names, such as rowid, EmpId, dateFrom and
 * timeFrom, onto the client's property names. The people on a record, requestBy and
 * proceedStatusBy, are nested UserData objects, so their display names come from UserData's
 * FullName and FullNameTH.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;


/*
 * mobileOvertime
 * Read(GET) Overtime Information.
 * employeeId=0003&fromDate=2018-01-01&toDate=2018-01-31
 * */

/* 
 * Create(POST) Overtime Information.
 {
	"mobileOvertime": [{
		"employeeId": "0003",
		"projectCode": "3uiq438",
		"fromDate": "2018-01-01",
		"toDate": "2018-02-02",
		"fromTime": "08:00",
		"toTime": "12:00",
		"detail": "aaaaaaaaaaaaa",
		"attach": "<base64 encoded>"
               ...........
}
 */

namespace MobileTAv4.API
{
    public class ResponseOvertimeData : ResponseBody
    {
        public List<OvertimeData> overtimes { get; set; }
    }

    public class OvertimeData : ResponseBody
    {
        /// <summary>
        /// The id is held as a string here, unlike the integer logId of a clocking record.
        /// </summary>
        [JsonProperty("rowid")] public string overtimeId { get; set; }
        [JsonProperty("EmpId")] public string employeeId { get; set; }
        [JsonProperty("projectCode")] public string projectCode { get; set; }
        [JsonProperty("projectName")] public string projectName { get; set; }
        /// <summary>
        /// Dates and times arrive as separate strings and are not parsed, so their format is
        /// whatever the server sends, such as "2018-01-01" and "08:00" in the sample.
        /// </summary>
        [JsonProperty("dateFrom")] public string fromDate { get; set; }
        [JsonProperty("dateTo")] public string toDate { get; set; }
        [JsonProperty("timeFrom")] public string fromTime { get; set; }
        [JsonProperty("timeTo")] public string toTime { get; set; }
        public string detail { get; set; }
        [JsonProperty("requestDate")] public string requestDate { get; set; }
        [JsonProperty("requestByInfo")] public UserData requestBy { get; set; }
        [JsonProperty("proceedStatus")] public string proceedStatus { get; set; }
        [JsonProperty("proceedStatusDate")] public string proceedStatusDate { get; set; }
        [JsonProperty("proceedStatusByInfo")] public UserData proceedStatusBy { get; set; }
        [JsonProperty("managers")] public List<ManagerData> managers { get; set; }
        public string attachFile { get; set; }
        public string attachName { get; set; }
    }
}
