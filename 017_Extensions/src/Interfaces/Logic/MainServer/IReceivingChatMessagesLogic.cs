using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Loads the messages of one chat and raises the server's changes to them as events.
    /// A negative count reads older messages before from_id, a positive one newer messages after it.
    /// </summary>
    public interface IReceivingChatMessagesLogic<TMessage> : IDisposable where TMessage : BaseChatMessage
    {
        event EventHandler<CommonEventArgs<TMessage[]>> OnNewMessages;
        event EventHandler<CommonEventArgs<TMessage>> OnEditMessages;
        event EventHandler<CommonEventArgs<TMessage>> OnDeleteMessages;
        event EventHandler<CommonEventArgs<CommonNotifyProjectMessageRead[]>> OnProjectMessageRead;
        event EventHandler<CommonEventArgs<int, int>> OnPrivateMessageRead;

        Task<TMessage[]> GetMessagesAsync(int count, CancellationToken local_cancel_token);
        Task<TMessage[]> GetMessagesAsync(int count, int from_id, CancellationToken local_cancel_token);
        Task<TMessage[]> GetUnreadMessagesAsync(int max_amount, CancellationToken local_cancel_token);
        Task<BaseSearchMessageResult> SearchMessageAsync(string search_word, ushort number_per_page, ushort page_number,
            ushort number_of_additional_messages, CancellationToken local_cancel_token);
        Task EditMessageAsync(int id_message, string message, CancellationToken local_cancel_token = default);
    }
}
