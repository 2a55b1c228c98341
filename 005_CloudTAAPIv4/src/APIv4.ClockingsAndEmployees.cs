using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using CloudTAAPIv4.Models;

namespace CloudTAAPIv4
{
    public partial class APIv4
    {
        #region Announcement
        
        /// <summary>
        /// search announcement
        /// </summary>
        /// <param name="title">title of announcement (like)</param>
        /// <param name="detail">detail of announcement (like)</param>
        /// <param name="startDate">Optional : filter data by start date from</param>
        /// <param name="endDate">Optional : filter data by end date to</param>
        /// <param name="partial">Optional : set startDate endDate isNull </param>
        /// <param name="isActive">Optional : filter data by is active announcement</param>
        /// <param name="isPriority">Optional : filter data by is Priority announcement</param>
        /// <param name="allItems">Optional : search all data </param>
        public static async Task<SingleResultListDTO<AnnouncementViewDTO>> GetAnnouncementAsync(string title = null, string detail = null, DateTime? startDate = null, DateTime? endDate = null, bool? partial = null, bool? isActive = null, bool? isPriority = null, bool allItems = true)
        {
            List<string> parameters = new List<string>();
            // Blank or whitespace-only text is treated as "no filter" and is not sent at all.
            if (!string.IsNullOrWhiteSpace(title))
                parameters.Add($"title={title}");
            if (!string.IsNullOrWhiteSpace(detail))
                parameters.Add($"detail={detail}");
            if (startDate != null)
                parameters.Add($"startDate={startDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            if (endDate != null)
                parameters.Add($"endDate={endDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            if (partial != null)
                parameters.Add($"partial={partial.Value}");
            if (isActive != null)
                parameters.Add($"isActive={isActive.Value}");
            if (isPriority != null)
                parameters.Add($"isPriority={isPriority.Value}");
            // allItems is always sent, even when false, unlike the optional filters above, which
            // are left out when null or blank.
            parameters.Add($"allItems={allItems}");
            string parameter = string.Join("&", parameters);
            string path = $"Announcements?{parameter}";
            return await CoreSingleResultListHttpRequestAsync<AnnouncementViewDTO>(HttpRequestMethod.Get, path, null);
        }

        /// <summary>
        /// get announcement that is active
        /// </summary>
        /// <param name="allItems">Optional : search all data</param>
        public static async Task<SingleResultListDTO<AnnouncementViewDTO>> GetEffectiveAnnouncementAsync(bool allItems = true)
        {
            List<string> parameters = new List<string>();

            parameters.Add($"allItems={allItems}");

            string parameter = string.Join("&", parameters);
            string path = $"Announcements/Effective?{parameter}";
            return await CoreSingleResultListHttpRequestAsync<AnnouncementViewDTO>(HttpRequestMethod.Get, path, null);
        }

        /// <summary>
        /// get employee announcement
        /// </summary>
        /// <param name="employeeId">employee id</param>
        /// <param name="startDate">Optional: startDate is null</param>
        /// <param name="endDate">Optional: endDate is null</param>
        /// <param name="isActive">Optional: filter data by is active employee announcement</param>
        /// <param name="showDetail">Optional: 1. set data have detail / 0. can show summary </param>
        /// <param name="allItems">Optional: search all data</param>
        public static async Task<SingleResultListDTO<EmployeeAnnouncementsViewDTO>> GetEmployeeAnnouncementAsync(string employeeId, DateTime? startDate = null, DateTime? endDate = null, bool? isActive = null, bool showDetail = true, bool allItems = true)
        {
            List<string> parameters = new List<string>();

            // showDetail and allItems are always sent. The dates and isActive are sent only when
            // they have a value.
            parameters.Add($"showDetail={showDetail}");
            parameters.Add($"allItems={allItems}");
            if (startDate != null)
                parameters.Add($"startDate={startDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            if (endDate != null)
                parameters.Add($"endDate={endDate.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            if (isActive != null)
                parameters.Add($"isActive={isActive.Value}");

            string parameter = string.Join("&", parameters);
            // employeeId goes into a path segment, so a null or empty id produces
            // "EmployeeAnnouncements/?...".
            string path = $"EmployeeAnnouncements/{employeeId}?{parameter}";
            return await CoreSingleResultListHttpRequestAsync<EmployeeAnnouncementsViewDTO>(HttpRequestMethod.Get, path, null);
        }


        /// <summary>
        /// Update Employee Announcements
        /// </summary>
        /// <param name="employeeId">employee id</param>
        /// <param name="announcementId">announcement id</param>
        public static async Task<SingleResultListDTO<EmployeeAnnouncementsViewDTO>> ReadEmployeeAnnouncementAsync(string employeeId, int announcementId)
        {
            // A read mark is sent as a POST of the employee/announcement pair with read fixed to
            // true. This method never marks an announcement as unread.
            var body = JsonConvert.SerializeObject(new EmployeeAnnouncementsAddDTO() { employeeId = employeeId, announcementId= announcementId, read= true });
            string path = $"EmployeeAnnouncements";
            return await CoreSingleResultListHttpRequestAsync<EmployeeAnnouncementsViewDTO>(HttpRequestMethod.Post, path, body);
        }

        /// <summary>
        /// Update Announcement
        /// </summary>
        /// <param name="announcementEditDTO">update announcement body</param>
        public static async Task<SingleResultDTO<object>> UpdateAnnouncementAsync(AnnouncementEditDTO announcementEditDTO)
        {
            // The endpoint takes an array, so the single DTO is wrapped in a one-element list. The
            // same wrapping is used by the other single-item add and update calls below.
            var body = JsonConvert.SerializeObject(new List<AnnouncementEditDTO>() { announcementEditDTO });
            string path = $"Announcements";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, path, body);
        }
        #endregion

        #region Approver
        /// <summary>
        /// Gets approval by organizeId
        /// </summary>
        /// <param name="organizeId">organization id</param>
        /// <param name="approverLevel">Optional : filter by approver level</param>
        public static async Task<SingleResultListDTO<OrganizationApproverViewDTO>> GetOrganizaitonApprover(int organizeId, string approverLevel = null)
        {
            List<string> parameters = new List<string>();

            if (!string.IsNullOrWhiteSpace(approverLevel))
                parameters.Add($"approverLevel={approverLevel}");

            string parameter = string.Join("&", parameters);

            // This path already contains a '?', so extra filters must be joined with '&'. The
            // Count check stops a trailing '&' when there is no approverLevel.
            string path = $"OrganizationApprovers/{organizeId}?thumbnail=false&allItems=true";
            if (parameters.Count > 0)
                path += $"&{parameter}";
            return await CoreSingleResultListHttpRequestAsync<OrganizationApproverViewDTO>(HttpRequestMethod.Get, path, null);

        }


        /// <summary>
        /// To get approver information
        /// </summary>
        /// <param name="approvalid">approval id</param>
        /// <param name="allItems">get all data, ignore page</param>
        public static async Task<SingleResultListDTO<EmployeeMinimumViewDTO>> GetApproveEmployeesAsync(string approvalid, bool allItems = true)
        {
            List<string> parameters = new List<string>();

            // A blank approvalid is left out, and the request then carries only allItems.
            if (!string.IsNullOrWhiteSpace(approvalid))
                parameters.Add($"approvalid={approvalid}");

            parameters.Add($"allItems={allItems}");
            string parameter = string.Join("&", parameters);
            string path = $"ApproveRequest/GetApproveEmployeesAsync?{parameter}";
            return await CoreSingleResultListHttpRequestAsync<EmployeeMinimumViewDTO>(HttpRequestMethod.Get, path, null);
        }
        #endregion

        #region Calendar

        /// <summary>
        /// To get calendar information
        /// </summary>
        /// <param name="queryDTO">query params</param>
        public static async Task<SingleResultDTO<EmployeeCalendarViewDTO>> GetCalandarDataAsync(CalendarQueryDTO queryDTO)
        {
            var body = JsonConvert.SerializeObject(queryDTO);
            string path = $"EmployeeCalendars";
            return await CoreSingleResultHttpRequestAsync<EmployeeCalendarViewDTO>(HttpRequestMethod.Post, path, body);
        }
        #endregion

        #region Clocking

        /// <summary>
        /// To get metadata of clocking
        /// </summary>
        /// <param name="logId"> log Id</param>
        /// <param name="loadPicture">Optional : load picture of clocking</param>
        public static async Task<SingleResultDTO<ClockingViewDTO>> GetClockingAsync(int logId, bool? loadPicture = null)
        {
            List<string> parameters = new List<string>();

            if (loadPicture != null)
                parameters.Add($"loadPicture={loadPicture}");

            string parameter = string.Join("&", parameters);

            // When loadPicture is null, the path ends with a bare '?', for example "Clockings/5?".
            string path = $"Clockings/{logId}?{parameter}";
            return await CoreSingleResultHttpRequestAsync<ClockingViewDTO>(HttpRequestMethod.Get, path, null);
        }

        /// <summary>
        /// To get list of clocking
        /// </summary>
        /// <param name="employeeId">employeeID</param>
        /// <param name="fromDate">start date</param>
        /// <param name="to">end date</param>
        public static async Task<SingleResultListDTO<ClockingViewDTO>> GetClockingHistoryAsync(string employeeId = null, DateTime? fromDate = null,
            DateTime? to = null, string[] inOutMode = null, string[] clockingType = null,
            string deviceId = null, bool loadPicture = false, int? projectId = null,
            bool descending = true, int pageSize = 10, int pageIndex = 1)
        {
            ClockingFilterDTO body = new ClockingFilterDTO()
            {
                employee = new EmployeeCondition()
                {
                    employeeId = !string.IsNullOrEmpty(employeeId) ? new[] { employeeId } : null
                },
                clocking = new ClockingCondition()
                {
                    from = fromDate,
                    to = to,
                    inOutMode = inOutMode,
                    clockingType = clockingType,
                    deviceId = deviceId,
                    loadPicture = loadPicture,
                    projectId = projectId,
                    descensing = descending
                }
            };
            string body_ = JsonConvert.SerializeObject(body);
            // Paging goes in the query string while the filter goes in the JSON body. The defaults
            // return the first 10 clockings, newest first.
            var path = $"Clockings/History?pageSize={pageSize}&pageIndex={pageIndex}";
            return await CoreSingleResultListHttpRequestAsync<ClockingViewDTO>(HttpRequestMethod.Post, path, body_);
        }

        /// <summary>
        /// Add GPS clocking
        /// </summary>
        /// <param name="clockingAdd">add clocking body</param>
        public static async Task<SingleResultDTO<object>> AddGPSClocking(GPSClockingAddDTO clockingAdd)
        {
            var clockings = JsonConvert.SerializeObject(new List<GPSClockingAddDTO>() { clockingAdd });
            var path = $"Clockings/GPS";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, clockings);
        }

        /// <summary>
        /// Add BLE clocking
        /// </summary>
        /// <param name="clockingAdd">add clocking body</param>
        public static async Task<SingleResultDTO<object>> AddBLEClocking(BLEClockingAddDTO clockingAdd)
        {
            var clockings = JsonConvert.SerializeObject(new List<BLEClockingAddDTO>() { clockingAdd });
            var path = $"Clockings/BLE";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, clockings);
        }

        /// <summary>
        /// Add WiFI clocking
        /// </summary>
        /// <param name="clockingAdd">add clocking body</param>
        public static async Task<SingleResultDTO<object>> AddWiFiClocking(WifiClockingAddDTO clockingAdd)
        {
            var clockings = JsonConvert.SerializeObject(new List<WifiClockingAddDTO>() { clockingAdd });
            var path = $"Clockings/WiFi";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, clockings);
        }

        /// <summary>
        /// Add Entry clocking
        /// </summary>
        /// <param name="clockingAdd">add clocking body</param>
        public static async Task<SingleResultDTO<object>> AddEntryClocking(TimeEntryClockingAddDTO clockingAdd)
        {
            var clockings = JsonConvert.SerializeObject(new List<TimeEntryClockingAddDTO>() { clockingAdd });
            var path = $"Clockings/Entry";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, clockings);
        }

        /// <summary>
        /// to add manual clocking 
        /// </summary>
        /// <param name="clockings">add manual clocking body</param>
        public static async Task<ArrayResultDTO<object>> AddManualClocking(List<TimeEntryClockingAddDTO> clockings)
        {
            // The list is serialized as given. An empty list sends "[]", and a null list sends
            // "null".
            var body = JsonConvert.SerializeObject(clockings);
            var path = $"Clockings/Manual";
            // This is the only array-result call here, so the server can report a result for each
            // submitted clocking.
            return await CoreArrayResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, body);
        }

        public static async Task<SingleResultDTO<object>> EditClocking(ClockingSetDateDTO clocking)
        {
            var body = JsonConvert.SerializeObject(clocking);
            var path = $"Clockings/SetDate";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, path, body);
        }
        #endregion

        #region Cities

        /// <summary>
        /// get all cities
        /// </summary>
        /// <param name="allItems">get all data, ignore page</param>
        public static async Task<SingleResultListDTO<CityViewModel>> GetCitiesAsync(bool allItems = true, string countryCode = "", string capitals = "", string location = "")
        {
            List<string> parameters = new List<string>();

            parameters.Add($"allItems={allItems}");
            // These filters use IsNullOrEmpty, so a value made only of spaces is still sent,
            // unlike the whitespace check in the other search methods.
            if (!string.IsNullOrEmpty(countryCode))
                parameters.Add($"countryCode={countryCode}");
            if (!string.IsNullOrEmpty(capitals))
                parameters.Add($"capitals={capitals}");
            if (!string.IsNullOrEmpty(location))
                parameters.Add($"location={location}");

            string parameter = string.Join("&", parameters);

            var path = $"Cities?{parameter}";

            return await CoreSingleResultListHttpRequestAsync<CityViewModel>(HttpRequestMethod.Get, path, null);
        }


        #endregion

        #region Employee

        /// <summary>
        /// Get employee 
        /// </summary>
        /// <param name="employeeId">employee Id</param>
        /// <param name="firstname">firstname</param>
        /// <param name="lastname">lastname</param>
        /// <param name="username">username</param>
        /// <param name="pictureType">Optional: picture type</param>
        /// <param name="isActive">Optional: filter only emloyee status</param>
        /// <param name="isEnroll">Optional: Enroll status</param>
        /// <param name="partial">Optional: empty data in filter text</param>
        /// <param name="allItems">Optional: ignore paging (default:true)</param>
        public static async Task<SingleResultListDTO<EmployeeViewDTO>> GetEmployeesAsync(string employeeId = "", string firstname = "", string lastname = "", string username = "", string pictureType = "",
            bool? isActive = null, bool? isEnroll = null, bool? partial = null, bool allItems = true)
        {
            List<string> parameters = new List<string>();

            // Each text filter is sent only when it has visible characters. allItems is always
            // appended last.
            if (!string.IsNullOrWhiteSpace(employeeId))
                parameters.Add($"employeeId={employeeId}");
            if (!string.IsNullOrWhiteSpace(firstname))
                parameters.Add($"firstname={firstname}");
            if (!string.IsNullOrWhiteSpace(lastname))
                parameters.Add($"lastname={lastname}");
            if (!string.IsNullOrWhiteSpace(username))
                parameters.Add($"username={username}");
            if (!string.IsNullOrWhiteSpace(pictureType))
                parameters.Add($"pictureType={pictureType}");
            if (isActive != null)
                parameters.Add($"isActive={isActive.Value}");
            if (isEnroll != null)
                parameters.Add($"isEnroll={isEnroll.Value}");
            if (partial != null)
                parameters.Add($"partial={partial.Value}");

            parameters.Add($"allItems={allItems}");

            string parameter = string.Join("&", parameters);

            var path = $"Employees?{parameter}";

            return await CoreSingleResultListHttpRequestAsync<EmployeeViewDTO>(HttpRequestMethod.Get, path, null);
        }

        /// <summary>
        /// Get employee minimum with multi-filter
        /// </summary>
        /// <param name="employee">filter condition body</param>
        public static async Task<SingleResultListDTO<EmployeeMinimumViewDTO>> GetFillterEmployeesAsync(EmployeeFilterConditionDTO employee)
        {
            var body = JsonConvert.SerializeObject(employee);
            // allItems=true is fixed in the path, so this filter call is never paged.
            var path = $"Employees/Filter?allItems=true";
            return await CoreSingleResultListHttpRequestAsync<EmployeeMinimumViewDTO>(HttpRequestMethod.Post, path, body);
        }

        /// <summary>
        /// Get all employees
        /// </summary>
        /// <param name="filter">Optional : filter empployee by : employee id or firstname or lastname</param>
        /// <param name="isActive">Optional : filter empployee by is active</param>
        /// <param name="includeOrg">Optional : get employee that contains organization group default : false</param>
        /// <param name="pageSize">Optional : page size</param>
        /// <param name="pageIndex">Optional : page index</param>
        /// <param name="notInOrg">Optional : for query employee not in organization</param>
        /// <param name="notInApprover">Optional : for query employee not in approver</param>
        /// <param name="notInPresetId">Optional : for query employee preset id</param>
        public static async Task<SingleResultListDTO<EmployeeMinimumViewDTO>> GetEmployeeMinimunFilter(string filter = null, bool? isActive = null, bool includeOrg = false,
            int? pageSize = null, int? pageIndex = null, int? notInOrg = null, int? notInApprover = null, int? notInPresetId = null)
        {
            List<string> parameters = new List<string>();

            parameters.Add($"includeOrg={includeOrg}");
            if (!string.IsNullOrWhiteSpace(filter))
                parameters.Add($"filter={filter}");
            if (isActive != null)
                parameters.Add($"isActive={isActive.Value}");
            if (notInOrg != null)
                parameters.Add($"notInOrg={notInOrg.Value}");
            if (notInApprover != null)
                parameters.Add($"notInApprover={notInApprover.Value}");
            if (notInPresetId != null)
                parameters.Add($"notInPresetId={notInPresetId.Value}");

            // Paging is sent only when both pageSize and pageIndex are given. If either is null,
            // both are dropped and allItems=True is sent, so the server returns everything.
            if (pageSize != null && pageIndex != null)
            {
                parameters.Add($"pageSize={pageSize.Value}");
                parameters.Add($"pageIndex={pageIndex.Value}");
            }
            else
            {
                // Interpolating the literal true writes "True", with a capital T, the same as the
                // other bool parameters.
                parameters.Add($"allItems={true}");
            }
            string parameter = string.Join("&", parameters);

            var path = $"Employees/Minimum/Filter?{parameter}";
            return await CoreSingleResultListHttpRequestAsync<EmployeeMinimumViewDTO>(HttpRequestMethod.Get, path, null);
        }

        /// <summary>
        /// Add employee data (without authen)
        /// </summary>
        /// <param name="employee">add employee body</param>
        public static async Task<SingleResultDTO<object>> AddEmployeesAsync(EmployeeAddDTO employee)
        {
            var bodys = JsonConvert.SerializeObject(new List<EmployeeAddDTO>() { employee });
            var path = $"Employees";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, bodys);
        }

        /// <summary>
        ///  Update employee data (without authen)
        /// </summary>
        /// <param name="employee">update employee body</param>
        public static async Task<SingleResultDTO<object>> UpdateEmployeesAsync(EmployeeUpdateDTO employee)
        {
            var bodys = JsonConvert.SerializeObject(new List<EmployeeUpdateDTO>() { employee });
            var path = $"Employees";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, path, bodys);
        }

        /// <summary>
        /// Delete employee data (without authen) by employee id
        /// </summary>
        /// <param name="employeeId">employee id to delete</param>
        public static async Task<SingleResultDTO<object>> DeleteEmployeeAsync(string employeeId)
        {
            // The id is concatenated as it is. A null id gives "Employees/", which targets the
            // collection path and not one employee.
            var path = "Employees/" + employeeId;
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, path, null);
        }

        /// <summary>
        /// Add employee data (with authen)
        /// </summary>
        /// <param name="employee">add employee body</param>
        public static async Task<SingleResultDTO<object>> AddEmployeesWithUserAsync(EmployeeCreateDTO employee)
        {
            var bodys = JsonConvert.SerializeObject(new List<EmployeeCreateDTO>() { employee });
            var path = $"Employees/Create";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, bodys);
        }

        /// <summary>
        ///  Update employee data (with authen)
        /// </summary>
        /// <param name="employee">update employee body</param>
        public static async Task<SingleResultDTO<object>> UpdateEmployeesWithUserAsync(EmployeeUpdateDataDTO employee)
        {
            var bodys = JsonConvert.SerializeObject(new List<EmployeeUpdateDataDTO>() { employee });
            var path = $"Employees/Update";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, path, bodys);
        }

        /// <summary>
        /// Delete employee data (with authen) by employee id
        /// </summary>
        /// <param name="employeeId">employee id to delete</param>
        public static async Task<SingleResultDTO<object>> DeleteEmployeeWithUserAsync(string employeeId)
        {
            // This delete removes the user account along with the employee, as opposed to
            // DeleteEmployeeAsync, which removes only the employee.
            var path = "Employees/WithUser/" + employeeId;
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, path, null);
        }

        #endregion

        #region Enum

        /// <summary>
        /// get all enum
        /// </summary>
        /// <param name="types">enum types to get</param>
        public static async Task<SingleResultDTO<EnumBundleViewDTO>> GetEnum(string types)
        {
            List<string> parameters = new List<string>();

            // types is always sent. A null or empty value gives "types=".
            parameters.Add($"types={types}");

            string parameter = string.Join("&", parameters);

            var path = $"Resources?{parameter}";

            return await CoreSingleResultHttpRequestAsync<EnumBundleViewDTO>(HttpRequestMethod.Get, path, null);
        }
        #endregion

        #region Location

        /// <summary>
        /// Get location by placeId
        /// </summary>
        /// <param name="placeId">place id</param>
        public static async Task<SingleResultDTO<LocationById>> GetLocationByIdAsync(string placeId)
        {
            // placeId is put straight into the path with no encoding.
            var path = $"GeoLocations/PlaceId/{placeId}";

            return await CoreSingleResultHttpRequestAsync<LocationById>(HttpRequestMethod.Get, path, null);
        }


        /// <summary>
        /// Get location geocode by lat,lng
        /// </summary>
        /// <param name="lat">Latitude</param>
        /// <param name="lng">Longitude</param>
        public static async Task<SingleResultListDTO<LocationViewDTO>> GetGeocodesAsync(double lat, double lng,string baseUrl = null)
        {

            // InvariantCulture keeps '.' as the decimal mark. Under a culture that uses ',' for
            // decimals, 13.75 would become "13,75" and could not be told apart from the comma that
            // separates latitude from longitude. Example: 13.75, 100.5 gives
            // "GeoLocations/13.75,100.5".
            var path = $"GeoLocations/{lat.ToString(CultureInfo.InvariantCulture)},{lng.ToString(CultureInfo.InvariantCulture)}";

            // This is the only call that passes baseUrl. When it is null, the helper's normal base
            // address is used.
            return await CoreSingleResultListHttpRequestAsync<LocationViewDTO>(HttpRequestMethod.Get, path, null,false,null, baseUrl);
        }

        /// <summary>
        /// Get location geocode by text
        /// </summary>
        /// <param name="text">search text</param>
        public static async Task<SingleResultListDTO<GoogleTextSearchAutoCompleteGeocodeResult>> GetTextSearchGeocodesAsync(string text)
        {
            List<string> parameters = new List<string>();

            parameters.Add($"allItems={"true"}");

            string parameter = string.Join("&", parameters);

            // The search text is a path segment, not a query value, so it is escaped to keep
            // characters such as '/' or '?' part of the text.
            var path = $"GeoLocations/textSearch/{Uri.EscapeDataString(text ?? string.Empty)}?{parameter}";

            return await CoreSingleResultListHttpRequestAsync<GoogleTextSearchAutoCompleteGeocodeResult>(HttpRequestMethod.Get,path, null);
        }

        #endregion

        #region LeaveType


        /// <summary>
        /// Get leave types
        /// </summary>
        /// <param name="isActive">Optional : Filter leave type by Is Active status</param>
        public static async Task<SingleResultListDTO<LeaveTypeViewDTO>> GetLeaveTypes(bool? isActive)
        {
            string path;

            // isActive has no default value, so callers must pass null on purpose to list all
            // leave types. A non-null value is sent as "True" or "False".
            if (isActive != null)
            {
                path = $"LeaveTypes?isActive={isActive}&allItems=true";
            }
            else
            {
                path = $"LeaveTypes?allItems=true";
            }
         
            return await CoreSingleResultListHttpRequestAsync<LeaveTypeViewDTO>(HttpRequestMethod.Get, path, null);

        }

        /// <summary>
        /// Add Leave Type
        /// </summary>
        /// <param name="leaveTypeAdd">add leave type body</param>
        public static async Task<SingleResultDTO<object>> AddLeaveTypes(LeaveTypeAddDTO leaveTypeAdd)
        {
            var bodys = JsonConvert.SerializeObject(new List<LeaveTypeAddDTO>() { leaveTypeAdd });
            var path = $"LeaveTypes";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, path, bodys);
        }

        /// <summary>
        /// Update Leave Type
        /// </summary>
        /// <param name="leaveTypeEdit">update leave type body</param>
        public static async Task<SingleResultDTO<object>> UpdateLeaveTypes(LeaveTypeUpdateDTO leaveTypeEdit)
        {
            var bodys = JsonConvert.SerializeObject(new List<LeaveTypeUpdateDTO>() { leaveTypeEdit });
            var path = $"LeaveTypes";
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, path, bodys);
        }

        /// <summary>
        /// Delete Leave Type
        /// </summary>
        /// <param name="id">leave type id to delete</param>
        public static async Task<SingleResultDTO<object>> DeleteLeaveTypes(int id)
        {
            // Deletion is by the numeric id in the path. No body is sent.
            var path = "LeaveTypes/" + id.ToString();
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, path, null);
        }

        #endregion
        #region LogData

        /// <summary>
        /// Get LogData with  geometry that is LogDataTypes = Picture data (for web)
        /// </summary>
        /// <param name="logId">log id</param>
        public static async Task<SingleResultDTO<LogDataPictureViewDTO>> GetLogDataPicture(int logId)
        {
            // This returns the picture data for one log entry, looked up by its numeric id.
            var path = $"LogData/PictureDTO/{logId}";

            return await CoreSingleResultHttpRequestAsync<LogDataPictureViewDTO>(HttpRequestMethod.Get, path, null);
        }
       

        #endregion

        #region Login

        /// <summary>
        /// login to get access token
        /// </summary>
        /// <param name="authen">authen detail</param>
        public static async Task<SingleResultDTO<TokenDTO>> LogInAsync(AuthenData authen, string deviceId = null,
            string platform = null, string version = null, string deviceSpecs = null, string notificationToken = null, bool isAutoReAuthen = false, string appversion = null)
        {

            List<HeaderDTO> headers = new List<HeaderDTO>();
            // User name, password and company code travel as request headers rather than in the
            // query string, and each one is cleaned by GetSaveCharForHeader first.
            headers.Add(new HeaderDTO { Key = "user", Value = GetSaveCharForHeader(authen.UserName) });
            headers.Add(new HeaderDTO { Key = "password", Value = GetSaveCharForHeader(authen.Password) });
            headers.Add(new HeaderDTO { Key = "_companyCode", Value = GetSaveCharForHeader(authen._CompanyCode) });
            // AppId is sent as its plain ToString form and is not cleaned, because it is not a
            // free-text value.
            headers.Add(new HeaderDTO { Key = "appId", Value = authen.AppId.ToString() });

            List<string> parameters = new List<string>();

            // Login query options use IsNullOrEmpty rather than IsNullOrWhiteSpace, so a value
            // made only of spaces is still sent.
            if (!string.IsNullOrEmpty(deviceId))
                parameters.Add($"deviceId={deviceId}");

            if (!string.IsNullOrEmpty(platform))
                parameters.Add($"platform={platform}");

            if (!string.IsNullOrEmpty(version))
                parameters.Add($"version={version}");

            if (!string.IsNullOrEmpty(deviceSpecs))
                parameters.Add($"deviceSpecs={deviceSpecs}");

            if (!string.IsNullOrEmpty(notificationToken))
                parameters.Add($"notificationToken={notificationToken}");

            if (!string.IsNullOrEmpty(appversion))
                parameters.Add($"appversion={appversion}");

            string parameter = string.Join("&", parameters);

            string path = $"Login?{parameter}";
            // The final true argument and the explicit header list are passed only here. This is
            // the one call that sends credentials as headers instead of relying on a cached token.
            var result = await CoreSingleResultHttpRequestAsync<TokenDTO>(HttpRequestMethod.Get, path, null, false, headers, null, true);
            // The credential cache is replaced only when login succeeds. A failed login leaves any
            // earlier cached user and token as they were.
            if (result.IsSuccess)
            {
                // The password is kept in plain form next to the token, so a later re-login can
                // reuse it. Token is null if the response carries no data, even when IsSuccess is
                // true.
                _CacheAuthenData = new CacheAuthenData()
                {
                    UserName = authen.UserName,
                    Password = authen.Password,
                    _CompanyCode = authen._CompanyCode,
                    AppId = authen.AppId,
                    Token = result.ResultData?.accessToken,
                    CacheTime = DateTimeOffset.Now
                };
                // Subscribers get a null sender, because this is a static class, and the new cache
                // object as the event argument. The event fires only after _CacheAuthenData has
                // been assigned.
                AuthenticateChanged?.Invoke(null, _CacheAuthenData);
            }
            return result;
        }

        /// <summary>
        /// Strips control characters (such as CR, LF and tab) and Unicode format characters (such
        /// as zero-width joiners) before a value goes into an HTTP header. A CR/LF pair left in
        /// would split the header line, and the request library can reject values like that.
        /// Example: "ab\r\nc" becomes "abc". A null or empty input gives an empty string, so the
        /// header is always sent with some value.
        /// </summary>
        private static string GetSaveCharForHeader(string input)
        {
            return string.IsNullOrEmpty(input) ? string.Empty
                                                 : new string(input.Where(c => !Char.IsControl(c) && !(Char.GetUnicodeCategory(c) == System.Globalization.UnicodeCategory.Format)).ToArray());

        }

        #endregion

        #region Organization

        /// <summary>
        /// get all organization
        /// </summary>
        /// <param name="allItems">get all data, ignore page</param>
        public static async Task<SingleResultListDTO<OrganizationViewDTO>> GetOrganizaionsAsync(bool allItems = true)
        {
            List<string> parameters = new List<string>();

            // allItems is always sent. When it is false, paging is left to the server's defaults,
            // because no page size or index is passed.
            parameters.Add($"allItems={allItems}");

            string parameter = string.Join("&", parameters);

            var path = $"Organizations?{parameter}";

            return await CoreSingleResultListHttpRequestAsync<OrganizationViewDTO>(HttpRequestMethod.Get, path, null);
        }
        #endregion


    }
}
