// Stand-in for the phone's network indicator: counts the app's HTTP requests in flight, each until its answer's body
// has been read, so the host knows when a page has loaded.
using System.Diagnostics.Tracing;
using System.Threading;

namespace DorraLio.Host
{
    public sealed class HttpWatch : EventListener
    {
        static int inFlight;

        public static int InFlight => Volatile.Read(ref inFlight);

        static HttpWatch watch;

        /// <summary>Starts counting (once).</summary>
        public static void Start() => watch ??= new HttpWatch();

        /// <summary>HttpClient's own telemetry: RequestStop comes once the answer's body is buffered, before the caller resumes.</summary>
        protected override void OnEventSourceCreated(EventSource source)
        {
            if (source.Name == "System.Net.Http")
                EnableEvents(source, EventLevel.Informational);
        }

        protected override void OnEventWritten(EventWrittenEventArgs e)
        {
            if (e.EventName == "RequestStart")
                Interlocked.Increment(ref inFlight);
            else if (e.EventName == "RequestStop")
                Interlocked.Decrement(ref inFlight);
        }
    }
}
