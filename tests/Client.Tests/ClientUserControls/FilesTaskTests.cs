using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using ClientExtensions.Types;
using ClientUserControls.ViewModels.FileManager;
using CoreLogicC;
using Extensions.GlobalVariables;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    /// <summary>
    /// The file logic raises its events through ThreadVar.SyncContext, and a task reports its progress on
    /// the context it was built on; the program's is the UI thread's: here the test thread, which runs what
    /// was posted while it waits.
    /// </summary>
    public class FilesTaskTests : IDisposable
    {
        private readonly SynchronizationContext old_context = ThreadVar.SyncContext, old_thread_context = SynchronizationContext.Current;
        private readonly HeldContext ui = new HeldContext();
        private readonly string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        private readonly string source;
        private readonly string destination;

        public FilesTaskTests()
        {
            ThreadVar.SyncContext = ui;
            SynchronizationContext.SetSynchronizationContext(ui);
            source = Directory.CreateDirectory(Path.Combine(root, "source")).FullName;
            destination = Directory.CreateDirectory(Path.Combine(root, "destination")).FullName;
        }

        public void Dispose()
        {
            ThreadVar.SyncContext = old_context;
            SynchronizationContext.SetSynchronizationContext(old_thread_context);
            Directory.Delete(root, true);
        }

        /// <summary>Copies the named files onto files of the same names that the destination already holds.</summary>
        private FileManagerTaskCopyMoveViewModel CopyOntoExisting(params string[] names)
        {
            foreach (string name in names)
            {
                File.WriteAllText(Path.Combine(source, name), "new");
                File.WriteAllText(Path.Combine(destination, name), "old");
            }
            return new FileManagerTaskCopyMoveViewModel(CoreLogicFactory.Instance.FileManagerLogic,
                names.Select(name => Path.Combine(source, name)).ToArray(), destination, false);
        }

        private void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(10)) throw new TimeoutException();
                ui.RunPosted();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void A_file_task_is_kept_when_its_operation_ends_and_closed_when_the_user_closes_it()
        {
            var task = CopyOntoExisting("a.txt");
            // The task view's "Результаты" button is bound to HasResults and built before the first path.
            bool results_shown = false;
            task.PropertyChanged += (sender, e) => results_shown |= e.PropertyName == nameof(task.HasResults) && task.HasResults;
            // The existing file holds the copy until the user answers, so no status is missed.
            WaitUntil(() => task.CanReplace);

            FileManagerTaskStatus? last = null;
            task.OnStatusChanged += (sender, e) => last = e.FileStatus;
            task.ReplaceCommand.Execute(null);

            // FileManagerTasksViewModel keeps a task with results on Vanish and closes it on End.
            WaitUntil(() => task.IsComplited);
            Assert.Equal(FileManagerTaskStatus.Vanish, last);
            Assert.True(results_shown);
            task.CloseCommand.Execute(null);
            Assert.Equal(FileManagerTaskStatus.End, last);
        }

        [Fact]
        public void Skip_chosen_with_auto_continuation_is_repeated_for_the_next_error_of_that_kind()
        {
            var task = CopyOntoExisting("a.txt", "b.txt");

            // The existing a.txt stops the copy and offers replace, rename and auto-continuation.
            WaitUntil(() => task.HasError && task.CanReplace && task.CanRename && task.CanAutoContinuation);
            Assert.Equal(Path.Combine(source, "a.txt"), task.ErrorPath);

            task.AutoContinuation = true;
            task.SkipCommand.Execute(null);

            // b.txt fails the same way and is skipped without asking again.
            WaitUntil(() => task.IsComplited);
            Assert.False(task.HasError);
            Assert.Equal("Копирование завершено", task.Title);
            Assert.Equal("old", File.ReadAllText(Path.Combine(destination, "a.txt")));
            Assert.Equal("old", File.ReadAllText(Path.Combine(destination, "b.txt")));
        }
    }
}
