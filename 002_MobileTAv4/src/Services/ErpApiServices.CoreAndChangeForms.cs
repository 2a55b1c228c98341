/*
 * Wraps the ERP web API for asset-change forms, maintenance forms, asset history and requisitions.
 * Each public method first makes sure a User exists, then sends one request through
 * CoreRequestAsync and turns the HTTP reply into an ErpApiResult<T>. CoreRequestAsync gets a fresh
 * HttpClient from CreateClient, which adds the bearer token from the shared User. It then
 * serializes any body to JSON and, on a 401, logs in again and repeats the request once. The
 * public methods return the deserialized body on a 200, Result -1 with _unauthorizedMessage on a
 * 401, null on any other status, and Result -1 with the exception text when anything throws.
 */
using CloudTAAPIv4;
using MobileTAv4.Models.CyraRo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Security;
using System.Text;
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public static partial class ErpApiServices
    {
        #region Main Core functions

        /// <summary>
        /// Makes sure a User object exists before a request is built, so CreateClient can attach
        /// its token. It checks only whether User is null, not whether the token has expired; an
        /// expired token is handled by the 401 retry in CoreRequestAsync.
        /// </summary>
        private static async Task CheckTokenAndUserIdAsync()
        {
            // A failed login is not reported here. Callers that read User.UserId must check User
            // again themselves.
            if (User == null)
                await LoginAsync(false, false);
        }

        /// <summary>
        /// สร้าง HTTP client
        /// </summary>
        /// <param name="useToken"></param>
        /// <returns></returns>
        private static HttpClient CreateClient(bool useToken = true, bool bypassSSL = false)
        {
            // A new client is created on every call from the shared _baseUrl, _mediaType and User
            // values, so changes to those take effect on the next request.
            HttpClient client;
            if (bypassSSL)
            {
                // With bypassSSL the client gets its own handler whose certificate callback
                // decides acceptance instead of the default validation.
                client = new HttpClient(new HttpClientHandler
                {
                    ServerCertificateCustomValidationCallback =
                       (httpRequestMessage, cert, cetChain, policyErrors) =>
                       {
                           // The callback accepts the server certificate only when policyErrors is
                           // SslPolicyErrors.None, that is, when the chain and name checks found
                           // no problem.
                           return policyErrors == SslPolicyErrors.None;
                       }
                });
            }
            else
            {
                client = new HttpClient();
            }

            // BaseAddress lets the Get, Post and Put branches of CoreRequestAsync pass relative
            // paths such as "AssetChangeForm/GetAssetBorrowFormApproverList".
            client.BaseAddress = new Uri(_baseUrl);
            // Clearing first leaves only Accept and, if set below, Authorization as default
            // headers; CoreRequestAsync adds any extra headers after this.
            client.DefaultRequestHeaders.Clear();
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue(_mediaType));

            // The Authorization header is skipped when useToken is false, when no User exists yet,
            // or when its token is null or empty, so such requests go out without credentials.
            if (useToken && User != null && !string.IsNullOrEmpty(User.Token))
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", User.Token);
            }

            return client;
        }

        /// <summary>
        /// เรียก API
        /// </summary>
        /// <param name="requestMethod"></param>
        /// <param name="path"></param>
        /// <param name="requestBody"></param>
        /// <param name="useToken"></param>
        /// <returns></returns>
        private static async Task<HttpResponseMessage> CoreRequestAsync(HttpRequestMethod requestMethod, string path, object requestBody = null, Dictionary<string,string> requestHeader = null, bool useToken = true, bool bypassSSL = false, bool isReAuthen = false, object body = null, bool needCheckToken = true, bool isAccessToken = true, bool isRefreshToken = false)
        {
            // Callers also name the body `body:` and the token options needCheckToken / isAccessToken
            // (send the token) and isRefreshToken (no re-login on 401).
            requestBody = requestBody ?? body; useToken = useToken && needCheckToken && isAccessToken; isReAuthen = isReAuthen || isRefreshToken;
            // useToken is already the merged flag from the line above, so needCheckToken = false
            // or isAccessToken = false also leaves out the Authorization header.
            var client = CreateClient(useToken, bypassSSL);

            // A null or empty dictionary adds nothing.
            if (requestHeader != null && requestHeader.Count > 0)
            {
                foreach (var item in requestHeader)
                {
                    // Each entry becomes a default header of this one-off client, so it goes out
                    // on whichever request is sent below. HttpHeaders.Add throws for names that
                    // may not be used as request headers, such as Content-Type, and that exception
                    // propagates to the caller.
                    client.DefaultRequestHeaders.Add(item.Key, item.Value);
                }
            }

            HttpContent content = null;
            // Without a body, content stays null, so Post and Put send no content.
            if (requestBody != null)
            {
                // Json.NET serializes the body as UTF-8 with _mediaType as its content type. For
                // example, new { AssetChangeFormId = 5, FileSize = 1024 } becomes
                // {"AssetChangeFormId":5,"FileSize":1024}.
                content = new StringContent(JsonConvert.SerializeObject(requestBody), Encoding.UTF8, _mediaType);
            }

            HttpResponseMessage response;
            // Only the four HttpRequestMethod values listed here send anything; any other value
            // goes to the default branch.
            switch (requestMethod)
            {
                case HttpRequestMethod.Get:
                    response = await client.GetAsync(path);
                    break;
                case HttpRequestMethod.Post:
                    response = await client.PostAsync(path, content);
                    break;
                case HttpRequestMethod.Put:
                    response = await client.PutAsync(path, content);
                    break;
                case HttpRequestMethod.Delete:
                    // Delete builds its own HttpRequestMessage because it must carry content,
                    // which HttpClient.DeleteAsync cannot send. Its URI joins _baseUrl and path by
                    // plain string concatenation, so one of them must supply the separating slash;
                    // the other branches instead resolve path against BaseAddress.
                    var uri = new Uri(_baseUrl + path);
                    var request = new HttpRequestMessage { Method = HttpMethod.Delete, RequestUri = uri, Content = content };
                    response = await client.SendAsync(request);
                    break;
                default:
                    // An unsupported method gets a locally built 400 without contacting the
                    // server, and the 401 handling below is skipped.
                    return new HttpResponseMessage(HttpStatusCode.BadRequest);
            }

            // A 401 triggers one re-login and retry, unless this call is already the retry
            // (isReAuthen) or the caller asked for no re-login through isRefreshToken.
            if (response.StatusCode == HttpStatusCode.Unauthorized && !isReAuthen)
            {
                // The retry goes ahead only if LoginAsync returns non-null and User then holds a
                // non-empty token.
                var reLogin = await LoginAsync(true, false);

                if (reLogin != null && User != null && !string.IsNullOrEmpty(User.Token))
                {
                    // The retry passes isReAuthen = true, so a second 401 is returned as is
                    // instead of looping. The merged requestBody and useToken are passed on, so
                    // the body and the token choice carry over; body and the other optional flags
                    // take their defaults.
                    return await CoreRequestAsync(requestMethod, path, requestBody, requestHeader, useToken, bypassSSL, true);
                }
                else
                {
                    // When re-login fails, the original 401 is returned, and the public methods
                    // turn it into _unauthorizedMessage.
                    return response;
                }
            }

            return response;
        }

        #endregion

        #region Asset Change

        #region การเปลี่ยนสินทรัพย์ (Asset Change Controller)

        #region แนบไฟล์
        /// <summary>
        /// นำลิ้งค์ ไอดีไฟล์ ไปยิงแบบ Web GET Method จะเห็นไฟล์
        /// </summary>
        /// <param name="AttachFileId"></param>
        /// <returns></returns>
        public static async Task<ErpApiResult<ERPAssetAttachmentData>> GetAssetChangeFormAttachFile(int AttachFileId)
        {
            // The try covers login, the HTTP call and JSON parsing. Network failures and malformed
            // replies therefore come back as Result -1 with the exception text instead of being
            // thrown.
            try
            {
                await CheckTokenAndUserIdAsync();

                // AttachFileId is an int, so the query always carries a number; for example, 42
                // gives "AssetChangeForm/GetAssetChangeFormAttachFile?AttachFileId=42".
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetChangeFormAttachFile?AttachFileId={AttachFileId}");

                // Only a 200 reply is parsed. The server's own Result, Message and Data pass
                // through unchanged in the deserialized object.
                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetAttachmentData>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 here means the re-login and retry inside CoreRequestAsync did not
                    // succeed, so the caller gets a fixed message instead of the server's body.
                    return new ErpApiResult<ERPAssetAttachmentData>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    // Any other status, such as 400, 404 or 500, yields null rather than an
                    // ErpApiResult, so callers must test for null before reading Result.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Result -1 is also used for the 401 and missing-user cases, so callers can tell
                // these apart only by Message.
                return new ErpApiResult<ERPAssetAttachmentData>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// แนบไฟล์ในเอกสารการเปลี่ยนสินทรัพย์
        /// </summary>
        /// <param name="AssetChangeFormId"></param>
        /// <param name="Extension"></param>
        /// <param name="FileData">รูปแบบ base 64</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<object>> PostAssetChangeFormAttachFile(int AssetChangeFormId, string FileData, string FileName, string Extension, int FileSize)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // User is checked again because CheckTokenAndUserIdAsync does not report a failed
                // login. Without this check, User.UserId below would throw, and the catch would
                // return the exception text instead of this message.
                if (User == null)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = "User Id required." };
                }

                // The file content travels inside the JSON body together with its name, extension,
                // size and the current UserId, so the request grows with the file.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Post, $"AssetChangeForm/PostAssetChangeFormAttachFile",
                    new
                    {
                        AssetChangeFormId = AssetChangeFormId,
                        FileData = FileData,
                        FileName = FileName,
                        Extension = Extension,
                        FileSize = FileSize,
                        UserId = User.UserId
                    });

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    // Data is typed as object, so Json.NET leaves any payload as an untyped JSON
                    // token for the caller to inspect.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// ลบไฟล์แนบในเอกสารการเปลี่ยนสินทรัพย์
        /// </summary>
        /// <param name="AttachFileId"></param>
        /// <returns></returns>
        public static async Task<ErpApiResult<object>> DeleteAssetChangeFormAttachFile(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The delete goes out as a GET with the id in the query string rather than through
                // the Delete branch of CoreRequestAsync, so no request body is sent.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/DeleteAssetChangeFormAttachFile?AttachFileId={AttachFileId}");
                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // As with the other calls, a 401 that survived the retry is reported with
                    // _unauthorizedMessage.
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        #endregion

        #region Borrow
        /// <summary>
        /// OrgId is nullable, and string interpolation turns null into an empty string.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetBorrowFormDirectorListAsync(int? OrgId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // For example, OrgId = 7 sends "?OrgId=7", while OrgId = null sends "?OrgId=" and
                // leaves the server to decide what an empty value means.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetBorrowFormDirectorList?OrgId={OrgId}");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// Sends no query parameters; besides the path, the only caller identity on the request is
        /// the bearer token added by CreateClient.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetBorrowFormApproverListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetBorrowFormApproverList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        #endregion

        #region Return 

        /// <summary>
        /// ผช.ผจก.ของหน่วยงาน ที่รับ
        /// </summary>
        /// <param name="OrgId"></param>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnFormDirectorListAsync(int? OrgId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // OrgId is handled as in the borrow director list: a null value is sent as an
                // empty OrgId.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetReturnFormDirectorList?OrgId={OrgId}");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        /// <summary>
        /// The return-form lists in this region differ only in their endpoint path. Each repeats
        /// the same status-to-result mapping, so a change to that mapping must be made in every
        /// method.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnFormInvHeadOfficerListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetReturnFormInvHeadOfficerList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnFormApproverListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // No arguments; the approver list comes only from the endpoint and the token.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetReturnFormApproverList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnFormGAHeadOfficerListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Like the other head-officer list, this call sends no parameters and returns an
                // ERPActor list.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetReturnFormGAHeadOfficerList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }



        /// <summary>
        /// ผช. ผจก. ผส. ผวต. ที่จะติดตาม
        /// </summary>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTrackReturnFormOfficerAsync(int? OfficerId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // OfficerId is sent under the query key OrgId. A null value is sent as an empty
                // OrgId, for example "?OrgId=".
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetReturnFormOfficerList?OrgId={OfficerId}");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }



        /// <summary>
        /// รายการสินทรัพย์ คืน
        /// </summary>
        /// <param name="AssetChangeFormId"></param>
        /// <param name="AssetIds"></param>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPAssetBorrowFormItemData>>> AddReturnFormItemAsync(int AssetChangeFormId, int[] AssetIds)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Like the attachment upload, this needs User.UserId in the body, hence the second
                // null check after the login attempt.
                if (User == null)
                {
                    return new ErpApiResult<List<ERPAssetBorrowFormItemData>>() { Result = -1, Message = "User Id required." };
                }


                // Json.NET writes AssetIds as a JSON array: new[] { 3, 7 } becomes
                // "AssetIds":[3,7], an empty array becomes [], and a null array becomes null.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Post, $"AssetChangeForm/PostAssetReturnFormItem",
                    new
                    {
                        AssetChangeFormId = AssetChangeFormId,
                        AssetIds = AssetIds,
                        UserId = User.UserId
                    }
                );

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    // Data is parsed as a list of ERPAssetBorrowFormItemData; under Json.NET's
                    // default settings, JSON fields with no matching property are ignored.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetBorrowFormItemData>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAssetBorrowFormItemData>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAssetBorrowFormItemData>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        #endregion

        #region Transfers

        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetBorrowFormDivisionListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Reads the division list from the AssetChangeForm controller's borrow-form
                // endpoint and takes no arguments.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetChangeForm/GetAssetBorrowFormDivisionList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        #endregion


        #endregion


        #region การแจ้งซ่อมสินทรัพย์ (Assets Maintenance)
        /// <summary>
        /// นำลิ้งค์ ไอดีไฟล์ ไปยิงแบบ Web GET Method จะเห็นไฟล์
        /// </summary>
        /// <param name="AttachFileId"></param>
        /// <returns></returns>
        public static async Task<ErpApiResult<ERPAssetAttachmentData>> GetMaintenanceFormAttachmentAsync(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Works like the asset-change attachment fetch but calls the AssetMaintenanceForm
                // controller; both return the same ERPAssetAttachmentData type.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetMaintenanceForm/GetAssetMaintenanceFormAttachFile?AttachFileId={AttachFileId}");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetAttachmentData>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetAttachmentData>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetAttachmentData>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// ลบไฟล์แนบในเอกสาร การแจ้งซ่อมสินทรัพย์
        /// </summary>
        /// <param name="AttachFileId"></param>
        /// <returns></returns>
        public static async Task<ErpApiResult<object>> DeleteMaintenanceFormAttachmentAsync(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Deletion is again a GET that carries AttachFileId in the query, so it sends no
                // body and relies only on the id.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetMaintenanceForm/DeleteAssetMaintenanceFormAttachFile?AttachFileId={AttachFileId}");
                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetMaintenanceFormDivisionListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Division list for maintenance forms, handled exactly like the asset-change
                // division list apart from the controller name.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetMaintenanceForm/GetAssetMaintenanceFormDivisionList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        #endregion

        #region การใช้สินทรัพย์ 

        public static async Task<ErpApiResult<List<ERPAssetChange>>> GetAssetChangeListAsyncAsync(int? AssetId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Calls the Asset controller. A null AssetId is sent as an empty value, for
                // example "?AssetId=", and an id of 15 as "?AssetId=15".
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"Asset/GetAssetChangeList?AssetId={AssetId}");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetChange>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAssetChange>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAssetChange>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        #endregion



        #region ส่งคำขอสินทรัพย์  (Asset Request Controller)

        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetRequisitionReceiveDivisionList()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Requisition lists use the AssetRequisition controller but follow the same result
                // mapping: parsed body on 200, unauthorized message on 401, null otherwise.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetRequisition/GetAssetRequisitionReceiveDivisionList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetRequisitionGeneralAdminDirectorList()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // No parameters are sent; the same 401 re-login path in CoreRequestAsync applies
                // before the mapping below.
                var httpResponse = await CoreRequestAsync(HttpRequestMethod.Get, $"AssetRequisition/GetAssetRequisitionGeneralAdminDirectorList");

                if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.OK)
                {
                    var response = await httpResponse.Content.ReadAsStringAsync();

                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(response);
                }
                else if (httpResponse != null && httpResponse.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from login, transport or parsing end up here and are returned with
                // Data set to null.
                return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
        #endregion

        #endregion
    }
}
