/*
 * Wraps calls to an ERP web API for asset tracking, asset lookup, asset requisitions and
 * requisition officers, and keeps the signed-in ERP user. LoginAsync chooses credentials, posts
 * them, and stores the returned ErpUser in two places: the static _user field and as JSON in
 * Application.Current.Properties. The User property reads _user first and falls back to that
 * stored JSON. Each API method awaits CheckTokenAndUserIdAsync, sends one request through
 * CoreRequestAsync, and maps the response to an ErpApiResult, a synthesized failure, or null.
 * App.IsTestERPUser switches both the base URL and the credentials LoginAsync sends.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using Xamarin.Forms;

using CloudTAAPIv4;

using MobileTAv4.Models.CyraRo;

namespace MobileTAv4.Services {
    public static partial class ErpApiServices {
        /// <summary>
        /// Fixed credentials sent by LoginAsync when fixedUser is true or App.IsTestERPUser is set;
        /// any other login uses the cached authentication data instead.
        /// </summary>
        const string _userName = "<ERP_USERNAME>";
        const string _password = "<ERP_PASSWORD>";

        /// <summary>
        /// Key under which LoginAsync writes the ErpUser JSON into Application.Current.Properties
        /// and from which GetCacheUser reads it back, so both must use the same key.
        /// </summary>
        const string _erpUserKey = "ERP_USER";

        /// <summary>
        /// Both base URLs are expression-bodied, so the environment variable is read again on every
        /// access. The literal after ?? is used only when the variable is unset.
        /// </summary>
        static string _prodBaseUrl => Environment.GetEnvironmentVariable("ERP_API_PROD_BASE_URL") ?? "https://erp.example/erpapi/";
        static string _devBaseUrl => Environment.GetEnvironmentVariable("ERP_API_DEV_BASE_URL") ?? "http://dev.example/ErpApi/";

        /// <summary>
        /// Evaluated on every read rather than cached, so a change to App.IsTestERPUser takes
        /// effect on the next read.
        /// </summary>
        static string _baseUrl {
            get {
                if (App.IsTestERPUser)
                    return _devBaseUrl;
                else
                    return _prodBaseUrl;
            }
        }

        const string _mediaType = "application/json";
        /// <summary>
        /// Put into Message whenever the server answers 401, paired with Result = -1, so callers
        /// get a displayable text instead of null for an auth failure.
        /// </summary>
        const string _unauthorizedMessage = "ยืนยันตัวตนล้มเหลว";

        const bool _alwayByPassSSL = false;

        static ErpUser _user;
        /// <summary>
        /// Returns the in-memory user when set; otherwise GetCacheUser tries the persisted copy
        /// and, on success, also fills _user so later reads skip deserialization.
        /// </summary>
        public static ErpUser User {
            get {
                return _user ?? GetCacheUser();
            }
        }

        /// <summary>
        /// Clears only the in-memory field. The ERP_USER entry in Properties stays, so the next
        /// read of User restores the same user from it unless that entry is removed too.
        /// </summary>
        public static void ClearERPUser() {
            _user = null;
        }

        /// <summary>
        /// Returns null when the key is absent. Any exception also yields null, for example a
        /// stored value that is not valid ErpUser JSON, or one that is not a string (the as cast
        /// then passes null to the deserializer).
        /// </summary>
        static ErpUser GetCacheUser() {
            try {
                if (Application.Current.Properties.ContainsKey(_erpUserKey)) {
                    // Assigning _user here is what makes later User reads come from memory instead
                    // of Properties.
                    _user = JsonConvert.DeserializeObject<ErpUser>(Application.Current.Properties[_erpUserKey] as string);
                    return _user;
                }
                else {
                    return null;
                }
            }
            catch {
                return null;
            }
        }

        /// <summary>
        /// Returns the new ErpUser on success and null on every failure path (no credentials,
        /// non-200 status, null response, or any exception), so callers cannot tell these cases
        /// apart. A failed login leaves any earlier _user and stored ERP_USER in place.
        /// </summary>
        public static async Task<ErpUser> LoginAsync(bool fromReAuthentication = false, bool fixedUser = false) {
            try {
                var response = default(HttpResponseMessage);

                var username = string.Empty;
                var password = string.Empty;

                // Credential choice: fixedUser or a test ERP user both use the constants.
                // Otherwise the username and password come from the CacheAuthenData record stored
                // by the app; if that record is missing, both strings stay empty.
                if (fixedUser) {
                    username = _userName;
                    password = _password;
                }
                else {
                    if (App.IsTestERPUser) {
                        username = _userName;
                        password = _password;
                    }
                    else {
                        var authenData = await App.GetPropertierDataAsync<CloudTAAPIv4.Models.CacheAuthenData>(Models.AppLocalDataType.CacheAuthenData);
                        if (authenData != null) {
                            username = authenData.UserName;
                            password = authenData.Password;
                        }
                    }
                }

                // Stops before any network call when either value is empty. This covers a missing
                // cache record or a record with a blank field.
                if (string.IsNullOrEmpty(username) || string.IsNullOrEmpty(password))
                    return null;

                // The login request passes null and two false flags where the API methods use
                // defaults, and forwards fromReAuthentication as the final argument.
                response = await CoreRequestAsync(HttpRequestMethod.POST, "api/User/Login", new { UserName = username, Password = password }, null, false, false, fromReAuthentication);

                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var content = await response.Content.ReadAsStringAsync();
                    // A 200 body of the JSON literal null gives a null loginResult. Then nothing
                    // is stored or saved, and null is returned even though the status was OK.
                    var loginResult = JsonConvert.DeserializeObject<ErpUser>(content);
                    var isChanged = false;
                    if (loginResult != null) {
                        // Overwrites or adds the entry so that a second login replaces the first
                        // stored user instead of failing on a duplicate key.
                        if (Application.Current.Properties.ContainsKey(_erpUserKey))
                            Application.Current.Properties[_erpUserKey] = JsonConvert.SerializeObject(loginResult);
                        else
                            Application.Current.Properties.Add(_erpUserKey, JsonConvert.SerializeObject(loginResult));

                        isChanged = true;

                        _user = loginResult;
                        // Keeps the three copies (Properties, _user, App.ERPUser) pointing at the
                        // same deserialized object after a successful login.
                        App.ERPUser = loginResult;
                    }


                    // SavePropertiesAsync persists the updated dictionary, so GetCacheUser can
                    // find the user after a restart. isChanged is true only when a user was
                    // written.
                    if (isChanged)
                        await Application.Current.SavePropertiesAsync();

                    return loginResult;
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                // Swallows every exception, including ones from reading cached authentication data
                // or saving properties, and reports them as a plain null.
                return null;
            }
        }

        #region ASSET TRACKING API
        /// <summary>
        /// Shared contract of every API method below: on 200 the body is deserialized as is; on 401
        /// a result with Result = -1 and the auth-failure message is returned; any other status or
        /// a null response gives null; any exception gives Result = -1 with the exception message
        /// and null Data. Callers must handle both null and Result = -1.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPOrganization>>> GetAssetTrackOrganizationAsync() {
            try {
                // Awaited inside the try, so an exception thrown here is also turned into a Result
                // = -1 result rather than reaching the caller.
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                response = await CoreRequestAsync(HttpRequestMethod.POST, "Asset/GetAssetTrackOrganization");
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    // The server's ErpApiResult is returned unchanged, so a Result value other
                    // than success inside a 200 body passes through to the caller as is.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPOrganization>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPOrganization>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    // Statuses other than 200 and 401, such as 404 or 500, lose their code here;
                    // the caller sees only null.
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPOrganization>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Same request-and-map pattern as the organization list, with no parameters and a POST to
        /// the tracking list endpoint.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPTracking>>> GetAssetTrackingListAsync() {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                response = await CoreRequestAsync(HttpRequestMethod.POST, "Asset/GetAssetTrackingList");
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPTracking>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPTracking>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPTracking>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// orgId goes into the query string; for orgId = 12 the path is
        /// Asset/GetAssetTrackRoomList?orgId=12, sent as a GET with no body.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPRoom>>> GetRoomAsync(int orgId) {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                response = await CoreRequestAsync(HttpRequestMethod.GET, string.Format("Asset/GetAssetTrackRoomList?orgId={0}", orgId));
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPRoom>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPRoom>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPRoom>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Records one scanned asset against a tracking session, sending the current organization
        /// and room together with the user id of the signed-in ERP user.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetTrackItem>> PostAssetTrackItemAsync(string assetCode, int assetTrackId, int currentOrganizationId, int currentAssetRoomId) {
            try {
                await CheckTokenAndUserIdAsync();

                // Checked after CheckTokenAndUserIdAsync, and the getter may load the user from
                // Properties. If no user can be found, the method returns a failure result without
                // calling the server.
                if(User == null)
                    return new ErpApiResult<ERPAssetTrackItem> { Result = -1, Message = "User Id required." };

                var response = default(HttpResponseMessage);
                // User is read again for UserId. This is non-null only because of the check just
                // above and because nothing in between clears _user.
                response = await CoreRequestAsync(HttpRequestMethod.POST, "Asset/PostAssetTrackItem", new { AssetCode = assetCode, AssetTrackId = assetTrackId, CurrentAssetRoomId = currentAssetRoomId, CurrentOrganizationId = currentOrganizationId, UserId = User.UserId });
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetTrackItem>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<ERPAssetTrackItem> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<ERPAssetTrackItem> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Every id is nullable and is passed into the body unchanged. The room argument is sent
        /// under the field name RoomCode, not Room.
        /// </summary>
        public static async Task<ErpApiResult<ERPUpdateTrackItem>> UpdateAssetTrackItemAsync(int? assetTrackItemid, int? assetTrackId, int? assetId, int? referenceId, int? currentOrganizationId, int? currentAssetRoomId, string room, string usable) {
            try {
                await CheckTokenAndUserIdAsync();

                // Same user guard as PostAssetTrackItemAsync: without a resolvable ERP user, a
                // failure result is returned before any request is made.
                if (User == null)
                    return new ErpApiResult<ERPUpdateTrackItem> { Result = -1, Message = "User Id required." };
                var response = default(HttpResponseMessage);
                response = await CoreRequestAsync(HttpRequestMethod.POST, "Asset/UpdateAssetTrackItem", new { AssetTrackItemId = assetTrackItemid, AssetTrackId = assetTrackId, AssetId = assetId, ReferenceId = referenceId, RoomCode = room, CurrentAssetRoomId = currentAssetRoomId, CurrentOrganizationId = currentOrganizationId, Usable = usable, UserId = User.UserId });
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPUpdateTrackItem>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<ERPUpdateTrackItem> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<ERPUpdateTrackItem> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Sends the tracking id, organization and optional room as a POST body. A null
        /// currentAssetRoomId is passed through as null rather than being omitted by this code.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetTrackDetail>> GetAssetTrackDetailAsync(int assetTrackId, int currentOrganizationId, int? currentAssetRoomId) {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                // string.Format with no arguments returns the literal path unchanged; the same
                // form recurs in the methods below.
                var url = string.Format("Asset/GetAssetTrackDetail");
                response = await CoreRequestAsync(HttpRequestMethod.POST, url, new { AssetTrackId = assetTrackId, CurrentOrganizationId = currentOrganizationId, CurrentAssetRoomId = currentAssetRoomId });
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetTrackDetail>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<ERPAssetTrackDetail> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<ERPAssetTrackDetail> { Result = -1, Message = exe.Message, Data = null };
            }
        }
        #endregion

        #region ASSET API
        /// <summary>
        /// Fetches the asset type list with a GET and no body, following the shared status mapping.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPType>>> GetAssetTypesAsync() {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("Asset/GetAssetTypeList");
                response = await CoreRequestAsync(HttpRequestMethod.GET, url);
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPType>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPType>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPType>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Fetches the asset class list with a GET; only the path and result type differ from
        /// GetAssetTypesAsync.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPClass>>> GetClassesAsync() {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("Asset/GetAssetClassList");
                response = await CoreRequestAsync(HttpRequestMethod.GET, url);
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPClass>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPClass>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPClass>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Fetches the asset status list with a GET; the same null and Result = -1 rules apply.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPStatus>>> GetAssetStatusesAsync() {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("Asset/GetAssetStatusList");
                response = await CoreRequestAsync(HttpRequestMethod.GET, url);
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPStatus>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPStatus>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPStatus>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Searches assets by filter values posted in one body. Cost is a non-nullable decimal, so
        /// a value is always sent, 0 when the caller passes 0. Date ranges come in as start/end
        /// parameters and go out as ...Start/...To fields.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListAsync(string AssetCode, string AssetNumberGFMIS, DateTime? ApproveStartDate, DateTime? ApproveEndtDate, string AssetSpecBrand,int? AssetClassId,int? AssetTypeId, decimal Cost, string AssetStatusName, DateTime? WarrantyStartDate, DateTime? WarrantyEndDate, int? OrganizationId, string RoomCode) {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("Asset/GetAssetList");
                // Parameter and field names differ for the dates: ApproveStartDate becomes
                // ApproveDateStart, ApproveEndtDate becomes ApproveDateTo, and the warranty dates
                // follow the same pattern. Renaming either side changes what the server receives.
                response = await CoreRequestAsync(HttpRequestMethod.POST, url, body: new {
                    AssetCode = AssetCode,
                    AssetNumberGFMIS = AssetNumberGFMIS,
                    ApproveDateStart = ApproveStartDate,
                    ApproveDateTo = ApproveEndtDate,
                    AssetSpecBrand = AssetSpecBrand,
                    AssetClassId = AssetClassId,
                    AssetTypeId = AssetTypeId,
                    Cost = Cost,
                    AssetStatusName = AssetStatusName,
                    WarrantyDateStart = WarrantyStartDate,
                    WarrantyDateTo = WarrantyEndDate,
                    OrganizationId = OrganizationId,
                    RoomCode = RoomCode
                });

                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Looks up one asset by code with a POST body holding only AssetCode, and returns a single
        /// ERPAsset rather than a list.
        /// </summary>
        public static async Task<ErpApiResult<ERPAsset>> GetAssetDetailAsync(string AssetCode) {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("Asset/GetAssetDetail");
                response = await CoreRequestAsync(HttpRequestMethod.POST, url, body: new {
                    AssetCode = AssetCode
                });

                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAsset>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<ERPAsset> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<ERPAsset> { Result = -1, Message = exe.Message, Data = null };
            }
        }
        #endregion

        #region  ASSET REQUISITION
        /// <summary>
        /// Searches requisitions by document code, document date range, receiving organization and
        /// status, all sent in the POST body under the same names as the parameters.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetRequisition>>> GetAssetRequisitionListAsync(string DocumentCode, DateTime? DocumentDateStart, DateTime? DocumentDateTo, int? ReceiveOrganizationId, string Status) {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("AssetRequisition/GetAssetRequisitonList");
                response = await CoreRequestAsync(HttpRequestMethod.POST, url, body: new {
                    DocumentCode = DocumentCode,
                    DocumentDateStart = DocumentDateStart,
                    DocumentDateTo = DocumentDateTo,
                    ReceiveOrganizationId = ReceiveOrganizationId,
                    Status = Status
                });
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetRequisition>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPAssetRequisition>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPAssetRequisition>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// The requisition id is placed in the query string of a GET; for id 7 the path ends with
        /// ?AssetRequisitionId=7.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetRequisition>> GetAssetRequisitionDetailAsync(int AssetRequisitionId) {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("AssetRequisition/GetAssetRequisitonDetail?AssetRequisitionId={0}", AssetRequisitionId);
                response = await CoreRequestAsync(HttpRequestMethod.GET, url);
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetRequisition>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<ERPAssetRequisition> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<ERPAssetRequisition> { Result = -1, Message = exe.Message, Data = null };
            }
        }
        #endregion

        #region ACTOR
        /// <summary>
        /// Lists receiving officers for one organization, passed as OrgId in the query string of a
        /// GET.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetRequisitonReceiveOfficerListAsync(int OrgId) {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("AssetRequisition/GetAssetRequisitonReceiveOfficerList?OrgId={0}", OrgId);
                response = await CoreRequestAsync(HttpRequestMethod.GET, url);
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPActor>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPActor>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Lists sending officers with a GET and no parameters; the result shape matches the
        /// receiving officer list.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetRequisitonSendOfficerListAsync() {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("AssetRequisition/GetAssetRequisitonSendOfficerList");
                response = await CoreRequestAsync(HttpRequestMethod.GET, url);
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPActor>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPActor>> { Result = -1, Message = exe.Message, Data = null };
            }
        }

        /// <summary>
        /// Lists approving officers with a GET and no parameters, using the same ERPActor list
        /// result and status mapping as the two officer methods above.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetRequisitonApproveOfficerListAsync() {
            try {
                await CheckTokenAndUserIdAsync();

                var response = default(HttpResponseMessage);
                var url = string.Format("AssetRequisition/GetAssetRequisitonApproveOfficerList");
                response = await CoreRequestAsync(HttpRequestMethod.GET, url);
                if (response != null && response.StatusCode == HttpStatusCode.OK) {
                    var json = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(json);
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized) {
                    return new ErpApiResult<List<ERPActor>> { Result = -1, Message = _unauthorizedMessage };
                }
                else {
                    return null;
                }
            }
            catch (Exception exe) {
                return new ErpApiResult<List<ERPActor>> { Result = -1, Message = exe.Message, Data = null };
            }
        }
        #endregion
    }
}
