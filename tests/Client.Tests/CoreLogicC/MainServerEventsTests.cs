using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;
using System.Threading.Tasks;
using CoreLogicC.MainServer;
using Extensions.CommonTypes;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.GlobalVariables;
using GarleRo.MainService;
using GarleRo.NetProxy.Main;
using Xunit;

namespace Client.Tests.CoreLogicC.MainServer
{
    /// <summary>
    /// The UI context stands in as a thread of its own that runs what is posted to it, in order.
    /// </summary>
    internal sealed class PumpContext : SynchronizationContext, IDisposable
    {
        /// <summary>
        /// The queue is unbounded, so Post never blocks. Its single consumer thread keeps callbacks
        /// in the order they were posted.
        /// </summary>
        private readonly BlockingCollection<(SendOrPostCallback callback, object state)> posts = new BlockingCollection<(SendOrPostCallback, object)>();
        public readonly Thread Thread;

        public PumpContext()
        {
            // A background thread, so a pump left running cannot keep the test process alive. The
            // loop ends once CompleteAdding is called and the queue has drained.
            Thread = new Thread(() => { foreach (var (callback, state) in posts.GetConsumingEnumerable()) callback(state); }) { IsBackground = true };
            Thread.Start();
        }

        public override void Post(SendOrPostCallback d, object state) => posts.Add((d, state));

        // Waits until everything posted so far has run.
        public void Flush()
        {
            using ManualResetEventSlim done = new ManualResetEventSlim();
            // This is queued behind everything posted earlier, so its callback runs only after all
            // of those have run.
            Post(_ => done.Set(), null);
            // The ten-second bound turns a stuck pump into a failed assertion instead of a hang.
            Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
        }

        /// <summary>
        /// After this, Post throws, and the pump thread leaves its loop once the queued work has
        /// run.
        /// </summary>
        public void Dispose() => posts.CompleteAdding();
    }

    public sealed class MainServerEventsTests : IDisposable
    {
        private readonly MainProxy proxy = new MainProxy(new string[0], "test", Guid.Empty, null);
        private readonly MainCallbackHub hub = new MainCallbackHub();
        private readonly PumpContext ui = new PumpContext();
        /// <summary>
        /// Captured before the constructor swaps in the pump, so Dispose can restore it for other
        /// tests.
        /// </summary>
        private readonly SynchronizationContext old_context = ThreadVar.SyncContext;

        public MainServerEventsTests()
        {
            hub.Attach(proxy.ProxyCallback);
            ThreadVar.SyncContext = ui;
        }

        public void Dispose()
        {
            // The context is restored before the pump stops, so no later Post reaches a collection
            // that has completed adding.
            ThreadVar.SyncContext = old_context;
            ui.Dispose();
            proxy.Dispose();
        }

        [Fact]
        public async Task RemovalFromAllProjectsReachesEachProjectsChannelOnTheUiContext()
        {
            using RootChatMessagesLogic<CommonProjectMessage> channel = new RootChatMessagesLogic<CommonProjectMessage>(hub, 4);
            List<(CommonUser user, Thread thread)> raised = new List<(CommonUser, Thread)>();
            channel.OnUserLeftProject += (sender, e) => raised.Add((e.UserObject, Thread.CurrentThread));
            CommonUser user = (CommonUser)FormatterServices.GetUninitializedObject(typeof(CommonUser));

            // Task.Run raises the callback off the pump thread. Seeing ui.Thread in raised
            // therefore proves the event was marshalled.
            await Task.Run(() => ((IMainHostCallback)proxy.ProxyCallback).DoDeleteFromAllProjectsAsync(user, new[] { 3, 4 }));
            ui.Flush();

            // The channel for project 4 raises the removal once, even though the user left both 3
            // and 4.
            Assert.Equal(new[] { (user, ui.Thread) }, raised);
        }

        [Fact]
        public async Task FailedFileOperationAndItsEndReachTheUiContext()
        {
            using FileManagerLogic logic = new FileManagerLogic(hub);
            Thread thrown_on = null;
            TaskCompletionSource<Thread> ended_on = new TaskCompletionSource<Thread>();
            logic.OnThrowOperation += (sender, e) => thrown_on = Thread.CurrentThread;
            logic.OnEndOfOperation += (sender, e) => ended_on.TrySetResult(Thread.CurrentThread);

            // The source is a random name that does not exist, so the copy fails and both events
            // fire.
            logic.Copy(new[] { Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N")) }, Path.GetTempPath(), null, CancellationToken.None);

            Assert.Same(ui.Thread, await ended_on.Task);
            // Checked only after the end event: the error event must already have run, on the same
            // thread.
            Assert.Same(ui.Thread, thrown_on);
        }
    }
}
