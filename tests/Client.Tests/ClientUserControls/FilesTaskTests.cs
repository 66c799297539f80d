using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ClientUserControls.ViewModels.FileManager;
using CoreLogicC;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class FilesTaskTests
    {
        private static void WaitUntil(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                if (watch.Elapsed > TimeSpan.FromSeconds(10)) throw new TimeoutException();
                Thread.Sleep(20);
            }
        }

        [Fact]
        public void Skip_chosen_with_auto_continuation_is_repeated_for_the_next_error_of_that_kind()
        {
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string source = Directory.CreateDirectory(Path.Combine(root, "source")).FullName;
            string destination = Directory.CreateDirectory(Path.Combine(root, "destination")).FullName;
            try
            {
                foreach (string name in new[] { "a.txt", "b.txt" })
                {
                    File.WriteAllText(Path.Combine(source, name), "new");
                    File.WriteAllText(Path.Combine(destination, name), "old");
                }

                var task = new FileManagerTaskCopyMoveViewModel(CoreLogicFactory.Instance.FileManagerLogic,
                    new[] { Path.Combine(source, "a.txt"), Path.Combine(source, "b.txt") }, destination, false);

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
            finally
            {
                Directory.Delete(root, true);
            }
        }
    }
}
