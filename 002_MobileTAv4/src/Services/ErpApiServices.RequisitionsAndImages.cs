/*
 * Calls ERP web-service routes for asset requisitions and their attachments and items, for asset
 * images, and for the return, transfer, asset-return and maintenance form lists. Each method
 * awaits CheckTokenAndUserIdAsync, then sends its arguments through CoreRequestAsync, either as an
 * anonymous-object body or as a query string. It maps the reply the same way: a 200 body is
 * deserialized with Newtonsoft.Json into ErpApiResult of the expected type, and a 401 becomes
 * Result -1 carrying _unauthorizedMessage. Any other status, or a null response, yields null, and
 * exceptions become Result -1 with the exception text, so callers must check for null as well as
 * Result. The shared User value supplies UserId or AllRole to many of the request bodies.
 */
using CloudTAAPIv4;
using MobileTAv4.Models;
using MobileTAv4.Models.CyraRo;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    public static partial class ErpApiServices
    {
        /// <summary>
        /// เพิ่มพัสดุ
        /// </summary>
        public static async Task<ErpApiResult<object>> AddAssetRequisitonAsync(string Code, string Status, string DocumentCode, DateTime DocumentDate, int ReceiveOrganizationId, int? ReceiveDivisionId, string Receiver, string Subject, string Detail, int? ReceiveOfficerId, string ReceiveOfficerName, int? SendOfficerId, string SendOfficerName, DateTime? ReceiveDate, int? ApproveOfficerId, string ApproveOfficerName, int? GeneralAdminDirectorId, int? ReceiveDirectorId)
        {
            // The try covers the token check, the request and the body read, so a throw from any
            // of them, including malformed JSON in the reply, ends as the Result -1 object built
            // in the catch rather than reaching the caller.
            try
            {
                // Awaited first, so the request below is only built after it completes; if it
                // throws, nothing is sent and the catch returns its message.
                await CheckTokenAndUserIdAsync();

                // The anonymous object's member names are inferred from the parameter names, so
                // the body keys are Code, Status, DocumentCode and so on, spelled exactly as here,
                // and renaming a parameter renames the key sent. string.Format receives a route
                // with no placeholders and returns it unchanged. UserId uses the null-conditional
                // operator, so with no User the request still goes out with a null UserId instead
                // of stopping early. CreateDate is DateTime.Now, the device's local clock when the
                // body is built.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("AssetRequisition/PostAssetRequisition"), new
                {
                    Code,
                    Status,
                    DocumentCode,
                    DocumentDate,
                    ReceiveOrganizationId,
                    ReceiveDivisionId,
                    Receiver,
                    Subject,
                    Detail,
                    ReceiveOfficerId,
                    ReceiveOfficerName,
                    SendOfficerId,
                    SendOfficerName,
                    ReceiveDate,
                    ApproveOfficerId,
                    ApproveOfficerName,
                    GeneralAdminDirectorId,
                    ReceiveDirectorId,
                    UserId = User?.UserId,
                    CreateDate = DateTime.Now
                });

                // Only 200 counts as success; 201, 204, 404, 500 and a null response all fall to
                // the last branch and return null. For example, a 500 reply gives null while a 401
                // gives Result -1 with _unauthorizedMessage. A 200 body that is the JSON literal
                // null also deserializes to null.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Data is set to null explicitly; the Result of -1 is the same value used for the
                // 401 case, so a caller can tell the two apart only by Message.
                return new ErpApiResult<object>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// แกไขพัสดุ
        /// </summary>
        public static async Task<ErpApiResult<object>> UpdateAssetRequisitonAsync(int Id, string Code, string Status, string DocumentCode, DateTime DocumentDate, int ReceiveOrganizationId, int? ReceiveDivisionId, string Receiver, string Subject, string Detail, int? ReceiveOfficerId, string ReceiveOfficerName, int? SendOfficerId, string SendOfficerName, DateTime? ReceiveDate, int? ApproveOfficerId, string ApproveOfficerName, int? GeneralAdminDirectorId, int? ReceiveDirectorId)
        {
            // Follows the same flow as AddAssetRequisitonAsync, with Id added to identify the
            // record and UpdateDate in place of CreateDate.
            try
            {
                await CheckTokenAndUserIdAsync();

                // The request uses the Post verb on the PutAssetRequisitonDetail route. UserId is
                // again null-conditional, so an absent User sends null rather than returning
                // early. UpdateDate is DateTime.Now, taken from the device clock.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("AssetRequisition/PutAssetRequisitonDetail"), new
                {
                    Id,
                    Code,
                    Status,
                    DocumentCode,
                    DocumentDate,
                    ReceiveOrganizationId,
                    ReceiveDivisionId,
                    Receiver,
                    Subject,
                    Detail,
                    ReceiveOfficerId,
                    ReceiveOfficerName,
                    SendOfficerId,
                    SendOfficerName,
                    ReceiveDate,
                    ApproveOfficerId,
                    ApproveOfficerName,
                    GeneralAdminDirectorId,
                    ReceiveDirectorId,
                    UserId = User?.UserId,
                    UpdateDate = DateTime.Now
                });

                // Same status mapping: 200 deserializes the body, 401 gives Result -1, and
                // anything else, including a null response, yields null.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                // Any exception from the token check, the request or deserialization is reported
                // here as Result -1 with its message.
                return new ErpApiResult<object>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// รายละเอียดเอกสารแนบพัสดุ
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetAttachmentData>> GetRequisitionAttachmentAsync(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The id is concatenated into the query before string.Format runs, and an int
                // holds no braces, so Format returns it as is. For example, AttachFileId 5 gives
                // AssetRequisition/GetAssetRequisitionAttachFile?AttachFileId=5. No body is sent
                // with this GET.
                var response = await CoreRequestAsync(HttpRequestMethod.Get, string.Format("AssetRequisition/GetAssetRequisitionAttachFile?AttachFileId=" + AttachFileId), null);

                // On 200 the body is read as ErpApiResult of a single ERPAssetAttachmentData, not
                // a list.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<ERPAssetAttachmentData>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<ERPAssetAttachmentData>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetAttachmentData>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// Uploads one attachment for the requisition given by AssetRequisitionId. FileData,
        /// FileName, Extension and FileSize are forwarded exactly as the caller passes them; this
        /// method does not inspect or convert them.
        /// </summary>
        public static async Task<ErpApiResult<object>> AddRequisitionAttachmentAsync(int AssetRequisitionId, string FileData, string FileName, string Extension, int FileSize)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // User.UserId is read directly in the body below, so this guard returns Result -1
                // with a specific message before any request is sent. Without it, the null access
                // would throw and reach the catch as a generic message.
                if (User == null)
                    return new ErpApiResult<object>() { Result = -1, Message = "User Id required." };

                // User.UserId inside an anonymous object yields a member named UserId, so the body
                // key matches the one the requisition add and update methods send.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("AssetRequisition/PostAssetRequisitionAttachFile"), new
                {
                    AssetRequisitionId,
                    FileData,
                    FileName,
                    Extension,
                    FileSize,
                    User.UserId
                });

                // The reply is typed as ErpApiResult of object, so Data stays untyped after
                // deserialization. Newtonsoft gives a JObject or JArray for JSON objects and
                // arrays, or a primitive value otherwise.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// Removes an attachment by id with a GET request carrying the id in the query string and
        /// no body; User is neither checked nor sent.
        /// </summary>
        public static async Task<ErpApiResult<object>> DeleteRequisitionAttachmentAsync(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // For AttachFileId 12 the route becomes
                // AssetRequisition/DeleteAssetRequisitonAttachFile?AttachFileId=12.
                var response = await CoreRequestAsync(HttpRequestMethod.Get, string.Format("AssetRequisition/DeleteAssetRequisitonAttachFile?AttachFileId=" + AttachFileId), null);

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<object>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<object>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// 5.7 รายการพัสดุที่สามารถเพิ่ม
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListForRequisitionAsync(int AssetRequisitionId, string AssetCode, DateTime? ApproveStartDate, DateTime? ApproveEndDate, int? AssetClassId, int? AssetTypeId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The filters travel in a POST body rather than the query string. The nullable
                // ones, ApproveStartDate, ApproveEndDate, AssetClassId and AssetTypeId, are passed
                // as null when the caller has none. AssetRequisitionId names the requisition the
                // list is fetched for.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("AssetRequisition/GetAssetListForAssetRequisition"), new
                {
                    AssetRequisitionId,
                    AssetCode,
                    ApproveStartDate,
                    ApproveEndDate,
                    AssetClassId,
                    AssetTypeId
                });

                // A 200 reply is read as a list of ERPAsset; a null Data in that reply passes
                // through unchanged, so callers should check Data before iterating.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPAsset>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAsset>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// เพิ่มพัสดุในรายการ
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetRequisitionItemData>>> AddRequisitionItemAsync(int AssetRequisitionId, int[] AssetIds)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // User.UserId is read directly in the body below, so this guard returns Result -1
                // with "User Id required." before anything is sent.
                if (User == null)
                    return new ErpApiResult<List<ERPAssetRequisitionItemData>>() { Result = -1, Message = "User Id required." };

                // AssetIds is sent as a whole array, so several assets can be added in one call;
                // an empty or null array is forwarded as given. A 200 reply is read as a list of
                // ERPAssetRequisitionItemData.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("AssetRequisition/PostAssetRequisitionItem"), new
                {
                    AssetRequisitionId,
                    AssetIds,
                    User.UserId
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetRequisitionItemData>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPAssetRequisitionItemData>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAssetRequisitionItemData>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// 5.14 นำออกพัสดุ
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetRequisitionItemData>>> DeleteRequisitionItemAsync(int AssetRequisitionId, int AssetId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Removes one asset, named by AssetRequisitionId and AssetId together, in a POST
                // body. No User is checked or sent, and the reply has the same list type as
                // AddRequisitionItemAsync.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("AssetRequisition/DeleteAssetRequisitionItem"), new
                {
                    AssetRequisitionId,
                    AssetId
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetRequisitionItemData>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPAssetRequisitionItemData>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAssetRequisitionItemData>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// 5.3 รายการภาพทรัพย์สิน
        /// </summary>
        public static async Task<ErpApiResult<List<ERPGetAssetImageResultDTO>>> GetAssetImageAsync(int Id)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The image list for one asset is requested by POST with only Id in the body; a
                // 200 reply deserializes to a list of ERPGetAssetImageResultDTO.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("Asset/GetAssetImage"), new
                {
                    Id
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPGetAssetImageResultDTO>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPGetAssetImageResultDTO>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPGetAssetImageResultDTO>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// 5.4 เพิ่มภาพทรัพย์สิน
        /// </summary>
        /// <param name="imageData">string</param>
        /// <param name="fileName">string</param>
        /// <param name="extension">string</param>
        /// <param name="isMain">string</param>
        public static async Task<ErpApiResult<ERPGetAssetImageResultDTO>> PostAssetImageAsync(int AssetId, string imageData, string fileName, string extension, string isMain)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Needed because User.UserId is read directly in the body below; a null User
                // returns Result -1 here without sending anything.
                if (User == null)
                    return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = "User Id required." };

                // Member names come from the lowercase parameters, so the body keys are imageData,
                // fileName, extension and isMain, sent next to AssetId and UserId. isMain travels
                // as a string, not a bool, and imageData is forwarded without being checked or
                // converted.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("Asset/PostAssetImage"), new
                {
                    AssetId,
                    imageData,
                    fileName,
                    extension,
                    User.UserId,
                    isMain
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<ERPGetAssetImageResultDTO>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        /// <summary>
        /// 5.5 ตั้งค่าภาพหลัก
        /// </summary>
        public static async Task<ErpApiResult<ERPGetAssetImageResultDTO>> SetMainAssetImageAsync(int Id)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                if (User == null)
                    return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = "User Id required." };

                // Sends the user's UserId together with the image Id. The reply is a single
                // ERPGetAssetImageResultDTO rather than a list.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("Asset/SetMainAssetImage"), new
                {
                    User.UserId,
                    Id
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<ERPGetAssetImageResultDTO>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        public static async Task<ErpApiResult<ERPGetAssetImageResultDTO>> DeleteAssetImageAsync(int Id)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Deletes by image Id alone. Unlike PostAssetImageAsync and
                // SetMainAssetImageAsync, there is no User guard and no UserId in the body.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format("Asset/DeleteAssetImage"), new
                {
                    Id
                });

                // Same mapping as the other image calls: 200 deserializes, 401 gives Result -1,
                // and any other outcome yields null.
                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<ERPGetAssetImageResultDTO>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPGetAssetImageResultDTO>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        public static async Task<ErpApiResult<List<ERPAssetReturnForm>>> GetAssetReturnFormListAsync(string TransferType, string Status, int? SourceOrganizationId, int? TargetOrganization, DateTime? TransferDateFrom, DateTime? TransferDateTo)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The list methods from here on read User.AllRole, so each of them returns Result
                // -1 with "User Role required." when User is null.
                if (User == null)
                    return new ErpApiResult<List<ERPAssetReturnForm>>() { Result = -1, Message = "User Role required." };

                // The route is an interpolated string with no holes, so both the interpolation and
                // string.Format leave it as written. The key TargetOrganization is named after its
                // parameter and so lacks the Id suffix that SourceOrganizationId has. AllRole is
                // taken from User as it stands.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format($"AssetChangeForm/GetAssetReturnFormList"), new
                {
                    TransferType,
                    Status,
                    SourceOrganizationId,
                    TargetOrganization,
                    TransferDateFrom,
                    TransferDateTo,
                    User.AllRole,
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetReturnForm>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPAssetReturnForm>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAssetReturnForm>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        public static async Task<ErpApiResult<List<ERPAssetTransfer>>> GetAssetTransferListAsync(string TransferType, string Status, int? SourceOrganizationId, int? TargetOrganization, DateTime? TransferDateFrom, DateTime? TransferDateTo)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                if (User == null)
                    return new ErpApiResult<List<ERPAssetTransfer>>() { Result = -1, Message = "User Role required." };

                // Takes the same filters and the same User guard as GetAssetReturnFormListAsync
                // but posts them to the transfer-form route; a 200 body is read as a list of
                // ERPAssetTransfer.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format($"AssetChangeForm/GetAssetTransferFormList"), new
                {
                    TransferType,
                    Status,
                    SourceOrganizationId,
                    TargetOrganization,
                    TransferDateFrom,
                    TransferDateTo,
                    User.AllRole,
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetTransfer>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPAssetTransfer>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAssetTransfer>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        public static async Task<ErpApiResult<List<ERPAssetReturn>>> GetAssetReturnListAsync(string DocumentCode, DateTime? DocumentDateStart, DateTime? DocumentDateTo, int? SendOrganization, string Status)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                if (User == null)
                    return new ErpApiResult<List<ERPAssetReturn>>() { Result = -1, Message = "User Role required." };

                // Filters on document code, a document date range, the sending organization and
                // status; the keys DocumentDateStart, DocumentDateTo and SendOrganization follow
                // the parameter names exactly.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format($"AssetReturn/GetAssetReturnList"), new
                {
                    DocumentCode,
                    DocumentDateStart,
                    DocumentDateTo,
                    SendOrganization,
                    Status,
                    User.AllRole,
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetReturn>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPAssetReturn>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAssetReturn>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }

        public static async Task<ErpApiResult<List<ERPAssetMaintenanceForm>>> GetAssetMaintenanceFormListAsync(string Code, DateTime? RequestDateFrom, DateTime? RequestDateTo, int? RequestOrganizationId, string Status)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                if (User == null)
                    return new ErpApiResult<List<ERPAssetMaintenanceForm>>() { Result = -1, Message = "User Role required." };

                // RequestDateFrom and RequestDateTo bound the request date and are passed as
                // given, so a From later than To is forwarded unchanged. AllRole is sent as in the
                // other list calls.
                var response = await CoreRequestAsync(HttpRequestMethod.Post, string.Format($"AssetMaintenanceForm/GetAssetMaintenanceFormList"), new
                {
                    Code,
                    RequestDateFrom,
                    RequestDateTo,
                    RequestOrganizationId,
                    Status,
                    User.AllRole,
                });

                if (response != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                    return Newtonsoft.Json.JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetMaintenanceForm>>>(await response.Content.ReadAsStringAsync());
                else if (response != null && response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                    return new ErpApiResult<List<ERPAssetMaintenanceForm>>() { Result = -1, Message = _unauthorizedMessage };
                else
                    return null;
            }
            catch (Exception ex)
            {
                // As in every catch here, any exception thrown while awaiting the request, such as
                // a timeout or cancellation, is returned as Result -1 with ex.Message rather than
                // being rethrown.
                return new ErpApiResult<List<ERPAssetMaintenanceForm>>() { Result = -1, Message = ex.Message, Data = null };
            }
        }
    }
}
