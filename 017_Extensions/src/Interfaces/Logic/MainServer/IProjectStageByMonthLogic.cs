using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;

namespace Extensions.Interfaces.Logic.MainServer
{
    /// <summary>
    /// Root stages of projects laid out by month, with their notes. OnUpdateProject carries the id
    /// of a project whose analytics changed.
    /// </summary>
    public interface IProjectStageByMonthLogic
    {
        event EventHandler<CommonEventArgs<int>> OnUpdateProject;

        Task<CommonProjectStageByMonthInfo[]> GetAllRootStagesAsync(CancellationToken local_cancel_token = default);
        Task<CommonProjectStageByMonthInfo[]> GetRootStageByIdProjectAsync(int id_project, CancellationToken local_cancel_token = default);
        Task EditProjectNoteAsync(int id_note, string note, CancellationToken local_cancel_token);
        Task DeleteProjectNoteAsync(int id_note, CancellationToken local_cancel_token);
    }
}
