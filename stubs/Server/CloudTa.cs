// Stand-in for the CloudTA v4 API (the server the 005 client `APIv4` talks to), under /ta/api/.
// Replies use the envelope APIv4 reads: { returnCode, returnMessage, data, paging }; returnCode 0
// is success. A missing, unknown or expired bearer token gets HTTP 401 with returnCode 803, which
// makes the client log in again and retry once; a failed log-in gets 401 with returnCode 107.
// Everything is computed from the in-memory store (Store.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using CloudTAAPIv4.Constant;
using CloudTAAPIv4.Models;
using Newtonsoft.Json.Linq;
using SkiaSharp;

namespace Server
{
    public class CloudTa
    {
        readonly Store S;

        public CloudTa(Store store)
        {
            S = store;
        }

        public List<Route> Routes() => new List<Route>
        {
            new Route("GET", "Login", Login),
            new Route("POST", "AppVersion", AppVersion),
            new Route("PUT", "Logout", A(Logout)),
            new Route("PUT", "UserDevices", A(UserDevices)),
            new Route("POST", @"UserAccounts/SendNewUserMail/(?<company>[^/]+)/(?<user>[^/]+)", A(SendNewUserMail)),
            new Route("GET", "CurrentUserAgreements", A(GetAgreements)),
            new Route("PUT", "CurrentUserAgreements", A(PutAgreements)),
            new Route("GET", "Profile", A(Profile)),
            new Route("PUT", "Profile/PreferLanguage", A(PreferLanguage)),
            new Route("GET", @"EmployeePictures/(?<id>[^/]*)", A(GetPicture)),
            new Route("PUT", "EmployeePictures", A(PutPicture)),
            new Route("GET", "MobileData/UserDetail", A(UserDetailPage)),
            new Route("GET", "MobileData/Profile", A(ProfilePage)),
            new Route("GET", "MobileData/TakeLeave", A(TakeLeavePage)),
            new Route("GET", "MobileData/Setting", A(SettingPage)),
            new Route("GET", "MobileData/GPSClocking", A(GpsClockingPage)),
            new Route("POST", @"Clockings/(?<kind>GPS|BLE|WiFi)", A(AddClocking)),
            new Route("POST", "Clockings/History", A(ClockingHistory)),
            new Route("GET", @"Clockings/(?<id>\d+)", A(GetClocking)),
            new Route("GET", @"LogData/PictureDTO/(?<id>\d+)", A(LogPicture)),
            new Route("GET", @"GeoLocations/(?<lat>[-0-9.]+),(?<lng>[-0-9.]+)", A(GeoLocations)),
            new Route("GET", "TimeZones", A(TimeZones)),
            new Route("POST", "LeaveUsage/GetSumLeaveUsage", A(LeaveUsage)),
            new Route("PUT", "Flows", A(UpdateFlow)),
            new Route("GET", @"EmployeeReqHistory/Flow/(?<mode>\w+)/(?<id>\d+)", A(FlowById)),
            new Route("GET", @"EmployeeReqHistory/FlowAction/(?<mode>\w+)/(?<id>\d+)", A(FlowByAction)),
            new Route("GET", "EmployeeReqHistory/Count", A(FlowCount)),
            new Route("POST", @"EmployeeReqHistory/(?<mode>Owner|Manager|AdminHR|PostEmployeeRequestsAsync)", A(FlowList)),
            new Route("GET", @"EmployeeCalendars/Summary/(?<id>[^/]+)", A(CalendarSummary)),
            new Route("GET", @"EmployeeCalendars/Detail/(?<id>[^/]+)", A(CalendarDetail)),
            new Route("GET", "OrganizationStatistics", A(OrganizationStatistics)),
            new Route("GET", "Statistics/Personal/Fiscal", A(PersonalStatistics)),
            new Route("GET", "WorkingTime/Members", A(WorkingTimeMembers)),
            new Route("GET", "WorkingTime/TeamAttendance", A(TeamAttendance)),
            new Route("GET", "Members", A(Members)),
            new Route("GET", "Employees/Minimum/Filter", A(EmployeesFilter)),
            new Route("POST", "Employees/Create", A(CreateEmployee)),
            new Route("PUT", "Employees/Update", A(UpdateEmployee)),
            new Route("DELETE", @"Employees/WithUser/(?<id>[^/]+)", A(DeleteEmployee)),
            new Route("GET", @"Employees/(?<id>[^/]+)", A(GetEmployee)),
            new Route("GET", @"UserRoles/(?<user>[^/]+)", A(GetUserRoles)),
            new Route("PUT", "UserRoles", A(PutUserRoles)),
            new Route("GET", "Settings", A(GetSettings)),
            new Route("POST", "EmployeeSettings/Filter", A(EmployeeSettingsFilter)),
            new Route("PUT", "EmployeeSettings", A(PutEmployeeSettings)),
            new Route("POST", "EmployeeSettings/GetByEmployeeList", A(EmployeeSettingsList)),
            new Route("PUT", "EmployeeSettings/UpdateByKey", A(PutEmployeeSettingsByKey)),
            new Route("GET", "NotificationContents/Count", A(NotificationCount)),
            new Route("GET", "NotificationContents", A(Notifications)),
            new Route("PUT", "NotificationContents", A(SeenNotifications)),
            new Route("DELETE", "NotificationContents", A(DeleteNotifications)),
            new Route("GET", @"Projects/(?<id>\d+)", A(GetProject)),
            new Route("GET", "Projects", A(GetProjects)),
        };

        #region envelope and session

        static Resp Ok(object data = null, string message = "Success", Paging paging = null) =>
            Resp.Json(new { returnCode = 0, returnMessage = message, data, paging });

        static Resp Fail(int code, string message, int http = 400) =>
            Resp.Json(new { returnCode = code, returnMessage = message, data = (object)null }, http);

        static Resp Denied() => Fail(403, "You have no permission for this data.", 403);

        static Resp NotFound(string what) => Fail(404, $"{what} not found.", 404);

        /// <summary>Runs the handler for the user of a valid bearer token; else 401 / 803.</summary>
        Func<Req, Resp> A(Func<Req, Employee, Resp> handler) => req =>
        {
            var token = req.Bearer;
            if (token == null || !S.sessions.TryGetValue(token, out var session))
                return Fail(803, "Token is invalid.", 401);
            if (session.expires < DateTimeOffset.UtcNow)
            {
                S.sessions.Remove(token);
                return Fail(803, "Token has expired.", 401);
            }
            return handler(req, session.user);
        };

        Resp Login(Req req)
        {
            var user = req.Headers["user"];
            var password = req.Headers["password"];
            var company = req.Headers["_companyCode"];
            if (!string.Equals(company, S.company.code, StringComparison.OrdinalIgnoreCase))
                return Fail(101, "Company code is not found.", 401);
            var e = S.employees.FirstOrDefault(x => string.Equals(x.userName, user, StringComparison.OrdinalIgnoreCase));
            if (e == null || e.password != password)
                return Fail(107, "User name or password is incorrect.", 401);
            if (!e.isActive)
                return Fail(104, "This user account is inactive.", 401);
            var token = Guid.NewGuid().ToString("N");
            S.sessions[token] = new Session { token = token, user = e, expires = DateTimeOffset.UtcNow.AddMinutes(S.company.tokenMinutes) };
            var deviceId = req.Q("deviceId");
            if (!string.IsNullOrEmpty(deviceId))
            {
                e.devices.RemoveAll(d => (string)d["deviceId"] == deviceId);
                e.devices.Add(new JObject { ["deviceId"] = deviceId, ["platform"] = req.Q("platform"), ["version"] = req.Q("version"), ["notificationToken"] = req.Q("notificationToken"), ["appversion"] = req.Q("appversion") });
            }
            return Ok(new TokenDTO { accessToken = token });
        }

        Resp Logout(Req req, Employee me)
        {
            var body = req.Read<DeviceSuspendDTO>();
            if (body?.deviceId != null)
                me.devices.RemoveAll(d => (string)d["deviceId"] == body.deviceId);
            S.sessions.Remove(req.Bearer);
            return Ok(null, "Logged out.");
        }

        Resp UserDevices(Req req, Employee me)
        {
            var d = req.Read<UserDeviceUpdateDTO>();
            if (d == null) return Fail(111, "Device data is required.");
            me.devices.RemoveAll(x => (string)x["deviceId"] == d.oldDeviceId || (string)x["deviceId"] == d.currentDeviceId);
            me.devices.Add(new JObject { ["deviceId"] = d.currentDeviceId, ["platform"] = d.platform, ["version"] = d.version, ["notificationToken"] = d.notificationToken, ["appversion"] = d.appversion });
            return Ok(null, "Device updated.");
        }

        Resp AppVersion(Req req)
        {
            var check = req.Read<AppVersionCheckDTO>();
            var v = ParseVersion(check?.Version);
            var type = v < ParseVersion(S.company.minVersion) ? AppVersionAlertType.ForceUpdate
                : v < ParseVersion(S.company.latestVersion) ? AppVersionAlertType.NewVersion
                : AppVersionAlertType.UpToDate;
            return Ok(new AppVersionAlertDTO
            {
                AlertType = type,
                StoreUrl = S.company.storeUrl,
                AlertTitle = type == AppVersionAlertType.UpToDate ? "" : "New version",
                AlertMessage = type == AppVersionAlertType.UpToDate ? "" : $"Version {S.company.latestVersion} is available (yours: {check?.Version})."
            });
        }

        static Version ParseVersion(string s) => Version.TryParse(s ?? "", out var v) ? v : new Version(0, 0);

        Resp SendNewUserMail(Req req, Employee me)
        {
            var e = S.employees.FirstOrDefault(x => x.userName == req["user"] || x.id == req["user"]);
            return e == null ? NotFound("User") : Ok(null, $"Mail sent to {e.email}.");
        }

        #endregion

        #region agreements, profile, pictures, page data

        Resp GetAgreements(Req req, Employee me)
        {
            var type = req.QInt("type") ?? 0;
            var list = S.agreements.Where(a => a.type == type).Select(a =>
            {
                var accepted = me.acceptedPolicies.Contains(a.policyId);
                return new CurrentUserAgreementView { policyId = a.policyId, name = a.name, accepted = accepted, html = accepted ? null : a.html };
            }).ToList();
            return Ok(list);
        }

        Resp PutAgreements(Req req, Employee me)
        {
            foreach (var u in req.Read<List<CurrentUserAgreementUpdate>>() ?? new List<CurrentUserAgreementUpdate>())
            {
                if (S.agreements.All(a => a.policyId != u.policyId)) return NotFound($"Policy {u.policyId}");
                me.acceptedPolicies.Remove(u.policyId);
                if (u.accepted) me.acceptedPolicies.Add(u.policyId);
            }
            return Ok(null, "Agreements saved.");
        }

        Resp Profile(Req req, Employee me)
        {
            var org = S.OrgOf(me);
            var leader = S.IsLeader(me);
            var endPoint = req.Root + "ta/api/";
            return Ok(new ProfileViewDTO
            {
                employeeId = me.id,
                userName = me.userName,
                firstName = me.firstName,
                lastName = me.lastName,
                localFirstName = me.localFirstName,
                localLastName = me.localLastName,
                displayFirstName = me.firstName,
                displayLastName = me.lastName,
                organizationId = org?.id,
                organizationName = org?.name,
                companyCode = S.company.code,
                companyName = S.company.name,
                position = me.position,
                gender = me.gender,
                startWorkingDate = me.startWorkingDate,
                email = me.email,
                mobileNo = me.mobileNo,
                isActive = me.isActive,
                isLeader = leader,
                isApprover1 = leader,
                picture = me.picture,
                personId = me.id,
                preferLanguage = me.preferLanguage,
                lastPictureUpdateTime = me.pictureTime,
                roles = me.roles.ToList(),
                mobileSettings = new MobileSettings { enableMobileApp = me.enableMobileApp, useGPS = true, useProjectForClocking = me.useProject, enableAttendanceNoti = true, endPoint = endPoint },
                moveShiftSettings = new MoveShiftSettings(),
                displayMenu = new DisplayMenu { Request = true, ManageRequest = leader, PersonalReports = true, ManagerReports = leader, HRReports = me.roles.Contains("HR"), Project = me.useProject }
            });
        }

        Resp PreferLanguage(Req req, Employee me)
        {
            var lang = req.Read<PreferLanguageUpdateDTO>()?.preferLanguage;
            if (!string.IsNullOrEmpty(lang) && !S.company.languages.Contains(lang))
                return Fail(111, $"Language {lang} is not supported.");
            me.preferLanguage = lang;
            return Ok(null, "Language saved.");
        }

        Resp GetPicture(Req req, Employee me)
        {
            var e = string.IsNullOrEmpty(req["id"]) ? me : S.Employee(req["id"]);
            if (e == null) return NotFound("Employee");
            var bytes = string.IsNullOrEmpty(e.picture) ? null : Convert.FromBase64String(e.picture);
            var full = e.fullPicture == null ? bytes : Convert.FromBase64String(e.fullPicture);
            return Ok(new EmployeePictureViewDTO { employeeId = e.id, picture = full, thumbnail = bytes, croppedPicture = bytes, UpdatedTime = e.pictureTime ?? S.Now, CreatedTime = e.pictureTime ?? S.Now });
        }

        Resp PutPicture(Req req, Employee me)
        {
            foreach (var p in req.Read<List<EmployeePictureUpdateDTO>>() ?? new List<EmployeePictureUpdateDTO>())
            {
                var e = string.IsNullOrEmpty(p.employeeId) ? me : S.Employee(p.employeeId);
                if (e == null) return NotFound("Employee");
                if (e != me && !IsHr(me)) return Denied();
                if (!string.IsNullOrEmpty(p.picture))
                {
                    try { Convert.FromBase64String(p.picture); }
                    catch (FormatException) { return Fail(111, "Picture is not base64 data."); }
                }
                e.picture = string.IsNullOrEmpty(p.picture) ? null : p.picture;
                // The crop rectangle sent with the picture makes the employee's picture; the whole
                // one is kept as the full picture.
                e.fullPicture = e.picture != null && p.width > 0 && p.height > 0 ? e.picture : null;
                if (e.fullPicture != null)
                    e.picture = Crop(Convert.FromBase64String(e.fullPicture), SKRectI.Create(p.x ?? 0, p.y ?? 0, p.width.Value, p.height.Value));
                e.pictureTime = S.Now;
            }
            return Ok(null, "Picture saved.");
        }

        /// <summary>The part of the picture inside the rectangle, as JPEG in base64 (as the app crops it).</summary>
        static string Crop(byte[] picture, SKRectI rectangle)
        {
            using (var bitmap = SKBitmap.Decode(picture))
            using (var cropped = new SKBitmap())
            {
                bitmap.ExtractSubset(cropped, rectangle);
                using (var image = SKImage.FromBitmap(cropped))
                    return Convert.ToBase64String(image.Encode(SKEncodedImageFormat.Jpeg, 100).ToArray());
            }
        }

        Resp UserDetailPage(Req req, Employee me) => Ok(new UserDetailPageData
        {
            DefaultLanguageSelection = S.company.languages,
            DefaultTimezone = S.company.timezoneId,
            TimezoneSelection = TimeZoneList(),
            RoleSelection = S.company.roles
        });

        Resp ProfilePage(Req req, Employee me) => Ok(new ProfilePageData { AllowPictureChanging = S.Setting(Target(req, me), "AllowPictureChanging") != "false" });

        Resp TakeLeavePage(Req req, Employee me)
        {
            var e = Target(req, me);
            var approver = S.ApproverOf(e);
            return Ok(new TakeLeavePageData
            {
                RequireApprove = approver != null,
                UseHalfDayLeave = S.Setting(e, "UseHalfDayLeave") != "false",
                Approvers = approver == null ? new List<OrganizationApproverMinimalViewDTO>() : new List<OrganizationApproverMinimalViewDTO>
                {
                    new OrganizationApproverMinimalViewDTO { flowType = (int)FlowTypes.Leave, employeeId = approver.id, organizationId = e.organizationId, approverLevel = 1, fullName = approver.fullName, localFullName = approver.localFullName }
                }
            });
        }

        Resp SettingPage(Req req, Employee me) => Ok(new SettingPageData
        {
            DefaultLanguageSelection = S.company.languages,
            PushNotification = S.Setting(Target(req, me), SettingsKeys.PushNotification) != "false"
        });

        Resp GpsClockingPage(Req req, Employee me)
        {
            var e = Target(req, me);
            var now = S.Now;
            return Ok(new GPSClockingPageData
            {
                UtcTime = now.UtcDateTime,
                LocalTime = now.DateTime,
                PresetLocations = S.presets.Select(p => new EmployeePresetLocationViewDTO { employeeId = e.id, presetLocation = PresetView(p) }).ToList(),
                UseFaceVerify = e.faceVerificationMode != 0,
                FaceVerificationMode = e.faceVerificationMode,
                FaceVerifyThreshold = 70,
                RequireGPSPicture = e.requireGPSPicture,
                UseProject = e.useProject,
                OnlyPresetLocation = e.onlyPresetLocation,
                AllowWorkFromHome = S.Setting(e, "AllowWorkFromHome") == "true",
                AllowOnsiteClocking = S.Setting(e, "AllowOnsiteClocking") == "true",
                EndWorkingTime = S.IsDayOff(now.Date) ? (DateTime?)null : S.At(now.Date, S.company.shiftEnd).DateTime,
                PersonId = e.id,
                AzureEndPointAndKeys = new List<AzureEndpointAndKeyData> { new AzureEndpointAndKeyData { UriBase = req.Root + "face/v1.0", SubscriptionKey = "stand-in", IsGroup = false, RecognitionModel = "recognition_04" } },
                FaceAPISettings = new FaceAPISettings { baseURI = req.Root + "face/v1.0", acceptedDistance = 0.6 },
                LuxandFaceAPISettings = new LuxandFaceAPISettings { LivenessThresold = 0.5, SimilarThresold = 0.7, FaceWidthRatioMin = 0.2, FaceWidthRatioMax = 0.9, FaceCenterOffsetRatio = 0.2 },
                ImageSetting = new ClockingImageSetting { ClockingImageQuality = 80, ClockingImageSize = 640, VerifyImageQuality = 80, VerifyImageSize = 480 }
            });
        }

        /// <summary>The employee named by ?employeeId=, else the caller.</summary>
        Employee Target(Req req, Employee me) => S.Employee(req.Q("employeeId")) ?? me;

        static bool IsHr(Employee e) => e.roles.Contains("HR") || e.roles.Contains("Administrator");

        /// <summary>Self, HR, or the leader of the employee's organisation.</summary>
        bool CanSee(Employee me, Employee e) => e == me || IsHr(me) || S.ApproverOf(e) == me;

        #endregion

        #region clockings and locations

        Resp AddClocking(Req req, Employee me)
        {
            var kind = req["kind"];
            var items = req.Json as JArray;
            if (items == null || items.Count == 0) return Fail(111, "Clocking data is required.");
            var saved = new List<Clocking>();
            foreach (JObject dto in items)
            {
                var e = string.IsNullOrEmpty((string)dto["employeeId"]) ? me : S.Employee((string)dto["employeeId"]);
                if (e == null) return NotFound("Employee");
                if (e != me) return Denied();
                var mode = ((string)dto["inOutMode"] ?? "").ToUpperInvariant();
                if (mode != "IN" && mode != "OUT") return Fail(111, "inOutMode must be IN or OUT.");
                var lat = (double?)dto["latitude"];
                var lng = (double?)dto["longitude"];
                var picture = (string)dto["picture"];
                var isWfh = (bool?)dto["isWfh"] ?? false;
                var isOnsite = (bool?)dto["isOnsite"] ?? false;
                var projectId = (int?)dto["projectId"];
                if (kind == "GPS" && (lat == null || lng == null)) return Fail(111, "GPS position is required.");
                if (kind == "GPS" && e.requireGPSPicture && string.IsNullOrEmpty(picture)) return Fail(111, "A photo is required for GPS clocking.");
                if (projectId != null && S.projects.All(p => p.id != projectId)) return NotFound("Project");
                Preset preset = null;
                if (lat != null && lng != null)
                    preset = S.presets.Where(p => Distance(p.latitude, p.longitude, lat.Value, lng.Value) <= p.radius)
                        .OrderBy(p => Distance(p.latitude, p.longitude, lat.Value, lng.Value)).FirstOrDefault();
                if (kind == "GPS" && e.onlyPresetLocation && preset == null && !isWfh && !isOnsite)
                    return Fail(111, "You are outside every preset location.");
                var when = dto["datetime"] != null ? dto["datetime"].ToObject<DateTimeOffset>() : S.Now;
                if (Math.Abs((when - DateTimeOffset.UtcNow).TotalMinutes) > 10)
                    return Fail(111, "The clocking time differs from the server time by more than 10 minutes.");
                var c = new Clocking
                {
                    logId = S.NextId(),
                    employeeId = e.id,
                    dateTime = when.ToOffset(S.Offset),
                    inoutMode = mode,
                    clockingType = kind == "WiFi" ? "Wifi" : kind,
                    deviceId = (string)dto["deviceId"],
                    latitude = lat,
                    longitude = lng,
                    location = (string)dto["location"] ?? preset?.location,
                    timezoneId = (string)dto["timezoneId"] ?? S.company.timezoneId,
                    projectId = projectId,
                    presetLocationId = (int?)dto["presetLocationId"] ?? preset?.id,
                    picture = string.IsNullOrEmpty(picture) ? null : picture,
                    remark = (string)dto["remark"],
                    temperature = (double?)dto["temperature"],
                    isWfh = isWfh,
                    isOnsite = isOnsite
                };
                S.clockings.Add(c);
                saved.Add(c);
                S.notifications.Add(new Notice
                {
                    id = S.NextId(),
                    employeeId = e.id,
                    sourceType = (int)NotificationSourceType.Clocking,
                    subType = (int)Enum.Parse<ClockingTypes>(c.clockingType),
                    sourceId = c.logId,
                    notificationType = (int)NotificationType.Proceed,
                    title = $"{c.clockingType} clock {mode.ToLowerInvariant()}",
                    body = $"{e.fullName} clocked {mode.ToLowerInvariant()} at {c.dateTime:HH:mm} ({c.location ?? $"{lat},{lng}"}).",
                    createdTime = S.Now
                });
            }
            var last = saved.Last();
            return Ok(new { logId = last.logId }, $"Clock {last.inoutMode.ToLowerInvariant()} saved at {last.dateTime:HH:mm}.");
        }

        ClockingViewDTO ClockingView(Clocking c, bool loadPicture)
        {
            var e = S.Employee(c.employeeId);
            var preset = S.presets.FirstOrDefault(p => p.id == c.presetLocationId);
            var project = S.projects.FirstOrDefault(p => p.id == c.projectId);
            var org = e == null ? null : S.OrgOf(e);
            return new ClockingViewDTO
            {
                logId = c.logId,
                employeeId = c.employeeId,
                employeeFullName = e?.fullName,
                employeeLocalFullName = e?.localFullName,
                dateTime = c.dateTime,
                deviceId = c.deviceId,
                deviceName = c.clockingType == "GPS" ? "Mobile GPS" : c.clockingType,
                inoutMode = c.inoutMode,
                clockingType = c.clockingType,
                clockingTypeName = c.clockingType,
                deviceTypeId = (int)Enum.Parse<ClockingTypes>(c.clockingType),
                hasGPS = c.latitude != null,
                hasPicture = c.picture != null,
                hasPictureProfile = !string.IsNullOrEmpty(e?.picture),
                latitude = c.latitude,
                longitude = c.longitude,
                location = c.location,
                timezoneId = c.timezoneId,
                projectId = c.projectId,
                projectName = project?.projectName,
                presetLocationId = c.presetLocationId,
                presetLocationName = preset?.name,
                presetLatitude = preset?.latitude,
                presetLongtitude = preset?.longitude,
                presetRadius = preset?.radius,
                radius = preset?.radius,
                remark = c.remark,
                temperature = c.temperature,
                isWfh = c.isWfh,
                isOnsite = c.isOnsite,
                picture = loadPicture && c.picture != null ? Convert.FromBase64String(c.picture) : null,
                organizations = org == null ? null : new List<EmployeeOrganizationDetail> { OrgDetail(e, org) }
            };
        }

        Resp GetClocking(Req req, Employee me)
        {
            var c = S.clockings.FirstOrDefault(x => x.logId == int.Parse(req["id"]));
            if (c == null) return NotFound("Clocking");
            if (!CanSee(me, S.Employee(c.employeeId))) return Denied();
            return Ok(ClockingView(c, req.QBool("loadPicture")));
        }

        Resp LogPicture(Req req, Employee me)
        {
            var c = S.clockings.FirstOrDefault(x => x.logId == int.Parse(req["id"]));
            if (c == null) return NotFound("Clocking");
            if (!CanSee(me, S.Employee(c.employeeId))) return Denied();
            return Ok(new LogDataPictureViewDTO { logId = c.logId, picture = c.picture == null ? null : Convert.FromBase64String(c.picture) });
        }

        Resp ClockingHistory(Req req, Employee me)
        {
            var f = req.Read<ClockingFilterDTO>() ?? new ClockingFilterDTO();
            var ids = f.employee?.employeeId ?? new[] { me.id };
            foreach (var id in ids)
            {
                var e = S.Employee(id);
                if (e == null) return NotFound($"Employee {id}");
                if (!CanSee(me, e)) return Denied();
            }
            var cond = f.clocking ?? new ClockingCondition();
            var q = S.clockings.Where(c => ids.Contains(c.employeeId));
            if (cond.from != null) q = q.Where(c => c.dateTime.DateTime >= cond.from.Value);
            if (cond.to != null) q = q.Where(c => c.dateTime.DateTime <= (cond.to.Value.TimeOfDay == TimeSpan.Zero ? cond.to.Value.AddDays(1) : cond.to.Value));
            if (cond.inOutMode != null && cond.inOutMode.Length > 0) q = q.Where(c => cond.inOutMode.Contains(c.inoutMode, StringComparer.OrdinalIgnoreCase));
            if (cond.clockingType != null && cond.clockingType.Length > 0) q = q.Where(c => cond.clockingType.Contains(c.clockingType, StringComparer.OrdinalIgnoreCase));
            if (cond.projectId != null) q = q.Where(c => c.projectId == cond.projectId);
            if (!string.IsNullOrEmpty(cond.deviceId)) q = q.Where(c => c.deviceId == cond.deviceId);
            q = cond.descensing ? q.OrderByDescending(c => c.dateTime) : q.OrderBy(c => c.dateTime);
            return Page(req, q.Select(c => ClockingView(c, cond.loadPicture)).ToList());
        }

        /// <summary>pageSize/pageIndex (1-based) from the query; all items otherwise.</summary>
        static Resp Page<T>(Req req, List<T> all)
        {
            var size = req.QInt("pageSize");
            if (size == null || size <= 0) return Ok(all, "Success", new Paging { totalItems = all.Count, totalPages = 1, pageSize = all.Count, pageIndex = 1 });
            var index = Math.Max(1, req.QInt("pageIndex") ?? 1);
            var items = all.Skip((index - 1) * size.Value).Take(size.Value).ToList();
            return Ok(items, "Success", new Paging { totalItems = all.Count, totalPages = (all.Count + size.Value - 1) / size.Value, pageSize = size.Value, pageIndex = index });
        }

        /// <summary>Great-circle distance in metres.</summary>
        public static double Distance(double lat1, double lng1, double lat2, double lng2)
        {
            const double r = 6371000;
            double rad(double d) => d * Math.PI / 180;
            var dLat = rad(lat2 - lat1);
            var dLng = rad(lng2 - lng1);
            var a = Math.Sin(dLat / 2) * Math.Sin(dLat / 2) + Math.Cos(rad(lat1)) * Math.Cos(rad(lat2)) * Math.Sin(dLng / 2) * Math.Sin(dLng / 2);
            return 2 * r * Math.Asin(Math.Sqrt(a));
        }

        PresetLocationViewDTO PresetView(Preset p) => new PresetLocationViewDTO
        {
            id = p.id, name = p.name, latitude = p.latitude, longitude = p.longitude, radius = p.radius, location = p.location,
            timeZoneId = S.company.timezoneId, timeZoneName = S.company.timezoneName, isActive = true, publicAccess = true,
            offset = S.company.offsetMinutes * 60, dstOffset = 0
        };

        /// <summary>Addresses for a position: the preset areas it lies in, then the position itself
        /// described against the nearest preset.</summary>
        public List<LocationViewDTO> Geocode(double lat, double lng)
        {
            var list = S.presets.Where(p => Distance(p.latitude, p.longitude, lat, lng) <= p.radius)
                .OrderBy(p => Distance(p.latitude, p.longitude, lat, lng))
                .Select(p => Location(lat, lng, p.location)).ToList();
            var nearest = S.presets.OrderBy(p => Distance(p.latitude, p.longitude, lat, lng)).FirstOrDefault();
            var text = nearest == null ? $"{lat:0.00000}, {lng:0.00000}"
                : $"{lat:0.00000}, {lng:0.00000} ({Distance(nearest.latitude, nearest.longitude, lat, lng) / 1000:0.0} km from {nearest.name})";
            list.Add(Location(lat, lng, text));
            return list;
        }

        LocationViewDTO Location(double lat, double lng, string text) => new LocationViewDTO
        {
            latitude = lat, longitude = lng, location = text, timezoneId = S.company.timezoneId, timezoneName = S.company.timezoneName,
            offset = S.company.offsetMinutes * 60, dstOffset = 0
        };

        Resp GeoLocations(Req req, Employee me) =>
            Ok(Geocode(double.Parse(req["lat"], System.Globalization.CultureInfo.InvariantCulture), double.Parse(req["lng"], System.Globalization.CultureInfo.InvariantCulture)));

        List<TimeZoneInfoViewDTO> TimeZoneList() => new List<TimeZoneInfoViewDTO>
        {
            new TimeZoneInfoViewDTO { TimeZoneId = S.company.timezoneId, TimeZoneName = S.company.timezoneName, Offset = S.company.offsetMinutes },
            new TimeZoneInfoViewDTO { TimeZoneId = "UTC", TimeZoneName = "(UTC) Coordinated Universal Time", Offset = 0 }
        };

        Resp TimeZones(Req req, Employee me) => Ok(TimeZoneList());

        Resp GetProjects(Req req, Employee me)
        {
            var q = S.projects.AsEnumerable();
            var code = req.Q("projectCode");
            var name = req.Q("projectName");
            var partial = req.QBool("partial");
            bool match(string value, string want) => string.IsNullOrEmpty(want) || (partial ? value.IndexOf(want, StringComparison.OrdinalIgnoreCase) >= 0 : string.Equals(value, want, StringComparison.OrdinalIgnoreCase));
            q = q.Where(p => match(p.projectCode, code) && match(p.projectName, name));
            if (req.Q("isActive") != null) q = q.Where(p => p.isActive == req.QBool("isActive"));
            return Ok(q.Select(ProjectView).ToList());
        }

        Resp GetProject(Req req, Employee me)
        {
            var p = S.projects.FirstOrDefault(x => x.id == int.Parse(req["id"]));
            return p == null ? NotFound("Project") : Ok(ProjectView(p));
        }

        ProjectViewDTO ProjectView(Project p) => new ProjectViewDTO { id = p.id, projectCode = p.projectCode, projectName = p.projectName, isActive = p.isActive };

        #endregion

        #region flows (leave requests)

        /// <summary>Working minutes of a leave on one date (0 on a day off).</summary>
        int LeaveMinutesOn(Flow f, DateTime date)
        {
            if (S.IsDayOff(date) || date < f.from.Date || date > f.to.Date) return 0;
            var start = S.At(date, S.company.shiftStart);
            var end = S.At(date, S.company.shiftEnd);
            var from = f.from > start ? f.from : start;
            var to = f.to < end ? f.to : end;
            var minutes = (int)(to - from).TotalMinutes;
            var shift = (int)(end - start).TotalMinutes;
            return minutes <= 0 ? 0 : Math.Min(minutes, shift - 60 > 0 ? shift - 60 : shift);
        }

        int LeaveMinutes(Flow f)
        {
            var total = 0;
            for (var d = f.from.Date; d <= f.to.Date; d = d.AddDays(1))
                total += LeaveMinutesOn(f, d);
            return total;
        }

        int DayMinutes => (int)(TimeSpan.Parse(S.company.shiftEnd) - TimeSpan.Parse(S.company.shiftStart)).TotalMinutes - 60;

        EmployeeHistoryViewModel FlowView(Flow f, Employee me)
        {
            var e = S.Employee(f.employeeId);
            var lt = S.leaveTypes.FirstOrDefault(x => x.id == f.leaveTypeId);
            var approver = S.ApproverOf(e);
            var statusText = ((FlowActivityTypes)f.status) switch
            {
                FlowActivityTypes.Submitted => "Waiting for approval",
                FlowActivityTypes.Approved => "Approved",
                FlowActivityTypes.Rejected => "Rejected",
                _ => "Canceled"
            };
            var minutes = LeaveMinutes(f);
            return new EmployeeHistoryViewModel
            {
                EmployeeId = e.id,
                FirstName = e.firstName,
                LastName = e.lastName,
                LocalFirstName = e.localFirstName,
                LocalLastName = e.localLastName,
                position = e.position,
                FlowId = f.id,
                FlowType = f.type,
                FlowTypeName = ((FlowTypes)f.type).ToString(),
                ApprovalLevel = f.status == 1 ? 1 : (int?)null,
                MaxApproveLevel = 1,
                Status = f.status,
                StatusText = statusText,
                StatusLevel = f.status == 2 ? 1 : 0,
                LeaveType = f.leaveTypeId,
                LeaveTypeName = lt?.name,
                LeaveTypeLocalName = lt?.localName,
                FromDateTime = f.from.DateTime,
                ToDateTime = f.to.DateTime,
                Minutes = minutes,
                HourPerDay = DayMinutes / 60.0,
                Detail = f.detail,
                Remark = f.actions.LastOrDefault(a => !string.IsNullOrEmpty(a.remark))?.remark,
                TimeZoneID = S.company.timezoneId,
                canApprove = f.status == 1 && approver == me,
                canCancel = (f.status == 1 || f.status == 2) && (e == me || IsHr(me)),
                isReqRemark = false,
                actions = f.actions.Select(a =>
                {
                    var by = S.Employee(a.employeeId);
                    return new FlowActionViewDTO
                    {
                        actionId = a.id, employeeId = a.employeeId, employeeName = by?.fullName, EmployeeLocalName = by?.localFullName,
                        actionCode = a.code, actionText = ((FlowActivityTypes)a.code).ToString(), remark = a.remark, Level = a.level, actionTime = a.time
                    };
                }).ToList(),
                approvers = approver == null ? new List<FlowApproverViewDTO>() : new List<FlowApproverViewDTO>
                {
                    new FlowApproverViewDTO { approverId = approver.id, approverName = approver.fullName, ApproverLocalName = approver.localFullName, approverLevel = 1, ApproveerPosition = approver.position }
                },
                notifies = new List<FlowNotifyViewDTO>(),
                attachment = new List<FlowActionAttachmentViewModelsDTO>(),
                hasAttachment = false
            };
        }

        Resp FlowById(Req req, Employee me)
        {
            var f = S.flows.FirstOrDefault(x => x.id == int.Parse(req["id"]));
            if (f == null) return NotFound("Request");
            if (!CanSee(me, S.Employee(f.employeeId))) return Denied();
            return Ok(FlowView(f, me));
        }

        Resp FlowByAction(Req req, Employee me)
        {
            var id = int.Parse(req["id"]);
            var f = S.flows.FirstOrDefault(x => x.actions.Any(a => a.id == id));
            if (f == null) return NotFound("Request");
            if (!CanSee(me, S.Employee(f.employeeId))) return Denied();
            return Ok(FlowView(f, me));
        }

        Resp FlowCount(Req req, Employee me) => Ok((long)S.flows.Count(f => f.status == 1 && S.ApproverOf(S.Employee(f.employeeId)) == me));

        Resp FlowList(Req req, Employee me)
        {
            var mode = req["mode"];
            var body = req.Json as JObject ?? new JObject();
            int[] ints(string name) => body.Properties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value?.ToObject<int[]>();
            string str(string name) => (string)body.Properties().FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase))?.Value;
            IEnumerable<Flow> q = S.flows;
            if (mode == "Owner") q = q.Where(f => f.employeeId == me.id);
            else if (mode == "Manager") q = q.Where(f => S.ApproverOf(S.Employee(f.employeeId)) == me);
            else if (mode == "AdminHR") { if (!IsHr(me)) return Denied(); }
            else q = q.Where(f => CanSee(me, S.Employee(f.employeeId)));
            var empIds = body["employeeIds"]?.ToObject<string[]>() ?? body["employeeId"]?.ToObject<string[]>();
            if (empIds != null && empIds.Length > 0) q = q.Where(f => empIds.Contains(f.employeeId));
            var status = ints("status");
            if (status != null && status.Length > 0) q = q.Where(f => status.Contains(f.status));
            var types = ints("flowType");
            if (types != null && types.Length > 0 && !types.Contains(0)) q = q.Where(f => types.Contains(f.type));
            var flowIds = ints("flowId");
            if (flowIds != null && flowIds.Length > 0) q = q.Where(f => flowIds.Contains(f.id));
            if (DateTime.TryParse(str("fromDate"), out var from)) q = q.Where(f => f.to.Date >= from.Date);
            if (DateTime.TryParse(str("toDate"), out var to)) q = q.Where(f => f.from.Date <= to.Date);
            if ((bool?)body["canApproveOnly"] == true) q = q.Where(f => f.status == 1);
            return Page(req, q.OrderByDescending(f => f.from).Select(f => FlowView(f, me)).ToList());
        }

        Resp UpdateFlow(Req req, Employee me)
        {
            var dto = req.Read<FlowModifyDTO>();
            var f = dto == null ? null : S.flows.FirstOrDefault(x => x.id == dto.Id);
            if (f == null) return NotFound("Request");
            var owner = S.Employee(f.employeeId);
            var activity = (int)dto.ActivityTypes;
            if (activity == (int)FlowActivityTypes.Approved || activity == (int)FlowActivityTypes.Rejected)
            {
                if (S.ApproverOf(owner) != me) return Fail(403, "You are not the approver of this request.", 403);
                if (f.status != 1) return Fail(111, "This request is no longer waiting for approval.");
            }
            else if (activity == (int)FlowActivityTypes.Canceled)
            {
                if (owner != me && !IsHr(me)) return Fail(403, "Only the requester or HR can cancel this request.", 403);
                if (f.status != 1 && f.status != 2) return Fail(111, "This request can no longer be canceled.");
            }
            else
                return Fail(111, $"Activity {activity} is not an approve, reject or cancel.");
            f.status = activity;
            f.actions.Add(new FlowAction { id = S.NextId(), employeeId = me.id, code = activity, remark = dto.Remark, level = activity == (int)FlowActivityTypes.Canceled ? 0 : 1, time = S.Now });
            var word = ((FlowActivityTypes)activity).ToString().ToLowerInvariant();
            if (owner != me)
                S.notifications.Add(new Notice
                {
                    id = S.NextId(), employeeId = owner.id, sourceType = (int)NotificationSourceType.FlowAction, sourceId = f.actions.Last().id,
                    notificationType = (int)NotificationType.Proceed, title = $"Leave request {word}",
                    body = $"{me.fullName} {word} your leave request of {f.from:dd/MM/yyyy}.", createdTime = S.Now
                });
            return Ok(null, $"The request was {word}.");
        }

        Resp LeaveUsage(Req req, Employee me)
        {
            var p = req.Read<LeavesUsageFillterParam>() ?? new LeavesUsageFillterParam();
            var ids = p.employeeId?.Where(x => x != null).ToArray();
            if (ids == null || ids.Length == 0) ids = new[] { me.id };
            var year = DateTime.TryParse(p.fromDate, out var fd) ? fd.Year : S.Today.Year;
            var fyStart = new DateTime(year, 1, 1);
            var fyEnd = new DateTime(year, 12, 31);
            var result = new List<SumLeaveUsageViewModels>();
            foreach (var id in ids)
            {
                var e = S.Employee(id);
                if (e == null) return NotFound($"Employee {id}");
                if (!CanSee(me, e)) return Denied();
                foreach (var lt in S.leaveTypes.Where(t => p.leaveTypes == null || p.leaveTypes.Length == 0 || p.leaveTypes.Contains(t.id)))
                {
                    var statuses = p.leaveStatus != null && p.leaveStatus.Length > 0 ? p.leaveStatus : new[] { (int)FlowActivityTypes.Approved };
                    var flows = S.flows.Where(f => f.employeeId == id && f.leaveTypeId == lt.id && statuses.Contains(f.status) && f.from.Date <= fyEnd && f.to.Date >= fyStart).ToList();
                    var used = flows.Sum(LeaveMinutes);
                    var quota = lt.quotaDays * DayMinutes;
                    var remain = Math.Max(0, quota - used);
                    result.Add(new SumLeaveUsageViewModels
                    {
                        employeeId = id, leaveTypeId = lt.id, leaveTypeName = lt.name, leaveTypeLocalName = lt.localName,
                        fiscalYearId = year, fiscalStartDate = fyStart, fiscalEndDate = fyEnd, quotaType = 1,
                        quotaTotalMinutes = quota, quotaDays = lt.quotaDays, unitName = "Day", quotaDecimalDays = lt.quotaDays,
                        usages = new List<UsagesViewModel>
                        {
                            new UsagesViewModel
                            {
                                fromDate = fyStart, toDate = fyEnd, isCurrentQuota = true, isUsaged = used > 0,
                                usagedDays = used / DayMinutes, usagedHours = used % DayMinutes / 60, usagedMinutes = used % 60, usagedTotalMinutes = used,
                                usagedDecimalDays = Math.Round((double)used / DayMinutes, 2), isRemain = remain > 0,
                                remainDays = remain / DayMinutes, remainHours = remain % DayMinutes / 60, remainMinutes = remain % 60, remainTotalMinutes = remain,
                                remainDecimalDays = Math.Round((double)remain / DayMinutes, 2), requestedTimes = flows.Count, isRequest = flows.Count > 0
                            }
                        }
                    });
                }
            }
            return Ok(result);
        }

        #endregion

        #region calendar and statistics

        class Day
        {
            public DateTime date;
            public bool dayOff;
            public string holiday;
            public DateTimeOffset start, end;
            public DateTimeOffset? inTime, outTime;
            public List<Clocking> clockings;
            public List<Flow> leaves;
            public bool leave => leaves.Any(f => f.status == 2);
            public bool pendingLeave => leaves.Any(f => f.status == 1);
            public int late => !dayOff && inTime != null && inTime > start ? (int)(inTime.Value - start).TotalMinutes : 0;
            public int early => !dayOff && outTime != null && outTime < end ? (int)(end - outTime.Value).TotalMinutes : 0;
            public bool onsite => clockings.Any(c => c.isOnsite);
            public bool absent;
        }

        Day DayOf(Employee e, DateTime date)
        {
            var d = new Day { date = date.Date, dayOff = S.IsDayOff(date), holiday = S.HolidayName(date) };
            d.start = S.At(date, S.company.shiftStart);
            d.end = S.At(date, S.company.shiftEnd);
            d.clockings = S.clockings.Where(c => c.employeeId == e.id && c.dateTime.Date == date.Date).OrderBy(c => c.dateTime).ToList();
            d.inTime = d.clockings.FirstOrDefault(c => c.inoutMode == "IN")?.dateTime;
            d.outTime = d.clockings.LastOrDefault(c => c.inoutMode == "OUT")?.dateTime;
            d.leaves = S.flows.Where(f => f.employeeId == e.id && f.type == 4 && (f.status == 1 || f.status == 2) && f.from.Date <= date.Date && f.to.Date >= date.Date).ToList();
            d.absent = !d.dayOff && d.clockings.Count == 0 && !d.leave && (date.Date < S.Today || date.Date == S.Today && S.Now > d.start);
            return d;
        }

        static string StatusOf(Day d) =>
            d.clockings.Count > 0 ? (d.onsite ? "SITE" : d.outTime != null && d.outTime > d.inTime ? "OUT" : "IN")
            : d.leave ? "LEAVE" : d.dayOff ? "DAYOFF" : d.absent ? "ABSENT" : "NOSTATUS";

        Resp CalendarSummary(Req req, Employee me)
        {
            var e = S.Employee(req["id"]);
            if (e == null) return NotFound("Employee");
            if (!CanSee(me, e)) return Denied();
            var from = DateTime.Parse(req.Q("fromDate")).Date;
            var to = DateTime.Parse(req.Q("toDate")).Date;
            var list = new List<EmployeeCalendarSummaryViewDTO>();
            for (var date = from; date <= to && list.Count < 400; date = date.AddDays(1))
            {
                var d = DayOf(e, date);
                var inout = d.leave ? InOutStatus.Leave : d.pendingLeave ? InOutStatus.LeaveRequest
                    : d.clockings.Count == 0 ? InOutStatus.NoStatus
                    : d.inTime == null || d.outTime == null ? InOutStatus.Incomplete
                    : d.late > 0 || d.early > 0 ? InOutStatus.LateEarly : InOutStatus.Complete;
                list.Add(new EmployeeCalendarSummaryViewDTO
                {
                    employeeId = e.id,
                    date = date,
                    isHoliday = d.holiday != null,
                    isWeeklyShiftHoliday = d.dayOff && d.holiday == null,
                    inoutStatus = inout.ToString(),
                    leaveStatus = d.leave ? "Approved" : d.pendingLeave ? "Submitted" : null,
                    statusColor = inout == InOutStatus.Complete ? "#00a000" : inout == InOutStatus.LateEarly || inout == InOutStatus.Incomplete ? "#ff9900"
                        : inout == InOutStatus.Leave || inout == InOutStatus.LeaveRequest ? "#0099FF" : d.absent ? "#c00000" : "#808080",
                    isPendingStatus = d.pendingLeave,
                    summaryDetail = new EmployeeSummaryDetail
                    {
                        employeeId = e.id, shiftName = d.dayOff ? null : S.company.shiftName, shiftShortName = d.dayOff ? null : S.company.shiftName?.Substring(0, 1),
                        startWorkingTime = d.dayOff ? (DateTimeOffset?)null : d.start, endWorkingTime = d.dayOff ? (DateTimeOffset?)null : d.end,
                        isHoliday = d.dayOff, holidayName = d.holiday ?? (d.dayOff ? "Weekly day off" : null), inTime = d.inTime, outTime = d.outTime
                    }
                });
            }
            return Ok(list);
        }

        Resp CalendarDetail(Req req, Employee me)
        {
            var e = S.Employee(req["id"]);
            if (e == null) return NotFound("Employee");
            if (!CanSee(me, e)) return Denied();
            var date = DateTime.Parse(req.Q("fromDate")).Date;
            var d = DayOf(e, date);
            var events = d.clockings.Select(c => new EmployeeCalendarEventViewDTO
            {
                calendarDate = date, fromTime = c.dateTime, toTime = c.dateTime, eventType = c.clockingType, eventAbbv = c.inoutMode,
                eventId = c.logId, description = c.location
            }).ToList();
            events.AddRange(d.leaves.Select(f => new EmployeeCalendarEventViewDTO
            {
                calendarDate = date, fromTime = f.from, toTime = f.to, eventType = f.status == 2 ? "LeaveApproved" : "LeaveSubmitted", eventAbbv = "LV",
                eventId = f.id, description = S.leaveTypes.FirstOrDefault(t => t.id == f.leaveTypeId)?.name
            }));
            return Ok(new EmployeeCalendarDetailViewDTO
            {
                date = date,
                description = d.holiday ?? (d.dayOff ? "Weekly day off" : null),
                shiftName = d.dayOff ? null : S.company.shiftName,
                isWeeklyShift = true,
                isDefaultShift = true,
                startWorkingTime = d.dayOff ? (DateTimeOffset?)null : d.start,
                endWorkingTime = d.dayOff ? (DateTimeOffset?)null : d.end,
                events = events.OrderBy(x => x.fromTime).ToList(),
                spans = new List<EmployeeCalendarDetailSpanViewDTO>(),
                periods = req.QBool("excludePeriods") || d.dayOff ? new List<EmployeeCalendarDetailPeriodViewDTO>() : new List<EmployeeCalendarDetailPeriodViewDTO>
                {
                    new EmployeeCalendarDetailPeriodViewDTO { fromDateTime = d.start.DateTime, toDateTime = d.end.DateTime }
                }
            });
        }

        /// <summary>The team of ?leaderId= (default the caller), checked against the caller.</summary>
        List<Employee> Team(Req req, Employee me, out Resp error)
        {
            error = null;
            var leader = S.Employee(req.Q("leaderId")) ?? me;
            if (leader != me && !IsHr(me)) { error = Denied(); return null; }
            return S.MembersOf(leader, req.QBool("includeSelf"));
        }

        DateTime DateQ(Req req) => DateTime.TryParse(req.Q("date"), out var d) ? d.Date : S.Today;

        Resp OrganizationStatistics(Req req, Employee me)
        {
            var team = Team(req, me, out var error);
            if (error != null) return error;
            var days = team.Select(e => DayOf(e, DateQ(req))).ToList();
            var names = new[] { "Members", "On time", "Late", "Early", "Onsite", "Leave", "Absent" };
            var values = new[]
            {
                team.Count, days.Count(d => d.inTime != null && d.late == 0), days.Count(d => d.late > 0), days.Count(d => d.early > 0),
                days.Count(d => d.onsite), days.Count(d => d.leave), days.Count(d => d.absent)
            };
            var codes = (req.Q("statisticCode") ?? "0,1,2,3,4,5,6").Split(',').Select(int.Parse).Where(c => c >= 0 && c < names.Length);
            return Ok(new OrganizationStatisticsViewDTO
            {
                date = DateQ(req),
                statistics = codes.Select(c => new OrganizationStatisticsDetail { code = c, name = names[c], value = values[c], updatedTime = S.Now }).ToList()
            });
        }

        Resp PersonalStatistics(Req req, Employee me)
        {
            var e = Target(req, me);
            if (!CanSee(me, e)) return Denied();
            var from = DateTime.Parse(req.Q("fromDate")).Date;
            var to = DateTime.Parse(req.Q("toDate")).Date;
            var days = new List<Day>();
            for (var d = from; d <= to; d = d.AddDays(1)) days.Add(DayOf(e, d));
            TimeStatViewDTO stat(IEnumerable<Day> ds, Func<Day, int> minutes, int maxMinutes)
            {
                var list = ds.ToList();
                var total = list.Sum(minutes);
                return new TimeStatViewDTO
                {
                    employeeId = e.id, fromDateTime = from, toDateTime = to, count = list.Count, days = total / DayMinutes, hours = total % DayMinutes / 60,
                    minutes = total % 60, totalMinutes = total, maxMinutes = maxMinutes, totalDecimalDays = Math.Round((double)total / DayMinutes, 2),
                    maxDecimalDays = Math.Round((double)maxMinutes / DayMinutes, 2)
                };
            }
            List<TimeStatViewDTO> when(string flag, Func<TimeStatViewDTO> f) => req.QBool(flag) ? new List<TimeStatViewDTO> { f() } : null;
            var lateLimit = int.TryParse(S.Setting(e, "LateEarlyMinutesPerMonth"), out var l) ? l : 120;
            return Ok(new EmployeeStatViewDTO
            {
                workingHours = DayMinutes / 60.0,
                lateEarly = when("includeLateEarly", () => stat(days.Where(d => d.late > 0 || d.early > 0), d => d.late + d.early, lateLimit)),
                late = when("includeLate", () => stat(days.Where(d => d.late > 0), d => d.late, lateLimit)),
                early = when("includeEarly", () => stat(days.Where(d => d.early > 0), d => d.early, lateLimit)),
                onsite = when("includeOnsite", () => stat(days.Where(d => d.onsite), d => DayMinutes, 0)),
                absent = when("includeAbsent", () => stat(days.Where(d => d.absent), d => DayMinutes, 0)),
                leave = when("includeLeave", () => stat(days.Where(d => d.leave), d => d.leaves.Where(f => f.status == 2).Sum(f => LeaveMinutesOn(f, d.date)), 0))
            });
        }

        Resp WorkingTimeMembers(Req req, Employee me)
        {
            var team = Team(req, me, out var error);
            if (error != null) return error;
            var date = DateQ(req);
            var rows = team.Select(e => (e, d: DayOf(e, date))).ToList();
            var filters = new List<Func<Day, bool>>();
            if (req.QBool("ontime")) filters.Add(d => d.inTime != null && d.late == 0);
            if (req.QBool("late")) filters.Add(d => d.late > 0);
            if (req.QBool("onsite")) filters.Add(d => d.onsite);
            if (req.QBool("leave")) filters.Add(d => d.leave);
            if (req.QBool("absent")) filters.Add(d => d.absent);
            if (req.QBool("dayOff")) filters.Add(d => d.dayOff);
            if (filters.Count > 0) rows = rows.Where(r => filters.Any(f => f(r.d))).ToList();
            return Ok(rows.Select(r => new EmployeeWorkingTimeStatusView
            {
                checkTime = S.Now, employeeId = r.e.id, fullName = r.e.fullName, localFullName = r.e.localFullName, date = date,
                startWorkingTime = r.d.dayOff ? (DateTime?)null : r.d.start.DateTime, endWorkingTime = r.d.dayOff ? (DateTime?)null : r.d.end.DateTime,
                inTime = r.d.inTime, outTime = r.d.outTime, lateMinutes = r.d.late, earlyMinutes = r.d.early, isDayOff = r.d.dayOff,
                status = StatusOf(r.d), position = r.e.position, orgname = S.OrgOf(r.e)?.name, hasPicture = !string.IsNullOrEmpty(r.e.picture)
            }).ToList());
        }

        Resp TeamAttendance(Req req, Employee me)
        {
            var team = Team(req, me, out var error);
            if (error != null) return error;
            var date = DateQ(req);
            return Ok(new TeamAttendanceStatusSummaryViewDTO
            {
                date = date,
                attendances = team.Select(e => (e, d: DayOf(e, date))).Select(r => new AttendanceStatusViewDTO
                {
                    employeeId = r.e.id, fullName = r.e.fullName, localFullName = r.e.localFullName, position = r.e.position, hasPicture = !string.IsNullOrEmpty(r.e.picture),
                    status = StatusOf(r.d), isSubmit = r.d.clockings.Count > 0, startWorkingTime = r.d.dayOff ? (DateTime?)null : r.d.start.DateTime,
                    endWorkingTime = r.d.dayOff ? (DateTime?)null : r.d.end.DateTime, inTime = r.d.inTime, outTime = r.d.outTime, lateMinutes = r.d.late,
                    earlyMinutes = r.d.early, shiftId = 1, isOntime = r.d.inTime != null && r.d.late == 0, isLate = r.d.late > 0, isLeave = r.d.leave,
                    isOnsite = r.d.onsite, isAbsent = r.d.absent, isDayOff = r.d.dayOff
                }).ToList(),
                shiftSelection = new List<AttendanceShiftSelectionViewDTO> { new AttendanceShiftSelectionViewDTO { shiftId = 1, shiftName = S.company.shiftName, isDefault = true } }
            });
        }

        #endregion

        #region employees, members, roles

        EmployeeOrganizationDetail OrgDetail(Employee e, Organization o) =>
            new EmployeeOrganizationDetail { organizationId = o.id, organizationName = o.name, isDefault = true, isLeader = o.leaderId == e.id, displayOrder = 1 };

        EmployeeMinimumViewDTO Minimum(Employee e, bool includeOrg)
        {
            var org = S.OrgOf(e);
            return new EmployeeMinimumViewDTO
            {
                employeeId = e.id, firstName = e.firstName, lastName = e.lastName, localfirstname = e.localFirstName, locallastname = e.localLastName,
                name = e.fullName, position = e.position,
                thumbnail = string.IsNullOrEmpty(e.picture) ? null : Convert.FromBase64String(e.picture),
                organizations = includeOrg && org != null ? new List<EmployeeOrganizationDetail> { OrgDetail(e, org) } : null
            };
        }

        static bool Matches(Employee e, string text) => string.IsNullOrEmpty(text)
            || new[] { e.id, e.firstName, e.lastName, e.localFirstName, e.localLastName, e.position }.Any(s => s != null && s.IndexOf(text, StringComparison.OrdinalIgnoreCase) >= 0);

        Resp Members(Req req, Employee me)
        {
            var team = Team(req, me, out var error);
            if (error != null) return error;
            var orgId = req.QInt("organizationId");
            var list = team.Where(e => (orgId == null || e.organizationId == orgId) && Matches(e, req.Q("filterText")))
                .OrderBy(e => e.id).Select(e => Minimum(e, req.QBool("includeOrg"))).ToList();
            return Page(req, list);
        }

        Resp EmployeesFilter(Req req, Employee me)
        {
            var q = S.employees.Where(e => Matches(e, req.Q("filter")));
            if (req.Q("isActive") != null) q = q.Where(e => e.isActive == req.QBool("isActive"));
            var notInOrg = req.QInt("notInOrg");
            if (notInOrg != null) q = q.Where(e => e.organizationId != notInOrg);
            return Page(req, q.OrderBy(e => e.id).Select(e => Minimum(e, req.QBool("includeOrg"))).ToList());
        }

        EmployeeViewDTO EmployeeView(Employee e)
        {
            var org = S.OrgOf(e);
            var pic = string.IsNullOrEmpty(e.picture) ? null : Convert.FromBase64String(e.picture);
            return new EmployeeViewDTO
            {
                id = e.id, firstName = e.firstName, lastName = e.lastName, localFirstName = e.localFirstName, localLastName = e.localLastName,
                gender = e.gender, position = e.position, organizations = org == null ? new List<EmployeeOrganizationDetail>() : new List<EmployeeOrganizationDetail> { OrgDetail(e, org) },
                roles = e.roles.ToList(), userId = e.userName, userName = e.userName, preferLanguage = e.preferLanguage, email = e.email, mobileNo = e.mobileNo,
                isActive = e.isActive, picture = e.fullPicture == null ? pic : Convert.FromBase64String(e.fullPicture), thumbnail = pic, croppedPicture = pic,
                startWorkingDate = e.startWorkingDate, createdTime = S.Now, updatedTime = e.pictureTime ?? S.Now
            };
        }

        Resp GetEmployee(Req req, Employee me)
        {
            var e = S.Employee(req["id"]);
            if (e == null) return NotFound("Employee");
            if (!CanSee(me, e)) return Denied();
            return Ok(EmployeeView(e));
        }

        Resp CreateEmployee(Req req, Employee me)
        {
            if (!IsHr(me)) return Denied();
            var created = new List<string>();
            foreach (var c in req.Read<List<EmployeeCreateDTO>>() ?? new List<EmployeeCreateDTO>())
            {
                if (string.IsNullOrEmpty(c.EmployeeId) || string.IsNullOrEmpty(c.Username)) return Fail(111, "Employee id and user name are required.");
                if (S.Employee(c.EmployeeId) != null) return Fail(111, $"Employee {c.EmployeeId} already exists.");
                if (S.employees.Any(x => string.Equals(x.userName, c.Username, StringComparison.OrdinalIgnoreCase))) return Fail(111, $"User name {c.Username} is taken.");
                if (c.Password != c.ConfirmPassword) return Fail(111, "Password and confirmation differ.");
                S.employees.Add(new Employee
                {
                    id = c.EmployeeId, userName = c.Username, password = c.Password, firstName = c.FirstName, lastName = c.LastName,
                    localFirstName = c.LocalFirstName, localLastName = c.LocalLastName, gender = c.Gender, email = c.Email, mobileNo = c.MobileNo,
                    position = c.Position, isActive = c.IsActive, preferLanguage = c.PreferLanguage, picture = string.IsNullOrEmpty(c.Picture) ? null : c.Picture,
                    organizationId = c.Organizations?.Select(o => (int?)JObject.FromObject(o)["organizationId"]).FirstOrDefault(o => o != null) ?? me.organizationId,
                    roles = c.Roles ?? new List<string> { "Employee" }
                });
                created.Add(c.EmployeeId);
            }
            return Ok(new { employeeIds = created }, $"Created {string.Join(", ", created)}.");
        }

        Resp UpdateEmployee(Req req, Employee me)
        {
            foreach (var u in req.Read<List<EmployeeUpdateDataDTO>>() ?? new List<EmployeeUpdateDataDTO>())
            {
                var e = S.Employee(u.EmployeeId);
                if (e == null) return NotFound("Employee");
                if (e != me && !IsHr(me)) return Denied();
                if (!string.IsNullOrEmpty(u.Password))
                {
                    if (u.Password != u.ConfirmPassword) return Fail(111, "Password and confirmation differ.");
                    e.password = u.Password;
                }
                e.firstName = u.FirstName ?? e.firstName;
                e.lastName = u.LastName ?? e.lastName;
                e.localFirstName = u.LocalFirstName ?? e.localFirstName;
                e.localLastName = u.LocalLastName ?? e.localLastName;
                e.gender = u.Gender;
                e.email = u.Email ?? e.email;
                e.mobileNo = u.MobileNo ?? e.mobileNo;
                e.position = u.Position ?? e.position;
                e.isActive = u.IsActive;
                e.preferLanguage = u.PreferLanguage ?? e.preferLanguage;
                if (u.updateRoles && u.Roles != null && IsHr(me)) e.roles = u.Roles;
            }
            return Ok(null, "Employee saved.");
        }

        Resp DeleteEmployee(Req req, Employee me)
        {
            if (!IsHr(me)) return Denied();
            var e = S.Employee(req["id"]);
            if (e == null) return NotFound("Employee");
            if (e == me) return Fail(111, "You cannot delete yourself.");
            S.employees.Remove(e);
            foreach (var key in S.sessions.Where(s => s.Value.user == e).Select(s => s.Key).ToList()) S.sessions.Remove(key);
            return Ok(null, $"Employee {e.id} deleted.");
        }

        Resp GetUserRoles(Req req, Employee me)
        {
            var e = S.employees.FirstOrDefault(x => string.Equals(x.userName, req["user"], StringComparison.OrdinalIgnoreCase));
            if (e == null) return NotFound("User");
            if (!CanSee(me, e)) return Denied();
            var roles = S.company.roles.Where(r => !req.QBool("excludeSystem") || r != "System");
            return Ok(roles.Select(r => new UserRolesDTO { userName = e.userName, roleName = r, isInRole = e.roles.Contains(r) }).ToList());
        }

        Resp PutUserRoles(Req req, Employee me)
        {
            if (!me.roles.Contains("Administrator")) return Denied();
            foreach (var ur in req.Read<List<UserRolesDTO>>() ?? new List<UserRolesDTO>())
            {
                var e = S.employees.FirstOrDefault(x => string.Equals(x.userName, ur.userName, StringComparison.OrdinalIgnoreCase));
                if (e == null) return NotFound("User");
                if (!S.company.roles.Contains(ur.roleName)) return NotFound($"Role {ur.roleName}");
                e.roles.Remove(ur.roleName);
                if (ur.isInRole) e.roles.Add(ur.roleName);
            }
            return Ok(null, "Roles saved.");
        }

        #endregion

        #region settings and notifications

        Settings SettingView(SettingDef d) => new Settings
        {
            id = d.id, key = d.key, description = d.description, localDescription = d.localDescription, type = d.type, defaultValue = d.defaultValue,
            employeeLevel = true, organizationLevel = false, tenantLevel = true, selfEditable = d.selfEditable, displayOrder = d.displayOrder,
            selection = new List<object>(), createdTime = S.Now, updatedTime = S.Now
        };

        Resp GetSettings(Req req, Employee me)
        {
            var key = req.Q("Key");
            return Ok(S.settings.Where(d => string.IsNullOrEmpty(key) || d.key == key).OrderBy(d => d.displayOrder).Select(SettingView).ToList());
        }

        Resp EmployeeSettingsFilter(Req req, Employee me)
        {
            var f = req.Read<EmployeeSettingFilterDTO>();
            var ids = f?.employee?.employeeId;
            var q = S.employees.Where(e => ids == null || ids.Length == 0 || ids.Contains(e.id));
            var key = f?.settings?.key;
            if (!string.IsNullOrEmpty(key))
                q = q.Where(e => (f.settings.useDefault == null || f.settings.useDefault == !e.settings.ContainsKey(key))
                                 && (f.settings.value == null || S.Setting(e, key) == f.settings.value));
            return Ok(q.Select(e => e.id).ToList());
        }

        Resp SetSetting(Employee me, string employeeId, string key, string value, bool useDefault)
        {
            var e = string.IsNullOrEmpty(employeeId) ? me : S.Employee(employeeId);
            if (e == null) return NotFound("Employee");
            var def = S.settings.FirstOrDefault(d => d.key == key);
            if (def == null) return NotFound($"Setting {key}");
            if (e == me ? !def.selfEditable && !IsHr(me) : !IsHr(me) && S.ApproverOf(e) != me) return Denied();
            if (def.type == (byte)SettingTypes.Boolean && !useDefault && !bool.TryParse(value, out _)) return Fail(111, $"{key} takes true or false.");
            if (def.type == (byte)SettingTypes.Integer && !useDefault && !int.TryParse(value, out _)) return Fail(111, $"{key} takes a whole number.");
            if (useDefault) e.settings.Remove(key);
            else e.settings[key] = def.type == (byte)SettingTypes.Boolean ? value.ToLowerInvariant() : value;
            return null;
        }

        Resp PutEmployeeSettings(Req req, Employee me)
        {
            var results = new List<object>();
            foreach (var u in req.Read<List<EmployeeSettingUpdateDTO>>() ?? new List<EmployeeSettingUpdateDTO>())
            {
                var key = S.settings.FirstOrDefault(d => d.id == u.settingId)?.key;
                var error = SetSetting(me, u.employeeId, key ?? $"#{u.settingId}", u.value, u.useDefault);
                if (error != null) return error;
                results.Add(new { u.employeeId, u.settingId, u.value, u.useDefault });
            }
            return Ok(results, "Settings saved.");
        }

        Resp PutEmployeeSettingsByKey(Req req, Employee me)
        {
            foreach (var u in req.Read<List<EmployeeSettingUpdateByKeyDTO>>() ?? new List<EmployeeSettingUpdateByKeyDTO>())
            {
                var error = SetSetting(me, u.employeeId, u.key, u.value, u.useDefault);
                if (error != null) return error;
            }
            return Ok(null, "Setting saved.");
        }

        Resp EmployeeSettingsList(Req req, Employee me)
        {
            var f = req.Read<EmployeeSettingGetListDTO>() ?? new EmployeeSettingGetListDTO();
            var ids = f.employeeId == null || f.employeeId.Length == 0 ? new[] { me.id } : f.employeeId;
            var list = new List<EmployeeSettingListViewDTO>();
            foreach (var id in ids)
            {
                var e = S.Employee(id);
                if (e == null) return NotFound($"Employee {id}");
                if (!CanSee(me, e)) return Denied();
                foreach (var d in S.settings.Where(d => string.IsNullOrEmpty(f.key) || d.key == f.key))
                {
                    var org = S.OrgOf(e);
                    list.Add(new EmployeeSettingListViewDTO
                    {
                        employeeId = e.id, settingId = d.id, key = d.key, description = d.description, localDescription = d.localDescription,
                        displayOrder = d.displayOrder, type = d.type, value = S.Setting(e, d.key), defaultValue = d.defaultValue,
                        useDefault = !e.settings.ContainsKey(d.key), employeeLevel = true, selfEditable = d.selfEditable, selection = new List<object>(),
                        employeeFullName = e.fullName, employeeFullLocalName = e.localFullName, hasPicture = !string.IsNullOrEmpty(e.picture),
                        organizations = org == null ? null : new List<EmployeeOrganizationDetail> { OrgDetail(e, org) },
                        createdTime = S.Now, updatedTime = S.Now
                    });
                }
            }
            return Ok(list);
        }

        IEnumerable<Notice> MyNotices(Req req, Employee me)
        {
            var q = S.notifications.Where(n => n.employeeId == me.id);
            q = req.Q("deleted") != null ? q.Where(n => n.deleted == req.QBool("deleted")) : q.Where(n => !n.deleted);
            if (req.Q("seen") != null) q = q.Where(n => n.seen == req.QBool("seen"));
            return q.OrderByDescending(n => n.createdTime);
        }

        Resp Notifications(Req req, Employee me) => Page(req, MyNotices(req, me).Select(n => new NotificationContentsViewDTO
        {
            id = n.id, notificationId = n.id, sourceType = n.sourceType, subType = n.subType, sourceId = n.sourceId, notificationType = n.notificationType,
            title = n.title, body = n.body, priority = "high", channelId = "CTA-NOTI_badge", employeeId = n.employeeId, userName = me.userName,
            seen = n.seen, deleted = n.deleted, createdTime = n.createdTime, updatedTime = n.createdTime
        }).ToList());

        Resp NotificationCount(Req req, Employee me) => Ok((long)MyNotices(req, me).Count());

        Resp MarkNotifications(Req req, Employee me, Action<Notice> change, string done)
        {
            var ids = (req.Json as JArray)?.Select(x => (int)x["id"]).ToList() ?? new List<int>();
            foreach (var id in ids)
            {
                var n = S.notifications.FirstOrDefault(x => x.id == id && x.employeeId == me.id);
                if (n == null) return NotFound($"Notification {id}");
                change(n);
            }
            return Ok(null, $"{ids.Count} notification(s) {done}.");
        }

        Resp SeenNotifications(Req req, Employee me) => MarkNotifications(req, me, n => n.seen = true, "marked as seen");

        Resp DeleteNotifications(Req req, Employee me) => MarkNotifications(req, me, n => n.deleted = true, "deleted");

        #endregion
    }
}
