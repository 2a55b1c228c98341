/*
 * Runs the APIv4 client against a local test server. Each test installs a reply function with
 * ApiTestServer.Reset, makes APIv4 calls, then checks the recorded requests and the parsed
 * results. The tests cover the log-in headers and the bearer token, a single re-login and retry
 * after a 401, no further re-login when the retry also fails, how data, data arrays and returnItem
 * are read, and how code 111 errors become text.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using Xunit;

namespace MobileTAv4.Tests.Api
{
    /// <summary>
    /// The client and the server record are static, so the tests share this collection, which keeps
    /// them from running in parallel with each other.
    /// </summary>
    [Collection("ApiServer")]
    public class APIv4Tests : IDisposable
    {
        /// <summary>
        /// A success envelope with a single data object whose name is "Place A".
        /// </summary>
        private const string Ok = "{\"returnCode\":0,\"returnMessage\":\"OK\",\"data\":{\"name\":\"Place A\",\"place_id\":\"p1\"}}";

        /// <summary>
        /// xUnit builds a new instance for each test, so clearing the cached authentication here
        /// stops a token from one test leaking into the next.
        /// </summary>
        public APIv4Tests()
        {
            APIv4.ClearCacheAuthenData();
            APIv4.SetAlterUrl(ApiTestServer.CloudTABase);
        }

        /// <summary>
        /// Passes null to SetAlterUrl after each test, pairing with the constructor's call.
        /// </summary>
        public void Dispose()
        {
            APIv4.SetAlterUrl(null);
        }

        /// <summary>
        /// Later calls are expected to send "Bearer " followed by this token.
        /// </summary>
        private static (int, string) LoginReply(string token) =>
            (200, "{\"returnCode\":0,\"data\":{\"accessToken\":\"" + token + "\"}}");

        /// <summary>
        /// deviceId goes into the query string, and the credential fields go into request headers,
        /// as the first test checks.
        /// </summary>
        private static Task LogInAsync() =>
            APIv4.LogInAsync(new AuthenData { UserName = "alice", Password = "p@ss", _CompanyCode = "C01", AppId = 1 }, deviceId: "dev1");

        [Fact]
        public async Task LogIn_SendsCredentialsAsHeaders_AndLaterCallsCarryTheToken()
        {
            ApiTestServer.Reset(r => r.PathAndQuery.StartsWith("/ta/api/Login") ? LoginReply("tok-1") : (200, Ok));

            await LogInAsync();
            var result = await APIv4.GetLocationByIdAsync("p1");

            var requests = ApiTestServer.Requests.ToArray();
            Assert.Equal(2, requests.Length);
            var login = requests[0];
            Assert.Equal("/ta/api/Login?deviceId=dev1", login.PathAndQuery);
            Assert.Equal("alice", login.Header("user"));
            Assert.Equal("p@ss", login.Header("password"));
            Assert.Equal("C01", login.Header("_companyCode"));
            Assert.Equal("1", login.Header("appId"));
            // No token is cached yet, because the constructor cleared it.
            Assert.Null(login.Header("Authorization"));

            var call = requests[1];
            Assert.Equal("/ta/api/GeoLocations/PlaceId/p1", call.PathAndQuery);
            Assert.Equal("Bearer tok-1", call.Header("Authorization"));
            Assert.Equal("C01", call.Header("_companyCode"));
            Assert.True(result.IsSuccess);
            Assert.Equal("Place A", result.ResultData.name);
        }

        [Fact]
        public async Task InvalidToken401_LogsInAgainOnce_AndRetriesWithTheNewToken()
        {
            // Counts log-ins: the first hands out "old" and every later one hands out "new".
            int logins = 0;
            ApiTestServer.Reset(r =>
            {
                if (r.PathAndQuery.StartsWith("/ta/api/Login"))
                    return LoginReply(++logins == 1 ? "old" : "new");
                return r.Header("Authorization") == "Bearer new" ? (200, Ok) : (401, "{\"returnCode\":803,\"returnMessage\":\"token invalid\"}");
            });
            await LogInAsync();

            var single = await APIv4.GetLocationByIdAsync("p1");
            Assert.True(single.IsSuccess);
            Assert.Equal("Place A", single.ResultData.name);
            Assert.Equal(2, logins);
            // Trace of the requests after the first log-in: a GET with "Bearer old" gets 401, then
            // a log-in with no header (null), then the retry with "Bearer new" succeeds.
            Assert.Equal(new[] { "Bearer old", null, "Bearer new" },
                ApiTestServer.Requests.Skip(1).Select(r => r.Header("Authorization")).ToArray());
        }

        [Fact]
        public async Task InvalidTokenAgainAfterRetry_IsReturned_WithoutLoopingLogins()
        {
            int logins = 0;
            // Every request other than a log-in fails with 401, while the log-ins hand out t1, t2
            // and so on.
            ApiTestServer.Reset(r => r.PathAndQuery.StartsWith("/ta/api/Login")
                ? LoginReply("t" + ++logins)
                : (401, "{\"returnCode\":803,\"returnMessage\":\"token invalid\"}"));
            await LogInAsync();

            // The third argument sends this call to the test server under /geo/api/ instead of the
            // default base.
            var list = await APIv4.GetGeocodesAsync(13.75, 100.5, $"http://127.0.0.1:{ApiTestServer.Port}/geo/api/");

            Assert.Equal(System.Net.HttpStatusCode.Unauthorized, list.HttpStatusCode);
            Assert.Equal(803, list.ResultCode);
            Assert.Equal(2, logins); // the first log-in and one renewal
            // The four requests are: log-in t1, the call, log-in t2, and the retried call. The
            // second 401 is returned to the caller rather than starting a third log-in.
            Assert.Equal(4, ApiTestServer.Requests.Count);
            // the retry goes to the caller's address, as the first call did
            Assert.All(ApiTestServer.Requests.Where(r => !r.PathAndQuery.StartsWith("/ta/api/Login")),
                r => Assert.Equal("/geo/api/GeoLocations/13.75,100.5", r.PathAndQuery));
        }

        [Fact]
        public async Task Envelope_DataObjectArrayAndReturnItem_AreReadAsTheResult()
        {
            // The closure reads reply when each request arrives, so each step can swap in the next
            // body.
            string reply = null;
            ApiTestServer.Reset(r => (200, reply));

            reply = Ok;
            Assert.Equal("Place A", (await APIv4.GetLocationByIdAsync("p1")).ResultData.name);

            reply = "{\"returnCode\":0,\"data\":[{\"name\":\"First\"},{\"name\":\"Second\"}]}";
            // When data is an array, a single-result call reads its first element.
            Assert.Equal("First", (await APIv4.GetLocationByIdAsync("p1")).ResultData.name);

            reply = "{\"returnCode\":0,\"returnItem\":{\"name\":\"Item\"}}";
            Assert.Equal("Item", (await APIv4.GetLocationByIdAsync("p1")).ResultData.name);

            reply = "{\"returnCode\":0,\"data\":[{\"latitude\":13.75,\"location\":\"A\"},{\"latitude\":1,\"location\":\"B\"}]}";
            var list = await APIv4.GetGeocodesAsync(13.75, 100.5);
            Assert.Equal("/ta/api/GeoLocations/13.75,100.5", ApiTestServer.Requests.Last().PathAndQuery);
            Assert.Equal(new[] { "A", "B" }, list.ResultDatas.Select(x => x.location).ToArray());

            reply = "{\"returnCode\":0,\"data\":{\"location\":\"A\"}}";
            // When data is an object, a list call leaves ResultDatas null.
            Assert.Null((await APIv4.GetGeocodesAsync(1, 2)).ResultDatas);
        }

        [Fact]
        public async Task Code111_TurnsReturnErrorIntoOneLinePerFieldAndMessage()
        {
            ApiTestServer.Reset(r => (400, "{\"returnCode\":111,\"returnMessage\":\"Invalid input\",\"returnError\":{\"Name\":[\"required\"],\"Email\":[\"bad\",\"taken\"]}}"));

            var result = await APIv4.UpdateFiscalYear(new FiscalYearsEditDTO { id = 3, description = "FY" });

            Assert.False(result.IsSuccess);
            Assert.Equal(111, result.ResultCode);
            // Each returnError field becomes a "[Field]" line followed by one "- message" line per
            // message, all joined with Environment.NewLine.
            Assert.Equal(string.Join(Environment.NewLine, "[Name]", "- required", "[Email]", "- bad", "- taken"), result.ResultMessage);
            var sent = ApiTestServer.Requests.Single();
            Assert.Equal("PUT", sent.Method);
            Assert.Contains("\"id\":3", sent.Body);
        }
    }
}
