/*
 * Fetches the data bundles for two mobile screens, settings and shift moves. Each is a GET with
 * the employee id in the query and no body.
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
        

        public static async Task<SingleResultDTO<SettingPageData>> GetSettingPageData(string employeeId)
        {

            // The path has a slash before the ?, giving MobileData/Setting/?employeeId=..., and
            // the id is inserted as given.
            var path = string.Format("MobileData/Setting/?employeeId={0}", employeeId);
            return await CoreSingleResultHttpRequestAsync<SettingPageData>(HttpRequestMethod.Get, path, null);
        }

        public static async Task<SingleResultDTO<MoveShiftPageData>> GetMoveShiftPageData(string employeeId)
        {

            var path = string.Format("MobileData/MoveShift/?employeeId={0}", employeeId);
            return await CoreSingleResultHttpRequestAsync<MoveShiftPageData>(HttpRequestMethod.Get, path, null);
        }
    }
}
