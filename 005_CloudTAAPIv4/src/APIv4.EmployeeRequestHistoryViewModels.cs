/*
 * Queries the employee request history for four views: plain, owner, manager and admin/HR. Each
 * view POSTs its own filter type as JSON to a view-specific path, with optional paging in the
 * query string. Single entries are fetched by flow action or by flow id, and a total count is read
 * by GET. The four list methods repeat the same steps: collect paging pairs, join them with &,
 * serialise the filter, append the query to the path and call the list helper, so a change to
 * paging must be made in each of the four.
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
       
        public static async Task<SingleResultListDTO<EmployeeHistoryViewModel>> GetEmployeeReqHistory(HistoryRequestFilter en,int? pageSize = null,int? pageIndex = null)
        {
            var querystringParams = new List<string> { };
            // Each paging value is added only when supplied. pageSize 20 with pageIndex 2 gives
            // pageSize=20&pageIndex=2, and pageIndex alone gives pageIndex=2.
            if (pageSize != null)
            {
                querystringParams.Add(string.Format("pageSize={0}", pageSize));
            }
            if (pageIndex != null)
            {
                querystringParams.Add(string.Format("pageIndex={0}", pageIndex));
            }
            // With neither value the joined string is empty, and the path ends in a bare ?, for
            // example EmployeeReqHistory/PostEmployeeRequestsAsync?.
            var querystring = string.Join("&", querystringParams);

            // The filter travels in the body, so filter fields never appear in the query string.
            var body = JsonConvert.SerializeObject(en);

            var path = string.Format("EmployeeReqHistory/PostEmployeeRequestsAsync?{0}", querystring);
           
            return await CoreSingleResultListHttpRequestAsync<EmployeeHistoryViewModel>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultListDTO<EmployeeHistoryViewModel>> GetEmployeeReqHistoryOwner(HistoryRequestOwnerFilter en, int? pageSize = null, int? pageIndex = null)
        {
            var querystringParams = new List<string> { };
            if (pageSize != null)
            {
                querystringParams.Add(string.Format("pageSize={0}", pageSize));
            }
            if (pageIndex != null)
            {
                querystringParams.Add(string.Format("pageIndex={0}", pageIndex));
            }
            var querystring = string.Join("&", querystringParams);

            var body = JsonConvert.SerializeObject(en);

            // Same query handling as the plain history call; only the route segment Owner and the
            // filter type change.
            var path = string.Format("EmployeeReqHistory/Owner?{0}", querystring);

            return await CoreSingleResultListHttpRequestAsync<EmployeeHistoryViewModel>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultListDTO<EmployeeHistoryViewModel>> GetEmployeeReqHistoryManager(HistoryRequestManagerFilter en, int? pageSize = null, int? pageIndex = null)
        {
            var querystringParams = new List<string> { };
            if (pageSize != null)
            {
                querystringParams.Add(string.Format("pageSize={0}", pageSize));
            }
            if (pageIndex != null)
            {
                querystringParams.Add(string.Format("pageIndex={0}", pageIndex));
            }
            var querystring = string.Join("&", querystringParams);

            var body = JsonConvert.SerializeObject(en);

            var path = string.Format("EmployeeReqHistory/Manager?{0}", querystring);

            return await CoreSingleResultListHttpRequestAsync<EmployeeHistoryViewModel>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultListDTO<EmployeeHistoryViewModel>> GetEmployeeReqHistoryAdminHR(HistoryRequestAdminHrFilter en, int? pageSize = null, int? pageIndex = null)
        {
            var querystringParams = new List<string> { };
            if (pageSize != null)
            {
                querystringParams.Add(string.Format("pageSize={0}", pageSize));
            }
            if (pageIndex != null)
            {
                querystringParams.Add(string.Format("pageIndex={0}", pageIndex));
            }
            var querystring = string.Join("&", querystringParams);

            var body = JsonConvert.SerializeObject(en);

            var path = string.Format("EmployeeReqHistory/AdminHR?{0}", querystring);

            return await CoreSingleResultListHttpRequestAsync<EmployeeHistoryViewModel>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultDTO<EmployeeHistoryViewModel>> GetEmployeeReqHistoryByFlowActionId(int flowActionId, string AccessType)
        {
           
          // The placeholders are swapped, so the access type comes before the id. For example,
          // flowActionId 42 with AccessType Manager gives
          // EmployeeReqHistory/FlowAction/Manager/42.
          var path = string.Format("EmployeeReqHistory/FlowAction/{1}/{0}", flowActionId,AccessType);

            return await CoreSingleResultHttpRequestAsync<EmployeeHistoryViewModel>(HttpRequestMethod.Get, path);
        }

        public static async Task<SingleResultDTO<EmployeeHistoryViewModel>> GetEmployeeReqHistoryByFlowId(int flowId, string AccessType)
        {

            // Same ordering as the flow-action lookup: the access type segment comes first, then
            // the flow id.
            var path = string.Format("EmployeeReqHistory/Flow/{1}/{0}", flowId, AccessType);

            return await CoreSingleResultHttpRequestAsync<EmployeeHistoryViewModel>(HttpRequestMethod.Get, path);
        }


        public static async Task<SingleResultDTO<long>> GetEmployeeReqHistoryCount()
        {

            // No filter or paging is sent, and the reply is read as a single long.
            var path = string.Format("EmployeeReqHistory/Count");

            return await CoreSingleResultHttpRequestAsync<long>(HttpRequestMethod.Get, path);
        }


    }
}
