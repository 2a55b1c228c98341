using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using System.Web;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {

        #region EmployeePictureController
        /// <summary>
        /// Retrieves information for an EmployeePicture.
        /// </summary>
        /// <param name="employeeId">Employee identification</param>
        /// <param name="pictureType">profile, profilePreview, background</param>
        /// <param name="dateTimeOffset">Example: "2018-03-15T14:07:00-05:00"</param>
        /// <remarks>
        ///   <para> profile: The most common preview that is reduced from the background picture with a resolution of 260 x 615.</para>
        ///   <para> profilePreview: A 52 x 123 resolution version of the profile picture, this is zoomed in slightly on the center of the profile picture.</para>
        ///   <para> background: The background picture is the original picture that was uploaded, as long as it conforms to the expected size.  This picture has a maximum resolution of 2000 x 2000.</para>
        ///   <para> dateTimeOffset: Example: "2018-03-15T14:07:00-05:00"</para>
        /// </remarks>
        /// <returns></returns>
        public static async Task<SingleResultDTO<EmployeePictureViewDTO>> GetEmployeePictureAsync(string employeeId = "", string pictureType = "",
            DateTimeOffset? dateTimeOffset = null)
        {
            List<string> ns = new List<string>();
            // A blank or whitespace pictureType is left out entirely, so the server applies its
            // own default rather than receiving "pictureType=".
            if (!string.IsNullOrWhiteSpace(pictureType))
            {
                ns.Add(string.Format("pictureType={0}", pictureType));
            }
            string ps;
            if (dateTimeOffset != null)
            {


                // The offset is written in round-trip form with seven fractional digits and an
                // explicit offset, using the invariant culture so the digits and separators never
                // follow the machine's locale. For example, 2018-03-15 14:07 at -05:00 becomes
                // "2018-03-15T14:07:00.0000000-05:00". It is URL-encoded because the '+' of a
                // positive offset would otherwise be read as a space in the query string, and ':'
                // would be sent raw.
                string uri = WebUtility.UrlEncode(dateTimeOffset.Value.ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz", System.Globalization.CultureInfo.InvariantCulture));
                ns.Add(string.Format("dateTimeOffset={0}", uri));
            }
            // When neither option is given, ps is empty and the URL ends in a bare '?', for
            // example "EmployeePictures/42?".
            ps = string.Join("&", ns);
            // employeeId is placed in the path as given, without encoding. With the default empty
            // string, the path becomes "EmployeePictures/?".
            var url = string.Format("EmployeePictures/{0}?{1}", employeeId, ps);
            SingleResultDTO<EmployeePictureViewDTO> result = await CoreSingleResultHttpRequestAsync<EmployeePictureViewDTO>(HttpRequestMethod.Get, url, null);
            return result;
        }

        /// <summary>
        /// Updates an Employee picture.
        /// If the background picture is set, the system will generate the profile and profile preview automatically.
        /// </summary>
        /// <param name="employeePictureUpdateDTO"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateEmployeePicturesAsync(
            EmployeePictureUpdateDTO employeePictureUpdateDTO)
        {
            // The endpoint takes a JSON array, so the single DTO is wrapped in a one-element list.
            // The same wrapping is used by most Add and Update calls below.
            string requestBody = JsonConvert.SerializeObject(new List<EmployeePictureUpdateDTO>() { employeePictureUpdateDTO });
            var url = "EmployeePictures";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Deletes an employee picture.
        /// </summary>
        /// <param name="employeeId"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeleteEmployeePicturesAsync(string employeeId)
        {
            var url = string.Format("EmployeePictures/{0}", employeeId);
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url, null);
            return result;
        }


        #endregion

        #region PresetLocationController

        /// <summary>
        /// Retrieves information for the Employee belonging to this location.
        /// </summary>
        /// <param name="presetLocationId"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<EmployeeMinimumViewDTO>> GetEmployeebyPresetLocation(int presetLocationId)
        {
            // allItems=true asks for every employee at the location in one response, so no paging
            // is handled here.
            var url = string.Format("EmployeePresetLocations/GetLocationEmployees/{0}?allItems=true",
                presetLocationId);
            SingleResultListDTO<EmployeeMinimumViewDTO> result = await
                CoreSingleResultListHttpRequestAsync<EmployeeMinimumViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }
        /// <summary>
        /// Creates a PresetLocation.
        /// </summary>
        /// <param name="presetLocationAdd"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddPresetLocationAsync(PresetLocationAddDTO presetLocationAdd)
        {
            string requestBody = JsonConvert.SerializeObject(new List<PresetLocationAddDTO> { presetLocationAdd });
            var url = "PresetLocations";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }


        /// <summary>
        /// Retrieves information for an PresetLocations.
        /// </summary>
        /// <param name="id">Id</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<PresetLocationViewDTO>> GetPresetLocationAsync(int id)
        {
            var url = string.Format("PresetLocations/{0}", id);

            SingleResultDTO<PresetLocationViewDTO> result = await CoreSingleResultHttpRequestAsync<PresetLocationViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }


        /// <summary>
        /// Retrieves all locations information.
        /// </summary>
        /// <param name="isActive"></param>
        /// <param name="publicAccess"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<PresetLocationViewDTO>> GetAllPresetLocationsAsync(
          bool? isActive = null, bool? publicAccess = null)
        {
            List<string> ns = new List<string>();
            if (isActive != null)
                ns.Add(string.Format("isActive={0}", isActive));
            if (publicAccess != null)
                ns.Add(string.Format("publicAccess={0}", publicAccess));

            // allItems is always appended, even when there are no filters, so the query string is
            // never empty.
            ns.Add(string.Format("allItems={0}", "true"));

            string ps = string.Join("&", ns);
            var url = string.Format("PresetLocations?{0}", ps);
            SingleResultListDTO<PresetLocationViewDTO> result =
                await CoreSingleResultListHttpRequestAsync<PresetLocationViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }


        /// <summary>
        /// Retrieves information for all Locations by EmployeeId
        /// </summary>
        /// <param name="empId">EmployeeId</param>
        /// <param name="isActive">is the locatioin active</param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<EmployeePresetLocationViewDTO>> GetEmployeePresetAsync(
            string empId, bool? isActive = null)
        {
            List<string> ns = new List<string>();
            if (isActive != null)
                ns.Add(string.Format("isActive={0}", isActive));
            // The empId is placed in the path without encoding, followed by the same
            // always-present allItems flag.
            ns.Add(string.Format("allItems={0}", "true"));
            string ps = string.Join("&", ns);
            var url = string.Format("EmployeePresetLocations/{0}?{1}", empId, ps);
            SingleResultListDTO<EmployeePresetLocationViewDTO> result =
                await CoreSingleResultListHttpRequestAsync<EmployeePresetLocationViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }

        /// <summary>
        /// Assigns employees to preset locations.
        /// </summary>
        /// <param name="emppresetLocationAdd"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddEmployeePresetLocationAsync(List<EmployeePresetLocationAddDTO> emppresetLocationAdd)
        {

            // The caller's list is serialized as-is. An empty list sends "[]", and a null list
            // sends the JSON literal null.
            string requestBody = JsonConvert.SerializeObject(emppresetLocationAdd);
            var url = "EmployeePresetLocations";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        /// Removes an employee from a preset location.
        /// </summary>
        /// <param name="presetLocationId">presetLocationId</param>
        /// <param name="employeeId">employeeId</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeleteEmployeePresetLocationAsync(int presetLocationId, string employeeId)
        {
            // The route is location id, then employee id, in that order. Swapping the arguments
            // targets a different resource.
            var url = "EmployeePresetLocations/" + presetLocationId.ToString() + '/'
            + employeeId;
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url);
            return result;
        }


        /// <summary>
        /// Update PresetLocations
        /// </summary>
        /// <param name="presetLocationEdit">presetLocationEdit</param>
        /// <returns></returns>

        public static async Task<SingleResultDTO<object>> UpdatePresetLocation(PresetLocationEditDTO presetLocationEdit)
        {

            string requestBody = JsonConvert.SerializeObject(new List<PresetLocationEditDTO> { presetLocationEdit });
            var url = "PresetLocations";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Delete PresetLocation
        /// </summary>
        /// <param name="id">id</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeletePresetLocation(int id)
        {
            var url = "PresetLocations/" + id.ToString();
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url);
            return result;
        }


        /// <summary> Add OrganizationPresetLocationsAdd
        /// </summary>
        /// <param name="addOrganizationPreset">addOrganizationPreset</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddOrganizationPresetLocationAsync(AddOrganizationPresetLocationDTO addOrganizationPreset)
        {
            string requestBody = JsonConvert.SerializeObject(new List<AddOrganizationPresetLocationDTO> { addOrganizationPreset });
            var url = "OrganizationPresetLocations";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        /// Update OrganizationPresetLocation
        /// </summary>
        /// <param name="updateOrganizationPreset">updateOrganizationPreset</param>
        /// <returns></returns>

        public static async Task<SingleResultDTO<object>> UpdateOrganizationPresetLocationAsync(UpdateOrganizationPresetLocationDTO updateOrganizationPreset)
        {

            string requestBody = JsonConvert.SerializeObject(new List<UpdateOrganizationPresetLocationDTO> { updateOrganizationPreset });
            var url = "OrganizationPresetLocations";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Delete OrganizationPresetLocation
        /// </summary>
        /// <param name="presetLocationId">presetLocationId</param>
        /// <param name="organizationId">organizationId</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeleteOrganizationPresetLocationAsync(int presetLocationId, int organizationId)
        {
            // The path segment order is preset location first, then organization.
            var url = string.Format("OrganizationPresetLocations/{0}/{1}", presetLocationId, organizationId);
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url);
            return result;
        }

        #endregion

        #region Profile

        /// <summary>
        /// Retrieves profile information for the currently logged in user.
        /// </summary>
        /// <param name="pictureType"></param>
        /// <param name="excludeSettingList">Excluding setting list will make the query much faster.</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<ProfileViewDTO>> GetProfileAsync(string pictureType = "profile", bool excludeSettingList = true)
        {
            List<string> ns = new List<string>();

            // Both parameters are always sent, including their defaults. excludeSettingList is
            // written as "True" or "False".
            ns.Add(string.Format("pictureType={0}", pictureType));
            ns.Add(string.Format("excludeSettingList={0}", excludeSettingList));

            string ps = string.Join("&", ns);
            var url = string.Format("Profile?{0}", ps);
            SingleResultDTO<ProfileViewDTO> result = await CoreSingleResultHttpRequestAsync<ProfileViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }

        #endregion

        #region Project

        /// <summary>
        /// The filters are optional: blank codes or names and null flags are omitted. allItems is
        /// always sent and defaults to true, so results are not paged unless the caller passes
        /// false. The code and name are not URL-encoded, so values containing '&amp;', '=', '#' or
        /// spaces reach the server altered.
        /// </summary>
        public static async Task<SingleResultListDTO<ProjectViewDTO>> GetProjectsAsync(string projectCode = "", string projectName = "", bool? isActive = null, bool? partial = null, bool allItems = true)
        {
            List<string> ns = new List<string>();
            if (!string.IsNullOrWhiteSpace(projectCode))
            {
                ns.Add(string.Format("projectCode={0}", projectCode));
            }
            if (!string.IsNullOrWhiteSpace(projectName))
            {
                ns.Add(string.Format("projectName={0}", projectName));
            }
            if (isActive != null)
            {
                ns.Add(string.Format("isActive={0}", isActive));
            }
            if (partial != null)
            {
                ns.Add(string.Format("partial={0}", partial));
            }
            // allItems is the only parameter that is always present, so the URL always has at
            // least one query pair.
            ns.Add(string.Format("allItems={0}", allItems));

            string ps = string.Join("&", ns);
            var url = string.Format("Projects?{0}", ps);
            SingleResultListDTO<ProjectViewDTO> result = await CoreSingleResultListHttpRequestAsync<ProjectViewDTO>(HttpRequestMethod.Get, url);
            return result;

        }

        /// <summary>
        /// Gets information of a single  Project.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<ProjectViewDTO>> GetProjectsAsync(int id)
        {
            var url = string.Format("Projects/{0}", id);
            var result = await CoreSingleResultHttpRequestAsync<ProjectViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }
        /// <summary>
        /// Add Project
        /// </summary>
        /// <param name="projectAdd"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddProject(ProjectAddDTO projectAdd)
        {
            List<ProjectAddDTO> projectAddDTO = new List<ProjectAddDTO>();
            // A fresh DTO is built that copies only projectCode, projectName and isActive. Any
            // other property set on projectAdd is not sent.
            ProjectAddDTO newPersonPub = new ProjectAddDTO
            {
                projectCode = projectAdd.projectCode,
                projectName = projectAdd.projectName,
                isActive = projectAdd.isActive
            };
            projectAddDTO.Add(newPersonPub);
            string requestBody = JsonConvert.SerializeObject(projectAddDTO);
            var url = "Projects";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        /// Update Project
        /// </summary>
        /// <param name="projectEdit">projectEdit</param>
        /// <returns></returns>

        public static async Task<SingleResultDTO<object>> UpdateProject(ProjectEditDTO projectEdit)
        {

            string requestBody = JsonConvert.SerializeObject(new List<ProjectEditDTO> { projectEdit });
            var url = "Projects";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Delete Project
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeleteProject(int id)
        {
            var url = "Projects/" + id.ToString();
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url);
            return result;
        }
        #endregion

        /// <summary>
        /// Retrieves information for ServerTime
        /// </summary>
        /// <param name="employeeId">EmployeeId</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<ServerTimeViewDTO>> GetServerTime(
            string employeeId = null)
        {
            List<string> ns = new List<string>();
            // Unlike the picture and project filters, this uses IsNullOrEmpty, so a
            // whitespace-only employeeId is still sent as a parameter.
            if (!string.IsNullOrEmpty(employeeId))
            {
                ns.Add(string.Format("employeeId={0}", employeeId));
            }
            string ps = string.Join("&", ns);
            // With no employeeId, the bare path is used and no dangling '?' is added. Most other
            // builders in this class append '?' even when the list is empty.
            var url = ns.Count > 0 ? string.Format("ServerTimes?{0}", ps) : "ServerTimes";
            SingleResultDTO<ServerTimeViewDTO> result = await CoreSingleResultHttpRequestAsync<ServerTimeViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }

        #region Settings
        /// <summary>
        /// Retrieves list of CloudTA Settings.
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<Settings>> GetSettings(SettingQueryDTO query)
        {
            // The query string is built by reflection from every public property of the query
            // object whose value is not null. Each value goes through ToString and then
            // HttpUtility.UrlEncode. The property names are sent exactly as declared, so renaming
            // a property on SettingQueryDTO changes the parameter name the server sees. An object
            // with every property null yields "Settings?" with an empty query.
            IEnumerable<string> list = query.GetType().GetProperties().Where(p => p.GetValue(query, null) != null).
                Select(p => p.Name + "=" + HttpUtility.UrlEncode(p.GetValue(query, null).ToString()));

            // The pairs are joined in the order GetProperties returns them. The order of query
            // parameters does not change their meaning, so no sorting is done here.
            string queryString = string.Join("&", list.ToArray());

            var url = string.Format("Settings?{0}", queryString);
            SingleResultListDTO<Settings> result = await CoreSingleResultListHttpRequestAsync<Settings>(HttpRequestMethod.Get, url);

            return result;
        }

        /// <summary>
        /// Gets the value set for the Attachment size.
        /// <returns></returns>
        /// </summary>
        public static async Task<SingleResultDTO<int>> GetSettingAttachmentSize()
        {
            // This path has a leading '/', unlike every other path here. How it resolves against
            // the base address depends on the request helper.
            var url = "/Settings/AttachmentSize";
            SingleResultDTO<int> result = await CoreSingleResultHttpRequestAsync<int>(HttpRequestMethod.Get, url);

            return result;
        }
        /// <summary>
        /// Updates a sets of setting. 
        /// </summary>
        /// <param name="settingEdit"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateSettings(SettingsEdit settingEdit)
        {
            string requestBody = JsonConvert.SerializeObject(new List<SettingsEdit> { settingEdit });
            var url = "Settings";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Moves a setting by moving the associated permissions logic around first
        /// </summary>
        /// <param name="settingOrder"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> MoveSetting(SettingOrderDTO settingOrder)
        {
            // MoveSetting sends the object itself and not a one-element array. MoveSettings sends
            // the list to a separate route.
            string requestBody = JsonConvert.SerializeObject(settingOrder);
            var url = "Settings/Move";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Moves a list of setting by moving the associated permissions logic around first
        /// </summary>
        /// <param name="settingOrder"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> MoveSettings(List<SettingOrderDTO> settingOrder)
        {
            string requestBody = JsonConvert.SerializeObject(settingOrder);
            var url = "Settings/MoveList";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Updates init setting.
        /// </summary>
        /// <param name="initSetting"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateInitSetting(InitSettingShiftDTO initSetting)
        {
            string requestBody = JsonConvert.SerializeObject(initSetting);
            var url = "Settings/Init";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        #endregion

        #region EmployeeSettings        
        /// <summary>
        /// Retrieves only the list of employeeIds who pass the provided setting key filter.
        /// </summary>
        /// <param name="employeeSettingFilterDTO"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<string>> GetEmployeeSettingFiltersAsync(EmployeeSettingFilterDTO employeeSettingFilterDTO)
        {
            var requestBody = JsonConvert.SerializeObject(employeeSettingFilterDTO);

            // Filtering uses POST with the filter object as the JSON body, while allItems stays in
            // the query string.
            var url = string.Format("EmployeeSettings/Filter?allItems=true");
            SingleResultListDTO<string> result = await CoreSingleResultListHttpRequestAsync<string>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        /// Updates user setting
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<object>> UpdateEmployeeSettings(List<EmployeeSettingUpdateDTO> setting)
        {
            string requestBody = JsonConvert.SerializeObject(setting);
            var url = "EmployeeSettings";
            // This uses the list-result helper, whereas UpdateEmployeeSettingAsync puts the same
            // route with the single-result helper. Both send an array body.
            var result = await CoreSingleResultListHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        ///  Retrieves user setting values from the requested employees.
        /// </summary>
        /// <param name="employeeSettingFilterDTO"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<EmployeeSettingListViewDTO>> GetByEmployeeSettingByEmployeeId(EmployeeSettingGetListDTO employeeSettingFilterDTO)
        {
            var requestBody = JsonConvert.SerializeObject(employeeSettingFilterDTO);

            var url = string.Format("EmployeeSettings/GetByEmployeeList?allItems=true");
            SingleResultListDTO<EmployeeSettingListViewDTO> result = await CoreSingleResultListHttpRequestAsync<EmployeeSettingListViewDTO>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        /// Checks if employee has any settings related to boolean check.
        /// </summary>
        /// <param name="employeeSettingGetBooleanDTO"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<EmployeeSettingCheckBooleanDTO>> EmployeeSettingsHasAnySetting(List<EmployeeSettingGetBooleanDTO> employeeSettingGetBooleanDTO)
        {
            var requestBody = JsonConvert.SerializeObject(employeeSettingGetBooleanDTO);

            var url = string.Format("EmployeeSettings/HasAnySetting");
            SingleResultListDTO<EmployeeSettingCheckBooleanDTO> result = await CoreSingleResultListHttpRequestAsync<EmployeeSettingCheckBooleanDTO>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }


        /// <summary>
        /// Updates single employee setting
        /// </summary>
        /// <param name="employeeSettingUpdateDTO"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateEmployeeSettingAsync(EmployeeSettingUpdateDTO employeeSettingUpdateDTO)
        {
            // A single update is sent as a one-element array to the same route as the bulk update.
            string requestBody = JsonConvert.SerializeObject(new EmployeeSettingUpdateDTO[] { employeeSettingUpdateDTO });
            var url = string.Format("EmployeeSettings");
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Updates a single employee setting by employeeId and key.
        /// </summary>
        /// <param name="employeeSettingUpdateDTO"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateEmployeeSettingByKeyAsync(EmployeeSettingUpdateByKeyDTO employeeSettingUpdateDTO)
        {
            // This is the by-key variant, which uses its own route and also sends a one-element
            // array.
            string requestBody = JsonConvert.SerializeObject(new EmployeeSettingUpdateByKeyDTO[] { employeeSettingUpdateDTO });
            var url = string.Format("EmployeeSettings/UpdateByKey");
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }
        #endregion

        #region Employee Holiday

        /// <summary>
        /// Create Employee Holidays
        /// </summary>
        /// <param name="employeeHoliday"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddEmployeeHolidayAsync(EmployeeHolidayAddDTO employeeHoliday)
        {
            string requestBody = JsonConvert.SerializeObject(new List<EmployeeHolidayAddDTO> { employeeHoliday });
            var url = "EmployeeHolidays";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        ///  Update Employee Holidays.
        /// </summary>
        /// <param name="employeeHoliday"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateEmployeeHolidayAsync(EmployeeHolidayEditDTO employeeHoliday)
        {
            string requestBody = JsonConvert.SerializeObject(new List<EmployeeHolidayEditDTO> { employeeHoliday });
            var url = "EmployeeHolidays";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }
        /// <summary>
        /// Delete Employee Holiday.
        /// </summary>
        /// <param name="employeeHoliday"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeleteEmployeeHolidayAsync(EmployeeHolidayDeleteDTO employeeHoliday)
        {
            // The delete request carries a JSON body, unlike the id-in-path deletes elsewhere in
            // this class.
            string requestBody = JsonConvert.SerializeObject(new List<EmployeeHolidayDeleteDTO> { employeeHoliday });
            var url = "EmployeeHolidays";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url, requestBody);
            return result;
        }


        #endregion

        #region Employee Daily Shift
        /// <summary>
        /// Create Employee Daily Shift
        /// </summary>
        /// <param name="employeeDailyShift"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddEmployeeDailyShiftAsync(
          EmployeeDailyShiftAddDTO employeeDailyShift)
        {
            string requestBody = JsonConvert.SerializeObject(new List<EmployeeDailyShiftAddDTO> { employeeDailyShift });
            var url = "EmployeeDailyShifts";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        /// Update Employee Daily Shifts.
        /// </summary>
        /// <param name="employeeDailyShift">Request Parameters</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateEmployeeDailyShiftAsync(EmployeeDailyShiftUpdateDTO employeeDailyShift)
        {
            string requestBody = JsonConvert.SerializeObject(new List<EmployeeDailyShiftUpdateDTO> { employeeDailyShift });
            var url = "EmployeeDailyShifts";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Delete Employee Daily Shift.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeleteEmployeeDailyShiftAsync(int id)
        {
            var url = "EmployeeDailyShifts/" + id.ToString();
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url);
            return result;
        }
        #endregion

        #region Employee Weekly Shift

        /// <summary>
        /// Create Employee Weekly Shift.
        /// </summary>
        /// <param name="employeeWeeklyShift">Request Parameters</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddEmployeeWeeklyShiftAsync(EmployeeWeeklyShiftAddDTO employeeWeeklyShift)
        {
            string requestBody = JsonConvert.SerializeObject(new List<EmployeeWeeklyShiftAddDTO> { employeeWeeklyShift });
            var url = "EmployeeWeeklyShifts";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }

        /// <summary>
        /// Update Employee Weekly Shift.
        /// </summary>
        /// <param name="employeeWeeklyShift">Request Parameters</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateEmployeeWeeklyShiftAsync(EmployeeWeeklyShiftUpdateDTO employeeWeeklyShift)
        {
            string requestBody = JsonConvert.SerializeObject(new List<EmployeeWeeklyShiftUpdateDTO> { employeeWeeklyShift });
            var url = "EmployeeWeeklyShifts";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, url, requestBody);
            return result;
        }

        /// <summary>
        /// Delete Employee Weekly Shift.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> DeleteEmployeeWeeklyShiftAsync(int id)
        {
            var url = "EmployeeWeeklyShifts/" + id.ToString();
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, url);
            return result;
        }
        #endregion

        #region Organization Statistics
        /// <summary>
        /// Retrieves statistics for an organization given the leader personId.
        /// </summary>  
        /// <param name="date"></param>
        /// <param name="leaderId"></param>
        /// <param name="statisticCode"></param>
        /// <param name="includeSubOrganization"></param>
        /// <returns></returns> 
        public static async Task<SingleResultDTO<OrganizationStatisticsViewDTO>> GetOrganizationStatistic(DateTime date, string leaderId,
            string statisticCode = "0,1,2,3,4,5,6", bool includeSubOrganization = true)
        {
            List<string> ns = new List<string>();
            // The date is sent as yyyy-MM-dd with the invariant culture, so only the calendar date
            // is sent and the time part is dropped. For example, 2024-01-05 17:30 becomes
            // "date=2024-01-05".
            ns.Add(string.Format("date={0}", date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture)));
            ns.Add(string.Format("leaderId={0}", leaderId));
            // The default "0,1,2,3,4,5,6" sends the comma list unencoded. leaderId is also not
            // encoded.
            ns.Add(string.Format("statisticCode={0}", statisticCode));
            ns.Add(string.Format("includeSubOrganization={0}", includeSubOrganization));
            string ps = string.Join("&", ns);
            var url = string.Format("OrganizationStatistics?{0}", ps);
            SingleResultDTO<OrganizationStatisticsViewDTO> result = await CoreSingleResultHttpRequestAsync<OrganizationStatisticsViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }
        #endregion
        #region TimeZone

        /// <summary>
        /// Retrieves all time zones.
        /// </summary>
        /// <param name="allItems">Return all items ignoring pagesize</param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<TimeZoneInfoViewDTO>> GetAllTimeZones(
                             bool allItems = true)
        {
            var url = string.Format("TimeZones?allItems={0}", allItems);
            SingleResultListDTO<TimeZoneInfoViewDTO> result =
                            await CoreSingleResultListHttpRequestAsync<TimeZoneInfoViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }
        /// <summary>
        /// Retrieves all time zones using lat longs.
        /// </summary>
        /// <param name="en">TimeZoneLocationDTO</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<TimeZoneInfoViewDTO>> GetAllTimeZonesByLatLng(TimeZoneLocationDTO en)
        {
            // lat and lon are formatted with the invariant culture, so 40.5 is always written as
            // "40.5" whatever the machine's locale.
            var url = string.Format(System.Globalization.CultureInfo.InvariantCulture, "TimeZones/Location?lat={0}&lon={1}", en.lat, en.lon);
            SingleResultDTO<TimeZoneInfoViewDTO> result =
                            await CoreSingleResultHttpRequestAsync<TimeZoneInfoViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }
        /// <summary>
        /// Retrieves all IANA time zones.
        /// </summary>
        /// <param name="allItems">Return all items ignoring pagesize</param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<TimeZoneIanaInfoViewDTO>> GetAllIanaTimeZones(
                             bool allItems = true)
        {
            var url = string.Format("TimeZones/Iana?allItems={0}", allItems);
            SingleResultListDTO<TimeZoneIanaInfoViewDTO> result =
                            await CoreSingleResultListHttpRequestAsync<TimeZoneIanaInfoViewDTO>(HttpRequestMethod.Get, url);
            return result;
        }
        #endregion
        #region TimeEntry
        /// <summary>
        /// Creates a new time entry association with a pairID and entry Order.
        ///  </summary>
        /// <param name="timeEntryAddDTOs">Request Parameters</param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> AddTimeEntry(List<TimeEntryAddDTO> timeEntryAddDTOs)
        {
            // The list is sent unwrapped, because the caller already supplies the array the
            // endpoint expects.
            string requestBody = Newtonsoft.Json.JsonConvert.SerializeObject(timeEntryAddDTOs);
            var url = "TimeEntrys";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, url, requestBody);
            return result;
        }
        #endregion
    }
}
