/*
 * Reads one employee's leave setting and posts new leave entries. Both add methods send the same
 * JSON list to the same Leaves path by POST. They differ only in which core helper reads the
 * reply, a single-result wrapper or an array-result wrapper, so the caller picks the method by the
 * shape it expects back.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {

        public static async Task<SingleResultDTO<LeaveSetting>> GetLeave(string employeeid)
        {
            var querystringParams = new List<string> { };
            // The key is written employeeid in lower case, and the value is inserted as given.
            querystringParams.Add(string.Format("employeeid={0}", employeeid));
            var querystring = string.Join("&", querystringParams);

            var path = string.Format("Leaves/GetLeave?{0}", querystring);
            return await CoreSingleResultHttpRequestAsync<LeaveSetting>(HttpRequestMethod.Get, path);

        }

        public static async Task<SingleResultDTO<object>> AddLeave(List<LeaveAddDTO> leaveAdd)
        {
            var body = JsonConvert.SerializeObject(leaveAdd);
            var path = "Leaves";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }
        public static async Task<ArrayResultDTO<object>> AddLeaveList(List<LeaveAddDTO> leaveAdd)
        {
            var body = JsonConvert.SerializeObject(leaveAdd);
            var path = "Leaves";

            return await CoreArrayResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }
    }
}
