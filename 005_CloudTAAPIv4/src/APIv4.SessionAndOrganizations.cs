using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using System.Net.Http;
using System.Web;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {
        /// <summary>
        /// Change Locale for errors messages
        /// </summary>
        private static string _Locale = "en-US";
        /// <summary>
        /// Set Address API access (null is from setting)
        /// </summary>
        private static string _AlterUrl = null;
        /// <summary>
        /// Data Cache for Authen
        /// </summary>
        private static CacheAuthenData _CacheAuthenData = null;

        /// <summary>
        /// Time out for connection (timespan)
        /// </summary>
        private static TimeSpan _timeOut = TimeSpan.FromMilliseconds(180000);

        /// <summary>
        /// Always Bypass SSL (Default is false)
        /// </summary>
        private static bool _AlwayByPassSSL = false;

        /// <summary>
        /// Pairing enrollmet in Cloud (to TimeAttendance Server)
        /// </summary>
        /// <param name="enrollmentPairingDTO">The enrollement paring DTO.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> PairingEnrollmentsAsync(EnrollmentPairingDTO enrollmentPairingDTO)
        {
            // The single DTO is wrapped in a one-element list because the endpoint takes a JSON
            // array, so the body is [ {...} ] rather than a bare object.
            String PostData = JsonConvert.SerializeObject(new List<EnrollmentPairingDTO> { enrollmentPairingDTO });
            String url = $"Enrollments/Match";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Unpairing enrollment in Cloud
        /// </summary>
        /// <param name="enrollmentPairingDTO">The enrollment pairing dto.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> UnpairingEnrollmentsAsync(EnrollmentPairingDTO enrollmentPairingDTO)
        {
            // Same array-wrapped body as pairing; only the route differs, so the two calls must
            // keep the same payload shape.
            String PostData = JsonConvert.SerializeObject(new List<EnrollmentPairingDTO> { enrollmentPairingDTO });
            String url = $"Enrollments/Unmatch";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Logs the out.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> LogOutAsync(string deviceId)
        {
            // The device id travels in a DeviceSuspendDTO body rather than the route, so a null id
            // is serialized as a null field and sent as-is.
            String PostData = JsonConvert.SerializeObject(new DeviceSuspendDTO
            {
                deviceId = deviceId
            });
            String url = $"Logout";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Gets the organizaion.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;OrganizationViewDTO&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<OrganizationViewDTO>> GetOrganizaionAsync(int orgId)
        {
            String url = $"Organizations/{orgId}";
            return await CoreSingleResultHttpRequestAsync<OrganizationViewDTO>(HttpRequestMethod.Get, url);
        }

        /// <summary>
        /// Adds the organizaion.
        /// </summary>
        /// <param name="organizationAddDTO">The organization add dto.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> AddOrganizaionAsync(OrganizationAddDTO organizationAddDTO)
        {
            String PostData = JsonConvert.SerializeObject(new List<OrganizationAddDTO> { organizationAddDTO });
            String url = $"Organizations";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, PostData);
        }

        /// <summary>
        /// Updates the organizaion.
        /// </summary>
        /// <param name="organizationEditDTO">The organization edit dto.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> UpdateOrganizaionAsync(OrganizationEditDTO organizationEditDTO)
        {
            // The edit DTO is placed in a List<OrganizationAddDTO>, so serialization follows the
            // runtime type and any fields the edit type adds are still written.
            String PostData = JsonConvert.SerializeObject(new List<OrganizationAddDTO> { organizationEditDTO });
            String url = $"Organizations";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Gets the organizations children.
        /// </summary>
        /// <param name="parentId">The parent identifier.</param>
        /// <param name="includeEmployee">if set to <c>true</c> [include employee].</param>
        /// <param name="includeApprover">if set to <c>true</c> [include approver].</param>
        /// <returns>Task&lt;SingleResultDTO&lt;OraganizationChildrenMemberViewDTO&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<OraganizationChildrenMemberViewDTO>> GetOrganizaionsChildrenAsync(int? parentId = null, bool includeEmployee = false, bool includeApprover = false)
        {
            // All three parameters are always sent; a null parentId yields "parentId=" with an
            // empty value rather than omitting the key.
            List<String> wherelst = new List<string>();
            wherelst.Add($"parentId={parentId}");
            // Booleans interpolate as "True"/"False" with a capital letter, so the server must
            // parse them case-insensitively.
            wherelst.Add($"includeEmployee={includeEmployee}");
            wherelst.Add($"includeApprover={includeApprover}");
            String where = String.Join("&", wherelst);

            String url = $"Organizations/Children?{where}";
            return await CoreSingleResultHttpRequestAsync<OraganizationChildrenMemberViewDTO>(HttpRequestMethod.Get, url);
        }

        /// <summary>
        /// Moves the organization.
        /// </summary>
        /// <param name="moveDTO">The move dto.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> MoveOrganizationAsync(OrganizationMoveDTO moveDTO)
        {
            String PostData = JsonConvert.SerializeObject(moveDTO);
            String url = $"Organizations/Move";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Deletes the organization.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> DeleteOrganizationAsync(int orgId)
        {
            String url = $"Organizations/{orgId}";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url);
        }

        /// <summary>
        /// Gets the organization employees.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="thumbnail">if set to <c>true</c> [thumbnail].</param>
        /// <param name="allItems">if set to <c>true</c> [all items].</param>
        /// <returns>Task&lt;SingleResultListDTO&lt;EmployeeOrganizationViewDTO&gt;&gt;.</returns>
        public async static Task<SingleResultListDTO<EmployeeOrganizationViewDTO>> GetOrganizationEmployeesAsync(int orgId, bool thumbnail = false, bool allItems = true)
        {
            // Both flags are always sent, so the query string never ends up empty after the "?".
            List<String> wherelst = new List<string>();
            wherelst.Add($"thumbnail={thumbnail}");
            wherelst.Add($"allItems={allItems}");
            String where = String.Join("&", wherelst);

            // The org id goes into the path and the flags into the query, e.g. orgId 5 gives
            // "OrganizationEmployees/5?thumbnail=False&allItems=True".
            String url = $"OrganizationEmployees/{orgId}?{where}";
            return await CoreSingleResultListHttpRequestAsync<EmployeeOrganizationViewDTO>(HttpRequestMethod.Get, url);

        }

        /// <summary>
        /// Gets the employees not in org.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="thumbnail">if set to <c>true</c> [thumbnail].</param>
        /// <param name="allItems">if set to <c>true</c> [all items].</param>
        /// <returns>Task&lt;SingleResultListDTO&lt;EmployeeViewDTO&gt;&gt;.</returns>
        public async static Task<SingleResultListDTO<EmployeeViewDTO>> GetEmployeesNotInOrgAsync(int orgId, bool thumbnail = false, bool allItems = true)
        {
            List<String> wherelst = new List<string>();
            wherelst.Add($"thumbnail={thumbnail}");
            wherelst.Add($"allItems={allItems}");
            String where = String.Join("&", wherelst);

            String url = $"OrganizationEmployees/NotInOrganization/{orgId}?{where}";
            return await CoreSingleResultListHttpRequestAsync<EmployeeViewDTO>(HttpRequestMethod.Get, url);

        }

        /// <summary>
        /// Adds the employees to org.
        /// </summary>
        /// <param name="employeeOrganizationAddDTO">The employee organization add dto.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> AddEmployeesToOrgAsync(EmployeeOrganizationAddDTO employeeOrganizationAddDTO)
        {
            String PostData = JsonConvert.SerializeObject(new List<EmployeeOrganizationAddDTO> { employeeOrganizationAddDTO });
            String url = $"OrganizationEmployees";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, PostData);
        }

        /// <summary>
        /// Updates the employee org.
        /// </summary>
        /// <param name="employeeOrganizationUpdateDTO">The employee organization update dto.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> UpdateEmployeeOrgAsync(EmployeeOrganizationUpdateDTO employeeOrganizationUpdateDTO)
        {
            String PostData = JsonConvert.SerializeObject(new List<EmployeeOrganizationUpdateDTO> { employeeOrganizationUpdateDTO });
            String url = $"OrganizationEmployees";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Deletes the employee in org.
        /// </summary>
        /// <param name="orgId">The org identifier.</param>
        /// <param name="empId">The emp identifier.</param>
        /// <param name="newDefaultOrg">The new default org.</param>
        /// <param name="force">if set to <c>true</c> [force].</param>
        /// <returns>Task&lt;SingleResultDTO&lt;EmployeeOrganizationDeleteReturnDTO&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<EmployeeOrganizationDeleteReturnDTO>> DeleteEmployeeInOrgAsync(int orgId, string empId, int? newDefaultOrg = null, bool force = false)
        {
            // A null newDefaultOrg still puts the key in the query with an empty value, e.g.
            // "?newDefaultOrg=&force=False"; empId is inserted into the path without escaping.
            String url = $"OrganizationEmployees/{orgId}/{empId}?newDefaultOrg={newDefaultOrg}&force={force}";
            return await CoreSingleResultHttpRequestAsync<EmployeeOrganizationDeleteReturnDTO>(HttpRequestMethod.Delete, url);
        }

        /// <summary>
        /// Updates the prefer language.
        /// </summary>
        /// <param name="preferLanguage">The prefer language.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> UpdatePreferLanguageAsync(string preferLanguage)
        {
            String PostData = JsonConvert.SerializeObject(new PreferLanguageUpdateDTO
            {
                preferLanguage = preferLanguage
            });
            String url = $"Profile/PreferLanguage";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Updates the user device.
        /// </summary>
        /// <param name="userDeviceUpdateDTO">The user device update dto.</param>
        /// <returns>Task&lt;SingleResultDTO&lt;System.Object&gt;&gt;.</returns>
        public async static Task<SingleResultDTO<object>> UpdateUserDeviceAsync(UserDeviceUpdateDTO userDeviceUpdateDTO)
        {
            String PostData = JsonConvert.SerializeObject(userDeviceUpdateDTO);
            String url = $"UserDevices";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Gets the members.
        /// </summary>
        /// <param name="leaderId">The leader identifier (optional).</param>
        /// <param name="organizationId">The organization identifier</param>
        /// <param name="includeSubOrganization">if set to <c>true</c> [include sub organization].</param>
        /// <param name="includeSelf">if set to <c>true</c> [include self].</param>
        /// <param name="includeOrg">if set to <c>true</c> [include organization].</param>
        /// <param name="onlyDefaultMember">if set to <c>true</c> [show default employees only].</param>
        /// <param name="pageSize">Size of the page.</param>
        /// <param name="pageIndex">Index of the page.</param>
        /// <param name="filterText">The filter text.</param>
        /// <returns>Task&lt;SingleResultListDTO&lt;EmployeeMinimumViewDTO&gt;&gt;.</returns>
        public async static Task<SingleResultListDTO<EmployeeMinimumViewDTO>> GetMembers(string leaderId = null, int? organizationId = null, bool includeSubOrganization = false, bool includeSelf = false, bool includeOrg = false, bool onlyDefaultMember = false, int? pageSize = null, int? pageIndex = null, string filterText = null)
        {
            // The four boolean flags are always sent; the optional filters below are added only
            // when they have a value.
            List<String> wherelst = new List<string>();
            wherelst.Add($"includeSubOrganization={includeSubOrganization}");
            wherelst.Add($"includeSelf={includeSelf}");
            wherelst.Add($"includeOrg={includeOrg}");
            wherelst.Add($"onlyDefaultMember={onlyDefaultMember}");


            if (!String.IsNullOrEmpty(leaderId))
            {
                wherelst.Add($"leaderId={leaderId}");
            }

            if (organizationId != null)
            {
                wherelst.Add($"organizationId={organizationId.Value}");
            }

            // filterText is URL encoded, so characters such as '&', '=' or spaces stay part of
            // the filter value the server sees.
            if (!String.IsNullOrEmpty(filterText))
            {
                wherelst.Add($"filterText={Uri.EscapeDataString(filterText)}");
            }

            // Paging is sent only when both size and index are given; if either is missing the
            // request asks for allItems instead and the other value is dropped.
            if (pageSize != null && pageIndex != null)
            {
                wherelst.Add($"pageSize={pageSize.Value}");
                wherelst.Add($"pageIndex={pageIndex.Value}");
            }
            else
            {
                // Interpolating the literal true produces "allItems=True".
                wherelst.Add($"allItems={true}");
            }
            String where = String.Join("&", wherelst);

            String url = $"Members?{where}";
            return await CoreSingleResultListHttpRequestAsync<EmployeeMinimumViewDTO>(HttpRequestMethod.Get, url);
        }
        /// <summary>
        /// Gets the notification contents.
        /// </summary>
        /// <param name="pageIndex">Pageindex</param>
        /// <param name="pageSize">Page size</param>
        /// <param name="seen">Seen</param>
        /// <param name="deleted">Deleted</param>
        /// <param name="notificationType">Type</param>
        /// <returns>The notifications result.</returns>
        public async static Task<SingleResultListDTO<NotificationContentsViewDTO>> GetNotificationContents(int? pageIndex = null, int? pageSize = null, bool? seen = null, bool? deleted = false, int? notificationType = 0)
        {
            // Paging needs both values; if either is null the whole list is requested with
            // allItems and any single value given is ignored.
            List<String> wherelst = new List<string>();
            if (!pageIndex.HasValue || !pageSize.HasValue)
            {
                wherelst.Add($"allItems={true}");
            }
            else
            {
                wherelst.Add($"pageIndex={pageIndex}");
                wherelst.Add($"pageSize={pageSize}");
            }
            // A null filter leaves its key out entirely, which differs from sending False; the
            // defaults here (deleted=false, notificationType=0) mean both keys are sent unless the
            // caller passes null.
            if (seen.HasValue)
            {
                wherelst.Add($"seen={seen}");
            }
            if (deleted.HasValue)
            {
                wherelst.Add($"deleted={deleted}");
            }
            if (notificationType.HasValue)
            {
                wherelst.Add($"notificationType={notificationType}");
            }

            String where = String.Join("&", wherelst);
            String url = $"NotificationContents?{where}";

            return await CoreSingleResultListHttpRequestAsync<NotificationContentsViewDTO>(HttpRequestMethod.Get, url);
        }
        /// <summary>
        /// Gets the notification contents count.
        /// </summary>
        /// <param name="seen">Seen</param>
        /// <param name="deleted">Deleted</param>
        /// <param name="notificationType">Type</param>
        /// <returns>The notifications count result.</returns>
        public async static Task<SingleResultDTO<long>> GetNotificationContentsCount(bool? seen = false, bool? deleted = false, int? notificationType = 0)
        {
            // Defaults differ from the list call: seen defaults to false here, so by default the
            // count covers unseen items only while the list covers both.
            List<String> wherelst = new List<string>();
            if (seen.HasValue)
            {
                wherelst.Add($"seen={seen}");
            }
            if (deleted.HasValue)
            {
                wherelst.Add($"deleted={deleted}");
            }
            if (notificationType.HasValue)
            {
                wherelst.Add($"notificationType={notificationType}");
            }
            // With all three arguments null the list is empty and the URL ends in a bare "?".
            String where = String.Join("&", wherelst);
            String url = $"NotificationContents/Count?{where}";
            return await CoreSingleResultHttpRequestAsync<long>(HttpRequestMethod.Get, url);
        }

        /// <summary>
        /// Mark notification as seen.
        /// </summary>
        /// <param name="seenId">Seen id</param>
        /// <returns>The result.</returns>
        public async static Task<SingleResultDTO<object>> SeenNotification(int[] seenId)
        {
            // Each id becomes its own NotificationContentSeenDTO, so the body is an array such as
            // [{"id":1},{"id":2}]; a null array throws before any request is made, and an empty
            // array sends "[]".
            string PostData =
                JsonConvert.SerializeObject((new List<NotificationContentSeenDTO>(seenId.Select(x => new NotificationContentSeenDTO()
                {
                    id = x
                }))));
            String url = $"NotificationContents";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, PostData);
        }

        /// <summary>
        /// Deletes the notification.
        /// </summary>
        /// <param name="deleteId">Delete id</param>
        /// <returns>The result.</returns>
        public async static Task<SingleResultDTO<object>> DeleteNotification(int[] deleteId)
        {
            // The ids go in the body of a DELETE request, in the same array-of-objects form as
            // SeenNotification.
            string PostData =
                JsonConvert.SerializeObject((new List<NotificationContentDeleteDTO>(deleteId.Select(x => new NotificationContentDeleteDTO()
                {
                    id = x
                }))));
            String url = $"NotificationContents";
            // Same route as SeenNotification; only the HTTP method tells marking as seen apart
            // from deleting.
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url, PostData);
        }
    }
}
