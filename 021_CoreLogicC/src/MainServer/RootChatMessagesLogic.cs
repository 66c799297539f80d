using System;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Users joining and leaving the project of one channel.
    /// </summary>
    public sealed class RootChatMessagesLogic<TMessage> : SafeMultiThreadDispose, IRootChatMessagesLogic<TMessage> where TMessage : BaseChatMessage
    {
        private readonly MainCallbackHub callbacks;
        private readonly int id_project;

        public event EventHandler<CommonEventArgs<CommonUser>> OnUserJoinedProject;
        public event EventHandler<CommonEventArgs<CommonUser>> OnUserLeftProject;

        public RootChatMessagesLogic(MainCallbackHub callbacks, int id_project)
        {
            this.callbacks = callbacks;
            this.id_project = id_project;
            // Subscribing here means each instance must be disposed. Until then the hub keeps it
            // reachable and keeps calling it.
            callbacks.UserJoinedProject += DoUserJoinedProject;
            callbacks.UserLeftProject += DoUserLeftProject;
        }

        protected override void SafeDispose()
        {
            callbacks.UserJoinedProject -= DoUserJoinedProject;
            callbacks.UserLeftProject -= DoUserLeftProject;
        }

        private void DoUserJoinedProject((CommonUser UserStatus, int IdProject) a)
        {
            // The hub reports joins and leaves for every project. Only those for this channel's
            // project are raised again, with this object as sender.
            if (a.IdProject == id_project) OnUserJoinedProject?.Invoke(this, new CommonEventArgs<CommonUser>(a.UserStatus));
        }

        private void DoUserLeftProject((CommonUser UserStatus, int IdProject) a)
        {
            if (a.IdProject == id_project) OnUserLeftProject?.Invoke(this, new CommonEventArgs<CommonUser>(a.UserStatus));
        }
    }
}
