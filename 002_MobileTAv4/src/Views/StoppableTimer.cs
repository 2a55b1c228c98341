using System;
using System.Threading;
using Xamarin.Forms;

namespace MobileTAv4.Views
{
    /// <summary>
    /// Runs the callback once on the main thread after the timespan, unless Stop comes first.
    /// </summary>
    public class StoppableTimer
    {
        readonly TimeSpan _timespan;
        readonly Action _callback;
        CancellationTokenSource _cancellation;

        public StoppableTimer(TimeSpan timespan, Action callback)
        {
            _timespan = timespan;
            _callback = callback;
        }

        public void Start()
        {
            var cts = _cancellation = new CancellationTokenSource();
            Device.StartTimer(_timespan, () =>
            {
                if (!cts.IsCancellationRequested)
                    _callback?.Invoke();
                return false;
            });
        }

        public void Stop()
        {
            _cancellation?.Cancel();
        }
    }
}
