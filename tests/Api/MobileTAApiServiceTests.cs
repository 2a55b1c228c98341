/*
 * Calls MobileTA_API_Service against the local ApiTestServer and checks both sides of each call.
 * Each test first gives the server a canned reply through Reset, then calls GetCalendars, then
 * checks the parsed response and, where it matters, the request the server recorded. The server's
 * Handler and Requests are static, so these tests share the "ApiServer" collection, which runs
 * them one at a time.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MobileTAv4.API;
using Xunit;

namespace MobileTAv4.Tests.Api
{
    [Collection("ApiServer")]
    public class MobileTAApiServiceTests
    {
        [Fact]
        public async Task GetCalendars_ReadsTheListUnderItsKey_AndSendsTheToken()
        {
            // Reset also empties the recorded requests, so Requests.Single() below sees only the
            // request made by this call.
            ApiTestServer.Reset(r => (200, "{\"returnCode\":0,\"returnMessage\":\"ok\",\"calendars\":[{\"employeeId\":\"0003\",\"datetime\":\"2024-05-01\",\"inoutstatus\":\"leave\"}]}"));
            MobileTA_API_Service.Token = "legacy-token";

            var response = await MobileTA_API_Service.GetCalendars("0003", "20240501", "20240531");

            Assert.True(response.Success);
            var days = Assert.IsType<List<CalendarData>>(response.Data);
            // The test expects a day whose inoutstatus is "leave" to come back with IsRequest set.
            Assert.True(days.Single().IsRequest);
            Assert.False(string.IsNullOrEmpty(response.Message)); // the localized text comes from the embedded resource
            var sent = ApiTestServer.Requests.Single();
            // The employee id and both dates are sent unchanged as query values. The path starts
            // with /mobileta/api/ because the module initializer set MOBILETA_API_BASE_URL to
            // MobileTABase before the service read it.
            Assert.Equal("/mobileta/api/calendars?employeeId=0003&fromDate=20240501&toDate=20240531", sent.PathAndQuery);
            Assert.Equal("Bearer legacy-token", sent.Header("Authorization"));
        }

        [Fact]
        public async Task RefusedOrUnauthorized_IsNotSuccess_WithTheServersMessageOrNeedAuthen()
        {
            // An HTTP 200 with a non-zero returnCode is a refusal: the server's returnMessage
            // becomes Message and Data stays null.
            ApiTestServer.Reset(r => (200, "{\"returnCode\":5,\"returnMessage\":\"No such employee\"}"));
            var refused = await MobileTA_API_Service.GetCalendars("9999", "20240501", "20240531");
            Assert.False(refused.Success);
            Assert.Equal("No such employee", refused.Message);
            Assert.Null(refused.Data);

            // A bare 401 with an empty body is expected to set NeedAuthen and still give a
            // non-empty Message.
            ApiTestServer.Reset(r => (401, ""));
            var unauthorized = await MobileTA_API_Service.GetCalendars("0003", "20240501", "20240531");
            Assert.False(unauthorized.Success);
            Assert.True(unauthorized.NeedAuthen);
            Assert.False(string.IsNullOrEmpty(unauthorized.Message));
        }
    }
}
