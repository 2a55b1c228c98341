/*
 * Reads and updates the current user's agreements through the shared core request helpers. The
 * read is a GET with a fixed query string, and the update is a PUT whose body is the serialised
 * array.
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
        public static async Task<SingleResultListDTO<CurrentUserAgreementView>> GetCurrentUserAgreements(int type = 0, bool testMode = false)
        {
            // Only testMode and type vary; with the defaults the query ends in
            // testMode=False&type=0.
            var path = string.Format("CurrentUserAgreements?allItems=true&includeHTMLIfNotAccepted=true&testMode={0}&type={1}", testMode, type);
            return await CoreSingleResultListHttpRequestAsync<CurrentUserAgreementView>(HttpRequestMethod.Get, path, null);
        }
        
        public static async Task<SingleResultDTO<object>> UpdateCurrentUserAgreementsAsync(CurrentUserAgreementUpdate[] userAgreementUpdates)
        {
            var body = JsonConvert.SerializeObject(userAgreementUpdates);
            var path = string.Format("CurrentUserAgreements");
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, path, body);
        }
    }
}
