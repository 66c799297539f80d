using ClientCommand;
using ClientExtensions.Models;
using System;
using System.Windows.Media.Imaging;

namespace ClientExtensions.Contracts.Chats
{
    /// <summary>
    /// Элемент способен отправить сообщение
    /// </summary>
    public interface IMessageSender
    {
        /// <summary>
        /// Для отправки сообщения нужен владелец, если он не подключен, то нельзя отправлять сообщения
        /// </summary>
        int IdOwner { get; }
        /// <summary>
        /// Имя сотрудников чата, присланных с сервера
        /// </summary>
        string[] OwnerNames { get; }
        /// <summary>
        /// Признак того, что сообщения будут отправляться в чат канала
        /// </summary>
        bool IsChannelMessage { get; }
        /// <summary>
        /// Текст сообщения
        /// </summary>
        string Message { get; set; }
        /// <summary>
        /// Быстрые сообщения с текстами, которые чаще всего отправляет сотрудник
        /// </summary>
        string[] QuickAnswers { get; }
        /// <summary>
        /// Команда отправляет сообщение
        /// </summary>
        SyncCommand<string> SendMessageCommand { get; }
        /// <summary>
        /// Команда для отображения цитаты
        /// </summary>
        SyncCommand SetReadMsgCommand { get; }
        /// <summary>
        /// Событие, срабатывающее при удалении изображения
        /// </summary>
        event EventHandler<ImagePreviewItem> RemoveImage;

        /// <summary>
        /// Возвращает модель изображения по идентификатору
        /// </summary>
        /// <param name="id">Идентификатор изображения</param>
        /// <returns>Модель изображения</returns>
        IModelImage GetImage(int id);
        /// <summary>
        /// Добавляет к отправке файл
        /// </summary>
        /// <param name="image">Изображение</param>
        IModelImage AddImage(ImagePreviewItem image);
        /// <summary>
        /// Добавляет к отправке файл
        /// </summary>
        /// <param name="source">Изображение</param>
        IModelImage AddImage(BitmapSource source);
        /// <summary>
        /// Добавляет к отправке файлы
        /// </summary>
        /// <param name="paths">Пути к файлам</param>
        IModelImage[] AddImages(params string[] paths);
        /// <summary>
        /// Добавляет к отправке массив байт с именем файла и расширением в <paramref name="name"/>.
        /// </summary>
        /// <param name="bytes">Массив байт файла</param>
        /// <param name="ext">Расширение файла</param>
        /// <param name="name">Имя файла без расширения</param>
        IModelImage AddImage(byte[] bytes, string ext = null, string name = null);
        /// <summary>
        /// Указывает быстрый ответ
        /// </summary>
        /// <param name="index">Порядковый индекс быстрого ответа</param>
        /// <param name="value">Значение</param>
        void SetQuickAnswer(int index, string value);

        /// <summary>
        /// Идентификатор сообщения, которое редактируется.
        /// <para>Если не имеет значения, то новое сообщение.</para>
        /// </summary>
        int? IdEditMessage { get; set; }
        /// <summary>
        /// Текст сообщения, которое редактируется
        /// </summary>
        string EditMessage { get; set; }
        /// <summary>
        /// Редактируется ли сообщение
        /// </summary>
        bool IsEditMessage { get; }
        /// <summary>
        /// Команда для отправки сообщения на редактирование
        /// </summary>
        SyncCommand MessageEditCommand { get; }

        /// <summary>
        /// Признак того, что в качестве "области для ввода текста" установлен как поле кода
        /// </summary>
        bool IsCodeMessageEditor { get; }
        /// <summary>
        /// Switches between the plain text editor and the code editor. The string argument carries
        /// the text to keep across the switch. IsCodeMessageEditor reports the current mode and is
        /// read-only, so this command is the way to change it.
        /// </summary>
        SyncCommand<string> SwichEditorCommand { get; }
    }
}
