/*
 * Static async wrappers over a remote REST service for time entries, users, jobs, location types,
 * statistics, daily and weekly shifts, shift moves, working-time views, account mails and mobile
 * page data, plus one generic task caller. Each method builds a relative path, often with a query
 * string of key=value pairs joined by '&', and serializes any payload with Newtonsoft.Json. It
 * then hands both to one of three core request helpers, picked by the expected response shape: a
 * single result, a list inside a single result, or an array result. No method here keeps state, so
 * calls are independent and may run in any order.
 */
using CloudTAAPIv4.Models;
using CloudTAAPIv4.Models.Processes;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;

namespace CloudTAAPIv4
{
    /// <summary>
    /// TA Cloud ver2 ライブラリ
    /// </summary>
    public partial class APIv4
    {
        #region Automations
        #region TimeEntry
        #region AddTimeEntryList
        /// <summary>
        /// タイムエントリー作成
        /// </summary>
        /// <param name="timeEntryAddDTOs"></param>
        /// <returns></returns>
        public async static Task<ArrayResultDTO<object>> AddTimeEntryList(List<TimeEntryAddDTO> timeEntryAddDTOs)
        {
            // The whole list is serialized as one JSON array, so several entries travel in a
            // single POST; an empty list posts "[]". Like the other methods that send a
            // caller-supplied array, this one reads the reply with the array-result helper.
            var jsonBody = JsonConvert.SerializeObject(timeEntryAddDTOs);
            var partPath = $"TimeEntrys";

            var ret = await CoreArrayResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);

            return ret;
        }
        #endregion
        #endregion
        #endregion

        #region User
        /// <summary>
        /// ユーザー一覧取得
        /// </summary>
        /// <param name="onlyNotMapped"></param>
        /// <returns></returns>
        public async static Task<SingleResultListDTO<UserViewDTO>> GetUsersAsync(bool onlyNotMapped = false)
        {
            // A bool interpolates as "True" or "False", so the default call yields
            // "Users?onlyNotMapped=False&allItems=true"; allItems is a fixed literal and is
            // requested on every call.
            var partPath = $"Users?onlyNotMapped={onlyNotMapped}&allItems=true";

            return await CoreSingleResultListHttpRequestAsync<UserViewDTO>(HttpRequestMethod.Get, partPath);
        }
        /// <summary>
        /// 未紐づけユーザー一覧取得
        /// </summary>
        /// <returns></returns>
        public async static Task<SingleResultListDTO<UserViewNoDetailDTO>> GetUserNotMapAsync()
        {
            // No filter flag is sent here: the selection lives in the route segment rather than in
            // a query parameter, and the reply uses the no-detail view type instead of the full
            // user view.
            var partPath = $"Users/NoEmployee?allItems=true";

            return await CoreSingleResultListHttpRequestAsync<UserViewNoDetailDTO>(HttpRequestMethod.Get, partPath);
        }
        /// <summary>
        /// ユーザーパスワード変更
        /// </summary>
        /// <param name="oldPassword"></param>
        /// <param name="newPassword"></param>
        /// <param name="confirmPassword"></param>
        /// <returns></returns>
        public async static Task<SingleResultDTO<object>> ChangePasswordAsync(string oldPassword, string newPassword, string confirmPassword)
        {
            // The three strings are copied into the DTO as given; this method makes no comparison
            // between newPassword and confirmPassword.
            var chgpw = new ChangePasswordDTO
            {
                oldPassword = oldPassword,
                newPassword = newPassword,
                confirmPassword = confirmPassword
            };

            // Sent as a bare JSON object, not wrapped in a list, unlike the reset, register and
            // update calls below.
            var jsonBody = JsonConvert.SerializeObject(chgpw);

            var partPath = $"Users/ChangePassword";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, partPath, jsonBody);

        }
        /// <summary>
        /// ユーザーパスワードリセット
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="password"></param>
        /// <param name="confirmPassword"></param>
        /// <returns></returns>
        public async static Task<SingleResultDTO<object>> ResetPasswordAsync(string userId, string password, string confirmPassword)
        {
            // The user is identified by id inside the body, not in the path.
            var repw = new SetPasswordDTO
            {
                id = userId,
                password = password,
                confirmPassword = confirmPassword

            };
            // Wrapped in a one-element list so the PUT body is a JSON array holding one object,
            // while the reply is still read as a single result.
            var jsonBody = JsonConvert.SerializeObject(new List<SetPasswordDTO>() { repw });

            var partPath = $"Users/SetPassword";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, partPath, jsonBody);

        }
        /// <summary>
        /// ユーザー登録
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public async static Task<SingleResultDTO<object>> AddUserAsync(UserRegisterDTO user)
        {
            // Register and update share the Users route and differ only in the HTTP verb, POST
            // here and PUT in UpdateUserAsync; both send a one-element array.
            var jsonBody = JsonConvert.SerializeObject(new List<UserRegisterDTO>() { user });
            var partPath = $"Users";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);

        }
        /// <summary>
        /// ユーザー更新
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public async static Task<SingleResultDTO<object>> UpdateUserAsync(UserEditDTO user)
        {
            var jsonBody = JsonConvert.SerializeObject(new List<UserEditDTO>() { user });
            var partPath = $"Users";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, partPath, jsonBody);

        }
        /// <summary>
        /// ユーザーのロール更新
        /// </summary>
        /// <param name="userName"></param>
        /// <param name="roleName"></param>
        /// <param name="isInRole"></param>
        /// <returns></returns>
        public async static Task<SingleResultDTO<object>> UpdateUserRoleAsync(string userName, string roleName, bool isInRole)
        {
            // The role change is built as a list of one so the body is a JSON array; isInRole
            // carries the target state for that user and role pair.
            var urs = new List<UserRolesDTO>();
            var ur = new UserRolesDTO
            {
                userName = userName,
                roleName = roleName,
                isInRole = isInRole
            };
            urs.Add(ur);

            var jsonBody = JsonConvert.SerializeObject(urs);
            var partPath = $"UserRoles";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, partPath, jsonBody);
        }
        /// <summary>
        /// ユーザー削除
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public async static Task<SingleResultDTO<object>> DeleteUserAsync(string id)
        {
            // The id is appended by plain concatenation, so a null or empty id leaves the path as
            // "Users/" with the DELETE verb.
            var partPath = $"Users/" + id;

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, partPath);

        }
        #endregion

        #region Jobs
        /// <summary>
        /// ジョブ一覧取得
        /// </summary>
        /// <param name="workerId"></param>
        /// <param name="bypassSSL"></param>
        /// <returns></returns>
        public async static Task<SingleResultListDTO<JobViewDTO>> GetJobsAsync(int workerId, bool bypassSSL = false)
        {
            // Parts are collected and joined with '&', so workerId 5 gives the path
            // "Jobs?workerId=5&allItems=true".
            var queryStrings = new List<string>();
            queryStrings.Add($"workerId={workerId}");
            queryStrings.Add($"allItems=true");
            var queryString = string.Join("&", queryStrings);
            var partPath = $"Jobs?{queryString}";

            // bypassSSL is forwarded by name to the core helper; this method does nothing else
            // with it.
            return await CoreSingleResultListHttpRequestAsync<JobViewDTO>(HttpRequestMethod.Get, partPath, bypassSSL: bypassSSL);
        }
        #endregion

        #region Request
        /// <summary>
        /// タスク取得
        /// </summary>
        /// <param name="pTask"></param>
        /// <param name="bypassSSL"></param>
        /// <returns></returns>
        public async static Task<SingleResultDTO<ReturnResultDTO>> CallTaskApi(Models.Processes.Task pTask,
            bool bypassSSL = false)
        {
            // Unlike the fixed-route methods, every part of the request comes from the task
            // object: base URL, path, query, verb and body.
            var baseUrl = pTask.BaseUrl;
            var path = pTask.Path;
            // The query is appended only when present, so path "a/b" with query "x=1" gives
            // "a/b?x=1", while a null or empty query leaves "a/b" with no trailing '?'. A
            // QueryString that already starts with '?' would end up with two.
            if (!string.IsNullOrEmpty(pTask.QueryString))
            {
                path = $@"{path}" + "?" + $@"{pTask.QueryString}";
            }

            HttpRequestMethod httpRequestMethod;
            // Method is upper-cased before matching, so "get", "Get" and "GET" all map to Get; it
            // has to be non-null because ToUpper is called on it directly.
            switch (pTask.Method.ToUpper())
            {
                case "GET":
                    httpRequestMethod = HttpRequestMethod.Get;
                    break;

                case "POST":
                    httpRequestMethod = HttpRequestMethod.Post;
                    break;

                case "PUT":
                    httpRequestMethod = HttpRequestMethod.Put;
                    break;

                case "DELETE":
                    httpRequestMethod = HttpRequestMethod.Delete;
                    break;

                // Any other verb, such as "PATCH", returns a result carrying only
                // HttpStatusCode.ExpectationFailed and sends no request, so a caller can recognise
                // an unsupported verb by that status.
                default:
                    return new SingleResultDTO<ReturnResultDTO>
                    {
                        HttpStatusCode = HttpStatusCode.ExpectationFailed
                    };
            }

            // The body is forwarded as stored on the task; this method does not serialize it, so
            // any JSON conversion has to happen before the task arrives here.
            var body = pTask.Body;

            // baseUrl is passed only in this call; every other method in the file leaves it out
            // and relies on whatever base the helper uses when none is given.
            var ret = await CoreSingleResultHttpRequestAsync<ReturnResultDTO>(
                                                httpRequestMethod, path, body, baseUrl: baseUrl, bypassSSL: bypassSSL);
            return ret;
        }

        #endregion

        #region LocationType
        /// <summary>
        /// Fetches every location type in one call; string.Format with no arguments just returns
        /// the literal text.
        /// </summary>
        public async static Task<SingleResultListDTO<LocationTypeViewDTO>> GetLocationTypesAsync()
        {
            var partPath = string.Format("LocationTypes?allItems=true");

            return await CoreSingleResultListHttpRequestAsync<LocationTypeViewDTO>(HttpRequestMethod.Get, partPath);
        }
        /// <summary>
        /// The id becomes a path segment, so id 7 gives "LocationTypes/7"; DeleteLocationTypeAsync
        /// builds the same path and differs only in verb.
        /// </summary>
        public async static Task<SingleResultDTO<LocationTypeViewDTO>> GetLocationTypeByIdAsync(int id)
        {
            var partPath = string.Format("LocationTypes/{0}", id);

            return await CoreSingleResultHttpRequestAsync<LocationTypeViewDTO>(HttpRequestMethod.Get, partPath);
        }
        public async static Task<SingleResultDTO<object>> AddLocationTypeAsync(LocationTypeAddDTO locationTypeAddDTO)
        {

            // Add and update share the LocationTypes route and differ only in verb; both wrap the
            // DTO in a one-element JSON array.
            var jsonBody = JsonConvert.SerializeObject(new List<LocationTypeAddDTO>() { locationTypeAddDTO });


            var partPath = string.Format("LocationTypes");

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }
        public async static Task<SingleResultDTO<object>> UpdateLocationTypeAsync(LocationTypeEditDTO locationTypeEditDTO)
        {

            var jsonBody = JsonConvert.SerializeObject(new List<LocationTypeEditDTO>() { locationTypeEditDTO });


            var partPath = string.Format("LocationTypes");

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, partPath, jsonBody);
        }
        public async static Task<SingleResultDTO<object>> DeleteLocationTypeAsync(int id)
        {
            var partPath = string.Format("LocationTypes/{0}", id);

            // Sends no body; the id in the path is the only input.
            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, partPath);
        }
        #endregion

        #region Statistics
        public static async Task<SingleResultDTO<EmployeeStatViewDTO>> GetPersonalStatistics(DateTime fromDate,
                                                                                            DateTime toDate,
                                                                                            string employeeId = null,
                                                                                            bool includeLateEarly = false,
                                                                                            bool includeLate = false,
                                                                                            bool includeEarly = false,
                                                                                            bool includeOnsite = false,
                                                                                            bool includeAbsent = false,
                                                                                            bool includeLeave = false)
        {
            // The from and to dates and all six include flags are always sent, even when false, so
            // the server gets an explicit value for each flag.
            var queryStrings = new List<string>();
            // Dates are formatted with the invariant culture, giving a four-digit year, two-digit
            // month and two-digit day separated by hyphens whatever the machine's locale.
            queryStrings.Add($"fromDate={fromDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            queryStrings.Add($"toDate={toDate.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            queryStrings.Add($"includeLateEarly={includeLateEarly}");
            queryStrings.Add($"includeLate={includeLate}");
            queryStrings.Add($"includeEarly={includeEarly}");
            queryStrings.Add($"includeOnsite={includeOnsite}");
            queryStrings.Add($"includeAbsent={includeAbsent}");
            queryStrings.Add($"includeLeave={includeLeave}");
            // employeeId is added last and only when non-null and non-empty, so with it absent the
            // key is left out entirely rather than sent blank; with "E1" the query ends
            // "...&includeLeave=False&employeeId=E1".
            if (!string.IsNullOrEmpty(employeeId))
            {
                queryStrings.Add($"employeeId={employeeId}");
            }
            var queryString = string.Join("&", queryStrings);
            var partPath = $"Statistics/Personal/Fiscal?{queryString}";

            return await CoreSingleResultHttpRequestAsync<EmployeeStatViewDTO>(HttpRequestMethod.Get, partPath);
        }
        #endregion

        #region Shift
        #region DailyShift
        public static async Task<SingleResultListDTO<DailyShiftViewDTO>> GetDailyShiftsAsync(bool? isActive = null,
                                                                                            bool allItems = true,
                                                                                            bool? isMoved = false)
        {
            // allItems is always sent; isActive and isMoved are added only when non-null. Because
            // isMoved defaults to false rather than null, a call with no arguments produces
            // "DailyShifts?allItems=True&isMoved=False"; pass isMoved: null to drop that filter.
            var queryStrings = new List<string>();
            queryStrings.Add($"allItems={allItems}");
            if (isActive != null)
            {
                queryStrings.Add($"isActive={isActive.Value}");
            }
            if (isMoved != null)
            {
                queryStrings.Add($"isMoved={isMoved.Value}");
            }
            var queryString = string.Join("&", queryStrings);
            var partPath = $"DailyShifts?{queryString}";

            return await CoreSingleResultListHttpRequestAsync<DailyShiftViewDTO>(HttpRequestMethod.Get, partPath);
        }
        public async static Task<SingleResultDTO<DailyShiftViewIncludePeriodDTO>> GetDialyShiftByIdAsync(
                                                                                                 int Id)
        {
            // Id becomes a path segment; the reply uses the include-period view type rather than
            // the view type returned by the list call.
            var partPath = string.Format("DailyShifts/{0}", Id);

            return await CoreSingleResultHttpRequestAsync<DailyShiftViewIncludePeriodDTO>(HttpRequestMethod.Get, partPath);
        }
        public async static Task<SingleResultDTO<object>> AddDialyShiftAsync(DailyShiftAddDTO dailyShiftAddDTO)
        {

            // Wrapped in a one-element list so the POST body is a JSON array of one shift.
            var jsonBody = JsonConvert.SerializeObject(new List<DailyShiftAddDTO>() { dailyShiftAddDTO });


            var partPath = string.Format("DailyShifts");

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }
        public async static Task<SingleResultDTO<object>> UpdateDialyShiftAsync(DailyShiftUpdateDTO dailyShiftUpdateDTO,
                                                                                 bool updatePeriod = false)
        {

            var jsonBody = JsonConvert.SerializeObject(new List<DailyShiftUpdateDTO>() { dailyShiftUpdateDTO });


            // updatePeriod is always sent in the query while the shift travels in the body;
            // string.Format renders it as "True" or "False", so the default gives
            // "DailyShifts?updatePeriod=False".
            var partPath = string.Format("DailyShifts?updatePeriod={0}", updatePeriod);

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, partPath, jsonBody);
        }
        public async static Task<SingleResultDTO<object>> DeleteDialyShiftByIdAsync(int Id)
        {
            // Same path shape as the get-by-id call, told apart only by the DELETE verb.
            var partPath = string.Format("DailyShifts/{0}", Id);

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, partPath);
        }
        #endregion
        #region WeeklyShift
        public static async Task<SingleResultListDTO<WeeklyShiftViewDTO>> GetWeeklyShiftsAsync(bool? isActive = null,
                                                                                               bool? isDefault = null,
                                                                                               bool allItems = true)
        {
            // Same pattern as the daily list, but both filters default to null, so a bare call
            // gives only "WeeklyShifts?allItems=True"; when both are set, isDefault is added
            // before isActive.
            var queryStrings = new List<string>();
            queryStrings.Add($"allItems={allItems}");
            if (isDefault != null)
            {
                queryStrings.Add($"isDefault={isDefault.Value}");
            }
            if (isActive != null)
            {
                queryStrings.Add($"isActive={isActive.Value}");
            }
            var queryString = string.Join("&", queryStrings);
            var partPath = $"WeeklyShifts?{queryString}";

            return await CoreSingleResultListHttpRequestAsync<WeeklyShiftViewDTO>(HttpRequestMethod.Get, partPath);
        }
        public async static Task<SingleResultDTO<WeeklyShiftViewIncludePeriodDTO>> GetWeeklyShiftByIdAsync(
                                                                                                 int Id)
        {
            var partPath = string.Format("WeeklyShifts/{0}", Id);

            return await CoreSingleResultHttpRequestAsync<WeeklyShiftViewIncludePeriodDTO>(HttpRequestMethod.Get, partPath);
        }
        public async static Task<SingleResultDTO<object>> AddWeeklyShiftAsync(WeeklyShiftAddDTO weeklyShiftAddDTO)
        {

            // The weekly add, update and delete calls mirror the daily ones, including the
            // one-element array bodies and the updatePeriod query flag.
            var jsonBody = JsonConvert.SerializeObject(new List<WeeklyShiftAddDTO>() { weeklyShiftAddDTO });


            var partPath = string.Format("WeeklyShifts");

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }
        public async static Task<SingleResultDTO<object>> UpdateWeeklyShiftAsync(WeeklyShiftUpdateDTO weeklyShiftUpdateDTO,
                                                                                 bool updatePeriod = false)
        {

            var jsonBody = JsonConvert.SerializeObject(new List<WeeklyShiftUpdateDTO>() { weeklyShiftUpdateDTO });


            var partPath = string.Format("WeeklyShifts?updatePeriod={0}", updatePeriod);

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Put, partPath, jsonBody);
        }
        public async static Task<SingleResultDTO<object>> DeleteWeeklyShiftByIdAsync(int Id)
        {
            var partPath = string.Format("WeeklyShifts/{0}", Id);

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Delete, partPath);
        }
        #endregion
        #region MoveShift
        #region DayOfDW
        public async static Task<SingleResultDTO<object>> DayOffSwitch(DayOffSwitchAddDTO dayOffSwitchAddDTO)
        {
            // The single and batch day-off switch calls post to the same route; this one wraps its
            // DTO in a one-element array and reads a single result.
            var jsonBody = JsonConvert.SerializeObject(new List<DayOffSwitchAddDTO>() { dayOffSwitchAddDTO });


            var partPath = string.Format("MoveShift/DayOffSwitch");

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }
        public async static Task<ArrayResultDTO<object>> DayOffSwitchs(DayOffSwitchAddDTO[] dayOffSwitchAddDTOs)
        {
            // The caller's array is serialized as given, so an empty array posts "[]" and a null
            // array posts "null"; the reply is read with the array-result helper.
            var jsonBody = JsonConvert.SerializeObject(dayOffSwitchAddDTOs);


            var partPath = string.Format("MoveShift/DayOffSwitch");

            return await CoreArrayResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }
        public async static Task<SingleResultDTO<object>> ChangeShift(ChangeShiftAddDTO changeShiftAddDTO)
        {
            // Same route as ChangeShifts; the single form wraps the DTO in a one-element array and
            // reads one result.
            var jsonBody = JsonConvert.SerializeObject(new List<ChangeShiftAddDTO>() { changeShiftAddDTO });


            var partPath = string.Format("MoveShift/ChangeShift");

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }

        public async static Task<ArrayResultDTO<object>> ChangeShifts(ChangeShiftAddDTO[] changeShiftAddDTOs)
        {
            // Batch form: the array is sent whole and the reply is read with the array-result
            // helper.
            var jsonBody = JsonConvert.SerializeObject(changeShiftAddDTOs);


            var partPath = string.Format("MoveShift/ChangeShift");

            return await CoreArrayResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }
        #endregion
        #region Validation
        public async static Task<SingleResultDTO<DayOffSwitchValidateResultDTO>> ValidateDayOffSwitch(
                                                                            DayOffSwitchValidateDTO dayOffSwitchValidateDTO)
        {
            // Validation sends the DTO as a bare JSON object under MoveShift/Validate and reads
            // back a typed result, whereas the move calls send arrays and read object.
            var jsonBody = JsonConvert.SerializeObject(dayOffSwitchValidateDTO);


            var partPath = string.Format("MoveShift/Validate/DayOffSwitch");

            return await CoreSingleResultHttpRequestAsync<DayOffSwitchValidateResultDTO>(HttpRequestMethod.Post, partPath, jsonBody);
        }

        public async static Task<SingleResultDTO<ChangeShiftValidateResultDTO>> ValidateChangeShift(
                                                                            ChangeShiftValidateDTO changeShiftValidateDTO)
        {
            var jsonBody = JsonConvert.SerializeObject(changeShiftValidateDTO);


            var partPath = string.Format("MoveShift/Validate/ChangeShift");

            return await CoreSingleResultHttpRequestAsync<ChangeShiftValidateResultDTO>(HttpRequestMethod.Post, partPath, jsonBody);
        }
        #endregion
        #endregion
        #endregion

        #region WorkingTime
        public async static Task<SingleResultListDTO<EmployeeWorkingTimeStatusView>> GetWorkingTimeMembers(
                                                       DateTime? date,
                                                       string leaderId,
                                                       bool? includeSubOrganization = null,
                                                       bool? includeSelf = null,
                                                       bool? onlyDefaultMember = null,
                                                       bool? ontime = null,
                                                       bool? late = null,
                                                       bool? onsite = null,
                                                       bool? leave = null,
                                                       bool? absent = null,
                                                       bool? dayOff = null,
                                                       bool allItems = true)
        {
            // Each nullable filter is added only when it has a value, so omitted filters are
            // absent from the query rather than sent as false.
            var queryStrings = new List<string>();
            if (date != null)
            {
                // date is optional here, unlike in the team attendance call, and uses the same
                // invariant year-month-day format.
                queryStrings.Add($"date={date.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            }
            // leaderId is always written; a null leaderId interpolates as an empty string, giving
            // "leaderId=".
            queryStrings.Add($"leaderId={leaderId}");
            if (includeSubOrganization != null)
            {
                // Interpolating a bool? that has a value prints the same "True" or "False" as
                // .Value, so this form and the .Value form used below produce identical text.
                queryStrings.Add($"includeSubOrganization={includeSubOrganization}");
            }
            if (includeSelf != null)
            {
                queryStrings.Add($"includeSelf={includeSelf}");
            }
            if (onlyDefaultMember != null)
            {
                queryStrings.Add($"onlyDefaultMember={onlyDefaultMember}");
            }
            // Query order follows these Add calls, not the signature, so leaderId "L1" with all
            // defaults gives "WorkingTime/Members?leaderId=L1&allItems=True".
            queryStrings.Add($"allItems={allItems}");
            if (ontime != null)
            {
                queryStrings.Add($"ontime={ontime.Value}");
            }
            if (late != null)
            {
                queryStrings.Add($"late={late.Value}");
            }
            if (onsite != null)
            {
                queryStrings.Add($"onsite={onsite.Value}");
            }
            if (leave != null)
            {
                queryStrings.Add($"leave={leave.Value}");
            }
            if (absent != null)
            {
                queryStrings.Add($"absent={absent.Value}");
            }
            if (dayOff != null)
            {
                queryStrings.Add($"dayOff={dayOff.Value}");
            }
            var queryString = string.Join("&", queryStrings);
            var partPath = $"WorkingTime/Members?{queryString}";

            return await CoreSingleResultListHttpRequestAsync<EmployeeWorkingTimeStatusView>(HttpRequestMethod.Get, partPath);
        }
        public async static Task<SingleResultDTO<TeamAttendanceStatusSummaryViewDTO>> GetWorkingTimeTeamAttendance(
                                                               DateTime date,
                                                              bool? includeSelf = null,
                                                              bool? includeSubOrganization = null,
                                                              bool? onlyDefaultMember = null)
        {
            var queryStrings = new List<string>();
            // date is required and always first; the optional flags follow in the order
            // sub-organization, self, default member, whatever their order in the signature.
            queryStrings.Add($"date={date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}");
            if (includeSubOrganization != null)
            {
                queryStrings.Add($"includeSubOrganization={includeSubOrganization}");
            }
            if (includeSelf != null)
            {
                queryStrings.Add($"includeSelf={includeSelf}");
            }
            if (onlyDefaultMember != null)
            {
                queryStrings.Add($"onlyDefaultMember={onlyDefaultMember}");
            }
            var queryString = string.Join("&", queryStrings);
            var partPath = $"WorkingTime/TeamAttendance?{queryString}";

            return await CoreSingleResultHttpRequestAsync<TeamAttendanceStatusSummaryViewDTO>(HttpRequestMethod.Get, partPath);
        }
        #endregion

        #region UserAccount
        public async static Task<SingleResultDTO<object>> ForgotPasswordAsync(string userName, string email,
                                                                               string companyCode)
        {
            // companyCode goes both into the body and into the route segment, so for calls made
            // through this method the two always match.
            var forgotPassword = new ForgotPasswordDTO
            {
                userName = userName,
                email = email,
                companyCode = companyCode

            };
            // Sent as a bare JSON object, not wrapped in a list.
            var jsonBody = JsonConvert.SerializeObject(forgotPassword);
            var partPath = $"UserAccounts/ForgotPassword/{companyCode}";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath, jsonBody);
        }

        public async static Task<SingleResultDTO<object>> SendNewUserMailAsync(string companyCode,
                                                                               string userId)
        {

            // POST with no body: both identifiers travel in the path, so company "C1" and user
            // "U1" give "UserAccounts/SendNewUserMail/C1/U1".
            var partPath = $"UserAccounts/SendNewUserMail/{companyCode}/{userId}";

            return await CoreSingleResultHttpRequestAsync<object>(HttpRequestMethod.Post, partPath);
        }
        #endregion

        #region MobileData
        public static async Task<SingleResultDTO<GPSClockingPageData>> GetGPSClockingPageData(string employeeId)
        {
            // Every MobileData getter uses the same shape, "MobileData/<Page>/?employeeId=...",
            // with a slash before the '?'; only the page segment and the reply type differ.
            var partPath = $"MobileData/GPSClocking/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<GPSClockingPageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<DeviceClockingPageData>> GetDeviceClockingPageData(string employeeId, int deviceType)
        {
            // The only MobileData call with a second parameter: deviceType is appended after
            // employeeId, so employeeId "E1" and deviceType 2 give
            // "MobileData/DeviceClocking/?employeeId=E1&deviceType=2".
            var partPath = $"MobileData/DeviceClocking/?employeeId={employeeId}&deviceType={deviceType}";

            return await CoreSingleResultHttpRequestAsync<DeviceClockingPageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<QRCodeClockingPageData>> GetQRCodeClockingPageData(string employeeId)
        {
            var partPath = $"MobileData/QRCodeClocking/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<QRCodeClockingPageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<OnsitePageData>> GetOnsitePageData(string employeeId)
        {
            var partPath = $"MobileData/Onsite/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<OnsitePageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<OvertimePageData>> GetOvertimePageData(string employeeId)
        {
            var partPath = $"MobileData/Overtime/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<OvertimePageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<ShiftPeriodDetailPageData>> GetShiftPeriodDetailPageData(string employeeId)
        {
            var partPath = $"MobileData/ShiftPeriodDetail/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<ShiftPeriodDetailPageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<TimeEntryPageData>> GetTimeEntryPageData(string employeeId)
        {
            var partPath = $"MobileData/TimeEntry/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<TimeEntryPageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<TakeLeavePageData>> GetTakeLeavePageData(string employeeId)
        {
            var partPath = $"MobileData/TakeLeave/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<TakeLeavePageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<UserDetailPageData>> GetUserDetailPageData(string employeeId)
        {
            var partPath = $"MobileData/UserDetail/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<UserDetailPageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<LocationPageData>> GetLocationPageData(string employeeId)
        {
            var partPath = $"MobileData/Location/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<LocationPageData>(HttpRequestMethod.Get, partPath);
        }

        public static async Task<SingleResultDTO<ProfilePageData>> GetProfilePageData(string employeeId)
        {
            // Last of the page-data getters; like the rest it sends a GET with no body and returns
            // the typed page payload inside a single result.
            var partPath = $"MobileData/Profile/?employeeId={employeeId}";

            return await CoreSingleResultHttpRequestAsync<ProfilePageData>(HttpRequestMethod.Get, partPath);
        }
        #endregion
    }
}
