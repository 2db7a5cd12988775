// Stand-in for the phone's network indicator: counts the app's HTTP requests in flight, so the host knows when a page has loaded.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;

namespace DorraLio.Host
{
    public sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        static int inFlight;

        public static int InFlight => Volatile.Read(ref inFlight);

        /// <summary>When the last answer came (Stopwatch ticks): its body is still read and handled after that.</summary>
        public static long LastAnswer => Volatile.Read(ref lastAnswer);

        static long lastAnswer;

        static int started;

        /// <summary>Starts counting (once).</summary>
        public static void Start()
        {
            if (Interlocked.Exchange(ref started, 1) == 0)
                DiagnosticListener.AllListeners.Subscribe(new HttpWatch());
        }

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
                listener.Subscribe(this);
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                Interlocked.Increment(ref inFlight);
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Volatile.Write(ref lastAnswer, Stopwatch.GetTimestamp());
                Interlocked.Decrement(ref inFlight);
            }
        }

        public void OnCompleted() { }

        public void OnError(Exception error) { }
    }
}
