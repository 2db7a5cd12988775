// Stand-in for the phone's main (UI) thread: one thread runs every continuation and posted action in turn.
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace DorraLio.Host
{
    public class MainLoop : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => queue.Add((d, state));

        public override void Send(SendOrPostCallback d, object state) => d(state);

        /// <summary>Runs one queued item, waiting for it at most <paramref name="wait"/>.</summary>
        public bool RunOne(TimeSpan wait)
        {
            if (!queue.TryTake(out var item, wait))
                return false;
            Run(item);
            return true;
        }

        static void Run((SendOrPostCallback callback, object state) item)
        {
            try
            {
                item.callback(item.state);
            }
            catch (Exception ex)
            {
                Console.Error.WriteLine("error " + ex.GetType().Name + ": " + ex.Message);
            }
        }
    }
}
