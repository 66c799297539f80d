using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Stateless pass-through to CoreLogicFactory.Main. Its one event is raised for any project
    /// whose analytics change, with no project filter.
    /// </summary>
    public sealed class ProjectByGipLogic : IProjectByGipLogic
    {
        public event EventHandler<CommonEventArgs<int>> OnUpdateProject;

        public ProjectByGipLogic(MainCallbackHub callbacks)
        {
            // The handler is an anonymous lambda, so it can never be removed. The hub holds this
            // instance for as long as the hub lives.
            callbacks.UpdateProjectAnalytic += id_project => OnUpdateProject?.Invoke(this, new CommonEventArgs<int>(id_project));
        }

        public Task<CommonUser[]> GetUsersGipAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetUsersGipAsync(local_cancel_token);

        public Task<CommonProjectByGipInfo[]> GetProjectInfoByGipIdAsync(int id_user_gip, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectInfoByGipIdAsync(id_user_gip, local_cancel_token);

        public Task<CommonProjectByGipInfo> GetProjectInfoByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectInfoByIdProjectAsync(id_project, local_cancel_token);

        public Task<CommonProjectStageByGipInfo[]> GetProjectStageInfoByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectStageInfoByIdProjectAsync(id_project, local_cancel_token);

        public Task<CommonProjectNote[]> GetProjectNoteByIdProjectAsync(int id_project, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectNoteByIdProjectAsync(id_project, local_cancel_token);

        public Task AddProjectNoteAsync(int id_project, string note, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.AddProjectNoteAsync(id_project, note, local_cancel_token);

        public Task EditProjectNoteAsync(int id_note, string note, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditProjectNoteAsync(id_note, note, local_cancel_token);

        public Task DeleteProjectNoteAsync(int id_note, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteProjectNoteAsync(id_note, local_cancel_token);

        /// <summary>
        /// These three setters are keyed by stage id, not project id. flag_b sets the mark when
        /// true and clears it when false.
        /// </summary>
        public Task SetDocumentationSentAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetDocumentationSentAsync(id_stage, flag_b, local_cancel_token);

        public Task SetConfirmFlagAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetConfirmFlagAsync(id_stage, flag_b, local_cancel_token);

        public Task SetActsSignedAsync(int id_stage, bool flag_b, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetActsSignedAsync(id_stage, flag_b, local_cancel_token);

        public Task<CommonSystemNotification[]> GetUnprocessedNotificationsAsync(int id_project, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUnprocessedNotificationsAsync(id_project, local_cancel_token);
    }
}
