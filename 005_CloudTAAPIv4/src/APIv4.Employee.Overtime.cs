/*
 * Covers overtime through the shared core helpers: posting new overtime lists, reading one
 * employee's setting or a filtered list, fetching the initial in/out time for a date, and
 * estimating usage either for a time range or for a saved overtime id. Every call builds a
 * relative path, serialises a body only for the POSTs, and returns the typed wrapper from the
 * helper. Of the GET calls, only the time-range estimate formats its own values; the others pass
 * strings or numbers straight into the path.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {
        public static async Task<SingleResultDTO<object>> AddOvertime(List<OvertimeDTO> overtimeAdd)
        {
            var body = JsonConvert.SerializeObject(overtimeAdd);
            var path = "Overtime";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }
        /// <summary>
        /// Same body and path as AddOvertime; only the reply wrapper differs, because this one is
        /// read as an array result.
        /// </summary>
        public static async Task<ArrayResultDTO<object>> AddOvertimeList(List<OvertimeDTO> overtimeAdd)
        {
            var body = JsonConvert.SerializeObject(overtimeAdd);
            var path = "Overtime";

            return await CoreArrayResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }
        public static async Task<SingleResultDTO<OvertimeSetting>> GetOvertime(string employeeid)
        {
            var querystringParams = new List<string> { };
            querystringParams.Add(string.Format("employeeid={0}", employeeid));
            var querystring = string.Join("&", querystringParams);

            var path = string.Format("Overtime?{0}", querystring);
            return await CoreSingleResultHttpRequestAsync<OvertimeSetting>(HttpRequestMethod.Get, path);
        }

        public static async Task<SingleResultListDTO<OvertimeSetting>> GetOvertimelst(EmployeeSettingGetListOTOSDTO employee)
        {
            var body = JsonConvert.SerializeObject(employee);
            var path = "Overtime/List?allItems=true";

            return await CoreSingleResultListHttpRequestAsync<OvertimeSetting>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultDTO<IntitialTime>> GetIntitialTime(string employeeid, string date)
        {
            var querystringParams = new List<string> { };
            querystringParams.Add(string.Format("employeeid={0}", employeeid));
            // date is a caller-supplied string, so its format is whatever the caller sends; no
            // parsing or formatting happens here.
            querystringParams.Add(string.Format("date={0}", date));
            var querystring = string.Join("&", querystringParams);

            var path = string.Format("Overtime/GetInOutIntiOverTime?{0}", querystring);


            return await CoreSingleResultHttpRequestAsync<IntitialTime>(HttpRequestMethod.Get, path);
        }

        public static async Task<SingleResultDTO<OvertimeEstimedUsageDTO>> GetOvertimeEstimatedByTime(string employeeId, DateTime from, DateTime to, bool getNewEstimated = true)
        {
            var querystringParams = new List<string> { };
            querystringParams.Add(string.Format("employeeId={0}", employeeId));
            // Invariant culture keeps the separators as - and : whatever the thread culture, and
            // HH gives a 24-hour clock. The space between date and time goes into the query as is.
            querystringParams.Add(string.Format("from={0}", from.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
            querystringParams.Add(string.Format("to={0}", to.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture)));
            // The bool appears as True or False, so the default adds getNewEstimated=True.
            querystringParams.Add(string.Format("getNewEstimated={0}", getNewEstimated));
            var querystring = string.Join("&", querystringParams);

            var path = string.Format("Overtime/EstimatedByTime?{0}", querystring);
            return await CoreSingleResultHttpRequestAsync<OvertimeEstimedUsageDTO>(HttpRequestMethod.Get, path);
            
        }
        public static async Task<SingleResultDTO<OvertimeEstimedUsageDTO>> GetOvertimeEstimatedById(int overtimeId)
        {
            // The id goes in the path, not in the query string.
            var path = string.Format("Overtime/EstimatedById/{0}", overtimeId);
            return await CoreSingleResultHttpRequestAsync<OvertimeEstimedUsageDTO>(HttpRequestMethod.Get, path);

        }
    }
}
