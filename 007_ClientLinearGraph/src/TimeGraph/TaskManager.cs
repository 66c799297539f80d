using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace ClientLinearGraph.TimeGraph
{
    /// <summary>
    /// Runs queued jobs one at a time: the lowest priority number first and, within one priority,
    /// in the order they were added. So a job added with a higher number starts only after every
    /// job queued before it with a lower one has ended. A job still waiting is replaced by a newer
    /// one with the same id and priority (id 0 is never replaced); the tasks of both then end with
    /// the newer job.
    /// </summary>
    public class TaskManager
    {
        private sealed class Entry
        {
            public TaskQueueItem Item;
            public readonly List<TaskCompletionSource<bool>> Waiters = new List<TaskCompletionSource<bool>>();
        }

        private readonly object sync = new object();
        private readonly List<Entry> queue = new List<Entry>();
        private bool running;

        /// <summary>
        /// Queues the job; the task ends when the job (or the one that replaced it) has run, and
        /// carries its exception.
        /// </summary>
        public Task Add(TaskQueueItem item)
        {
            var waiter = new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);
            bool start;

            lock (sync)
            {
                var entry = new Entry { Item = item };
                int old = item.Id == 0 ? -1 : queue.FindIndex(e => e.Item.Id == item.Id && e.Item.Priority == item.Priority);
                if (old >= 0)
                {
                    entry.Waiters.AddRange(queue[old].Waiters);
                    queue.RemoveAt(old);
                }
                entry.Waiters.Add(waiter);
                queue.Add(entry);

                start = !running;
                running = true;
            }

            if (start)
                Task.Run(RunAsync);

            return waiter.Task;
        }

        private async Task RunAsync()
        {
            while (true)
            {
                Entry next;
                lock (sync)
                {
                    if (queue.Count == 0)
                    {
                        running = false;
                        return;
                    }
                    int min = queue.Min(e => e.Item.Priority);
                    next = queue.First(e => e.Item.Priority == min);
                    queue.Remove(next);
                }

                try
                {
                    await next.Item.Action();
                    next.Waiters.ForEach(w => w.TrySetResult(true));
                }
                catch (Exception e)
                {
                    next.Waiters.ForEach(w => w.TrySetException(e));
                }
            }
        }
    }
}
