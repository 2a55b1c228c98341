/*
 * Mirrors the leave calls for onsite records. It has a GET for one employee's setting and a POST
 * that sends a filter object and returns a list. It also has two POSTs of the same onsite list to
 * Onsites, which differ only in the core helper, and so the wrapper, used for the reply.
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
        public static async Task<SingleResultDTO<OnsiteSetting>> GetOnsite(string employeeid)
        {
            var querystringParams = new List<string> { };
            // Unlike the leave and overtime lookups, this key is spelled employeeId.
            querystringParams.Add(string.Format("employeeId={0}", employeeid));
            var querystring = string.Join("&", querystringParams);

            var path = string.Format("Onsites/GetOnsite?{0}", querystring);
            return await CoreSingleResultHttpRequestAsync<OnsiteSetting>(HttpRequestMethod.Get, path);

        }

        public static async Task<SingleResultListDTO<OnsiteSetting>> GetOnsitelst(EmployeeSettingGetListOTOSDTO employee)
        {
            var body = JsonConvert.SerializeObject(employee);
            // The filter goes in the POST body, while allItems=true stays in the query string.
            var path = "Onsites/GetOnsiteList?allItems=true";

            return await CoreSingleResultListHttpRequestAsync<OnsiteSetting>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultDTO<object>> AddOnsite(List<OnsiteDTO> onsiteAdd)
        {
            var body = JsonConvert.SerializeObject(onsiteAdd);
            var path = "Onsites";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }
        public static async Task<ArrayResultDTO<object>> AddOnsiteList(List<OnsiteDTO> onsiteAdd)
        {
            var body = JsonConvert.SerializeObject(onsiteAdd);
            var path = "Onsites";

            return await CoreArrayResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }
    }
}
