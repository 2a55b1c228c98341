using System;
using System.IO;
using Android.App;
using Android.Content;
using MobileTAv4.Droid;

// The app and its clients keep static state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MobileTAv4.Tests
{
    /// <summary>
    /// Starts the app once per test run the way the phone does: MainActivity through the Android
    /// stand-in's Instrumentation, with its files in a fresh folder.
    /// </summary>
    static class AndroidHost
    {
        static readonly Lazy<Activity> activity = new Lazy<Activity>(() =>
        {
            Environment.SetEnvironmentVariable("ANDROID_DATA_DIR", Path.Combine(Path.GetTempPath(), "droid-tests-" + Guid.NewGuid().ToString("N")));
            var instrumentation = new Instrumentation();
            return instrumentation.StartActivitySync(new Intent(instrumentation.TargetContext, typeof(MainActivity)));
        });

        public static Activity Start() => activity.Value;
    }
}
