using Extensions.AbstractClasses;
using System;

namespace ClientExtensions.Contracts
{
    /// <summary>
    /// Элемент обладает свойствами коллекции сообщений
    /// </summary>
    public interface IMessageViewerItem : IDisposable
    {
        /// <summary>
        /// Идентификатор сообщения
        /// </summary>
        int Id { get; set; }
        /// <summary>
        /// Признак того, что сообщение в режиме редактирования
        /// </summary>
        bool IsEdit { get; set; }
        /// <summary>
        /// Идентификатор создателя сообщения
        /// </summary>
        int FromUser { get; }
        /// <summary>
        /// Признак того, что сообщение - системное
        /// </summary>
        bool IsSystem { get; }

        /// <summary>
        /// Метод отображает, что указанный пользователь прочитал сообщения
        /// </summary>
        void Read(int from_user);
        /// <summary>
        /// Метод отображает, что мы прочитали сообщения
        /// </summary>
        void Read();
        /// <summary>
        /// Удаление сообщения
        /// </summary>
        /// <param name="message_info"></param>
        void Delete(BaseChatMessage message_info);
    }
}
