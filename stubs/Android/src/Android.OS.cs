// Stands in for Android.OS of Mono.Android: Bundle, Build.VERSION, Environment, and the main thread's
// message queue (Looper, Handler). The main Looper is one thread that runs posted work in order; the
// host (Instrumentation, or whatever plays the device) pumps it, and Xamarin.Forms'
// BeginInvokeOnMainThread, timers and async continuations on the main thread go through it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;

namespace Android.OS
{
    public sealed class Bundle : Java.Lang.Object
    {
        readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public void PutString(string key, string value) => _values[key] = value;

        public string GetString(string key) => _values.TryGetValue(key, out var v) ? v as string : null;

        public ICollection<string> KeySet() => _values.Keys;

        public object Get(string key) => _values.TryGetValue(key, out var v) ? v : null;
    }

    public interface IBinder
    {
    }

    /// <summary>A window's token: the window's root view.</summary>
    public sealed class Binder : Java.Lang.Object, IBinder
    {
        internal Binder(object owner)
        {
            Owner = owner;
        }

        internal object Owner { get; }
    }

    public enum BuildVersionCodes
    {
        O = 26,
        Tiramisu = 33,
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The stand-in device runs Android 13.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Tiramisu;
        }
    }

    /// <summary>Storage folders, all under the stand-in device's data folder.</summary>
    public static class Environment
    {
        public const string DirectoryDownloads = "Download";
        public const string DirectoryPictures = "Pictures";

        /// <summary>
        /// The device's data folder: ANDROID_DATA_DIR, or a folder in the user's local data.
        /// </summary>
        internal static string DataDirectory
        {
            get
            {
                var dir = global::System.Environment.GetEnvironmentVariable("ANDROID_DATA_DIR");
                if (string.IsNullOrEmpty(dir))
                    dir = global::System.IO.Path.Combine(global::System.Environment.GetFolderPath(global::System.Environment.SpecialFolder.LocalApplicationData), "android-standin");
                return dir;
            }
        }

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = global::System.IO.Path.Combine(DataDirectory, "sdcard", type);
            // The folder is created here; the real call only returns the path, which may not exist
            // yet.
            global::System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public sealed class Looper : Java.Lang.Object
    {
        static readonly object Sync = new object();
        static Looper _main;
        [ThreadStatic] static Looper _current;

        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        int _running;

        Looper()
        {
            Thread = Thread.CurrentThread;
        }

        public Thread Thread { get; }

        /// <summary>
        /// The main thread's looper. When no host has prepared one, a thread named "main" is started
        /// that prepares it and loops.
        /// </summary>
        public static Looper MainLooper
        {
            get
            {
                lock (Sync)
                {
                    if (_main == null)
                    {
                        using (var ready = new ManualResetEventSlim())
                        {
                            var thread = new Thread(() =>
                            {
                                // The getter holds the lock while it waits for this thread.
                                Prepare();
                                _main = _current;
                                ready.Set();
                                Loop();
                            }) { IsBackground = true, Name = "main" };
                            thread.Start();
                            ready.Wait();
                        }
                    }
                    return _main;
                }
            }
        }

        public static Looper MyLooper() => _current;

        public static void Prepare()
        {
            if (_current != null)
                throw new InvalidOperationException("Only one Looper may be created per thread");
            _current = new Looper();
            SynchronizationContext.SetSynchronizationContext(new LooperSynchronizationContext(_current));
        }

        /// <summary>Makes the calling thread the main thread.</summary>
        public static void PrepareMainLooper()
        {
            lock (Sync)
            {
                if (_main != null)
                    throw new InvalidOperationException("The main Looper has already been prepared.");
                Prepare();
                _main = _current;
            }
        }

        /// <summary>Runs the calling thread's queue until Quit.</summary>
        public static void Loop()
        {
            var looper = _current ?? throw new InvalidOperationException("No Looper; Looper.Prepare() wasn't called on this thread.");
            foreach (var action in looper._queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref looper._running);
                // An exception thrown by posted work is logged and the loop goes on; on a real
                // device, an uncaught exception on the main thread ends the process.
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Android.Util.Log.Error("AndroidRuntime", "FATAL EXCEPTION: " + looper.Thread.Name + "\n" + e);
                }
                finally
                {
                    Interlocked.Decrement(ref looper._running);
                }
            }
        }

        /// <summary>
        /// Queued work still runs before Loop returns here, while the real Quit drops pending
        /// messages. A Post after Quit throws here instead of returning false.
        /// </summary>
        public void Quit() => _queue.CompleteAdding();

        internal void Post(Action action) => _queue.Add(action);

        internal bool IsIdle => _queue.Count == 0 && Volatile.Read(ref _running) == 0;

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;

            public LooperSynchronizationContext(Looper looper)
            {
                _looper = looper;
            }

            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Thread.CurrentThread == _looper.Thread)
                {
                    d(state);
                    return;
                }
                using (var done = new ManualResetEventSlim())
                {
                    _looper.Post(() =>
                    {
                        try { d(state); }
                        finally { done.Set(); }
                    });
                    done.Wait();
                }
            }

            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;

        public Handler(Looper looper)
        {
            _looper = looper;
        }

        public bool Post(Action action)
        {
            _looper.Post(action);
            return true;
        }

        public bool PostDelayed(Action action, long delayMillis)
        {
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                _looper.Post(action);
            });
            timer.Change(Math.Max(0, delayMillis), Timeout.Infinite);
            return true;
        }
    }
}
