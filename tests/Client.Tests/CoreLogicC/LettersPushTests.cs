using System;
using System.Collections.Generic;
using System.Threading;
using CoreLogicC.MainServer;
using Extensions.CommonTypes.LetterType;
using Extensions.GlobalVariables;
using GarleRo.MainService;
using GarleRo.NetProxy.Main;
using Xunit;

namespace Client.Tests.CoreLogicC.MainServer
{
    /// <summary>
    /// A new letter enters through the real MainProxyCallback of an unconnected MainProxy, as the
    /// main server's push does on its WCF thread.
    /// </summary>
    public sealed class LettersPushTests : IDisposable
    {
        private readonly MainProxy proxy = new MainProxy(new string[0], "test", Guid.Empty, null);
        private readonly MainCallbackHub hub = new MainCallbackHub();

        public LettersPushTests() => hub.Attach(proxy.ProxyCallback);

        public void Dispose() => proxy.Dispose();

        [Fact]
        public void NewLetterReachesSubscribersThroughTheUiContext()
        {
            SynchronizationContext saved = ThreadVar.SyncContext;
            var context = new HeldContext();
            ThreadVar.SyncContext = context;
            try
            {
                var logic = new LettersLogic(hub);
                var raised = new List<(int id_mailbox, int id_letter)>();
                logic.OnNewLetter += (sender, e) => raised.Add((e.UserObject.id_mailbox, e.UserObject.letter.Id));

                ((IMainHostCallback)proxy.ProxyCallback).DoNewLetter(5, new CommonLetter(9, CommonLetter.LType.Normal, "№9", "Отправитель",
                    "Получатель", "Тема", CommonLetter.LDirection.Incoming, DateTime.Now, null, "", false, new CommonLetter.Attachment[0], null, null, 1));

                // Nothing reaches the subscribers on the server's thread; they get the letter when the UI context runs it.
                Assert.Empty(raised);
                Assert.Single(context.Posted);
                context.RunPosted();
                Assert.Equal(new[] { (5, 9) }, raised);
            }
            finally
            {
                ThreadVar.SyncContext = saved;
            }
        }
    }
}
