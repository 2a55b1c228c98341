/*
 * Wraps two country lookups of the remote API as static GET calls. Each builds a relative path and
 * hands it to a shared core request helper, which returns the typed result wrapper; neither call
 * sends a body.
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
        public static async Task<SingleResultListDTO<CountryNoneRoleViewDTO>> GetCountryNoneRole(bool allItems = true)
        {
            var querystringParams = new List<string> { };
            // A bool formats as True or False, so the default gives the path
            // Countries/NoneRole?allItems=True.
            querystringParams.Add(string.Format("allItems={0}", allItems));
            var querystring = string.Join("&", querystringParams);

            var path = string.Format("Countries/NoneRole?{0}", querystring);
            return await CoreSingleResultListHttpRequestAsync<CountryNoneRoleViewDTO>(HttpRequestMethod.Get, path, null);
        }

        public static async Task<SingleResultDTO<CountryFromIp>> GetCountryFromIP(string ipAddress)
        {
            var path = string.Format("Countries/GetAddressFromIP/{0}", ipAddress);
            return await CoreSingleResultHttpRequestAsync<CountryFromIp>(HttpRequestMethod.Get, path, null);
        }
    }
}
