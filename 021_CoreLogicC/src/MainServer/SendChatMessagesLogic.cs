using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Sends to a project channel or to a private chat with one user.
    /// </summary>
    public sealed class SendChatMessagesLogic : ISendChatMessagesLogic
    {
        private readonly int id_owner;
        private readonly bool is_private;
        private volatile bool is_disposed;

        /// <param name="id_owner">The project of the channel, or the user written to in a private chat.</param>
        public SendChatMessagesLogic(int id_owner, bool is_private)
        {
            this.id_owner = id_owner;
            this.is_private = is_private;
        }

        public Task SendMessageAsync(string message, BaseChatMessage.EOptionalType optional_type = BaseChatMessage.EOptionalType.None,
            CancellationToken local_cancel_token = default, CommonChatContent[] common_chat_contents = null)
        {
            ThrowIfDisposed();
            // A null list of contents is sent as an empty array, so the server calls never receive
            // null.
            common_chat_contents ??= new CommonChatContent[0];
            // is_private decides whether id_owner is read as a user for a private chat or as a
            // project.
            return is_private
                ? CoreLogicFactory.Main.SendPrivateMessageAsync(id_owner, message, optional_type, common_chat_contents, local_cancel_token)
                : CoreLogicFactory.Main.SendMessageAsync(id_owner, message, optional_type, common_chat_contents, local_cancel_token);
        }

        public Task SetReadMessageAsync(CancellationToken local_cancel_token = default)
        {
            ThrowIfDisposed();
            return is_private
                ? CoreLogicFactory.Main.SetReadPrivateMessageAsync(id_owner, local_cancel_token)
                : CoreLogicFactory.Main.SetReadProjectMessageAsync(id_owner, local_cancel_token);
        }

        private void ThrowIfDisposed()
        {
            if (is_disposed) throw new ObjectDisposedException(nameof(SendChatMessagesLogic));
        }

        /// <summary>
        /// Disposing only sets the flag. Later calls throw ObjectDisposedException. The field is
        /// volatile, so a flag set on one thread is seen by calls on another.
        /// </summary>
        public void Dispose() => is_disposed = true;
    }
}
