using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using CloudTAAPIv4;
using CloudTAAPIv4.Models;
using DeviceStandIn;
using MobileTAv4.Models;
using MobileTAv4.Views;
using Newtonsoft.Json.Linq;
using Xamarin.Forms;
using Application = Xamarin.Forms.Application;

namespace MobileTAv4.Tests.Jobs
{
    /// <summary>
    /// The job tests' world: the server stand-in (stubs/Server) in-process on a free 127.0.0.1 port,
    /// the clients pointed at it, and ONE phone (stubs/Device) that starts the app's MainActivity once
    /// for the whole run. Tests run one at a time ([Collection("App static state")]).
    /// </summary>
    public static class AppSession
    {
        public static int Port { get; private set; }

        /// <summary>The server stand-in's root, e.g. "http://127.0.0.1:5080/".</summary>
        public static string ServerRoot => $"http://127.0.0.1:{Port}/";

        public static string CloudTaBase => ServerRoot + "ta/api/";

        public static string ErpBase => ServerRoot + "erpapi/";

        /// <summary>The phone's data folder (ANDROID_DATA_DIR): a freshly installed app.</summary>
        public static string DataDir { get; private set; }

        public const string CompanyCode = "MINOZO";

        /// <summary>
        /// Runs before any client reads its base URL (APIv4.BASE_URI is read once): starts the
        /// server stand-in and sets the variables the clients and the Android stand-in read.
        /// </summary>
        [ModuleInitializer]
        internal static void Init()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            DataDir = Path.Combine(Path.GetTempPath(), "jobs-phone-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataDir);
            Environment.SetEnvironmentVariable("CLOUDTA_API_BASE_URI", CloudTaBase);
            Environment.SetEnvironmentVariable("ERP_API_PROD_BASE_URL", ErpBase);
            Environment.SetEnvironmentVariable("ERP_API_DEV_BASE_URL", ErpBase);
            Environment.SetEnvironmentVariable("IPIFY_API_BASE_URI", ServerRoot + "ipify/");
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", DataDir);
            Environment.SetEnvironmentVariable("ANDROID_APP_VERSION_NAME", "4.0.0");

            var seed = Path.Combine(AppContext.BaseDirectory, "seed.json");
            var server = new Thread(() => global::Server.Program.Main(new[] { "--port", Port.ToString(), "--seed", seed }))
            {
                IsBackground = true,
                Name = "server stand-in",
            };
            // The thread's code waits for this initializer to end: WaitForServer waits for the port.
            server.Start();
        }

        static readonly Lazy<bool> serverUp = new Lazy<bool>(() =>
        {
            for (var i = 0; i < 400; i++)
            {
                try
                {
                    using (var client = new TcpClient())
                    {
                        client.Connect(IPAddress.Loopback, Port);
                        return true;
                    }
                }
                catch (SocketException)
                {
                    Thread.Sleep(50);
                }
            }
            throw new InvalidOperationException("the server stand-in did not start on port " + Port);
        });

        static void WaitForServer() => _ = serverUp.Value;

        static readonly Lazy<Phone> phone = new Lazy<Phone>(() =>
        {
            WaitForServer();
            var p = new Phone();
            p.Start(typeof(MobileTAv4.Droid.MainActivity));
            return p;
        });

        /// <summary>The phone, with the app started on it (once per run).</summary>
        public static Phone Phone => phone.Value;

        /// <summary>The app's main page (My MINOZO), the root of its navigation.</summary>
        public static MINOZOMainPage MainPage => Phone.RunOnMain(() =>
            (Application.Current?.MainPage as NavigationPage)?.RootPage as MINOZOMainPage);

        static bool AtHome() => Phone.RunOnMain(() =>
        {
            var nav = Application.Current?.MainPage as NavigationPage;
            return nav != null && nav.Navigation.ModalStack.Count == 0 && nav.CurrentPage is MINOZOMainPage;
        });

        /// <summary>
        /// The user closes the app and opens it again: the activity finishes and MainActivity starts
        /// anew (a new App: version check, then the silent re-login from the stored session).
        /// </summary>
        public static Screen Restart()
        {
            var p = Phone;
            var activity = MobileTAv4.Droid.MainActivity.thisMainActivity ?? p.Activity;
            if (activity != null && !activity.IsFinishing)
                p.RunOnMain(() => activity.Finish());
            return p.Start(typeof(MobileTAv4.Droid.MainActivity));
        }

        /// <summary>Back to the main page: dialogs dismissed, pages popped with the back button.</summary>
        public static Screen Home()
        {
            var p = Phone;
            var screen = p.Settle();
            for (var i = 0; i < 12; i++)
            {
                if (p.IsClosed)
                    screen = Restart();
                else if (p.Dialog != null)
                    screen = p.Back();
                else if (AtHome())
                    return screen;
                else if (i < 8)
                    screen = p.Back();
                else
                {
                    // A page that keeps the back button (e.g. asks again and again): leave it the way
                    // the app itself goes home.
                    p.RunOnMain(async () =>
                    {
                        var nav = Application.Current.MainPage.Navigation;
                        while (nav.ModalStack.Count > 0)
                            await nav.PopModalAsync(false);
                        await nav.PopToRootAsync(false);
                    });
                    screen = p.Settle();
                }
            }
            if (!AtHome())
                throw new InvalidOperationException("could not get back to the main page:\n" + screen.Text);
            return screen;
        }

        /// <summary>The user signed in on the app, or null (guest).</summary>
        public static string SignedInUser => Phone.RunOnMain(() =>
            MainPage?.Authenticated == true ? App.UserProfile?.userName : null);

        /// <summary>
        /// From any state: back to the main page, log out through the app if another user is in,
        /// then the app's sign-in (captcha read from the screen, agreements accepted). Returns the
        /// main page showing the user.
        /// </summary>
        public static Screen LogInAs(string user, string password)
        {
            var screen = Home();
            var main = MainPage;
            if (Phone.RunOnMain(() => main.Authenticated))
            {
                if (string.Equals(SignedInUser, user, StringComparison.OrdinalIgnoreCase) && SessionIntact(user))
                    return screen;
                if (!string.Equals(SignedInUser, user, StringComparison.OrdinalIgnoreCase))
                    screen = LogOut();
                else
                {
                    // Another test changed the app's static state under it: open the app again
                    // (it signs in silently from what it stored), or sign in anew.
                    screen = Restart();
                    screen = Home();
                    if (string.Equals(SignedInUser, user, StringComparison.OrdinalIgnoreCase) && SessionIntact(user))
                        return screen;
                    if (Phone.RunOnMain(() => MainPage.Authenticated))
                        screen = LogOut();
                }
            }

            screen = AcceptAgreements(SignIn(user, password));
            if (!string.Equals(SignedInUser, user, StringComparison.OrdinalIgnoreCase))
                throw new InvalidOperationException("log-in as " + user + " failed:\n" + screen.Text);
            return screen;
        }

        /// <summary>
        /// The app's sign-in from the guest main page: "Tap to sign in", user name, password, the
        /// captcha read from the screen, "Sign in". Returns the screen right after (agreement pages
        /// or an alert are left for the caller).
        /// </summary>
        public static Screen SignIn(string user, string password)
        {
            var screen = Phone.Tap("Tap to sign in");
            screen = Phone.Type("Username", user);
            screen = Phone.Type("Password", password);
            var captcha = Regex.Matches(screen.Text, @"^\s*(\d{6})\s*$", RegexOptions.Multiline).Cast<Match>().LastOrDefault()
                ?? throw new InvalidOperationException("no captcha on the login page:\n" + screen.Text);
            screen = Phone.Type("CaptCha", captcha.Groups[1].Value);
            return Phone.Tap("Sign in");
        }

        /// <summary>The session the app stored for its signed-in user (user name, password, token).</summary>
        public static CacheAuthenData StoredSession() => Phone.RunOnMain(() =>
            App.GetPropertierDataAsync<CacheAuthenData>(AppLocalDataType.CacheAuthenData).Result);

        /// <summary>Accepts the agreement pages the app shows after sign-in (if any).</summary>
        public static Screen AcceptAgreements(Screen screen)
        {
            for (var i = 0; i < 10 && screen.Text.Contains("== User agreement =="); i++)
            {
                var accept = screen.Targets.FirstOrDefault(t => t.Text != null && t.Text.Trim() == "Accept");
                var confirm = screen.Targets.FirstOrDefault(t => t.Text != null && t.Text.Contains("Confirm"));
                if (confirm != null && confirm.Enabled)
                    screen = Phone.Tap(confirm.Number.ToString());
                else if (accept != null)
                    screen = Phone.Tap(accept.Number.ToString());
                else
                    break;
            }
            return screen;
        }

        /// <summary>Logs out through the app's own log-out (toolbar, confirmed). Returns the guest main page.</summary>
        public static Screen LogOut()
        {
            var screen = Home();
            if (!Phone.RunOnMain(() => MainPage.Authenticated))
                return screen;
            screen = Phone.Tap("fas-sign-out-alt");
            if (Phone.Dialog != null)
                screen = Phone.Answer("OK");
            return screen;
        }

        /// <summary>
        /// True when what the app keeps for its signed-in user is still there (unit tests of App and
        /// the clients change that static state). The client's session is set again from the stored
        /// one, as the app does when it starts.
        /// </summary>
        static bool SessionIntact(string user)
        {
            return Phone.RunOnMain(() =>
            {
                if (App.SettingData == null || App.UserProfile == null || !Application.Current.Properties.Any())
                    return false;
                var stored = App.GetPropertierDataAsync<CacheAuthenData>(AppLocalDataType.CacheAuthenData).Result;
                if (stored == null || !string.Equals(stored.UserName, user, StringComparison.OrdinalIgnoreCase))
                    return false;
                APIv4.SetAuthenData(stored);
                return true;
            });
        }

        /// <summary>An HttpClient on the CloudTA stand-in with a token of the user (logged in as 005 APIv4 does).</summary>
        public static HttpClient CloudTa(string user, string password)
        {
            WaitForServer();
            var client = new HttpClient { BaseAddress = new Uri(CloudTaBase) };
            var login = new HttpRequestMessage(HttpMethod.Get, "Login?appId=1");
            login.Headers.Add("user", user);
            login.Headers.Add("password", password);
            login.Headers.Add("_companyCode", CompanyCode);
            login.Headers.Add("appId", "1");
            var response = client.SendAsync(login).Result;
            var body = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException("CloudTA log-in of " + user + " failed: " + body);
            var token = (string)JObject.Parse(body).SelectToken("data.accessToken");
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            client.DefaultRequestHeaders.Add("_companyCode", CompanyCode);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        /// <summary>An HttpClient on the ERP stand-in with a token of the user (logged in as 002 ErpApiServices does).</summary>
        public static HttpClient Erp(string user, string password)
        {
            WaitForServer();
            var client = new HttpClient { BaseAddress = new Uri(ErpBase) };
            var body = "{\"UserName\":" + Newtonsoft.Json.JsonConvert.ToString(user) + ",\"Password\":" + Newtonsoft.Json.JsonConvert.ToString(password) + "}";
            var response = client.PostAsync("api/User/Login", new StringContent(body, Encoding.UTF8, "application/json")).Result;
            var reply = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException("ERP log-in of " + user + " failed: " + reply);
            var token = (string)JObject.Parse(reply)["Token"];
            client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
            return client;
        }

        /// <summary>GET on a client, the body parsed as JSON.</summary>
        public static JToken GetJson(this HttpClient client, string path)
        {
            var response = client.GetAsync(path).Result;
            var body = response.Content.ReadAsStringAsync().Result;
            if (!response.IsSuccessStatusCode)
                throw new InvalidOperationException($"GET {path} -> {(int)response.StatusCode}: {body}");
            return JToken.Parse(body);
        }
    }
}
