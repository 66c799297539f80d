using ClientCommand;

namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Contract for message items that can be quoted or forwarded.
    /// </summary>
    public interface IMessageReply
    {
        /// <summary>
        /// Исходный текст сообщения, не должен содержать префикс префикс цитаты с идентификатором
        /// </summary>
        string SourceText { get; }
        /// <summary>
        /// Идентификатор владельца первого сообщения в группе
        /// </summary>
        int IdOwner { get; }
        /// <summary>
        /// Признак того, что элемент может быть процитирован
        /// </summary>
        bool CanReply { get; }

        /// <summary>
        /// Команда, генерирующая событие пересылки сообщения
        /// </summary>
        IAsyncCommand<string> ReplyAsyncCommand { get; }
        /// <summary>
        /// Команда, генерирующая событие копирования цитаты на панель быстрого ввода цитат
        /// </summary>
        IAsyncCommand<string> CopyReplyAsyncCommand { get; }
    }
}
