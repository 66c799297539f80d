using System.Collections.Concurrent;
using System.Threading;

namespace Client.Tests
{
    /// <summary>
    /// Stands for the UI thread's context that the program puts in ThreadVar.SyncContext: it holds what
    /// is posted to it until the test thread runs it, as the UI thread would later.
    /// </summary>
    internal sealed class HeldContext : SynchronizationContext
    {
        public readonly ConcurrentQueue<(SendOrPostCallback callback, object state)> Posted = new ConcurrentQueue<(SendOrPostCallback, object)>();

        public override void Post(SendOrPostCallback d, object state) => Posted.Enqueue((d, state));

        public void RunPosted()
        {
            while (Posted.TryDequeue(out var posted)) posted.callback(posted.state);
        }
    }
}
