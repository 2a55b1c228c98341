using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading;
using DeviceStandIn;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

namespace MobileTAv4.Tests.Jobs
{
    /// <summary>
    /// Asset search, scan, information and photos, change history; asset counting and its report;
    /// the role gates of the asset menu. Seed data used: the assets (read only), the photo of NB-0001
    /// (a second one is added, made the main one and deleted again),
    /// the change history of MN-0002, and the counting rounds CNT-2026-01 (ENG-101 and HR) and
    /// CNT-2025-01 (closed, ENG-102), which no other group counts.
    /// </summary>
    [Collection("App static state")]
    public class AssetTests
    {
        /// <summary>
        /// One phone serves the whole run, so each test inherits whatever state the previous test
        /// left; that is why every path here begins with a log-in through AssetMenu.
        /// </summary>
        static Phone Phone => AppSession.Phone;

        /// <summary>
        /// LogInAs returns to the main page first and keeps an intact session of the same user, so
        /// the "Asset system" tap is always made from the main page.
        /// </summary>
        static Screen AssetMenu(string user, string password)
        {
            AppSession.LogInAs(user, password);
            return Phone.Tap("Asset system");
        }

        /// <summary>
        /// Settles, then waits up to 20 times for half a second each (about 10 s in all). It
        /// returns the last screen even when done never became true, so the caller's asserts report
        /// the failure.
        /// </summary>
        static Screen WaitFor(Func<Screen, bool> done)
        {
            var screen = Phone.Settle();
            for (var i = 0; i < 20 && !done(screen); i++)
                screen = Phone.Wait(TimeSpan.FromSeconds(0.5));
            return screen;
        }

        /// <summary>Asset search with the code typed: the result list.</summary>
        static Screen Search(string user, string password, string code)
        {
            AssetMenu(user, password);
            Phone.Tap("Asset Search");
            Phone.Type("Asset code", code);
            return Phone.Tap("Search");
        }

        /// <summary>The information page of the asset, opened from the search result.</summary>
        static Screen OpenAsset(string user, string password, string code)
        {
            var screen = Search(user, password, code);
            // Last throws when no target's text contains the code, so an asset missing from the
            // result fails here. The row's Number is passed to Tap to hit that exact target.
            var row = screen.Targets.Last(t => t.Text != null && t.Text.Contains("Asset code : " + code));
            return Phone.Tap(row.Number.ToString());
        }

        /// <summary>The counting filter filled in (the room when given).</summary>
        static Screen CountingFilter(string user, string password, bool report, string round, string organization, string room)
        {
            AssetMenu(user, password);
            Phone.Tap(report ? "Asset Counting Report" : "Asset Counting");
            // The pickers are filled in this order, each "Please select" tap followed by its
            // choice, so the next "Please select" tap reaches a picker that is still unset.
            Phone.Tap("Please select");   // the round
            Phone.Tap(round);
            Phone.Tap("Please select");   // the organisation
            var screen = Phone.Tap(organization);
            // With room null the room picker stays unset, which AssetCounting_NeedsARoom and the
            // report test rely on.
            if (room != null)
            {
                Phone.Tap("Please select");   // the room
                screen = Phone.Tap(room);
            }
            return screen;
        }

        /// <summary>The filter's button (start counting / show the report).</summary>
        static Screen Start(Screen filter) => Phone.Tap(filter.Targets.Last(t => t.Element is Button).Number.ToString());

        /// <summary>
        /// Each call logs in anew as manager and disposes the client afterwards. The reply is
        /// parsed whatever its status code, so an error body surfaces as a parse failure or a
        /// missing field.
        /// </summary>
        static JObject ErpPost(string path, object body)
        {
            using (var client = AppSession.Erp("manager", "manager123"))
            {
                var content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");
                return JObject.Parse(client.PostAsync(path, content).Result.Content.ReadAsStringAsync().Result);
            }
        }

        /// <summary>
        /// Returns the reply's "Data" object for the given ids; a null room is sent as JSON null,
        /// as in the report test where no room is chosen.
        /// </summary>
        static JObject TrackDetail(int round, int organization, int? room) =>
            (JObject)ErpPost("Asset/GetAssetTrackDetail", new { AssetTrackId = round, CurrentOrganizationId = organization, CurrentAssetRoomId = room })["Data"];

        [Fact]
        public void AssetSearch_ByCodeAndText_ListsTheServersAssets()
        {
            var screen = Search("manager", "manager123", "NB");
            // The expected list is the server's own answer for the same "NB" code; exactly 3
            // assets are required, and each must appear on the screen.
            var codes = ErpPost("Asset/GetAssetList", new { AssetCode = "NB" })["Data"].Select(a => (string)a["code"]).ToList();
            Assert.Equal(3, codes.Count);
            Assert.All(codes, code => Assert.Contains("Asset code : " + code, screen.Text));
            Assert.DoesNotContain("MN-0001", screen.Text);

            screen = Phone.Type("Input for search", "Dell");   // narrows the result by code or brand
            Assert.Contains("NB-0002 | Dell Latitude 5440", screen.Text);
            Assert.DoesNotContain("NB-0001", screen.Text);
        }

        [Fact]
        public void AssetScan_QrCode_OpensTheAssetsInformation()
        {
            AssetMenu("manager", "manager123");
            Phone.Tap("Asset Search");
            Phone.Tap("fas-qrcode");
            Phone.Scan("CH-0001");
            // The scan opens the detail page without a tap the test can await, so WaitFor polls
            // for its title.
            var screen = WaitFor(s => s.Text.Contains("== <- Asset detail =="));
            Assert.Contains("\"CH-0001\"", screen.Text);
            Assert.Contains("\"Herman Miller Aeron\"", screen.Text);
            Assert.Contains("\"HR-201\"", screen.Text);
        }

        [Fact]
        public void AssetInformation_ShowsTheAssetsPhoto()
        {
            var screen = OpenAsset("manager", "manager123", "NB-0001");
            Assert.Contains("\"Lenovo ThinkPad T14\"", screen.Text);
            // The server returns the stored photo as base64 in ImageData of the first entry; it is
            // decoded below for a byte-for-byte comparison.
            var stored = (string)ErpPost("Asset/GetAssetImage", new { Id = 1 })["Data"][0]["ImageData"];

            // the photo on show, full size
            screen = Phone.Tap(screen.Targets.First(t => t.Text == "image").Number.ToString());
            Assert.Contains("[ Close ]", screen.Text);
            // The full-size page is the top modal page. Single assumes its StackLayout holds
            // exactly one Image, whose stream is read on the main thread.
            var shown = Phone.RunOnMain(() =>
            {
                var page = (ContentPage)Application.Current.MainPage.Navigation.ModalStack.Last();
                var image = ((StackLayout)page.Content).Children.OfType<Image>().Single();
                using (var stream = ((StreamImageSource)image.Source).Stream(CancellationToken.None).Result)
                using (var copy = new MemoryStream())
                {
                    stream.CopyTo(copy);
                    return copy.ToArray();
                }
            });
            Assert.Equal(Convert.FromBase64String(stored), shown);
            // Closing the modal puts the page stack back to how it was before the image tap.
            Phone.Tap("Close");
        }

        [Fact]
        public void AssetChangeHistory_OfMN0002_ShowsTheServersChanges()
        {
            OpenAsset("manager", "manager123", "MN-0002");
            var screen = Phone.Tap("fas-history");
            Assert.Contains("== <- Asset change ==", screen.Text);
            Assert.Contains("Date 03/08/2025 | Borrow | Alice Smith", screen.Text);
            Assert.Contains("Date 05/02/2025 | Transfer | Bob Brown", screen.Text);
            // The server must hold exactly the two changes asserted on screen, so any extra row on
            // either side fails the test.
            using (var client = AppSession.Erp("manager", "manager123"))
                Assert.Equal(2, ((JArray)client.GetJson("Asset/GetAssetChangeList?AssetId=4")["Data"]).Count);

            // a row opens the form it names
            Assert.Contains("BR-2026-0001", Phone.Tap("Borrow").Text);
            // Back returns to the history list so that the Transfer row can be tapped.
            Phone.Back();
            Assert.Contains("\"TF-2026-0001\"", Phone.Tap("Transfer").Text);
        }

        [Fact]
        public void AssetCounting_ScanInARoom_IsStoredOnTheServer()
        {
            var screen = Start(CountingFilter("manager", "manager123", false, "CNT-2026-01", "ENG", "ENG-101"));
            Assert.Contains("ห้อง : ENG-101 Engineering office", screen.Text);
            Phone.Tap("fas-qrcode");
            screen = Phone.Scan("NB-0001");
            Assert.Contains("NB-0001 found. (Code : NB-0001)", screen.Text);

            // Single requires exactly one NB-0001 item; after the scan the server must mark it
            // "Y".
            var item = TrackDetail(1, 1, 1)["assetTrackItem"].Single(i => (string)i["AssetCode"] == "NB-0001");
            Assert.Equal("Y", (string)item["TrackStatus"]);
            screen = Phone.Back();   // the counting page reloads
            // The verified count is read from the server after the scan, so the assert holds
            // whatever earlier tests counted.
            Assert.Contains("Asset verifed | " + (int)TrackDetail(1, 1, 1)["foundAssetTrackItem"], screen.Text);
        }

        [Fact]
        public void AssetCountingReport_ShowsTheCountsOfTheOrganization()
        {
            // Records a found item for the organisation before its counts are read, so the >= 1
            // check below holds even when no earlier test counted there. The reply is not
            // inspected.
            ErpPost("Asset/PostAssetTrackItem", new { AssetCode = "CH-0001", AssetTrackId = 1, CurrentOrganizationId = 2, CurrentAssetRoomId = 3 });
            var server = TrackDetail(1, 2, null);

            var screen = Start(CountingFilter("carol", "carol123", true, "CNT-2026-01", "HR", null));
            Assert.Contains("== <- Asset counting report ==", screen.Text);
            Assert.DoesNotContain("fas-qrcode", screen.Text);   // no scanning in the report
            Assert.Contains("Asset tracking status all | " + (int)server["totalAssetTrackItem"], screen.Text);
            Assert.Contains("Asset verifed | " + (int)server["foundAssetTrackItem"], screen.Text);
            Assert.Contains("Asset unverified | " + (int)server["notFoundAssetTrackItem"], screen.Text);
            Assert.True((int)server["foundAssetTrackItem"] >= 1);
        }

        [Fact]
        public void AssetCounting_NeedsARoom()
        {
            // Without a room, Start shows a dialog instead of opening the counting page.
            var screen = Start(CountingFilter("manager", "manager123", false, "CNT-2026-01", "ENG", null));
            Assert.NotNull(Phone.Dialog);
            Assert.Contains("กรุณาเลือกห้อง", screen.Text);
            // Closing the dialog leaves the user on the filter page, with the room picker still
            // there.
            screen = Phone.Answer("Close");
            Assert.Contains("== <- Asset counting ==", screen.Text);
            Assert.Contains("Minozo room", screen.Text);
        }

        [Fact]
        public void AssetCounting_InAClosedRound_IsRefused()
        {
            var screen = CountingFilter("manager", "manager123", false, "CNT-2025-01", "ENG", "ENG-102");
            // The closed status is already visible on the filter, before Start is tapped.
            Assert.Contains("Status closed", screen.Text);
            Start(screen);
            Phone.Tap("fas-qrcode");
            screen = Phone.Scan("DK-0001");
            Assert.Contains("This counting round is closed. (Code : DK-0001)", screen.Text);
            // The refused scan must leave the item "N" on the server.
            var item = TrackDetail(2, 1, 2)["assetTrackItem"].Single(i => (string)i["AssetCode"] == "DK-0001");
            Assert.Equal("N", (string)item["TrackStatus"]);
        }

        /// <summary>
        /// The asset menu's entries by ERP role (App.IsERP*): manager ERPAdmin + DivisionDirector,
        /// alice AssetPerson, bob EquipmentUnitAdmin, carol UpdateCounter + GeneralDirector.
        /// </summary>
        [Theory]
        [InlineData("manager", "manager123", "Search Counting Report Requisition Borrow ReturnForm Transfer Return Maintenance WriteOff")]
        [InlineData("alice", "alice123", "Search Counting Report Requisition Borrow ReturnForm Transfer Return Maintenance WriteOff")]
        [InlineData("bob", "bob123", "Search Requisition Borrow ReturnForm Transfer Return Maintenance")]
        [InlineData("carol", "carol123", "Search Counting Report Borrow ReturnForm Maintenance")]
        public void AssetMenu_ShowsTheEntriesOfTheUsersRoles(string user, string password, string enabled)
        {
            // Maps each key of the InlineData string to its menu text. Every entry is checked both
            // ways: listed keys must be enabled and the others disabled. For example, bob's string
            // lacks "Counting", so "Asset Counting" must be disabled for him.
            var entries = new[]
            {
                ("Search", "Asset Search"), ("Counting", "Asset Counting"), ("Report", "Asset Counting Report"),
                ("Requisition", "Asset Requisition"), ("Borrow", "Asset Borrow"), ("ReturnForm", "Asset Return Form"),
                ("Transfer", "Asset Transfer"), ("Return", "Asset Return"), ("Maintenance", "Asset Maintenance"),
                ("WriteOff", "Asset Write Off"),
            };
            var screen = AssetMenu(user, password);
            var expected = enabled.Split(' ');
            foreach (var (key, text) in entries)
                Assert.True(expected.Contains(key) == screen.Targets.Single(t => t.Text == text).Enabled, user + ": " + text);
        }

        /// <summary>Admins and asset officers may change an asset's photos; the others only see the main one.</summary>
        [Theory]
        [InlineData("manager", "manager123", true)]
        [InlineData("bob", "bob123", false)]
        public void AssetInformation_PhotosEditableOnlyByAdminsAndAssetOfficers(string user, string password, bool editable)
        {
            var screen = OpenAsset(user, password, "NB-0001");
            // The camera and trash icons must both follow the same editable flag.
            Assert.Equal(editable, screen.Text.Contains("fas-camera"));
            Assert.Equal(editable, screen.Text.Contains("fas-trash-alt"));
            Assert.Contains("[image]", screen.Text);   // the main photo
            if (!editable) return;

            // a photo from the camera, made the main one, then deleted (NB-0001's own photo is main again)
            Phone.Tap("fas-camera");
            Phone.Tap("fas-check-circle");
            Func<JToken> images = () => ErpPost("Asset/GetAssetDetail", new { AssetCode = "NB-0001" })["Data"]["assetImage"];
            // After the camera photo is confirmed, the server must list exactly two images, with
            // the second one marked main.
            Assert.Equal(new[] { "N", "Y" }, images().Select(i => (string)i["IsMain"]));
            Phone.Tap("fas-trash-alt");
            Phone.Answer("OK");
            // After deletion only one image remains and it is main again, which puts NB-0001's
            // photo data back the way the other tests expect.
            Assert.Equal("Y", (string)images().Single()["IsMain"]);
        }
    }
}
