using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// The messages of one chat. Everything loaded or received is kept by id, so a message the
    /// chat already has is not raised again as new; edits and deletions replace the kept copy.
    /// </summary>
    public abstract class ReceivingChatMessagesLogic<TMessage> : SafeMultiThreadDispose, IReceivingChatMessagesLogic<TMessage>
        where TMessage : BaseChatMessage
    {
        protected readonly MainCallbackHub callbacks;
        /// <summary>
        /// Concurrent because hub callbacks and loads finished with ConfigureAwait(false) can run
        /// on different threads. Entries are only added or replaced, never removed, so the map
        /// grows with every message seen.
        /// </summary>
        private readonly ConcurrentDictionary<int, TMessage> known_messages = new ConcurrentDictionary<int, TMessage>();

        public event EventHandler<CommonEventArgs<TMessage[]>> OnNewMessages;
        public event EventHandler<CommonEventArgs<TMessage>> OnEditMessages;
        public event EventHandler<CommonEventArgs<TMessage>> OnDeleteMessages;
        public event EventHandler<CommonEventArgs<CommonNotifyProjectMessageRead[]>> OnProjectMessageRead;
        public event EventHandler<CommonEventArgs<int, int>> OnPrivateMessageRead;

        /// <summary>
        /// Subclasses attach to the hub themselves and must detach in SafeDispose.
        /// </summary>
        protected ReceivingChatMessagesLogic(MainCallbackHub callbacks) => this.callbacks = callbacks;

        /// <summary>
        /// The meaning of count and from_id, including a negative count, is left to the server.
        /// </summary>
        protected abstract Task<TMessage[]> LoadAsync(int count, int from_id, CancellationToken local_cancel_token);
        protected abstract Task<TMessage[]> LoadUnreadAsync(int max_amount, CancellationToken local_cancel_token);
        public abstract Task<BaseSearchMessageResult> SearchMessageAsync(string search_word, ushort number_per_page, ushort page_number,
            ushort number_of_additional_messages, CancellationToken local_cancel_token);
        public abstract Task EditMessageAsync(int id_message, string message, CancellationToken local_cancel_token = default);

        /// <summary>
        /// The latest count messages: count messages back from the newest.
        /// </summary>
        public Task<TMessage[]> GetMessagesAsync(int count, CancellationToken local_cancel_token) => GetMessagesAsync(-count, int.MaxValue, local_cancel_token);

        /// <summary>
        /// Loaded messages are remembered, so a later push of the same ids is not raised as new.
        /// </summary>
        public async Task<TMessage[]> GetMessagesAsync(int count, int from_id, CancellationToken local_cancel_token) =>
            Remember(await LoadAsync(count, from_id, local_cancel_token).ConfigureAwait(false));

        public async Task<TMessage[]> GetUnreadMessagesAsync(int max_amount, CancellationToken local_cancel_token) =>
            Remember(await LoadUnreadAsync(max_amount, local_cancel_token).ConfigureAwait(false));

        private TMessage[] Remember(TMessage[] messages)
        {
            // A null result is tolerated and returned unchanged. A loaded copy overwrites any copy
            // received before it.
            foreach (TMessage message in messages ?? new TMessage[0]) known_messages[message.Id] = message;
            return messages;
        }

        /// <summary>
        /// Raises the messages this chat does not have yet, oldest first.
        /// </summary>
        protected void ReceiveNew(TMessage[] messages)
        {
            // TryAdd inside the filter stores and tests in one step, and ToArray enumerates once.
            // An id already known, or repeated within the batch, is raised at most once. Example:
            // with ids 5 and 6 known, an incoming batch 7, 6, 4 raises 4 then 7.
            TMessage[] fresh = (messages ?? new TMessage[0]).Where(message => known_messages.TryAdd(message.Id, message)).OrderBy(message => message.Id).ToArray();
            // An empty result raises nothing, so listeners never get an empty batch.
            if (fresh.Length > 0) OnNewMessages?.Invoke(this, new CommonEventArgs<TMessage[]>(fresh));
        }

        protected void ReceiveEdit(TMessage message)
        {
            // An edit is stored even if the id was unknown, so a later push of that id is not
            // raised as new.
            known_messages[message.Id] = message;
            OnEditMessages?.Invoke(this, new CommonEventArgs<TMessage>(message));
        }

        protected void ReceiveDelete(TMessage message)
        {
            // A deleted message stays in the map as its deleted copy, so the same id is never
            // raised as new again.
            known_messages[message.Id] = message;
            OnDeleteMessages?.Invoke(this, new CommonEventArgs<TMessage>(message));
        }

        /// <summary>
        /// Read notices are passed on without being stored.
        /// </summary>
        protected void ReceiveProjectRead(CommonNotifyProjectMessageRead[] reads) =>
            OnProjectMessageRead?.Invoke(this, new CommonEventArgs<CommonNotifyProjectMessageRead[]>(reads));

        protected void ReceivePrivateRead(int id_user, int id_other_user) =>
            OnPrivateMessageRead?.Invoke(this, new CommonEventArgs<int, int>(id_user, id_other_user));
    }

    /// <summary>
    /// One project's chat. The hub reports every project's messages, and only id_project is
    /// handled.
    /// </summary>
    public sealed class ProjectReceivingChatMessagesLogic : ReceivingChatMessagesLogic<CommonProjectMessage>
    {
        private readonly int id_project;

        public ProjectReceivingChatMessagesLogic(MainCallbackHub callbacks, int id_project) : base(callbacks)
        {
            this.id_project = id_project;
            callbacks.NewProjectMessage += DoNewMessage;
            callbacks.EditProjectMessage += DoEditMessage;
            callbacks.DeleteProjectMessage += DoDeleteMessage;
            callbacks.ReadProjectMessage += DoReadMessage;
        }

        protected override void SafeDispose()
        {
            callbacks.NewProjectMessage -= DoNewMessage;
            callbacks.EditProjectMessage -= DoEditMessage;
            callbacks.DeleteProjectMessage -= DoDeleteMessage;
            callbacks.ReadProjectMessage -= DoReadMessage;
        }

        private void DoNewMessage((int IdProject, CommonProjectMessage[] ProjectMessages) a)
        {
            if (a.IdProject == id_project) ReceiveNew(a.ProjectMessages);
        }

        private void DoEditMessage((int IdProject, CommonProjectMessage CommonProjectMessage) a)
        {
            if (a.IdProject == id_project) ReceiveEdit(a.CommonProjectMessage);
        }

        private void DoDeleteMessage((int IdProject, CommonProjectMessage CommonProjectMessage) a)
        {
            if (a.IdProject == id_project) ReceiveDelete(a.CommonProjectMessage);
        }

        private void DoReadMessage((int IdProject, CommonNotifyProjectMessageRead[] NotifyProjectMessageRead) a)
        {
            if (a.IdProject == id_project) ReceiveProjectRead(a.NotifyProjectMessageRead);
        }

        /// <summary>
        /// Each subclass supplies its own server query. The base class does the remembering.
        /// </summary>
        protected override Task<CommonProjectMessage[]> LoadAsync(int count, int from_id, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetMessagesByCountAsync(id_project, count, from_id, local_cancel_token);

        protected override Task<CommonProjectMessage[]> LoadUnreadAsync(int max_amount, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUnreadProjectMessagesAsync(id_project, max_amount, local_cancel_token);

        public override async Task<BaseSearchMessageResult> SearchMessageAsync(string search_word, ushort number_per_page, ushort page_number,
            ushort number_of_additional_messages, CancellationToken local_cancel_token) =>
            await CoreLogicFactory.Main.SearchProjectMessageAsync(search_word, id_project, number_per_page, page_number, number_of_additional_messages,
                local_cancel_token).ConfigureAwait(false);

        public override Task EditMessageAsync(int id_message, string message, CancellationToken local_cancel_token = default) =>
            CoreLogicFactory.Main.EditMessageAsync(id_project, id_message, message, local_cancel_token);
    }

    /// <summary>
    /// The private chat between the user (id_user) and another user (id_other_user).
    /// </summary>
    public sealed class PrivateReceivingChatMessagesLogic : ReceivingChatMessagesLogic<CommonPrivateMessage>
    {
        /// <summary>
        /// The two ids define the chat regardless of which user sent a message.
        /// </summary>
        private readonly int id_user, id_other_user;
        private readonly CancellationTokenRegistration dispose_registration;

        /// <param name="life_cancel_token">Cancelling it disposes of the logic.</param>
        public PrivateReceivingChatMessagesLogic(MainCallbackHub callbacks, int id_user, int id_other_user, CancellationToken life_cancel_token)
            : base(callbacks)
        {
            this.id_user = id_user;
            this.id_other_user = id_other_user;
            callbacks.NewPrivateMessage += DoNewMessage;
            callbacks.EditPrivateMessage += DoEditMessage;
            callbacks.DeletePrivateMessage += DoDeleteMessage;
            callbacks.ReadPrivateMessage += DoReadMessage;
            // Registration comes after the subscriptions. A token that is already cancelled runs
            // Dispose immediately, so SafeDispose must find the handlers attached in order to
            // remove them.
            dispose_registration = life_cancel_token.Register(Dispose);
        }

        protected override void SafeDispose()
        {
            callbacks.NewPrivateMessage -= DoNewMessage;
            callbacks.EditPrivateMessage -= DoEditMessage;
            callbacks.DeletePrivateMessage -= DoDeleteMessage;
            callbacks.ReadPrivateMessage -= DoReadMessage;
            // This releases the token's reference to this object, so a long-lived token does not
            // keep a disposed chat alive.
            dispose_registration.Dispose();
        }

        /// <summary>
        /// Matching ignores order: 3 and 8 match a chat between 8 and 3.
        /// </summary>
        private bool IsThisChat(int first_user, int second_user) =>
            (first_user == id_user && second_user == id_other_user) || (first_user == id_other_user && second_user == id_user);

        private void DoNewMessage((int YourIdUser, int AnotherIdUser, CommonPrivateMessage[] CommonPrivateMessages) a)
        {
            if (IsThisChat(a.YourIdUser, a.AnotherIdUser)) ReceiveNew(a.CommonPrivateMessages);
        }

        private void DoEditMessage((int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage) a)
        {
            if (IsThisChat(a.YourIdUser, a.AnotherIdUser)) ReceiveEdit(a.CommonPrivateMessage);
        }

        private void DoDeleteMessage((int YourIdUser, int AnotherIdUser, CommonPrivateMessage CommonPrivateMessage) a)
        {
            if (IsThisChat(a.YourIdUser, a.AnotherIdUser)) ReceiveDelete(a.CommonPrivateMessage);
        }

        private void DoReadMessage((int YourIdUser, int AnotherIdUser) a)
        {
            // The ids are passed on in the order the hub gave them, not normalized to id_user
            // first.
            if (IsThisChat(a.YourIdUser, a.AnotherIdUser)) ReceivePrivateRead(a.YourIdUser, a.AnotherIdUser);
        }

        protected override Task<CommonPrivateMessage[]> LoadAsync(int count, int from_id, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetPrivateMessagesByCountAsync(id_user, id_other_user, count, from_id, local_cancel_token);

        // Unread are the messages the other user wrote to this one.
        protected override Task<CommonPrivateMessage[]> LoadUnreadAsync(int max_amount, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUnreadPrivateMessagesAsync(id_other_user, id_user, max_amount, local_cancel_token);

        public override async Task<BaseSearchMessageResult> SearchMessageAsync(string search_word, ushort number_per_page, ushort page_number,
            ushort number_of_additional_messages, CancellationToken local_cancel_token) =>
            await CoreLogicFactory.Main.SearchPrivateMessageAsync(search_word, id_user, id_other_user, number_per_page, page_number,
                number_of_additional_messages, local_cancel_token).ConfigureAwait(false);

        /// <summary>
        /// Unlike the project chat, private edits need only the message id.
        /// </summary>
        public override Task EditMessageAsync(int id_message, string message, CancellationToken local_cancel_token = default) =>
            CoreLogicFactory.Main.EditPrivateMessageAsync(id_message, message, local_cancel_token);
    }
}
