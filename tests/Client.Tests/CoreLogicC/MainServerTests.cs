using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using CoreLogicC.MainServer;
using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using GarleRo.MainService;
using GarleRo.NetProxy.Main;
using Xunit;

namespace Client.Tests.CoreLogicC.MainServer
{
    /// <summary>
    /// Server callbacks enter through the real MainProxyCallback of an unconnected MainProxy.
    /// </summary>
    public sealed class MainServerTests : IDisposable
    {
        /// <summary>
        /// With no addresses and Guid.Empty the proxy never connects; only its callback object is
        /// used.
        /// </summary>
        private readonly MainProxy proxy = new MainProxy(new string[0], "test", Guid.Empty, null);
        private readonly MainCallbackHub hub = new MainCallbackHub();

        /// <summary>
        /// The hub is attached to the proxy's callback, so calls made through Server reach the
        /// logic classes.
        /// </summary>
        public MainServerTests() => hub.Attach(proxy.ProxyCallback);

        public void Dispose() => proxy.Dispose();

        /// <summary>
        /// Calling the callback interface directly plays the part of a server push.
        /// </summary>
        private IMainHostCallback Server => (IMainHostCallback)proxy.ProxyCallback;

        private static CommonProjectMessage ProjectMessage(int id) =>
            new CommonProjectMessage(id, "text", new List<int>(), 7, DateTime.UtcNow, false, false, new List<int>(), BaseChatMessage.EOptionalType.None);

        private static CommonPrivateMessage PrivateMessage(int id, int id_user) =>
            new CommonPrivateMessage(id, "text", new List<int>(), id_user, DateTime.UtcNow, false, false, false, BaseChatMessage.EOptionalType.None);

        [Fact]
        public void GeneralInfoRaisesCallbacksUntilDisposed()
        {
            GeneralInfoLogic logic = new GeneralInfoLogic(hub, new ProfileCache());
            List<(int id_project, int count)> raised = new List<(int, int)>();
            // UserObject2 carries the project id and UserObject the message array.
            logic.OnNewProjectMessages += (sender, e) => raised.Add((e.UserObject2, e.UserObject.Length));

            Server.DoNewProjectMessage(5, new[] { ProjectMessage(1), ProjectMessage(2) });
            // Disposing detaches the logic from the hub, so message 3 must not be raised.
            logic.Dispose();
            Server.DoNewProjectMessage(5, new[] { ProjectMessage(3) });

            Assert.Equal(new[] { (5, 2) }, raised);
        }

        [Fact]
        public async Task GeneralInfoAnswersProfileFromCacheUntilCleared()
        {
            CommonUser cached = (CommonUser)FormatterServices.GetUninitializedObject(typeof(CommonUser));
            ProfileCache cache = new ProfileCache { MyProfile = cached };
            using GeneralInfoLogic logic = new GeneralInfoLogic(hub, cache);

            // The profile comes from the cache; the proxy is never connected, so a server call
            // could not have answered.
            Assert.Same(cached, await logic.GetMyProfileAsync(CancellationToken.None));
            // Clearing empties the ProfileCache instance that was passed in, as the next check
            // reads it.
            await logic.ClearCacheAsync();
            Assert.Null(cache.MyProfile);
        }

        [Fact]
        public void ProjectChatRaisesOnlyItsNewMessagesOnce()
        {
            using ProjectReceivingChatMessagesLogic logic = new ProjectReceivingChatMessagesLogic(hub, 5);
            List<int> raised = new List<int>();
            logic.OnNewMessages += (sender, e) => raised.AddRange(e.UserObject.Select(message => message.Id));

            // The ids are out of order on purpose: the batch is raised sorted, as 1 then 2.
            Server.DoNewProjectMessage(5, new[] { ProjectMessage(2), ProjectMessage(1) });
            // Message 2 repeats and is dropped; only 3 is new.
            Server.DoNewProjectMessage(5, new[] { ProjectMessage(2), ProjectMessage(3) });
            // This logic listens to project 5 only, so a message for project 6 is ignored.
            Server.DoNewProjectMessage(6, new[] { ProjectMessage(4) });

            Assert.Equal(new[] { 1, 2, 3 }, raised);
        }

        [Fact]
        public void PrivateChatHearsBothDirectionsUntilItsTokenIsCancelled()
        {
            using CancellationTokenSource life = new CancellationTokenSource();
            // The chat is between users 1 and 2. Its lifetime is tied to life.Token.
            PrivateReceivingChatMessagesLogic logic = new PrivateReceivingChatMessagesLogic(hub, 1, 2, life.Token);
            List<int> raised = new List<int>();
            logic.OnNewMessages += (sender, e) => raised.AddRange(e.UserObject.Select(message => message.Id));

            Server.DoNewPrivateMessage(1, 2, new[] { PrivateMessage(10, 1) });
            // The same pair in the other direction also counts.
            Server.DoNewPrivateMessage(2, 1, new[] { PrivateMessage(11, 2) });
            // The pair 2 and 3 leaves out user 1, so this message is ignored.
            Server.DoNewPrivateMessage(2, 3, new[] { PrivateMessage(12, 2) });
            // Cancelling disposes the logic, so message 13 is not raised and IsDisposed becomes
            // true.
            life.Cancel();
            Server.DoNewPrivateMessage(2, 1, new[] { PrivateMessage(13, 2) });

            Assert.Equal(new[] { 10, 11 }, raised);
            Assert.True(logic.IsDisposed);
        }

        [Fact]
        public void KitLogicPassesOnOnlyItsProjectsKits()
        {
            using KitLogic logic = new KitLogic(hub, 5);
            List<int> moved = new List<int>(), deleted = new List<int>();
            logic.OnMovedBaseKits += (sender, e) => moved.AddRange(e.UserObject.Select(kit => kit.Id));
            logic.OnDeleteKit += (sender, e) => deleted.Add(e.UserObject);

            // Only kit 1 belongs to project 5. A mixed batch is filtered rather than dropped
            // whole.
            Server.DoMovedBaseKit(new[] { new BaseProjectKit(1, 5, 1, 1), new BaseProjectKit(2, 6, 1, 1) });
            Server.DoMovedBaseKit(new[] { new BaseProjectKit(3, 6, 1, 1) });
            // The first argument is the project, so only kit 7 of project 5 passes.
            Server.DoDeleteKit(6, 4);
            Server.DoDeleteKit(5, 7);

            Assert.Equal(new[] { 1 }, moved);
            Assert.Equal(new[] { 7 }, deleted);
        }

        [Fact]
        public void ControlPanelAccessGrantsTheFlagsNamedAfterTheFunctionalities()
        {
            // "Unknown" matches no flag and is ignored without an error.
            var access = AdminControlPanelLogic.ToAccess(new[]
            {
                new ControlPanelFunctionality("Console", ""),
                new ControlPanelFunctionality("ClearCache", ""),
                new ControlPanelFunctionality("Unknown", ""),
                // Their flags differ in case or end in ControlPanelAsync.
                new ControlPanelFunctionality("GetUserWith2FA", ""),
                new ControlPanelFunctionality("Remove2FA", ""),
                new ControlPanelFunctionality("GetAllBill25Reasons", "")
            });

            Assert.True(access.ConsoleAsync);
            Assert.True(access.ClearCache);
            // A functionality that is not listed leaves its flag false.
            Assert.False(access.ClientRestartAsync);
            Assert.True(access.GetUserWith2FaAsync);
            Assert.True(access.Remove2FaAsync);
            Assert.True(access.GetAllBill25ReasonsControlPanelAsync);
        }

        [Fact]
        public async Task CopyWaitsOnAnExistingFileAndRenamesWhenResumedSo()
        {
            // A unique folder keeps runs apart; the finally block removes it.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "to"));
            File.WriteAllText(Path.Combine(dir, "a.txt"), "new");
            File.WriteAllText(Path.Combine(dir, "to", "a.txt"), "old");
            try
            {
                using FileManagerLogic logic = new FileManagerLogic(hub);
                TaskCompletionSource<Guid> ended = new TaskCompletionSource<Guid>();
                Exception thrown = null;
                // The copy waits on the name clash. Resuming with Rename from inside the handler
                // lets it finish.
                logic.OnThrowOperation += (sender, e) =>
                {
                    thrown = e.UserObject.exc;
                    logic.GetFileOperationById(e.UserObject.id_operation).Resume(ResumptionProcess.Rename);
                };
                logic.OnEndOfOperation += (sender, e) => ended.TrySetResult(e.UserObject);

                Guid id_operation = logic.Copy(new[] { Path.Combine(dir, "a.txt") }, Path.Combine(dir, "to"), null, CancellationToken.None);

                // The end event carries the same id that Copy returned.
                Assert.Equal(id_operation, await ended.Task);
                Assert.IsAssignableFrom<IOException>(thrown);
                // The existing file is untouched. The new copy gets " (2)" before the extension:
                // a.txt becomes a (2).txt.
                Assert.Equal("old", File.ReadAllText(Path.Combine(dir, "to", "a.txt")));
                Assert.Equal("new", File.ReadAllText(Path.Combine(dir, "to", "a (2).txt")));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }
    }
}
