using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Client contract for a single project's data, stages, members and life cycle. Permission
    /// checks come in Can* / Manage* pairs. It is disposable because it raises events.
    /// </summary>
    public interface IProjectInfoLogic : IDisposable
    {
        /// <summary>
        /// Carries no data. Handlers must fetch the history again with GetHistoryAsync.
        /// </summary>
        event EventHandler OnProjectHistoryChanged;
        /// <summary>
        /// Carries an integer together with the new status.
        /// </summary>
        event EventHandler<CommonEventArgs<int, CommonProjectStatus>> OnProjectStatusChanged;
        /// <summary>Получить информацию о проекте</summary>
        Task<CommonProject> GetProjectInfoAsync(CancellationToken local_cancel_token);
        /// <summary>Изменить данные по проекту</summary>
        Task<CommonProject> EditProjectAsync(string short_name, string name, string info, string ch_pass,
                                              bool ch_show_offline, bool is_default, string code,
                                              int id_user_gip, int man_hours, string order, string suborder, CancellationToken local_cancel_token);
        /// <summary>Получить участника из группы создателей</summary>
        Task<CommonUser[]> GetUserFromCreatorGroupAsync(CancellationToken local_cancel_token);
        /// <summary>Получить историю проекта</summary>
        Task<CommonProjectHistory[]> GetHistoryAsync(CancellationToken local_cancel_token, int? count = null);
        /// <summary>Получить стадии проекта</summary>
        Task<CommonProjectStage[]> GetStagesAsync(CancellationToken local_cancel_token, bool include_dir_info = false);
        /// <summary>Установить стадии проекта</summary>
        Task SetStagesAsync(CommonProjectStage[] common_project_stages, CancellationToken local_cancel_token);
        /// <summary>Получить участников проекта</summary>
        Task<CommonUser[]> GetProjectUsersAsync(CancellationToken local_cancel_token = default);
        /// <summary>Получить моих подчинённых</summary>
        Task<CommonUser[]> GetMyUsersAsync(CancellationToken local_cancel_token);
        /// <summary>Установить участника в проект</summary>
        Task SetUsersToProjectAsync(int[] ids_user, CancellationToken local_cancel_token);
        /// <summary>Получить метаданные проекта на ожидания</summary>
        /// <typeparam name="TPendingType">Тип метаданных</typeparam>
        /// <returns>Ожидаемые метаданные</returns>
        Task<TPendingType> GetPendingChangesAsync<TPendingType>(CancellationToken local_cancel_token);
        /// <summary>Установить прочитанный период изменений истории проекта</summary>
        Task SetReadHistoryAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь редактировать определённое поле проекта</summary>
        Task<Dictionary<ProjectField, bool>> CanEditProjectAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь завершить создание проекта</summary>
        Task<bool> CanCompleteCreationAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь закрыть проект</summary>
        Task<bool> CanCloseProjectAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь подтвердить создание проекта</summary>
        Task<bool> CanConfirmCreateAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь открыть проект</summary>
        Task<bool> CanOpenProjectAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь подтвердить открытие проекта</summary>
        Task<bool> CanConfirmOpenAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь редактировать участников проекта</summary>
        Task<bool> CanEditMemberAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь подтвердить редактирование участников проекта</summary>
        Task<bool> CanConfirmEditMemberAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь редактировать стадии проекта</summary>
        Task<bool> CanEditStagesAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь подтвердить редактирование стадий проекта</summary>
        Task<bool> CanConfirmEditStagesAsync(CancellationToken local_cancel_token);
        /// <summary>Может ли пользователь полностью удалить проект</summary>
        Task<bool> CanDeleteProjectAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Может ли пользователь открыть страницу с редактированием проекта
        /// </summary>
        Task<bool> CanShowProjectEditPageAsync(CancellationToken local_cancel_token);
        /// <summary>
        /// Gate for showing employer-related elements. Like the other checks, it is requested
        /// asynchronously.
        /// </summary>
        Task<bool> CanShowEmployersElementsAsync(CancellationToken local_cancel_token);
        /// <summary>Завершить создание проекта</summary>
        Task ManageCompleteCreationAsync(CancellationToken local_cancel_token);
        /// <summary>Подтвердить создание проекта</summary>
        /// <param name="confirm">Флаг подтверждения</param>
        /// <param name="control_member">Контролировать участников</param>
        Task ManageConfirmCreateAsync(bool confirm, bool control_member, CancellationToken local_cancel_token);
        /// <summary>Завершить проект</summary>
        Task ManageCloseProjectAsync(CancellationToken local_cancel_token);
        /// <summary>Открыть проект</summary>
        Task ManageOpenProjectAsync(CancellationToken local_cancel_token);
        /// <summary>Подтвердить открытие проекта</summary>
        /// <param name="confirm">Флаг подтверждения</param>
        Task ManageConfirmOpenAsync(bool confirm, CancellationToken local_cancel_token);
        /// <summary>Внести изменения в участниках проекта</summary>
        /// <param name="ids_user">Идентификаторы пользователей</param>
        Task ManageEditMemberAsync(int[] ids_user, CancellationToken local_cancel_token);
        /// <summary>Подтвердить внесения изменений в участниках проекта</summary>
        /// <param name="confirm">Флаг подтверждения</param>
        Task ManageConfirmEditMemberAsync(bool confirm, CancellationToken local_cancel_token);
        /// <summary>Внести изменения в стадиях проекта</summary>
        Task ManageEditStagesAsync(CommonProjectStage[] common_project_stages, CancellationToken local_cancel_token);
        /// <summary>Подтвердить внесения изменений в стадиях проекта</summary>
        /// <param name="confirm">Флаг подтверждения</param>
        Task ManageConfirmEditStagesAsync(bool confirm, CancellationToken local_cancel_token);
        /// <summary>Переместить проект в архив</summary>
        Task ManageArchiveProjectAsync(CancellationToken local_cancel_token);
        /// <summary>Переместить проект из архива</summary>
        Task ManageUnArchiveProjectAsync(CancellationToken local_cancel_token);
        /// <summary>Удалить проект</summary>
        Task ManageDeleteProjectAsync(CancellationToken local_cancel_token);
    }
}
