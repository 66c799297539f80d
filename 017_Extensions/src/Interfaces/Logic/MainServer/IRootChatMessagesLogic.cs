using System;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Membership changes of the chat's project: users joining and leaving it.
    /// </summary>
    public interface IRootChatMessagesLogic<TMessage> : IDisposable where TMessage : BaseChatMessage
    {
        event EventHandler<CommonEventArgs<CommonUser>> OnUserJoinedProject;
        event EventHandler<CommonEventArgs<CommonUser>> OnUserLeftProject;
    }
}
