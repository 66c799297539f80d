using System.Collections.Generic;
using System.Threading.Tasks;

namespace Extensions.Classes
{
    /// <summary>
    /// Асинхронная блокировка "один писатель или много читателей".
    /// Ожидающие писатели идут раньше новых читателей, чтобы поток чтения не оставлял писателя без доступа.
    /// Каждый успешный <see cref="WaitAsync"/> завершается одним вызовом <see cref="Release"/>.
    /// </summary>
    public sealed class AsyncOneManyLock
    {
        private readonly object sync = new object();
        private readonly Queue<TaskCompletionSource<bool>> waiting_writers = new Queue<TaskCompletionSource<bool>>();
        private TaskCompletionSource<bool> waiting_readers_signal = NewSignal();
        private int waiting_readers;

        /// <summary>
        /// 0 - свободна, -1 - занята писателем, больше 0 - число читателей.
        /// </summary>
        private int state;

        /// <summary>
        /// Continuations run asynchronously, so SetResult in Release never runs a waiter's code
        /// inline on the releasing thread.
        /// </summary>
        private static TaskCompletionSource<bool> NewSignal() =>
            new TaskCompletionSource<bool>(TaskCreationOptions.RunContinuationsAsynchronously);

        public Task WaitAsync(OneManyMode mode)
        {
            lock (sync)
            {
                if (mode == OneManyMode.Exclusive)
                {
                    if (state == 0)
                    {
                        state = -1;
                        return Task.CompletedTask;
                    }

                    var writer_signal = NewSignal();
                    waiting_writers.Enqueue(writer_signal);
                    return writer_signal.Task;
                }

                // When a writer is queued, new readers wait even though other readers hold the
                // lock.
                if (state == 0 || (state > 0 && waiting_writers.Count == 0))
                {
                    state++;
                    return Task.CompletedTask;
                }

                // All waiting readers share one signal and are admitted together.
                waiting_readers++;
                return waiting_readers_signal.Task;
            }
        }

        public void Release()
        {
            TaskCompletionSource<bool> granted = null;
            lock (sync)
            {
                if (state == -1) state = 0;
                else if (state > 0) state--;

                if (state == 0)
                {
                    if (waiting_writers.Count > 0)
                    {
                        // Ownership passes to the waiter while still inside the lock, so no new
                        // caller can take it before the waiter resumes.
                        state = -1;
                        granted = waiting_writers.Dequeue();
                    }
                    else if (waiting_readers > 0)
                    {
                        // Example: three waiting readers give state 3, and three Release calls
                        // free it.
                        state = waiting_readers;
                        waiting_readers = 0;
                        granted = waiting_readers_signal;
                        waiting_readers_signal = NewSignal();
                    }
                }
            }

            // Completed outside the lock; state already records the grant.
            granted?.SetResult(true);
        }
    }
}
