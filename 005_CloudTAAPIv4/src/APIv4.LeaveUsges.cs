/*
 * Posts a leave-usage filter as JSON to LeaveUsage/GetSumLeaveUsage with allItems=true in the
 * query. It returns the summed usage rows through the core list helper.
 */
using System;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {
        public static async Task<SingleResultListDTO<SumLeaveUsageViewModels>> GetLeaveUsage(LeavesUsageFillterParam usageFillterParam)
        {
            var body = JsonConvert.SerializeObject(usageFillterParam);
            var path = string.Format("LeaveUsage/GetSumLeaveUsage?allItems=true");

            return await CoreSingleResultListHttpRequestAsync<SumLeaveUsageViewModels>(HttpRequestMethod.Post, path,body);
        }
    }
}
