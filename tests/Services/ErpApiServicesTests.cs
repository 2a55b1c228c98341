/*
 * Exercises ErpApiServices against a local HTTP listener whose handler each test replaces with
 * ApiTestServer.Reset, which also records the requests received. The constructor points the dev
 * base URL at the listener, enables the test ERP user and clears the stored ERP user, so each test
 * begins with a login. Dispose puts back the captured base URL and the flag. The tests cover token
 * renewal after a 401, giving up after one retry, a null result on other failures, and the bearer
 * sent on GET calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MobileTAv4.Services;
using MobileTAv4.Tests.Api;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace MobileTAv4.Tests.Services
{
    /// <summary>
    /// ErpApiServices against the test listener: the ERP dev base URL comes from
    /// ERP_API_DEV_BASE_URL (App.IsTestERPUser picks the dev host and the fixed ERP user), and the
    /// signed-in user is kept in Application.Current.Properties.
    /// </summary>
    [Collection("ApiServer")]
    public class ErpApiServicesTests : IDisposable
    {
        const string Login = "/erpapi/api/User/Login";
        const string AssetDetail = "/erpapi/Asset/GetAssetDetail";
        /// <summary>
        /// A reply with Result 0 and an asset code, which the service is expected to parse into
        /// Result and Data.
        /// </summary>
        const string AssetOk = "{\"Result\":0,\"Message\":\"ok\",\"Data\":{\"code\":\"A1\"}}";

        static ErpApiServicesTests()
        {
            // LoginAsync saves the user with Application.SavePropertiesAsync: the app's store on the phone.
            MobileTAv4.Tests.AndroidHost.Start();
        }

        /// <summary>
        /// Field initializers run before the constructor body, so this captures the value from
        /// before the override below.
        /// </summary>
        readonly string _devBaseUrl = Environment.GetEnvironmentVariable("ERP_API_DEV_BASE_URL");

        public ErpApiServicesTests()
        {
            // Points the services at the listener's port under the path that the constants expect.
            Environment.SetEnvironmentVariable("ERP_API_DEV_BASE_URL", $"http://127.0.0.1:{ApiTestServer.Port}/erpapi/");
            App.IsTestERPUser = true;
            ErpApiServices.ClearERPUser();
            Application.Current.Properties.Remove("ERP_USER");
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ERP_API_DEV_BASE_URL", _devBaseUrl);
            App.IsTestERPUser = false;
            ErpApiServices.ClearERPUser();
        }

        /// <summary>
        /// Builds the login reply with the given token and a fixed UserId.
        /// </summary>
        static string LoginReply(string token) => "{\"Token\":\"" + token + "\",\"UserId\":7}";

        [Fact]
        public async Task ExpiredToken_LogsInAgainOnce_AndRetriesWithTheNewToken()
        {
            int logins = 0;
            // Each login returns a new token (T1, then T2). The asset call accepts only T2, so the
            // first attempt gets a 401. Interlocked keeps the count correct if the handler runs on
            // another thread.
            ApiTestServer.Reset(r =>
            {
                if (r.PathAndQuery == Login)
                    return (200, LoginReply("T" + Interlocked.Increment(ref logins)));
                if (r.PathAndQuery == AssetDetail)
                    return r.Header("Authorization") == "Bearer T2" ? (200, AssetOk) : (401, "");
                return (404, "");
            });

            var result = await ErpApiServices.GetAssetDetailAsync("A1");

            Assert.Equal(0, result.Result);
            Assert.Equal("A1", result.Data.code);
            // Exactly two logins: the first one and a single renewal after the 401.
            Assert.Equal(2, logins);
            var calls = ApiTestServer.Requests.Where(r => r.PathAndQuery == AssetDetail).ToList();
            // The retry resends the same body with the new token.
            Assert.Equal(new[] { "Bearer T1", "Bearer T2" }, calls.Select(c => c.Header("Authorization")));
            Assert.All(calls, c => Assert.Contains("\"AssetCode\":\"A1\"", c.Body));
            Assert.Contains("\"UserName\"", ApiTestServer.Requests.First(r => r.PathAndQuery == Login).Body);
        }

        [Fact]
        public async Task Unauthorized_AfterTheRetry_IsResultMinusOne_WithoutLoopingLogins()
        {
            int logins = 0;
            ApiTestServer.Reset(r =>
            {
                if (r.PathAndQuery == Login)
                    return (200, LoginReply("T" + Interlocked.Increment(ref logins)));
                // Every call except login returns 401, so the retry also fails.
                return (401, "");
            });

            var result = await ErpApiServices.GetAssetDetailAsync("A1");

            // The service returns Result -1 with its fixed message. Two logins and two asset calls
            // show that it retried only once.
            Assert.Equal(-1, result.Result);
            Assert.Equal("ยืนยันตัวตนล้มเหลว", result.Message);
            Assert.Equal(2, logins);
            Assert.Equal(2, ApiTestServer.Requests.Count(r => r.PathAndQuery == AssetDetail));
        }

        [Fact]
        public async Task OtherFailureStatus_GivesNull()
        {
            // A 500 status yields null rather than a result object.
            ApiTestServer.Reset(r => r.PathAndQuery == Login ? (200, LoginReply("T1")) : (500, "oops"));

            Assert.Null(await ErpApiServices.GetAssetDetailAsync("A1"));
        }

        [Fact]
        public async Task CallsNamingNeedCheckToken_SendTheToken()
        {
            ApiTestServer.Reset(r => r.PathAndQuery == Login ? (200, LoginReply("T1")) : (200, "{\"Result\":0,\"Data\":[]}"));

            var result = await ErpApiServices.GetAssetTransferFormDivisionList();

            Assert.Equal(0, result.Result);
            // Single also proves that the call was made exactly once.
            var call = ApiTestServer.Requests.Single(r => r.PathAndQuery == "/erpapi/AssetChangeForm/GetAssetTransferFormDivisionList");
            Assert.Equal("GET", call.Method);
            Assert.Equal("Bearer T1", call.Header("Authorization"));
        }
    }
}
