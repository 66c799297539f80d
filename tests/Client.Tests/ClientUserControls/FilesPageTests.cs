using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using ClientExtensions.Contracts.FileManager;
using ClientUserControls.ViewModels.FileManager;
using CoreLogicC;
using Extensions.CommonTypes.FileType;
using Extensions.GlobalVariables;
using Extensions.Interfaces.Logic.MainServer;
using Xunit;

namespace Client.Tests.ClientUserControls
{
    public class FilesPageTests
    {
        /// <summary>An interface whose calls, by member name ("get_FullPath" for a getter), the given function answers.</summary>
        private sealed class Fake<T> : RealProxy
        {
            private readonly Func<string, object[], object> answer;

            public Fake(Func<string, object[], object> answer) : base(typeof(T)) => this.answer = answer;

            public T Object => (T)GetTransparentProxy();

            public override IMessage Invoke(IMessage message)
            {
                var call = (IMethodCallMessage)message;
                return new ReturnMessage(answer(call.MethodName, call.Args), null, 0, call.LogicalCallContext, call);
            }
        }

        /// <summary>
        /// The files list as its tab builds it, joined to the search bar. Its constructor reaches WPF's
        /// Application, which Mono does not load, so the list is made without it and given what the handler
        /// reads; the join is the constructor's own: search.OnStatusChanged += Search_OnStatusChanged.
        /// </summary>
        private static FileManagerFilesListViewModel FilesList(IFileManagerTab tab, FileManagerSearchViewModel search)
        {
            var files = (FileManagerFilesListViewModel)FormatterServices.GetUninitializedObject(typeof(FileManagerFilesListViewModel));
            const BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
            typeof(FileManagerFilesListViewModel).GetField("tab", own).SetValue(files, tab);
            typeof(FileManagerFilesListViewModel).GetField("search", own).SetValue(files, search);
            EventInfo status_changed = typeof(FileManagerSearchViewModel).GetEvent(nameof(FileManagerSearchViewModel.OnStatusChanged));
            status_changed.AddEventHandler(search, Delegate.CreateDelegate(status_changed.EventHandlerType, files,
                typeof(FileManagerFilesListViewModel).GetMethod("Search_OnStatusChanged", own)));
            return files;
        }

        /// <summary>
        /// A finished search lists its results as rows that hold a WPF image, and Mono cannot make even an
        /// empty list of those; so this search is closed while the server is still looking, and its late
        /// answer is dropped.
        /// </summary>
        [Fact]
        public async Task Search_opens_runs_and_closes_without_ending_the_client()
        {
            var answer = new TaskCompletionSource<CommonFileSystemEntryFileManager[]>();
            IFileManagerLogic server = new Fake<IFileManagerLogic>((name, args) => name == nameof(IFileManagerLogic.SearchFilesAsync)
                ? answer.Task
                : throw new NotSupportedException(name)).Object;
            IFileManagerTab tab = new Fake<IFileManagerTab>((name, args) => name switch
            {
                "get_FullPath" => @"\docs",
                "get_FolderId" => null,
                "get_ServerLogic" => server,
                _ => throw new NotSupportedException(name)
            }).Object;
            var search = new FileManagerSearchViewModel(tab);
            FileManagerFilesListViewModel files = FilesList(tab, search);

            // "Поиск" in the address bar opens the search bar.
            search.Open();
            Assert.True(search.IsOpen);

            search.SearchText = "отчёт";
            Task searching = search.StartSearchAsyncCommand.ExecuteAsync();
            Assert.True(files.IsLoading);

            // Closing stops the running search, which ends the list's loading, then closes the bar.
            search.CloseSearchCommand.Execute(null);
            Assert.False(search.IsOpen);
            Assert.False(files.IsLoading);

            answer.SetResult(new CommonFileSystemEntryFileManager[0]);
            await searching;
        }

        /// <summary>
        /// The test thread stands for the UI thread: the task's progress (reported on the context it was
        /// built on) and the file logic's events (through ThreadVar.SyncContext) wait there until it runs them.
        /// </summary>
        [Fact]
        public void A_copy_task_shows_its_results_button_once_it_has_copied_a_file()
        {
            SynchronizationContext old_context = SynchronizationContext.Current, old_logic_context = ThreadVar.SyncContext;
            var ui = new HeldContext();
            string root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            SynchronizationContext.SetSynchronizationContext(ui);
            ThreadVar.SyncContext = ui;
            try
            {
                string file = Path.Combine(root, "a.txt");
                File.WriteAllText(file, "a");
                var task = new FileManagerTaskCopyMoveViewModel(CoreLogicFactory.Instance.FileManagerLogic, new[] { file },
                    Directory.CreateDirectory(Path.Combine(root, "copy")).FullName, false);
                var changed = new List<string>();
                task.PropertyChanged += (sender, e) => changed.Add(e.PropertyName);

                var watch = Stopwatch.StartNew();
                while (!task.IsComplited)
                {
                    if (watch.Elapsed > TimeSpan.FromSeconds(10)) throw new TimeoutException();
                    ui.RunPosted();
                    Thread.Sleep(20);
                }

                // The task view's "Результаты" button is bound to HasResults and built before the first path.
                Assert.True(task.HasResults);
                Assert.Contains(nameof(task.HasResults), changed);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(old_context);
                ThreadVar.SyncContext = old_logic_context;
                Directory.Delete(root, true);
            }
        }
    }
}
