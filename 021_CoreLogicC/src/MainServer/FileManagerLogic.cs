using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreLogic;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// The file store. Entries are read from the main server; copying, moving, deleting, opening,
    /// renaming and creating work on the paths of the virtual disk ("Z:\dir\file"), which the local
    /// pipe service carries to the store. Copy, Move, Delete and Open run in the background: an
    /// error is raised as OnThrowOperation and the operation waits until its IFileOperation is resumed.
    /// </summary>
    public sealed class FileManagerLogic : SafeMultiThreadDispose, IFileManagerLogic
    {
        // Callers start an operation on one logic and look it up through another.
        private static readonly ConcurrentDictionary<Guid, FileOperation> operations = new ConcurrentDictionary<Guid, FileOperation>();
        private readonly MainCallbackHub callbacks;

        /// <summary>
        /// The tuple carries the failure, the item path (null when the whole operation failed) and
        /// the id that Copy, Move, Delete or Open returned.
        /// </summary>
        public event EventHandler<CommonEventArgs<(Exception exc, string path, Guid id_operation)>> OnThrowOperation;
        public event EventHandler<CommonEventArgs<Guid>> OnEndOfOperation;
        public event EventHandler<CommonEventArgs<int>> OnRefreshDir;

        public CommonFileSystemEntryFileManager CurrentFileSystemEntry { get; private set; }

        public FileManagerLogic(MainCallbackHub callbacks)
        {
            this.callbacks = callbacks;
            // The logic subscribes to the shared hub here, and SafeDispose must unsubscribe, or
            // the hub keeps this instance alive and raising events.
            callbacks.RefreshDir += DoRefreshDir;
        }

        protected override void SafeDispose() => callbacks.RefreshDir -= DoRefreshDir;

        /// <summary>
        /// Only the project id is forwarded; the directory id is dropped.
        /// </summary>
        private void DoRefreshDir((int IdProject, int IdDir) a) => OnRefreshDir?.Invoke(this, new CommonEventArgs<int>(a.IdProject));

        public Task<char> GetDriveLetterAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Services.GetDriveLabelAsync(local_cancel_token);

        /// <summary>
        /// The property is set only when the call succeeds. When calls overlap, the last one to
        /// finish wins.
        /// </summary>
        public async Task<CommonFileSystemEntryFileManager> GetFileSystemEntryAsync(string path_s, CancellationToken local_cancel_token) =>
            CurrentFileSystemEntry = await CoreLogicFactory.Main.GetFileSystemEntryAsync(path_s, local_cancel_token).ConfigureAwait(false);

        public Task<CommonFileSystemEntryFileManager> GetFileSystemEntryByIdAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetFileSystemEntryByIdAsync(id_file, local_cancel_token);

        public Guid Copy(string[] old_path_s, string new_path_s,
            IProgress<(int percent, int processed_files_count, long processed_bytes, string path_file, string new_file_name, bool is_current_file)> progress,
            CancellationToken cancellation_token) => Transfer(old_path_s, new_path_s, false, progress, cancellation_token);

        public Guid Move(string[] old_paths_s, string new_path_s,
            IProgress<(int percent, int processed_files_count, long processed_bytes, string path_file, string new_file_name, bool is_current_file)> progress,
            CancellationToken cancellation_token) => Transfer(old_paths_s, new_path_s, true, progress, cancellation_token);

        /// <summary>
        /// Copies (or moves) files and whole folders into the folder new_path_s. Progress reports,
        /// as the file manager shows them: overall percent, percent of the current file, speed in
        /// MB/s, state, current path and whether the operation can be paused.
        /// </summary>
        private Guid Transfer(string[] sources, string destination_dir, bool move,
            IProgress<(int, int, long, string, string, bool)> progress, CancellationToken cancellation_token)
        {
            // The list is filled by prepare on the background thread and read by every item
            // afterwards. total_bytes starts at 1 so that percent never divides by zero.
            List<(string source, string destination, long size)> files = new List<(string, string, long)>();
            long total_bytes = 1, done_bytes = 0;
            Stopwatch stopwatch = Stopwatch.StartNew();
            string state = move ? "Перемещение" : "Копирование";

            return Run(() =>
            {
                foreach (string source in sources)
                {
                    // TrimEnd turns "Z:\dir\" into "Z:\dir"; otherwise GetFileName returns an
                    // empty name and the folder itself would be lost.
                    string destination = Path.Combine(destination_dir, Path.GetFileName(source.TrimEnd('\\')));
                    if (Directory.Exists(source))
                    {
                        // The top folder is always created, but empty subfolders are not, because
                        // only files are listed below.
                        Directory.CreateDirectory(destination);
                        // The relative part is appended: source "Z:\a" and file "Z:\a\b\c.txt"
                        // give destination + "\b\c.txt".
                        files.AddRange(new DirectoryInfo(source).GetFiles("*", SearchOption.AllDirectories)
                            .Select(file => (file.FullName, destination + file.FullName.Substring(source.TrimEnd('\\').Length), file.Length)));
                    }
                    else files.Add((source, destination, new FileInfo(source).Length));
                }
                // The floor of 1 covers a selection made only of empty files.
                total_bytes = Math.Max(1, files.Sum(file => file.size));
                return files.Count;
            }, index => files[index].source, async (index, resumption) =>
            {
                (string source, string destination, long size) = files[index];
                // The new name is written back into the list, so a later retry of this item, such
                // as TryAgain, keeps it.
                if (resumption == ResumptionProcess.Rename) files[index] = (source, destination = FreeName(destination), size);
                // Without Replace, FileMode.CreateNew throws when the target exists, and that
                // raises OnThrowOperation so the user can choose Replace, Rename or Skip.
                bool replace = resumption == ResumptionProcess.Replace;
                // Example: total 1000, done 400, current size 200 and partial 50 give (400 + 100)
                // * 100 / 1000 = 50 %. The speed counts finished files only, and the 0.001 s floor
                // avoids dividing by zero.
                void Report(int partial) => progress?.Report(((int)((done_bytes + size * partial / 100) * 100 / total_bytes), partial,
                    (long)(done_bytes / 1048576d / Math.Max(stopwatch.Elapsed.TotalSeconds, 0.001)),
                    $"{state} {index + 1} из {files.Count}", source, true));

                Report(0);
                // Nested files need their own parent folders, not just the top one created in
                // prepare.
                Directory.CreateDirectory(Path.GetDirectoryName(destination));
                // On the same root a move is a plain File.Move. That throws if the target exists,
                // so an existing target goes through the copy path, where Replace can overwrite
                // it.
                if (move && !File.Exists(destination) && string.Equals(Path.GetPathRoot(source), Path.GetPathRoot(destination), StringComparison.OrdinalIgnoreCase))
                    File.Move(source, destination);
                else
                {
                    // Both streams are closed before the source is deleted.
                    using (FileStream source_stream = new FileStream(source, FileMode.Open, FileAccess.Read, FileShare.Read, 81920, FileOptions.Asynchronous))
                    using (FileStream destination_stream = new FileStream(destination, replace ? FileMode.Create : FileMode.CreateNew, FileAccess.Write,
                               FileShare.None, 81920, FileOptions.Asynchronous))
                        await source_stream.CopyToAsync(destination_stream, new SyncProgress(Report), cancellation_token).ConfigureAwait(false);
                    // The source is deleted only after a complete copy. A failed or cancelled copy
                    // leaves it in place.
                    if (move) File.Delete(source);
                }
                // Bytes are counted only once a file is finished; skipped items are never counted.
                done_bytes += size;
                Report(100);
            }, () =>
            {
                // A moved folder is removed once no file is left in it.
                if (move)
                    foreach (string source in sources.Where(source => Directory.Exists(source)
                                                                      && !Directory.EnumerateFiles(source, "*", SearchOption.AllDirectories).Any()))
                        Directory.Delete(source, true);
            }, cancellation_token);
        }

        // "name (2).ext", "name (3).ext"... the first that is not taken.
        internal static string FreeName(string path)
        {
            // "Z:\d\a.txt" becomes "Z:\d\a (2).txt". The search also checks folders, so the name
            // never collides with a directory.
            string dir = Path.GetDirectoryName(path), name = Path.GetFileNameWithoutExtension(path), extension = Path.GetExtension(path);
            for (int number = 2; ; number++)
            {
                string free = Path.Combine(dir, $"{name} ({number}){extension}");
                if (!File.Exists(free) && !Directory.Exists(free)) return free;
            }
        }

        /// <summary>
        /// new_name is a bare name placed in the same parent folder. A path is treated as a folder
        /// first and as a file otherwise.
        /// </summary>
        public Task RenameAsync(string old_path_s, string new_name) => Task.Run(() =>
        {
            string new_path = Path.Combine(Path.GetDirectoryName(old_path_s.TrimEnd('\\')), new_name);
            if (Directory.Exists(old_path_s)) Directory.Move(old_path_s, new_path);
            else File.Move(old_path_s, new_path);
        });

        /// <summary>
        /// Percent counts items, not bytes: item index 1 of 4 reports 25 before and 50 after.
        /// </summary>
        public Guid Delete(string[] path_s, IProgress<(int percent, string path, string new_name, bool is_current_file)> progress,
            CancellationToken cancellation_token) =>
            Run(() => path_s.Length, index => path_s[index], (index, resumption) =>
            {
                progress?.Report((index * 100 / path_s.Length, $"Удаление {index + 1} из {path_s.Length}", path_s[index], true));
                if (Directory.Exists(path_s[index])) Directory.Delete(path_s[index], true);
                else File.Delete(path_s[index]);
                progress?.Report(((index + 1) * 100 / path_s.Length, $"Удаление {index + 1} из {path_s.Length}", path_s[index], true));
                return Task.CompletedTask;
            }, null, cancellation_token);

        public Task CreateDirAsync(string new_dir_path_s) => Task.Run(() => Directory.CreateDirectory(new_dir_path_s));

        /// <summary>
        /// CreateNew throws if the file exists. The stream is closed at once, which leaves an empty
        /// file.
        /// </summary>
        public Task CreateFileAsync(string new_file_path_s) => Task.Run(() => new FileStream(new_file_path_s, FileMode.CreateNew).Dispose());

        /// <summary>
        /// Opens the file with its associated program; the virtual disk fetches it on the way.
        /// </summary>
        public Guid Open(string path_file_s, IProgress<(int percent, string path, string new_name, bool is_current_file)> progress,
            CancellationToken cancellation_token) =>
            Run(() => 1, index => path_file_s, (index, resumption) =>
            {
                progress?.Report((0, "Открытие", path_file_s, false));
                // UseShellExecute is required for the associated program to be used. Process.Start
                // can return null, and Dispose only frees the handle without stopping the process.
                Process.Start(new ProcessStartInfo(path_file_s) { UseShellExecute = true })?.Dispose();
                progress?.Report((100, "Открытие", path_file_s, false));
                return Task.CompletedTask;
            }, null, cancellation_token);

        /// <summary>
        /// Counts the items (prepare) and runs them in the background. A failed item raises OnThrowOperation and waits for
        /// Resume: Break ends the operation, Skip goes on with the next item, anything else (Replace,
        /// Rename, TryAgain...) runs the item again with that decision. Pause is honoured between items.
        /// </summary>
        private Guid Run(Func<int> prepare, Func<int, string> item_path, Func<int, ResumptionProcess, Task> run_item, Action finish,
            CancellationToken cancellation_token)
        {
            Guid id_operation = Guid.NewGuid();
            // The operation is registered before the task starts, so GetFileOperationById finds it
            // as soon as the id is returned, and a Pause that arrives before the first item is
            // honoured.
            FileOperation operation = operations[id_operation] = new FileOperation();
            // The token is not given to Task.Run, so the body always runs and OnEndOfOperation is
            // always raised.
            Task.Run(async () =>
            {
                try
                {
                    int count = prepare();
                    for (int index = 0; index < count; index++)
                    {
                        ResumptionProcess resumption = ResumptionProcess.None;
                        while (true)
                        {
                            // This is checked before every attempt, retries included.
                            if (cancellation_token.IsCancellationRequested || await operation.PausePointAsync().ConfigureAwait(false) == ResumptionProcess.Break)
                                return;
                            try
                            {
                                await run_item(index, resumption).ConfigureAwait(false);
                                break;
                            }
                            catch (OperationCanceledException) when (cancellation_token.IsCancellationRequested)
                            {
                                return;
                            }
                            catch (Exception exception)
                            {
                                // The waiter is created before the event is raised, so a Resume
                                // called from inside a handler is not lost.
                                Task<ResumptionProcess> decision = operation.WaitDecisionAsync();
                                LogicEvents.Raise(OnThrowOperation, this, new CommonEventArgs<(Exception exc, string path, Guid id_operation)>((exception, item_path(index), id_operation)));
                                resumption = await decision.ConfigureAwait(false);
                                if (resumption == ResumptionProcess.Break) return;
                                if (resumption == ResumptionProcess.Skip) break;
                            }
                        }
                    }
                    // A Break or a cancellation returns early and skips finish, but the finally
                    // block still runs.
                    finish?.Invoke();
                }
                catch (Exception exception)
                {
                    // A failure in prepare, in item_path or in finish ends the whole operation and
                    // is reported with a null path.
                    LogicEvents.Raise(OnThrowOperation, this, new CommonEventArgs<(Exception exc, string path, Guid id_operation)>((exception, null, id_operation)));
                }
                finally
                {
                    LogicEvents.Raise(OnEndOfOperation, this, new CommonEventArgs<Guid>(id_operation));
                }
            });
            return id_operation;
        }

        public Task<CommonFileEditInfo[]> GetPreviousVersionsAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPreviousVersionsAsync(id_file, local_cancel_token);

        public Task RestorePreviousVersionAsync(string new_name, int id_recoverable_entry, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.RestorePreviousVersionAsync(new_name, id_recoverable_entry, local_cancel_token);

        /// <summary>
        /// An unknown id gives null. Entries stay after the operation ends.
        /// </summary>
        public IFileOperation GetFileOperationById(Guid id_operation) => operations.TryGetValue(id_operation, out FileOperation operation) ? operation : null;

        public Task<CommonFileEditInfo[]> GetCommonFileEditInfoAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetFileEditInfosAsync(id_file, local_cancel_token);

        /// <summary>
        /// The shell icon of the extension, read from an empty temporary file that carries it.
        /// </summary>
        public Task<Bitmap> GetAssociatedFileIconAsync(string extension) => Task.Run(() =>
        {
            // A random name keeps concurrent calls apart, and an extension is accepted with or
            // without its dot.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + "." + extension.TrimStart('.'));
            // ExtractAssociatedIcon needs an existing file; the finally block removes it even if
            // extraction throws.
            File.WriteAllBytes(path, new byte[0]);
            try
            {
                using Icon icon = Icon.ExtractAssociatedIcon(path);
                // The bitmap is taken before the icon is disposed.
                return icon.ToBitmap();
            }
            finally
            {
                File.Delete(path);
            }
        });

        /// <summary>
        /// Total size of the files under path, the number of those files and the number of folders.
        /// </summary>
        public async Task<(long size, long file_count, long dir_count)> GetDirSize(string path, CancellationToken local_cancel_token)
        {
            // A null result counts as no entries and gives (0, 0, 0).
            CommonEnumerateEntries[] entries = await CoreLogicFactory.Main.EnumerateEntriesAsync(path, true, local_cancel_token).ConfigureAwait(false)
                                               ?? new CommonEnumerateEntries[0];
            long size = entries.Where(entry => !entry.IsDirectory).Sum(entry => entry.Size);
            long files = entries.LongCount(entry => !entry.IsDirectory), dirs = entries.LongCount(entry => entry.IsDirectory);
            return (size, files, dirs);
        }

        public Task<CommonFileSystemEntryFileManager[]> SearchFilesAsync(string search_word, string dir_path, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SearchFilesAsync(search_word, dir_path, local_cancel_token);

        public Task<int?> GetProjectByIdFileAsync(int id_file, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectByIdFileAsync(id_file, local_cancel_token);

        // Reports on the copying thread, so the byte counters are read as they are.
        private sealed class SyncProgress : IProgress<int>
        {
            private readonly Action<int> report;
            /// <summary>
            /// Unlike Progress&lt;T&gt;, this calls back on the reporting thread at once instead of
            /// posting to a captured context.
            /// </summary>
            public SyncProgress(Action<int> report) => this.report = report;
            public void Report(int value) => report(value);
        }
    }

    /// <summary>
    /// Pause and resumption of one running file operation.
    /// </summary>
    internal sealed class FileOperation : IFileOperation
    {
        private readonly object sync = new object();
        private bool pause_requested;
        private TaskCompletionSource<ResumptionProcess> waiting;

        /// <summary>
        /// A pause takes effect at the next pause point, never in the middle of an item.
        /// </summary>
        public void Pause()
        {
            lock (sync) pause_requested = true;
        }

        /// <summary>
        /// Resume clears the pause and takes the waiter under the lock, then completes it outside
        /// the lock. With no waiter, the value is dropped and only the pause is cleared.
        /// </summary>
        public void Resume(ResumptionProcess resumption_process)
        {
            TaskCompletionSource<ResumptionProcess> waiter;
            lock (sync)
            {
                pause_requested = false;
                waiter = waiting;
                waiting = null;
            }
            waiter?.TrySetResult(resumption_process);
        }

        /// <summary>
        /// Waits for the next Resume; called when an item failed.
        /// </summary>
        internal Task<ResumptionProcess> WaitDecisionAsync()
        {
            // Each call replaces the previous waiter. Continuations run asynchronously, so the
            // caller of Resume does not run the next item inline.
            lock (sync) return (waiting = new TaskCompletionSource<ResumptionProcess>(TaskCreationOptions.RunContinuationsAsynchronously)).Task;
        }

        /// <summary>
        /// Between items: goes on at once unless paused, else waits for Resume.
        /// </summary>
        internal Task<ResumptionProcess> PausePointAsync()
        {
            // Run stops only when Resume passes Break at this point; any other value, Skip
            // included, lets the next attempt go on.
            lock (sync) return pause_requested ? WaitDecisionAsync() : Task.FromResult(ResumptionProcess.Resume);
        }
    }
}
