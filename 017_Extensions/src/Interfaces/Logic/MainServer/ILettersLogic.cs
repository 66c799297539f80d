using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Client contract for mailboxes and letters. New and read letters are pushed to the client
    /// through the events below.
    /// </summary>
    public interface ILettersLogic
    {
        #region Events

        /// <summary>
        /// Событие возникает, когда приходит новое письмо
        /// </summary>
        event EventHandler<CommonEventArgs<(int id_mailbox, CommonLetter letter)>> OnNewLetter;
        /// <summary>
        /// Событие возникает, когда пришло подтверждение о прочтении письма
        /// </summary>
        event EventHandler<CommonEventArgs<(int id_mailbox, CommonLetter letter)>> OnReadLetter;
        #endregion Events
        /// <summary>
        /// Получить все доступные почтовые ящики
        /// </summary>
        Task<CommonMailbox[]> GetMailboxAsync(CancellationToken cancellation_token);
        /// <summary>
        /// Получить почтовый ящик по идентификатору
        /// </summary>
        Task<CommonMailbox> GetMailboxByIdAsync(int id_mailbox, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить письма почтового ящика
        /// </summary>
        Task<CommonLetter[]> GetLettersAsync(int id_mailbox, CommonLetter.LDirection? l_direction, int? starting_id, int? count, CancellationToken cancellation_token);
        /// <summary>
        /// Получить письмо по идентификатору письма и по направлению
        /// </summary>
        Task<CommonLetter> GetLetterAsync(int id_letter, CommonLetter.LDirection l_direction, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получить текст письма в формате HTML по идентификатору письма
        /// </summary>
        Task<string> GetBodyLetterByIdAsync(int id_letter, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Загрузить вложение по идентификатору
        /// </summary>
        Task<byte[]> GetBodyAttachmentByIdAsync(int id_file, CancellationToken local_cancel_token);
        /// <summary>
        /// Открыть файл по идентификатору
        /// </summary>
        Task OpenFileByIdAsync(int id_file, string file_name, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Загрузить вложение
        /// </summary>
        /// <param name="bytes">Байт файла</param>
        /// <returns>Идентификатор файла</returns>
        Task<int?> SendBodyAttachmentAsync(byte[] bytes, string file_name, int id_mailbox, CancellationToken local_cancel_token);
        /// <summary>
        /// Создать письмо на МойОфис
        /// </summary>
        /// <param name="l_type">Тип письма</param>
        /// <param name="theme">Тема письма</param>
        /// <param name="body">Тело письма</param>
        /// <param name="id_file_attachments">Идентификаторы вложений</param>
        /// <param name="id_mailbox_sender">Идентификатор отправителя </param>
        /// <param name="id_mailbox_recipient">Идентификатор получателя </param>
        Task<CommonLetter> CreateLetterAsync(CommonLetter.LType l_type, string theme, string body, int[] id_file_attachments,
                                                                        int id_mailbox_sender, int id_mailbox_recipient, CancellationToken local_cancel_token);
        /// <summary>
        /// Создать входящие/исходящие письмо
        /// </summary>
        Task<CommonLetter> CreateLetterAsync(CommonLetter.LType l_type, string external_number, CommonLetter.LDirection l_direction, string theme,
                                              string body, int[] id_file_attachments, int id_mailbox, string name_sender, string name_recipient, string letter_number,
                                              DateTime create_date_time, bool notify_outgoing, CancellationToken local_cancel_token);
        /// <summary>
        /// Забронировать исходящий номер письма
        /// </summary>
        Task<string> BookLetterNumberAsync(DateTime create_date, CancellationToken local_cancel_token);
        /// <summary>
        /// Сделать пометку о прочтении письма
        /// </summary>
        Task SetReadLetterAsync(int id_letter, int id_mailbox, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить список пользователь с пометкой прочтения письма
        /// </summary>
        Task<(CommonUser, bool)[]> GetUsersWithReadMarksAsync(int id_letter, int id_mailbox, CancellationToken local_cancel_token);
        /// <summary>
        /// Найти почтовые ящики по имени
        /// </summary>
        /// <param name="count">Количество элементов</param>
        /// <param name="search_word">Поисковый запрос</param>
        Task<CommonMailbox[]> SearchMailboxByNameAsync(string search_word, int count, CancellationToken local_cancel_token);
        /// <summary>
        /// Поиск моих почтовых ящиков
        /// </summary>
        /// <param name="count">Количество элементов</param>
        /// <param name="search_word">Поисковый запрос</param>
        /// <param name="local_cancel_token">Токен отмены</param>
        Task<CommonMailbox[]> SearchMyMailboxByNameAsync(string search_word, int count, CancellationToken local_cancel_token);
        /// <summary>
        /// Permission is checked per mailbox, so the answer for one mailbox says nothing about
        /// another.
        /// </summary>
        Task<bool> CanCreateLetterAsync(int id_mailbox, CancellationToken local_cancel_token);
        Task<bool> CanManageLetterAsync(CancellationToken local_cancel_token = default);
    }
}
