/*
 * Wraps the ERP server's asset-transfer and asset write-off endpoints as static async methods on
 * the shared ErpApiServices partial class. Every method first awaits CheckTokenAndUserIdAsync,
 * then sends exactly one request through CoreRequestAsync with needCheckToken set, reading the
 * class-level User for creator, staff or uploader ids. A 200 response body is deserialized with
 * Newtonsoft.Json into ErpApiResult of the expected type, and a 401 becomes Result -1 with
 * _unauthorizedMessage. Any other status or a null response yields null, and a thrown exception
 * becomes Result -1 carrying the exception message. Callers therefore have to handle a null return
 * as well as Result -1.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using MobileTAv4.Models.CyraRo;
using CloudTAAPIv4;
using MobileTAv4.Models;
using Xamarin.Forms;
using XLabs.Ioc;
using Xamarin.Essentials;
using Geolocator = Xamarin.Essentials.Geolocation;

namespace MobileTAv4.Services
{
	public static partial class ErpApiServices
	{
		//GetAssetTransferFormTargetDirectorList
		public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTransferFormTargetDirectorList(int OrgId)
        {
			// The try also covers the token check, so a failure inside CheckTokenAndUserIdAsync
			// comes back as a Result -1 object instead of escaping to the caller.
			try
			{

				// Awaited before the request so the token and User are prepared first;
				// CoreRequestAsync is still asked to check the token itself through
				// needCheckToken.
				await CheckTokenAndUserIdAsync();
				// OrgId is an int, so interpolating it needs no escaping: OrgId 12 gives the path
				// AssetChangeForm/GetAssetTransferFormTargetDirectorList?OrgId=12, sent with no
				// body.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.GET, $"AssetChangeForm/GetAssetTransferFormTargetDirectorList?OrgId={OrgId}", null, needCheckToken: true);

				// Only a 200 is read as a body, and the JSON is expected to already have the
				// ErpApiResult shape wrapping a list of ERPActor.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<List<ERPActor>> { Result = -1, Message = _unauthorizedMessage };

				// Reached when the response is null or its status is neither 200 nor 401, for
				// example 404 or 500, so callers get null rather than an error object in those
				// cases.
				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<List<ERPActor>>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//GetAssetTransferFormDivisionList
		public static async Task<ErpApiResult<List<ERPActor>>> GetAssetTransferFormDivisionList()
		{
			// Same flow as the director list, but this request takes no parameters, so the path
			// carries no query string.
			try
			{

				await CheckTokenAndUserIdAsync();
				var _result = await CoreRequestAsync(
					CloudTAAPIv4.HttpRequestMethod.GET, //Get method
					$"AssetChangeForm/GetAssetTransferFormDivisionList",
					null,
					needCheckToken: true);

				// A 401 is reported in-band as Result -1 so a screen can show _unauthorizedMessage
				// without inspecting HTTP status codes.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<List<ERPActor>>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<List<ERPActor>> { Result = -1, Message = _unauthorizedMessage };

				// As in every method here, statuses other than 200 and 401 fall through to null.
				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<List<ERPActor>>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//AddAssetTransferAsync
		public static async Task<ErpApiResult<object>> AddAssetTransferAsync(DateTime TransferDate, string Status, string TransferType, int SourceOfficerId, int? PositionId, string PositionName, int? SourceOrganizationId, int? SourceDivisionId, string SourceDivisionName, string Phone, int TargetOrganizationId, int? TargetDivisionId, string TargetDivisionName, string Reason, int? DirectorId, int? OfficerId, int? HeadOfficerId, int? ApproverId)
		{
			// The request body is an anonymous object whose JSON property names come from the
			// parameter names, so renaming a parameter changes the field the server receives.
			try
			{

				// Runs before the body is built, so User already reflects whatever
				// CheckTokenAndUserIdAsync set up when CreatedById is read below.
				await CheckTokenAndUserIdAsync();
				// This method has no User guard, so CreatedById is sent as null when User is null;
				// CreatedOn is the device's local clock at sending time and is independent of the
				// TransferDate argument.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"AssetChangeForm/PostAssetTransferForm",
					new
					{
						TransferDate,
						Status,
						TransferType,
						SourceOfficerId,
						PositionId,
						PositionName,
						SourceOrganizationId,
						SourceDivisionId,
						SourceDivisionName,
						Phone,
						TargetOrganizationId,
						TargetDivisionId,
						TargetDivisionName,
						Reason,
						DirectorId,
						OfficerId,
						HeadOfficerId,
						ApproverId,
						CreatedById = User?.UserId,
						CreatedOn = DateTime.Now
                    },
					needCheckToken: true);

				// On success the result is typed as object, so the caller gets whatever JSON value
				// the server put in Data without a fixed shape.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				// Null here means the server answered with neither 200 nor 401.
				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//UpdateAssetTransferAsync
		public static async Task<ErpApiResult<object>> UpdateAssetTransferAsync(int Id, DateTime TransferDate, string Status, string TransferType, int SourceOfficerId, int? PositionId, string PositionName, int? SourceOrganizationId, int? SourceDivisionId, string SourceDivisionName, string Phone, int TargetOrganizationId, int? TargetDivisionId, string TargetDivisionName, string Reason, int? DirectorId, int? OfficerId, int? HeadOfficerId, int? ApproverId)
		{
			// Sends the same fields as AddAssetTransferAsync plus Id, which selects the transfer
			// form to change.
			try
			{

				await CheckTokenAndUserIdAsync();
				// Sent as a POST to the PutAssetTransferFormDetail endpoint; CreatedById and
				// CreatedOn are filled again from the current User and clock on every update call.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"AssetChangeForm/PutAssetTransferFormDetail",
					new
					{
						Id,
						TransferDate,
						Status,
						TransferType,
						SourceOfficerId,
						PositionId,
						PositionName,
						SourceOrganizationId,
						SourceDivisionId,
						SourceDivisionName,
						Phone,
						TargetOrganizationId,
						TargetDivisionId,
						TargetDivisionName,
						Reason,
						DirectorId,
						OfficerId,
						HeadOfficerId,
						ApproverId,
						CreatedById = User?.UserId,
						CreatedOn = DateTime.Now
					},
					needCheckToken: true);

				// Reads the body only after confirming 200, so an error page from the server is
				// never handed to the JSON deserializer.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Removes one asset from a transfer form by posting both ids in the body; on success Data
		/// is deserialized as a list of ERPAssetChangeFormItemData.
		/// </summary>
		public static async Task<ErpApiResult<List<ERPAssetChangeFormItemData>>> DeleteAssetTransferFormItem(int AssetChangeFormId, int AssetId)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// Both ids travel in the POST body rather than the query string, under the names
				// AssetChangeFormId and AssetId.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"AssetChangeForm/DeleteAssetTransferFormItem",
					new
					{
						AssetChangeFormId,
						AssetId
					},
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetChangeFormItemData>>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<List<ERPAssetChangeFormItemData>> { Result = -1, Message = _unauthorizedMessage };

				// A null return does not tell the caller whether the item was removed, only that
				// the server answered with an unexpected status.
				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<List<ERPAssetChangeFormItemData>>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//ต้องส่ง OrganizationId <= SourceOrganizationId
		public static async Task<ErpApiResult<List<ERPAsset>>> GetAssetListForAssetTransferForm(int AssetChangeFormId, string AssetCode, string AssetNumberGFMIS, int OrganizationId)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// Posts to the AssetRequisition controller rather than AssetChangeForm; AssetCode
				// and AssetNumberGFMIS are sent as given, so null strings reach the server as null
				// filters.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"AssetRequisition/GetAssetListForAssetTransferForm",
					new
					{
						AssetChangeFormId,
						AssetCode,
						AssetNumberGFMIS,
						OrganizationId
					},
					needCheckToken: true);

				// Data holds ERPAsset entries here, a different type from the form-item list
				// returned by the add and delete item calls.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAsset>>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<List<ERPAsset>> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<List<ERPAsset>>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Adds several assets to one form in a single request, sending AssetIds as a JSON array;
		/// on success Data is the form's item list.
		/// </summary>
		public static async Task<ErpApiResult<List<ERPAssetChangeFormItemData>>> PostAssetTransferFormItem(int AssetChangeFormId, int[] AssetIds)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// This call refuses to send without a User because StaffId is read from
				// User.UserId with no null-conditional; without the check that read would throw
				// and the catch would return the exception message instead.
				if (User == null)
				{
					// Returned before any request is made, so nothing reaches the server when User
					// is null.
					return new ErpApiResult<List<ERPAssetChangeFormItemData>>
					{
						Result = -1,
						Message = "User Id required."
					};
				}

				// StaffId is taken from the logged-in User rather than from a parameter, so the
				// items are always recorded against the current user.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"AssetChangeForm/PostAssetTransferFormItem",
					new
					{
						AssetChangeFormId,
						AssetIds,
						StaffId = User.UserId
					},
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetChangeFormItemData>>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<List<ERPAssetChangeFormItemData>> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<List<ERPAssetChangeFormItemData>>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/*WRITE OFF*/

		public static async Task<ErpApiResult<List<ERPAssetWriteOff>>> GetAssetWriteOffListAsync(int? BudgetYear, string Code, DateTime? WriteOffFromDate, DateTime? WriteOffToDate, string Type, string Status)
		{
			// Lists write-off forms matching the given filters; all six travel in the POST body,
			// and nullable ones such as BudgetYear or WriteOffFromDate are sent as null when the
			// caller leaves them unset.
			try
			{

				await CheckTokenAndUserIdAsync();
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"Asset/GetAssetWriteOffList",
					new
					{
						BudgetYear,
						Code,
						WriteOffFromDate,
						WriteOffToDate,
						Type,
						Status
					},
					needCheckToken: true);

				// Data is a list of ERPAssetWriteOff on success.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<List<ERPAssetWriteOff>>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<List<ERPAssetWriteOff>> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<List<ERPAssetWriteOff>>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Fetches a single write-off record by Id through the query string, returning one
		/// ERPAssetWriteOff rather than a list.
		/// </summary>
		public static async Task<ErpApiResult<ERPAssetWriteOff>> GetAssetWriteOffDetailAsync(int Id)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// Uses GET with a null body, so Id is the only input the server sees.
				var _result = await CoreRequestAsync(
					CloudTAAPIv4.HttpRequestMethod.GET, //Get method
					$"Asset/GetAssetWriteOffDetail?Id={Id}",
					null,
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetWriteOff>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<ERPAssetWriteOff> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<ERPAssetWriteOff>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Creates a write-off form; StatusName and TypeName are sent alongside Status and Type, so
		/// the caller supplies both the code and its display text.
		/// </summary>
		public static async Task<ErpApiResult<object>> AddAssetWriteOffAsync(string Code, DateTime WriteOffDate, string Status, string StatusName, string Type, string TypeName, string ReferenceDocument, DateTime? ReferenceDate, string Description)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// ReferenceDate is nullable and passed through unchanged, while WriteOffDate is
				// required by the signature.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"Asset/PostAssetWriteOff",
					new
					{
						Code,
						WriteOffDate,
						Status,
						StatusName,
						Type,
						TypeName,
						ReferenceDocument,
						ReferenceDate,
						Description,
						CreatedById = User?.UserId,
						CreatedOn = DateTime.Now
					},
					needCheckToken: true);

				// The created record, if the server returns one, arrives untyped as object in
				// Data.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Sends the same body as AddAssetWriteOffAsync plus Id, which picks the write-off form to
		/// update.
		/// </summary>
		public static async Task<ErpApiResult<object>> UpdateAssetWriteOffAsync(int Id, string Code, DateTime WriteOffDate, string Status, string StatusName, string Type, string TypeName, string ReferenceDocument, DateTime? ReferenceDate, string Description)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// Posted to PutAssetWriteOffDetail; CreatedById and CreatedOn are recomputed from
				// the current User and clock on each update, and CreatedById is null when User is
				// null since this method has no guard.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"Asset/PutAssetWriteOffDetail",
					new
					{
						Id,
						Code,
						WriteOffDate,
						Status,
						StatusName,
						Type,
						TypeName,
						ReferenceDocument,
						ReferenceDate,
						Description,
						CreatedById = User?.UserId,
						CreatedOn = DateTime.Now
					},
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//Write off item group
		//GetAssetWriteOffGroupDetail
		public static async Task<ErpApiResult<ERPAssetWriteOffGroupData>> GetAssetWriteOffGroupDetailAsync(int Id)
		{
			// Loads one write-off group by Id; Data is a single ERPAssetWriteOffGroupData.
			try
			{

				await CheckTokenAndUserIdAsync();
				// GET with the Id in the query string and no body, the same pattern as the
				// write-off detail call.
				var _result = await CoreRequestAsync(
					CloudTAAPIv4.HttpRequestMethod.GET, //Get method
					$"Asset/GetAssetWriteOffGroupDetail?Id={Id}",
					null,
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetWriteOffGroupData>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<ERPAssetWriteOffGroupData> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<ERPAssetWriteOffGroupData>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Loads one write-off group item by its Id; Data is a single
		/// ERPAssetWriteOffGroupItemData.
		/// </summary>
		public static async Task<ErpApiResult<ERPAssetWriteOffGroupItemData>> GetAssetWriteOffItemDetailAsync(int Id)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// The Id here identifies an item, not a group, even though the result type is
				// named after groups.
				var _result = await CoreRequestAsync(
					CloudTAAPIv4.HttpRequestMethod.GET, //Get method
					$"Asset/GetAssetWriteOffItemDetail?Id={Id}",
					null,
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetWriteOffGroupItemData>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<ERPAssetWriteOffGroupItemData> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<ERPAssetWriteOffGroupItemData>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Creates a group under the write-off form given by AssetWriteOffId, with optional bidder,
		/// supplier and price fields.
		/// </summary>
		public static async Task<ErpApiResult<object>> AddAssetWriteOffGroupAsync(int AssetWriteOffId, string GroupName, int? AssetWriteOffBidderId, int? SupplierId, string SupplierName, double? TotalCostEstimate, double? TotalBidPrice, string BidPriceType)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// Guard needed because the body below reads User.UserId directly; returning early
				// keeps a null User from reaching the server or raising an exception.
				if (User == null)
				{
					return new ErpApiResult<object>
					{
						Result = -1,
						Message = "User Id required."
					};
				}

				// User.UserId is projected under the name UserId and repeated as CreatedById, so
				// both fields carry the same id from the current User.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"Asset/PostAssetWriteOffGroup",
					new
					{
						User.UserId,
						AssetWriteOffId,
						GroupName,
						AssetWriteOffBidderId,
						SupplierId,
						SupplierName,
						TotalCostEstimate,
						TotalBidPrice,
						BidPriceType,
						CreatedById = User?.UserId,
						CreatedOn = DateTime.Now
					},
					needCheckToken: true);

				// On success the server's reply is deserialized untyped, so any new group id would
				// have to be read from Data as a raw object.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Updates a group; Id is nullable and is sent as given, and TotalCostEstimate and
		/// TotalBidPrice are doubles passed through unchanged.
		/// </summary>
		public static async Task<ErpApiResult<object>> UpdateAssetWriteOffGroupAsync(int? Id, int AssetWriteOffId, string GroupName, int? AssetWriteOffBidderId, int? SupplierId, string SupplierName, double? TotalCostEstimate, double? TotalBidPrice, string BidPriceType)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				// Same User guard as the add call, since the body again dereferences User.UserId.
				if (User == null)
				{
					return new ErpApiResult<object>
					{
						Result = -1,
						Message = "User Id required."
					};
				}

				// Posted to PutAssetWriteOffGroup with the same fields as the add call plus Id,
				// and CreatedOn is refreshed to the current local time.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"Asset/PutAssetWriteOffGroup",
					new
					{
						Id,
						User.UserId,
						AssetWriteOffId,
						GroupName,
						AssetWriteOffBidderId,
						SupplierId,
						SupplierName,
						TotalCostEstimate,
						TotalBidPrice,
						BidPriceType,
						CreatedById = User?.UserId,
						CreatedOn = DateTime.Now
					},
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		/// <summary>
		/// Deletes a group through a GET with the Id in the query string, so no body is sent.
		/// </summary>
		public static async Task<ErpApiResult<object>> DeleteAssetWriteOffGroupAsync(int Id)
		{
			try
			{

				await CheckTokenAndUserIdAsync();
				var _result = await CoreRequestAsync(
					CloudTAAPIv4.HttpRequestMethod.GET, //Get method
					$"Asset/DeleteAssetWriteOffGroup?Id={Id}",
					null,
					needCheckToken: true);

				// The success result is untyped; a Result -1 only signals that the server answered
				// 401 or the call threw.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//GetAssetWriteOffAttachFile
		public static async Task<ErpApiResult<ERPAssetAttachmentData>> GetAssetWriteOffAttachFileAsync(int AttachFileId)
		{
			// Fetches one attachment by its own AttachFileId; Data is a single
			// ERPAssetAttachmentData.
			try
			{
				await CheckTokenAndUserIdAsync();
				// Only AttachFileId is sent, so the write-off form the file belongs to is not part
				// of this request.
				var _result = await CoreRequestAsync(
					CloudTAAPIv4.HttpRequestMethod.GET, //Get method
					$"Asset/GetAssetWriteOffAttachFile?AttachFileId={AttachFileId}",
					null,
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<ERPAssetAttachmentData>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<ERPAssetAttachmentData> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<ERPAssetAttachmentData>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//PostAssetWriteOffAttachFile
		public static async Task<ErpApiResult<object>> AddAssetWriteOffAttachFileAsync(int AssetWriteOffId, string FileData, string FileName, string Extension, int FileSize)
		{
			// FileData is posted as the string given, and FileSize is supplied by the caller
			// rather than computed from FileData here.
			try
			{

				await CheckTokenAndUserIdAsync();
				// The uploader id is read from User.UserId without a null-conditional, so the
				// upload is refused when no User is set.
				if (User == null)
				{
					return new ErpApiResult<object>
					{
						Result = -1,
						Message = "User Id required."
					};
				}

				// The uploader is sent under the name UserId, with no CreatedById or CreatedOn
				// fields as the form calls have.
				var _result = await CoreRequestAsync(CloudTAAPIv4.HttpRequestMethod.POST, $"Asset/PostAssetWriteOffAttachFile",
					new
					{
						AssetWriteOffId,
						FileData,
						FileName,
						Extension,
						FileSize,
						User.UserId
					},
					needCheckToken: true);

				// The file content makes this the largest body in this class, but the response is
				// handled exactly like the other calls.
				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
				return new ErpApiResult<object>
				{
					Result = -1,
					Message = ex.Message,
					Data = null
				};
			}
		}

		//DeleteAssetWriteOffAttachFile
		public static async Task<ErpApiResult<object>> DeleteAssetWriteOffAttachFileAsync(int AttachFileId)
		{
			try
			{
				await CheckTokenAndUserIdAsync();
				// Deletes an attachment through a GET with AttachFileId in the query string; a
				// null return leaves it unknown whether the file was removed.
				var _result = await CoreRequestAsync(
					CloudTAAPIv4.HttpRequestMethod.GET, //Get method
					$"Asset/DeleteAssetWriteOffAttachFile?AttachFileId={AttachFileId}",
					null,
					needCheckToken: true);

				if (_result != null && _result.StatusCode == HttpStatusCode.OK)
					return JsonConvert.DeserializeObject<ErpApiResult<object>>(await _result.Content.ReadAsStringAsync());
				else if (_result != null && _result.StatusCode == HttpStatusCode.Unauthorized)
					return new ErpApiResult<object> { Result = -1, Message = _unauthorizedMessage };

				// Null is returned for any status other than 200 and 401, matching every other
				// method in this class.
				return null;
			}
			catch (Exception ex)
			{
				//เมื่อเกิด error ให้ส่ง result -1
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
