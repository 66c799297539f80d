using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Models;
using ClientExtensions.Types.Records.Chat;
using ClientLogic;
using ClientUserControls.Controls.MessageBoxes;
using ClientUserControls.Events.Chat;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ChatType;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Events;
using Prism.Ioc;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ClientUserControls.ViewModels.MessageManager.MessageItem
{
    /// <summary>
    /// One message of a channel or a private chat in the message list: its text and pictures, its
    /// read and edit marks, and the quote (reply) taken from it.
    /// </summary>
    public sealed class CommonMessageItemViewModel<TMessage> : BindableDisposableBase,
        IMessageViewerItem, IMessageEdit, IMessageReply, IMessageImagesCollection where TMessage : BaseChatMessage
    {
        /// <summary>
        /// May be null. When set, its IsChannel, OwnerId and RecieverId take precedence over what
        /// the message itself gives whenever a quote is built.
        /// </summary>
        private readonly RReplyLinkPayload reply_link_payload;
        /// <summary>
        /// Keyed by file id. LoadImagesAsync fills it between awaits while the view may already be
        /// reading Images or calling GetImage, so it has to tolerate concurrent reads and writes.
        /// </summary>
        private readonly ConcurrentDictionary<int, IModelImage> images = new ConcurrentDictionary<int, IModelImage>();
        private int id;
        private bool is_edit;
        private bool is_read;
        private bool is_navigated;
        private bool is_deleted;
        private int id_owner;

        public TMessage MessageInfo { get; }

        public int Id { get => id; set => SetProperty(ref id, value); }
        public int FromUser => MessageInfo.IdUser;
        public bool IsSystem => MessageInfo.OptionalType.HasFlag(BaseChatMessage.EOptionalType.System);
        public bool IsEdit { get => is_edit; set => SetProperty(ref is_edit, value); }

        /// <summary>
        /// Read by someone other than its author: by us for another's message, by the other side
        /// for our own.
        /// </summary>
        public bool IsRead { get => is_read; set => SetProperty(ref is_read, value); }

        /// <summary>
        /// The message the user came to from a search or a quote link; the view marks it.
        /// </summary>
        public bool IsNavigated { get => is_navigated; set => SetProperty(ref is_navigated, value); }

        public bool IsDeleted { get => is_deleted; private set => SetProperty(ref is_deleted, value); }

        public System.DateTime MessageTime => MessageInfo.MessTimeLocal;

        public string Message => MessageInfo.Text;
        public string SourceText => IsDeleted ? string.Empty : MessageInfo.Text;
        public int IdOwner => id_owner;

        public bool CanEdit => !IsDeleted && !IsSystem && !MessageInfo.OptionalType.HasFlag(BaseChatMessage.EOptionalType.ReadOnly)
                               && FromUser == LANROTOGeneral.Instace.MyProfile?.Id;
        public bool CanCopy => !IsDeleted;
        public bool CanReply => !IsDeleted && !IsSystem;

        public IAsyncCommand<string> ReplyAsyncCommand { get; }
        public IAsyncCommand<string> CopyReplyAsyncCommand { get; }

        /// <summary>
        /// Follows the order of MessageInfo.Contents and skips files whose preview has not loaded
        /// or came back empty. An id listed twice in Contents yields the same image twice.
        /// </summary>
        public IEnumerable<IModelImage> Images => MessageInfo.Contents.Where(images.ContainsKey).Select(i => images[i]);

        public CommonMessageItemViewModel(IReceivingChatMessagesLogic<TMessage> receiving_chat_messages_logic, BaseChatMessage message,
            RReplyLinkPayload reply_link_payload)
        {
            this.reply_link_payload = reply_link_payload;
            // The cast throws InvalidCastException when the message is not a TMessage, so callers
            // must pass the message type this list was built for.
            MessageInfo = (TMessage)message;
            id = message.Id;
            is_edit = message.Edited;
            is_deleted = message.IsDeleted;
            // A private message carries its own flag. A channel message counts as read once any
            // user other than its author appears in its reader list. A null list, or any other
            // message type, starts out unread.
            is_read = message switch
            {
                CommonPrivateMessage private_message => private_message.IsRead,
                CommonProjectMessage project_message => project_message.IdsUserReadMessage?.Any(u => u != message.IdUser) ?? false,
                _ => false
            };

            // Resolves the event aggregator on every run, so the container must be ready before
            // the command is first executed.
            ReplyAsyncCommand = new AsyncCommand<string>(async reply =>
                ContainerLocator.Current.Resolve<IEventAggregator>().GetEvent<ReplyMessageSentEvent>().Publish(await CreateReplyPayloadAsync(reply)));
            CopyReplyAsyncCommand = new AsyncCommand<string>(async reply => CopyQuoteToClipboard(await CreateReplyPayloadAsync(reply)));

            // The constructor does not wait for the previews. Deleted messages and messages
            // without contents load nothing, so Images stays empty for them.
            if (message.Contents.Count > 0 && !message.IsDeleted) LoadImagesAsync().ForgetSafely();
        }

        /// <summary>
        /// IdOwner has no setter, so the change notification is raised here by hand.
        /// </summary>
        public void SetMessageOwnerId(int owner_id)
        {
            id_owner = owner_id;
            RaisePropertyChanged(nameof(IdOwner));
        }

        /// <summary>
        /// A read mark sent by the message's own author is ignored; only another user's mark sets
        /// IsRead.
        /// </summary>
        public void Read(int from_user)
        {
            if (from_user != FromUser) IsRead = true;
        }

        public void Read()
        {
            IsRead = true;
        }

        /// <summary>
        /// Null input and other message ids are ignored, so the same notification can be passed to
        /// every item in the list.
        /// </summary>
        public void Delete(BaseChatMessage message_info)
        {
            if (message_info is null || message_info.Id != Id) return;
            IsDeleted = true;
            // SourceText and the Can* flags are computed from IsDeleted and raise nothing
            // themselves, so the view is told here. Images are kept.
            RaisePropertyChanged(nameof(SourceText));
            RaisePropertyChanged(nameof(CanEdit));
            RaisePropertyChanged(nameof(CanCopy));
            RaisePropertyChanged(nameof(CanReply));
        }

        /// <summary>
        /// Returns the first preview with that hash, or null when none has loaded.
        /// </summary>
        public IModelImage GetImage(string hash) => images.Values.FirstOrDefault(i => i.Hash == hash);

        /// <summary>
        /// Returns null both for an unknown id and for a file whose preview is still loading or
        /// came back empty.
        /// </summary>
        public IModelImage GetImage(int id) => images.TryGetValue(id, out IModelImage image) ? image : null;

        /// <summary>
        /// The quote holds the selected text, or the whole message when nothing is selected.
        /// </summary>
        private async Task<RReplyMessagePayload> CreateReplyPayloadAsync(string reply)
        {
            string author_name;
            // The logic object is disposed after each lookup. An unknown user leaves the author
            // name empty rather than failing the reply.
            using (IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
                author_name = (await general_info_logic.GetUserByIdAsync(FromUser, CancellationToken.None))?.FullName ?? string.Empty;

            // Without a link payload, a channel message is recognised by its type.
            bool is_channel = reply_link_payload?.IsChannel ?? MessageInfo is CommonProjectMessage;
            // Without a link payload, the receiver is -1. A null selection quotes the whole
            // message text.
            return new RReplyMessagePayload(Id, is_channel, reply_link_payload?.OwnerId ?? IdOwner,
                reply_link_payload?.RecieverId ?? -1, reply ?? MessageInfo.Text, author_name, MessageInfo.MessTimeLocal,
                MessageInfo.Contents.ToArray());
        }

        private static void CopyQuoteToClipboard(RReplyMessagePayload payload)
        {
            // Only the author name is escaped. The header date and time use the current culture's
            // digits in the fixed day-month-year pattern.
            string quote = $"<quote link=\"taldanex://reply/{payload.IdMessage}/{payload.IsChannel}/{payload.Sender}/{payload.Reciever}/\" " +
                           $"header=\"{MessageConverter.Escape(payload.MessageOwnerName)} {payload.Date:dd.MM.yyy HH:mm}\">{payload.Message}</quote>";
            // Plain text goes alongside the markup object, so pasting into an application that
            // does not know the custom format still gets the quoted text.
            var data = new DataObject();
            data.SetText(payload.Message);
            data.SetData(new ClipboardTALDANEXSyntaxObject(quote));
            Clipboard.SetDataObject(data);
        }

        private async Task LoadImagesAsync()
        {
            IImageViewerLogic image_viewer_logic = CoreLogicFactory.Instance.ImageViewerLogic;
            foreach (int id_file in MessageInfo.Contents)
            {
                // Stops between downloads once the item is disposed, so a long list of files is
                // not fetched for a message no longer shown.
                if (IsDisposed) return;
                byte[] bytes = await image_viewer_logic.GetImagePreviewAsync(id_file, CancellationToken.None);
                // A missing or empty preview gets no entry, so Images and GetImage simply leave
                // that file out.
                if (bytes is null || bytes.Length == 0) continue;
                // Every preview is stored with a ".jpg" extension whatever its actual format. A
                // repeated id overwrites the earlier entry.
                images[id_file] = new ImagePreviewItem(id_file, ImageHelper.ToBitmapImage(bytes), bytes, ".jpg");
            }
            // The view is notified once, after the whole loop, not per file, so images appear
            // together.
            RaisePropertyChanged(nameof(Images));
        }

        protected override void SafeDispose()
        {
            // Only the preview cache is released; the message data stays.
            images.Clear();
        }
    }
}
