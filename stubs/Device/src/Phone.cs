// Stand-in for the Android phone the app runs on (the host's part, no more). It launches an activity
// the way Android does (through the Android stand-in's Instrumentation: new activity, OnCreate with
// no saved state, OnStart, OnResume, all on the main thread), plays the screen of
// Xamarin.Forms.Platform.Android (the shown pages are platform-enabled and get Appearing/Disappearing,
// the registered custom renderers are made for the views shown, dialogs are shown and answered, list
// rows appear), and plays the user and the phone's hardware: taps, typing, picking, the back button,
// the GPS position and push notices. It waits for the app to settle (main thread idle, no HTTP
// request under way, screen unchanged for a moment) before it draws the screen again.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Threading;
using Android.App;
using Android.Content;
using Plugin.FirebasePushNotification;
using Plugin.Geolocator;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AApplication = Android.App.Application;
using Application = Xamarin.Forms.Application;

namespace DeviceStandIn
{
    public sealed class Phone : IDisposable
    {
        public const string Help =
@"commands (N is a number on the screen, or a text shown with the element):
  tap N                  tap a button, toolbar item, tab, list row, tappable area or dialog button
  type N text            type text into an entry/editor/search bar (then Done); a prompt's field
  pick N value           picker: item index (0..) or its text; date: yyyy-MM-dd; time: HH:mm
  switch N on|off        a switch, check box or radio button
  swipe N left|right     a carousel or card view: left shows the next item, right the previous
  back                   the phone's back button (closes a dialog first)
  answer N|text          answer the dialog: a button's number or text; a prompt takes text
  gps LAT LON [ACC] [mock]   set the phone's GPS position (accuracy in metres, 5 by default)
  gps off|on             switch the phone's location service off or on
  push TITLE BODY [JSON] a push notice arrives (quote texts with spaces; JSON: the data fields)
  open [K]               tap push notice K in the notification shade (the latest by default)
  refresh                pull to refresh the list on screen
  scan TEXT              the camera on screen sees a QR code holding TEXT
  wait [SECONDS]         let time pass, then show the screen
  screen                 show the screen again
  help                   this list
  quit                   end";

        readonly Instrumentation _instrumentation = new Instrumentation();
        readonly HttpTracker _http = new HttpTracker();
        readonly object _gate = new object();
        readonly List<Dialog> _dialogs = new List<Dialog>();
        readonly List<Notice> _notices = new List<Notice>();
        readonly ConditionalWeakTable<VisualElement, object> _attached = new ConditionalWeakTable<VisualElement, object>();
        readonly ConditionalWeakTable<Cell, object> _cellsShown = new ConditionalWeakTable<Cell, object>();
        readonly ConditionalWeakTable<Element, Dictionary<object, View>> _realized = new ConditionalWeakTable<Element, Dictionary<object, View>>();
        List<Page> _shown = new List<Page>();
        Activity _activity;
        Activity _screenActivity;
        int _noticeCount;

        public Phone()
        {
            StartMainThread();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => Show(Dialog.From(args)));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => Show(Dialog.From(args)));
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => Show(Dialog.From(args)));
            FormsAppCompatActivity.MainPageChanged += OnMainPageChanged;
        }

        /// <summary>How long the screen must stay unchanged to count as settled.</summary>
        public TimeSpan QuietTime { get; set; } = TimeSpan.FromMilliseconds(400);

        /// <summary>The longest wait for the app to settle.</summary>
        public TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(30);

        /// <summary>The last screen drawn; its numbers are what the commands refer to.</summary>
        public Screen Screen { get; private set; }

        /// <summary>The activity started by Start.</summary>
        public Activity Activity => _activity;

        /// <summary>True once the app's activity has finished (e.g. back on the first page).</summary>
        public bool IsClosed => _activity == null || (_screenActivity ?? _activity).IsFinishing;

        /// <summary>The dialog on screen, if any.</summary>
        public Dialog Dialog
        {
            get { lock (_gate) return _dialogs.FirstOrDefault(); }
        }

        // ---- start and settle ------------------------------------------------------------------

        /// <summary>
        /// The phone's main (UI) thread: it prepares Android's main Looper and runs its queue, where
        /// BeginInvokeOnMainThread, timers and the main thread's async continuations go. When a main
        /// Looper already runs (a second phone in one process), that one is kept.
        /// </summary>
        static void StartMainThread()
        {
            using (var ready = new ManualResetEventSlim())
            {
                var thread = new Thread(() =>
                {
                    try
                    {
                        Android.OS.Looper.PrepareMainLooper();
                    }
                    catch (InvalidOperationException)
                    {
                        ready.Set();
                        return;
                    }
                    ready.Set();
                    Android.OS.Looper.Loop();
                }) { IsBackground = true, Name = "main" };
                thread.Start();
                ready.Wait();
            }
        }

        /// <summary>Launches the activity as Android would and returns the first settled screen.</summary>
        public Screen Start(Type activityType)
        {
            _activity = _instrumentation.StartActivitySync(new Intent(AApplication.Context, activityType));
            return Settle();
        }

        /// <summary>Runs work on the app's main (UI) thread and waits for it.</summary>
        public void RunOnMain(Action action) => _instrumentation.RunOnMainSync(action);

        public T RunOnMain<T>(Func<T> func)
        {
            T result = default(T);
            _instrumentation.RunOnMainSync(() => result = func());
            return result;
        }

        /// <summary>
        /// Waits until the main thread is idle, no HTTP request is under way and the screen has stayed
        /// the same for QuietTime (or SettleTimeout has passed), and returns that screen.
        /// </summary>
        public Screen Settle()
        {
            var deadline = DateTime.UtcNow + SettleTimeout;
            string previous = null;
            while (true)
            {
                _instrumentation.WaitForIdleSync();
                if (_http.InFlight > 0 && DateTime.UtcNow < deadline)
                {
                    previous = null;
                    Thread.Sleep(20);
                    continue;
                }
                var screen = Draw();
                if (screen.Text == previous || DateTime.UtcNow >= deadline)
                {
                    Screen = screen;
                    return screen;
                }
                previous = screen.Text;
                Thread.Sleep(QuietTime);
            }
        }

        Screen Draw()
        {
            return RunOnMain(() =>
            {
                if (IsClosed)
                    return new Screen { Text = "(the app is closed)", Targets = new Target[0] };
                SyncPages();
                List<string> notices;
                lock (_gate)
                    notices = _notices.Select(n => "[" + n.Number + "] " + n.Title + ": " + n.Body + "   (open " + n.Number + ")").ToList();
                return new ScreenWriter(this).Draw(Application.Current, Dialog, notices);
            });
        }

        /// <summary>
        /// The platform's part for the pages: the pages on screen are platform-enabled, and those that
        /// come on screen get Appearing, those that leave it Disappearing (leaf first).
        /// </summary>
        void SyncPages()
        {
            var root = VisibleRoot(Application.Current);
            var chain = root == null ? new List<Page>() : CurrentChain(root).ToList();
            foreach (var page in chain)
            {
                page.IsPlatformEnabled = true;
                if (page is NavigationPage nav)
                    foreach (var stacked in nav.Navigation.NavigationStack)
                        stacked.IsPlatformEnabled = true;
            }
            var before = _shown;
            _shown = chain;
            foreach (var page in Enumerable.Reverse(before))
                if (!chain.Contains(page))
                    page.SendDisappearing();
            foreach (var page in chain)
                if (!before.Contains(page))
                    page.SendAppearing();
        }

        /// <summary>The page on top: the last modal page, else the application's main page.</summary>
        internal static Page VisibleRoot(Application app)
        {
            var main = app?.MainPage;
            if (main == null)
                return null;
            var modals = main.Navigation.ModalStack;
            return modals.Count > 0 ? modals[modals.Count - 1] : main;
        }

        /// <summary>A page and the pages it currently shows, outermost first.</summary>
        internal static IEnumerable<Page> CurrentChain(Page page)
        {
            if (page == null)
                yield break;
            yield return page;
            IEnumerable<Page> inner;
            switch (page)
            {
                case NavigationPage nav:
                    inner = CurrentChain(nav.CurrentPage);
                    break;
                case TabbedPage tabs:
                    inner = CurrentChain(tabs.CurrentPage);
                    break;
                case FlyoutPage flyout:
                    inner = CurrentChain(flyout.Flyout).Concat(CurrentChain(flyout.Detail));
                    break;
                default:
                    inner = Enumerable.Empty<Page>();
                    break;
            }
            foreach (var p in inner)
                yield return p;
        }

        void OnMainPageChanged(object sender, Page page)
        {
            if (sender is Activity activity)
                _screenActivity = activity;
        }

        // ---- what the screen does for the views (called by ScreenWriter on the main thread) ----

        /// <summary>Makes the custom renderer registered for the element (ExportRenderer), once.</summary>
        internal void Attach(VisualElement element)
        {
            if (_attached.TryGetValue(element, out _))
                return;
            object renderer = null;
            try
            {
                var type = Registrar.Registered.GetHandlerTypeForObject(element);
                if (type != null && !type.IsAbstract && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                {
                    var context = (Context)(_screenActivity ?? _activity) ?? AApplication.Context;
                    var made = (IVisualElementRenderer)(type.GetConstructor(new[] { typeof(Context) }) != null
                        ? Activator.CreateInstance(type, context)
                        : Activator.CreateInstance(type));
                    made.SetElement(element);
                    renderer = made;
                }
            }
            catch (Exception e)
            {
                Android.Util.Log.Error("Device", "renderer for " + element.GetType().Name + " failed: " + (e.InnerException ?? e).Message);
            }
            _attached.AddOrUpdate(element, renderer ?? "none");
        }

        /// <summary>A list row comes on screen: ListView.ItemAppearing, once per cell.</summary>
        internal void CellShown(ListView list, Cell cell)
        {
            if (_cellsShown.TryGetValue(cell, out _))
                return;
            _cellsShown.AddOrUpdate(cell, list);
            list.SendCellAppearing(cell);
        }

        /// <summary>The view an items view shows for an item (made from its template once, then kept).</summary>
        internal View Realize(Element owner, object item, DataTemplate template)
        {
            if (item == null || template == null)
                return null;
            var views = _realized.GetOrCreateValue(owner);
            if (views.TryGetValue(item, out var view))
                return view;
            if (template is DataTemplateSelector selector)
                template = selector.SelectTemplate(item, owner);
            var content = template?.CreateContent();
            view = content as View ?? (content as ViewCell)?.View;
            if (view != null)
            {
                view.BindingContext = item;
                view.Parent = owner;
            }
            views[item] = view;
            return view;
        }

        internal static void Focus(VisualElement element, bool focused)
            => element.SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, focused);

        void Show(Dialog dialog)
        {
            lock (_gate)
                _dialogs.Add(dialog);
        }

        internal void Answered(Dialog dialog, Action choose)
        {
            lock (_gate)
                _dialogs.Remove(dialog);
            choose();
        }

        // ---- the user's and the phone's actions -----------------------------------------------

        /// <summary>Finds an element of the last screen by its number or by the text it shows.</summary>
        public Target Find(string numberOrText)
        {
            var screen = Screen ?? throw new InvalidOperationException("nothing on screen yet");
            var key = (numberOrText ?? "").Trim();
            if (int.TryParse(key, NumberStyles.Integer, CultureInfo.InvariantCulture, out var n))
            {
                if (n < 1 || n > screen.Targets.Count)
                    throw new ArgumentException("no [" + n + "] on the screen");
                return screen.Targets[n - 1];
            }
            var withText = screen.Targets.Where(t => !string.IsNullOrEmpty(t.Text)).ToList();
            var found = withText.FirstOrDefault(t => string.Equals(t.Text.Trim(), key, StringComparison.OrdinalIgnoreCase))
                ?? withText.FirstOrDefault(t => t.Text.Trim().StartsWith(key, StringComparison.OrdinalIgnoreCase))
                ?? withText.FirstOrDefault(t => t.Text.IndexOf(key, StringComparison.OrdinalIgnoreCase) >= 0);
            return found ?? throw new ArgumentException("nothing on the screen shows \"" + key + "\"");
        }

        public Screen Tap(string target) => Act(Find(target), t => t.Tap, a => a(), "tapped");

        public Screen Type(string target, string text) => Act(Find(target), t => t.Type, a => a(text), "typed into");

        public Screen Pick(string target, string value) => Act(Find(target), t => t.Pick, a => a(value), "picked from");

        public Screen Switch(string target, bool on) => Act(Find(target), t => t.Toggle, a => a(on), "switched");

        /// <summary>A swipe on a carousel or card view: left shows the next item (+1), right the previous (-1).</summary>
        public Screen Swipe(string target, bool left) => Act(Find(target), t => t.Swipe, a => a(left ? 1 : -1), "swiped");

        Screen Act<TAction>(Target target, Func<Target, TAction> get, Action<TAction> run, string verb) where TAction : Delegate
        {
            var action = get(target);
            if (action == null)
                throw new ArgumentException("[" + target.Number + "] can't be " + verb);
            if (!target.Enabled)
                throw new ArgumentException("[" + target.Number + "] is disabled");
            RunOnMain(() => run(action));
            return Settle();
        }

        /// <summary>The back button: closes the dialog on screen, else goes to the activity.</summary>
        public Screen Back()
        {
            var dialog = Dialog;
            if (dialog != null)
                RunOnMain(() => Answered(dialog, dialog.Dismiss));
            else
                RunOnMain(() => (_screenActivity ?? _activity).OnBackPressed());
            return Settle();
        }

        /// <summary>Answers the dialog on screen: a button's number or text, or a prompt's text.</summary>
        public Screen Answer(string answer)
        {
            var dialog = Dialog ?? throw new InvalidOperationException("no dialog on the screen");
            answer = (answer ?? "").Trim();
            if (int.TryParse(answer, NumberStyles.Integer, CultureInfo.InvariantCulture, out _))
                return Tap(answer);
            var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b.Key, answer, StringComparison.OrdinalIgnoreCase));
            if (button.Value == null && !dialog.HasInput)
                button = dialog.Buttons.FirstOrDefault(b => b.Key != null && b.Key.IndexOf(answer, StringComparison.OrdinalIgnoreCase) >= 0);
            if (button.Value == null)
            {
                if (!dialog.HasInput)
                    throw new ArgumentException("the dialog has no button \"" + answer + "\"");
                dialog.Input = answer;
                button = dialog.Buttons[0];
            }
            RunOnMain(() => Answered(dialog, button.Value));
            return Settle();
        }

        /// <summary>Sets the phone's GPS position (Plugin.Geolocator's stand-in), on the main thread.</summary>
        public Screen SetGps(double latitude, double longitude, double accuracy = 5, bool mock = false)
        {
            RunOnMain(() => CrossGeolocator.Implementation.SetPosition(latitude, longitude, accuracy, mock));
            return Settle();
        }

        /// <summary>Switches the phone's location service on or off.</summary>
        public Screen SetGpsEnabled(bool enabled)
        {
            CrossGeolocator.Implementation.IsGeolocationEnabled = enabled;
            return Settle();
        }

        /// <summary>
        /// A push notice arrives (Plugin.FirebasePushNotification's OnNotificationReceived) and stays in
        /// the notification shade until it is opened.
        /// </summary>
        public Screen Push(string title, string body, IDictionary<string, object> extra = null)
        {
            var data = new Dictionary<string, object> { ["title"] = title, ["body"] = body };
            if (extra != null)
                foreach (var pair in extra)
                    data[pair.Key] = pair.Value;
            lock (_gate)
                _notices.Add(new Notice { Number = ++_noticeCount, Title = title, Body = body, Data = data });
            RunOnMain(() => CrossFirebasePushNotification.Implementation.RaiseNotificationReceived(data));
            return Settle();
        }

        /// <summary>The user taps a notice in the shade (OnNotificationOpened); the latest by default.</summary>
        public Screen OpenNotice(int? number = null)
        {
            Notice notice;
            lock (_gate)
            {
                notice = number == null ? _notices.LastOrDefault() : _notices.FirstOrDefault(n => n.Number == number);
                if (notice == null)
                    throw new ArgumentException(number == null ? "no notice in the shade" : "no notice " + number);
                _notices.Remove(notice);
            }
            RunOnMain(() => CrossFirebasePushNotification.Implementation.RaiseNotificationOpened(notice.Data));
            return Settle();
        }

        /// <summary>Pull to refresh on the first refreshable list of the screen.</summary>
        public Screen Refresh()
        {
            var done = RunOnMain(() =>
            {
                var leaf = CurrentChain(VisibleRoot(Application.Current)).LastOrDefault();
                if (leaf == null)
                    return false;
                foreach (var element in leaf.Descendants())
                {
                    if (element is VisualElement v && !IsShown(v))
                        continue;
                    if (element is ListView list && list.IsPullToRefreshEnabled && list.RefreshAllowed && !list.IsRefreshing)
                    {
                        list.BeginRefresh();
                        return true;
                    }
                    if (element is RefreshView refresh && refresh.IsEnabled && !refresh.IsRefreshing)
                    {
                        refresh.IsRefreshing = true;
                        return true;
                    }
                }
                return false;
            });
            if (!done)
                throw new InvalidOperationException("nothing on the screen can be refreshed");
            return Settle();
        }

        /// <summary>
        /// The camera sees a QR code holding the text: the code is drawn as a picture and held in
        /// front of the camera (what the camera sees, ANDROID_CAMERA_IMAGE) for ScanHoldTime, long
        /// enough for the camera view on screen to read it from its frames, then taken away.
        /// </summary>
        public Screen Scan(string text)
        {
            var matrix = new ZXing.QrCode.QRCodeWriter().encode(text, ZXing.BarcodeFormat.QR_CODE, 200, 200);
            var path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "phone-qr-" + Guid.NewGuid().ToString("N") + ".png");
            using (var picture = new SkiaSharp.SKBitmap(matrix.Width, matrix.Height))
            {
                for (var y = 0; y < matrix.Height; y++)
                    for (var x = 0; x < matrix.Width; x++)
                        picture.SetPixel(x, y, matrix[x, y] ? SkiaSharp.SKColors.Black : SkiaSharp.SKColors.White);
                using (var file = System.IO.File.Create(path))
                    picture.Encode(file, SkiaSharp.SKEncodedImageFormat.Png, 100);
            }
            var seen = Environment.GetEnvironmentVariable("ANDROID_CAMERA_IMAGE");
            Environment.SetEnvironmentVariable("ANDROID_CAMERA_IMAGE", path);
            try
            {
                Thread.Sleep(ScanHoldTime);
                _instrumentation.WaitForIdleSync();
            }
            finally
            {
                // on the main thread, where the camera reads its picture
                RunOnMain(() =>
                {
                    Environment.SetEnvironmentVariable("ANDROID_CAMERA_IMAGE", seen);
                    System.IO.File.Delete(path);
                    return true;
                });
            }
            return Settle();
        }

        public TimeSpan ScanHoldTime { get; set; } = TimeSpan.FromMilliseconds(600);

        static bool IsShown(VisualElement element)
        {
            for (Element e = element; e != null; e = e.Parent)
                if (e is VisualElement v && !v.IsVisible)
                    return false;
            return true;
        }

        public Screen Wait(TimeSpan time)
        {
            Thread.Sleep(time);
            return Settle();
        }

        // ---- the command line ------------------------------------------------------------------

        /// <summary>
        /// Runs one typed command and returns what to print (the new screen, or an error), or null
        /// for quit.
        /// </summary>
        public string Execute(string line)
        {
            line = (line ?? "").Trim();
            var space = line.IndexOf(' ');
            var command = (space < 0 ? line : line.Substring(0, space)).ToLowerInvariant();
            var rest = space < 0 ? "" : line.Substring(space + 1).Trim();
            try
            {
                switch (command)
                {
                    case "":
                        return "";
                    case "quit":
                    case "exit":
                        return null;
                    case "help":
                    case "?":
                        return Help;
                    case "screen":
                        return Settle().Text;
                    case "tap":
                        return Tap(Required(rest, "tap N")).Text;
                    case "type":
                    {
                        var (target, text) = SplitTarget(rest, "type N text");
                        return Type(target, Unquote(text)).Text;
                    }
                    case "pick":
                    {
                        var (target, value) = SplitTarget(rest, "pick N value");
                        return Pick(target, Unquote(value)).Text;
                    }
                    case "switch":
                    case "check":
                    {
                        var (target, value) = SplitTarget(rest, "switch N on|off");
                        var on = value.Trim().ToLowerInvariant();
                        if (on != "on" && on != "off")
                            throw new ArgumentException("switch N on|off");
                        return Switch(target, on == "on").Text;
                    }
                    case "swipe":
                    {
                        var (target, value) = SplitTarget(rest, "swipe N left|right");
                        var way = value.Trim().ToLowerInvariant();
                        if (way != "left" && way != "right")
                            throw new ArgumentException("swipe N left|right");
                        return Swipe(target, way == "left").Text;
                    }
                    case "back":
                        return Back().Text;
                    case "answer":
                        return Answer(Unquote(Required(rest, "answer N|text"))).Text;
                    case "gps":
                        return Gps(rest).Text;
                    case "push":
                        return PushCommand(rest).Text;
                    case "open":
                        return OpenNotice(rest.Length == 0 ? (int?)null : int.Parse(rest, CultureInfo.InvariantCulture)).Text;
                    case "refresh":
                        return Refresh().Text;
                    case "scan":
                        return Scan(Unquote(Required(rest, "scan TEXT"))).Text;
                    case "wait":
                        return Wait(TimeSpan.FromSeconds(rest.Length == 0 ? 1 : double.Parse(rest, CultureInfo.InvariantCulture))).Text;
                    default:
                        return "unknown command \"" + command + "\" (help lists them)";
                }
            }
            catch (Exception e) when (!(e is OutOfMemoryException))
            {
                var error = e is System.Reflection.TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                return "error: " + error.Message;
            }
        }

        Screen Gps(string rest)
        {
            var parts = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length == 1 && (parts[0] == "on" || parts[0] == "off"))
                return SetGpsEnabled(parts[0] == "on");
            if (parts.Length < 2)
                throw new ArgumentException("gps LAT LON [ACCURACY] [mock]");
            var mock = parts.Any(p => p.Equals("mock", StringComparison.OrdinalIgnoreCase));
            var numbers = parts.Where(p => !p.Equals("mock", StringComparison.OrdinalIgnoreCase)).Select(p => double.Parse(p, CultureInfo.InvariantCulture)).ToList();
            return SetGps(numbers[0], numbers[1], numbers.Count > 2 ? numbers[2] : 5, mock);
        }

        Screen PushCommand(string rest)
        {
            var title = NextToken(ref rest);
            var body = NextToken(ref rest);
            if (title == null || body == null)
                throw new ArgumentException("push TITLE BODY [JSON]");
            Dictionary<string, object> extra = null;
            if (rest.Trim().Length > 0)
            {
                extra = new Dictionary<string, object>();
                using (var json = JsonDocument.Parse(rest))
                    foreach (var property in json.RootElement.EnumerateObject())
                        extra[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
            }
            return Push(title, body, extra);
        }

        static string Required(string value, string usage)
            => string.IsNullOrWhiteSpace(value) ? throw new ArgumentException("usage: " + usage) : value;

        static (string, string) SplitTarget(string rest, string usage)
        {
            var target = NextToken(ref rest);
            if (target == null)
                throw new ArgumentException("usage: " + usage);
            return (target, rest);
        }

        /// <summary>Takes the next word, or a "quoted text", off the front of the line.</summary>
        static string NextToken(ref string rest)
        {
            rest = rest.TrimStart();
            if (rest.Length == 0)
                return null;
            string token;
            if (rest[0] == '"')
            {
                var end = rest.IndexOf('"', 1);
                if (end < 0)
                    end = rest.Length;
                token = rest.Substring(1, end - 1);
                rest = end + 1 < rest.Length ? rest.Substring(end + 1) : "";
            }
            else
            {
                var end = rest.IndexOf(' ');
                token = end < 0 ? rest : rest.Substring(0, end);
                rest = end < 0 ? "" : rest.Substring(end + 1);
            }
            rest = rest.TrimStart();
            return token;
        }

        static string Unquote(string text)
        {
            text = text.Trim();
            return text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"' ? text.Substring(1, text.Length - 2) : text;
        }

        public void Dispose()
        {
            FormsAppCompatActivity.MainPageChanged -= OnMainPageChanged;
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }

        sealed class Notice
        {
            public int Number;
            public string Title;
            public string Body;
            public IDictionary<string, object> Data;
        }
    }
}
