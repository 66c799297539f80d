using System;
using System.Reflection;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using ClientExtensions.Contracts.FileManager;
using ClientUserControls.ViewModels.FileManager;
using Extensions.CommonTypes.FileType;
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

            // A new search clears what an earlier one that found nothing left in the status bar.
            files.ListStateMessage = "Элементы не найдены";
            search.SearchText = "отчёт";
            Task searching = search.StartSearchAsyncCommand.ExecuteAsync();
            Assert.True(files.IsLoading);
            Assert.Empty(files.ListStateMessage);

            // Closing stops the running search, which ends the list's loading, then closes the bar.
            search.CloseSearchCommand.Execute(null);
            Assert.False(search.IsOpen);
            Assert.False(files.IsLoading);

            answer.SetResult(new CommonFileSystemEntryFileManager[0]);
            await searching;
        }
    }
}
