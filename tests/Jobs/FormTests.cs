/*
 * Drives the asset-form pages end to end through the session's phone and checks each change
 * against the ERP API. Every test enters through OpenList, which logs in, walks Asset system to a
 * form's search page, applies an optional filter and searches; Filter reopens the filter from a
 * list. Screens are read as text lines that carry bracketed element numbers, and After and Line
 * turn a label plus a marker into the number that Phone.Tap, Pick, Type and Switch take.
 * EditKeeps, ItemsAndAttachment, Items and Attachment each start on a detail page and confirm the
 * server copy through Detail, which always reads as the manager.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using DeviceStandIn;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MobileTAv4.Tests.Jobs
{
    /// <summary>
    /// The asset forms: requisition, borrow, return form, transfer, return, maintenance and
    /// write-off (list, create, edit, items, attachments), reached as the app does: main page →
    /// Asset system → the form's menu entry → its search page → its list. User: manager (ERP
    /// admin, sees every form); carol for the lists her roles give read-only. Seed data changed here and by no other group: the forms 10, 12, 20,
    /// 30, 40, 50, 60, 70 (group 71) and the forms these tests create.
    /// </summary>
    [Collection("App static state")]
    public class FormTests
    {
        /// <summary>
        /// Every step drives this one shared phone, so each helper starts from the screen the last
        /// step left.
        /// </summary>
        static Phone Phone => AppSession.Phone;

        // ---- one test per form kind ---------------------------------------------------------------

        [Fact]
        public void RequisitionIsCreatedAndTakesAnItemAndAnAttachment()
        {
            // Filters on document date, so only forms dated inside the range are listed.
            var screen = OpenList("Asset Requisition", () => Dates("Document date", "2026-11-25", "2026-12-31"));
            Assert.Contains("DOC-001 | Asset requisition n", screen.Text);
            Assert.DoesNotContain("DOC-002", screen.Text);   // dated 20/11

            screen = Phone.Tap("fas-plus");
            // Line finds the field whose shown value contains that text, and the new document code
            // is typed into it.
            screen = Phone.Type(Line(screen, "\"0601/"), "DOC-901");
            screen = Phone.Pick(After(screen, "Document date", "[date:"), "2026-12-01");
            screen = Phone.Tap(After(screen, "Organization", "fas-chevron-down"));
            screen = Phone.Tap("ENG Engineering");
            Assert.DoesNotMatch("(?i)division", screen.Text);   // only organization 5 (สก.) has divisions
            Phone.Tap(After(screen, "Organization", ">"));
            // Picking the organization that has divisions makes a Division row appear, which is
            // then set to Finance.
            screen = Division(After(Phone.Tap("ADM Administration"), "Division", ">"), "Finance");
            screen = Phone.Tap(After(screen, "(multi-line)", "fas-chevron-down"));   // the receiver
            // skip 1 taps the second element showing the name at or after its first line.
            screen = Phone.Tap(After(screen, "Dao Srisuk", "Dao Srisuk", 1));
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset reuisition successfully", screen.Text);
            screen = Phone.Answer("Close");
            Assert.Contains("DOC-901", screen.Text);
            // Single also proves the code was saved only once.
            var created = List("AssetRequisition/GetAssetRequisitonList").Single(f => (string)f["DocumentCode"] == "DOC-901");
            // The tuple compares the status and both ids in one assertion; the division picked
            // here is expected to be stored as 52.
            Assert.Equal(("N", 52, 106), ((string)created["Status"], (int?)created["ReceiveDivisionId"], (int?)created["ReceiveOfficerId"]));
            Assert.Contains("Finance", Phone.Tap("DOC-901").Text);
            EditKeeps("ReceiveOfficerId", () => Detail("AssetRequisition/GetAssetRequisitonDetail?AssetRequisitionId=" + created["Id"]));   // the division set on edit keeps the receiver
            Phone.Back();

            Phone.Tap("DOC-001");
            // DOC-001 is the seeded requisition whose server id 10 the detail lookup uses.
            ItemsAndAttachment("NB-0001", () => Detail("AssetRequisition/GetAssetRequisitonDetail?AssetRequisitionId=10"));
        }

        [Fact]
        public void BorrowFormIsCreatedAndTakesAnItemAndAnAttachment()
        {
            var screen = OpenList("Asset Borrow", () => Organization("Target organization", "ENG Engineering"));
            Assert.DoesNotContain("BR-2026-0001", screen.Text);   // its target is HR
            // Clear resets the filter, then only the borrow status switch is turned on before
            // searching again.
            screen = Filter(() => { Phone.Tap("Clear"); Phone.Switch(After(Phone.Screen, "Borrow status", "status y"), true); });
            Assert.DoesNotContain("BR-2026-0001", screen.Text);   // not returned
            screen = Filter(() => Phone.Tap("Clear"));
            Assert.Contains("BR-2026-0001", screen.Text);

            screen = Phone.Tap("fas-plus");
            screen = Phone.Pick(After(screen, "Transfer date", "[date:"), "2026-12-01");
            screen = Phone.Tap(After(screen, "Target organization", "fas-times"));   // the target HR, then its officer
            Phone.Tap(After(screen, "Target organization", ">"));
            screen = Phone.Tap("HR Human Resources");
            screen = Phone.Tap(Line(screen, "fas-chevron-down"));
            screen = Phone.Tap(After(screen, "Carol White", "Carol White", 1));
            Assert.DoesNotMatch("(?i)division", screen.Text);   // source ENG, target HR
            Phone.Tap(After(screen, "ENG - Engineering", ">"));   // the source
            screen = Division(After(Phone.Tap("ADM Administration"), "Division", ">"), "General Affairs");
            screen = Phone.Type(Line(screen, "(multi-line)"), "Job test borrow");
            // The two date pickers and the director selector follow the reason field by element
            // number, so from, from+1 and from+2 are worked out from the reason's number.
            var from = int.Parse(Line(screen, "(multi-line)")) + 1;
            screen = Phone.Pick(from.ToString(), "2026-12-02");
            screen = Phone.Pick((from + 1).ToString(), "2026-12-09");
            screen = Phone.Tap((from + 2).ToString());          // the source's director
            screen = Phone.Tap(After(screen, "Dao Srisuk", "Dao Srisuk", 1));
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset borrow form successfully", screen.Text);
            Phone.Answer("Close");
            // The predicate must match one row in the full list: new status, target organization
            // 2, and the source officer and division just picked.
            Assert.Contains(List("AssetChangeForm/GetAssetBorrowFormList"), f => (string)f["Reason"] == "Job test borrow" && (string)f["Status"] == "N" && (int)f["TargetOrganizationId"] == 2 && (int)f["SourceOfficerId"] == 104 && (int?)f["SourceDivisionId"] == 51);
            // Line taps the first row containing -0002, which the test takes to be the form it
            // just created.
            Assert.Contains("General Affairs", Phone.Tap(Line(Phone.Screen, "-0002")).Text);
            Phone.Back();

            Phone.Tap("BR-2026-0001");
            // Form 20 is the seeded BR-2026-0001, so the edit check runs on a form that already
            // exists.
            EditKeeps("SourceOfficerId", () => Detail("AssetChangeForm/GetAssetBorrowFormDetail?Id=20"));
            ItemsAndAttachment("NB-0001", () => Detail("AssetChangeForm/GetAssetBorrowFormDetail?Id=20"));
        }

        [Fact]
        public void ReturnFormIsCreatedAndTakesAnItemAndAnAttachment()
        {
            var screen = OpenList("Asset Return Form", () => Dates("Transfer date", "2026-12-11", "2026-12-31"));
            Assert.DoesNotContain("RF-2026-0001", screen.Text);   // dated 10/12
            screen = Filter(() => Phone.Tap("Clear"));
            Assert.Contains("RF-2026-0001", screen.Text);

            screen = Phone.Tap("fas-plus");
            screen = Phone.Pick(After(screen, "Transfer date", "[date:"), "2026-12-02");
            // With the source organization still ENG, no division field may be shown.
            Assert.DoesNotMatch("(?i)division", screen.Text);   // ENG
            Phone.Tap(After(screen, "ENG - Engineering", ">"));
            screen = Division(After(Phone.Tap("ADM Administration"), "Division", ">"), "Finance");
            screen = Phone.Type(After(screen, "Reason", "(multi-line)"), "Job test return form");
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset return form successfully", screen.Text);
            screen = Phone.Answer("Close");
            Assert.Contains("RF-2026-0001", screen.Text);
            // Found by its reason, since the new form's code is not known ahead of time.
            var created = List("AssetChangeForm/GetAssetReturnFormList").Single(f => (string)f["Reason"] == "Job test return form");
            Assert.Equal(("N", "Finance"), ((string)created["Status"], (string)created["SourceDivisionName"]));
            Assert.Contains("Finance", Phone.Tap(Line(Phone.Screen, "-0002")).Text);
            EditKeeps("SourceDivisionName", () => Detail("AssetChangeForm/GetAssetReturnFormDetail?Id=" + created["Id"]));   // saved without picking it again
            Phone.Back();

            Phone.Tap("RF-2026-0001");
            ItemsAndAttachment("CH-0001", () => Detail("AssetChangeForm/GetAssetReturnFormDetail?Id=30"));
        }

        [Fact]
        public void TransferIsCreatedAndTakesAnItemAndAnAttachment()
        {
            var screen = OpenList("Asset Transfer", () =>
            {
                Phone.Tap(After(Phone.Screen, "Transfer type transfer", "fas-times"));   // all transfer types
                Organization("Target organization", "ENG Engineering");
            });
            Assert.DoesNotContain("TF-2026-0001", screen.Text);   // its target is HR
            // Clears only the target organization, so the seeded transfer with target HR is listed
            // again.
            screen = Filter(() => Phone.Tap(After(Phone.Screen, "Target organization", "fas-times")));
            Assert.Contains("TF-2026-0001", screen.Text);

            screen = Phone.Tap("fas-plus");
            screen = Phone.Pick(After(screen, "Transfer date", "[date:"), "2026-12-03");
            screen = Phone.Type(After(screen, "Reason", "(multi-line)"), "Job test transfer");
            screen = Phone.Tap(After(screen, "Source organization", "fas-chevron-down"));
            screen = Phone.Tap("ENG Engineering");
            Assert.DoesNotMatch("(?i)division", screen.Text);   // source and target ENG
            Phone.Tap(After(screen, "Source organization", ">"));
            screen = Division(After(Phone.Tap("ADM Administration"), "Source division", ">"), "General Affairs");
            screen = Phone.Tap(After(screen, "Source director", ">"));
            screen = Phone.Tap(After(screen, "Dao Srisuk", "Dao Srisuk", 1));
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset transfer form successfully", screen.Text);
            Phone.Answer("Close");
            // The division picked as General Affairs is expected to be stored as 51.
            Assert.Contains(List("AssetChangeForm/GetAssetTransferFormList"), f => (string)f["Reason"] == "Job test transfer" && (string)f["Status"] == "N" && (int?)f["SourceDivisionId"] == 51);
            Assert.Contains("General Affairs", Phone.Tap(Line(Phone.Screen, "-0002")).Text);
            Phone.Back();

            Phone.Tap("TF-2026-0001");
            EditKeeps("SourceOfficerId", () => Detail("AssetChangeForm/GetAssetTransferFormDetail?Id=40"));
            ItemsAndAttachment("NB-0001", () => Detail("AssetChangeForm/GetAssetTransferFormDetail?Id=40"));
        }

        [Fact]
        public void ReturnIsCreatedAndTakesAnItemAndAnAttachment()
        {
            var screen = OpenList("Asset Return", () => Organization("Minozo org", "HR Human Resources"));
            Assert.DoesNotContain("RET-001", screen.Text);   // sent by ENG
            screen = Filter(() => Phone.Tap("Clear"));
            Assert.Contains("RET-001", screen.Text);

            screen = Phone.Tap("fas-plus");
            screen = Phone.Pick(After(screen, "Document date", "[date:"), "2026-12-06");
            screen = Phone.Type(After(screen, "Subject", "[:"), "Job test return");
            // Only the part of the screen above Document date is checked, where a division
            // dropdown would show.
            Assert.DoesNotContain("fas-chevron-down", screen.Text.Split("Document date")[0]);   // ENG: no division row
            Phone.Tap(After(screen, "ENG - Engineering", ">"));
            // On this form the division selector follows the organization's own line, so it is
            // anchored there, not on a Division label.
            screen = Division(After(Phone.Tap("ADM Administration"), "สก. - Administration", "fas-chevron-down"), "Finance");
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset return successfully", screen.Text);
            screen = Phone.Answer("Close");
            // The Finance division is expected to be stored as send division 52.
            Assert.Contains(List("AssetReturn/GetAssetReturnList"), f => (string)f["Subject"] == "Job test return" && (string)f["Status"] == "N" && (int?)f["SendDivisionId"] == 52);
            // Opens the row marked with the organization's code, taken to be the new return, and
            // checks its division.
            Assert.Contains("Finance", Phone.Tap(After(screen, "| สก. |", ">")).Text);
            Phone.Back();

            Phone.Tap("RET-001");
            EditKeeps("SendOfficerId", () => Detail("AssetReturn/GetAssetReturnDetail?Id=50"));
            ItemsAndAttachment("NB-0001", () => Detail("AssetReturn/GetAssetReturnDetail?Id=50"));
        }

        [Fact]
        public void MaintenanceFormIsCreatedAndTakesAnItemAndAnAttachment()
        {
            var screen = OpenList("Asset Maintenance", () => Dates("Maintenance request date", "2026-12-08", "2026-12-31"));
            Assert.DoesNotContain("MT-2026-0001", screen.Text);   // requested 07/12
            screen = Filter(() => Phone.Tap("Clear"));
            Assert.Contains("MT-2026-0001", screen.Text);

            screen = Phone.Tap("fas-plus");
            screen = Phone.Pick(After(screen, "Request date", "[date:"), "2026-12-04");
            screen = Phone.Type(After(screen, "Subject", "[:"), "Job test repair");
            Assert.DoesNotMatch("(?i)division", screen.Text);   // ENG
            Phone.Tap(After(screen, "ENG - Engineering", ">"));
            screen = Division(After(Phone.Tap("ADM Administration"), "Division", ">"), "General Affairs");
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset maintenance form successfully", screen.Text);
            Phone.Answer("Close");
            Assert.Contains(List("AssetMaintenanceForm/GetAssetMaintenanceFormList"), f => (string)f["Subject"] == "Job test repair" && (string)f["Status"] == "N" && (int?)f["RequestDivisionId"] == 51);
            Assert.Contains("General Affairs", Phone.Tap(Line(Phone.Screen, "-0002")).Text);
            Phone.Back();

            Phone.Tap("MT-2026-0001");
            EditKeeps("RequestOfficerId", () => Detail("AssetMaintenanceForm/GetAssetMaintenanceFormDetail?AssetMaintenanceFormId=60"));
            ItemsAndAttachment("NB-0001", () => Detail("AssetMaintenanceForm/GetAssetMaintenanceFormDetail?AssetMaintenanceFormId=60"));
        }

        [Fact]
        public void WriteOffIsCreatedAndItsGroupTakesAnItemAndItTakesAnAttachment()
        {
            var screen = OpenList("Asset Write Off", () => Dates("Write off date", "2026-12-12", "2026-12-31"));
            Assert.DoesNotContain("WO-2026-0001", screen.Text);   // dated 11/12
            screen = Filter(() => Phone.Tap("Clear"));
            Assert.Contains("WO-2026-0001", screen.Text);

            screen = Phone.Tap("fas-plus");
            screen = Phone.Pick(After(screen, "Write off date", "[date:"), "2026-12-05");
            screen = Phone.Type(After(screen, "Ref document", "[:"), "REF-JOB");
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset write off successfully", screen.Text);
            Phone.Answer("Close");
            // A write-off has no organization or division to pick, so only the reference and the
            // status are checked.
            Assert.Contains(List("Asset/GetAssetWriteOffList"), f => (string)f["ReferenceDocument"] == "REF-JOB" && (string)f["Status"] == "N");

            // the items of a write-off are in its groups
            Phone.Tap("WO-2026-0001");
            // The edit check runs on the seeded write-off 70 and its Type field.
            EditKeeps("Type", () => Detail("Asset/GetAssetWriteOffDetail?Id=70"));
            Phone.Tap("Write off group");
            Phone.Tap("Old monitors");
            Phone.Tap("fas-list");
            // The items live in group 71, so the item check reads that group's detail, not the
            // write-off's.
            Items("NB-0001", () => Detail("Asset/GetAssetWriteOffGroupDetail?Id=71"));
            // Three Backs go from the group's item list to the group, to the group list, then to
            // the write-off detail where Attachment must start.
            Phone.Back();
            Phone.Back();
            Phone.Back();
            Attachment(() => Detail("Asset/GetAssetWriteOffDetail?Id=70"));
        }

        // ---- the rule: a form is editable only while its status is N -------------------------------

        [Fact]
        public void AFormIsEditableWhileNewAndNotOnceFinished()
        {
            // status N (requisition 10): Edit, change, Save lands on the server
            OpenList("Asset Requisition");
            var screen = Phone.Tap("DOC-001");
            screen = Phone.Tap("Edit");
            // The field is found by the current subject value and overwritten.
            screen = Phone.Type(Line(screen, "\"New notebooks\""), "Three notebooks");
            screen = Phone.Tap("Save");
            Assert.Contains("Update asset reuisition successfully", screen.Text);
            screen = Phone.Answer("Close");
            // After saving, the page is back in view mode and shows Edit again.
            Assert.Contains("[ Edit ]", screen.Text);
            Assert.Equal("Three notebooks", (string)Detail("AssetRequisition/GetAssetRequisitonDetail?AssetRequisitionId=10")["Subject"]);

            // status F (requisition 12): no Edit, items and attachments without add or remove
            Phone.Back();
            screen = Phone.Tap("DOC-002");
            Assert.Contains("Asset requisition f", screen.Text);
            Assert.DoesNotContain("[ Edit ]", screen.Text);
            Assert.DoesNotContain("[ Save ]", screen.Text);
            // The line of the finished form's subject is drawn disabled.
            Assert.Contains("(disabled)", screen.Text.Split('\n').First(l => l.Contains("Delivered chairs")));
            screen = Phone.Tap("Asset list");
            Assert.Contains("CH-0001", screen.Text);
            Assert.DoesNotContain("fas-plus", screen.Text);
            Assert.DoesNotContain("fas-times", screen.Text);
            Phone.Back();
            screen = Phone.Tap("Attachment");
            Assert.DoesNotContain("fas-plus", screen.Text);

            // and the server holds it too
            var reply = Post("AssetRequisition/PostAssetRequisitionItem", new JObject { ["AssetRequisitionId"] = 12, ["AssetIds"] = new JArray(1) });
            Assert.Equal(1, (int)reply["Result"]);
            Assert.Single(Detail("AssetRequisition/GetAssetRequisitonDetail?AssetRequisitionId=12")["ItemDatas"]);

            // carol's roles give her the borrow and return-form lists read-only: no Edit on a new form either
            OpenList("Asset Borrow", user: "carol");
            Assert.DoesNotContain("[ Edit ]", Phone.Tap("BR-2026-0001").Text);
            OpenList("Asset Return Form", user: "carol");
            Assert.DoesNotContain("[ Edit ]", Phone.Tap("RF-2026-0001").Text);
        }

        // ---- the path through the pages ---------------------------------------------------------

        /// <summary>Main page → Asset system → the entry → (filter) → Search: the list page.</summary>
        static Screen OpenList(string menuEntry, Action filter = null, string user = "manager")
        {
            // Passwords follow the pattern of user name plus 123, so only the user is passed.
            AppSession.LogInAs(user, user + "123");
            Phone.Tap("Asset system");
            Phone.Tap(menuEntry);
            // The filter runs on the search page before Search, so the first list shown is already
            // filtered.
            filter?.Invoke();
            var screen = Phone.Tap("Search");
            // A Search heading still on screen would mean the search never reached the list page.
            Assert.DoesNotContain("== <- Search", screen.Text);
            return screen;
        }

        /// <summary>From the list: its filter opened from the toolbar, changed, and searched again.</summary>
        static Screen Filter(Action change)
        {
            Phone.Tap("fas-filter");
            change();
            return Phone.Tap("Search");
        }

        /// <summary>In the filter: the date range that follows the label.</summary>
        static void Dates(string label, string from, string to)
        {
            // The from picker is the first date element after the label, and the to picker is the
            // next element number.
            var first = int.Parse(After(Phone.Screen, label, "[date:"));
            Phone.Pick(first.ToString(), from);
            Phone.Pick((first + 1).ToString(), to);
        }

        /// <summary>In the filter: the organization of the row that follows the label.</summary>
        static void Organization(string label, string name)
        {
            // The row's current value reads All; tapping it opens the list the name is picked
            // from.
            Phone.Tap(After(Phone.Screen, label, "All"));
            Phone.Tap(name);
        }

        /// <summary>On a new form: the division row tapped and the division picked from its list.</summary>
        static Screen Division(string row, string name)
        {
            var screen = Phone.Tap(row);
            // Skips the first element showing the name and taps the second one.
            return Phone.Tap(After(screen, name, name, 1));
        }

        /// <summary>From a form's detail page: Edit, then Save unchanged; the server's form keeps the field.</summary>
        static void EditKeeps(string field, Func<JObject> form)
        {
            // Read as a string so numeric ids and text fields compare the same way before and
            // after the save.
            var before = (string)form()[field];
            Phone.Tap("Edit");
            // Save is tapped with no change, so any field the form loses or resets on save shows
            // up in the comparison.
            Assert.Contains("successfully", Phone.Tap("Save").Text);
            Phone.Answer("Close");
            Assert.Equal(before, (string)form()[field]);
        }

        /// <summary>From a form's detail page: an item added and removed, then an attachment.</summary>
        static void ItemsAndAttachment(string assetCode, Func<JObject> form)
        {
            Phone.Tap("Asset list");
            Items(assetCode, form);
            Phone.Back();
            Attachment(form);
        }

        /// <summary>From a form's asset list: adds the asset through the pick list, then removes it.</summary>
        static void Items(string assetCode, Func<JObject> form)
        {
            var screen = Phone.Tap("fas-plus");
            screen = Phone.Tap("Search");
            // The unchecked switch marker on or after the asset's line selects that asset in the
            // pick list.
            screen = Phone.Switch(After(screen, assetCode, "[ ]"), true);
            screen = Phone.Tap("Add");
            Assert.Contains("Add asset success", screen.Text);
            screen = Phone.Answer("Close");
            Assert.Contains(assetCode, screen.Text);
            // Detail payloads name the code AssetCode or Code depending on the form, so either
            // field matches.
            Assert.Contains(form()["ItemDatas"], i => (string)i["AssetCode"] == assetCode || (string)i["Code"] == assetCode);

            // The remove icon on or after the asset's line starts the delete and its confirmation.
            screen = Phone.Tap(After(screen, assetCode, "fas-times"));
            Assert.Contains("Confirm delete asset", screen.Text);
            screen = Phone.Answer("Confirm");
            Assert.Contains("Delete asset success", screen.Text);
            screen = Phone.Answer("Close");
            Assert.DoesNotContain(assetCode, screen.Text);
            Assert.DoesNotContain(form()["ItemDatas"], i => (string)i["AssetCode"] == assetCode || (string)i["Code"] == assetCode);
        }

        /// <summary>From a form's detail page: a file picked and attached.</summary>
        static void Attachment(Func<JObject> form)
        {
            // Counted first so exactly one new file is required after attaching.
            var before = form()["FileDatas"].Count();
            Phone.Tap("Attachment");
            // Tapping plus attaches a file with no picker step, as the success message checked
            // next expects.
            var screen = Phone.Tap("fas-plus");
            Assert.Contains("Add attachment success", screen.Text);
            screen = Phone.Answer("Close");
            Assert.Contains(".jpg", screen.Text);
            Assert.Equal(before + 1, form()["FileDatas"].Count());
        }

        // ---- reading the screen and the server ---------------------------------------------------

        /// <summary>The number of the first element on the first line that shows the text.</summary>
        static string Line(Screen screen, string text) => After(screen, text, text);

        /// <summary>The number of the (skip+1)-th element showing <paramref name="what"/> at or after the line showing the anchor.</summary>
        static string After(Screen screen, string anchor, string what, int skip = 0)
        {
            // Splitting into lines keeps each element number tied to the text on its own line.
            var lines = screen.Text.Split('\n');
            // Scanning starts at the first line containing the anchor, and that line itself is
            // included.
            var start = Array.FindIndex(lines, l => l.Contains(anchor));
            Assert.True(start >= 0, "no \"" + anchor + "\" on the screen:\n" + screen.Text);
            foreach (var line in lines.Skip(start))
            {
                // Only the first bracketed number on a line is used, so a line with several
                // elements always yields its first one.
                var m = Regex.Match(line, @"\[(\d+)\]");
                // skip counts down only on lines that hold a number and the text, so skip 1
                // returns the second such line.
                if (m.Success && line.Contains(what) && skip-- == 0)
                    return m.Groups[1].Value;
            }
            // Throwing with the full screen text shows in the test output what was actually on
            // screen.
            throw new InvalidOperationException("no \"" + what + "\" after \"" + anchor + "\":\n" + screen.Text);
        }

        /// <summary>
        /// Each access calls AppSession.Erp as the manager, so server checks read as the manager
        /// even in tests that use another account in the app.
        /// </summary>
        static HttpClient Erp => AppSession.Erp("manager", "manager123");

        /// <summary>
        /// Returns the Data object of the reply, which is the form the detail path names.
        /// </summary>
        static JObject Detail(string path) => (JObject)AppSession.GetJson(Erp, path)["Data"];

        static JObject Post(string path, JObject body)
        {
            // The body is sent as JSON text, and the test thread blocks on the reply.
            var response = Erp.PostAsync(path, new StringContent(body.ToString(), Encoding.UTF8, "application/json")).Result;
            return JObject.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Posts an empty object as the filter and returns the Data array the list checks search
        /// through.
        /// </summary>
        static JArray List(string path) => (JArray)Post(path, new JObject())["Data"];
    }
}
