/*
 * Drives the running app on the shared phone by tapping, typing and picking the texts its screens
 * show. It reads each result from Screen.Text, and where the app should have changed something on
 * the server, it checks the server directly over HTTP with the user's own session from
 * AppSession.CloudTa. The phone, its stored session and the server data last for the whole run.
 * Tests that change a setting, the app version or the camera image therefore put it back in a
 * finally block, so the tests after them start from the usual state.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.RegularExpressions;
using DeviceStandIn;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using Xunit;

namespace MobileTAv4.Tests.Jobs
{
    /// <summary>
    /// Start-up, log in / log out, profile, profile photo, my roles, settings and the re-login on an
    /// ended token, through MainActivity on the phone against the server stand-in.
    /// Seed data used: alice's agreements, carol's session, roles and leave quotas, manager's photo, bob's
    /// settings (push notification, preferred language) and the app's own settings.
    /// </summary>
    [Collection("App static state")]
    public class AccountTests
    {
        /// <summary>
        /// All tests share this phone and the app running on it; nothing is reset between tests
        /// except what AppSession's calls do.
        /// </summary>
        static Phone Phone => AppSession.Phone;

        /// <summary>
        /// Blocks on each call with .Result. A non-success status fails the test with the method,
        /// path, status and body in the message. A JSON body is attached only when json is given,
        /// so GET requests carry no content.
        /// </summary>
        static JToken Send(HttpClient client, HttpMethod method, string path, string json = null)
        {
            var request = new HttpRequestMessage(method, path);
            if (json != null)
                request.Content = new StringContent(json, Encoding.UTF8, "application/json");
            var response = client.SendAsync(request).Result;
            var body = response.Content.ReadAsStringAsync().Result;
            Assert.True(response.IsSuccessStatusCode, $"{method} {path} -> {(int)response.StatusCode}: {body}");
            return JToken.Parse(body);
        }

        /// <summary>
        /// Uses a fresh client that carries only this bearer token and returns just the status. The
        /// tests use it to see whether the server still accepts a token: OK before log-out,
        /// Unauthorized after it.
        /// </summary>
        static HttpStatusCode StatusWithToken(string token, string path)
        {
            using (var client = new HttpClient { BaseAddress = new Uri(AppSession.CloudTaBase) })
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return client.GetAsync(path).Result.StatusCode;
            }
        }

        /// <summary>The number the screen gives the first element on the line after the one with this text.</summary>
        static string NumberAfter(Screen screen, string label)
        {
            // Lines are matched in order and the first line that contains the label is taken. For
            // example, "Notification :" followed by the line "[12] [switch: on]" gives "12".
            var lines = screen.Text.Split('\n');
            var at = Array.FindIndex(lines, l => l.Contains(label));
            Assert.True(at >= 0 && at + 1 < lines.Length, "no \"" + label + "\" on the screen:\n" + screen.Text);
            // A next line with no bracketed number gives an empty string, not a failure.
            return Regex.Match(lines[at + 1], @"\[(\d+)\]").Groups[1].Value;
        }

        /// <summary>True when the asset menu offers the entry (shown and enabled).</summary>
        static bool Offers(string menu, string entry)
            => Regex.IsMatch(menu, @"> " + Regex.Escape(entry) + @"\r?$", RegexOptions.Multiline);

        /// <summary>Seven quick taps on the version line switch developer mode; the alert is answered.</summary>
        static Screen ToggleDeveloperMode()
        {
            Screen screen = null;
            // Stops as soon as an alert appears, after at most seven taps. screen keeps the last
            // tap's result, which is the one that shows the alert's text.
            for (var i = 0; i < 7 && Phone.Dialog == null; i++)
                screen = Phone.Tap("Version");
            Assert.NotNull(Phone.Dialog);
            Assert.Contains("Dev Mode", screen.Text);
            return Phone.Answer("OK");
        }

        [Fact]
        public void StartUp_ShowsTheAgreementsUntilAccepted_AndTheNextStartSignsInWithoutTheLoginPage()
        {
            // Policy 1 is marked not accepted on the server, and the app is logged out, so the
            // next sign-in must go through the login page and then the agreement page.
            using (var alice = AppSession.CloudTa("alice", "alice123"))
                Send(alice, HttpMethod.Put, "CurrentUserAgreements", "[{\"policyId\":1,\"accepted\":false}]");
            AppSession.LogOut();

            var screen = AppSession.SignIn("alice", "alice123");
            Assert.Contains("== User agreement ==", screen.Text);
            Assert.Contains("Terms of use", screen.Text);
            screen = AppSession.AcceptAgreements(screen);
            Assert.Contains("Alice Smith | Engineer", screen.Text);
            // Accepting in the app has to reach the server: policy 1 now reads as accepted there.
            using (var alice = AppSession.CloudTa("alice", "alice123"))
                Assert.True((bool)Send(alice, HttpMethod.Get, "CurrentUserAgreements?type=0")["data"].Single(a => (int)a["policyId"] == 1)["accepted"]);

            // Restart keeps the stored session, so the app opens on the main page with no login
            // page and no dialog.
            screen = AppSession.Restart();

            Assert.Null(Phone.Dialog);
            Assert.Contains("== My MINOZO ==", screen.Text);
            Assert.Contains("Alice Smith | Engineer", screen.Text);
        }

        [Fact]
        public void VersionCheck_BelowTheLatestOffersTheStore_BelowTheMinimumClosesTheApp()
        {
            AppSession.LogInAs("alice", "alice123");
            try
            {
                // The app reads its version name from ANDROID_APP_VERSION_NAME when it starts.
                // With 3.5.0 the alert can be closed and the app goes on.
                Environment.SetEnvironmentVariable("ANDROID_APP_VERSION_NAME", "3.5.0");
                var screen = AppSession.Restart();
                Assert.Contains("alert: New version", screen.Text);
                Assert.Contains("yours: 3.5.0", screen.Text);
                screen = Phone.Answer("Close");
                Assert.Contains("Alice Smith | Engineer", screen.Text);

                // With 2.0.0 the alert offers no Close, and answering "Go to store" closes the
                // app.
                Environment.SetEnvironmentVariable("ANDROID_APP_VERSION_NAME", "2.0.0");
                screen = AppSession.Restart();
                Assert.Contains("yours: 2.0.0", screen.Text);
                Assert.DoesNotContain("< Close >", screen.Text);
                Phone.Answer("Go to store");
                Assert.True(Phone.IsClosed);
            }
            finally
            {
                // Restores the usual version and restarts, so the closed app is running again for
                // the tests that follow.
                Environment.SetEnvironmentVariable("ANDROID_APP_VERSION_NAME", "4.0.0");
                AppSession.Restart();
            }
            // The stored session survived every restart, so alice is still signed in.
            Assert.Contains("Alice Smith | Engineer", AppSession.Home().Text);
        }

        [Fact]
        public void LogInAndOut_TheMainPageShowsTheUser_LogOutEndsTheSessionAndReturnsToGuest()
        {
            var screen = AppSession.LogInAs("carol", "carol123");
            Assert.Contains("Carol White | HR Officer", screen.Text);
            Assert.Contains("Asset system", screen.Text);
            // The token is taken from the app's stored session and checked on the server while it
            // is still valid.
            var token = AppSession.StoredSession().Token;
            Assert.Equal(HttpStatusCode.OK, StatusWithToken(token, "Profile"));

            screen = Phone.Tap("fas-sign-out-alt");
            Assert.Contains("alert:", screen.Text);
            // Log-out asks for confirmation first; the session ends only after OK.
            screen = Phone.Answer("OK");

            Assert.Contains("Guest User | Tap to sign in", screen.Text);
            Assert.DoesNotContain("Time attendance system", screen.Text);
            // The server no longer accepts the old token, so log-out ended the session on the
            // server as well as in the app.
            Assert.Equal(HttpStatusCode.Unauthorized, StatusWithToken(token, "Profile"));
        }

        [Fact]
        public void LogIn_WithAWrongPasswordOrCaptcha_StaysOnTheLoginPage()
        {
            AppSession.LogOut();

            // A wrong password shows an error screen; Back returns to the login page with its
            // fields still there.
            var screen = AppSession.SignIn("carol", "wrong");
            Assert.Contains("User name or password is incorrect.", screen.Text);
            screen = Phone.Back();
            Assert.Contains("== <- Login ==", screen.Text);

            screen = Phone.Type("Password", "carol123");
            // Reads the six-digit code shown on its own line and types a different one: "000000",
            // or "111111" when the code shown is "000000". For a code of 482913 the test types
            // 000000, so the captcha is always wrong.
            screen = Phone.Type("CaptCha", "000000" == Regex.Match(screen.Text, @"^\s*(\d{6})\s*$", RegexOptions.Multiline).Groups[1].Value ? "111111" : "000000");
            screen = Phone.Tap("Sign in");
            Assert.Contains("Invalid captcha.", screen.Text);
            Phone.Back();
            // After both failures nobody is signed in.
            Assert.Null(AppSession.SignedInUser);
        }

        [Fact]
        public void Profile_ShowsTheSignedInEmployee()
        {
            AppSession.LogInAs("carol", "carol123");

            var screen = Phone.Tap("Carol White");

            Assert.Contains("== <- Profile ==", screen.Text);
            Assert.Matches(@"Employee Id :\s*\n\s*E004", screen.Text);
            Assert.Matches(@"Email :\s*\n\s*carol@demo.example", screen.Text);
            Assert.Matches(@"Organization :\s*\n\s*Human Resources", screen.Text);
            Assert.Matches(@"Start date :\s*\n\s*08/01/2018", screen.Text);
            using (var carol = AppSession.CloudTa("carol", "carol123"))
            {
                // The expected leave line is built from the server's own figures for carol, using
                // the first usage entry, so the test does not fix any numbers.
                var annual = Send(carol, HttpMethod.Post, "LeaveUsage/GetSumLeaveUsage?allItems=true", "{}")["data"].First(x => (string)x["leaveTypeName"] == "Annual Leave");
                Assert.Contains($"> Annual Leave | {annual["usages"][0]["remainTotalMinutes"]} / {annual["quotaTotalMinutes"]} | {annual["usages"][0]["remainDecimalDays"]} / {annual["quotaDecimalDays"]} Days", screen.Text);
            }
        }

        [Fact]
        public void ProfilePhoto_BrowsedAdjustedAndSubmitted_IsTheEmployeesPictureOnTheServer()
        {
            AppSession.LogInAs("manager", "manager123");
            // the camera's picture is 40 x 20: the app crops a square of it
            var camera = Path.Combine(Path.GetTempPath(), "photo-" + Guid.NewGuid().ToString("N") + ".png");
            using (var picture = new SKBitmap(40, 20))
            using (var file = File.Create(camera))
                picture.Encode(file, SKEncodedImageFormat.Png, 100);
            // The phone's camera gives this file while the variable is set. The finally block
            // clears it and deletes the file even when an assertion fails.
            Environment.SetEnvironmentVariable("ANDROID_CAMERA_IMAGE", camera);
            // The try/finally is the body of this using block, so the cleanup runs before the
            // client is disposed.
            using (var manager = AppSession.CloudTa("manager", "manager123"))
            try
            {
                // The current picture is kept so that a change can be shown later.
                var before = (string)Send(manager, HttpMethod.Get, "EmployeePictures/E001").SelectToken("data.picture");

                Phone.Tap("Somchai Jaidee");
                // The screen that opens after fas-edit goes through AcceptAgreements, as the
                // sign-in screen does in the start-up test.
                var screen = AppSession.AcceptAgreements(Phone.Tap("fas-edit"));
                screen = Phone.Tap("Browse photo");
                Assert.Contains("Adjust face position", screen.Text);
                screen = Phone.Tap("Done");
                screen = Phone.Tap("Submit");
                Assert.Contains("Picture saved.", screen.Text);
                Phone.Answer("OK");

                var data = Send(manager, HttpMethod.Get, "EmployeePictures/E001")["data"];
                var after = (string)data["picture"];
                Assert.False(string.IsNullOrEmpty(after));
                // A picture that is present but equal to the old one would mean nothing was saved.
                Assert.NotEqual(before, after);
                // the cropped picture is the one signing in gives (the header's)
                using (var cropped = SKBitmap.Decode(Convert.FromBase64String((string)data["croppedPicture"])))
                    Assert.Equal((20, 20), (cropped.Width, cropped.Height));
                // The cropped picture is also what Profile returns as the user's picture.
                Assert.Equal((string)data["croppedPicture"], (string)Send(manager, HttpMethod.Get, "Profile").SelectToken("data.picture"));
            }
            finally
            {
                Environment.SetEnvironmentVariable("ANDROID_CAMERA_IMAGE", null);
                File.Delete(camera);
            }
        }

        [Fact]
        public void MyRoles_ShowTheUsersRolesFromTheServer()
        {
            AppSession.LogInAs("carol", "carol123");
            Phone.Tap("Carol White");
            Phone.Tap("fas-ellipsis-v");

            // Role is reached from the profile page through its fas-ellipsis-v menu.
            var screen = Phone.Tap("Role");

            Assert.Contains("== <- Role ==", screen.Text);
            // Each role name is followed by a line holding a switch number and the switch state
            // from carol's roles on the server.
            Assert.Matches(@"Administrator\s*\n\s*\[\d+\] \[switch: on\]", screen.Text);
            Assert.Matches(@"HR\s*\n\s*\[\d+\] \[switch: on\]", screen.Text);
            Assert.Matches(@"Manager\s*\n\s*\[\d+\] \[switch: off\]", screen.Text);
        }

        [Fact]
        public void Settings_Language_IsTheUsersPreferredLanguageOnTheServer()
        {
            AppSession.LogInAs("bob", "bob123");
            try
            {
                Phone.Tap("Settings");
                // RunOnMain runs the lambda on the app's main thread, where the navigation stack
                // can be read. The settings page is the top of that stack.
                Assert.Equal("127.0.0.1", Phone.RunOnMain(() => ((Views.SettingsPage)App.Current.MainPage.Navigation.NavigationStack.Last()).DnsIp));
                // Picking a language brings the app back to its main page.
                var screen = Phone.Pick("Select lang", "th-TH");

                Assert.Contains("== My MINOZO ==", screen.Text);
                // The main page after the change is the same page object AppSession already knows,
                // not a new one.
                Assert.Same(AppSession.MainPage, Phone.RunOnMain(() => App.RootPage));
                Assert.Equal("th-TH", Phone.RunOnMain(() => App.GetLang()));
                using (var bob = AppSession.CloudTa("bob", "bob123"))
                    Assert.Equal("th-TH", (string)Send(bob, HttpMethod.Get, "Profile").SelectToken("data.preferLanguage"));
                Assert.Contains("[pick Select lang: th-TH]", Phone.Tap("Settings").Text);
            }
            finally
            {
                // Sets the language back to en-US from the main page even when an assertion
                // failed, so later tests read English texts.
                AppSession.Home();
                Phone.Tap("Settings");
                Phone.Pick("Select lang", "en-US");
            }
            Assert.Equal("en-US", Phone.RunOnMain(() => App.GetLang()));
        }

        [Fact]
        public void Settings_PushNotificationOff_IsStoredForTheEmployee_AndShownOnTheNextVisit()
        {
            AppSession.LogInAs("bob", "bob123");
            using (var bob = AppSession.CloudTa("bob", "bob123"))
            {
                try
                {
                    var screen = Phone.Tap("Settings");
                    Assert.Contains("[switch: on]", screen.Text);
                    // The switch number is read from the line after the label, because a tap on a
                    // switch needs its number.
                    screen = Phone.Switch(NumberAfter(screen, "Notification :"), false);
                    Assert.Null(Phone.Dialog);
                    // Switching off raises no dialog and stores PushNotification false on the
                    // server for E003.
                    Assert.False((bool)Send(bob, HttpMethod.Get, "MobileData/Setting/?employeeId=E003").SelectToken("data.PushNotification"));

                    AppSession.Home();
                    screen = Phone.Tap("Settings");
                    // A new visit reads the stored value back, so the switch shows off.
                    Assert.Contains("[switch: off]", screen.Text);
                }
                finally
                {
                    var screen = AppSession.Home();
                    screen = Phone.Tap("Settings");
                    // Switches notifications back on; the check after the finally block confirms
                    // the server has true again.
                    Phone.Switch(NumberAfter(screen, "Notification :"), true);
                }
                Assert.True((bool)Send(bob, HttpMethod.Get, "MobileData/Setting/?employeeId=E003").SelectToken("data.PushNotification"));
            }
        }

        [Fact]
        public void Settings_DeveloperMode_ShowsTheErpRoleOverride_WhichChangesWhatTheAssetMenuOffers()
        {
            AppSession.LogInAs("bob", "bob123");
            // With bob's own roles the asset menu offers Asset Requisition and not Asset Counting.
            var menu = Phone.Tap("Asset system").Text;
            Assert.True(Offers(menu, "Asset Requisition"), menu);
            Assert.False(Offers(menu, "Asset Counting"), menu);
            AppSession.Home();

            Phone.Tap("Settings");
            // Switches developer mode on here; the finally block switches it off with a second
            // call.
            var screen = ToggleDeveloperMode();
            try
            {
                Assert.True(Phone.RunOnMain(() => App.SettingData.DevModeOn));
                // The two labels are matched exactly as the settings page shows them. The first
                // switch turns on the custom role setting and the second turns on one role in it.
                // Once the custom setting is on, it decides alone, so bob's own roles no longer
                // count.
                screen = Phone.Switch(NumberAfter(screen, "ใช้งาน Role ที่กำหนดเอง"), true);
                screen = Phone.Switch(NumberAfter(screen, "เจ้าหน้าที่ตรวจนับครุภัณฑ์"), true);

                screen = AppSession.Home();
                // While developer mode is on the main page shows a "> Test" entry.
                Assert.Contains("> Test", screen.Text);
                menu = Phone.Tap("Asset system").Text;
                Assert.True(Offers(menu, "Asset Counting"), menu);
                Assert.False(Offers(menu, "Asset Requisition"), menu);
            }
            finally
            {
                AppSession.Home();
                screen = Phone.Tap("Settings");
                // The custom role setting is switched off before developer mode, because its
                // switch is on the settings page only while developer mode is on. The role switch
                // that stays on is then ignored, since custom roles are off.
                screen = Phone.Switch(NumberAfter(screen, "ใช้งาน Role ที่กำหนดเอง"), false);
                ToggleDeveloperMode();
            }
            Assert.False(Phone.RunOnMain(() => App.SettingData.DevModeOn));
            Assert.DoesNotContain("> Test", AppSession.Home().Text);
            // With custom roles off, bob's own roles decide the asset menu again.
            Assert.True(Offers(Phone.Tap("Asset system").Text, "Asset Requisition"));
        }

        [Fact]
        public void EndedToken_TheClientSignsInAgainAndTheAppKeepsWorking()
        {
            AppSession.LogInAs("carol", "carol123");
            // Logs the stored token out directly on the server, without the app knowing, so the
            // app's next request carries a token the server refuses.
            var token = AppSession.StoredSession().Token;
            using (var client = new HttpClient { BaseAddress = new Uri(AppSession.CloudTaBase) })
            {
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
                Assert.True(client.PutAsync("Logout", new StringContent("{}", Encoding.UTF8, "application/json")).Result.IsSuccessStatusCode);
            }
            Assert.Equal(HttpStatusCode.Unauthorized, StatusWithToken(token, "Profile"));

            Phone.Tap("Carol White");
            Phone.Tap("fas-ellipsis-v");
            var screen = Phone.Tap("Role");

            // No dialog appears, the roles still load and the signed-in user is still carol, so
            // the client got a new session on its own.
            Assert.Null(Phone.Dialog);
            Assert.Matches(@"Administrator\s*\n\s*\[\d+\] \[switch: on\]", screen.Text);
            Assert.Equal("carol", AppSession.SignedInUser);
        }
    }
}
