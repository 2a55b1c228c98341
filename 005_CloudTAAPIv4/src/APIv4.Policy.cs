/*
 * Looks up a policy with one GET whose query string holds only the filters the caller supplied,
 * and returns a single policy view.
 */
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {
        
        public static async Task<SingleResultDTO<PolicyHTMLViewDTO>> GetPolicyFilter(int? id = null, string name = null, bool? isActive = null)
        {
            var querystringParams = new List<string> { };
            if (id != null)
            {
                querystringParams.Add(string.Format("id={0}", id.Value));
            }
            if (!string.IsNullOrEmpty(name))
            {
                querystringParams.Add(string.Format("name={0}", name));
            }
            if (isActive != null)
            {
                querystringParams.Add(string.Format("isActive={0}", isActive.Value));
            }
            // Pairs are joined in the fixed order id, name, isActive, and an empty name counts as
            // absent. For example, id 5 with isActive true gives Policy/Filter?id=5&isActive=True;
            // with no filters the path ends in a bare ?.
            var querystring = string.Join("&", querystringParams);
            
            var path = string.Format("Policy/Filter?{0}", querystring);
            return await CoreSingleResultHttpRequestAsync<PolicyHTMLViewDTO>(HttpRequestMethod.Get, path, null);
        }
    }
}
