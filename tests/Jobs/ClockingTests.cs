/*
 * Drives the app's GPS clocking pages end to end through the session's phone and checks the
 * results on screen and in the cloud clocking history. Most tests go through OpenGpsClocking,
 * which logs in, sets a GPS fix, opens the page from the menu and waits for the address. They then
 * tap through check-in and the agreements. Clockings reads the stored history newest first, so
 * index 0 is the clocking just made, and a before/after count shows whether anything was saved.
 * Tests that move the GPS fix, toggle developer mode or set the skew variable put them back before
 * they end.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Text;
using DeviceStandIn;
using Newtonsoft.Json.Linq;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Xunit;

namespace MobileTAv4.Tests.Jobs
{
    /// <summary>
    /// GPS clocking (with photo, the face path), project picking, clocking history and detail, the
    /// QR scanner test, and the GPS clocking page's checks. Seed data used: the clockings of bob
    /// (E003), alice (E002), manager (E001) and carol (E004, face clocking), and the presets.
    /// </summary>
    [Collection("App static state")]
    public class ClockingTests
    {
        /// <summary>
        /// A position the tests expect to fall inside the Head Office preset, since pages opened
        /// here wait for or show "Head Office".
        /// </summary>
        const double HeadOfficeLat = 13.7563, HeadOfficeLng = 100.5018;

        /// <summary>
        /// Every test and helper drives this one shared phone, so each step acts on whatever screen
        /// the previous step left.
        /// </summary>
        static Phone Phone => AppSession.Phone;

        /// <summary>Logged in as the user, the phone at the position: the GPS clocking page once its address is known.</summary>
        static Screen OpenGpsClocking(string user, string password, double lat, double lng, bool mock = false)
        {
            AppSession.LogInAs(user, password);
            // The fix is given an accuracy of 10; mock flags it as a mock location, which
            // MockLocation_IsRefused depends on.
            Phone.SetGps(lat, lng, 10, mock);
            Phone.Tap("Time attendance system");
            Phone.Tap("Clocking GPS");
            // The page is ready only when the date-time block is shown and the
            // waiting-for-location text is gone, meaning the address for the fix has been looked
            // up.
            return WaitFor(s => s.Text.Contains("Date time") && !s.Text.Contains("Wait for loaction update"));
        }

        /// <summary>
        /// Settles once, then polls up to 20 times at half-second waits, about ten seconds in all.
        /// It returns the last screen even if the predicate never held, so callers must still
        /// assert on what they get.
        /// </summary>
        static Screen WaitFor(Func<Screen, bool> done)
        {
            var screen = Phone.Settle();
            for (var i = 0; i < 20 && !done(screen); i++)
                screen = Phone.Wait(TimeSpan.FromSeconds(0.5));
            return screen;
        }

        /// <summary>
        /// Reads the user's history straight from the cloud service instead of the app, so tests
        /// check what was stored rather than what was shown.
        /// </summary>
        static JArray Clockings(string user, string password)
        {
            using (var client = AppSession.CloudTa(user, password))
            {
                // The body asks for descending order, which is why callers treat element 0 as the
                // newest clocking.
                var body = new StringContent("{\"clocking\":{\"descensing\":true}}", Encoding.UTF8, "application/json");
                // Both awaits are blocked on with Result, so the test thread waits for the reply
                // before parsing its data array.
                var reply = client.PostAsync("Clockings/History", body).Result.Content.ReadAsStringAsync().Result;
                return (JArray)JObject.Parse(reply)["data"];
            }
        }

        [Fact]
        public void GpsClockIn_WithPhoto_IsStored()
        {
            // Counted first so the check after clocking can require exactly one new record.
            var before = Clockings("alice", "alice123").Count;
            // A position the test expects to fall in the Warehouse preset, as the next assertion
            // confirms.
            var screen = OpenGpsClocking("alice", "alice123", 13.6900, 100.7501);
            Assert.Contains("Warehouse", screen.Text);
            screen = AppSession.AcceptAgreements(Phone.Tap("Check in"));
            screen = WaitFor(s => s.Text.Contains("fas-times"));   // the camera opened for the required photo
            screen = Phone.Tap("Clock in");
            Assert.Contains("Clock in saved", screen.Text);
            Phone.Answer("OK");

            var clockings = Clockings("alice", "alice123");
            Assert.Equal(before + 1, clockings.Count);
            // Element 0 is the new clocking because the history comes back newest first.
            Assert.Equal("IN", (string)clockings[0]["inoutMode"]);
            Assert.Equal("Warehouse", (string)clockings[0]["presetLocationName"]);
            Assert.True((bool)clockings[0]["hasPicture"]);
        }

        [Fact]
        public void PickProject_IsSentWithTheClocking()
        {
            OpenGpsClocking("manager", "manager123", 13.8200, 100.5600);
            AppSession.AcceptAgreements(Phone.Tap("Check in"));
            // the project entry is read-only: its tap gesture opens the project picker
            var tap = System.Text.RegularExpressions.Regex.Match(Phone.Screen.Text, @"\[Project: """"\] \(read-only\) \(tap \[(\d+)\]\)");
            var screen = Phone.Tap(tap.Groups[1].Value);
            Assert.Contains("P-001 | Office Renovation", screen.Text);
            Assert.Contains("P-002 | Warehouse Automation", screen.Text);
            Assert.DoesNotContain("P-003", screen.Text);   // inactive
            screen = Phone.Tap("P-002");
            Assert.Contains("[Project: \"Warehouse Automation\"]", screen.Text);
            Assert.Contains("Clock in saved", Phone.Tap("Clock in").Text);
            Phone.Answer("OK");

            // The project picked as P-002 must be stored as projectId 2 on the newest clocking.
            Assert.Equal(2, (int)Clockings("manager", "manager123")[0]["projectId"]);
        }

        [Fact]
        public void ClockingHistoryAndDetail_ShowTheNewClocking()
        {
            OpenGpsClocking("bob", "bob123", HeadOfficeLat, HeadOfficeLng);
            AppSession.AcceptAgreements(Phone.Tap("Check in"));
            var saved = Phone.Tap("Clock in");
            // Keeps the HH:mm from the save message so the same clocking can be found again in the
            // history list and its detail.
            var time = System.Text.RegularExpressions.Regex.Match(saved.Text, @"saved at (\d\d:\d\d)").Groups[1].Value;
            Phone.Answer("OK");

            var screen = Phone.Tap("History clocking");
            // the row, then its tappable content; dates in the profile's en-US calendar (as after a
            // restart), no Buddhist-era year
            var row = screen.Targets.Where(t => t.Text != null && t.Text.StartsWith("IN | ") && t.Text.Contains(time + " | Mobile GPS | Head Office")).Skip(1).First();
            Assert.Contains(time, row.Text);
            // A year written as 25xx after a slash would be a Buddhist-era date, so the list must
            // show none.
            Assert.DoesNotMatch(@"/25\d\d ", screen.Text);
            var day = System.Text.RegularExpressions.Regex.Match(row.Text, @"\d\d/\d\d/\d{4}").Value;
            // The last row showing " | Mobile GPS" is taken as the oldest one; its dd/MM/yyyy date
            // drives the filter below.
            var oldest = System.Text.RegularExpressions.Regex.Match(screen.Targets.Last(t => t.Text != null && t.Text.Contains(" | Mobile GPS")).Text, @"\d\d/\d\d/\d{4}").Value;
            screen = Phone.Tap(row.Number.ToString());
            Assert.Contains("== <- Clocking GPS ==", screen.Text);
            Assert.Contains("E003 : Bob Brown", screen.Text);
            Assert.Contains(time, screen.Text);
            Assert.Contains("Head Office", screen.Text);

            // the date filter: from and to the oldest row's day lists that day only
            Phone.Back();
            screen = Phone.Tap("fas-filter");
            // ToList snapshots both date pickers before picking changes the screen. Each is set to
            // the oldest day, turned from dd/MM/yyyy into the yyyy-MM-dd form Phone.Pick takes.
            foreach (var picker in screen.Targets.Where(t => t.Element is Xamarin.Forms.DatePicker).ToList())
                Phone.Pick(picker.Number.ToString(), DateTime.ParseExact(oldest, "dd/MM/yyyy", CultureInfo.InvariantCulture).ToString("yyyy-MM-dd"));
            screen = Phone.Tap("Search");
            // The oldest day must appear and the new row's day must not; the second check relies
            // on those two days being different.
            Assert.Contains(" | " + oldest + " ", screen.Text);
            Assert.DoesNotContain(" | " + day + " ", screen.Text);
        }

        [Fact]
        public void FaceClocking_GoesToTheFacePage_AndSavesNothingWithoutTheFaceCheck()
        {
            var before = Clockings("carol", "carol123").Count;
            OpenGpsClocking("carol", "carol123", HeadOfficeLat, HeadOfficeLng);
            var screen = AppSession.AcceptAgreements(Phone.Tap("Check in"));
            Assert.Contains("== <- Clocking GPS ==", screen.Text);   // LuxandClockingPage
            // the camera is not opened, so the clocking is refused
            Assert.Contains("Photo require", Phone.Tap("Clock in").Text);
            Phone.Back();
            // An unchanged count shows the refused clocking wrote nothing to the server.
            Assert.Equal(before, Clockings("carol", "carol123").Count);
        }

        [Fact]
        public void QrScannerTest_IsReachableInDeveloperMode()
        {
            AppSession.LogInAs("bob", "bob123");
            // Before the toggle, the home page has no Test entry.
            Assert.DoesNotContain("> Test", AppSession.Home().Text);
            ToggleDeveloperMode();
            // The finally block toggles again, so developer mode is off for later tests even when
            // an assertion fails.
            try
            {
                var screen = AppSession.Home();
                Assert.Contains("Test", screen.Text);
                screen = Phone.Tap("Test");
                Assert.Contains("== <- QR Scanner ==", screen.Text);
                Assert.Contains("Check Duplicated", screen.Text);
                // Phone.Scan feeds the code as a scan result, and the page lists it at index 0.
                Assert.Contains("[0] : QR-TEST-42", Phone.Scan("QR-TEST-42").Text);
            }
            finally
            {
                ToggleDeveloperMode();
            }
        }

        /// <summary>Settings, then the developer switch: seven quick taps on the version area.</summary>
        static void ToggleDeveloperMode()
        {
            AppSession.Home();
            var screen = Phone.Tap("Settings");
            // A dialog that shows on entering Settings is dismissed with Back before the version
            // area is looked for.
            if (Phone.Dialog != null)
                screen = Phone.Back();
            var version = screen.Targets.Last(t => t.Text != null && t.Text.Contains("Version"));
            // Taps at most seven times and stops as soon as a dialog appears. The same sequence
            // switches the mode either way, which is why calling this twice restores the state.
            for (var i = 0; i < 7 && Phone.Dialog == null; i++)
                screen = Phone.Tap(version.Number.ToString());
            Assert.Contains("Dev Mode", screen.Text);
            Phone.Answer("OK");
        }

        // ---- the checks of the GPS clocking page (Clocking in GPSClockingPage.Clocking.cs, UpdateAddress in GPSClockingPage.Location.cs) ----

        [Fact]
        public void MockLocation_IsRefused()
        {
            // The finally block sets a plain Head Office fix again, so the mock flag does not
            // carry into later tests.
            try
            {
                OpenGpsClocking("bob", "bob123", HeadOfficeLat, HeadOfficeLng, mock: true);
                var screen = Phone.Tap("Check in");
                Assert.Contains("Mock up loaction detected", screen.Text);
            }
            finally
            {
                Phone.SetGps(HeadOfficeLat, HeadOfficeLng);
            }
        }

        [Fact]
        public void StaleFix_IsRefused()
        {
            AppSession.LogInAs("bob", "bob123");
            // The position is set on the geolocator directly, on the main thread, with a timestamp
            // ten minutes old, so the page receives a stale fix that SetGps would not give.
            Phone.RunOnMain(() => CrossGeolocator.Implementation.SetPosition(
                new Position(HeadOfficeLat, HeadOfficeLng) { Accuracy = 10, Timestamp = DateTimeOffset.UtcNow.AddMinutes(-10) }));
            Phone.Tap("Time attendance system");
            Phone.Tap("Clocking GPS");
            WaitFor(s => s.Text.Contains("Head Office"));
            Assert.Contains("GPS not update", Phone.Tap("Check in").Text);
            // A fresh fix is restored for later tests.
            Phone.SetGps(HeadOfficeLat, HeadOfficeLng);
        }

        [Fact]
        public void ClockDrift_AgainstServerTime_IsRefused()
        {
            // Sets the skew variable to ten minutes while the test runs; the test expects this to
            // put device time out of line with server time, and the finally block clears it.
            Environment.SetEnvironmentVariable("SERVER_CLOCK_SKEW_MINUTES", "10");
            try
            {
                OpenGpsClocking("bob", "bob123", HeadOfficeLat, HeadOfficeLng);
                Assert.Contains("Device time invalid", Phone.Tap("Check in").Text);
            }
            finally
            {
                Environment.SetEnvironmentVariable("SERVER_CLOCK_SKEW_MINUTES", null);
            }
        }

        [Fact]
        public void OnlyPresetLocation_OutsideEveryPreset_CannotClock_InsideCan()
        {
            // A position outside every preset: the page must warn and disable Check in.
            var screen = OpenGpsClocking("bob", "bob123", 13.9000, 100.3000);
            Assert.Contains("Cannot clocking outside preset", screen.Text);
            Assert.Contains("[ Check in ] (disabled)", screen.Text);

            // Moving the fix into Head Office must re-enable the button without reopening the
            // page.
            screen = Phone.SetGps(HeadOfficeLat, HeadOfficeLng, 10);
            screen = WaitFor(s => s.Text.Contains("Head Office"));
            Assert.DoesNotContain("[ Check in ] (disabled)", screen.Text);
        }

        [Fact]
        public void PhotoRequired_WithTheCameraClosed_IsRefused()
        {
            OpenGpsClocking("alice", "alice123", 13.6900, 100.7501);
            AppSession.AcceptAgreements(Phone.Tap("Check in"));
            WaitFor(s => s.Text.Contains("fas-times"));
            Phone.Tap("fas-times");   // closes the camera
            Assert.Contains("Photo require", Phone.Tap("Clock in").Text);
            Phone.Answer("OK");
        }
    }
}
