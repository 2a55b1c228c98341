/*
 * Every public call builds a path from a UriName constant and a query string from Query. It picks
 * a reader (ListOf, FirstOf, Whole or a lambda) that pulls Data out of the parsed reply, and names
 * two ResourceService strings for the success and failure messages. All requests go through
 * SendAsync, directly or by GetAsync, which adds the bearer token, sends any body as JSON and maps
 * status, returnCode and reader result into one ResponseObject. Language and Token are static and
 * read anew on each call, so setting them changes every later request. GetRequestDataAsync and
 * getLeaveSummariesDataEn unwrap that object further into a typed value or a list.
 */
using MobileTAv4.API.APIData;
using MobileTAv4.API.Service;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace MobileTAv4.API
{
    /// <summary>
    /// REST client of the mobile API at SharedConstants.BASE_API_URL. Every reply is a JSON object
    /// with returnCode (0 = done) and returnMessage, beside the list named after the resource
    /// (e.g. "calendars"). Each call answers a ResponseObject: Success, the localized message of
    /// the action (or the server's returnMessage when it refused), Data as the caller casts it,
    /// and NeedAuthen on a 401.
    /// </summary>
    public static class MobileTA_API_Service
    {
        /// <summary>
        /// Language of the messages and of the display names ("th-TH" selects Thai).
        /// </summary>
        public static string Language = "en-US";

        /// <summary>
        /// Access token sent as "Authorization: Bearer". Empty sends no Authorization header.
        /// </summary>
        public static string Token { get; set; }

        /// <summary>
        /// One HttpClient serves every request; nothing per call is set on it, since the token and
        /// the body go on each HttpRequestMessage instead.
        /// </summary>
        private static readonly HttpClient _client = new HttpClient();
        /// <summary>
        /// One ResourceService serves all message lookups; Text sets its locale to Language before
        /// each read, so a change of Language shows in the next message.
        /// </summary>
        private static readonly ResourceService _resource = new ResourceService();

        #region core
        /// <summary>
        /// Example: Query("employeeId", "E1", "fromDate", "", "toDate", "a b") gives
        /// "?employeeId=E1&amp;toDate=a%20b"; the empty fromDate is dropped, and each value is
        /// escaped but the names are not.
        /// </summary>
        private static string Query(params string[] pairs)
        {
            // pairs are name, value, name, value ...; empty values are left out.
            var parts = new List<string>();
            // Steps by two and stops when a name has no value after it, so an odd trailing name is
            // ignored.
            for (int i = 0; i + 1 < pairs.Length; i += 2)
            {
                // Null or empty counts as absent, which is how the optional "" defaults of the
                // public methods send nothing.
                if (!string.IsNullOrEmpty(pairs[i + 1]))
                    parts.Add(pairs[i] + "=" + Uri.EscapeDataString(pairs[i + 1]));
            }
            // With no pair kept, the path gets no "?" at all.
            return parts.Count > 0 ? "?" + string.Join("&", parts) : string.Empty;
        }

        /// <summary>
        /// Returns the localized text picked by key, or null; SendAsync relies on that null to fall
        /// back to the server's returnMessage or the exception message.
        /// </summary>
        private static string Text(Func<ResourceService, string> key)
        {
            // A null selector is how callers say there is no local message for this outcome.
            if (key == null)
                return null;
            // Any error while switching locale or reading the string gives null, instead of
            // escaping into SendAsync's own catch.
            try
            {
                _resource.SetLocale(Language);
                return key(_resource);
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The one request path: it builds the request, sends it and fills a fresh ResponseObject
        /// from the outcome. read turns the parsed reply into Data and runs only on success;
        /// success and fail pick the messages. Exceptions from building, sending, parsing or
        /// reading are caught, so the returned task carries a ResponseObject instead of faulting.
        /// </summary>
        private static async Task<ResponseObject> SendAsync(HttpMethod method, string path, object body, Func<JObject, object> read, Func<ResourceService, string> success, Func<ResourceService, string> fail)
        {
            var result = new ResponseObject();
            try
            {
                // The URL is BASE_API_URL with path appended as it is, query included; no
                // separator is added here.
                using (var request = new HttpRequestMessage(method, SharedConstants.BASE_API_URL + path))
                {
                    // A null or empty Token leaves the request with no Authorization header.
                    if (!string.IsNullOrEmpty(Token))
                        request.Headers.Authorization = new AuthenticationHeaderValue(HttpRequestHeadersName.Bearer, Token);
                    // GET calls pass a null body and send no content; other bodies are serialized
                    // with Newtonsoft defaults as UTF-8 JSON.
                    if (body != null)
                        request.Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

                    // ConfigureAwait(false) lets the rest of the method run off the caller's
                    // synchronization context.
                    using (var response = await _client.SendAsync(request).ConfigureAwait(false))
                    {
                        // A 401 is checked before the body is read: NeedAuthen is set and the
                        // reply is never parsed, so read never runs.
                        if (response.StatusCode == HttpStatusCode.Unauthorized)
                        {
                            result.NeedAuthen = true;
                            result.Message = Text(r => r.NeedReAuthen);
                            return result;
                        }
                        var content = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
                        // An empty or blank body becomes an empty object; a body that is not a
                        // JSON object, such as an array or an HTML page, makes JObject.Parse throw
                        // and ends in the catch below.
                        var json = string.IsNullOrWhiteSpace(content) ? new JObject() : JObject.Parse(content);
                        var reply = json.ToObject<ResponseBody>();
                        // Either test alone is a refusal: a 500 with returnCode 0 fails, and so
                        // does a 200 with returnCode 3.
                        if (!response.IsSuccessStatusCode || reply.returnCode != 0)
                        {
                            // On refusal the server's wording wins; the localized fail text is
                            // used only when returnMessage is empty.
                            result.Message = !string.IsNullOrEmpty(reply.returnMessage) ? reply.returnMessage : Text(fail);
                            return result;
                        }
                        // Calls that pass no reader, such as the PUT and device-log calls, leave
                        // Data null.
                        result.Data = read?.Invoke(json);
                        result.Success = true;
                        // On success the localized text wins; a null success selector, as in
                        // GetAnnouncement and AddDeviceLog, keeps the server's returnMessage.
                        result.Message = Text(success) ?? reply.returnMessage;
                    }
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                // Falls back to the exception's own message when no fail text is available.
                result.Message = Text(fail) ?? ex.Message;
            }
            return result;
        }

        private static Task<ResponseObject> GetAsync(string path, Func<JObject, object> read, Func<ResourceService, string> success, Func<ResourceService, string> fail)
        {
            return SendAsync(HttpMethod.Get, path, null, read, success, fail);
        }

        /// <summary>
        /// The list under key, or null when the reply has none.
        /// </summary>
        private static Func<JObject, object> ListOf<T>(string key)
        {
            // The reader runs inside SendAsync only after the success check. An absent key gives
            // null Data, and a value under the key that cannot become a list throws into
            // SendAsync's catch, turning the call into a failure.
            return json => json[key]?.ToObject<List<T>>();
        }

        /// <summary>
        /// Used for single-item lookups: Data is the first element, or null when the key is missing
        /// or its list is empty; the class constraint makes FirstOrDefault give null in that case.
        /// </summary>
        private static Func<JObject, object> FirstOf<T>(string key) where T : class
        {
            return json => json[key]?.ToObject<List<T>>()?.FirstOrDefault();
        }

        private static Func<JObject, object> Whole<T>()
        {
            // Deserializes the whole reply, returnCode and returnMessage included, so T sees every
            // top-level key.
            return json => json.ToObject<T>();
        }
        #endregion

        #region server time, calendar, shift
        public static Task<ResponseObject> GetServerTime()
        {
            // The time reply is read whole rather than from a named list.
            return GetAsync(UriName.Servertimes, Whole<ServerTimeData>(), r => r.GetServerTimeSuccess, r => r.GetServerTimeFail);
        }

        public static Task<ResponseObject> GetCalendars(string employeeId, string fromDate, string toDate)
        {
            // Dates go as the caller formats them; Query only escapes them.
            return GetAsync(UriName.Calendars + Query("employeeId", employeeId, "fromDate", fromDate, "toDate", toDate),
                ListOf<CalendarData>("calendars"), r => r.GetCalendarSuccess, r => r.GetCalendarFail);
        }

        public static Task<ResponseObject> GetHolidays(string year, string employeeId, string fromDate, string toDate)
        {
            return GetAsync(UriName.Holidays + Query("year", year, "employeeId", employeeId, "fromDate", fromDate, "toDate", toDate),
                ListOf<HolidayData>("holidays"), r => r.GetHolidaySuccess, r => r.GetHolidayFail);
        }

        /// <summary>
        /// Passes an empty year, which Query drops, so only the employee and date filters are sent.
        /// </summary>
        public static Task<ResponseObject> getHolidays(string employeeId, string fromDate, string toDate)
        {
            return GetHolidays(string.Empty, employeeId, fromDate, toDate);
        }

        /// <summary>
        /// The work day types (in/out, weekend, holiday) of each day in the range.
        /// </summary>
        public static Task<ResponseObject> getEmpTypeDays(string employeeId, string fromDate, string toDate)
        {
            // Reads the "dailyWorks" list and reuses the shift-time messages.
            return GetAsync(UriName.ShiftDailyWork + Query("employeeId", employeeId, "fromDate", fromDate, "toDate", toDate),
                ListOf<EmployeeDailyInOutData>("dailyWorks"), r => r.GetShiftTimeSuccess, r => r.GetShiftTimeFail);
        }

        public static Task<ResponseObject> GetShiftTime(string employeeId, string dateFrom, string dateTo)
        {
            // This endpoint takes dateFrom and dateTo, not the fromDate and toDate used elsewhere,
            // and its reply is read whole.
            return GetAsync(UriName.ShiftTime + Query("employeeId", employeeId, "dateFrom", dateFrom, "dateTo", dateTo),
                Whole<ShiftTime>(), r => r.GetShiftTimeSuccess, r => r.GetShiftTimeFail);
        }
        #endregion

        #region clocking
        public static Task<ResponseObject> GetClockings(string employeeId, string fromDate, string toDate, string type, string mode, string logId, string picture)
        {
            // Each of the seven filters is optional; any left null or empty is not sent.
            return GetAsync(UriName.Clockings + Query("employeeId", employeeId, "fromDate", fromDate, "toDate", toDate, "type", type, "mode", mode, "logId", logId, "picture", picture),
                ListOf<ClockingData>("clockings"), r => r.GetClockingSuccess, r => r.GetClockingFail);
        }

        public static Task<ResponseObject> GetClocking(string employeeId, string datetime, string type)
        {
            // Always asks for pictures and keeps only the first match; no match gives Success with
            // null Data.
            return GetAsync(UriName.Clockings + Query("employeeId", employeeId, "datetime", datetime, "type", type, "picture", "yes"),
                FirstOf<ClockingData>("clockings"), r => r.GetClockingSuccess, r => r.GetClockingFail);
        }

        public static Task<ResponseObject> GetMobileClockings(string mode, string employeeId, string fromDate, string toDate, string start, string end, string picture)
        {
            return GetAsync(UriName.Mobileclockings + Query("mode", mode, "employeeId", employeeId, "fromDate", fromDate, "toDate", toDate, "start", start, "end", end, "picture", picture),
                ListOf<MobileClockingData>("mobile_clockings"), r => r.GetMobileClockingSuccess, r => r.GetMobileClockingFail);
        }

        public static Task<ResponseObject> GetMobileClocking(string logId)
        {
            // The log id is a path segment, escaped so that a slash in it stays inside one
            // segment; a null id leaves the path ending in "/".
            return GetAsync(UriName.Mobileclockings + "/" + Uri.EscapeDataString(logId ?? string.Empty),
                FirstOf<MobileClockingData>("mobile_clockings"), r => r.GetMobileClockingSuccess, r => r.GetMobileClockingFail);
        }

        public static Task<ResponseObject> GetIBeaconReaders()
        {
            // Beacon readers reuse the clocking messages.
            return GetAsync(UriName.Ibeaconreaders, ListOf<IBeaconReaderData>("beacons"), r => r.GetClockingSuccess, r => r.GetClockingFail);
        }

        public static Task<ResponseObject> Wifi_get()
        {
            return GetAsync(UriName.Wifi, ListOf<WifiData>("wifi"), r => r.GetWifiSuccess, r => r.GetWifiFail);
        }

        public static Task<ResponseObject> GetFavoriteAreas()
        {
            return GetAsync(UriName.FavoriteAreas, ListOf<FavoriteAreaData>("favoriteAreas"), r => r.GetFavoriteAreasSuccess, r => r.GetFavoriteAreasFail);
        }

        public static Task<ResponseObject> GetGeocodes(string lat, string lng, string engine, string language, string timezone)
        {
            // The language parameter here is separate from the static Language, which only chooses
            // the message text.
            return GetAsync(UriName.Geocoders + Query("lat", lat, "lng", lng, "engine", engine, "language", language, "timezone", timezone),
                ListOf<GeocoderData>("geocoders"), r => r.GetGeocodersSuccess, r => r.GetGeocodersFail);
        }

        public static Task<ResponseObject> AddDeviceLog(DeviceLog deviceLog)
        {
            // Wraps the single log in a one-element deviceLogs list. With no reader and no success
            // text, a successful call returns null Data and the server's returnMessage.
            return SendAsync(HttpMethod.Post, UriName.DeviceLogs, new { deviceLogs = new List<DeviceLog> { deviceLog } }, null, null, r => r.RequestFail);
        }

        public static Task<ResponseObject> GetProjects(string projectCode, string employeeId = "", string picture = "", string keyword = "")
        {
            // Only projectCode is required by the signature; the optional filters default to ""
            // and are then omitted.
            return GetAsync(UriName.Projects + Query("projectCode", projectCode, "employeeId", employeeId, "picture", picture, "keyword", keyword),
                ListOf<ProjectData>("projects"), r => r.GetProjectSuccess, r => r.GetProjectFail);
        }
        #endregion

        #region time entry
        public static Task<ResponseObject> GetEntryTypes()
        {
            return GetAsync(UriName.Entrytypes, ListOf<EntryTypeData>("entryTypes"), r => r.GetTimeEntryTypeSuccess, r => r.GetTimeEntryTypeFail);
        }

        public static Task<ResponseObject> InsertEntries(List<EntryData> entries)
        {
            // Posts {"entries": [...]} and returns, as Data, the entries that the reply lists
            // back.
            return SendAsync(HttpMethod.Post, UriName.Entries, new { entries }, ListOf<EntryData>("entries"), r => r.AddTimeEntrySuccess, r => r.AddTimeEntryFail);
        }

        public static Task<ResponseObject> GetApprovers(string employeeId, string type, string mode)
        {
            return GetAsync(UriName.Approvers + Query("employeeId", employeeId, "type", type, "mode", mode),
                ListOf<ApproverData>("approvers"), r => r.GetApproverSuccess, r => r.GetApproverFail);
        }
        #endregion

        #region approval
        /// <summary>
        /// Shared by the two public lookups; idName chooses whether id goes as managerId or as
        /// employeeId, and every other filter is optional.
        /// </summary>
        private static Task<ResponseObject> GetApprovals(string idName, string id, string start, string end, string type, string mode, string startDate, string endDate,
            string employee, string sortField, string typeId, string requestId, string status, string newRequest, string IncludeSelfMe)
        {
            // The parameter named IncludeSelfMe is sent under the key includeSelfMe.
            return GetAsync(UriName.Approvals + Query(idName, id, "start", start, "end", end, "type", type, "mode", mode, "startDate", startDate, "endDate", endDate,
                "employee", employee, "sortField", sortField, "typeId", typeId, "requestId", requestId, "status", status, "newRequest", newRequest, "includeSelfMe", IncludeSelfMe),
                ListOf<ApprovalData>("approvals"), r => r.GetApprovalSuccess, r => r.RequestFail);
        }

        public static Task<ResponseObject> GetApprovals_by_ManagerId(string managerId, string start = "", string end = "", string type = "", string mode = "", string startDate = "", string endDate = "",
            string employee = "", string sortField = "", string typeId = "", string requestId = "", string status = "", string newRequest = "", string IncludeSelfMe = "")
        {
            // Sends the same query as GetApprovals_by_EmployeeId, except that the id goes as
            // managerId.
            return GetApprovals("managerId", managerId, start, end, type, mode, startDate, endDate, employee, sortField, typeId, requestId, status, newRequest, IncludeSelfMe);
        }

        public static Task<ResponseObject> GetApprovals_by_EmployeeId(string employeeId, string start = "", string end = "", string type = "", string mode = "", string startDate = "", string endDate = "",
            string employee = "", string sortField = "", string typeId = "", string requestId = "", string status = "", string newRequest = "", string IncludeSelfMe = "")
        {
            return GetApprovals("employeeId", employeeId, start, end, type, mode, startDate, endDate, employee, sortField, typeId, requestId, status, newRequest, IncludeSelfMe);
        }

        /// <summary>
        /// action is "approve", "allow", "reject" or "cancel"; isPay is sent only for a leave.
        /// </summary>
        public static Task<ResponseObject> UpdateApproval(string flowId, string flowType, string action, string remark = "", bool? isPay = null)
        {
            // One approval per call, wrapped in a one-element approvals array; no reader is given,
            // so Data is null.
            var body = new { approvals = new[] { new { flowId, flowType, action, remark, isPay } } };
            return SendAsync(HttpMethod.Put, UriName.Approvals, body, null, r => r.UpdateApprovalSuccess, r => r.UpdateApprovalFail);
        }

        /// <summary>
        /// The request, or null when it is not found or cannot be read. gDay is 1 to read it from
        /// the current data and 0 from the history.
        /// </summary>
        private static async Task<RequestDetailData> GetRequestDataAsync(string uriName, string key, string logDetailId, int gDay)
        {
            // gDay is an int and never empty, so it is always sent, e.g. "/L7?gDay=1" after the
            // path; the id is escaped into the path.
            var response = await GetAsync(uriName + "/" + Uri.EscapeDataString(logDetailId ?? string.Empty) + Query("gDay", gDay.ToString()),
                FirstOf<RequestDetailData>(key), r => r.GetApprovalSuccess, r => r.RequestFail).ConfigureAwait(false);
            // Any failure, a 401 included, becomes null here, and the message is dropped.
            return response.Success ? response.Data as RequestDetailData : null;
        }

        public static Task<RequestDetailData> GetLeaveData(string logDetailId, int gDay)
        {
            // Each of these four wrappers passes its own path and the reply key that holds its
            // single request.
            return GetRequestDataAsync(UriName.Leaves, "leaves", logDetailId, gDay);
        }

        public static Task<RequestDetailData> GetOnSiteData(string logDetailId, int gDay)
        {
            return GetRequestDataAsync(UriName.Onsites, "onSites", logDetailId, gDay);
        }

        public static Task<RequestDetailData> GetOvertimeData(string logDetailId, int gDay)
        {
            return GetRequestDataAsync(UriName.Overtimes, "overtimes", logDetailId, gDay);
        }

        public static Task<RequestDetailData> GetEntryData(string logDetailId, int gDay)
        {
            return GetRequestDataAsync(UriName.Entries, "entries", logDetailId, gDay);
        }
        #endregion

        #region leave
        public static Task<ResponseObject> GetLeaveSummaries(string employeeId, string date)
        {
            // Data is the "leaveSummaries" list for the employee at the given date.
            return GetAsync(UriName.LeaveSummaries + Query("employeeId", employeeId, "date", date),
                ListOf<LeaveSummariesData>("leaveSummaries"), r => r.GetLeaveStatisticSuccess, r => r.GetLeaveStatisticFail);
        }

        /// <summary>
        /// Waits for the reply and answers the summaries in English, or an empty list when the
        /// request fails.
        /// </summary>
        public static List<LeaveSummariesData> getLeaveSummariesDataEn(string employeeId, string fromDate, string toDate, string leaveId)
        {
            // Blocks the calling thread until the reply arrives, after Task.Run starts the request
            // on the thread pool. The query fixes language to en-US, while the messages still
            // follow the static Language.
            var response = Task.Run(() => GetAsync(UriName.LeaveSummaries + Query("employeeId", employeeId, "fromDate", fromDate, "toDate", toDate, "leaveId", leaveId, "language", "en-US"),
                ListOf<LeaveSummariesData>("leaveSummaries"), r => r.GetLeaveStatisticSuccess, r => r.GetLeaveStatisticFail)).GetAwaiter().GetResult();
            // A failed call and a reply without the list both give an empty list, never null.
            return (response.Success ? response.Data as List<LeaveSummariesData> : null) ?? new List<LeaveSummariesData>();
        }
        #endregion

        #region team, profile, misc
        public static Task<ResponseObject> GetEmployeePictures(List<string> employeeIds, bool original)
        {
            // All ids go as one comma-joined employeeId value; a null list gives an empty value,
            // which Query drops. original is always sent, as yes or no. The reader takes the
            // pictures member of the whole reply.
            return GetAsync(UriName.EmployeePictures + Query("employeeId", string.Join(",", employeeIds ?? new List<string>()), "original", original ? "yes" : "no"),
                json => json.ToObject<EmployeePictureContainer>().pictures, r => r.GetEmployeePictureSuccess, r => r.GetEmployeePictureFail);
        }

        public static Task<ResponseObject> GetAnnouncement(string fromDate, string toDate)
        {
            return GetAsync(UriName.Announcement + Query("fromDate", fromDate, "toDate", toDate),
                ListOf<AnnouncementData>("announcements"), null, r => r.RequestFail);
        }

        public static Task<ResponseObject> GetEULAs()
        {
            return GetAsync(UriName.EULA, ListOf<EULAData>("eula"), r => r.GetEULASuccess, r => r.GetEULAFail);
        }

        public static Task<ResponseObject> AcceptUELA()
        {
            // Accepts through a PUT with accept_eula set to yes; there is no reader, so Data is
            // null.
            return SendAsync(HttpMethod.Put, UriName.EULA, new { accept_eula = "yes" }, null, r => r.AcceptEULASuccess, r => r.AcceptEULAFail);
        }

        /// <summary>
        /// An empty picture leaves the photo as it is and changes only the language.
        /// </summary>
        public static Task<ResponseObject> UpdateProfile(string picture, string language)
        {
            // The picture string goes unchanged under mobileProfile.profilePicture, beside
            // language.
            var body = new { mobileProfile = new { profilePicture = picture, language } };
            return SendAsync(HttpMethod.Put, UriName.Profiles, body, null, r => r.UpdateProfileSuccess, r => r.UpdateProfileFail);
        }
        #endregion
    }
}
