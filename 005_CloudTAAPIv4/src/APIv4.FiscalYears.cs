/*
 * Manages fiscal years through the core helpers with the usual verbs: GET for the full list or one
 * id, POST to add, PUT to update and DELETE by id. Add and update each take one object but wrap it
 * in a one-element list before serialising, so their body is a JSON array of length one.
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
        
        public static async Task<SingleResultListDTO<FiscalYearsViewDTO>> GetFiscalYears()
        {
            // The empty initial value is replaced at once, and this path carries no caller input.
            var path = string.Empty;
            path = string.Format("FiscalYears?allItems=true");

            return await CoreSingleResultListHttpRequestAsync<FiscalYearsViewDTO>(HttpRequestMethod.Get, path);
        }

        public static async Task<SingleResultDTO<FiscalYearsViewDTO>> GetFiscalYear(int id)
        {
            var path = string.Empty;
            path = string.Format("FiscalYears/{0}", id);

            return await CoreSingleResultHttpRequestAsync<FiscalYearsViewDTO>(HttpRequestMethod.Get, path);
        }

        public static async Task<SingleResultDTO<object>> AddFiscalYear(FiscalYearsAddDTO fiscalYearsAdd)
        {
            var body = JsonConvert.SerializeObject(new List<FiscalYearsAddDTO>
            {
                fiscalYearsAdd
            });
            var path = "FiscalYears";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultDTO<object>> UpdateFiscalYear(FiscalYearsEditDTO fiscalYearsEdit)
        {
            var body = JsonConvert.SerializeObject(new List<FiscalYearsEditDTO>
            {
                fiscalYearsEdit
            });
            var path = "FiscalYears";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, path, body);
        }
        

        /// <summary>
        /// The id is the only input and goes in the path; no body is sent.
        /// </summary>
        public static async Task<SingleResultDTO<object>> DeleteFiscalYear(int id)
        {
            var path = string.Format("FiscalYears/{0}", id);

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, path);
        }
    }
}
