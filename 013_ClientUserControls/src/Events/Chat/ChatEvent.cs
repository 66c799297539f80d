using ClientUserControls.Events.Chat.ClassesForEvents;
using ClientExtensions.Types.Records.Chat;
using Prism.Events;

namespace ClientUserControls.Events.Chat
{
    /// <summary>
    /// Класс для отправки сообщения в чат, нужна координация
    /// </summary>
    public class SendTextToMessageSenderEvent : PubSubEvent<(int id_chat, bool is_channel, string text)>
    { }
    /// <summary>
    /// Класс для отправки сообщения в чат, нужна координация. Вариант с загрузкой картинки
    /// </summary>
    public class ReplyMessageSentEvent : PubSubEvent<RReplyMessagePayload>
    { }
    /// <summary>
    /// Для сброса текста в чат
    /// </summary>
    public class TextToMessageSenderEvent : PubSubEvent<string>
    { }
    /// <summary>
    /// Для редактирования сообщения
    /// </summary>
    public class MessageEditEvent : PubSubEvent<ClassesForEvents.MessageEditEventData>
    { }
    /// <summary>
    /// Carries the chat id and channel flag for editing the user's own last message in that chat.
    /// </summary>
    public class MyLastMessageEditEvent : PubSubEvent<(int id_chat, bool is_channel)>
    { }
    /// <summary>
    /// Для определения того, что сообщение отправлено
    /// </summary>
    public class MessageSent : PubSubEvent<(bool is_channel, int id_chat)>
    { }
    /// <summary>
    /// Класс для определения сохранения смс в черновике
    /// </summary>
    public class SetMessageDraftEvent : PubSubEvent<(int id_chat, bool is_channel, string text)>
    { }

    /// <summary>
    /// Asks a chat view to scroll to the given message id within the given chat.
    /// </summary>
    public class ScrollToMessage : PubSubEvent<(int id_chat, int id_message)> { }
}

namespace ClientUserControls.Events.Chat.ClassesForEvents
{
    /// <summary>
    /// Immutable payload for MessageEditEvent; all values are set once in the constructor.
    /// </summary>
    public sealed class MessageEditEventData
    {
        public int IdMessage { get; private set; }
        public int IdOwner { get; private set; }
        public bool IsChannelMessage { get; private set; }
        public string Message { get; private set; }
        public bool IsEditMyLastMessage { get; private set; }
        /// <summary>
        /// Null when no images are attached, which is the default.
        /// </summary>
        public int[] Images { get; private set; }

        /// <summary>
        /// is_edit_my_last_message defaults to false and images to null, so plain edits need only
        /// the first four arguments.
        /// </summary>
        public MessageEditEventData(int message_id, int owner_id, bool is_channel, string Message, bool is_edit_my_last_message = false, int[] images = null)
        {
            IdMessage = message_id;
            IdOwner = owner_id;
            IsChannelMessage = is_channel;
            this.Message = Message;
            IsEditMyLastMessage = is_edit_my_last_message;
            Images = images;

        }
    }
}
