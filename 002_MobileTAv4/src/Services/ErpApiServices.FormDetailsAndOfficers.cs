/*
 * Wraps a set of ERP web endpoints for asset borrow, return, requisition and maintenance forms as
 * static async calls that each return an ErpApiResult envelope. Every method follows the same
 * path: await CheckTokenAndUserIdAsync, send one request through CoreRequestAsync with either a
 * query string or an anonymous payload object, then map the response. A 200 response body is
 * deserialized with Json.NET into the typed envelope, and a 401 becomes Result -1 with the shared
 * _unauthorizedMessage. Any other status, or a null response, yields null, and any thrown
 * exception becomes Result -1 carrying the exception message. The class's static User supplies
 * role, organization and user id values for the calls that send them, and it is read only after
 * the token check has been awaited.
 */
using CloudTAAPIv4;
using MobileTAv4.Models.CyraRo;
using Newtonsoft.Json;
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
        /// Posts the filter values for a borrow form search and returns the matching forms. Null
        /// filters are passed through unchanged in the payload, so this side never drops or
        /// defaults a filter. AllRole and OrganizationId are not parameters; they are taken from
        /// User, so the request always carries the signed-in user's role and organization alongside
        /// the caller's filters.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPAssetBorrowForm>>> GetAssetBorrowFormListAsync(string TransferType
            , string Status, int? SourceOrganizationId, int? TargetOrganization, DateTime? TransferDateFrom, DateTime? TransferDateTo, string IsReturnComplete)
        {
            // Everything from the token check to deserialization sits inside the try, so network,
            // token or JSON failures all come back as a Result -1 envelope rather than as an
            // exception to the caller.
            try
            {
                // Must complete before User is read below; the static User is used right after
                // this await.
                await CheckTokenAndUserIdAsync();

                // Only this method checks for a missing User before reading it. Without the check,
                // reading User.AllRole would throw, and the catch would report a runtime message
                // instead of this fixed text.
                if (User == null)
                {
                    // Result -1 with a fixed message marks the missing-user case, and no request
                    // is sent.
                    return new ErpApiResult<List<ERPAssetBorrowForm>>
                    {
                        Result = -1,
                        Message = "User Role required."
                    };
                }

                // Uses POST because the filters travel as a body object rather than in a query
                // string; IsReturnComplete is passed as a string exactly as given.
                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Post,
                    $"AssetChangeForm/GetAssetBorrowFormList",
                    new
                    {
                        TransferType = TransferType,
                        Status = Status,
                        SourceOrganizationId = SourceOrganizationId,
                        TargetOrganization = TargetOrganization,
                        TransferDateFrom = TransferDateFrom,
                        TransferDateTo = TransferDateTo,
                        AllRole = User.AllRole,
                        OrganizationId = User.OrganizationId,
                        IsReturnComplete = IsReturnComplete
                    }
                );

                // Both branches test Result for null first, so a null response skips them and
                // reaches the return null below instead of throwing on StatusCode.
                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    // The whole body is read as a string and deserialized into the envelope, so on
                    // success the caller sees the server's own Result, Message and Data values,
                    // not values set here.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetBorrowForm>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 becomes a locally built Result -1 carrying the shared
                    // _unauthorizedMessage; the response body is not read.
                    return new ErpApiResult<List<ERPAssetBorrowForm>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                // Any other status, such as 404 or 500, and a null response return null rather
                // than an error envelope, so callers have to check for null as well as for Result
                // -1.
                return null;
            }
            catch (Exception ex)
            {
                // Data is set to null explicitly; the exception is not rethrown, so callers see
                // only ex.Message.
                return new ErpApiResult<List<ERPAssetBorrowForm>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }

        }
        
        /// <summary>
        /// Fetches the officer list from the return-form source officer endpoint. It takes no
        /// parameters and sends nothing from User, so the request is the same for every caller
        /// apart from whatever the token check sets up.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetReturnFormSourceOfficerListAsync()
        {
            try
            {
                // No User check follows here, because nothing from User goes into this request.
                await CheckTokenAndUserIdAsync();

                // GET with a null body; the fixed path carries no query string.
                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetChangeForm/GetAssetReturnFormSourceOfficerList",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                // A response other than 200 or 401, or none at all, gives null here as in the
                // search above.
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
        /// Same GET pattern with the organization id appended to the query string. A nullable int
        /// interpolates as its digits or as an empty string, so OrgId = 12 requests '...?OrgId=12'
        /// and a null OrgId requests '...?OrgId=' with an empty value.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetBorrowFormSourceOfficerListAsync(int? OrgId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                // The value is inserted without URL encoding; integer text is only digits and an
                // optional minus sign, so nothing in it needs escaping.
                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetChangeForm/GetAssetBorrowFormSourceOfficerList?OrgId={OrgId}",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                return null;
            }
            catch (Exception ex)
            {
                // An exception while reading or parsing the body also lands here, even after a 200
                // response.
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }

        }
        //GetAssetTrackBorrowFormOfficer
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTrackBorrowFormOfficerAsync(int? OfficerId)
        {
            // Builds the request URL from OfficerId: OfficerId = 7 requests
            // 'AssetChangeForm/GetAssetBorrowFormOfficerList?OrgId=7', and a null OfficerId leaves
            // the value empty after the equals sign.
            try
            {
                // The request below does not start until this await completes, the same order
                // every method here keeps.
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetChangeForm/GetAssetBorrowFormOfficerList?OrgId={OfficerId}",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// Parameterless GET for the InvHead officer list on borrow forms; the list comes back
        /// exactly as the server built it, with no filtering or sorting on this side.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetBorrowFormInvHeadOfficerListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetChangeForm/GetAssetBorrowFormInvHeadOfficerList",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                // Returns null for any status other than 200 and 401.
                return null;
            }
            catch (Exception ex)
            {
                // The catch builds a fresh envelope; nothing from a partly finished request
                // carries over into it.
                return new ErpApiResult<List<ERPActor>>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// Same shape as the InvHead list call, but against the GAHeadOfficer endpoint; the two
        /// differ only in path.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetBorrowFormGAHeadOfficerListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetChangeForm/GetAssetBorrowFormGAHeadOfficerList",
                    null
                );

                // Only exactly 200 counts as success; other 2xx codes such as 204 fall through to
                // return null.
                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// Loads one borrow form through the Id query key and returns a single ERPAssetBorrowForm
        /// envelope rather than a list. A null id sends 'Id=' with an empty value, and what that
        /// yields is left to the server.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetBorrowForm>> GetAssetBorrowFormDetailAsync(int? AssetBorrowFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetChangeForm/GetAssetBorrowFormDetail?Id={AssetBorrowFormId}",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    // Deserializes into the single-form envelope type; if the body's Data held a
                    // JSON array instead of an object, Json.NET would throw and the catch would
                    // report its message.
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetBorrowForm>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetBorrowForm>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetBorrowForm>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }

        }

        /// <summary>
        /// Return-form counterpart of the borrow detail call, using the same Id query key against
        /// GetAssetReturnFormDetail and the ERPAssetReturnForm type.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetReturnForm>> GetAssetReturnFormDetailAsync(int? AssetReturnFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetChangeForm/GetAssetReturnFormDetail?Id={AssetReturnFormId}",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetReturnForm>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetReturnForm>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                // Null here means the response was something other than 200 or 401, or there was
                // no response at all.
                return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetReturnForm>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// Director list for receiving an asset requisition, with OrgId in the query string; this
        /// call uses the AssetRequisition path prefix rather than AssetChangeForm.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetRequisitionReceiveDirectorListAsync(int? OrgId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetRequisition/GetAssetRequisitionReceiveDirectorList?OrgId={OrgId}",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// Parameterless GET under the AssetMaintenanceForm path prefix that fetches the receive
        /// officer list for maintenance forms.
        /// </summary>
        public static async Task<ErpApiResult<List<ERPActor>>> GetAssetMaintenanceFormReceiveOfficerListAsync()
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetMaintenanceForm/GetAssetMaintenanceFormReceiveOfficerList",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPActor>>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// The id travels under the AssetMaintenanceFormId key, not Id as in the borrow and return
        /// detail calls; MaintenanceFormId = 5 requests
        /// '...GetAssetMaintenanceFormDetail?AssetMaintenanceFormId=5'.
        /// </summary>
        public static async Task<ErpApiResult<ERPAssetMaintenanceForm>> GetAssetMaintenanceFormDetailAsync(int? MaintenanceFormId)
        {
            try
            {
                await CheckTokenAndUserIdAsync();

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Get,
                    $"AssetMaintenanceForm/GetAssetMaintenanceFormDetail?AssetMaintenanceFormId={MaintenanceFormId}",
                    null
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetMaintenanceForm>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<ERPAssetMaintenanceForm>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                return null;
            }
            catch (Exception ex)
            {
                return new ErpApiResult<ERPAssetMaintenanceForm>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }

        }

        /// <summary>
        /// Creates a maintenance form by posting every argument plus the creator's id and a local
        /// timestamp. No argument is validated here; nullable values go out as given. The
        /// envelope's Data is typed object because this method does not interpret the response
        /// payload.
        /// </summary>
        public static async Task<ErpApiResult<object>> AddAssetMaintenanceFormAsync(int? RequestOrganizationId, DateTime? RequestDate
            , string Subject, string Detail, int? RequestOfficerId, string RequestOfficerName, int? ReceiveOfficerId, string ReceiveOfficerName, DateTime? ReceiveDate, int? RequestDivisionId)
        {
            // Declared outside the try but assigned inside it from User, so a missing User shows
            // up as a caught exception rather than before the request.
            int? CreateBy;
            // Taken with DateTime.Now before the token check, so it is the device's local clock at
            // call time, not UTC and not the server's time.
            DateTime CreateOn = DateTime.Now;

            try
            {
                await CheckTokenAndUserIdAsync();
                // Reads the shared User right after the token check; if User is null this throws
                // NullReferenceException, which the catch returns as Result -1 with that
                // exception's message, and no request is sent.
                CreateBy = User.UserId;

                // The POST body mirrors the parameters one to one, with CreateBy and CreateOn
                // added.
                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Post,
                    $"AssetMaintenanceForm/PostAssetMaintenanceForm",
                    new
                    {
                        CreateBy = CreateBy,
                        CreateOn = CreateOn,
                        RequestOrganizationId = RequestOrganizationId,
                        RequestDate = RequestDate,
                        Subject = Subject,
                        Detail = Detail,
                        RequestOfficerId = RequestOfficerId,
                        RequestOfficerName = RequestOfficerName,
                        ReceiveOfficerId = ReceiveOfficerId,
                        ReceiveOfficerName = ReceiveOfficerName,
                        ReceiveDate = ReceiveDate,
                        RequestDivisionId = RequestDivisionId
                    }
                );

                // Data in an ErpApiResult of object holds whatever Json.NET builds for an untyped
                // value, so callers that need its contents must convert it themselves.
                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// Same fields as the add call, with Id identifying the form and UpdateBy and UpdateOn in
        /// place of CreateBy and CreateOn; sent as POST to the PutAssetMaintenanceFormDetail path.
        /// </summary>
        public static async Task<ErpApiResult<object>> UpdateAssetMaintenanceFormAsync(int? Id, int? RequestOrganizationId, DateTime? RequestDate
            , string Subject, string Detail, int? RequestOfficerId, string RequestOfficerName, int? ReceiveOfficerId, string ReceiveOfficerName, DateTime? ReceiveDate, int? RequestDivisionId)
        {
            int? UpdateBy;
            // Local time taken at call start, before any await.
            DateTime UpdateOn = DateTime.Now;

            try
            {
                await CheckTokenAndUserIdAsync();
                // User is read after the token check, as in the add call; a null User ends in the
                // catch.
                UpdateBy = User.UserId;

                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Post,
                    $"AssetMaintenanceForm/PutAssetMaintenanceFormDetail",
                    new
                    {
                        UpdateBy = UpdateBy,
                        UpdateOn = UpdateOn,
                        Id = Id,
                        RequestOrganizationId = RequestOrganizationId,
                        RequestDate = RequestDate,
                        Subject = Subject,
                        Detail = Detail,
                        RequestOfficerId = RequestOfficerId,
                        RequestOfficerName = RequestOfficerName,
                        ReceiveOfficerId = ReceiveOfficerId,
                        ReceiveOfficerName = ReceiveOfficerName,
                        ReceiveDate = ReceiveDate,
                        RequestDivisionId = RequestDivisionId
                    }
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// Creates a return form. Status is not a parameter: each form created here is sent with
        /// Status 'N'. CreateBy comes from User, so a caller can set neither field.
        /// </summary>
        public static async Task<ErpApiResult<object>> AddAssetReturnFormAsync(string Code, DateTime? TransferDate, string TransferType, int? SourceOfficerId
            , string PositionName, int? SourceOrganizationId, string SourceDivisionName, string Phone, string Reason, int? DirectorId, int? ApproverId, int? OfficerId, int? HeadOfficerId)
        {
            // Fixed literal; the update method below sends the same 'N', so an update call also
            // writes it.
            string Status = "N";
            int? CreateBy;
            DateTime CreateOn = DateTime.Now;

            try
            {
                await CheckTokenAndUserIdAsync();
                // Null User throws here and is reported through the catch, before any request.
                CreateBy = User.UserId;

                // Unlike the borrow form, no Subject, borrow period or division ids are sent; the
                // source side is given by SourceOfficerId, PositionName, Phone, SourceDivisionName
                // and SourceOrganizationId.
                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Post,
                    $"AssetChangeForm/PostAssetReturnForm",
                    new
                    {
                        CreateBy = CreateBy,
                        CreateOn = CreateOn,
                        Code = Code,
                        TransferDate = TransferDate,
                        TransferType = TransferType,
                        SourceOfficerId = SourceOfficerId,
                        PositionName = PositionName,
                        Phone = Phone,
                        SourceDivisionName = SourceDivisionName,
                        SourceOrganizationId = SourceOrganizationId,
                        Reason = Reason,
                        Status = Status,
                        DirectorId = DirectorId,
                        ApproverId = ApproverId,
                        OfficerId = OfficerId,
                        HeadOfficerId = HeadOfficerId
                    }
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// Updates a return form by Id with the same fields as the add call. Id is nullable, and a
        /// null Id is sent as is, with no check here.
        /// </summary>
        public static async Task<ErpApiResult<object>> UpdateAssetReturnFormAsync(int? Id, string Code, DateTime? TransferDate
            , string TransferType, int? SourceOfficerId, string PositionName, int? SourceOrganizationId, string SourceDivisionName, string Phone, string Reason, int? DirectorId, int? ApproverId, int? OfficerId, int? HeadOfficerId)
        {
            // Same fixed 'N' as the add call, carried in the update payload too.
            string Status = "N";
            int? UpdateBy;
            DateTime UpdateOn = DateTime.Now;

            try
            {
                await CheckTokenAndUserIdAsync();
                UpdateBy = User.UserId;

                // Posted to the PutAssetReturnFormDetail path, with UpdateBy and UpdateOn in place
                // of the creation fields.
                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Post,
                    $"AssetChangeForm/PutAssetReturnFormDetail",
                    new
                    {
                        UpdateBy = UpdateBy,
                        UpdateOn = UpdateOn,
                        Id = Id,
                        Code = Code,
                        TransferDate = TransferDate,
                        TransferType = TransferType,
                        SourceOfficerId = SourceOfficerId,
                        PositionName = PositionName,
                        Phone = Phone,
                        SourceDivisionName = SourceDivisionName,
                        SourceOrganizationId = SourceOrganizationId,
                        Reason = Reason,
                        Status = Status,
                        DirectorId = DirectorId,
                        OfficerId = OfficerId,
                        HeadOfficerId = HeadOfficerId,
                        ApproverId = ApproverId
                    }
                );

                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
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
        /// Creates a borrow form. Unlike the return form, Status comes from the caller, and a
        /// Subject text is derived from TransferType before sending. The payload also carries
        /// FromDate and DueDate, and both source and target division names, division ids and
        /// organization ids.
        /// </summary>
        public static async Task<ErpApiResult<object>> AddAssetBorrowFormAsync(string Code, DateTime? TransferDate
            , string TransferType, int? SourceOfficerId, string PositionName, string Phone, string SourceDivisionName
            , int? SourceOrganizationId, string TargetDivisionName, int? TargetOrganizationId
            , string Reason, string Status, int? DirectorId, int? OfficerId, int? HeadOfficerId
            , DateTime? FromDate, DateTime? DueDate, int? ApproverId, int? SourceDivisionId, int? TargetDivisionId)
        {
            // Only the exact string 'I' selects the first of the two fixed subject texts. Any
            // other value, including null, lowercase 'i' or an empty string, selects the second;
            // for example 'I' gives the first text and 'E' gives the second.
            string Subject = TransferType == "I" ? "การเคลื่อนย้ายครุภัณฑ์ภายในสำนัก" : "การเคลื่อนย้ายครุภัณฑ์ภายนอกสำนัก";
            // Non-nullable here, unlike the int? used by the other create and update methods, so
            // this line compiles only while User.UserId converts implicitly to int.
            int CreateBy;
            // Local clock time at call start, like the other create methods.
            DateTime CreateOn = DateTime.Now;

            try
            {
                await CheckTokenAndUserIdAsync();
                // A null User throws here and is reported by the catch; no form is created.
                CreateBy = User.UserId;

                // Code is sent exactly as given; nothing here generates or checks it.
                var Result = await CoreRequestAsync(
                    HttpRequestMethod.Post,
                    $"AssetChangeForm/PostAssetBorrowForm",
                    new
                    {
                        CreateBy = CreateBy,
                        CreateOn = CreateOn,
                        Code = Code,
                        TransferDate = TransferDate,
                        TransferType = TransferType,
                        Subject = Subject,
                        SourceOfficerId = SourceOfficerId,
                        PositionName = PositionName,
                        Phone = Phone,
                        SourceDivisionName = SourceDivisionName,
                        SourceOrganizationId = SourceOrganizationId,
                        TargetDivisionName = TargetDivisionName,
                        TargetOrganizationId = TargetOrganizationId,
                        Reason = Reason,
                        Status = Status,
                        DirectorId = DirectorId,
                        OfficerId = OfficerId,
                        HeadOfficerId = HeadOfficerId,
                        ApproverId = ApproverId,
                        DueDate = DueDate,
                        FromDate = FromDate,
                        SourceDivisionId = SourceDivisionId,
                        TargetDivisionId = TargetDivisionId
                    }
                );

                // Success is decided by HTTP 200 alone; a 200 whose body reports a failure Result
                // is returned as is for the caller to inspect.
                if (Result != null && Result.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>(
                        await Result.Content.ReadAsStringAsync());
                }
                else if (Result != null && Result.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }

                // Other statuses return null, as in the other methods here.
                return null;
            }
            catch (Exception ex)
            {
                // The exception message becomes the envelope message; the exception type and stack
                // trace are not kept.
                return new ErpApiResult<object>
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }
    }

}
