using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// Stateless pass-through. OnUpdateProject is raised for every project's analytics update.
    /// </summary>
    public sealed class ProjectStageByMonthLogic : IProjectStageByMonthLogic
    {
        public event EventHandler<CommonEventArgs<int>> OnUpdateProject;

        public ProjectStageByMonthLogic(MainCallbackHub callbacks)
        {
            // This anonymous handler can never be removed, so the hub keeps this instance for the
            // hub's lifetime.
            callbacks.UpdateProjectAnalytic += id_project => OnUpdateProject?.Invoke(this, new CommonEventArgs<int>(id_project));
        }

        /// <summary>
        /// Every root stage, across all projects, comes in one call.
        /// </summary>
        public Task<CommonProjectStageByMonthInfo[]> GetAllRootStagesAsync(CancellationToken local_cancel_token = default) =>
            CoreLogicFactory.Main.GetAllRootStagesAsync(local_cancel_token);

        public Task<CommonProjectStageByMonthInfo[]> GetRootStageByIdProjectAsync(int id_project, CancellationToken local_cancel_token = default) =>
            CoreLogicFactory.Main.GetRootStageByIdProjectAsync(id_project, local_cancel_token);

        public Task EditProjectNoteAsync(int id_note, string note, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditProjectNoteAsync(id_note, note, local_cancel_token);

        public Task DeleteProjectNoteAsync(int id_note, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteProjectNoteAsync(id_note, local_cancel_token);
    }
}
