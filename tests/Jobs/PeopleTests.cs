/*
 * Drives the mobile app through a simulated phone screen and checks each outcome against the
 * backend's JSON API. Tests log in with AppSession, tap targets by label or by their number, and
 * read server state through a separate HR HttpClient (Flow, Notice, LastDayWithClockings). Screen
 * navigation is chained through the helpers: OpenMembers, then TapMember, OpenDay and TapRow.
 * OpenDay moves the calendar month by month from today's month before it taps the day and
 * "Clocking log". The xUnit collection keeps these tests from running in parallel with other tests
 * that touch the app's static state.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using DeviceStandIn;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Xunit;

namespace MobileTAv4.Tests.Jobs
{
    /// <summary>
    /// Notification inbox and push notices, my attendance calendar, leave/request detail with
    /// approve, reject and cancel, team members and a member's calendar and record.
    /// Seed data changed here and by no other group: request 201 (approved), 202 (rejected),
    /// 204 (cancelled), bob's notification 406 (deleted).
    /// </summary>
    [Collection("App static state")]
    public class PeopleTests
    {
        /// <summary>
        /// Evaluated on every access, so it always returns the phone of the session that the latest
        /// LogInAs set up.
        /// </summary>
        static Phone Phone => AppSession.Phone;

        // ---- notification inbox and push handling ----------------------------------------------

        [Fact]
        public void InboxListsTheNotificationsMarksThemSeenAndDeletesOne()
        {
            // The inbox and Notice(406) both read this account's notifications, so the test must
            // log in as the same user.
            AppSession.LogInAs("bob", "bob123");
            var screen = Phone.Tap("Notification");
            Assert.Contains("== <- Notification ==", screen.Text);
            Assert.Contains("The office is closed on 31 December.", screen.Text);
            // Opening the inbox is expected to mark notices as seen, and the server confirms this
            // for notice 406.
            Assert.True((bool)Notice(406)["seen"]);

            // The trash icon is found as the first trash target numbered after the announcement's
            // row, which relies on targets being numbered in screen order.
            var row = Targets(screen).First(t => t.Text.StartsWith("Company announcement")).Number;
            var trash = Targets(screen).First(t => t.Number > row && t.Text.Contains("fas-trash-alt"));
            screen = Phone.Tap(trash.Number.ToString());
            Assert.Contains("Confirm delete notification", screen.Text);
            // Deletion happens only after the confirmation is answered. Notice then returns null
            // because 406 is no longer in the non-deleted list.
            screen = Phone.Answer("OK");

            Assert.DoesNotContain("The office is closed on 31 December.", screen.Text);
            Assert.Null(Notice(406));
        }

        [Fact]
        public void PushNoticeOfAClockingOpensItsClockingDetail()
        {
            AppSession.LogInAs("manager", "manager123");
            // The push must point at a real GPS clocking, so its event id is taken from the
            // server. This throws if there were no GPS clockings in the last two weeks.
            var logId = (int)LastDayWithClockings("E001")["events"].First(e => (string)e["eventType"] == "GPS")["eventId"];

            // Push data values are all strings. With this payload the app is expected to route to
            // the clocking detail of sourceId, and the badge value becomes the count on the
            // Notification item.
            var screen = Phone.Push("GPS clock in", "Somchai Jaidee clocked in", new Dictionary<string, object>
            {
                ["notificationType"] = "1", ["sourceType"] = "2", ["subTypeId"] = "12",
                ["sourceId"] = logId.ToString(), ["notificationBadge"] = "7",
            });
            Assert.Contains("Notification | 7", screen.Text);

            screen = Phone.OpenNotice();
            Assert.Contains("== <- Clocking GPS ==", screen.Text);
            Assert.Contains("E001 : Somchai Jaidee", screen.Text);
        }

        [Fact]
        public void PushNoticeForInformationAsksFirstThenShowsItsText()
        {
            AppSession.LogInAs("manager", "manager123");
            // There is no sourceId here. With type 0 and source 0, the app shows an alert first
            // instead of navigating.
            Phone.Push("Town hall", "The town hall starts at 16:00.", new Dictionary<string, object>
            {
                ["notificationType"] = "0", ["sourceType"] = "0",
            });

            var screen = Phone.OpenNotice();
            Assert.Contains("alert: Town hall", screen.Text);
            Assert.Contains("< See detail >", screen.Text);
            // The notification screen with the body text appears only after "See detail" is
            // chosen.
            screen = Phone.Answer("See detail");
            Assert.Contains("== <- Notification ==", screen.Text);
            Assert.Contains("The town hall starts at 16:00.", screen.Text);
        }

        // ---- my attendance calendar --------------------------------------------------------------

        [Fact]
        public void MyCalendarShowsTheClockingsOfADayAndOpensARecord()
        {
            AppSession.LogInAs("manager", "manager123");
            // The day is read from the server before navigating. It lies within the last two
            // weeks, so OpenDay may need to step back one month.
            var day = LastDayWithClockings("E001");
            Phone.Tap("Time attendance system");
            var screen = Phone.Tap("Calendar");
            Assert.Contains("== <- Calendar ==", screen.Text);
            Assert.DoesNotContain("fas-chart-bar", screen.Text);   // statistics are for a member's calendar

            screen = OpenDay((DateTime)day["date"]);
            // The invariant culture makes the expected dd/MM/yyyy text independent of the test
            // machine's culture.
            Assert.Contains(((DateTime)day["date"]).ToString("dd/MM/yyyy", CultureInfo.InvariantCulture), screen.Text);
            Assert.Contains("| IN |", screen.Text);
            Assert.Contains("| OUT |", screen.Text);

            screen = TapRow(screen, "| IN |");
            Assert.Contains("== <- Clocking GPS ==", screen.Text);
            Assert.Contains("E001 : Somchai Jaidee", screen.Text);
        }

        // ---- leave/request detail: approve, reject, cancel ----------------------------------------

        [Fact]
        public void ManagerApprovesAWaitingRequest()
        {
            // OpenMemberRequest logs in as the manager itself. Request 201 starts out waiting.
            var screen = OpenMemberRequest("Alice Smith", 201, "Annual Leave");
            Assert.Contains("== <- Annual Leave ==", screen.Text);
            Assert.Matches(@"Request for :\s*\n\s*Alice Smith", screen.Text);
            Assert.Contains("Requested", screen.Text);
            Assert.Contains("[ Reject ]", screen.Text);
            Assert.DoesNotContain("[ Cancel ]", screen.Text);

            Phone.Tap("Approve");
            // The first tap opens a confirmation that has its own "Approve" button. TapLast takes
            // the last target with exactly that text, which the test treats as the confirmation's
            // button.
            Assert.Contains("The request was approved.", TapLast(Phone.Screen, "Approve").Text);
            Assert.Contains("== <- Calendar ==", Phone.Answer("Close").Text);

            var flow = Flow(201);
            Assert.Equal(2, (int)flow["Status"]);
            // The approving action is recorded under the manager's employee id, E001.
            Assert.Equal("E001", (string)flow["actions"].Last()["employeeId"]);
        }

        [Fact]
        public void ManagerRejectsAWaitingRequestOnlyWithARemark()
        {
            var screen = OpenMemberRequest("Bob Brown", 202, "Sick Leave");
            Phone.Tap("Reject");

            // Denial without a remark is refused, and the status stays at 1 (waiting).
            screen = TapLast(Phone.Screen, "Denial");
            Assert.Contains("Remark require for reject", screen.Text);
            Phone.Answer("OK");
            Assert.Equal(1, (int)Flow(202)["Status"]);

            // The remark goes into the last Editor on screen; tapping Denial a second time then
            // succeeds and the status becomes 3.
            Phone.Type(Editor(Phone.Screen), "Please take it next week");
            Assert.Contains("The request was rejected.", TapLast(Phone.Screen, "Denial").Text);
            Phone.Answer("Close");

            var flow = Flow(202);
            Assert.Equal(3, (int)flow["Status"]);
            Assert.Equal("Please take it next week", (string)flow["actions"].Last()["remark"]);
        }

        [Fact]
        public void OwnerCancelsHisWaitingRequestAndThenCanNoLongerCancelIt()
        {
            // The owner opens his own calendar on the day request 204 starts.
            AppSession.LogInAs("manager", "manager123");
            Phone.Tap("Time attendance system");
            Phone.Tap("Calendar");
            var screen = OpenDay((DateTime)Flow(204)["FromDateTime"]);
            screen = TapRow(screen, "| LV |");
            Assert.Contains("Personal Leave", screen.Text);
            Assert.Matches(@"Send to :\s*\n\s*Carol White \(1\)", screen.Text);
            Assert.Contains("[ Cancel ]", screen.Text);
            // The owner is not the approver of his own request.
            Assert.DoesNotContain("[ Approve ]", screen.Text);
            Assert.DoesNotContain("[ Reject ]", screen.Text);

            Phone.Tap("Cancel");
            // Cancelling also takes a remark, and its confirm button is labelled "Cancel request".
            Phone.Type(Editor(Phone.Screen), "Plans changed");
            Assert.Contains("The request was canceled.", TapLast(Phone.Screen, "Cancel request").Text);
            Assert.Equal(4, (int)Flow(204)["Status"]);

            // After Close, the day's log is shown again, so the same LV row can be reopened and
            // must now read Cancelled.
            screen = Phone.Answer("Close");
            screen = TapRow(screen, "| LV |");
            Assert.Contains("Cancelled", screen.Text);
            Assert.DoesNotContain("[ Cancel ]", screen.Text);
        }

        [Fact]
        public void ARequestNoLongerWaitingOffersTheManagerNoApproveOrReject()
        {
            // Request 203 is seeded as already approved and no test in this group changes it.
            var screen = OpenMemberRequest("Alice Smith", 203, "Sick Leave");
            Assert.Contains("Approved", screen.Text);
            Assert.DoesNotContain("[ Approve ]", screen.Text);
            Assert.DoesNotContain("[ Reject ]", screen.Text);
            Assert.DoesNotContain("[ Cancel ]", screen.Text);
        }

        // ---- team members, a member's calendar and record -----------------------------------------

        [Fact]
        public void ManagerSeesHisTeamAndAMembersCalendarAndRecord()
        {
            var day = LastDayWithClockings("E002");
            var screen = OpenMembers();
            Assert.Contains("E002 | Alice Smith", screen.Text);
            Assert.Contains("E003 | Bob Brown", screen.Text);
            // Only the manager's team members are listed; the manager's own approver is not among
            // them.
            Assert.DoesNotContain("Carol White", screen.Text);

            screen = TapMember(screen, "Alice Smith");
            Assert.Contains("Alice Smith | Engineer", screen.Text);
            // The chart icon opens the member's statistics, which list leave types. The calendar
            // icon then goes back to the calendar.
            Assert.Contains("Annual Leave", Phone.Tap("fas-chart-bar").Text);
            Phone.Tap("fas-calendar-alt");
            screen = OpenDay((DateTime)day["date"]);
            screen = TapRow(screen, "| IN |");
            Assert.Contains("== <- Clocking GPS ==", screen.Text);
            Assert.Contains("E002 : Alice Smith", screen.Text);
        }

        // ---- helpers -------------------------------------------------------------------------------

        static IEnumerable<Target> Targets(Screen screen) => screen.Targets.Where(t => t.Text != null);

        static Screen OpenMembers()
        {
            AppSession.LogInAs("manager", "manager123");
            Phone.Tap("Time attendance system");
            return Phone.Tap("Members");
        }

        /// <summary>The member's row (the tappable area inside the list row) opens his calendar.</summary>
        static Screen TapMember(Screen screen, string name)
        {
            // Each member's name appears in more than one target, and the second one is the
            // tappable area. ElementAt throws if there are fewer than two.
            var row = Targets(screen).Where(t => t.Text.Contains(name)).ElementAt(1);
            return Phone.Tap(row.Number.ToString());
        }

        /// <summary>The manager opens a member's calendar on the day the request starts, and the request.</summary>
        static Screen OpenMemberRequest(string member, int flowId, string leaveType)
        {
            // The start date is read from the server before navigating, because OpenDay needs it
            // to pick the month and day.
            var from = (DateTime)Flow(flowId)["FromDateTime"];
            var screen = TapMember(OpenMembers(), member);
            screen = OpenDay(from);
            screen = TapRow(screen, "| LV |");
            // Checking the leave type confirms that the tapped LV row is the intended request.
            Assert.Contains(leaveType, screen.Text);
            return screen;
        }

        /// <summary>On the calendar on screen: to the date's month, then the date and its clocking log.</summary>
        static Screen OpenDay(DateTime date)
        {
            var today = DateTime.Now.Date;
            // Month difference from today. For example, with date in month 12 of the previous year
            // and today in month 1: -12 + 12 - 1 = -1, which gives one tap left.
            var months = (date.Year - today.Year) * 12 + date.Month - today.Month;
            // This assumes the calendar opens on today's month.
            for (; months > 0; months--)
                Phone.Tap("fas-chevron-right");
            for (; months < 0; months++)
                Phone.Tap("fas-chevron-left");
            // A number names an element: the day is found by its text.
            Phone.Tap(Targets(Phone.Screen).First(t => t.Text.Trim() == date.Day.ToString()).Number.ToString());
            // The clocking log lists the selected day's entries as IN, OUT and LV rows.
            return Phone.Tap("Clocking log");
        }

        /// <summary>
        /// A missing row throws with the whole screen text, which shows what was actually
        /// displayed.
        /// </summary>
        static Screen TapRow(Screen screen, string text) =>
            Phone.Tap((Targets(screen).FirstOrDefault(t => t.Text.Contains(text))
                ?? throw new InvalidOperationException("no row \"" + text + "\" on the screen:\n" + screen.Text)).Number.ToString());

        /// <summary>
        /// Matches the trimmed text exactly. Last throws if no target matches.
        /// </summary>
        static Screen TapLast(Screen screen, string text) =>
            Phone.Tap(Targets(screen).Last(t => t.Text.Trim() == text).Number.ToString());

        /// <summary>
        /// Uses the unfiltered targets because the editor is found by element type and its text may
        /// be null.
        /// </summary>
        static string Editor(Screen screen) =>
            screen.Targets.Last(t => t.Element is Editor).Number.ToString();

        /// <summary>
        /// Each access creates a client for the HR account through CloudTa.
        /// </summary>
        static HttpClient Hr => AppSession.CloudTa("carol", "carol123");

        /// <summary>
        /// Returns the request's data object, whose Status, FromDateTime and actions the tests
        /// read.
        /// </summary>
        static JToken Flow(int id) => Hr.GetJson($"EmployeeReqHistory/Flow/AdminHR/{id}")["data"];

        /// <summary>
        /// Reads up to 100 non-deleted notifications of type 0 for the inbox owner. It returns null
        /// when the id is absent, which the deletion check relies on.
        /// </summary>
        static JToken Notice(int id) =>
            AppSession.CloudTa("bob", "bob123").GetJson("NotificationContents?pageIndex=1&pageSize=100&deleted=False&notificationType=0")["data"]
                .FirstOrDefault(n => (int)n["id"] == id);

        /// <summary>The calendar detail of the employee's latest day before today with GPS clockings.</summary>
        static JToken LastDayWithClockings(string employeeId)
        {
            // One client is kept for the whole loop instead of creating one per day.
            var hr = Hr;
            // Starts from yesterday and stops before 15 days back, so 14 days are checked.
            for (var day = DateTime.Now.Date.AddDays(-1); day > DateTime.Now.Date.AddDays(-15); day = day.AddDays(-1))
            {
                var detail = hr.GetJson($"EmployeeCalendars/Detail/{employeeId}?fromDate={day:yyyy-MM-dd}&toDate={day:yyyy-MM-dd}&excludePeriods=False&allItems=true")["data"];
                // The null-conditional and == true treat a day without an events array as having
                // no clockings.
                if (detail["events"]?.Any(e => (string)e["eventType"] == "GPS") == true)
                    return detail;
            }
            throw new InvalidOperationException("no GPS clockings of " + employeeId + " in the last two weeks");
        }
    }
}
