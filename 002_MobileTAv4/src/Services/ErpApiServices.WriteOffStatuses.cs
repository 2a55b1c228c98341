/*
 * Wraps five asset write-off calls to the ERP backend: adding, updating and deleting items in a
 * write-off document, and fetching candidate assets and the asset status list. Each method follows
 * the same sequence. It runs CheckTokenAndUserIdAsync, and for the three item writes it also
 * requires a non-null User. It then sends the call through CoreRequestAsync with the access token
 * and turns the reply into an ErpApiResult. An OK reply is deserialized as it is; a 401 becomes
 * Result -1 with _unauthorizedMessage; any other status, or a null response, yields null; and any
 * exception yields Result -1 with the exception's message.
 */
using CloudTAAPIv4;
using MobileTAv4.Models.CyraRo;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace MobileTAv4.Services
{
    /// <summary>
    /// Service สำหรับเรียกใช้งานการทำงานในส่วน หลังบ้าน MINOZO Cloud ERP >>> API เท่านั้น
    /// </summary>
    public static partial class ErpApiServices
    {
        /// <summary>
        /// API >>> MobileTA.api/asset/PostAssetWriteOffItem <br/>
        /// เพิ่มข้อมูลรายการทรัพย์สิน
        /// </summary>
        /// <param name="AssetWriteOffId">ID ของเอกสารจำหน่าย </param>
        /// <param name="AssetWriteOffGroupId">ID ของกลุ่มรายการ ที่จะเพิ่มลงไป</param>
        /// <param name="AssetId">ID ของทรัพย์สิน เพื่อค้นหาการเป็นค่าซ้ำในระบบ</param>
        /// <remarks>
        /// บันทึก(แก้ไข) - กลุ่มรายการ
        /// </remarks>
        public static async Task<ErpApiResult<object>> AddAssetWriteOffItemAsync
            (int AssetWriteOffId, int AssetWriteOffGroupId, int[] AssetId)
        {
            // Everything below, including the token check, sits inside this try, so a failing
            // check, a network error or a bad reply body comes back as a Result -1 object rather
            // than as a thrown exception.
            try
            {
                // ตรวจสอบ token
                await CheckTokenAndUserIdAsync();

                // User is read only after the token check has run; when it is null the write is
                // refused locally with Result -1 and no request goes out, since the payload below
                // needs User.UserId.
                if (User is null)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = "User Id required."
                    };
                }

                // The whole AssetId array goes in one call, so adding several assets is a single
                // round trip; the anonymous object's property names are taken from the
                // expressions, with User.UserId projecting as UserId.
                var resp = await CoreRequestAsync(HttpRequestMethod.POST,
            $"Asset/PostAssetWriteOffItem", 
            new
            {
                AssetWriteOffId,
                AssetWriteOffGroupId,
                AssetId,
                User.UserId
            }, isAccessToken: true, isRefreshToken: false);

                // Response
                if (resp != null && resp.StatusCode == HttpStatusCode.OK)
                {
                    // The body is expected to match ErpApiResult<object>; malformed JSON throws
                    // here and is caught below, giving Result -1 with the parser's message.
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>
                                (await resp.Content.ReadAsStringAsync());
                }
                else if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    // A 401 becomes an error object instead of null, so callers can tell a
                    // rejected token apart from other failures.
                    return new ErpApiResult<object>()
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }
                else
                {
                    // Callers must null-check the result: statuses such as 400 or 500, or a null
                    // response, produce null here rather than an error object.
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Data is set to null explicitly so the caller never sees a payload alongside the
                // error message.
                return new ErpApiResult<object>()
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// API >>> MobileTA.api/asset/PutAssetWriteOffItem <br/>
        /// แก้ไขข้อมูลรายการทรัพย์สิน
        /// </summary>
        /// <param name="Id">ID ของรายการนี้</param>
        /// <param name="AssetWriteOffId">ID ของเอกสารจำหน่าย </param>
        /// <param name="AssetWriteOffGroupId">ID ของกลุ่มรายการ ที่จะเพิ่มลงไป</param>
        /// <param name="AssetId">ID ของทรัพย์สิน</param>
        /// <param name="AccountValue">มูลค่าทางบัญชี</param>
        /// <param name="CostEstimate">ค่าประเมิน</param>
        /// <param name="Price">ราคา</param>
        /// <param name="AssetStatus">สถานะทรัพย์สิน
        /// <br/> 1:ใช้งาน, 2:ชำรุดเสียหาย, 3:สูญหาย, 4:ขายทอดตลาด
        /// </param>
        /// <remarks>
        /// บันทึก(แก้ไข) - รายการ
        /// </remarks>
        public static async Task<ErpApiResult<object>> UpdateAssetWriteOffItemAsync
            (int Id, int AssetWriteOffId, int AssetWriteOffGroupId, int AssetId, double? AccountValue,
            double? CostEstimate, double? Price, int? AssetStatus)
        {
            // Same guard sequence as the add method: token check first, then the User check, then
            // the request.
            try
            {
                // ตรวจสอบ token
                await CheckTokenAndUserIdAsync();

                if (User is null)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = "User Id required."
                    };
                }

                // The verb is POST while the path names the Put operation; the item is identified
                // by Id, and an unset AccountValue, CostEstimate, Price or AssetStatus stays on
                // the payload object as a null-valued property.
                var resp = await CoreRequestAsync(HttpRequestMethod.POST,
            $"Asset/PutAssetWriteOffItem",
            new
            {
                Id,
                AssetWriteOffId,
                AssetWriteOffGroupId,
                AssetId,
                AccountValue,
                CostEstimate,
                Price,
                AssetStatus,
                User.UserId
            }, isAccessToken: true, isRefreshToken: false);

                // Response
                if (resp != null && resp.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>
                                (await resp.Content.ReadAsStringAsync());
                }
                else if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>()
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }
                else
                {
                    // As in the add method, any status other than 200 or 401 returns null, so a
                    // null result does not say which failure happened.
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<object>()
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// API >>> MobileTA.api/asset/DeleteAssetWriteOffItem <br/>
        /// ลบข้อมูลรายการทรัพย์สิน
        /// </summary>
        /// <param name="AssetWriteOffId">ID ของเอกสารจำหน่าย </param>
        /// <param name="AssetWriteOffGroupId">ID ของกลุ่มรายการ ที่จะเพิ่มลงไป</param>
        /// <param name="AssetId">ID ของทรัพย์สิน</param>
        /// <remarks>
        /// บันทึก(แก้ไข) - รายการ
        /// </remarks>
        public static async Task<ErpApiResult<object>> DeleteAssetWriteOffItemAsync
            (int AssetWriteOffId, int AssetWriteOffGroupId, int AssetId)
        {
            try
            {
                // ตรวจสอบ token
                await CheckTokenAndUserIdAsync();

                if (User is null)
                {
                    return new ErpApiResult<object>
                    {
                        Result = -1,
                        Message = "User Id required."
                    };
                }

                // Unlike the update call, the item is identified by the document, group and asset
                // ids rather than by the row Id, and only one AssetId is sent per call.
                var resp = await CoreRequestAsync(HttpRequestMethod.POST,
            $"Asset/DeleteAssetWriteOffItem",
            new
            {
                AssetWriteOffId,
                AssetWriteOffGroupId,
                AssetId,
                User.UserId
            }, isAccessToken: true, isRefreshToken: false);

                // Response
                if (resp != null && resp.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<object>>
                                (await resp.Content.ReadAsStringAsync());
                }
                else if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<object>()
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Exceptions from the token check or from parsing the reply end here as Result -1
                // with the exception text.
                return new ErpApiResult<object>()
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// API >>> MobileTA.api/asset/GetAssetListForAssetWriteOff <br/>
        /// ข้อมูลทรัพย์สิน สำหรับ จำหน่าย
        /// </summary>
        /// <param name="AssetCode">รหัสทรัพย์สิน</param>
        /// <param name="ApproveStartDate">วันที่อนุมัติ เริ่มต้น</param>
        /// <param name="ApproveEndDate">วันที่อนุมัติ สิ้นสุด</param>
        /// <param name="AssetClassId">ID ชั้นทรัพย์สิน</param>
        /// <param name="AssetTypeId">ID ประเภททรัพย์สิน</param>
        /// <param name="IsLifeEndDate">สิ้นสุดอายุการใช้งาน</param>
        /// <returns>ERPAsset</returns>
        /// <remarks>ทางบัญชี A04/การ์ดทรัพย์สิน > ค้นหาทรัพย์สิน</remarks>
        public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListForWriteOffAsync
            (string AssetCode, DateTime? ApproveStartDate, DateTime? ApproveEndDate, int? AssetClassId,
            int? AssetTypeId, string IsLifeEndDate, int? AssetWriteOffGroupId)
        {
            try
            {
                // ตรวจสอบ token
                await CheckTokenAndUserIdAsync(); //throw exception

                // This read has no User check and sends no UserId; every filter may be null, so a
                // caller can narrow the search by any combination, and IsLifeEndDate is passed
                // through as a string without checks.
                var resp = await CoreRequestAsync(HttpRequestMethod.POST,
                    $"Asset/GetAssetListForAssetWriteOff",
                    new
                    {
                        AssetCode,
                        ApproveStartDate,
                        ApproveEndDate,
                        AssetClassId,
                        AssetTypeId,
                        IsLifeEndDate,
                        AssetWriteOffGroupId
                    },
                     isAccessToken: true, isRefreshToken: false);

                if (resp != null && resp.StatusCode == HttpStatusCode.OK)
                {
                    // No filtering or paging happens on the client; Data holds the ERPAsset list
                    // exactly as the server sent it.
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>
                             (await resp.Content.ReadAsStringAsync());
                }
                else if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPAsset>>()
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }
                else
                {
                    // An unexpected status or a null response gives null here, not an empty list.
                    return null;
                }
            }
            catch (Exception ex)
            {
                return new ErpApiResult<List<ERPAsset>>()
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

        /// <summary>
        /// API >>> MobileTA.api/asset/GetAssetStatusListForAssetWriteOff
        /// </summary>
        /// <returns>id, name</returns>
        public static async Task<ErpApiResult<List<ERPStatus>>> GetAssetStatusListForAssetWriteOffAsync()
        {
            try
            {
                // ตรวจสอบ token
                await CheckTokenAndUserIdAsync(); //throw exception

                // GET with a null payload: the call takes no parameters and relies only on the
                // access token.
                var resp = await CoreRequestAsync(HttpRequestMethod.GET,
                    $"Asset/GetAssetStatusListForAssetWriteOff",
                    null,
                     isAccessToken: true, isRefreshToken: false);

                if (resp != null && resp.StatusCode == HttpStatusCode.OK)
                {
                    return JsonConvert.DeserializeObject<ErpApiResult<List<ERPStatus>>>
                             (await resp.Content.ReadAsStringAsync());
                }
                else if (resp != null && resp.StatusCode == HttpStatusCode.Unauthorized)
                {
                    return new ErpApiResult<List<ERPStatus>>()
                    {
                        Result = -1,
                        Message = _unauthorizedMessage
                    };
                }
                else
                {
                    return null;
                }
            }
            catch (Exception ex)
            {
                // Result -1 with Data null distinguishes a failed lookup from a successful reply
                // that carries an empty status list.
                return new ErpApiResult<List<ERPStatus>>()
                {
                    Result = -1,
                    Message = ex.Message,
                    Data = null
                };
            }
        }

    }
}
