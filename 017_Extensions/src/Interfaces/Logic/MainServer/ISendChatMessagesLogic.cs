using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Sends messages to one chat (a project channel or a private chat) and marks it as read.
    /// </summary>
    public interface ISendChatMessagesLogic : IDisposable
    {
        Task SendMessageAsync(string message, BaseChatMessage.EOptionalType optional_type = BaseChatMessage.EOptionalType.None,
            CancellationToken local_cancel_token = default, CommonChatContent[] common_chat_contents = null);

        Task SetReadMessageAsync(CancellationToken local_cancel_token = default);
    }
}
