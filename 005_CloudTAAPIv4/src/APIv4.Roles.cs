/*
 * Handles roles and role membership. It lists roles, and lists users in or not in a named role, by
 * GET. It adds memberships by POST and removes them either one at a time, with names in the path,
 * or in bulk, with a JSON list in the DELETE body. The role name goes straight into the path
 * segment exactly as given.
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
        
        public static async Task<SingleResultListDTO<RoleViewDTO>> GetRoles(bool includeSystem)
        {
            var path = string.Empty;
            // includeSystem is formatted as True or False, ahead of the fixed allItems=true.
            path = string.Format("Roles?includeSystem={0}&allItems=true", includeSystem);

            return await CoreSingleResultListHttpRequestAsync<RoleViewDTO>(HttpRequestMethod.Get, path);
        }


        public static async Task<SingleResultListDTO<UserInRolesViewDTO>> GetUserInRole(string roleName)
        {
            var path = string.Empty;
            path = string.Format("UserInRoles/{0}?allItems=true", roleName);

            return await CoreSingleResultListHttpRequestAsync<UserInRolesViewDTO>(HttpRequestMethod.Get, path);
        }

        public static async Task<SingleResultListDTO<UserInRolesViewDTO>> GetUserNotInRole(string roleName)
        {
            var path = string.Empty;
            path = string.Format("UserInRoles/NotInRole/{0}?allItems=true", roleName);

            return await CoreSingleResultListHttpRequestAsync<UserInRolesViewDTO>(HttpRequestMethod.Get, path);
        }

        public static async Task<SingleResultDTO<object>> AddUserInRoles(List<UserInRolesAddDTO> userAdd)
        {
            var body = JsonConvert.SerializeObject(userAdd);
            var path = "UserInRoles";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }
        public static async Task<SingleResultDTO<object>> DeleteUserInRole(UserInRolesDeleteDTO userDelete)
        {
            // The role name comes before the user name, so role Admin and user u1 give
            // UserInRoles/Admin/u1; no body is sent.
            var path = string.Format("UserInRoles/{0}/{1}", userDelete.roleName, userDelete.userName);

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, path, null);
        }

        public static async Task<SingleResultDTO<object>> DeleteUserInRoles(List<UserInRolesDeleteDTO> userDelete)
        {
            // The bulk form sends the list as a DELETE body to the bare UserInRoles path, unlike
            // the single delete.
            var body = JsonConvert.SerializeObject(userDelete);
            var path = "UserInRoles";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, path,body);
        }

        
    }
}
