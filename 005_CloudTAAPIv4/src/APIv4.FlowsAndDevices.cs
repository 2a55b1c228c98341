/*
 * Thin static async wrappers that turn typed arguments into calls against a REST-style service:
 * user roles, flow details and updates, leave quota templates, organization holidays and
 * approvers, employee calendars, card readers, device verify modes, employees, employee devices
 * and enrollments. Each method builds a relative endpoint, usually a path plus a query string
 * joined with "&", and hands it to CoreSingleResultHttpRequestAsync for one item or
 * CoreSingleResultListHttpRequestAsync for a list. Most create and update methods serialize their
 * DTO with Newtonsoft into a one-element JSON array before sending it. The methods hold no state
 * between calls, so they can be called in any order. Values go into the URL through C#
 * interpolation, so bools appear as "True"/"False" and null nullables as empty text.
 */
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;


namespace CloudTAAPIv4
{
    public partial class APIv4
    {
        #region User Roles Management
        /// <summary>
        /// fetch user's role (NOT(groups or companies))
        /// </summary>
        /// <param name="userName">username</param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<UserRolesDTO>> GetUserRoles(string userName, bool excludeSystem = true)
        {
            // userName is placed into the path as given, and excludeSystem is rendered by
            // interpolation, so the default produces
            // "UserRoles/{userName}?excludeSystem=True&allItems=true".
            var endpoint = $"UserRoles/{userName}?excludeSystem={excludeSystem}&allItems=true";
            // The list helper is used because the service returns a collection of role entries for
            // one user, and the wrapper is returned without further handling here.
            var result = await CoreSingleResultListHttpRequestAsync<UserRolesDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }
        #endregion

        #region Flows
        /// <summary>
        /// fetch Flow Leave using flow id.
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<FlowLeaveViewDTO>> getFlowsLeave(int flowId)
        {
            // The four getFlows methods differ only in the flowType number they send and in the
            // DTO the response is read into; all of them call Flows/GetFlowDetail.
            List<string> parameter = new List<string>();

            // For flowId 15 the finished query is "flowId=15&flowType=4", since the two pairs are
            // joined with "&" in the order they are added.
            parameter.Add($"flowId={flowId}");

            // flowType 4 is what selects this variant of the shared GetFlowDetail endpoint;
            // changing it while keeping FlowLeaveViewDTO would deserialize a different flow's
            // detail into the leave shape.
            parameter.Add($"flowType={4}");

            var parameterstr = string.Join("&", parameter);

            string endpoint = String.Empty;

            endpoint = $"Flows/GetFlowDetail?{parameterstr}";

            // The response is deserialized as FlowLeaveViewDTO and passed back to the caller
            // unchanged.
            var result = await CoreSingleResultHttpRequestAsync<FlowLeaveViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);

            return result;
        }

        /// <summary>
        /// fetch Flow Overtime using flow id.
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<FlowOvertimeViewDTO>> getFlowsOvertime(int flowId)
        {
            List<string> parameter = new List<string>();

            //flowId
            parameter.Add($"flowId={flowId}");

            // Same route as the leave variant, but flowType 3 is sent and the result is read as
            // FlowOvertimeViewDTO, so the number and the generic type must change together.
            parameter.Add($"flowType={3}");

            var parameterstr = string.Join("&", parameter);

            string endpoint = String.Empty;

            endpoint = $"Flows/GetFlowDetail?{parameterstr}";

            var result = await CoreSingleResultHttpRequestAsync<FlowOvertimeViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        /// <summary>
        /// fetch flow timeEntry using flow id.
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<TimeEntryViewDTO>> getFlowsTimeEntry(int flowId)
        {
            List<string> parameter = new List<string>();

            //flowId
            parameter.Add($"flowId={flowId}");

            // flowType 2 is paired with TimeEntryViewDTO; for flowId 8 the endpoint becomes
            // "Flows/GetFlowDetail?flowId=8&flowType=2".
            parameter.Add($"flowType={2}");

            var parameterstr = string.Join("&", parameter);

            string endpoint = String.Empty;

            endpoint = $"Flows/GetFlowDetail?{parameterstr}";

            var result = await CoreSingleResultHttpRequestAsync<TimeEntryViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        /// <summary>
        /// fetch flow onsite using flow id.
        /// </summary>
        /// <param name="flowId"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<FlowOnsiteViewDTO>> getFlowsOnsite(int flowId)
        {
            List<string> parameter = new List<string>();

            //flowId
            parameter.Add($"flowId={flowId}");

            // flowType 1 is paired with FlowOnsiteViewDTO, the last of the four variants of this
            // request.
            parameter.Add($"flowType={1}");

            var parameterstr = string.Join("&", parameter);

            string endpoint = String.Empty;

            endpoint = $"Flows/GetFlowDetail?{parameterstr}";

            var result = await CoreSingleResultHttpRequestAsync<FlowOnsiteViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        /// <summary>
        /// Update flows
        /// </summary>
        /// <param name="flow"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<object>> UpdateFlows(FlowModifyDTO flow)
        {
            // Unlike most add and update calls in this class, the flow is serialized on its own
            // rather than inside a one-element list, so the PUT body is a JSON object, not an
            // array.
            string json = JsonConvert.SerializeObject(flow);
            string endpoint = $"Flows";

            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, endpointUrl: endpoint, JSONbody: json);
            return result;
        }
        #endregion

        #region Leave Quota Template
        /// <summary>
        /// Always sends isActive, even when it is null: null interpolates as empty text, giving
        /// "isActive=&amp;allItems=True", while true gives "isActive=True&amp;allItems=True".
        /// </summary>
        public static async Task<SingleResultListDTO<LeaveQuotaTemplateViewDTO>> GetLeaveQuotaTemplates(bool? isActive = null)
        {
            var parameter = new List<string>();
            parameter.Add($"isActive={isActive}");
            parameter.Add($"allItems={true}");

            // The joined string lists isActive before allItems, matching the order the pairs were
            // added.
            var paramter = string.Join("&", parameter);

            String endpoint = $"LeaveQuotaTemplates?{paramter}";
            var result = await CoreSingleResultListHttpRequestAsync<LeaveQuotaTemplateViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        /// <summary>
        /// The template id goes into the path, and the single-item helper reads the response as the
        /// detail DTO rather than the list view used by GetLeaveQuotaTemplates.
        /// </summary>
        public static async Task<SingleResultDTO<LeaveQuotaTemplateViewWithDetailsDTO>> GetLeaveQuotaTemplate(int templateId)
        {
            String endpoint = $"LeaveQuotaTemplates/{templateId}";
            var result = await CoreSingleResultHttpRequestAsync<LeaveQuotaTemplateViewWithDetailsDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultDTO<object>> DeleteQuotaTemplates(int templateId)
        {
            // The id is the only input and sits in the path; the request body is explicitly null
            // for this DELETE.
            string endpoint = $"LeaveQuotaTemplates/{templateId}";
            var remlt = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, endpointUrl: endpoint, JSONbody: null);
            return remlt;
        }

        public static async Task<SingleResultDTO<object>> AddQuotaTemplates(LeaveQuotaTemplateAddDTO leaveQuotaTemplateAdd)
        {
            // The single template is wrapped in a list so the POST body is a JSON array with one
            // element, e.g. "[{...}]".
            var list = new List<LeaveQuotaTemplateAddDTO>();
            list.Add(leaveQuotaTemplateAdd);
            var json = JsonConvert.SerializeObject(list);
            // Add and update share the same route and the ver=new flag; only the HTTP method (POST
            // here, PUT in UpdateQuotaTemplates) tells the service which action to take.
            String endpoint = $"LeaveQuotaTemplates?ver=new";

            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, endpointUrl: endpoint, JSONbody: json);

            return result;
        }

        public static async Task<SingleResultDTO<object>> UpdateQuotaTemplates(LeaveQuotaTemplateUpdateDTO leaveQuotaTemplateUpdate)
        {
            // The same one-element-array wrapping as AddQuotaTemplates is applied to the update
            // DTO before the PUT.
            var list = new List<LeaveQuotaTemplateUpdateDTO>();
            list.Add(leaveQuotaTemplateUpdate);
            var json = JsonConvert.SerializeObject(list);

            String endpoint = $"LeaveQuotaTemplates?ver=new";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, endpointUrl: endpoint, JSONbody: json);

            return result;
        }
        #endregion

        #region OrganizationHolidays
        /// <summary>
        /// The filter object is dereferenced for its fields, so passing null throws
        /// NullReferenceException before any request is sent.
        /// </summary>
        public static async Task<SingleResultListDTO<EmployeeHolidayViewDTO>> GetOrganizationHolidaysWithParent(OrganizationHolidayFilterDTO organizationHolidayFillterParam)
        {
            var parameter = new List<string>();

            // All three filter values are always sent; a searchParent of false still appears as
            // "searchParent=False" rather than being left out.
            parameter.Add($"organizationId={organizationHolidayFillterParam.organizationId}");
            parameter.Add($"year={organizationHolidayFillterParam.year}");
            parameter.Add($"searchParent={organizationHolidayFillterParam.searchParent}");
            parameter.Add($"allItems={true}");

            var paramter = string.Join("&", parameter);

            String endpoint = $"OrganizationHolidays?{paramter}";

            // The query is built exactly as in GetOrganizationHolidays; what differs is that the
            // response is read as EmployeeHolidayViewDTO items.
            var result = await CoreSingleResultListHttpRequestAsync<EmployeeHolidayViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);

            return result;
        }
        /// <summary>
        /// Builds the same four query pairs as GetOrganizationHolidaysWithParent, e.g.
        /// "organizationId=3&amp;year=...&amp;searchParent=True&amp;allItems=True", but reads
        /// OrganizationHolidayViewDTO items.
        /// </summary>
        public static async Task<SingleResultListDTO<OrganizationHolidayViewDTO>> GetOrganizationHolidays(OrganizationHolidayFilterDTO organizationHolidayFillterParam)
        {
            var parameter = new List<string>();
            parameter.Add($"organizationId={organizationHolidayFillterParam.organizationId}");
            parameter.Add($"year={organizationHolidayFillterParam.year}");
            parameter.Add($"searchParent={organizationHolidayFillterParam.searchParent}");
            parameter.Add($"allItems={true}");

            var paramter = string.Join("&", parameter);

            String endpoint = $"OrganizationHolidays?{paramter}";

            var result = await CoreSingleResultListHttpRequestAsync<OrganizationHolidayViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);

            return result;
        }

        public static async Task<SingleResultDTO<object>> AddOrganizationHoliday(OrganizationHolidayAdd organizationHolidayAdd)
        {
            // One holiday is wrapped in a list so the POST body is a JSON array with a single
            // entry.
            var list = new List<OrganizationHolidayAdd>();
            list.Add(organizationHolidayAdd);
            string json = JsonConvert.SerializeObject(list);

            string endpoint = $"OrganizationHolidays";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> UpdateOrganizationHoliday(OrganizationHolidayEdit organizationHolidayAdd)
        {
            // The edit DTO is wrapped the same way and sent with PUT to the same route the add
            // call uses.
            var list = new List<OrganizationHolidayEdit>();
            list.Add(organizationHolidayAdd);
            string json = JsonConvert.SerializeObject(list);

            string endpoint = $"OrganizationHolidays";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> DeleteOrganizationHolidays(int OrganizationId, string date)
        {
            // The date text is inserted into the path unchanged, so the caller must already have
            // it in the form the route expects; no DateTime formatting happens here, unlike the
            // calendar methods.
            string endpoint = $"OrganizationHolidays/{OrganizationId}/{date}";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, endpointUrl: endpoint);

            return result;
        }
        #endregion

        #region Organization - Approver

        /// <param name="orgId"></param>
        /// <param name="thumbnail"></param>
        /// <param name="allItems"></param>
        /// <returns> emp.Name = Employee Full Name, emp.LocalName = Employee Local Name  </returns>
        public static async Task<SingleResultListDTO<EmployeeViewDTO>> GetApproverNotInOrg(int orgId, bool thumbnail = false, bool allItems = true)
        {
            // thumbnail and allItems are always sent; with defaults and orgId 7 the endpoint is
            // "OrganizationApprovers/NotInOrganization/7?thumbnail=False&allItems=True".
            var parameter = new List<string>();
            parameter.Add($"thumbnail={thumbnail}");
            parameter.Add($"allItems={allItems}");

            var parameterStr = string.Join("&", parameter);

            // orgId goes into the path while the flags go into the query string after "?".
            string endpoint = $"OrganizationApprovers/NotInOrganization/{orgId}?{parameterStr}";
            var result = await CoreSingleResultListHttpRequestAsync<EmployeeViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultDTO<object>> AddApproverToOrgAsync(OrganizationApproverAddDTO organizationApproverAddDTO)
        {
            // A single approver is wrapped in a list so the POST body is a one-element JSON array.
            List<OrganizationApproverAddDTO> organizationApprover = new List<OrganizationApproverAddDTO>();
            organizationApprover.Add(organizationApproverAddDTO);

            string json = JsonConvert.SerializeObject(organizationApprover);

            string endpoint = $"OrganizationApprovers";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> UpdateApproverOrgAsync(OrganizationApproverUpdateDTO organizationApproverUpdateDTO)
        {

            // The update DTO gets the same one-element-array wrapping and is sent with PUT to the
            // same route used for adding.
            List<OrganizationApproverUpdateDTO> organizationApprover = new List<OrganizationApproverUpdateDTO>();
            organizationApprover.Add(organizationApproverUpdateDTO);

            string json = JsonConvert.SerializeObject(organizationApprover);

            string endpoint = $"OrganizationApprovers";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> DeleteApproverInOrgAsync(int orgId, string empId)
        {
            // Both keys go into the path, organization first and employee second, and this DELETE
            // sends no body.
            string endpoint = $"OrganizationApprovers/{orgId}/{empId}";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, endpointUrl: endpoint);
            return result;
        }
        #endregion

        #region Approver

        public static async Task<SingleResultListDTO<EmployeeMinimumViewDTO>> GetApprovalbleEmployeesAsync(string empId, bool includeSubWithoutApprover = false, bool includeSelf = false, string filterText = null, int? pageSize = null, int? pageIndex = null)
        {
            //if pageSize is null should page sure pageIndex is null
            List<string> parameter = new List<string>();

            // These two flags are always sent, whatever the paging arguments are.
            parameter.Add($"includeSubWithoutApprover={includeSubWithoutApprover}");
            parameter.Add($"includeSelf={includeSelf}");

            // filterText is added only when it is neither null nor empty, so an empty filter
            // leaves the key out entirely instead of sending "filterText=".
            if (!string.IsNullOrEmpty(filterText)) { parameter.Add($"filterText={filterText}"); }
            // Paging is used only when both values are set. With pageSize 20 and pageIndex 2 the
            // query gets "pageSize=20&pageIndex=2"; with pageSize 20 and pageIndex null both are
            // dropped and "allItems=True" is sent instead.
            if (pageSize.HasValue && pageIndex.HasValue)
            {
                parameter.Add($"pageSize={pageSize.Value}");
                parameter.Add($"pageIndex={pageIndex.Value}");
            }
            else
            {
                parameter.Add($"allItems={true}");
            }

            var parameterstr = string.Join("&", parameter);

            // empId goes into the path, so for "E1" with defaults the endpoint is
            // "Approver/Members/E1?includeSubWithoutApprover=False&includeSelf=False&allItems=True".
            var endpoint = $"Approver/Members/{empId}?{parameterstr}";

            var result = await CoreSingleResultListHttpRequestAsync<EmployeeMinimumViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }
        #endregion

        #region EmployeeCalendar
        /// <summary>
        /// Fetch calendar summary by employee Id
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="fromDate"></param>
        /// <param name="toDate"></param>
        /// <param name="includeDetail"></param>
        /// <returns></returns>
        public static async Task<SingleResultListDTO<EmployeeCalendarSummaryViewDTO>> GetCalendarSummary(string employeeId, DateTime fromDate, DateTime toDate, bool includeDetail = false)
        {
            // Invariant culture with an explicit pattern gives a four-digit year and two-digit
            // month and day joined by hyphens, whatever the current thread culture is, so the
            // service always sees the same date shape.
            string fromDateStr = fromDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
            string toDateStr = toDate.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            // Only the date part of each DateTime is sent, so any time of day on fromDate or
            // toDate has no effect on the request.
            string endpoint = $"EmployeeCalendars/Summary/{employeeId}?fromDate={fromDateStr}&toDate={toDateStr}&includeDetail={includeDetail}&allItems=true";

            var result = await CoreSingleResultListHttpRequestAsync<EmployeeCalendarSummaryViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);

            return result;
        }


        /// <summary>
        /// Fetch calendar detail by employee Id and For a given date.
        /// </summary>
        /// <param name="employeeId"></param>
        /// <param name="date"></param>
        /// <param name="excludePeriods"></param>
        /// <returns></returns>
        public static async Task<SingleResultDTO<EmployeeCalendarDetailViewDTO>> GetCalendarDetail(string employeeId, DateTime date, bool excludePeriods = false)
        {
            // Formatted the same way as the summary dates, with invariant culture and a
            // year-month-day pattern.
            string dateStr = date.ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);

            // The one date is sent as both fromDate and toDate, which limits the request to a
            // single day; includeDetail is not sent here, but excludePeriods is.
            string endpoint = $"EmployeeCalendars/Detail/{employeeId}?fromDate={dateStr}&toDate={dateStr}&excludePeriods={excludePeriods}&allItems=true";

            // The single-item helper is used, so the response is read as one detail object rather
            // than a list.
            var result = await CoreSingleResultHttpRequestAsync<EmployeeCalendarDetailViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);

            return result;
        }
        #endregion

        #region CardReader
        public static async Task<SingleResultListDTO<CardReaderViewDTO>> GetCardReadersAsync(bool loadIcon = false, string withOutEmployeeId = "", string deviceType = "", bool allItems = true)
        {
            // All four pairs are always added, including empty strings, so with defaults the query
            // is "loadIcon=False&withOutEmployeeId=&deviceType=&allItems=True".
            var parameter = new List<string>();

            parameter.Add($"loadIcon={loadIcon}");
            parameter.Add($"withOutEmployeeId={withOutEmployeeId}");
            parameter.Add($"deviceType={deviceType}");
            parameter.Add($"allItems={allItems}");

            var parameterStr = string.Join("&", parameter);

            var endpoint = $"CardReaders?{parameterStr}";

            var result = await CoreSingleResultListHttpRequestAsync<CardReaderViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultDTO<CardReaderViewDTO>> GetCardReaderAsync(string serialNo, bool loadIcon = false)
        {
            var parameter = new List<string>();

            // Only loadIcon is sent; the reader is picked by serialNo in the path, e.g.
            // "CardReaders/ABC?loadIcon=False".
            parameter.Add($"loadIcon={loadIcon}");

            var parameterStr = string.Join("&", parameter);

            var endpoint = $"CardReaders/{serialNo}?{parameterStr}";

            var result = await CoreSingleResultHttpRequestAsync<CardReaderViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultDTO<object>> AddCardReaderAsync(CardReaderAddDTO cardReaderAddDTO)
        {
            // The reader is wrapped in a list so the POST body is a one-element JSON array.
            List<CardReaderAddDTO> cardReader = new List<CardReaderAddDTO>();
            cardReader.Add(cardReaderAddDTO);

            string json = JsonConvert.SerializeObject(cardReader);

            var endpoint = $"CardReaders";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> UpdateCardReaderAsync(CardReaderEditDTO cardReaderEditDTO)
        {
            // The edit DTO is wrapped the same way and sent with PUT to the same route as the add
            // call.
            List<CardReaderEditDTO> cardReader = new List<CardReaderEditDTO>();
            cardReader.Add(cardReaderEditDTO);

            string json = JsonConvert.SerializeObject(cardReader);

            var endpoint = $"CardReaders";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> DeleteCardReaderAsync(string serialNo)
        {
            // serialNo is the only key and sits in the path; no body is sent with this DELETE.
            var endpoint = $"CardReaders/{serialNo}";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, endpointUrl: endpoint);
            return result;
        }
        #endregion

        #region DeviceVerifyMode
        public static async Task<SingleResultListDTO<DeviceVerifyModeViewDTO>> GetDeviceVerifyModesAsync(bool allItems = true)
        {
            // allItems is the only option; with the default the endpoint is
            // "DeviceVerifyModes?allItems=True".
            var endpoint = $"DeviceVerifyModes?allItems={allItems}";
            var result = await CoreSingleResultListHttpRequestAsync<DeviceVerifyModeViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }
        #endregion

        #region Employee 

        public static async Task<SingleResultDTO<EmployeeViewDTO>> GetEmployee(string id, string pictureType = "")
        {
            // pictureType is always sent, so the default empty string produces
            // "Employees/{id}?pictureType=".
            var parameter = new List<string>();

            parameter.Add($"pictureType={pictureType}");

            var parameterStr = string.Join("&", parameter);

            var endpoint = $"Employees/{id}?{parameterStr}";

            var result = await CoreSingleResultHttpRequestAsync<EmployeeViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultListDTO<EmployeeMinimumViewDTO>> GetEmployeeMinview(string employeeId = null, string firstName = null, string lastName = null, string position = null, bool? isActive = null, bool? includeOrg = null, bool partial = true, bool anyMatch = false, bool allItems = true)
        {
            var parameter = new List<string>();

            // Text filters are added only when they are non-empty, so null and "" have the same
            // effect: the key is left out of the query.
            if (!string.IsNullOrEmpty(employeeId)) { parameter.Add($"employeeId={employeeId}"); }
            if (!string.IsNullOrEmpty(firstName)) { parameter.Add($"firstName={firstName}"); }
            if (!string.IsNullOrEmpty(lastName)) { parameter.Add($"lastName={lastName}"); }
            if (!string.IsNullOrEmpty(position)) { parameter.Add($"position={position}"); }
            // Nullable flags are added only when they have a value, so false is sent as
            // "isActive=False" while null leaves the key out.
            if (isActive.HasValue) { parameter.Add($"isActive={isActive.Value}"); }
            if (includeOrg.HasValue) { parameter.Add($"includeOrg={includeOrg.Value}"); }

            // These three are always sent. With firstName "Ann" and isActive false the query is
            // "firstName=Ann&isActive=False&partial=True&anyMatch=False&allItems=True".
            parameter.Add($"partial={partial}");
            parameter.Add($"anyMatch={anyMatch}");
            parameter.Add($"allItems={allItems}");

            var parameterStr = string.Join("&", parameter);

            string endpoint = $"Employees/Minimum?{parameterStr}";

            var result = await CoreSingleResultListHttpRequestAsync<EmployeeMinimumViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultListDTO<OrganizationApproverMinimalViewDTO>> GetEmployeeApprover(string empId, int? approverLevel = null, bool includeNotify = false)
        {
            List<string> parameter = new List<string>();

            // approverLevel is left out when null. With level 2 the query is
            // "approverLevel=2&includeNotify=False&allItems=True"; without a level it starts at
            // includeNotify.
            if (approverLevel.HasValue) { parameter.Add($"approverLevel={approverLevel.Value}"); }
            parameter.Add($"includeNotify={includeNotify}");

            parameter.Add($"allItems={true}");

            var parameterstr = string.Join("&", parameter);

            string endpoint = $"Employees/Approvers/{empId}?{parameterstr}";

            var result = await CoreSingleResultListHttpRequestAsync<OrganizationApproverMinimalViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }
        #endregion

        #region EmployeeDevice
        public static async Task<SingleResultListDTO<EmployeeDeviceViewDTO>> GetEmployeeDevices(string employeeId, bool isActive = true)
        {
            // Unlike GetEmployeeBLEs and GetEmployeeWiFis, no type is sent here, so devices are
            // not limited by type; isActive defaults to True.
            string endpoint = $"DeviceEmployees/GetEmployeeDevices/{employeeId}?allItems=true&isActive={isActive}";
            var result = await CoreSingleResultListHttpRequestAsync<EmployeeDeviceViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultListDTO<EmployeeDeviceViewDTO>> GetEmployeeBLEs(string employeeId, bool isActive = true)
        {
            // The enum is cast to int so the query carries its numeric value rather than the
            // member name that interpolating the enum directly would produce.
            var deviceType = (int)DeviceTypes.BLE;
            // Same route as GetEmployeeDevices, with a type filter added ahead of isActive and
            // allItems.
            string endpoint = $"DeviceEmployees/GetEmployeeDevices/{employeeId}?type={deviceType}&isActive={isActive}&allItems=true";
            var result = await CoreSingleResultListHttpRequestAsync<EmployeeDeviceViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultListDTO<EmployeeDeviceViewDTO>> GetEmployeeWiFis(string employeeId)
        {
            // Also cast to int for the type query value; this variant sends no isActive, so no
            // active filter is passed for Wi-Fi devices.
            var deviceType = (int)DeviceTypes.Wifi;
            string endpoint = $"DeviceEmployees/GetEmployeeDevices/{employeeId}?type={deviceType}&allItems=true";
            var result = await CoreSingleResultListHttpRequestAsync<EmployeeDeviceViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }
        public static async Task<SingleResultListDTO<EmployeeDeviceViewDTO>> GetUnassignDevice(string employeeId, string deviceType, bool isActive = true, bool? publicAccess = false)
        {
            // deviceType is passed through as text, not as an enum value. publicAccess is nullable
            // and always sent, so null produces "publicAccess=" while the default gives
            // "publicAccess=False".
            string endpoint = $"DeviceEmployees/GetEmployeeUnassignedDevices/{employeeId}?deviceType={deviceType}&isActive={isActive}&publicAccess={publicAccess}&allItems=true";
            var result = await CoreSingleResultListHttpRequestAsync<EmployeeDeviceViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultDTO<object>> AddEmployeeDeviceAsync(string employeeId, string serialNo)
        {
            List<DeviceEmployeeAddDTO> deviceEmployees = new List<DeviceEmployeeAddDTO>();
            // The DTO is built from the two arguments and wrapped in a list, so the POST body is a
            // one-element JSON array holding serialNo and employeeId.
            deviceEmployees.Add(new DeviceEmployeeAddDTO() { serialNo = serialNo, employeeId = employeeId });

            string json = JsonConvert.SerializeObject(deviceEmployees);

            var endpoint = $"DeviceEmployees";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> DeleteEmployeeDeviceAsync(string employeeId, string serialNo)
        {
            List<DeviceEmployeeDeleteDTO> deviceEmployees = new List<DeviceEmployeeDeleteDTO>();
            // Unlike the other deletes in this class, which carry their keys in the path, this
            // DELETE sends the employee and serial number as a one-element JSON array in the body.
            deviceEmployees.Add(new DeviceEmployeeDeleteDTO() { serialNo = serialNo, employeeId = employeeId });

            string json = JsonConvert.SerializeObject(deviceEmployees);

            var endpoint = $"DeviceEmployees";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, endpointUrl: endpoint, JSONbody: json);
            return result;
        }
        #endregion

        #region Enrollment
        public static async Task<SingleResultDTO<EnrollmentViewDTO>> GetEnrollmentAsync(string serialNo, string enrollNo)
        {
            // Both keys go into the path, serial number first and enroll number second.
            var endpoint = $"Enrollments/{serialNo}/{enrollNo}";
            var result = await CoreSingleResultHttpRequestAsync<EnrollmentViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }

        public static async Task<SingleResultDTO<object>> AddEnrollmentAsync(EnrollmentAddDTO enrollmentAddDTO)
        {
            // The enrollment is wrapped in a list so the POST body is a one-element JSON array.
            List<EnrollmentAddDTO> enrollment = new List<EnrollmentAddDTO>();
            enrollment.Add(enrollmentAddDTO);

            string json = JsonConvert.SerializeObject(enrollment);

            var endpoint = $"Enrollments";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> UpdateEnrollmentAsync(EnrollmentEditDTO enrollmentEditDTO)
        {
            // The edit DTO is wrapped the same way and sent with PUT to the route the add call
            // uses.
            List<EnrollmentEditDTO> enrollment = new List<EnrollmentEditDTO>();
            enrollment.Add(enrollmentEditDTO);

            string json = JsonConvert.SerializeObject(enrollment);

            var endpoint = $"Enrollments";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultDTO<object>> DeleteEnrollmentAsync(EnrollmentDeleteDTO enrollments)
        {
            // The delete DTO is serialized as given, not wrapped in a list, so the DELETE body is
            // whatever shape EnrollmentDeleteDTO serializes to.
            string json = JsonConvert.SerializeObject(enrollments);

            var endpoint = $"Enrollments";
            var result = await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, endpointUrl: endpoint, JSONbody: json);
            return result;
        }

        public static async Task<SingleResultListDTO<EnrollMentGroupBySerialViewDTO>> GetEnrollmentsForParingAsync(string empId, bool allItems = true)
        {
            // empId goes into the path and allItems is the only query option, e.g.
            // "Enrollments/Pairing/E1?allItems=True" with the default.
            var endpoint = $"Enrollments/Pairing/{empId}?allItems={allItems}";
            var result = await CoreSingleResultListHttpRequestAsync<EnrollMentGroupBySerialViewDTO>(HttpRequestMethod.Get, endpointUrl: endpoint);
            return result;
        }
        #endregion
    }
}
