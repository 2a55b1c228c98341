// Stands in for Xamarin.Essentials.MainThread (Android build of Xamarin.Essentials): the main thread is
// the Android stand-in's main Looper.
using System;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => Thread.CurrentThread == Looper.MainLooper.Thread;

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread)
                return funcTask();
            var tcs = new TaskCompletionSource<T>();
            new Handler(Looper.MainLooper).Post(async () =>
            {
                try
                {
                    tcs.TrySetResult(await funcTask().ConfigureAwait(false));
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }
    }
}
