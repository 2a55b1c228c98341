/*
 * Static async wrappers for ERP web API endpoints. They cover asset return documents, their
 * attached files and asset items, asset transfer forms, and the dropdown lists of officers,
 * directors and divisions those forms use. Each method awaits CheckTokenAndUserIdAsync, then sends
 * one request through CoreRequestAsync using a relative path plus either a query string or an
 * anonymous body object. A 200 response is deserialized with Newtonsoft.Json into ErpApiResult<T>.
 * A 401 becomes Result -1 with the shared _unauthorizedMessage, any other status or a missing
 * response gives null, and any exception gives Result -1 carrying its message. Callers must
 * therefore handle null, client-made Result -1 values, and whatever the server puts inside a 200
 * body.
 */
using System;
using System.Threading.Tasks;
using CloudTAAPIv4.Models;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net;
using MobileTAv4.Models;
using Xamarin.Essentials;
using MobileTAv4.Models.CyraRo;
using Xamarin.Forms;
using System.Collections.Generic;

using CloudTAAPIv4;

namespace MobileTAv4.Services
{
    public static partial class ErpApiServices
    {
        #region --- ErpAsset ? ---

        /// <summary>
        /// ดึงรายชื่อ ผอ. ผู้รับ
        /// </summary>
        /// <param name="OrgId">OrgId ผู้รับ</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetRequisitionReceiveDirectorList(int OrgId)
        {

            // Every step, including the token check, runs inside this try, so no exception escapes
            // the method; failures come back as a result object instead.
            try
            {
                // Awaited before the request, so whatever it does finishes first; if it throws, no
                // request is sent and the catch below reports the exception message.
                await CheckTokenAndUserIdAsync();

                // The path goes to the AssetRequisition controller, not AssetReturn like the rest
                // of this file. OrgId is interpolated as is, so 12 gives
                // "AssetRequisition/GetAssetRequisitionReceiveDirectorList?OrgId=12". A GET passes
                // null for both the body and the following argument.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetRequisition/GetAssetRequisitionReceiveDirectorList?OrgId={OrgId}",
                       null, null, true);

                // The null test comes first and && short-circuits, so StatusCode is read only when
                // a response exists.
                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // The whole body is read as a string and then parsed. If the JSON does not fit
                    // the type, JsonConvert throws and the catch turns that into Result -1. A body
                    // of literal null deserializes to null.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Only a 401 gets this client-built result. It carries no Data, so callers
                    // must read Result before touching Data.
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                // Reached for a missing response or any status other than 200 and 401, for example
                // 404 or 500; callers must test for null as well as Result -1.
                return null;

            }
            catch (Exception ex)
            {
                // Covers failures from the token check, the network, reading the body or parsing
                // it. Data is set to null explicitly, so callers get a uniform failure shape.
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }
        
        #endregion

        #region --- ERPAssetReturn ---

        /// <summary>
        /// ดึงรายละเอียดในใบนำส่งครุภัณฑ์
        /// </summary>
        /// <param name="Id">Id ใบนำส่งครุภัณฑ์</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<ERPAssetReturn>> GetAssetReturnDetail(int Id)
        {

            // Loads one asset return document by its Id for display or editing. The caller
            // receives the parsed ERPAssetReturn inside Data.
            try
            {
                await CheckTokenAndUserIdAsync();

                // Id is not validated on the client; 0 or a negative value is sent unchanged, and
                // the server decides the outcome, which may come back as a 200 with its own Result
                // or as a non-OK status that yields null.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/GetAssetReturnDetail?Id={Id}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // The server's own Result and Message pass through unchanged, so a 200 can
                    // still carry a server-side failure code.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetReturn>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetReturn>() { Result = -1, Message = _unauthorizedMessage };
                }

                // Unlike the catch branch, this path gives no message, so a UI that shows Message
                // must handle null first.
                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetReturn>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// เพิ่มใบนำส่งครุภัณฑ์
        /// </summary>
        /// <param name="DocumentCode">เลขที่เอกสาร</param>
        /// <param name="DocumentDate">วันที่เอกสาร</param>
        /// <param name="SendOrganizationId">หน่วยงานนำส่ง</param>
        /// <param name="SendDivisionId">กอง/ฝ่าย นำส่ง</param>
        /// <param name="Receiver">ผู้รับ</param>
        /// <param name="Subject">เรื่อง</param>
        /// <param name="Detail">รายละเอียด</param>
        /// <param name="ReceiveOfficerId">เจ้าหน้าที่พัสดุ ผู้รับ</param>
        /// <param name="ReceiveOfficerName">ชื่อ เจ้าหน้าที่พัสดุ ผู้รับ</param>
        /// <param name="ReceiveDate">วันที่รับครุภัณฑ์</param>
        /// <param name="SendOfficerId">เจ้าหน้าที่พัสดุ ผู้ส่ง</param>
        /// <param name="SendOfficerName">ชื่อ เจ้าหน้าที่พัสดุ ผู้ส่ง</param>
        /// <param name="ReceiveDirectorId">ผอ.ผู้รับ</param>
        /// <param name="SendDirectorId">ผอ.ผู้ส่ง</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<object>> AddAssetReturn(string DocumentCode, DateTime DocumentDate,
             int? SendOrganizationId, int? SendDivisionId, string Receiver,string Subject, string Detail, 
             int? ReceiveOfficerId, string ReceiveOfficerName, DateTime? ReceiveDate, int? SendOfficerId, 
             string SendOfficerName, int? ReceiveDirectorId, int? SendDirectorId)
        {

            // Creates a new asset return document. The anonymous object below becomes the POST
            // body, and its member names copy the parameter names.
            try
            {
                // Token handling finishes before the body is built. User is read only after this
                // call completes, so UpdateBy reflects User's value at that point.
                await CheckTokenAndUserIdAsync();

                // Nullable ids and ReceiveDate go into the body as null when not given. SystemId
                // is the constant 5 on every call. UpdateBy uses User?.UserId, so a null User
                // sends a null UpdateBy rather than stopping the call, unlike the attachment and
                // item-add methods below. UpdateDate is DateTime.Now, the device's local clock at
                // the moment of the call.
                var response = await CoreRequestAsync(HttpRequestMethod.Post,
                       $"AssetReturn/PostAssetReturn",
                       new
                       {
                           DocumentCode = DocumentCode,
                           DocumentDate = DocumentDate,
                           SendOrganizationId = SendOrganizationId,
                           SendDivisionId = SendDivisionId,
                           Receiver = Receiver,
                           Subject = Subject,
                           Detail = Detail,
                           ReceiveOfficerId = ReceiveOfficerId,
                           ReceiveOfficerName = ReceiveOfficerName,
                           ReceiveDate = ReceiveDate,
                           SendOfficerId = SendOfficerId,
                           SendOfficerName = SendOfficerName,
                           ReceiveDirectorId = ReceiveDirectorId,
                           SendDirectorId = SendDirectorId,
                           SystemId = 5,
                           UpdateBy = User?.UserId,
                           UpdateDate = DateTime.Now
                       },
                       null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // With T as object, Newtonsoft gives Data as a JObject, JArray or primitive,
                    // depending on what the server returns. Callers must convert it themselves.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }

                // A non-OK, non-401 status returns null here even though the POST may or may not
                // have taken effect on the server.
                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// แก้ไขใบนำส่งครุภัณฑ์
        /// </summary>
        /// <param name="Id">Id ใบนำส่งครุภัณฑ์</param>
        /// <param name="Status">สถานะใบนำส่งครุภัณฑ์</param>
        /// <param name="DocumentCode">เลขที่เอกสาร</param>
        /// <param name="DocumentDate">วันที่เอกสาร</param>
        /// <param name="SendOrganizationId">หน่วยงานนำส่ง</param>
        /// <param name="SendDivisionId">กอง/ฝ่าย นำส่ง</param>
        /// <param name="Receiver">ผู้รับ</param>
        /// <param name="Subject">เรื่อง</param>
        /// <param name="Detail">รายละเอียด</param>
        /// <param name="ReceiveOfficerId">เจ้าหน้าที่พัสดุ ผู้รับ</param>
        /// <param name="ReceiveOfficerName">ชื่อ เจ้าหน้าที่พัสดุ ผู้รับ</param>
        /// <param name="ReceiveDate">วันที่รับครุภัณฑ์</param>
        /// <param name="SendOfficerId">เจ้าหน้าที่พัสดุ ผู้ส่ง</param>
        /// <param name="SendOfficerName">ชื่อ เจ้าหน้าที่พัสดุ ผู้ส่ง</param>
        /// <param name="ReceiveDirectorId">ผอ.ผู้รับ</param>
        /// <param name="SendDirectorId">ผอ.ผู้ส่ง</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<object>> UpdateAssetReturn(
            int Id, string Status, string DocumentCode, DateTime DocumentDate,
            int? SendOrganizationId, int? SendDivisionId, string Receiver, string Subject, string Detail,
            int? ReceiveOfficerId, string ReceiveOfficerName, DateTime? ReceiveDate, int? SendOfficerId,
            string SendOfficerName, int? ReceiveDirectorId, int? SendDirectorId)
        {

            // Edits an existing asset return. The body matches AddAssetReturn with Id and Status
            // added in front, so fields omitted by the caller are sent as null rather than left
            // unchanged.
            try
            {
                await CheckTokenAndUserIdAsync();

                // The request is sent with HTTP POST even though the endpoint name begins with
                // Put. Status is passed as a free string with no client check. UpdateBy and
                // UpdateDate are filled the same way as in the add call.
                var response = await CoreRequestAsync(HttpRequestMethod.Post,
                       $"AssetReturn/PutAssetReturnDetail",
                       new
                       {
                           Id = Id,
                           Status = Status,
                           DocumentCode = DocumentCode,
                           DocumentDate = DocumentDate,
                           SendOrganizationId = SendOrganizationId,
                           SendDivisionId = SendDivisionId,
                           Receiver = Receiver,
                           Subject = Subject,
                           Detail = Detail,
                           ReceiveOfficerId = ReceiveOfficerId,
                           ReceiveOfficerName = ReceiveOfficerName,
                           ReceiveDate = ReceiveDate,
                           SendOfficerId = SendOfficerId,
                           SendOfficerName = SendOfficerName,
                           ReceiveDirectorId = ReceiveDirectorId,
                           SendDirectorId = SendDirectorId,
                           SystemId = 5,
                           UpdateBy = User?.UserId,
                           UpdateDate = DateTime.Now
                       },
                       null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // Parsed the same way as the add result: Data is untyped, and success is
                    // judged by the server's Result value.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }

                // Any status other than 200 or 401 returns null. A caller that retries on null may
                // resend the same update.
                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        #endregion

        #region --- ERPAssetReturn dropdown ---

        /// <summary>
        /// ดึง รายชื่อ เจ้าหน้าที่พัสดุ ผู้ส่ง
        /// </summary>
        /// <param name="OrgId">OrgId ผู้ส่ง</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnSendOfficerList(int OrgId)
        {

            // Lists supply officers on the sending side for a dropdown. Unlike the receiving-side
            // list, it is filtered by the sending organisation.
            try
            {
                await CheckTokenAndUserIdAsync();

                // OrgId is placed in the query string; for example, 7 becomes "?OrgId=7".
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/GetAssetReturnSendOfficerList?OrgId={OrgId}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // An empty list from the server stays an empty list; only a missing response
                    // or an unexpected status gives null.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ดึง รายชื่อ เจ้าหน้าที่พัสดุ ผู้รับ
        /// </summary>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnReceiveOfficerList()
        {

            // Lists supply officers on the receiving side. It takes no organisation argument, so
            // the server alone decides the scope.
            try
            {
                await CheckTokenAndUserIdAsync();

                // The endpoint path has no query string; the same list is requested on every call.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/GetAssetReturnReceiveOfficerList",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // ERPActor is the element type shared by all the officer, director and
                    // division lists in this file.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }


        /// <summary>
        /// ดึง รายชื่อ ผอ. ผู้ส่ง
        /// </summary>
        /// <param name="OrgId">OrgId ผู้ส่ง</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnSendDirectorList(int OrgId)
        {

            // Lists directors of the sending organisation. It pairs with the receiving-director
            // list below, which takes no OrgId.
            try
            {
                await CheckTokenAndUserIdAsync();

                // The sending organisation id is interpolated directly into the URL.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/GetAssetReturnSendDirectorList?OrgId={OrgId}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // A 200 with a mismatched JSON shape does not return null; it throws inside
                    // the try and ends as Result -1 with the parser's message.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ดึง รายชื่อ ผอ. ผู้รับ
        /// </summary>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnReceiveDirectorList()
        {

            // Lists directors on the receiving side for the asset return form, without any
            // organisation filter.
            try
            {
                await CheckTokenAndUserIdAsync();

                // The path differs from the AssetRequisition receive-director call at the top,
                // although both return ERPActor lists.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/GetAssetReturnReceiveDirectorList",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ดึง รายชื่อ กองฝ่าย ผู้รับ/ผู้ส่ง
        /// </summary>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnDivisionList()
        {

            // Lists divisions used for both the sending and receiving fields. It reuses ERPActor
            // as the item type even though the entries are divisions.
            try
            {
                await CheckTokenAndUserIdAsync();

                // A parameterless GET, so repeated calls send identical requests.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/GetAssetReturnDivisionList",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // Each division arrives as an ERPActor, so the dropdown binds to the same
                    // members as the people lists.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        #endregion

        #region --- AssetReturnAttachFile ---

        /// <summary>
        /// ดึงข้อมูลเอกสารแนบของ ใบนำส่งครุภัณฑ์
        /// <param name="AttachFileId">AttachFileId เอกสารแนบ</param>
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetAttachmentData>> GetAssetReturnAttachFile(int AttachFileId)
        {

            // Fetches one attached file of an asset return by its attachment id. Data is an
            // ERPAssetAttachmentData, or null on any failure path.
            try
            {
                await CheckTokenAndUserIdAsync();

                // AttachFileId goes in the query string. The file content is carried in the JSON
                // body, so a large file is read and parsed in full in memory.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/GetAssetReturnAttachFile?AttachFileId={AttachFileId}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // The body is read fully as a string before parsing, so memory use grows with
                    // the size of the attachment.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetAttachmentData>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetAttachmentData>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetAttachmentData>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// เพิ่มเอกสารแนบ ใบนำส่งครุภัณฑ์
        /// <param name="AssetReturnId">AssetReturnId ใบนำส่งครุภัณฑ์</param>
        /// <param name="FileData">FileData ไฟล์ข้อมูล</param>
        /// <param name="FileName">FileName ชื่อไฟล์</param>
        /// <param name="Extension">Extension นามสกุลไฟล์</param>
        /// <param name="FileSize">FileSize ขนาดของไฟล์</param>
        /// </summary>
        public static async Task<ErpApiResult<object>> AddAssetReturnAttachFile(int AssetReturnId, string FileData, string FileName, string Extension, int FileSize)
        {
            // Uploads an attachment to an asset return. The file travels inside the JSON body as
            // the FileData string, alongside the name, extension and size.
            try
            {
                // The token check runs before User is tested, so any change it makes to User is
                // seen by the check below.
                await CheckTokenAndUserIdAsync();

                // A null User stops the upload here with Result -1 and "User Id required.", and no
                // request is sent, because UpdateBy below reads User.UserId without a null guard.
                if (User == null)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = "User Id required." };
                }

                // FileSize is sent exactly as given and is not computed from FileData, so the
                // caller must keep the two consistent. An empty FileData is sent as is.
                var response = await CoreRequestAsync(HttpRequestMethod.Post,
                       $"AssetReturn/PostAssetReturnAttachFile",
                       new
                       {
                           AssetReturnId = AssetReturnId,
                           FileData = FileData,
                           FileName = FileName,
                           Extension = Extension,
                           FileSize = FileSize,
                           UpdateBy = User.UserId
                       },
                       null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is untyped; the new attachment's details, if any, come back in whatever
                    // shape the server returns.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ลบเอกสารแนบ ใบนำส่งครุภัณฑ์
        /// <param name="AttachFileId">AttachFileId เอกสารแนบ</param>
        /// </summary>
        public static async Task<ErpApiResult<object>> DeleteAssetReturnAttachFile(int AttachFileId)
        {

            // Removes one attached file by its id. It requires a User but sends no user id to the
            // server.
            try
            {
                await CheckTokenAndUserIdAsync();

                // Like the upload, a null User ends the call with Result -1 before any request is
                // made.
                if (User == null)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = "User Id required." };
                }

                // The delete is sent as an HTTP GET with the id in the query string, so it uses no
                // request body.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetReturn/DeleteAssetReturnAttachFile?AttachFileId={AttachFileId}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // The result says whether the delete succeeded only through the server's
                    // Result and Message.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        #endregion

        #region --- AssetReturnItem ---

        /// <summary>
        /// ดึงรายการครุภัณฑ์
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListForAssetReturn(string AssetCode, DateTime? ApproveStartDate, DateTime? ApproveEndDate, int? AssetTypeId, int? AssetClassId, int? AssetReturnId)
        {

            // Searches assets that can be added to a return. The filters go in a POST body, not
            // the query string, even though the call only reads data.
            try
            {
                await CheckTokenAndUserIdAsync();

                // Every filter can be null and is sent as null, leaving the server to treat it as
                // not set. AssetReturnId lets the server relate the search to a given return.
                var response = await CoreRequestAsync(HttpRequestMethod.Post,
                       $"AssetReturn/GetAssetListForAssetReturn",
                       new
                       {
                           AssetCode = AssetCode,
                           ApproveStartDate = ApproveStartDate,
                           ApproveEndDate = ApproveEndDate,
                           AssetTypeId = AssetTypeId,
                           AssetClassId = AssetClassId,
                           AssetReturnId = AssetReturnId
                       },
                       null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is a List<ERPAsset>; an empty list means nothing matched, while null
                    // means the request failed.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAsset>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAsset>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// เพิ่ม รายการ ครุภัณฑ์ ในใบนำส่งครุภัณฑ์
        /// <param name="AssetReturnId">AssetReturnId ใบนำส่งครุภัณฑ์</param>
        /// <param name="AssetIds">AssetIds ครุภัณฑ์ที่เลือกมา</param>
        /// </summary>
        public static async Task<ErpApiResult<object>> AddAssetReturnItem(int AssetReturnId, int[] AssetIds)
        {

            // Adds the selected assets to an asset return in a single request.
            try
            {
                await CheckTokenAndUserIdAsync();

                // A null User returns Result -1 here, because the body below dereferences
                // User.UserId directly.
                if (User == null)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = "User Id required." };
                }

                // AssetIds goes into the body as a JSON array in the caller's order. An empty
                // array or duplicate ids are passed through with no client check. For example, {3,
                // 8} adds two assets in one POST.
                var response = await CoreRequestAsync(HttpRequestMethod.Post,
                       $"AssetReturn/PostAssetReturnItem",
                       new
                       {
                           AssetReturnId = AssetReturnId,
                           AssetIds = AssetIds,
                           UpdateBy = User.UserId
                       },
                       null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // A single result covers the whole batch; per-asset outcomes are available
                    // only if the server puts them in Data.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ลบ รายการ ในใบนำส่งครุภัณฑ์ 
        /// <param name="AssetReturnId">AssetReturnId ใบนำส่งครุภัณฑ์</param>
        /// <param name="AssetId">AssetId รายการครุภัณฑ์</param>
        /// </summary>
        public static async Task<ErpApiResult<object>> DeleteAssetReturnItem(int AssetReturnId, int AssetId)
        {

            // Removes one asset from an asset return. Unlike adding items, it neither checks User
            // nor sends a user id.
            try
            {
                await CheckTokenAndUserIdAsync();

                // The removal goes through an HTTP POST with a body naming both the return and the
                // asset, so one call removes at most the one asset given.
                var response = await CoreRequestAsync(HttpRequestMethod.Post,
                       $"AssetReturn/DeleteAssetReturnItem",
                       new
                       {
                           AssetReturnId = AssetReturnId,
                           AssetId = AssetId
                       },
                       null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // The server's Result shows whether the asset was actually on that return; the
                    // client only passes that through.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        #endregion

        #region --- ERP Asset Transfer ---

        /// <summary>
        /// ดึง ข้อมูลของ แบบฟอร์ม ใบขอโอน/ใบขอยืม
        /// </summary>
        /// <param name="Id">Id ใบขอโอน/ใบขอยืม</param>
        /// <returns></returns>
        public static async Task<ErpApiResult<ERPAssetTransfer>> GetAssetTransferFormDetail(int Id)
        {

            // Loads a transfer or borrowing form by Id from the AssetChangeForm controller. Data
            // is parsed into ERPAssetTransfer.
            try
            {
                await CheckTokenAndUserIdAsync();

                // Id goes into the query string unchecked, in the same way as the asset return
                // detail call.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetChangeForm/GetAssetTransferFormDetail?Id={Id}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // A missing or mismatched field in the JSON follows Newtonsoft's defaults for
                    // ERPAssetTransfer, while a type mismatch throws into the catch.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetTransfer>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetTransfer>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetTransfer>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        #endregion

        #region --- ERP Asset Transfer dropdown ---

        /// <summary>
        /// ดึงรายชื่อเจ้าหน้าที่ในหน่วยงาน ผู้ทำเรื่อง
        /// </summary>
        /// <returns></returns>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTransferFormOfficerList()
        {

            // Lists officers in the organisation that is raising the transfer form. It takes no
            // argument, so the server picks the scope.
            try
            {
                await CheckTokenAndUserIdAsync();

                // A parameterless GET to the AssetChangeForm controller, the same controller as
                // the form detail call.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetChangeForm/GetAssetTransferFormOfficerList",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // Like the other people lists, each entry is an ERPActor.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ดึงรายชื่อ ผู้ส่งของ
        /// <param name="OrgId">OrgId ผู้ส่ง</param>
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTransferFormSourceOfficerList(int OrgId)
        {

            // Lists officers on the sending side of a transfer, filtered by the sending
            // organisation id.
            try
            {
                await CheckTokenAndUserIdAsync();

                // OrgId is interpolated into the query string, so 0 is sent unchanged as
                // "?OrgId=0".
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetChangeForm/GetAssetTransferFormSourceOfficerList?OrgId={OrgId}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // An empty list means nobody matched; null means the request itself failed.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ดึงรายชื่อ ผอ.ผู้ส่ง
        /// <param name="OrgId">OrgId ผู้ส่ง</param>
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTransferFormSourceDirectorList(int OrgId)
        {

            // Lists directors of the sending organisation for the transfer form.
            try
            {
                await CheckTokenAndUserIdAsync();

                // The path names the source director list; the matching target director list is
                // not requested anywhere in this file.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetChangeForm/GetAssetTransferFormSourceDirectorList?OrgId={OrgId}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // Parsing failures become Result -1 through the catch rather than returning
                    // null.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// ดึง เจ้าหน้าที่ ผู้รับ
        /// <param name="OrgId">OrgId ผู้รับ</param>
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTransferFormTargetOfficerList(int OrgId)
        {

            // Lists officers on the receiving side of a transfer, filtered by the receiving
            // organisation id passed in OrgId.
            try
            {
                await CheckTokenAndUserIdAsync();

                // Unlike the asset return receive-officer list, this target list is scoped by
                // OrgId in the query string.
                var response = await CoreRequestAsync(HttpRequestMethod.Get,
                       $"AssetChangeForm/GetAssetTransferFormTargetOfficerList?OrgId={OrgId}",
                       null, null, true);

                if (response != null && response.StatusCode == HttpStatusCode.OK)
                {
                    // Returns the server's list unchanged, in whatever order the server sends it.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await response.Content.ReadAsStringAsync());
                }
                else if (response != null && response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>() { Result = -1, Message = _unauthorizedMessage };
                }

                // As with every method here, statuses other than 200 and 401 leave the caller with
                // null and no message.
                return null;

            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        #endregion
    }
}
