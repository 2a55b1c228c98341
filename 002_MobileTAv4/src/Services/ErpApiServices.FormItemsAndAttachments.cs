/*
 * Wraps ERP web API calls for asset borrow, return and maintenance forms: editing form details,
 * listing candidate assets, adding and removing form items, and uploading, fetching and deleting
 * attachments. Every method follows the same path. It awaits CheckTokenAndUserIdAsync, sends one
 * request through CoreRequestAsync, and maps the reply into an ErpApiResult. An HTTP 200 body is
 * deserialized with Json.NET, a 401 becomes Result -1 with the shared _unauthorizedMessage, and
 * any other status or a null response returns null. A thrown exception becomes Result -1 carrying
 * its message, so callers must handle both a null result and Result -1.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;
using CloudTAAPIv4;
using MobileTAv4.Models.CyraRo;
using MobileTAv4.Services;
using Newtonsoft.Json;
using XLabs.Ioc;

namespace MobileTAv4.Services
{
    public static partial class ErpApiServices
    {
        /// <summary>
        /// Sends the full set of borrow form header fields in one POST, stamped with the current
        /// user and local time. The call replaces the form's detail on the server, so every
        /// nullable argument is sent as given, including nulls.
        /// </summary>
        public static async Task<ErpApiResult<object>> UpdateAssetBorrowFormAsync(int? Id, string Code, DateTime? TransferDate, string TransferType,
            int? SourceOfficerId, string PositionName, string Phone, string SourceDivisionName, int? SourceOrganizationId, string TargetDivisionName,
            int? TargetOrganizationId, string Reason, string Status, int? DirectorId, int? OfficerId, int? HeadOfficerId, DateTime? FromDate, DateTime? DueDate,
            int? ApproverId, int? SourceDivisionId, int? TargetDivisionId)
        {
            // The subject is derived and never passed in. TransferType "I" picks the first fixed
            // text. Any other value, including null or a lowercase "i", picks the second, since
            // the comparison is an exact ordinal string match.
            string Subject = TransferType == "I"? "การเคลื่อนย้ายครุภัณฑ์ภายในสำนัก": "การเคลื่อนย้ายครุภัณฑ์ภายนอกสำนัก";
            int? UpdateBy;
            // Taken from the device clock in local time with DateTime.Now, before the token check,
            // so it marks when the call started rather than when the server received it.
            DateTime UpdateOn = DateTime.Now;
            try
            {
                // Must run before User is read on the next line; UpdateBy is only assigned after
                // it completes.
                await CheckTokenAndUserIdAsync();
                // No null check on User here, unlike the item-adding methods. If User is null,
                // this line throws and the catch below returns Result -1 with the exception's
                // message.
                UpdateBy = User.UserId;

                // The anonymous object's property names become the JSON keys, so renaming a
                // parameter or local here changes the field name the server receives. The path
                // says Put, but the verb is POST.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetChangeForm/PutAssetBorrowFormDetail", 
                    new { UpdateBy, UpdateOn, Id, Code, TransferDate, TransferType, Subject, SourceOfficerId, PositionName,
                        Phone, SourceDivisionName, SourceOrganizationId, TargetDivisionName, TargetOrganizationId, Reason,
                        Status, DirectorId, OfficerId, HeadOfficerId, DueDate, FromDate, ApproverId, SourceDivisionId,
                        TargetDivisionId });

                // Success is only HTTP 200. Other 2xx codes such as 201 or 204 fall through to the
                // null branch.
                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // The body is expected to already have the ErpApiResult shape. A body that is
                    // not valid JSON throws and is caught below as Result -1.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Gives the caller a non-null result on an authorization failure, so the UI
                    // can show the shared unauthorized text instead of treating it like a missing
                    // response.
                    return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    // A null Response and statuses such as 400 or 500 both end here, with no
                    // message. Callers cannot tell these cases apart from the return value.
                    return null;
                }
            }
            catch (Exception e)
            {
                // Catches everything from the token check, the request and deserialization, and
                // flattens it to e.Message with no inner exception detail.
                return new ErpApiResult<object> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Asks the server for assets that can be added to a borrow form, filtered by asset code,
        /// GFMIS number and organization. AssetChangeFormId is sent so the server can consider the
        /// form being edited. All filters may be null and are sent as JSON nulls.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListForBorrowFormAsync(string AssetCode, string AssetNumberGFMIS, 
            int? OrganizationId, int? AssetChangeFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // This list comes from the AssetRequisition route, while the borrow form's items
                // and detail use AssetChangeForm.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetRequisition/GetAssetListForAssetBorrowForm", 
                    new { AssetCode, AssetNumberGFMIS, OrganizationId, AssetChangeFormId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Data holds the candidate list on success. An empty match is whatever the
                    // server sends, for example an empty list or null Data.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // Same 401 mapping as every other call, with the list left null.
                    return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    // Non-200 and non-401 replies, or no response at all, give null rather than an
                    // empty list.
                    return null;
                }
            }
            catch (Exception e)
            {
                // Data is set to null explicitly so callers reading Data after a failure get null
                // rather than a partial list.
                return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Adds several assets to a borrow form in one request. The server's reply carries the item
        /// list that results, so the caller can refresh from the returned Data instead of
        /// refetching the form.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetBorrowFormItemData>>> AddBorrowFormItemAsync(int AssetChangeFormId, int[] AssetIds)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Checked after the token step, so a user left unset by it is reported as "User Id
                // required." with Result -1 and no request is sent.
                if (User == null)
                {
                    return new ErpApiResult<List<ERPAssetBorrowFormItemData>> { Result = -1, Message = "User Id required." };
                }

                // The explicit UserId name keeps the JSON key fixed even if the expression
                // changes. AssetIds goes as a JSON array; an empty or null array is passed to the
                // server unchanged.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetChangeForm/PostAssetBorrowFormItem", 
                    new { AssetChangeFormId, AssetIds, UserId = User.UserId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Deserialized into the borrow item data list, the same shape the delete call
                    // returns.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetBorrowFormItemData>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAssetBorrowFormItemData>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    // Null here means the add may or may not have happened on the server; only a
                    // 200 body confirms it.
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<List<ERPAssetBorrowFormItemData>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Removes one asset from a borrow form by its form and asset ids and returns the remaining
        /// items. Unlike the add call, no user id is sent.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetBorrowFormItemData>>> DeleteAssetBorrowFormItemAsync(int AssetChangeFormId, int AssetId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();
                // A POST carries the ids in the JSON body even though the action deletes.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetChangeForm/DeleteAssetBorrowFormItem", 
                    new { AssetChangeFormId, AssetId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // The reply's Data is the item list after removal, for example two items left
                    // after deleting one of three.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetBorrowFormItemData>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAssetBorrowFormItemData>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    // As elsewhere, a status other than 200 or 401 gives null with no reason.
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<List<ERPAssetBorrowFormItemData>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Fetches one borrow form's detail by id through a GET query string. There is no request
        /// body, and the path is the only input.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetBorrowForm>> GetAssetBorrowDetailAsync(int AssetBorrowFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The int id is interpolated directly, so id 42 gives
                // "AssetChangeForm/GetAssetBorrowFormDetail?Id=42". No encoding is needed for an
                // int.
                var Response = await CoreRequestAsync(HttpRequestMethod.GET, $"AssetChangeForm/GetAssetBorrowFormDetail?Id={AssetBorrowFormId}");

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is the whole borrow form on success.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetBorrowForm>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetBorrowForm> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<ERPAssetBorrowForm> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Uploads one file to a borrow form. FileData is sent as a string inside the JSON body, so
        /// the whole file travels in one request along with its name, extension and size as given
        /// by the caller.
        /// </summary>
        public static async Task<ErpApiResult<object>> AddBorrowAttachmentAsync (
            int AssetBorrowFormId,
            string FileData,
            string FileName,
            string Extension,
            int FileSize
            )
        {
            try
            {
                // User is read right after this without a null check. If it is null, the resulting
                // exception is returned as Result -1 by the catch.
                await CheckTokenAndUserIdAsync();

                // Attachments for borrow forms go to the AssetBorrowForm route, not
                // AssetChangeForm. The projected User.UserId becomes a JSON key named UserId.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetBorrowForm/PostAssetBorrowFormAttachFile",
                    new { AssetBorrowFormId, FileData, FileName, Extension, FileSize, User.UserId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Typed as object because only Result and Message matter to callers here. Any
                    // Data is left as a loosely typed JSON value.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<object> { Result = -1, Message = e.Message, Data = null };
            }
        }
        
        /// <summary>
        /// Deletes an attachment by its own id through a GET with a query string. The form id is
        /// not needed because the attachment id alone identifies it.
        /// </summary>
        public static async Task<ErpApiResult<object>> DeleteBorrowAttachmentAsync (int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // For example, AttachFileId 7 requests
                // "AssetBorrowForm/DeleteAssetBorrowFormAttachFile?AttachFileId=7".
                var Response = await CoreRequestAsync(HttpRequestMethod.GET, $"AssetBorrowForm/DeleteAssetBorrowFormAttachFile?AttachFileId={AttachFileId}");

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Result and Message from the server tell whether the delete took effect.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<object> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Downloads one borrow form attachment's data by attachment id. The file content comes
        /// back inside the JSON reply and is deserialized as ERPAssetAttachmentData.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetAttachmentData>> GetBorrowFormAttachmentAsync(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // GET with the id in the query string, mirroring the delete call's route on the
                // same controller.
                var Response = await CoreRequestAsync(HttpRequestMethod.GET, $"AssetBorrowForm/GetAssetBorrowFormAttachFile?AttachFileId={AttachFileId}");

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // The full attachment payload is read into memory as one string before
                    // parsing, so large files cost memory in proportion to their size.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetAttachmentData>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetAttachmentData> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<ERPAssetAttachmentData> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Removes one asset from a return form, mirroring the borrow form delete with the same
        /// route group and body shape. The reply is return item data.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetReturnFormItemData>>> DeleteReturnFormItemAsync(int AssetChangeFormId, int AssetId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();
                // The body carries the same two ids as the borrow variant. Only the action name
                // differs.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetChangeForm/DeleteAssetReturnFormItem", 
                    new { AssetChangeFormId, AssetId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // The return item list after removal is the Data on success.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetReturnFormItemData>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAssetReturnFormItemData>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<List<ERPAssetReturnFormItemData>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Fetches one return form's detail by id via GET, using the same Id query key as the
        /// borrow detail call.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetReturnForm>> GetAssetReturnFormDetailAsync(int AssetReturnFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // For example, id 15 gives "AssetChangeForm/GetAssetReturnFormDetail?Id=15".
                var Response = await CoreRequestAsync(HttpRequestMethod.GET, $"AssetChangeForm/GetAssetReturnFormDetail?Id={AssetReturnFormId}");

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is the return form on success; failures follow the shared mapping
                    // below.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetReturnForm>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetReturnForm> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<ERPAssetReturnForm> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Uploads one file to a return form, in the same shape as the borrow upload but keyed by
        /// AssetReturnFormId and sent to the AssetReturnForm route.
        /// </summary>
        public static async Task<ErpApiResult<object>> AddReturnFormAttachmentAsync(
            int AssetReturnFormId,
            string FileData,
            string FileName,
            string Extension,
            int FileSize
            )
        {
            try
            {
                // As in the borrow upload, there is no User null check after this. A null User
                // surfaces through the catch as Result -1.
                await CheckTokenAndUserIdAsync();

                // The JSON keys are the parameter names plus UserId. FileSize is sent as the
                // caller gives it and is not checked against FileData.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetReturnForm/PostAssetReturnFormAttachFile",
                    new { AssetReturnFormId, FileData, FileName, Extension, FileSize, User.UserId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Only Result and Message are meaningful to callers of this upload.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<object> { Result = -1, Message = e.Message, Data = null };
            }
        }


        /// <summary>
        /// Deletes a return form attachment by attachment id via GET, mirroring the borrow
        /// attachment delete on the AssetReturnForm route.
        /// </summary>
        public static async Task<ErpApiResult<object>> DeleteReturnFormAttachmentAsync(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The id goes in the query string as a plain integer.
                var Response = await CoreRequestAsync(HttpRequestMethod.GET, $"AssetReturnForm/DeleteAssetReturnFormAttachFile?AttachFileId={AttachFileId}");

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<object> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Downloads one return form attachment by id. The route name is used exactly as written,
        /// and the reply has the same attachment data shape as the borrow download.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetAttachmentData>> GetReturnFormAttachmentAsync(int AttachFileId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // GET with AttachFileId in the query string; no body is sent.
                var Response = await CoreRequestAsync(HttpRequestMethod.GET, $"AssetReturnForm/GetAsseReturnFormAttachFile?AttachFileId={AttachFileId}");

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetAttachmentData>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetAttachmentData> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<ERPAssetAttachmentData> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Lists assets that can be added to a return form, with the same filters and body shape as
        /// the borrow list call but a different action.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListForReturnFormAsync(string AssetCode, string AssetNumberGFMIS, 
            int? OrganizationId, int? AssetChangeFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Uses the AssetRequisition route like the borrow list, not AssetChangeForm.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetRequisition/GetAssetListForAssetReturnForm", 
                    new { AssetCode, AssetNumberGFMIS, OrganizationId, AssetChangeFormId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is the candidate asset list on success.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Removes one asset from a maintenance form. Unlike the borrow and return deletes, it also
        /// sends the current user id and uses the AssetMaintenanceForm route.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetMaintenanceFormItemData>>> DeleteMaintenanceFormItemAsync(int AssetMaintenanceFormId, int AssetId)
        {
            try
            {
                // User.UserId is read below without a null check, so a null User is caught as
                // Result -1.
                await CheckTokenAndUserIdAsync();
                // JSON keys are AssetMaintenanceFormId, AssetId and UserId.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetMaintenanceForm/DeleteAssetMaintenanceFormItem", 
                    new { AssetMaintenanceFormId, AssetId, User.UserId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // The maintenance item list after removal is the Data on success.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetMaintenanceFormItemData>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAssetMaintenanceFormItemData>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<List<ERPAssetMaintenanceFormItemData>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Fetches one maintenance form's detail. The query key is AssetMaintenanceFormId rather
        /// than the Id key used by the borrow and return detail calls.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetMaintenanceForm>> GetAssetMaintenanceDetailAsync(int AssetMaintenanceFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // For example, id 3 gives
                // "...GetAssetMaintenanceFormDetail?AssetMaintenanceFormId=3".
                var Response = await CoreRequestAsync(HttpRequestMethod.GET, $"AssetMaintenanceForm/GetAssetMaintenanceFormDetail?AssetMaintenanceFormId={AssetMaintenanceFormId}");

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is the maintenance form on success.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetMaintenanceForm>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetMaintenanceForm> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<ERPAssetMaintenanceForm> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Lists assets that can be added to a maintenance form. The form id key is
        /// AssetMaintenanceFormId, and the route is AssetMaintenanceForm, not AssetRequisition.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListForMaintenanceFormAsync(string AssetCode, string AssetNumberGFMIS, 
            int? OrganizationId, int? AssetMaintenanceFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The filters are sent as given, and null values are serialized as JSON nulls.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetMaintenanceForm/GetAssetListForAssetMaintenanceForm", 
                    new { AssetCode, AssetNumberGFMIS, OrganizationId, AssetMaintenanceFormId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Data holds the candidates on success.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Adds several assets to a maintenance form in one request and returns the resulting item
        /// list, mirroring the borrow add call with its own route and id key.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetMaintenanceFormItemData>>> AddMaintenanceFormItemAsync(int AssetMaintenanceFormId, int[] AssetIds)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Stops before sending when there is no user, returning "User Id required." with
                // Result -1.
                if (User == null)
                {
                    return new ErpApiResult<List<ERPAssetMaintenanceFormItemData>> { Result = -1, Message = "User Id required." };
                }

                // The explicit UserId key matches the other item and attachment calls.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetMaintenanceForm/PostAssetMaintenanceFormItem", 
                    new { AssetMaintenanceFormId, AssetIds, UserId = User.UserId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Data is the maintenance item list after the add.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetMaintenanceFormItemData>>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAssetMaintenanceFormItemData>> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                return new ErpApiResult<List<ERPAssetMaintenanceFormItemData>> { Result = -1, Message = e.Message, Data = null };
            }
        }

        /// <summary>
        /// Uploads one file to a maintenance form. Of the three upload methods, this is the only
        /// one that returns "User Id required." before sending when User is null.
        /// </summary>
        public static async Task<ErpApiResult<object>> AddMaintenanceFormAttachmentAsync(
            int AssetMaintenanceFormId,
            string FileData,
            string FileName,
            string Extension,
            int FileSize
            )
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // Prevents the User.UserId read below from throwing, so the caller gets a clear
                // message instead of an exception text.
                if (User == null)
                {
                    return new ErpApiResult<object> { Result = -1, Message = "User Id required." };
                }

                // The file content travels as a string in the JSON body, together with name,
                // extension, size and uploader id.
                var Response = await CoreRequestAsync(HttpRequestMethod.POST, $"AssetMaintenanceForm/PostAssetMaintenanceFormAttachFile",
                    new { AssetMaintenanceFormId, FileData, FileName, Extension, FileSize, User.UserId });

                if (Response != null && Response.StatusCode == HttpStatusCode.OK)
                {
                    // Only Result and Message are used by callers of this upload.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(await Response.Content.ReadAsStringAsync());
                }
                else if (Response != null && Response.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception e)
            {
                // Any exception, including one from reading the response body, ends here as Result
                // -1 with its message.
                return new ErpApiResult<object> { Result = -1, Message = e.Message, Data = null };
            }
        }

    }
}
