// Stands in for Android.App of Mono.Android as 003 calls it: Activity (with the activity stack and its
// lifecycle, run on the main thread), Application, the [Activity] attribute, Instrumentation (the
// host's handle: it starts activities and runs work on the main thread), notifications,
// PendingIntent, DownloadManager and TimePickerDialog's listener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    public class Application : Context
    {
        static Application _instance;

        /// <summary>The application context.</summary>
        public static Context Context => Instance;

        internal static Application Instance => _instance ?? (_instance = new Application());
    }

    public class Activity : Context
    {
        enum State { Initialized, Created, Started, Resumed, Paused, Stopped, Destroyed }

        static readonly List<Activity> Stack = new List<Activity>();
        State _state;

        public Intent Intent { get; set; }

        public Window Window { get; } = new Window();

        public Application Application => Application.Instance;

        public bool IsFinishing { get; private set; }

        public IWindowManager WindowManager => (IWindowManager)GetSystemService(WindowService);

        public View CurrentFocus => Window.DecorView.FindFocus();

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnNewIntent(Intent intent) { }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }

        public virtual void OnBackPressed() => Finish();

        /// <summary>
        /// Runs OnPause, OnStop and OnDestroy at once, inside the call, then brings the next
        /// activity forward; on Android, finish() only asks the system, and these callbacks come
        /// later on the main thread.
        /// </summary>
        public virtual void Finish()
        {
            if (IsFinishing)
                return;
            IsFinishing = true;
            Stack.Remove(this);
            if (_state == State.Resumed) { OnPause(); _state = State.Paused; }
            if (_state == State.Started || _state == State.Paused) { OnStop(); _state = State.Stopped; }
            if (_state != State.Initialized) { OnDestroy(); _state = State.Destroyed; }
            Stack.LastOrDefault()?.ToForeground();
        }

        /// <summary>Finishes this activity and those below it in the stack.</summary>
        public void FinishAffinity()
        {
            foreach (var activity in Stack.Take(Stack.IndexOf(this) + 1).Reverse().ToList())
                activity.Finish();
        }

        void ToForeground()
        {
            if (_state == State.Stopped || _state == State.Created) { OnStart(); _state = State.Started; }
            if (_state == State.Started || _state == State.Paused) { OnResume(); _state = State.Resumed; }
        }

        void ToBackground()
        {
            if (_state == State.Resumed) { OnPause(); _state = State.Paused; }
            if (_state == State.Paused || _state == State.Started) { OnStop(); _state = State.Stopped; }
        }

        /// <summary>Starts the intent's activity on the main thread, after the current work.</summary>
        internal static void Launch(Intent intent) => new Handler(Looper.MainLooper).Post(() => LaunchNow(intent));

        /// <summary>
        /// Creates, starts and resumes the activity; a single-top activity already on top, or a
        /// single-task one anywhere in the stack, gets the intent through OnNewIntent instead.
        /// </summary>
        internal static Activity LaunchNow(Intent intent)
        {
            var type = intent.ComponentType;
            var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
            var top = Stack.LastOrDefault();
            Activity existing = null;
            if (mode == LaunchMode.SingleTop && top?.GetType() == type)
                existing = top;
            else if (mode >= LaunchMode.SingleTask)
                existing = Stack.LastOrDefault(a => a.GetType() == type);
            if (existing != null)
            {
                foreach (var above in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList())
                    above.Finish();
                existing.OnNewIntent(intent);
                existing.ToForeground();
                return existing;
            }

            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            Stack.Add(activity);
            // savedInstanceState is always null in this stub; Android passes the saved Bundle when
            // it recreates an activity.
            activity.OnCreate(null);
            activity._state = State.Created;
            if (activity.IsFinishing)
            {
                activity.OnDestroy();
                activity._state = State.Destroyed;
                return activity;
            }
            // The old top is paused and stopped only after the new activity's OnCreate, and before
            // the new one starts; on Android the old activity pauses before the new one is created
            // and stops after the new one resumes.
            top?.ToBackground();
            activity.ToForeground();
            return activity;
        }
    }

    /// <summary>
    /// The host's handle on the app, as in Android's instrumentation: starts an activity and runs work
    /// on the main thread.
    /// </summary>
    public class Instrumentation : Java.Lang.Object
    {
        public Context TargetContext => Application.Context;

        public Activity StartActivitySync(Intent intent)
        {
            Activity activity = null;
            RunOnMainSync(() => activity = Activity.LaunchNow(intent));
            WaitForIdleSync();
            return activity;
        }

        public void RunOnMainSync(Action runner)
        {
            var looper = Looper.MainLooper;
            if (Thread.CurrentThread == looper.Thread)
            {
                runner();
                return;
            }
            ExceptionDispatchInfo error = null;
            using (var done = new ManualResetEventSlim())
            {
                new Handler(looper).Post(() =>
                {
                    try { runner(); }
                    catch (Exception e) { error = ExceptionDispatchInfo.Capture(e); }
                    finally { done.Set(); }
                });
                done.Wait();
            }
            error?.Throw();
        }

        /// <summary>Waits until the main thread has nothing queued.</summary>
        public void WaitForIdleSync()
        {
            do
            {
                RunOnMainSync(() => { });
            }
            while (!Looper.MainLooper.IsIdle);
        }

        public void CallActivityOnNewIntent(Activity activity, Intent intent)
            => RunOnMainSync(() => typeof(Activity).GetMethod("OnNewIntent", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(activity, new object[] { intent }));
    }

    public sealed class PendingIntent : Java.Lang.Object
    {
        Context _context;
        Intent _intent;

        /// <summary>
        /// requestCode and flags are ignored, and each call makes a new object; on Android a
        /// matching request can return the existing PendingIntent, and UpdateCurrent replaces its
        /// extras.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
            => new PendingIntent { _context = context, _intent = intent };

        public void Send() => _context.StartActivity(_intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        Immutable = 67108864,
        UpdateCurrent = 134217728,
    }

    public enum NotificationImportance
    {
        Min = 1,
        Low = 2,
        Default = 3,
        High = 4,
    }

    public enum NotificationVisibility
    {
        Secret = -1,
        Private = 0,
        Public = 1,
    }

    [Flags]
    public enum NotificationDefaults
    {
        All = -1,
        Sound = 1,
        Vibrate = 2,
        Lights = 4,
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
        public bool CanShowBadge { get; private set; } = true;

        public void SetShowBadge(bool showBadge) => CanShowBadge = showBadge;
    }

    public class Notification : Java.Lang.Object
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int Number { get; internal set; }
        public int Icon { get; internal set; }
        public int Color { get; internal set; }
        public int Priority { get; internal set; }
        public int Visibility { get; internal set; }
        public int Defaults { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    /// <summary>Keeps the channels and the notifications shown, by tag and id.</summary>
    public class NotificationManager : Java.Lang.Object
    {
        readonly Dictionary<string, NotificationChannel> _channels = new Dictionary<string, NotificationChannel>();
        readonly Dictionary<(string, int), Notification> _shown = new Dictionary<(string, int), Notification>();

        public static NotificationManager FromContext(Context context)
            => (NotificationManager)context.GetSystemService(Context.NotificationService);

        public void CreateNotificationChannel(NotificationChannel channel)
        {
            lock (_channels) _channels[channel.Id] = channel;
        }

        public NotificationChannel GetNotificationChannel(string channelId)
        {
            lock (_channels) return _channels.TryGetValue(channelId, out var c) ? c : null;
        }

        public void Notify(string tag, int id, Notification notification)
        {
            // Only records the notification; on Android, Notify posts it to the status bar under
            // its channel.
            lock (_shown) _shown[(tag, id)] = notification;
        }

        public void Cancel(string tag, int id)
        {
            lock (_shown) _shown.Remove((tag, id));
        }

        public Notification[] GetActiveNotifications()
        {
            lock (_shown) return _shown.Values.ToArray();
        }
    }

    public enum DownloadVisibility
    {
        Visible = 0,
        Completed = 1,
        Hidden = 2,
    }

    /// <summary>Downloads each enqueued request to its destination file, in the background.</summary>
    public class DownloadManager : Java.Lang.Object
    {
        static readonly HttpClient Http = new HttpClient();
        long _lastId;

        public long Enqueue(Request request)
        {
            var id = Interlocked.Increment(ref _lastId);
            Task.Run(async () =>
            {
                try
                {
                    var bytes = await Http.GetByteArrayAsync(request.Uri.ToString());
                    Directory.CreateDirectory(Path.GetDirectoryName(request.Destination));
                    File.WriteAllBytes(request.Destination, bytes);
                }
                catch (Exception e)
                {
                    Android.Util.Log.Error("DownloadManager", "download " + id + " failed: " + e.Message);
                }
            });
            return id;
        }

        public class Request : Java.Lang.Object
        {
            public Request(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            internal Android.Net.Uri Uri { get; }
            internal string Destination { get; private set; }

            public void AllowScanningByMediaScanner()
            {
            }

            /// <summary>
            /// The visibility is ignored and no download notification is shown, unlike Android's
            /// DownloadManager.
            /// </summary>
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;

            public Request SetDestinationInExternalFilesDir(Context context, string dirType, string subPath)
            {
                Destination = Path.Combine(context.GetExternalFilesDir(dirType).AbsolutePath, subPath);
                return this;
            }
        }
    }

    public class TimePickerDialog : Java.Lang.Object
    {
        public interface IOnTimeSetListener
        {
            void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute);
        }
    }
}
