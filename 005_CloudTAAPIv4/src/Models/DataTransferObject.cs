/*
 * Defines the request, response and view shapes exchanged with the API: preset locations and their
 * employee and organization links, user profiles with mobile and menu settings, projects, roles,
 * settings, tenant signup, statistics and time entries. Most classes are plain property bags with
 * no behaviour. The few computed members build display strings or flags from stored fields, so
 * nothing extra has to be kept in sync. The response wrappers combine an HTTP status with a
 * numeric result code in their IsSuccess checks. DisplayMenu, SettingQueryDTO and
 * InitSettingShiftDTO set default values that hold until a caller assigns something else.
 */
#region using statement


using System;
using System.Collections.Generic;
using System.Net;
using System.Linq;

#endregion using statement

namespace CloudTAAPIv4.Models
{
	/// <summary>
	/// PresetLocationViewDTO
	/// </summary>
	public class PresetLocationViewDTO
	{
		public int id { get; set; }

		public string name { get; set; }

		/// <summary>
		/// Nullable on purpose: null means the location has no type, and hasType reports exactly
		/// that.
		/// </summary>
		public int? locationTypeId { get; set; }

		public string locationTypeName { get; set; }

		public double latitude { get; set; }

		public double longitude { get; set; }

		/// <summary>
		/// No range is checked here, so a zero or negative radius passes through unchanged.
		/// </summary>
		public double radius { get; set; }

		public string location { get; set; }

		public string timeZoneId { get; set; }

		public string timeZoneName { get; set; }

		public bool isActive { get; set; }

		public bool publicAccess { get; set; }

		public double offset { get; set; }

		public double dstOffset { get; set; }

		/// <summary>
		/// Nothing in this class initializes the collection, so a reader must allow for null as
		/// well as for an empty sequence.
		/// </summary>
		public IEnumerable<PresetLocationEmployeeViewDTO> presetEmployees { get; set; }

		public IEnumerable<PresetLocationOrganizationViewDTO> presetOraganizations { get; set; }

		/// <summary>
		/// Computed from locationTypeId on each read, so it can never disagree with it. A type id
		/// of 0 still counts as having a type; only null gives false.
		/// </summary>
		public bool hasType => locationTypeId != null;

	}
	/// <summary>
	/// One employee linked to a preset location; presetLocationId points back to the owning
	/// PresetLocationViewDTO.id.
	/// </summary>
	public class PresetLocationEmployeeViewDTO
	{
		public int presetLocationId { get; set; }

		public string employeeId { get; set; }

		public string firstName { get; set; }

		public string lastName { get; set; }

		public string position { get; set; }

		public string localfirstname { get; set; }

		public string locallastname { get; set; }

		/// <summary>
		/// A non-nullable byte, unlike ProfileViewDTO.gender, so a missing value reads as 0 rather
		/// than null.
		/// </summary>
		public byte gender { get; set; }

		public bool hasPicture { get; set; }

		public IEnumerable<EmployeeOrganizationDetail> organizations { get; set; }
	}

	/// <summary>
	/// One organization linked to a preset location, with a flag saying whether its
	/// sub-organizations are covered as well.
	/// </summary>
	public class PresetLocationOrganizationViewDTO
	{
		public int organizationId { get; set; }

		public string organizationCode { get; set; }

		public string organizationName { get; set; }

		public int presetLocationId { get; set; }

		public bool includeSubOrganization { get; set; }

		/// <summary>
		/// The code is shown in brackets only when it is non-empty. Code "HR" with name "Human
		/// Resources" gives "[HR] Human Resources"; a null or "" code gives just the name, which
		/// may itself be null. A whitespace-only code such as " " still counts as present and gives
		/// "[ ] Human Resources".
		/// </summary>
		public string FullName
		{
			get
			{
				if (!string.IsNullOrEmpty(organizationCode))
				{
					return string.Format("[{0}] {1}", this.organizationCode, this.organizationName);
				}

				return this.organizationName;
			}
		}
	}

	/// <summary>
	/// Carries the same fields as PresetLocationEditDTO except id, which only the edit shape has.
	/// </summary>
	public class PresetLocationAddDTO
	{
		public string name { get; set; }

		public double latitude { get; set; }

		public double longitude { get; set; }

		public double radius { get; set; }

		public string location { get; set; }

		public string timeZoneId { get; set; }

		public bool isActive { get; set; }

		public bool publicAccess { get; set; }

		public int? locationTypeId { get; set; }
	}

	/// <summary>
	/// id selects the existing location; the other fields hold its new values.
	/// </summary>
	public class PresetLocationEditDTO
	{
		public int id { get; set; }

		public string name { get; set; }

		public double latitude { get; set; }

		public double longitude { get; set; }

		public double radius { get; set; }

		public string location { get; set; }

		public string timeZoneId { get; set; }

		public bool isActive { get; set; }

		public bool publicAccess { get; set; }

		public int? locationTypeId { get; set; }
	}

	/// <summary>
	/// Links a single employee to a single preset location by their ids.
	/// </summary>
	public class EmployeePresetLocationAddDTO
	{
		public string employeeId { get; set; }

		public int presetLocationId { get; set; }
	}

	/// <summary>
	/// Holds the same three fields as UpdateOrganizationPresetLocationDTO; the two stay separate
	/// types so each operation keeps its own shape.
	/// </summary>
	public class AddOrganizationPresetLocationDTO
	{
		public int organizationId { get; set; }

		public int presetLocationId { get; set; }

		public bool includeSubOrganization { get; set; }
	}

	public class UpdateOrganizationPresetLocationDTO
	{
		public int organizationId { get; set; }

		public int presetLocationId { get; set; }

		public bool includeSubOrganization { get; set; }

	}

	/// <summary>
	/// ProfileViewDTO
	/// </summary>
	public class ProfileViewDTO
	{
		public string employeeId { get; set; }

		public string userName { get; set; }

		public string firstName { get; set; }

		public string lastName { get; set; }

		public string localFirstName { get; set; }

		public string localLastName { get; set; }

		public string displayFirstName { get; set; }

		public string displayLastName { get; set; }

		/// <summary>
		/// Nullable, so a profile may have no organization; organizationName is then free to be
		/// null too.
		/// </summary>
		public int? organizationId { get; set; }

		public string organizationName { get; set; }

		public string companyCode { get; set; }

		public string companyName { get; set; }

		public string position { get; set; }

		/// <summary>
		/// Nullable here, unlike the byte gender on PresetLocationEmployeeViewDTO, so "not set"
		/// differs from 0.
		/// </summary>
		public byte? gender { get; set; }

		public DateTime? startWorkingDate { get; set; }

		public DateTime? endWorkingDate { get; set; }

		public string email { get; set; }

		public string mobileNo { get; set; }

		public bool isActive { get; set; }

		public bool isAgent { get; set; }

		public bool isLeader { get; set; }

		public bool isApprover1 { get; set; }

		public string remark { get; set; }

		public string picture { get; set; }

		public string personId { get; set; }

		public string profileFaceId { get; set; }

		public string preferLanguage { get; set; }

		public bool isAdminFirstLogin { get; set; }

		public DateTimeOffset? lastPictureUpdateTime { get; set; }

		/// <summary>
		/// Nothing here initializes the list, so it may be null.
		/// </summary>
		public List<string> roles { get; set; }

		/// <summary>
		/// string.Format prints a null argument as empty, so the result always has the middle
		/// space. For example, "Ann" with a null last name gives "Ann " with a trailing space, and
		/// two nulls give " ". The two name properties below follow the same rule.
		/// </summary>
		public string fullname => string.Format("{0} {1}", this.firstName, this.lastName);

		public string localFullname => string.Format("{0} {1}", this.localFirstName, this.localLastName);

		public string displayFullname => string.Format("{0} {1}", this.displayFirstName, this.displayLastName);

		/// <summary>
		/// May be null. The shortcut flags below handle that case, so callers can read them without
		/// checking first.
		/// </summary>
		public MobileSettings mobileSettings { get; set; }

		public MoveShiftSettings moveShiftSettings { get; set; }

		public DisplayMenu displayMenu { get; set; }

		/// <summary>
		/// Each shortcut falls back to false when mobileSettings is null and otherwise mirrors the
		/// matching MobileSettings flag. Only seven flags are mirrored: useProjectFor*,
		/// enableAttendanceNoti, inputClockingTemperature and homePage must be read through
		/// mobileSettings directly.
		/// </summary>
		public bool enableMobileApp => mobileSettings == null ? false : mobileSettings.enableMobileApp;

		public bool useGPS => mobileSettings == null ? false : mobileSettings.useGPS;

		public bool useWiFi => mobileSettings == null ? false : mobileSettings.useWiFi;

		public bool useBLE => mobileSettings == null ? false : mobileSettings.useBLE;

		public bool useQRCode => mobileSettings == null ? false : mobileSettings.useQRCode;

		public bool allowOvertime => mobileSettings == null ? false : mobileSettings.allowOvertime;

		public bool allowSelfEntry => mobileSettings == null ? false : mobileSettings.allowSelfEntry;

		/// <summary>
		/// The null-conditional gives null, not an empty string, when mobileSettings is missing.
		/// </summary>
		public string endPoint => mobileSettings?.endPoint;
	}
	/// <summary>
	/// Per-user mobile feature switches; ProfileViewDTO exposes a subset of them as null-safe
	/// shortcuts.
	/// </summary>
	public class MobileSettings
	{
		public bool enableMobileApp { get; set; }

		public bool useGPS { get; set; }

		public bool useBLE { get; set; }

		public bool useWiFi { get; set; }

		public bool useQRCode { get; set; }

		public bool useProjectForOnsite { get; set; }

		public bool useProjectForOT { get; set; }

		public bool useProjectForClocking { get; set; }


		public bool allowOvertime { get; set; }

		public bool allowSelfEntry { get; set; }

		public bool enableAttendanceNoti { get; set; }

		public bool inputClockingTemperature { get; set; }

		public string endPoint { get; set; }
		public string homePage { get; set; }
		/// <summary>
		/// Nothing here checks that homePage is one of these entries.
		/// </summary>
		public IEnumerable<string> homePageSelection { get; set; }
	}
	public class PreferLanguageUpdateDTO
    {
		public string preferLanguage { get; set; }

	}
	/// <summary>
	/// Uses PascalCase names, unlike most classes here, so name-based mapping sees different keys
	/// than for the camelCase shapes.
	/// </summary>
	public class MoveShiftSettings
	{
		public bool AllowMoveShiftRequest { get; set; }

		public bool DayOffSwitch { get; set; }

		public bool ChangeShift { get; set; }
	}

	/// <summary>
	/// Every menu flag starts as true except Officer, so a fresh instance shows all eight other
	/// menus. The flags are nullable, so null can still be assigned, and readers must decide what
	/// null means themselves.
	/// </summary>
	public class DisplayMenu
    {
		public bool? ManagerAssignShift { get; set; } = true;

		public bool? Request { get; set; } = true;

		public bool? ManageRequest { get; set; } = true;

		public bool? PersonalReports { get; set; } = true;

		public bool? ManagerReports { get; set; } = true;

		public bool? HRReports { get; set; } = true;

		public bool? ExportTimeAttendanceHistory { get; set; } = true;

		/// <summary>
		/// The only flag that defaults to hidden.
		/// </summary>
		public bool? Officer { get; set; } = false;

		public bool? Project { get; set; } = true;
	}
	/// <summary>
	/// ProjectAddDTO
	/// </summary>
	public class ProjectAddDTO
	{
		/// <summary>
		/// Base of a chain (Add, then Edit adding id, then View adding audit fields), so a view
		/// object can be passed wherever an edit or add shape is expected.
		/// </summary>
		public string projectCode { get; set; }

		public string projectName { get; set; }

		public bool isActive { get; set; }
	}

	/// <summary>
	/// ProjectEditDTO
	/// </summary>
	public class ProjectEditDTO : ProjectAddDTO
	{
		public int id { get; set; }
	}

	/// <summary>
	/// ProjectViewDTO
	/// </summary>
	public class ProjectViewDTO : ProjectEditDTO
	{
		public string createdUser { get; set; }

		public DateTimeOffset createdTime { get; set; }

		public string updatedUser { get; set; }

		public DateTimeOffset updatedTime { get; set; }
	}
	/// <summary>
	/// Envelope for an API reply: a numeric code, a message, optional item, error and data
	/// payloads, and paging.
	/// </summary>
	public class ReturnResultDTO
    {
		/// <summary>
		/// Kept in a private field behind methods rather than a property, so reflective serializers
		/// that map public properties by default leave it out.
		/// </summary>
		private int _statusCode;

		public int returnCode { get; set; }

		public string returnMessage { get; set; }

		public object returnItem { get; set; }

		public object returnError { get; set; }

		public Paging paging { get; set; }

		public object data { get; set; }

		public int GetStatusCode()
        {
			return _statusCode;
        }

		public void SetStatusCode(int value)
        {
            _statusCode = value;
        }

		/// <summary>
		/// Both flags read returnCode alone, so a default code of 0 makes each of them false.
		/// </summary>
		public bool IsTokenInvalid => returnCode == 803;

		/// <summary>
		/// Covers the closed range 101 to 107; 100 and 108 both give false.
		/// </summary>
		public bool IsAuthenDataInvalid => returnCode == 101
											|| returnCode == 102
											|| returnCode == 103
											|| returnCode == 104
											|| returnCode == 105
											|| returnCode == 106
											|| returnCode == 107;

	}

	/// <summary>
	/// totalPages is stored, not derived from totalItems and pageSize, so its consistency depends
	/// on whoever fills it.
	/// </summary>
	public class Paging
	{
		public int totalItems { get; set; }
		public int totalPages { get; set; }
		public int pageSize { get; set; }
		public int pageIndex { get; set; }
	}
	public class SingleResultDTO<T>
	{
		public HttpStatusCode HttpStatusCode { get; set; }

		/// <summary>
		/// Needs HTTP 200 and a result code of 0 or 223. OK with 223 gives true, while 201 Created
		/// with code 0 gives false because the status must be exactly OK.
		/// </summary>
		public bool IsSuccess => HttpStatusCode == global::System.Net.HttpStatusCode.OK
							&& (ResultCode == 0 || ResultCode == 223);

		/// <summary>
		/// Set independently; it is not derived from HttpStatusCode or ResultCode.
		/// </summary>
		public bool NeedReAuthenticated { get; set; }

		public int ResultCode { get; set; }

		public string ResultMessage { get; set; }

		public T ResultData { get; set; }

		public object ResultItem { get; set; }

		public object ResultError { get; set; }

		public Paging Paging { get; set; }

	}

	public class SingleResultListDTO<T>
	{
		public HttpStatusCode HttpStatusCode { get; set; }

		/// <summary>
		/// Stricter than SingleResultDTO: only result code 0 counts as success here, so 223 gives
		/// false.
		/// </summary>
		public bool IsSuccess => HttpStatusCode == global::System.Net.HttpStatusCode.OK
								&& ResultCode == 0;

		public bool NeedReAuthenticated { get; set; }

		public int ResultCode { get; set; }

		public string ResultMessage { get; set; }

		/// <summary>
		/// May be null even when IsSuccess is true; nothing here initializes it.
		/// </summary>
		public List<T> ResultDatas { get; set; }

		public object ResultItem { get; set; }

		public object ResultError { get; set; }

		public Paging Paging { get; set; }

	}

	public class ArrayResultDTO<T>
	{
		public HttpStatusCode HttpStatusCode { get; set; }
		/// <summary>
		/// The conditional operator binds last, so the test is (OK and list non-null and
		/// non-empty). If that holds, every item must have ResultCode 0; otherwise the result is
		/// just whether the status is OK. So OK with a null or empty list gives true, OK with item
		/// codes [0, 0] gives true, OK with [0, 5] gives false, and any non-OK status gives false.
		/// </summary>
		public bool IsSuccess => HttpStatusCode == global::System.Net.HttpStatusCode.OK && ResultList != null && ResultList.Count > 0 ? ResultList.All(x => x.ResultCode == 0) : HttpStatusCode == global::System.Net.HttpStatusCode.OK;

		public string OuterMessage { get; set; }

		public bool NeedReAuthenticated { get; set; }

		public List<ArrayResultItem<T>> ResultList { get; set; }

	}

	/// <summary>
	/// Per-item outcome inside ArrayResultDTO; its ResultCode feeds the all-zero check in
	/// IsSuccess.
	/// </summary>
	public class ArrayResultItem<T>
	{
		public int ResultCode { get; set; }

		public string ResultMessage { get; set; }

		public T ResultData { get; set; }
		public object ResultItem { get; set; }

		public object ResultError { get; set; }
	}
	/// <summary>
	/// Raw HTTP status and body text, held before any parsing into the typed wrappers above.
	/// </summary>
	public class RequestResult
	{
		public HttpStatusCode StatusCode { get; set; }
		public string ContentString { get; set; }
	}
	/// <summary>
	/// RoleViewDTO
	/// </summary>
	public class RoleViewDTO
	{
		/// <summary>
		/// Role ids are strings here, while most other entities in this file use int ids.
		/// </summary>
		public string id { get; set; }

		public string roleName { get; set; }

		public string description { get; set; }

		public string createdUser { get; set; }

		public DateTimeOffset createdTime { get; set; }

		public string updatedUser { get; set; }

		public DateTimeOffset updatedTime { get; set; }
	}

	/// <summary>
	/// RoleAddDTO
	/// </summary>
	public class RoleAddDTO
	{
		public string roleName { get; set; }

		public string description { get; set; }
	}

	/// <summary>
	/// RoleUpdateDTO
	/// </summary>
	public class RoleUpdateDTO
	{
		public string id { get; set; }

		public string roleName { get; set; }

		public string description { get; set; }
	}

	/// <summary>
	/// Carries only the role name.
	/// </summary>
	public class RoleClaimAddDTO
	{
		public string roleName { get; set; }
	}

	/// <summary>
	/// RoleAccessViewDTO
	/// </summary>
	public class RoleAccessViewDTO
	{
		public string roleName { get; set; }

		public string access { get; set; }
	}

	/// <summary>
	/// UserInRolesViewDTO
	/// </summary>
	public class UserInRolesViewDTO
	{
		public string id { get; set; }

		public string userName { get; set; }
	}

	/// <summary>
	/// UserInRolesAddDTO
	/// </summary>
	public class UserInRolesAddDTO
	{
		public string userName { get; set; }

		public string roleName { get; set; }
	}

	/// <summary>
	/// UserInRolesDeleteDTO
	/// </summary>
	public class UserInRolesDeleteDTO
	{
		public string userName { get; set; }

		public string roleName { get; set; }
	}
	/// <summary>
	/// ServerTimeViewDTO
	/// </summary>
	public class ServerTimeViewDTO
	{
		/// <summary>
		/// Each instant appears twice: as a DateTimeOffset, and as a plain DateTime that carries no
		/// offset information.
		/// </summary>
		public DateTimeOffset localTime { get; set; }

		public DateTimeOffset utcTime { get; set; }

		public DateTime localTimeNonOffset { get; set; }

		public DateTime utcTimeNonOffset { get; set; }
	}
	/// <summary>
	/// SettingQueryDTO
	/// </summary>
	public class SettingQueryDTO
	{
		/// <summary>
		/// Defaults to true, while the three level filters default to null, so an unfilled query
		/// has no level restriction set.
		/// </summary>
		public bool allItems { get; set; } = true;

		public bool? EmployeeLevel { get; set; }

		public bool? OrganizationLevel { get; set; }

		public bool? TenantLevel { get; set; }

		public string Key { get; set; }
	}
	/// <summary>
	/// Settings
	/// </summary>
	public class Settings
	{
		public int id { get; set; }

		public string key { get; set; }

		public string description { get; set; }

		public string localDescription { get; set; }

		/// <summary>
		/// A byte here but an int in SettingsAdd and SettingsEdit, so values above 255 fit the
		/// input shapes but not this one.
		/// </summary>
		public byte type { get; set; }

		public string defaultValue { get; set; }

		/// <summary>
		/// Limits are kept as strings, because the value type varies with type; nothing here parses
		/// or compares them.
		/// </summary>
		public string min { get; set; }

		public string max { get; set; }

		/// <summary>
		/// A list of objects here, but a single string in SettingsAdd and SettingsEdit.
		/// </summary>
		public List<object> selection { get; set; }

		/// <summary>
		/// This view has organizationLevel, which SettingsAdd and SettingsEdit lack.
		/// </summary>
		public bool employeeLevel { get; set; }

		public bool organizationLevel { get; set; }

		public bool tenantLevel { get; set; }

		public bool systemOnly { get; set; }

		public bool selfEditable { get; set; }

		public int displayOrder { get; set; }

		public string createdUser { get; set; }

		public DateTimeOffset createdTime { get; set; }

		public string updatedUser { get; set; }

		public DateTimeOffset updatedTime { get; set; }
	}
	/// <summary>
	/// SettingsAdd
	/// </summary>
	public class SettingsAdd
	{
		public string key { get; set; }

		public string description { get; set; }

		public int type { get; set; }

		public string defaultValue { get; set; }

		public string min { get; set; }

		public string max { get; set; }

		public string selection { get; set; }

		public bool employeeLevel { get; set; }

		public bool tenantLevel { get; set; }

		public bool systemOnly { get; set; }

		public bool selfEditable { get; set; }
	}
	/// <summary>
	/// Same shape as SettingOrder; the two types are interchangeable field for field.
	/// </summary>
	public class SettingOrderDTO
	{
		public int id { get; set; }

		public int displayOrder { get; set; }
	}
	/// <summary>
	/// SettingsEdit
	/// </summary>
	public class SettingsEdit
	{
		public int id { get; set; }

		public string key { get; set; }

		public string description { get; set; }

		public int type { get; set; }

		public string defaultValue { get; set; }

		public string min { get; set; }

		public string max { get; set; }

		public string selection { get; set; }

		public bool employeeLevel { get; set; }

		public bool tenantLevel { get; set; }

		public bool systemOnly { get; set; }

		public bool selfEditable { get; set; }
	}
	/// <summary>
	/// EmployeeSettingGetListDTO
	/// </summary>
	public class EmployeeSettingGetListDTO
	{
		/// <summary>
		/// An array, so one query can cover many employees for a single key.
		/// </summary>
		public string[] employeeId { get; set; }

		public string key { get; set; }
	}

	/// <summary>
	/// EmployeeSettingGetBooleanDTO
	/// </summary>
	public class EmployeeSettingGetBooleanDTO
	{
		public string[] employeeId { get; set; }

		public string settingKey { get; set; }

		/// <summary>
		/// Nullable, so it can be left unset as well as set to true or false.
		/// </summary>
		public bool? settingValue { get; set; }
	}
	/// <summary>
	/// EmployeeSettingCheckBooleanDTO
	/// </summary>
	public class EmployeeSettingCheckBooleanDTO
	{
		public string settingKey { get; set; }

		public bool value { get; set; }
	}

	/// <summary>
	/// EmployeeSettingFilterDTO
	/// </summary>
	public class EmployeeSettingFilterDTO : EmployeeFilterConditionDTO
	{
		/// <summary>
		/// setting filtering condition:
		///  + key: that shoud be fullilled
		/// + useDefault: is employee setting use company default setting 
		/// + value: that should be matched
		/// </summary>
		public EmployeeSettingCondition settings;
	}
	/// <summary>
	/// The flags and value are optional filter parts: useDefault is nullable and value is a string
	/// for every setting type.
	/// </summary>
	public class EmployeeSettingCondition
	{
		public string key { get; set; }

		public bool? useDefault { get; set; }

		public string value { get; set; }
	}

	public class SettingOrder
	{
		public int id { get; set; }
		public int displayOrder { get; set; }
	}

	/// <summary>
	/// Here useDefault is a plain bool, so it always carries true or false, unlike the nullable
	/// flag in EmployeeSettingCondition.
	/// </summary>
	public class EmployeeSettingUpdateByKeyDTO
	{
		public string employeeId { get; set; }

		public string key { get; set; }

		public string value { get; set; }

		public bool useDefault { get; set; }
	}

	/// <summary>
	/// With no assignments the defaults give a 9-hour working span (9:00 to 18:00) containing a
	/// 1-hour break (12:00 to 13:00).
	/// </summary>
	public class InitSettingShiftDTO
	{

		public string timezoneId { get; set; }

		public double latitude { get; set; }

		public double longitude { get; set; }

		public TimeSpan workingStartTime { get; set; } = TimeSpan.FromHours(9);

		public TimeSpan workingEndTime { get; set; } = TimeSpan.FromHours(18);

		/// <summary>
		/// The break times are nullable while the working times are not, but they still start with
		/// values until a caller sets them to null.
		/// </summary>
		public TimeSpan? breakStartTime { get; set; } = TimeSpan.FromHours(12);

		public TimeSpan? breakEndTime { get; set; } = TimeSpan.FromHours(13);

		/// <summary>
		/// Each instance gets its own five-element array from the initializer, so changing one
		/// instance's days does not affect another.
		/// </summary>
		public int[] workingDayOfWeeks { get; set; } = new int[] { 1, 2, 3, 4, 5 };
	}
	public class SignUpAddModel
	{
		public string firstName { get; set; }

		public string lastName { get; set; }

		public string email { get; set; }

		public string phoneNumber { get; set; }

		public string phoneMobileNumber { get; set; }

		public string phoneCountryCode { get; set; }

		public string mobileCountryCode { get; set; }

		public string companyCode { get; set; }

		public string companyName { get; set; }

		public int? businessTypeId { get; set; }
	}

	public class SignUpPutDTO
    {
		public string tenantId { get; set; }

		public string email { get; set; }
	}

	public class SignUpVerificationDTO
    {
		public string tenantId { get; set; }

		public string verificationCode { get; set; }
	}

	/// <summary>
	/// startTime and retryAfter are nullable, so a status can be reported before work starts or
	/// without a retry hint.
	/// </summary>
	public class TenantDBCreateStatusDTO
    {
		public string tenantId { get; set; }

		public string operation { get; set; }

		public DateTimeOffset? startTime { get; set; }

		public string status { get; set; }

		public int? retryAfter { get; set; }

		public DateTimeOffset updatedTime { get; set; }
	}

	/// <summary>
	/// Nothing here compares password with confirmPassword.
	/// </summary>
	public class SetPasswordByNameDTO
    {
		public string userName { get; set; }
		public string password { get; set; }
		public string confirmPassword { get; set; }
	}

	/// <summary>
	/// Adds the tenant id to the set-password fields.
	/// </summary>
	public class StartTrialDTO : SetPasswordByNameDTO
    {
		public string tenantId { get; set; }
    }

	public class TenantStatusViewDTO
    {
		public string tenantId { get; set; }

		public int status { get; set; }

		public string description { get; set; }
	}

	public class TenantViewDTO
    {
		public string id { get; set; }

		public string companyCode { get; set; }

		public string companyName { get; set; }

		public string taxId { get; set; }

		public int status { get; set; }

		public int? businessTypeId { get; set; }

		public string customerId { get; set; }

		public bool isDealer { get; set; }

		public string createdUser { get; set; }

		public DateTimeOffset createdTime { get; set; }

		public string updatedUser { get; set; }

		public DateTimeOffset updatedTime { get; set; }

		/// <summary>
		/// Addresses come as an array while contacts and statisticSummary come as lists.
		/// </summary>
		public AddressViewDTO[] addresses { get; set; }

		public List<ContactViewDTO> contacts { get; set; }

		public List<TenantStatisticSummaryViewDTO> statisticSummary { get; set; }

	}

	public class AddressViewDTO
    {
		public string id { get; set; }

		public string tenantId { get; set; }

		public string line1 { get; set; }

		public string line2 { get; set; }

		public string province { get; set; }

		public string city { get; set; }

		/// <summary>
		/// Holds both an id and an embedded country object; nothing here keeps the two consistent.
		/// </summary>
		public int countryId { get; set; }

		public CountryViewDTO country { get; set; }

		public string postCode { get; set; }

		public string createdUser { get; set; }

		public DateTimeOffset createdTime { get; set; }

		public string updatedUser { get; set; }

		public DateTimeOffset updatedTime { get; set; }
	}

	public class ContactViewDTO
    {
		public string id { get; set; }

		public string tenantId { get; set; }

		public string firstName { get; set; }

		public string lastName { get; set; }

		public string email { get; set; }

		public string phoneNumber { get; set; }

		public string phoneMobileNumber { get; set; }

		public bool isBilling { get; set; }

		/// <summary>
		/// PascalCase, unlike the neighbouring camelCase isBilling.
		/// </summary>
		public bool IsTechnical { get; set; }

		public string createdUser { get; set; }

		public string phoneCountryCode { get; set; }

		public string mobileCountryCode { get; set; }

		public DateTimeOffset createdTime { get; set; }

		public string updatedUser { get; set; }

		public DateTimeOffset updatedTime { get; set; }
	}


	public class CountryViewDTO
    {
		public int id { get; set; }

		public string code { get; set; }

		public string name { get; set; }

		public bool isActive { get; set; }

		public string phoneCode { get; set; }

		public string fixTimezoneId { get; set; }

		public string createdUser { get; set; }

		public DateTimeOffset createdTime { get; set; }

		public string updatedUser { get; set; }

		public DateTimeOffset updatedTime { get; set; }
	}

	public class TenantStatisticSummaryViewDTO
    {
		public string tenantId { get; set; }

		public DateTime date { get; set; }

		/// <summary>
		/// Nullable, so a day may have no value rather than zero.
		/// </summary>
		public float? value { get; set; }
	}
	public class VerificationTargetDTO
    {
		public string targetType { get; set; }
		public string target { get; set; }
	}

	/// <summary>
	/// The split days, hours and minutes, the totals and the decimal-day figures are all stored
	/// separately; nothing here computes one from another.
	/// </summary>
	public class TimeStatViewDTO
	{
		public string employeeId { get; set; }

		public DateTime fromDateTime { get; set; }

		public DateTime toDateTime { get; set; }

		public int count { get; set; }

		public int days { get; set; }

		public int hours { get; set; }

		public int minutes { get; set; }

		public int totalMinutes { get; set; }

		public int maxMinutes { get; set; }

		public double totalDecimalDays { get; set; }

		public double maxDecimalDays { get; set; }

	}

	/// <summary>
	/// Uses public fields rather than properties, unlike most classes here, which matters to tools
	/// that map only properties.
	/// </summary>
	public class EmployeeStatViewDTO
	{
		public double workingHours;
		public List<TimeStatViewDTO> lateEarly;
		public List<TimeStatViewDTO> late;
		public List<TimeStatViewDTO> early;
		public List<TimeStatViewDTO> onsite;
		public List<TimeStatViewDTO> absent;
		public List<TimeStatViewDTO> leave;
	}

	/// <summary>
	/// EmployeeStatQueryDTO
	/// </summary>
	public class EmployeeStatQueryDTO : EmployeeStatOptionQueryDTO
	{
		/// <summary>
		/// Names the range with fromDateTime and toDateTime, while EmployeeStatTimeQueryDTO uses
		/// fromDate and toDate.
		/// </summary>
		public DateTime fromDateTime { get; set; }

		public DateTime toDateTime { get; set; }
	}

	/// <summary>
	/// EmployeeStatTimeQueryDTO
	/// </summary>
	public class EmployeeStatTimeQueryDTO : EmployeeStatOptionQueryDTO
	{
		public DateTime fromDate { get; set; }

		public DateTime toDate { get; set; }
	}

	/// <summary>
	/// EmployeeStatOptionQueryDTO
	/// </summary>
	public class EmployeeStatOptionQueryDTO
	{
		/// <summary>
		/// Every include flag is a plain bool, so an unfilled query requests none of the
		/// categories.
		/// </summary>
		public string employeeId { get; set; }

		public bool includeLateEarly { get; set; }

		public bool includeLate { get; set; }

		public bool includeEarly { get; set; }

		public bool includeOnsite { get; set; }

		public bool includeAbsent { get; set; }

		public bool includeLeave { get; set; }
	}

	/// <summary>
	/// TeamStatViewDTO
	/// </summary>
	public class TeamStatViewDTO
	{
		/// <summary>
		/// The category counts are stored independently; nothing here checks that they add up to
		/// total.
		/// </summary>
		public int total { get; set; }

		public int onTime { get; set; }

		public int late { get; set; }

		public int early { get; set; }

		public int onsite { get; set; }

		public int leave { get; set; }

		public int absent { get; set; }

		public int request { get; set; }
	}
	/// <summary>
	/// TimeEntryAddDTO
	/// </summary>
	public class TimeEntryAddDTO
	{
		public string employeeId { get; set; }

		public string agentId { get; set; }

		/// <summary>
		/// Kept as a string rather than a DateTime, so parsing and time-zone handling happen
		/// wherever it is consumed.
		/// </summary>
		public string entryTime { get; set; }

		public int inOutMode { get; set; }

		public string detail { get; set; }

		/// <summary>
		/// logId and projectId are optional, so an entry can exist without a log or a project.
		/// </summary>
		public int? logId { get; set; }

		public int? projectId { get; set; }

		public string timeZoneId { get; set; }

		public bool isApprover { get; set; }

		public string attachedName { get; set; }

		public string attchedContent { get; set; }
	}
	/// <summary>
	/// TimeUnitViewDTO
	/// </summary>
	public class TimeUnitViewDTO
	{
		public int TimeUnit { get; set; }

		public string TimeUnitName { get; set; }
	}
	/// <summary>
	/// TimeZoneLocationDTO
	/// </summary>
	public class TimeZoneLocationDTO
	{
		/// <summary>
		/// Coordinates are nullable, so a request may carry no position and rely on the timestamp
		/// and useSystemTimezone.
		/// </summary>
		public double? lon { get; set; }

		public double? lat { get; set; }

		public string timestamp { get; set; }

		public bool useSystemTimezone { get; set; }
	}
}
