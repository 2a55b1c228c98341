// Stand-in for the ERP API (the asset server the 002 client `ErpApiServices` talks to), under
// /erpapi/. Replies use the envelope the client reads: { Result, Message, Data } with Result 0 on
// success; the log-in answers the bare ErpUser. A request without a valid bearer token gets HTTP
// 401, on which the client logs in again and retries once. Data is the "erp" part of the seed,
// kept as JSON in the client's model shapes (Models/CyraRo) and changed by the requests.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;

namespace Server
{
    /// <summary>
    /// Answers the API's routes from the shared Store's JSON: Routes binds each path to a handler,
    /// and A wraps every handler except Login with a check that the bearer token names a session
    /// Login stored and that the session has not expired. The seven form kinds share one set of
    /// handlers for listing, detail, create, update, items and attachments, driven by their Kind
    /// record, and a form accepts changes only while its status is N. Counting builds a room's
    /// count sheet, adding unscanned assets as not found, and a scan then marks an item found or
    /// misplaced. Write-off forms hold groups of items, and each group's TotalCostEstimate is
    /// recomputed after every change to its items.
    /// </summary>
    public class Erp
    {
        /// <summary>One kind of asset form: where it lives in the seed and how its routes name it.</summary>
        class Kind
        {
            public string Key;          // collection under erp.forms
            public string Table;        // attachment reference table (the change forms share one)
            public string Prefix;       // code prefix of new forms
            public string[] ItemKeys;   // names of the form id inside an item and in item requests
            public string[] FileKeys;   // names of the form id in attachment requests
        }

        static readonly Kind Requisition = new Kind { Key = "requisition", Table = "AssetRequisition", Prefix = "RQ", ItemKeys = new[] { "AssetRequisitionId" }, FileKeys = new[] { "AssetRequisitionId" } };
        static readonly Kind Borrow = new Kind { Key = "borrow", Table = "AssetChangeForm", Prefix = "BR", ItemKeys = new[] { "AssetChangeFormId", "AsseBorrowFormId" }, FileKeys = new[] { "AssetChangeFormId", "AssetBorrowFormId" } };
        static readonly Kind ReturnForm = new Kind { Key = "returnForm", Table = "AssetChangeForm", Prefix = "RF", ItemKeys = new[] { "AssetChangeFormId", "AsseBorrowFormId" }, FileKeys = new[] { "AssetChangeFormId", "AssetReturnFormId" } };
        static readonly Kind Transfer = new Kind { Key = "transfer", Table = "AssetChangeForm", Prefix = "TF", ItemKeys = new[] { "AssetChangeFormId" }, FileKeys = new[] { "AssetChangeFormId" } };
        static readonly Kind Return = new Kind { Key = "return", Table = "AssetReturn", Prefix = "RT", ItemKeys = new[] { "AssetReturnId" }, FileKeys = new[] { "AssetReturnId" } };
        static readonly Kind Maintenance = new Kind { Key = "maintenance", Table = "AssetMaintenanceForm", Prefix = "MT", ItemKeys = new[] { "AssetMaintenanceFormId" }, FileKeys = new[] { "AssetMaintenanceFormId" } };
        static readonly Kind WriteOff = new Kind { Key = "writeOff", Table = "AssetWriteOff", Prefix = "WO", ItemKeys = new[] { "AssetWriteOffId" }, FileKeys = new[] { "AssetWriteOffId" } };
        static readonly Kind[] ChangeForms = { Borrow, ReturnForm, Transfer };

        static readonly Dictionary<string, string> StatusNames = new Dictionary<string, string>
        {
            ["N"] = "New", ["S"] = "Submitted", ["A"] = "Approved", ["R"] = "Rejected", ["C"] = "Canceled", ["F"] = "Finished"
        };

        readonly Store S;
        JObject E => S.erp;

        public Erp(Store store)
        {
            S = store;
        }

        public List<Route> Routes()
        {
            var routes = new List<Route>
            {
                new Route("POST", "api/User/Login", Login),
                // lookups and assets
                new Route("GET", "Asset/GetAssetTypeList", A((r, u) => Ok(E["types"]))),
                new Route("GET", "Asset/GetAssetClassList", A((r, u) => Ok(E["classes"]))),
                new Route("GET", "Asset/GetAssetStatusList", A((r, u) => Ok(E["statuses"]))),
                new Route("GET", "Asset/GetAssetStatusListForAssetWriteOff", A((r, u) => Ok(E["writeOffStatuses"]))),
                new Route("POST", "Asset/GetAssetList", A((r, u) => Assets(r, null))),
                new Route("POST", "Asset/GetAssetDetail", A(AssetDetail)),
                new Route("POST", "Asset/GetAssetImage", A(AssetImages)),
                new Route("POST", "Asset/PostAssetImage", A(AddAssetImage)),
                new Route("POST", "Asset/SetMainAssetImage", A(SetMainImage)),
                new Route("POST", "Asset/DeleteAssetImage", A(DeleteAssetImage)),
                new Route("GET", "Asset/GetAssetChangeList", A(AssetChanges)),
                // counting
                new Route("POST", "Asset/GetAssetTrackOrganization", A((r, u) => Ok(E["organizations"]))),
                new Route("POST", "Asset/GetAssetTrackingList", A((r, u) => Ok(E["tracks"]))),
                new Route("GET", "Asset/GetAssetTrackRoomList", A(Rooms)),
                new Route("POST", "Asset/GetAssetTrackDetail", A(TrackDetail)),
                new Route("POST", "Asset/PostAssetTrackItem", A(ScanTrackItem)),
                new Route("POST", "Asset/UpdateAssetTrackItem", A(UpdateTrackItem)),
                // people and organisation pick lists
                new Route("GET", @"\w+/Get\w+?(?<kind>HeadOfficer|Director|Officer|Approver|Division)List", A(Actors)),
                // pick lists of assets for a form
                new Route("POST", "AssetRequisition/GetAssetListForAssetRequisition", A((r, u) => Assets(r, Requisition))),
                new Route("POST", "AssetRequisition/GetAssetListForAssetBorrowForm", A((r, u) => Assets(r, Borrow))),
                new Route("POST", "AssetRequisition/GetAssetListForAssetReturnForm", A((r, u) => Assets(r, ReturnForm))),
                new Route("POST", "AssetRequisition/GetAssetListForAssetTransferForm", A((r, u) => Assets(r, Transfer))),
                new Route("POST", "AssetReturn/GetAssetListForAssetReturn", A((r, u) => Assets(r, Return))),
                new Route("POST", "AssetMaintenanceForm/GetAssetListForAssetMaintenanceForm", A((r, u) => Assets(r, Maintenance))),
                new Route("POST", "Asset/GetAssetListForAssetWriteOff", A((r, u) => Assets(r, WriteOff))),
                // write-off groups and their items
                new Route("POST", "Asset/PostAssetWriteOffGroup", A(SaveGroup)),
                new Route("POST", "Asset/PutAssetWriteOffGroup", A(SaveGroup)),
                new Route("GET", "Asset/DeleteAssetWriteOffGroup", A(DeleteGroup)),
                new Route("GET", "Asset/GetAssetWriteOffGroupDetail", A((r, u) => FindGroup(r.QInt("Id"), out var g) == null ? Fail("Group not found.") : Ok(g))),
                new Route("POST", "Asset/PostAssetWriteOffItem", A(AddGroupItem)),
                new Route("POST", "Asset/PutAssetWriteOffItem", A(UpdateGroupItem)),
                new Route("POST", "Asset/DeleteAssetWriteOffItem", A(DeleteGroupItem)),
                new Route("GET", "Asset/GetAssetWriteOffItemDetail", A(GroupItemDetail)),
            };
            // the forms: list, detail, create, update, items, attachments
            void form(Kind k, string list, string detail, string detailId, string create, string update, string addItem, string deleteItem, params string[] files)
            {
                routes.Add(new Route("POST", list, A((r, u) => List(r, k))));
                routes.Add(new Route("GET", detail, A((r, u) => Detail(k, r.QInt(detailId)))));
                routes.Add(new Route("POST", create, A((r, u) => Create(r, u, k))));
                routes.Add(new Route("POST", update, A((r, u) => Update(r, u, k))));
                if (addItem != null) routes.Add(new Route("POST", addItem, A((r, u) => AddItems(r, u, k))));
                if (deleteItem != null) routes.Add(new Route("POST", deleteItem, A((r, u) => DeleteItem(r, k))));
                for (var i = 0; i + 2 < files.Length; i += 3)
                {
                    routes.Add(new Route("GET", files[i], A(GetFile)));
                    routes.Add(new Route("POST", files[i + 1], A((r, u) => AddFile(r, u, k))));
                    routes.Add(new Route("GET", files[i + 2], A(DeleteFile)));
                }
            }
            form(Requisition, "AssetRequisition/GetAssetRequisitonList", "AssetRequisition/GetAssetRequisitonDetail", "AssetRequisitionId",
                "AssetRequisition/PostAssetRequisition", "AssetRequisition/PutAssetRequisitonDetail",
                "AssetRequisition/PostAssetRequisitionItem", "AssetRequisition/DeleteAssetRequisitionItem",
                "AssetRequisition/GetAssetRequisitionAttachFile", "AssetRequisition/PostAssetRequisitionAttachFile", "AssetRequisition/DeleteAssetRequisitonAttachFile");
            form(Borrow, "AssetChangeForm/GetAssetBorrowFormList", "AssetChangeForm/GetAssetBorrowFormDetail", "Id",
                "AssetChangeForm/PostAssetBorrowForm", "AssetChangeForm/PutAssetBorrowFormDetail",
                "AssetChangeForm/PostAssetBorrowFormItem", "AssetChangeForm/DeleteAssetBorrowFormItem",
                "AssetChangeForm/GetAssetChangeFormAttachFile", "AssetChangeForm/PostAssetChangeFormAttachFile", "AssetChangeForm/DeleteAssetChangeFormAttachFile",
                "AssetBorrowForm/GetAssetBorrowFormAttachFile", "AssetBorrowForm/PostAssetBorrowFormAttachFile", "AssetBorrowForm/DeleteAssetBorrowFormAttachFile");
            form(ReturnForm, "AssetChangeForm/GetAssetReturnFormList", "AssetChangeForm/GetAssetReturnFormDetail", "Id",
                "AssetChangeForm/PostAssetReturnForm", "AssetChangeForm/PutAssetReturnFormDetail",
                "AssetChangeForm/PostAssetReturnFormItem", "AssetChangeForm/DeleteAssetReturnFormItem",
                "AssetReturnForm/GetAsseReturnFormAttachFile", "AssetReturnForm/PostAssetReturnFormAttachFile", "AssetReturnForm/DeleteAssetReturnFormAttachFile");
            form(Transfer, "AssetChangeForm/GetAssetTransferFormList", "AssetChangeForm/GetAssetTransferFormDetail", "Id",
                "AssetChangeForm/PostAssetTransferForm", "AssetChangeForm/PutAssetTransferFormDetail",
                "AssetChangeForm/PostAssetTransferFormItem", "AssetChangeForm/DeleteAssetTransferFormItem");
            form(Return, "AssetReturn/GetAssetReturnList", "AssetReturn/GetAssetReturnDetail", "Id",
                "AssetReturn/PostAssetReturn", "AssetReturn/PutAssetReturnDetail",
                "AssetReturn/PostAssetReturnItem", "AssetReturn/DeleteAssetReturnItem",
                "AssetReturn/GetAssetReturnAttachFile", "AssetReturn/PostAssetReturnAttachFile", "AssetReturn/DeleteAssetReturnAttachFile");
            form(Maintenance, "AssetMaintenanceForm/GetAssetMaintenanceFormList", "AssetMaintenanceForm/GetAssetMaintenanceFormDetail", "AssetMaintenanceFormId",
                "AssetMaintenanceForm/PostAssetMaintenanceForm", "AssetMaintenanceForm/PutAssetMaintenanceFormDetail",
                "AssetMaintenanceForm/PostAssetMaintenanceFormItem", "AssetMaintenanceForm/DeleteAssetMaintenanceFormItem",
                "AssetMaintenanceForm/GetAssetMaintenanceFormAttachFile", "AssetMaintenanceForm/PostAssetMaintenanceFormAttachFile", "AssetMaintenanceForm/DeleteAssetMaintenanceFormAttachFile");
            form(WriteOff, "Asset/GetAssetWriteOffList", "Asset/GetAssetWriteOffDetail", "Id",
                "Asset/PostAssetWriteOff", "Asset/PutAssetWriteOffDetail", null, null,
                "Asset/GetAssetWriteOffAttachFile", "Asset/PostAssetWriteOffAttachFile", "Asset/DeleteAssetWriteOffAttachFile");
            return routes;
        }

        #region envelope and session

        static Resp Ok(object data, string message = "Success") => Resp.Json(new { Result = 0, Message = message, Data = data });

        static Resp Fail(string message) => Resp.Json(new { Result = 1, Message = message, Data = (object)null });

        Func<Req, Resp> A(Func<Req, JObject, Resp> handler) => req =>
        {
            var token = req.Bearer;
            if (token == null || !S.erpSessions.TryGetValue(token, out var user) || (DateTimeOffset)user["expires"] < DateTimeOffset.UtcNow)
                return Resp.Json(new { Result = -1, Message = "Unauthorized" }, 401);
            return handler(req, user);
        };

        Resp Login(Req req)
        {
            var body = req.Json as JObject ?? new JObject();
            var user = Users.FirstOrDefault(u => string.Equals((string)u["UserName"], (string)body["UserName"], StringComparison.OrdinalIgnoreCase));
            if (user == null || (string)user["Password"] != (string)body["Password"])
                return Resp.Json(new { Result = 1, Message = "User name or password is incorrect." }, 400);
            var token = Guid.NewGuid().ToString("N");
            var session = (JObject)user.DeepClone();
            session["expires"] = DateTimeOffset.UtcNow.AddMinutes(S.company.tokenMinutes);
            S.erpSessions[token] = session;
            return Resp.Json(new
            {
                Name = (string)user["Name"], LastName = (string)user["LastName"], Email = (string)user["Email"], Token = token,
                UserId = (int)user["UserId"], OfficerId = (int)user["OfficerId"], OrganizationId = (int)user["OrganizationId"], AllRole = user["AllRole"]
            });
        }

        IEnumerable<JObject> Users => E["users"].Cast<JObject>();

        int NextId() => S.NextId();

        #endregion

        #region lookups, assets, images, changes

        JObject Org(int? id) => E["organizations"].Cast<JObject>().FirstOrDefault(o => (int)o["Id"] == id);

        JObject Division(int? id) => E["organizations"].SelectMany(o => o["Divisions"] ?? new JArray()).Cast<JObject>().FirstOrDefault(d => (int)d["Id"] == id);

        JObject Officer(int? id) => Users.FirstOrDefault(u => (int)u["OfficerId"] == id);

        JObject Asset(int? id) => E["assets"].Cast<JObject>().FirstOrDefault(a => (int)a["id"] == id);

        Resp Actors(Req req, JObject user)
        {
            var kind = req["kind"];
            var orgId = req.QInt("OrgId");
            // A division's id (the requisition's receiver directors) lists its organization's people.
            orgId = (int?)E["organizations"].FirstOrDefault(o => (o["Divisions"] ?? new JArray()).Any(d => (int)d["Id"] == orgId))?["Id"] ?? orgId;
            if (kind == "Division")
                return Ok(E["organizations"].SelectMany(o => o["Divisions"] ?? new JArray())
                    .Select(d => new { Id = (int)d["Id"], Value = (string)d["Value"], Name = (string)d["Name"] }).ToList());
            var list = Users.Where(u => u["Kinds"]?.Values<string>().Contains(kind) == true && (orgId == null || (int)u["OrganizationId"] == orgId))
                .Select(u => new { Id = (int)u["OfficerId"], Value = ((int)u["OfficerId"]).ToString(), Name = $"{u["Name"]} {u["LastName"]}", WorkPositionId = (int?)u["WorkPositionId"], PositionName = (string)u["PositionName"] })
                .ToList();
            return Ok(list);
        }

        static bool Has(JObject body, string key, out JToken value)
        {
            value = body?.Properties().FirstOrDefault(p => p.Name.Equals(key, StringComparison.OrdinalIgnoreCase))?.Value;
            return value != null && value.Type != JTokenType.Null && !(value.Type == JTokenType.String && (string)value == "") && !(value.Type == JTokenType.Integer && (int)value == 0);
        }

        /// <summary>The asset list, filtered by the request; for a form kind, without the assets the
        /// form (named by its id in the request) already holds.</summary>
        Resp Assets(Req req, Kind kind)
        {
            var body = req.Json as JObject ?? new JObject();
            IEnumerable<JObject> q = E["assets"].Cast<JObject>();
            if (Has(body, "AssetCode", out var code)) q = q.Where(a => ((string)a["code"]).IndexOf((string)code, StringComparison.OrdinalIgnoreCase) >= 0);
            if (Has(body, "AssetNumberGFMIS", out var gfmis)) q = q.Where(a => ((string)a["assetNumberGfmis"] ?? "").IndexOf((string)gfmis, StringComparison.OrdinalIgnoreCase) >= 0);
            if (Has(body, "AssetSpecBrand", out var spec)) q = q.Where(a => ((string)a["assetSpecBrand"] ?? "").IndexOf((string)spec, StringComparison.OrdinalIgnoreCase) >= 0);
            if (Has(body, "AssetClassId", out var cls)) q = q.Where(a => (int)a["assetClassId"] == (int)cls);
            if (Has(body, "AssetTypeId", out var type)) q = q.Where(a => (int)a["assetTypeId"] == (int)type);
            if (Has(body, "OrganizationId", out var org)) q = q.Where(a => (int?)a["organizationId"] == (int)org);
            if (Has(body, "RoomCode", out var room)) q = q.Where(a => (string)a["room"] == (string)room);
            if (Has(body, "AssetStatusName", out var status)) q = q.Where(a => (string)a["assetStatusNameThai"] == (string)status || (string)a["assetStatus"] == (string)status);
            if (kind != null)
            {
                var formId = kind.ItemKeys.Concat(kind.FileKeys).Select(k => Has(body, k, out var v) ? (int?)v : null).FirstOrDefault(v => v != null);
                var form = formId == null ? null : Find(kind, formId);
                if (form != null)
                {
                    var held = Items(kind, form).Select(i => (int)i["AssetId"]).ToHashSet();
                    q = q.Where(a => !held.Contains((int)a["id"]));
                }
                if (kind == WriteOff && Has(body, "AssetWriteOffGroupId", out var gid) && FindGroup((int)gid, out var group) != null)
                {
                    var held = group["ItemDatas"].Select(i => (int)i["AssetId"]).ToHashSet();
                    q = q.Where(a => !held.Contains((int)a["id"]));
                }
            }
            // each asset names its photos (id and main flag); the app fetches each photo's data by its id
            return Ok(q.Select(a => { var c = (JObject)a.DeepClone(); c["assetImage"] = new JArray(Images((int)a["id"]).Select(i => new JObject { ["Id"] = i["Id"], ["IsMain"] = i["IsMain"] })); return c; }).ToList());
        }

        Resp AssetDetail(Req req, JObject user)
        {
            var code = (string)(req.Json as JObject)?["AssetCode"];
            var asset = E["assets"].Cast<JObject>().FirstOrDefault(a => string.Equals((string)a["code"], code, StringComparison.OrdinalIgnoreCase));
            if (asset == null) return Fail($"Asset {code} not found.");
            var copy = (JObject)asset.DeepClone();
            copy["assetImage"] = new JArray(Images((int)asset["id"]).Select(i => new JObject { ["Id"] = i["Id"], ["IsMain"] = i["IsMain"], ["ImageData"] = i["ImageData"] }));
            return Ok(copy);
        }

        IEnumerable<JObject> Images(int assetId) => E["assetImages"].Cast<JObject>().Where(i => (int)i["AssetId"] == assetId);

        Resp AssetImages(Req req, JObject user)
        {
            var id = (int?)(req.Json as JObject)?["Id"];
            var images = E["assetImages"].Cast<JObject>().Where(i => (int)i["Id"] == id).ToList();
            if (images.Count == 0) return Fail("Image not found.");
            return Ok(images);
        }

        Resp AddAssetImage(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            var assetId = (int?)b["AssetId"];
            if (Asset(assetId) == null) return Fail("Asset not found.");
            var data = (string)b["imageData"];
            if (string.IsNullOrEmpty(data)) return Fail("Image data is required.");
            var isMain = (string)b["isMain"] == "Y" || !Images(assetId.Value).Any();
            if (isMain) foreach (var i in Images(assetId.Value)) i["IsMain"] = "N";
            var image = new JObject
            {
                ["Id"] = NextId(), ["AssetId"] = assetId, ["Sequence"] = Images(assetId.Value).Count() + 1, ["ImageData"] = data, ["Filename"] = b["fileName"],
                ["Extension"] = b["extension"], ["RowGuid"] = Guid.NewGuid().ToString(), ["CreateBy"] = b["UserId"], ["CreateOn"] = S.Now.DateTime,
                ["FileSize"] = data.Length * 3 / 4, ["IsMain"] = isMain ? "Y" : "N"
            };
            ((JArray)E["assetImages"]).Add(image);
            return Ok(image, "Image saved.");
        }

        Resp SetMainImage(Req req, JObject user)
        {
            var id = (int?)(req.Json as JObject)?["Id"];
            var image = E["assetImages"].Cast<JObject>().FirstOrDefault(i => (int)i["Id"] == id);
            if (image == null) return Fail("Image not found.");
            foreach (var i in Images((int)image["AssetId"])) i["IsMain"] = "N";
            image["IsMain"] = "Y";
            return Ok(image, "Main image set.");
        }

        Resp DeleteAssetImage(Req req, JObject user)
        {
            var id = (int?)(req.Json as JObject)?["Id"];
            var image = E["assetImages"].Cast<JObject>().FirstOrDefault(i => (int)i["Id"] == id);
            if (image == null) return Fail("Image not found.");
            image.Remove();
            if ((string)image["IsMain"] == "Y" && Images((int)image["AssetId"]).FirstOrDefault() is JObject next) next["IsMain"] = "Y";
            return Ok(image, "Image deleted.");
        }

        Resp AssetChanges(Req req, JObject user)
        {
            var id = req.QInt("AssetId");
            return Ok(E["changes"].Cast<JObject>().Where(c => id == null || (int)c["AssetId"] == id).OrderByDescending(c => (DateTime)c["ChangeDate"]).ToList());
        }

        #endregion

        #region counting

        Resp Rooms(Req req, JObject user)
        {
            var org = req.QInt("orgId");
            return Ok(E["rooms"].Cast<JObject>().Where(r => org == null || (int?)r["OrganizationId"] == org).ToList());
        }

        JObject Room(int? id) => E["rooms"].Cast<JObject>().FirstOrDefault(r => (int)r["Id"] == id);

        IEnumerable<JObject> TrackItems(int trackId, int orgId, int roomId) =>
            E["trackItems"].Cast<JObject>().Where(i => (int)i["AssetTrackId"] == trackId && (int?)i["CurrentOrganizationId"] == orgId && (int?)i["CurrentAssetRoomId"] == roomId);

        JObject NewTrackItem(int trackId, int orgId, int roomId, JObject asset, string status)
        {
            var item = new JObject
            {
                ["Id"] = NextId(), ["AssetTrackId"] = trackId, ["ReferenceId"] = asset["id"], ["AssetId"] = asset["id"], ["OrganizationId"] = asset["organizationId"],
                ["AssetRoomId"] = E["rooms"].Cast<JObject>().FirstOrDefault(r => (string)r["RoomCode"] == (string)asset["room"])?["Id"],
                ["TrackStatus"] = status, ["Usable"] = asset["usable"], ["CurrentAssetRoomId"] = roomId, ["CurrentOrganizationId"] = orgId,
                ["Room"] = asset["room"], ["UseDescription"] = asset["useDescription"], ["Remark"] = null, ["AssetCode"] = asset["code"],
                ["AssetSpecBrand"] = asset["assetSpecBrand"], ["AssetClassid"] = asset["assetClassId"], ["AssetClassNameThai"] = asset["assetClassNameThai"]
            };
            ((JArray)E["trackItems"]).Add(item);
            return item;
        }

        /// <summary>The count sheet of one room: every asset registered there (not found until
        /// scanned), plus the assets scanned there that belong elsewhere.</summary>
        Resp TrackDetail(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            var trackId = (int?)b["AssetTrackId"] ?? 0;
            var orgId = (int?)b["CurrentOrganizationId"] ?? 0;
            var roomId = (int?)b["CurrentAssetRoomId"];
            if (E["tracks"].All(t => (int)t["Id"] != trackId)) return Fail("Counting round not found.");
            // no room (the report): every room of the organisation
            var rooms = roomId == null ? E["rooms"].Cast<JObject>().Where(r => (int?)r["OrganizationId"] == orgId).ToList() : new List<JObject> { Room(roomId) };
            if (rooms.Contains(null)) return Fail("Room not found.");
            var items = new List<JObject>();
            foreach (var room in rooms)
            {
                var inRoom = TrackItems(trackId, orgId, (int)room["Id"]).ToList();
                foreach (var asset in E["assets"].Cast<JObject>().Where(a => (int?)a["organizationId"] == orgId && (string)a["room"] == (string)room["RoomCode"]))
                    if (inRoom.All(i => (int)i["AssetId"] != (int)asset["id"]))
                        inRoom.Add(NewTrackItem(trackId, orgId, (int)room["Id"], asset, "N"));
                items.AddRange(inRoom);
            }
            return Ok(new JObject
            {
                ["assetTrackId"] = trackId, ["currentOrganizationId"] = orgId, ["currentAssetRoomId"] = roomId ?? 0,
                ["totalAssetTrackItem"] = items.Count,
                ["notFoundAssetTrackItem"] = items.Count(i => (string)i["TrackStatus"] == "N"),
                ["foundAssetTrackItem"] = items.Count(i => (string)i["TrackStatus"] == "Y"),
                ["wrongAssetTrackItem"] = items.Count(i => (string)i["TrackStatus"] == "W"),
                ["assetTrackItem"] = new JArray(items)
            });
        }

        Resp ScanTrackItem(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            var code = (string)b["AssetCode"];
            var trackId = (int?)b["AssetTrackId"] ?? 0;
            var orgId = (int?)b["CurrentOrganizationId"] ?? 0;
            var roomId = (int?)b["CurrentAssetRoomId"] ?? 0;
            var track = E["tracks"].FirstOrDefault(t => (int)t["Id"] == trackId);
            if (track == null) return Fail("Counting round not found.");
            // the app's round codes: N new, W working; any other is closed
            if ((string)track["Status"] != "N" && (string)track["Status"] != "W") return Fail("This counting round is closed.");
            var asset = E["assets"].Cast<JObject>().FirstOrDefault(a => string.Equals((string)a["code"], code, StringComparison.OrdinalIgnoreCase));
            if (asset == null) return Fail($"Asset {code} not found.");
            var room = Room(roomId);
            if (room == null) return Fail("Room not found.");
            var inPlace = (int?)asset["organizationId"] == orgId && (string)asset["room"] == (string)room["RoomCode"];
            var item = TrackItems(trackId, orgId, roomId).FirstOrDefault(i => (int)i["AssetId"] == (int)asset["id"])
                       ?? NewTrackItem(trackId, orgId, roomId, asset, "N");
            item["TrackStatus"] = inPlace ? "Y" : "W";
            item["CountTimeStamp"] = S.Now.DateTime;
            return Ok(item, inPlace ? $"{code} found." : $"{code} belongs to {asset["room"]}.");
        }

        Resp UpdateTrackItem(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            var item = E["trackItems"].Cast<JObject>().FirstOrDefault(i => (int)i["Id"] == ((int?)b["AssetTrackItemId"] ?? 0));
            if (item == null) return Fail("Count item not found.");
            var usable = (string)b["Usable"];
            if (usable != null && !new[] { "Y", "N", "E" }.Contains(usable.ToUpperInvariant())) return Fail("Usable must be Y, N or E.");
            foreach (var key in new[] { "Usable", "Remark", "UseDescription" })
                if (b[key] != null) item[key] = b[key];
            var asset = Asset((int?)item["AssetId"]);
            if (asset != null && usable != null) asset["usable"] = usable;
            return Ok(item, "Count item saved.");
        }

        #endregion

        #region forms

        JArray Forms(Kind k) => (JArray)E["forms"][k.Key];

        /// <summary>The change forms (borrow, return form, transfer) share one id space and one
        /// attachment table, as one table on the real server.</summary>
        JObject Find(Kind k, int? id) => Forms(k).Cast<JObject>().FirstOrDefault(f => (int)f["Id"] == id);

        (Kind kind, JObject form) FindAny(string table, int? id)
        {
            foreach (var k in new[] { Requisition, Borrow, ReturnForm, Transfer, Return, Maintenance, WriteOff }.Where(k => k.Table == table))
                if (Find(k, id) is JObject f) return (k, f);
            return (null, null);
        }

        static JArray Items(Kind k, JObject form) => (JArray)(form["ItemDatas"] ?? (form["ItemDatas"] = new JArray()));

        Resp List(Req req, Kind k)
        {
            var body = req.Json as JObject ?? new JObject();
            IEnumerable<JObject> q = Forms(k).Cast<JObject>();
            foreach (var key in new[] { "Status", "Code", "DocumentCode", "TransferType", "Type", "BudgetYear" })
                if (Has(body, key, out var v)) q = q.Where(f => string.Equals((string)f[key], (string)v, StringComparison.OrdinalIgnoreCase));
            // a borrow form without the flag is not returned yet
            if (Has(body, "IsReturnComplete", out var done)) q = q.Where(f => ((string)f["IsReturnComplete"] ?? "N") == (string)done);
            // a plain OrganizationId is the caller's own (sent with AllRole), not a field of the form;
            // the app names some by the organization alone (TargetOrganization, SendOrganization)
            foreach (var p in body.Properties().Where(p => (p.Name.EndsWith("OrganizationId") || p.Name.EndsWith("Organization")) && p.Name != "OrganizationId" && Has(body, p.Name, out _)))
                q = q.Where(f => (int?)f[p.Name.EndsWith("Id") ? p.Name : p.Name + "Id"] == (int)p.Value);
            // the date range, under the names each list sends, on the form's own date
            foreach (var (from, to, field) in new[] { ("DocumentDateStart", "DocumentDateTo", "DocumentDate"), ("TransferDateFrom", "TransferDateTo", "TransferDate"),
                ("RequestDateFrom", "RequestDateTo", "RequestDate"), ("WriteOffFromDate", "WriteOffToDate", "WriteOffDate") })
            {
                if (Has(body, from, out var d0)) q = q.Where(f => ((DateTime?)f[field])?.Date >= ((DateTime)d0).Date);
                if (Has(body, to, out var d1)) q = q.Where(f => ((DateTime?)f[field])?.Date <= ((DateTime)d1).Date);
            }
            return Ok(q.OrderByDescending(f => (int)f["Id"]).ToList());
        }

        Resp Detail(Kind k, int? id)
        {
            var form = Find(k, id);
            return form == null ? Fail("Form not found.") : Ok(form);
        }

        static readonly Regex Person = new Regex("^(?<p>\\w*?)(Officer|Director|Approver)Id$");

        /// <summary>Fills the display names the client shows from the ids the form holds.</summary>
        void Describe(JObject form)
        {
            foreach (var p in form.Properties().ToList())
            {
                var id = p.Value.Type == JTokenType.Integer ? (int?)p.Value : null;
                if (p.Name.EndsWith("OrganizationId"))
                {
                    var x = p.Name.Substring(0, p.Name.Length - 2);
                    var o = Org(id);
                    form[x + "Name"] = (string)o?["NameThai"];
                    form[x + "Abb"] = (string)o?["Abbreviation"];
                }
                else if (p.Name.EndsWith("DivisionId"))
                {
                    var x = p.Name.Substring(0, p.Name.Length - 2);
                    var d = Division(id);
                    form[x + "Name"] = (string)d?["Name"];
                    form[x + "Abb"] = (string)d?["Value"];
                    form[x + "NameAbb"] = (string)d?["Value"];
                }
                else if (Person.IsMatch(p.Name) && !p.Name.EndsWith("PositionId"))
                {
                    var x = p.Name.Substring(0, p.Name.Length - 2);
                    var u = Officer(id);
                    var name = u == null ? null : $"{u["Name"]} {u["LastName"]}";
                    form[x + "Name"] = name;
                    if (x == "SourceOfficer") form["SourceOfficerFullName"] = name;
                }
            }
            var status = (string)form["Status"];
            form["StatusName"] = status != null && StatusNames.TryGetValue(status, out var sn) ? sn : status;
        }

        static readonly string[] Fixed = { "Id", "ItemDatas", "FileDatas", "GroupDatas", "CreateBy", "CreateOn", "CreatedById", "CreatedOn", "UserId", "UpdateBy", "UpdateOn", "UpdateDate", "CreateDate", "SystemId" };

        void Copy(JObject from, JObject to)
        {
            foreach (var p in from.Properties().Where(p => !Fixed.Contains(p.Name)))
                to[p.Name] = p.Value.DeepClone();
        }

        Resp Create(Req req, JObject user, Kind k)
        {
            var body = req.Json as JObject;
            if (body == null) return Fail("Form data is required.");
            var running = Forms(k).Count + 1;
            var form = new JObject { ["Id"] = k.Table == "AssetChangeForm" ? NextId() : NextId(), ["Running"] = running };
            Copy(body, form);
            if (string.IsNullOrEmpty((string)form["Status"])) form["Status"] = "N";
            if (string.IsNullOrEmpty((string)form["Code"])) form["Code"] = $"{k.Prefix}-{S.Today.Year}-{running:0000}";
            if (k == WriteOff) form["BudgetYear"] = S.Today.Year;
            form["CreateBy"] = user["UserId"];
            form["CreateOn"] = S.Now.DateTime;
            form[k == WriteOff ? "GroupDatas" : "ItemDatas"] = new JArray();
            form["FileDatas"] = new JArray();
            Describe(form);
            Forms(k).Add(form);
            return Ok((int)form["Id"], $"Form {form["Code"]} created.");
        }

        /// <summary>A form is edited only while its status is N (new).</summary>
        static Resp Locked(JObject form) => (string)form["Status"] == "N" ? null : Fail($"Form {form["Code"]} is {(string)form["StatusName"] ?? (string)form["Status"]} and can no longer be changed.");

        Resp Update(Req req, JObject user, Kind k)
        {
            var body = req.Json as JObject;
            var form = Find(k, (int?)body?["Id"]);
            if (form == null) return Fail("Form not found.");
            if (Locked(form) is Resp locked) return locked;
            Copy(body, form);
            form["UpdateBy"] = user["UserId"];
            form["UpdateOn"] = S.Now.DateTime;
            Describe(form);
            return Ok((int)form["Id"], $"Form {form["Code"]} saved.");
        }

        JObject FormOf(Req req, Kind k, out Resp error)
        {
            var body = req.Json as JObject ?? new JObject();
            var id = k.ItemKeys.Concat(k.FileKeys).Select(key => (int?)body[key]).FirstOrDefault(v => v != null);
            var form = Find(k, id);
            error = form == null ? Fail("Form not found.") : Locked(form);
            return form;
        }

        JObject ItemOf(Kind k, JObject form, JObject asset, JObject user)
        {
            var item = new JObject
            {
                ["Id"] = NextId(), ["CreateBy"] = user["UserId"], ["CreateOn"] = S.Now.DateTime, ["AssetId"] = asset["id"], ["AssetCode"] = asset["code"],
                ["AssetSpecBrand"] = asset["assetSpecBrand"], ["assetNumberGfmis"] = asset["assetNumberGfmis"], ["AssetNumberGFMIS"] = asset["assetNumberGfmis"],
                ["AssetDetail"] = asset["assetSpecBrand"], ["Room"] = asset["room"], ["Amount"] = 1
            };
            foreach (var key in k.ItemKeys) item[key] = form["Id"];
            var staff = (int?)user["OfficerId"];
            item["UseOfficerId"] = staff;
            item["UseOfficerName"] = $"{user["Name"]} {user["LastName"]}";
            return item;
        }

        Resp AddItems(Req req, JObject user, Kind k)
        {
            var form = FormOf(req, k, out var error);
            if (error != null) return error;
            var ids = (req.Json["AssetIds"] as JArray)?.Select(x => (int)x).ToList() ?? new List<int>();
            if (ids.Count == 0) return Fail("Pick at least one asset.");
            var items = Items(k, form);
            foreach (var id in ids)
            {
                var asset = Asset(id);
                if (asset == null) return Fail($"Asset {id} not found.");
                if (items.Any(i => (int)i["AssetId"] == id)) return Fail($"Asset {asset["code"]} is already in this form.");
            }
            foreach (var id in ids)
                items.Add(ItemOf(k, form, Asset(id), user));
            return Ok(items, $"{ids.Count} asset(s) added.");
        }

        Resp DeleteItem(Req req, Kind k)
        {
            var form = FormOf(req, k, out var error);
            if (error != null) return error;
            var assetId = (int?)req.Json["AssetId"];
            var items = Items(k, form);
            var item = items.FirstOrDefault(i => (int)i["AssetId"] == assetId);
            if (item == null) return Fail("The asset is not in this form.");
            item.Remove();
            return Ok(items, "Asset removed.");
        }

        JArray Attachments => (JArray)E["attachments"];

        Resp AddFile(Req req, JObject user, Kind k)
        {
            var body = req.Json as JObject ?? new JObject();
            var id = k.FileKeys.Select(key => (int?)body[key]).FirstOrDefault(v => v != null);
            var (kind, form) = FindAny(k.Table, id);
            if (form == null) return Fail("Form not found.");
            if (Locked(form) is Resp locked) return locked;
            var data = (string)body["FileData"];
            if (string.IsNullOrEmpty(data)) return Fail("File data is required.");
            try { Convert.FromBase64String(data); }
            catch (FormatException) { return Fail("File data is not base64."); }
            var file = new JObject
            {
                ["Id"] = NextId(), ["RowGuid"] = Guid.NewGuid().ToString(), ["ReferenceTable"] = k.Table, ["ReferenceId"] = form["Id"],
                ["Sequence"] = ((JArray)form["FileDatas"]).Count + 1, ["Filename"] = body["FileName"], ["Extension"] = body["Extension"], ["FileData"] = data,
                ["FileSize"] = body["FileSize"], ["CreateBy"] = user["UserId"], ["CreateOn"] = S.Now.DateTime
            };
            Attachments.Add(file);
            ((JArray)form["FileDatas"]).Add(new JObject { ["AttachFileId"] = file["Id"], ["FileName"] = body["FileName"] });
            return Ok((int)file["Id"], $"{body["FileName"]} attached.");
        }

        JObject File(Req req) => Attachments.Cast<JObject>().FirstOrDefault(a => (int)a["Id"] == (req.QInt("AttachFileId") ?? 0));

        Resp GetFile(Req req, JObject user)
        {
            var file = File(req);
            return file == null ? Fail("File not found.") : Ok(file);
        }

        Resp DeleteFile(Req req, JObject user)
        {
            var file = File(req);
            if (file == null) return Fail("File not found.");
            var (kind, form) = FindAny((string)file["ReferenceTable"], (int?)file["ReferenceId"]);
            if (form != null)
            {
                if (Locked(form) is Resp locked) return locked;
                ((JArray)form["FileDatas"]).Cast<JObject>().FirstOrDefault(f => (int)f["AttachFileId"] == (int)file["Id"])?.Remove();
            }
            file.Remove();
            return Ok(null, $"{file["Filename"]} deleted.");
        }

        #endregion

        #region write-off groups

        JObject FindGroup(int? groupId, out JObject group)
        {
            foreach (JObject form in Forms(WriteOff))
                foreach (JObject g in (JArray)form["GroupDatas"])
                    if ((int)g["Id"] == groupId) { group = g; return form; }
            group = null;
            return null;
        }

        static void Totals(JObject group)
        {
            var items = (JArray)group["ItemDatas"];
            group["TotalCostEstimate"] = items.Sum(i => (double?)i["CostEstimate"] ?? 0);
        }

        Resp SaveGroup(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            JObject form, group;
            if (b["Id"] != null && (int)b["Id"] != 0)
            {
                form = FindGroup((int)b["Id"], out group);
                if (form == null) return Fail("Group not found.");
            }
            else
            {
                form = Find(WriteOff, (int?)b["AssetWriteOffId"]);
                if (form == null) return Fail("Write-off form not found.");
                group = new JObject { ["Id"] = NextId(), ["AssetWriteOffId"] = form["Id"], ["CreateBy"] = user["UserId"], ["CreateOn"] = S.Now.DateTime, ["ItemDatas"] = new JArray() };
                ((JArray)form["GroupDatas"]).Add(group);
            }
            if (Locked(form) is Resp locked) return locked;
            if (string.IsNullOrEmpty((string)b["GroupName"])) return Fail("Group name is required.");
            Copy(b, group);
            group["AssetWriteOffId"] = form["Id"];
            Totals(group);
            return Ok((int)group["Id"], $"Group {group["GroupName"]} saved.");
        }

        Resp DeleteGroup(Req req, JObject user)
        {
            var form = FindGroup(req.QInt("Id"), out var group);
            if (form == null) return Fail("Group not found.");
            if (Locked(form) is Resp locked) return locked;
            group.Remove();
            return Ok(null, $"Group {group["GroupName"]} deleted.");
        }

        Resp AddGroupItem(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            var form = FindGroup((int?)b["AssetWriteOffGroupId"], out var group);
            if (form == null) return Fail("Group not found.");
            if (Locked(form) is Resp locked) return locked;
            // the client sends AssetId as an array of the picked assets
            var ids = b["AssetId"] is JArray many ? many.Select(x => (int?)x).ToList() : new List<int?> { (int?)b["AssetId"] };
            var assets = ids.Select(Asset).ToList();
            if (assets.Count == 0 || assets.Contains(null)) return Fail("Asset not found.");
            var items = (JArray)group["ItemDatas"];
            foreach (var asset in assets)
            {
                if (((JArray)form["GroupDatas"]).SelectMany(g => g["ItemDatas"]).Any(i => (int)i["AssetId"] == (int)asset["id"]))
                    return Fail($"Asset {asset["code"]} is already in this write-off.");
                items.Add(new JObject
                {
                    ["Id"] = NextId(), ["CreateBy"] = user["UserId"], ["CreateOn"] = S.Now.DateTime, ["AssetWriteOffId"] = form["Id"], ["AssetWriteOffGroupId"] = group["Id"],
                    ["AssetId"] = asset["id"], ["Code"] = asset["code"], ["AssetNumberGFMIS"] = asset["assetNumberGfmis"], ["AssetSpecBrand"] = asset["assetSpecBrand"],
                    ["ApproveDate"] = asset["approveDate"], ["AccountValue"] = asset["cost"], ["CostEstimate"] = asset["scrapValue"], ["Price"] = null,
                    ["SequenceNumber"] = items.Count + 1
                });
            }
            Totals(group);
            return Ok(items, $"Asset {string.Join(", ", assets.Select(a => (string)a["code"]))} added.");
        }

        Resp UpdateGroupItem(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            var form = FindGroup((int?)b["AssetWriteOffGroupId"], out var group);
            if (form == null) return Fail("Group not found.");
            if (Locked(form) is Resp locked) return locked;
            var item = group["ItemDatas"].Cast<JObject>().FirstOrDefault(i => (int)i["Id"] == ((int?)b["Id"] ?? 0));
            if (item == null) return Fail("Item not found.");
            foreach (var key in new[] { "AccountValue", "CostEstimate", "Price", "AssetStatus" })
                if (b[key] != null) item[key] = b[key];
            var status = E["writeOffStatuses"]?.FirstOrDefault(s => (string)s["Value"] == (string)item["AssetStatus"]);
            item["AssetStatusName"] = (string)status?["Name"];
            Totals(group);
            return Ok(item, "Item saved.");
        }

        Resp DeleteGroupItem(Req req, JObject user)
        {
            var b = req.Json as JObject ?? new JObject();
            var form = FindGroup((int?)b["AssetWriteOffGroupId"], out var group);
            if (form == null) return Fail("Group not found.");
            if (Locked(form) is Resp locked) return locked;
            var items = (JArray)group["ItemDatas"];
            var item = items.FirstOrDefault(i => (int)i["AssetId"] == ((int?)b["AssetId"] ?? 0));
            if (item == null) return Fail("The asset is not in this group.");
            item.Remove();
            Totals(group);
            return Ok(items, "Asset removed.");
        }

        Resp GroupItemDetail(Req req, JObject user)
        {
            var id = req.QInt("Id");
            var item = Forms(WriteOff).SelectMany(f => f["GroupDatas"]).SelectMany(g => g["ItemDatas"]).Cast<JObject>().FirstOrDefault(i => (int)i["Id"] == id);
            return item == null ? Fail("Item not found.") : Ok(item);
        }

        #endregion
    }
}
