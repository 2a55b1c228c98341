using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using MobileTAv4.API;
using Newtonsoft.Json;

namespace MobileTAv4.Views
{
    /// <summary>
    /// The leave types of the mobile API ("leavetypes"), read once and then kept for the request
    /// detail pages.
    /// </summary>
    public static class RequestLeaveType
    {
        /// <summary>
        /// One client serves every call of this class.
        /// </summary>
        static readonly HttpClient client = new HttpClient();
        static List<LeaveTypeData> _leaveTypes;

        public static async Task<List<LeaveTypeData>> LoadType()
        {
            // Two calls made before the first response arrives both send a request, and the later
            // result is the one kept.
            if (_leaveTypes == null)
            {
                var request = new HttpRequestMessage(HttpMethod.Get, SharedConstants.BASE_API_URL + "leavetypes");
                // Without a token, the request goes out with no Authorization header.
                if (!string.IsNullOrEmpty(MobileTA_API_Service.Token))
                    request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", MobileTA_API_Service.Token);
                var response = await client.SendAsync(request);
                // A null body, or one without LeaveTypes, caches an empty list, so later calls
                // return it without asking again.
                _leaveTypes = JsonConvert.DeserializeObject<ResponseLeaveTypes>(await response.Content.ReadAsStringAsync())?.LeaveTypes ?? new List<LeaveTypeData>();
            }
            return _leaveTypes;
        }
    }
}
