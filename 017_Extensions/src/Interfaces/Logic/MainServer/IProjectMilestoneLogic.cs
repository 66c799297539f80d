using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectMilestone;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Таблица контрольных точек (вех) одного проекта: доступные вехи и действия, созданные вехи и
    /// действия, результаты работы. События приходят только по этому проекту.
    /// </summary>
    public interface IProjectMilestoneLogic : IDisposable
    {
        /// <summary>Веха проекта создана или изменена</summary>
        event EventHandler<CommonEventArgs<CommonProjectMilestone>> OnChangedProjectMilestone;
        /// <summary>Веха проекта удалена (id вехи)</summary>
        event EventHandler<CommonEventArgs<int>> OnDeleteProjectMilestone;
        /// <summary>Действие вехи создано или изменено</summary>
        event EventHandler<CommonEventArgs<CommonProjectMilestoneAction>> OnChangedProjectMilestoneAction;
        /// <summary>Действие вехи удалено (id вехи, id действия)</summary>
        event EventHandler<CommonEventArgs<int, int>> OnDeleteProjectMilestoneAction;

        /// <summary>Может ли пользователь редактировать таблицу</summary>
        Task<bool> CanEditProjectMilestoneTableAsync(CancellationToken local_cancel_token);
        /// <summary>Все доступные вехи</summary>
        Task<CommonAvailableProjectMilestone[]> GetAvailableProjectMilestoneAsync(CancellationToken local_cancel_token);
        /// <summary>Доступные действия вехи</summary>
        Task<CommonAvailableProjectMilestoneAction[]> GetAvailableMilestoneActionAsync(int id_available_milestone, CancellationToken local_cancel_token);
        /// <summary>Созданные вехи проекта</summary>
        Task<CommonProjectMilestone[]> GetProjectMilestonesAsync(CancellationToken local_cancel_token);
        /// <summary>Созданные действия вехи</summary>
        Task<CommonProjectMilestoneAction[]> GetProjectMilestoneActionsAsync(CommonProjectMilestone common_project_milestone, CancellationToken local_cancel_token);
        /// <summary>Создать веху в проекте</summary>
        Task<CommonProjectMilestone> CreateProjectMilestoneAsync(CommonAvailableProjectMilestone available_milestone, CancellationToken local_cancel_token);
        /// <summary>Создать действие вехи</summary>
        Task<CommonProjectMilestoneAction> CreateProjectMilestoneActionAsync(CommonProjectMilestone common_project_milestone,
            CommonAvailableProjectMilestoneAction available_project_milestone_action, CancellationToken local_cancel_token);
        /// <summary>Изменить дополнительный текст действия</summary>
        Task<CommonProjectMilestoneAction> EditTextProjectMilestoneActionAsync(CommonProjectMilestoneAction project_milestone_action, string new_text,
            CancellationToken local_cancel_token);
        /// <summary>Удалить веху</summary>
        Task DeleteProjectMilestoneAsync(CommonProjectMilestone common_project_milestone, CancellationToken local_cancel_token);
        /// <summary>Удалить действие вехи</summary>
        Task DeleteProjectMilestoneActionAsync(CommonProjectMilestoneAction common_project_milestone_action, CancellationToken local_cancel_token);
        /// <summary>Прикрепить результат работы (файл, комплект или письмо) к действию</summary>
        Task<CommonProjectMilestoneAction> UploadProofAsync(BaseProjectMilestoneAction.EResultType result_type,
            CommonProjectMilestoneAction project_milestone_action, int id_proof, CancellationToken local_cancel_token = default);
        /// <summary>Удалить результат работы у действия</summary>
        Task<CommonProjectMilestoneAction> DeleteProofAsync(CommonProjectMilestoneAction project_milestone_action, CancellationToken local_cancel_token);
    }
}
