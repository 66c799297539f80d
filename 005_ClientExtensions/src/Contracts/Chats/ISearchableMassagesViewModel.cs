using ClientCommand;
using System.Windows.Input;

namespace ClientExtensions.Contracts.Chats
{
    /// <summary>
    /// Элемент способен вернуть найденные по тексту сообщения
    /// </summary>
    public interface ISearchableMassagesViewModel
    {
        /// <summary>
        /// Команда поиска по заданному тексту
        /// </summary>
        IAsyncCommand<string>  SendSearchTextAsyncCommand { get; }
        /// <summary>
        /// КОманда закрывает панель с результатами поиска
        /// </summary>
        ICommand CloseSearchMessagesResultPanel { get; }
    }
}
