using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MobileTAv4.API;
using MobileTAv4.ViewModels;
using Newtonsoft.Json;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The request history as AOTHistoryReqDetailPage reads it: the requests of the given ids, each
    /// with whom it was sent to, its status and the quota of each requested shift. The route
    /// ("{prefix}requesthistories?ids=") is taken from the call's name.
    /// </summary>
    public static class RequestService
    {
        static readonly HttpClient client = new HttpClient();

        public class RequestHistoryResult
        {
            public List<RequestHistoryDataItemViewModel> Items { get; set; } = new List<RequestHistoryDataItemViewModel>();
        }

        public static async Task<RequestHistoryResult> GetRequestHistoryAsync(string prefix, string[] ids)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, SharedConstants.BASE_API_URL + prefix + "requesthistories?ids=" + string.Join(",", ids));
            if (!string.IsNullOrEmpty(MobileTA_API_Service.Token))
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MobileTA_API_Service.Token);
            var response = await client.SendAsync(request);
            return JsonConvert.DeserializeObject<RequestHistoryResult>(await response.Content.ReadAsStringAsync()) ?? new RequestHistoryResult();
        }
    }
}
