using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Overview of projects for each chief project engineer (GIP), with notes and stage flags.
    /// </summary>
    public interface IProjectByGipLogic
    {
        #region Events
        /// <summary>Событие возникает, когда из клиент-приложения вносятся изменения в проект, и на сервере они обрабатываются</summary>
        event EventHandler<CommonEventArgs<int>> OnUpdateProject;
        #endregion
        /// <summary>Получить всех ГИПов</summary>
        Task<CommonUser[]> GetUsersGipAsync(CancellationToken local_cancel_token);
        /// <summary>Получить проекты по ГИПу</summary>
        /// <param name="id_user_gip">Айдишник ГИПа</param>
        Task<CommonProjectByGipInfo[]> GetProjectInfoByGipIdAsync(int id_user_gip, CancellationToken local_cancel_token);
        /// <summary>Получить проект по идентификатору</summary>
        /// <param name="id_project">Идентификатор проекта</param>
        Task<CommonProjectByGipInfo> GetProjectInfoByIdProjectAsync(int id_project, CancellationToken local_cancel_token);
        /// <summary>Получить стадии проекта</summary>
        /// <param name="id_project">Идентификатор проекта</param>
        Task<CommonProjectStageByGipInfo[]> GetProjectStageInfoByIdProjectAsync(int id_project, CancellationToken local_cancel_token);
        /// <summary>Получить заметки по проекту</summary>
        /// <param name="id_project">Идентификатор проекта</param>
        Task<CommonProjectNote[]> GetProjectNoteByIdProjectAsync(int id_project, CancellationToken local_cancel_token);
        /// <summary>Добавить заметку по проекту</summary>
        /// <param name="id_project">Идентификатор проекта</param>
        /// <param name="note">Заметка</param>
        Task AddProjectNoteAsync(int id_project, string note, CancellationToken local_cancel_token);
        /// <summary>Отредактировать заметку по проекту</summary>
        /// <param name="id_note">Идентификатор заметки</param>
        /// <param name="note">Заметка</param>
        Task EditProjectNoteAsync(int id_note, string note, CancellationToken local_cancel_token);
        /// <summary>Удалить заметку по проекту</summary>
        /// <param name="id_note">Идентификатор заметки</param>
        Task DeleteProjectNoteAsync(int id_note, CancellationToken local_cancel_token);
        /// <summary>Отправить документы по стадии проекта</summary>
        /// <param name="id_stage">Идентификатор стадии проекта</param>
        Task SetDocumentationSentAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token);
        /// <summary>Установить флажок чек документации по стадии проекта</summary>
        /// <param name="id_stage">Идентификатор стадии проекта</param>
        Task SetConfirmFlagAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token);
        /// <summary>Подписать акты по стадии проекта</summary>
        /// <param name="id_stage">Идентификатор стадии проекта</param>
        Task SetActsSignedAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token);
        /// <summary>
        /// Получить не одобренные заявления по идентификатору проекта.
        /// </summary>
        Task<CommonSystemNotification[]> GetUnprocessedNotificationsAsync(int id_project, CancellationToken local_cancel_token);
    }
}
