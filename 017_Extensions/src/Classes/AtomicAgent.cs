/*
 * Runs caller code under SemaphoreSlim locks that each admit one holder at a time. A caller picks
 * one of three kinds of lock. ExecuteLocalAtomicAsync uses a lock owned by the instance. The
 * AtomicScope values select one of six static locks shared by all callers. AtomicScope.ById
 * selects a lock keyed by a string in a shared ConcurrentDictionary. Each execute method takes its
 * lock, runs the delegate inside try and releases the same lock in finally, so a throwing delegate
 * still frees it. Work under the same scope or id runs one at a time, whether sync or async, while
 * different scopes run concurrently.
 */
namespace Extensions.Classes
{
    using System;
    using System.Collections.Concurrent;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;
    using Extensions.Attributes;

    #region Methods

    [AddingLogging(BeginCode = "Начало", ReturnCode = "Выход")]
    public sealed class AtomicAgent
    {
        #region Methods

        /// <summary>
        /// Serializes calls on one AtomicAgent instance only: two instances have separate locks, so
        /// their calls can overlap. A null func still takes and releases the lock and does nothing
        /// else.
        /// </summary>
        public async Task ExecuteLocalAtomicAsync(Func<Task> func)
        {
            // The wait sits before try so that a failed wait never reaches the Release in finally,
            // which would free a lock this call does not hold.
            await user_semaphore_slim.WaitAsync().ConfigureAwait(false);

            try
            {
                if (func != null)
                    await func().ConfigureAwait(false);
            }
            finally
            {
                user_semaphore_slim.Release();
            }
        }

        /// <summary>
        /// Acquires the lock chosen by atomic_scope, awaits func while holding it, then releases
        /// that lock. The lock is not reentrant: calling this again with the same scope or id from
        /// inside func waits forever, because the outer call still holds the only slot.
        /// </summary>
        public static async Task ExecuteGlobalAtomicAsync(Func<Task> func, AtomicScope atomic_scope, string id_scope = null)
        {
            // An unknown scope value throws here, before any lock is taken, so nothing is left
            // held.
            switch (atomic_scope)
            {
                case AtomicScope.Files:
                    await file_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.FileManager:
                    await file_manager_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Letters:
                    await letter_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Project:
                    await project_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Permissions:
                    await permissions_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.ById:
                    // A null, empty or whitespace id throws ArgumentNullException before any
                    // waiting. For example, " " is refused, while "42" gets its own lock.
                    if (string.IsNullOrWhiteSpace(id_scope))
                        throw new ArgumentNullException(nameof(id_scope));
                    // GetOrAdd returns the semaphore already stored for this id if there is one.
                    // So two calls with "42" share one lock and wait on each other, while "42" and
                    // "43" run at the same time. Keys use the default string comparer, so "A" and
                    // "a" are different locks.
                    SemaphoreSlim semaphore_slim = semaphore_slims.GetOrAdd(id_scope, new SemaphoreSlim(1));
                    await semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Analytics:
                    await analytics_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(atomic_scope), atomic_scope, null);
            }

            Stopwatch stopwatch = Stopwatch.StartNew();

            try
            {
                if (func != null)
                    await func().ConfigureAwait(false);
            }
            finally
            {
                // Releases the semaphore the first switch waited on: atomic_scope and id_scope do
                // not change between the two switches, so the same branch is taken.
                switch (atomic_scope)
                {
                    case AtomicScope.Files:
                        file_semaphore_slim.Release();
                        break;

                    case AtomicScope.FileManager:
                        file_manager_semaphore_slim.Release();
                        break;

                    case AtomicScope.Letters:
                        letter_semaphore_slim.Release();
                        break;

                    case AtomicScope.Project:
                        project_semaphore_slim.Release();
                        break;

                    case AtomicScope.Permissions:
                        permissions_semaphore_slim.Release();
                        break;

                    case AtomicScope.ById:

                        // This class only adds entries to semaphore_slims and never removes them,
                        // so this lookup finds the semaphore that GetOrAdd handed out earlier in
                        // the same call.
                        if (semaphore_slims.TryGetValue(id_scope ?? throw new ArgumentNullException(nameof(id_scope)),
                            out SemaphoreSlim semaphore_slim))
                        {
                            semaphore_slim.Release();
                        }
                        else
                            throw new InvalidAsynchronousStateException($"Не удалось освободить семафор, ключ не найден: {id_scope}");

                        break;

                    case AtomicScope.Analytics:
                        analytics_semaphore_slim.Release();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(atomic_scope), atomic_scope, null);
                }

                stopwatch.Stop();
            }
        }

        /// <summary>
        /// Same locking as the Func&lt;Task&gt; overload, but action runs synchronously inside the
        /// held lock, so the lock is held for exactly the duration of Invoke. It shares the static
        /// semaphores with the other overloads, so it excludes them as well.
        /// </summary>
        public static async Task ExecuteGlobalAtomicAsync(Action action, AtomicScope atomic_scope, string id_scope = null)
        {
            switch (atomic_scope)
            {
                case AtomicScope.Files:
                    await file_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.FileManager:
                    await file_manager_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Letters:
                    await letter_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Project:
                    await project_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Permissions:
                    await permissions_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.ById:
                    if (string.IsNullOrWhiteSpace(id_scope))
                        throw new ArgumentNullException(nameof(id_scope));
                    SemaphoreSlim semaphore_slim = semaphore_slims.GetOrAdd(id_scope, new SemaphoreSlim(1));
                    await semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                case AtomicScope.Analytics:
                    await analytics_semaphore_slim.WaitAsync().ConfigureAwait(false);
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(atomic_scope), atomic_scope, null);
            }

            try
            {
                // A null action is skipped, yet the lock is still acquired and released.
                action?.Invoke();
            }
            finally
            {
                switch (atomic_scope)
                {
                    case AtomicScope.Files:
                        file_semaphore_slim.Release();
                        break;

                    case AtomicScope.FileManager:
                        file_manager_semaphore_slim.Release();
                        break;

                    case AtomicScope.Letters:
                        letter_semaphore_slim.Release();
                        break;

                    case AtomicScope.Project:
                        project_semaphore_slim.Release();
                        break;

                    case AtomicScope.Permissions:
                        permissions_semaphore_slim.Release();
                        break;

                    case AtomicScope.ById:

                        if (semaphore_slims.TryGetValue(id_scope ?? throw new ArgumentNullException(nameof(id_scope)),
                            out SemaphoreSlim semaphore_slim))
                        {
                            semaphore_slim.Release();
                        }
                        else
                            throw new InvalidAsynchronousStateException($"Не удалось освободить семафор, ключ не найден: {id_scope}");

                        break;

                    case AtomicScope.Analytics:

                        analytics_semaphore_slim.Release();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(atomic_scope), atomic_scope, null);
                }
            }
        }

        /// <summary>
        /// Blocking counterpart: Wait holds the calling thread until the lock is free. It uses the
        /// same semaphores as the async overloads, so a sync call and an async call with the same
        /// scope or id exclude each other.
        /// </summary>
        public static void ExecuteGlobalAtomicSync(Action action, AtomicScope atomic_scope, string id_scope = null)
        {
            switch (atomic_scope)
            {
                case AtomicScope.Files:
                    file_semaphore_slim.Wait();
                    break;

                case AtomicScope.FileManager:
                    file_manager_semaphore_slim.Wait();
                    break;

                case AtomicScope.Letters:
                    letter_semaphore_slim.Wait();
                    break;

                case AtomicScope.Project:
                    project_semaphore_slim.Wait();
                    break;

                case AtomicScope.Permissions:
                    permissions_semaphore_slim.Wait();
                    break;

                case AtomicScope.ById:
                    if (string.IsNullOrWhiteSpace(id_scope))
                        throw new ArgumentNullException(nameof(id_scope));
                    SemaphoreSlim semaphore_slim = semaphore_slims.GetOrAdd(id_scope, new SemaphoreSlim(1));
                    semaphore_slim.Wait();
                    break;

                case AtomicScope.Analytics:
                    analytics_semaphore_slim.Wait();
                    break;

                default:
                    throw new ArgumentOutOfRangeException(nameof(atomic_scope), atomic_scope, null);
            }

            try
            {
                action?.Invoke();
            }
            finally
            {
                // Mirrors the acquire switch. An exception thrown by action propagates only after
                // this release has run.
                switch (atomic_scope)
                {
                    case AtomicScope.Files:
                        file_semaphore_slim.Release();
                        break;

                    case AtomicScope.FileManager:
                        file_manager_semaphore_slim.Release();
                        break;

                    case AtomicScope.Letters:
                        letter_semaphore_slim.Release();
                        break;

                    case AtomicScope.Project:
                        project_semaphore_slim.Release();
                        break;

                    case AtomicScope.Permissions:
                        permissions_semaphore_slim.Release();
                        break;

                    case AtomicScope.ById:

                        if (semaphore_slims.TryGetValue(id_scope ?? throw new ArgumentNullException(nameof(id_scope)),
                            out SemaphoreSlim semaphore_slim))
                        {
                            semaphore_slim.Release();
                        }
                        else
                            throw new InvalidAsynchronousStateException($"Не удалось освободить семафор, ключ не найден: {id_scope}");

                        break;

                    case AtomicScope.Analytics:
                        analytics_semaphore_slim.Release();
                        break;

                    default:
                        throw new ArgumentOutOfRangeException(nameof(atomic_scope), atomic_scope, null);
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// An instance is needed only for the per-instance lock; the static methods work without
        /// one.
        /// </summary>
        public AtomicAgent()
        {
        }

        #endregion Constructors

        #region Fields: Private Static Readonly

        /// <summary>
        /// Each static semaphore starts with one free slot, so each scope admits one holder at a
        /// time across every AtomicAgent user in the process.
        /// </summary>
        private static readonly SemaphoreSlim file_semaphore_slim = new SemaphoreSlim(1);
        private static readonly SemaphoreSlim file_manager_semaphore_slim = new SemaphoreSlim(1);
        private static readonly SemaphoreSlim letter_semaphore_slim = new SemaphoreSlim(1);
        private static readonly SemaphoreSlim project_semaphore_slim = new SemaphoreSlim(1);
        private static readonly SemaphoreSlim permissions_semaphore_slim = new SemaphoreSlim(1);
        private static readonly SemaphoreSlim analytics_semaphore_slim = new SemaphoreSlim(1);
        /// <summary>
        /// Holds one lock per id string for AtomicScope.ById, and gains one entry for each distinct
        /// id ever used.
        /// </summary>
        private static readonly ConcurrentDictionary<string, SemaphoreSlim> semaphore_slims = new ConcurrentDictionary<string, SemaphoreSlim>();

        #endregion

        #region Fields: Private Readonly

        /// <summary>
        /// Lock used only by ExecuteLocalAtomicAsync, one per AtomicAgent instance.
        /// </summary>
        private readonly SemaphoreSlim user_semaphore_slim = new SemaphoreSlim(1);

        #endregion

        #region Other

        #region Types

        /// <summary>
        /// Selects which lock an execute method uses. ById picks a lock by the id_scope string, and
        /// every other value maps to one fixed static semaphore.
        /// </summary>
        public enum AtomicScope
        {
            Files,
            FileManager,
            Letters,
            Project,
            Permissions,
            ById,
            Analytics
        }

        #endregion Types

        #endregion Other
    }

    #endregion
}
