// Part of the device stand-in: counts the app's HTTP requests still under way (from the diagnostic
// events that every HttpClient in the process writes), so that the phone can wait for the app's
// network work before it shows the screen again.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DeviceStandIn
{
    sealed class HttpTracker : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        const string StartEvent = "System.Net.Http.HttpRequestOut.Start";
        const string StopEvent = "System.Net.Http.HttpRequestOut.Stop";

        int _inFlight;
        IDisposable _all;

        public HttpTracker()
        {
            _all = DiagnosticListener.AllListeners.Subscribe(this);
        }

        /// <summary>The requests started and not yet answered (or failed).</summary>
        public int InFlight => Math.Max(0, Volatile.Read(ref _inFlight));

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this, (name, request, context) => true);
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == StartEvent)
                Interlocked.Increment(ref _inFlight);
            else if (value.Key == StopEvent)
                Interlocked.Decrement(ref _inFlight);
        }

        void IObserver<DiagnosticListener>.OnCompleted() { }
        void IObserver<DiagnosticListener>.OnError(Exception error) { }
        void IObserver<KeyValuePair<string, object>>.OnCompleted() { }
        void IObserver<KeyValuePair<string, object>>.OnError(Exception error) { }
    }
}
