using Extensions.AbstractClasses;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectKit.Sorter;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Client contract for the drawing sets of one project. It raises change events and must be
    /// disposed, and callers can check IsDisposed before using it.
    /// </summary>
    public interface IKitLogic : IDisposable
    {
        #region Events

        /// <summary>
        /// Raised when a drawing set changes. Subscribers get the changed set inside
        /// CommonEventArgs and are expected to refresh their copy from it.
        /// </summary>
        event EventHandler<CommonEventArgs<CommonProjectKit>> OnChangedProjectKit;
        /// <summary>
        /// Carries the identifiers of all user responses removed in one batch, matching the array
        /// taken by DeleteUserResponsesAsync.
        /// </summary>
        event EventHandler<CommonEventArgs<int[]>> OnDeleteUserResponse;
        event EventHandler<CommonEventArgs<CommonUserResponse>> OnChangedUserResponse;
        /// <summary>
        /// Carries two values: an integer alongside the newly created response, so the response can
        /// be placed under its owner without another request.
        /// </summary>
        event EventHandler<CommonEventArgs<int, CommonUserResponse>> OnCreateUserResponse;
        event EventHandler<CommonEventArgs<CommonKitSeparator>> OnChangedKitSeparator;
        /// <summary>
        /// Carries every set moved by one operation as a single array, so a reorder arrives as one
        /// notification and not one per set.
        /// </summary>
        event EventHandler<CommonEventArgs<BaseProjectKit[]>> OnMovedBaseKits;
        /// <summary>
        /// Carries only the identifier of the deleted separator, because the object no longer
        /// exists to be sent.
        /// </summary>
        event EventHandler<CommonEventArgs<int>> OnDeleteKitSeparator;
        /// <summary>
        /// Carries only the identifier of the deleted set, so the handler has to drop its local
        /// copy by that identifier.
        /// </summary>
        event EventHandler<CommonEventArgs<int>> OnDeleteKit;

        #endregion
        /// <summary>
        /// Получить идентификатор стадии проекта
        /// </summary>
        int IdProject { get; }
        /// <summary>
        /// Lets callers avoid calling into the object, or subscribing to it, after Dispose has run.
        /// </summary>
        bool IsDisposed { get; }
        /// <summary>
        /// Получить комплекты чертежей по идентификатору стадии проекта
        /// </summary>
        Task<CommonProjectKit[]> GetKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить комплекты чертежей по идентификатору стадии проекта, которые уже объединены с архивными
        /// </summary>
        Task<CommonProjectKit[]> GetObsoleteKitsByProjectStageIdAsync(int id_project_stage, CancellationToken local_cancel_token);
        /// <summary>
        /// Создать комплект чертежей
        /// </summary>
        /// <param name="id_project_stage">Идентификатор стадии проекта</param>
        /// <param name="code">Шифр</param>
        /// <param name="index_number">Порядковый номер</param>
        /// <param name="id_separator">Ссылка на разделитель</param>
        /// <returns>Идентификатор родительского комплекта, к которому принадлежит созданный комплект</returns>
        Task<int> CreateProjectKitAsync(int id_project_stage, string code, ushort index_number, int? id_separator = null, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Создать дочерний комплект чертежей
        /// </summary>
        /// <param name="id_project_stage">Идентификатор стадии проекта</param>
        /// <param name="code">Шифр</param>
        /// <param name="name">Наименование дочернего комплекта</param>
        /// <param name="index_number">Порядковый номер родительского комплекта, для получения файла дат</param>
        /// <param name="id_separator">Ссылка на разделитель</param>
        /// <returns>Идентификатор дачернего комплекта</returns>
        Task<int> CreateProjectKitAsync(int id_project_stage, string code, string name, ushort index_number, int? id_separator = null, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Редактировать наименование комплекта
        /// </summary>
        Task EditKitNameAsync(int id, string name, CancellationToken local_cancel_token);
        /// <summary>
        /// Редактировать срок
        /// </summary>
        Task EditPlannedTermAsync(int id, DateTime planned_term, CancellationToken local_cancel_token);
        /// <summary>
        /// Редактировать ответственных
        /// </summary>
        Task EditMatchingUsersAsync(int id, IEnumerable<int> id_users, CancellationToken local_cancel_token);
        /// <summary>
        /// Редактировать шифр комплекта
        /// </summary>
        Task EditKitCodeAsync(int id, string new_kit_code, CancellationToken local_cancel_token);
        /// <summary>
        /// Мутирование буквы при разделении
        /// </summary>
        Task EditPermissionLettersAsync(int id_kit, int[] id_new_letters, CancellationToken local_cancel_token);
        /// <summary>
        /// Открыть файлы на запись(начать процесс мутации)
        /// </summary>
        Task AddChangesAsync(int[] id_kits, int[] id_letter, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Поиск комплектов по шифру
        /// </summary>
        Task<CommonProjectKit[]> SearchKitsByCodeAsync(string search_words, CancellationToken local_cancel_token);
        /// <summary>
        /// Поиск комплектов по имени
        /// </summary>
        Task<CommonProjectKit[]> SearchKitsByNameAsync(string search_words, CancellationToken local_cancel_token);
        /// <summary>
        /// Приостановить комплект
        /// </summary>
        Task SetStatusSuspendedAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Возобновить работу над комплектом
        /// </summary>
        Task ResumeKitAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Одобрить или не одобрить комплект
        /// </summary>
        Task ApproveKitAsync(int id_kit, bool is_confirm, string comment, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить историю согласования комплекта
        /// </summary>
        Task<CommonApprovalKitHistory[]> GetApprovalHistoryAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить историю загрузки готовой документации комплекта
        /// </summary>
        Task<RKitsAndNote[]> GetUploadDocHistoryAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить путь к готовой документации
        /// </summary>
        Task<string> GetPathToFinishedDocumentationAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить путь к директории в которой лежит файл состоянее объекта комплект согласно его текущему состоянию
        /// </summary>
        Task<string> GetPathBasedOnStatusAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить все комплекты проекта
        /// </summary>
        Task<CommonProjectKit[]> GetAllKitAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Получить дату создания первого файла комплекта
        /// </summary>
        Task<DateTime?> GetDateTimeCreateFirstFileByIdKitAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Сортировать файлы(Особенности: сортировка файлов одного вида или нескольких "продвинутые", сортировка нескольких файлов в один документ)
        /// </summary>
        /// <param name="id_files"> Массив идентификаторов файлов какие либо</param>
        /// <param name="id_kit"> Идентификатор комплекта в который следует осуществить сортировку файлов</param>
        /// <param name="guid"> Уникальный идентификатор, для расширения функции "продвинутой" сортировки файлов дат или "ручной</param>
        Task<CommonMoveFileInfo[]> SortPreviewAsync(int[] id_files, int id_kit, Guid? guid, CancellationToken local_cancel_token);
        /// <summary>
        /// Сортировать файлы
        /// </summary>
        /// <param name="id_files"> Массив идентификаторов файлов какие либо</param>
        /// <param name="id_kit"> Идентификатор комплекта в который следует осуществить сортировку файлов</param>
        /// <param name="comment"> Комментарий к сортировке</param>
        /// <param name="guid"> Уникальный идентификатор, для расширения функции "продвинутой" сортировки файлов дат или "ручной</param>
        Task SortAndLoadAsync(int[] id_files, int id_kit, string comment, Guid? guid, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить конфигурационные файлы для сортировки файлов
        /// </summary>
        Task<CommonFileSorterConfiguration[]> GetConfigurationsAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Получить письма и ответные письма
        /// </summary>
        Task<CommonProjectKit.LetterAndResponseLetter[]> GetLettersAndResponseLettersAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Добавить ответ пользователя
        /// </summary>
        /// <param name="id_letter">Идентификатор письма</param>
        /// <param name="questions">Вопросы</param>
        /// <param name="answers">Ответы</param>
        Task AddUsersResponsesAsync(int id_letter, string questions, string answers, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Отредактировать ответ пользователя
        /// </summary>
        /// <param name="id_user_response">Идентификатор ответа письма</param>
        /// <param name="questions">Вопросы</param>
        /// <param name="answers">Ответы</param>
        Task EditUsersResponsesAsync(int id_user_response, string questions, string answers, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Удалить ответ пользователя
        /// </summary>
        /// <param name="ids_responses">Идентификаторы ответов письма</param>
        Task DeleteUserResponsesAsync(int[] ids_responses, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить все ответы пользователя на письма
        /// </summary>
        /// <param name="id_letter">Идентификатор письма</param>
        Task<CommonUserResponse[]> GetUserResponsesByLetterIdAsync(int id_letter, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Создать финальный ответ(Отправить ответ на моё письмо)
        /// </summary>
        Task CreateFinalLetterResponseAsync(int id_letter, int[] id_file_attachments, string letter_number, string external_number, string body, string theme,
                                            string name_recipient, DateTime create_date_time, bool notify_outgoing, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить все письма и ответные письма по проекту
        /// </summary>
        Task<CommonProjectKit.LetterAndResponseLetter[]> GetAllLettersAndResponseLettersForProjectAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Получить путь к директории Черновики
        /// </summary>
        Task<string> GetPathToDraftDirAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить пользователей, которые редактировали комплект
        /// </summary>
        Task<CommonUser[]> GetUsersEditByIdKitAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить пользователей, которые редактировали комплект, но не имеют допуска к комплекту
        /// </summary>
        Task<UserContribution[]> GetUsersContributionByIdKitAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить пользователей, которые отвечают за комплект
        /// </summary>
        Task<CommonProjectKit.MatchingUser[]> GetMatchingUserAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Переиндексация комплектов
        /// </summary>
        Task RenumberingKitsAsync(RenumberingKitValue[] project_kits, CancellationToken local_cancel_token = default);
        /// <summary>
        /// Получить комплект по пути до него
        /// </summary>
        Task<CommonProjectKit> GetKitByPathAsync(string path_s, CancellationToken local_cancel_token);
        /// <summary>
        /// Редактировать ответственных пользователей
        /// </summary>
        Task EditResponsibleUserAsync(int id_kit, IEnumerable<int> id_new_responsible_user, CancellationToken local_cancel_token);
        /// <summary>
        /// Редактировать  пользователей - исполнителей
        /// </summary>
        Task EditExecutorUserAsync(int id_kit, IEnumerable<int> id_new_executor_user, CancellationToken local_cancel_token);
        /// <summary>
        /// Заменить ответственного
        /// </summary>
        Task ReplaceMatchingUserAsync(int id_kit, int id_new_matching_user, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить ответственных пользователей
        /// </summary>
        Task<CommonUser[]> GetResponsibleUsersByIdKitAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить пользователей - исполнителей
        /// </summary>
        Task<CommonUser[]> GetExecutorUsersByIdKitAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Создать разделитель комплектов
        /// </summary>
        Task<int> CreateKitSeparatorAsync(int id_stage, ushort index_number, CancellationToken local_cancel_token, string name);
        /// <summary>
        /// Редактировать разделитель комплектов
        /// </summary>
        Task EditKitSeparatorAsync(int id_kit_separator, ushort index_number, string new_name, CancellationToken local_cancel_token);
        /// <summary>
        /// Удалить разделитель комплектов
        /// </summary>
        Task DeleteKitSeparatorAsync(int id_kit_separator, CancellationToken local_cancel_token);
        /// <summary>
        /// Удалить комплект
        /// </summary>
        Task DeleteKitAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить разделители комплектов по идентификатору стадии проекта
        /// </summary>
        Task<CommonKitSeparator[]> GetKitSeparatorsByProjectStageIdAsync(int id_stage, CancellationToken local_cancel_token);
        /// <summary>
        /// Откатить изменения комплекта, который закрыли на запись(анулировать изменения)
        /// </summary>
        Task RollBackChangesAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Установить дату по умолчанию для стадии проекта комплектов через файл дат
        /// </summary>
        Task SetDefaultDateAsync(int id_stage, DateTime default_date, CancellationToken local_cancel_token);
        /// <summary>
        /// Добавить комплекты в разделитель
        /// </summary>
        Task AddKitsToSeparatorAsync(int? id_separator, int[] id_kits, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить комплект по его идентификатору
        /// </summary>
        Task<CommonProjectKit> GetKitByIdAsync(int id_kit, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить <see cref="BrandKit"/> для комплектов созданных с помощью конструктора
        /// </summary>
        Task<BrandKit[]> GetAllBrandKitsAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Сохранить шаблон комплектации
        /// </summary>
        /// <param name="common_project_kits">Все комплекты проекта</param>
        /// <param name="path_s">Путь к шаблону</param>
        Task SaveTemplateAsync(CommonProjectKit[] common_project_kits, string path_s, CancellationToken local_cancel_token);
        /// <summary>
        /// Загрузить шаблон комплектации
        /// </summary>
        /// <param name="path_s">Путь к шаблону</param>
        /// <returns>Комплекты из шаблона</returns>
        Task<CommonProjectKit[]> LoadTemplateAsync(string path_s, CancellationToken local_cancel_token);
        /// <summary>
        /// Применить шаблон комплектации
        /// </summary>
        /// <param name="id_project_stage">Идентификатор строки стадии проекта</param>
        /// <param name="common_project_kits">Массив комплектов проекта</param>
        /// <param name="index_number">Индекс комплектации</param>
        Task ApplyTemplateAsync(int id_project_stage, IEnumerable<CommonProjectKit> common_project_kits, CancellationToken local_cancel_token, ushort index_number = 0);
        /// <summary>
        /// Permission checks that the interface exposes as asynchronous requests. A caller should
        /// await one before offering the matching action, and the answer may change over time, so
        /// it should not be cached indefinitely.
        /// </summary>
        Task<bool> CanCreateKitAsync(CancellationToken local_cancel_token);
        Task<bool> CanEditKitAsync(CancellationToken local_cancel_token);
        Task<bool> CanCancelSorterAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Unlike the other checks, this one takes the cancellation token before the set
        /// identifier, so positional calls must follow this order.
        /// </summary>
        Task<bool> CanEditMatchingUsersAsync(CancellationToken local_cancel_token, int id_kit);
        /// <summary>
        /// Asks about one specific set, so the answer can differ from set to set and must be
        /// requested for each.
        /// </summary>
        Task<bool> CanReplaceMatchingUsersAsync(int id_kit, CancellationToken local_cancel_token);
    }
}
