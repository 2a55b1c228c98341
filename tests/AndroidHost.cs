using Android.App;
using MobileTAv4.Tests.Jobs;

// The app and its clients keep static state: tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace MobileTAv4.Tests
{
    /// <summary>
    /// The app as the phone started it: the one Phone of the test run (Jobs/AppSession) launches
    /// MainActivity once, with its files in a fresh folder, and this is its activity.
    /// </summary>
    static class AndroidHost
    {
        public static Activity Start() => AppSession.Phone.Activity;
    }
}
