using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// One project's data, stages, members and life cycle; only this project's callbacks are raised.
    /// </summary>
    public sealed class ProjectInfoLogic : SafeMultiThreadDispose, IProjectInfoLogic
    {
        /// <summary>
        /// The hub is kept so that SafeDispose can detach from the same instance it attached to in
        /// the constructor.
        /// </summary>
        private readonly MainCallbackHub callbacks;
        private readonly int id_project;

        public event EventHandler OnProjectHistoryChanged;
        public event EventHandler<CommonEventArgs<int, CommonProjectStatus>> OnProjectStatusChanged;

        /// <summary>
        /// Until this object is disposed, the hub keeps it reachable and calls both handlers for
        /// every project.
        /// </summary>
        public ProjectInfoLogic(MainCallbackHub callbacks, int id_project)
        {
            this.callbacks = callbacks;
            this.id_project = id_project;
            callbacks.HistoryChanged += DoHistoryChanged;
            callbacks.ProjectStatusChanged += DoProjectStatusChanged;
        }

        /// <summary>
        /// The same method groups on this instance compare equal to the delegates added in the
        /// constructor, so both are removed.
        /// </summary>
        protected override void SafeDispose()
        {
            callbacks.HistoryChanged -= DoHistoryChanged;
            callbacks.ProjectStatusChanged -= DoProjectStatusChanged;
        }

        /// <summary>
        /// The hub reports history changes for all projects. Only this project's id raises the
        /// event, and it carries no payload.
        /// </summary>
        private void DoHistoryChanged(int id)
        {
            if (id == id_project) OnProjectHistoryChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The project id is passed on together with the new status, even though it always equals
        /// id_project here.
        /// </summary>
        private void DoProjectStatusChanged((int IdProject, CommonProjectStatus NewStatus) a)
        {
            if (a.IdProject == id_project)
                OnProjectStatusChanged?.Invoke(this, new CommonEventArgs<int, CommonProjectStatus>(a.IdProject, a.NewStatus));
        }

        public Task<CommonProject> GetProjectInfoAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetProjectByIdAsync(id_project, local_cancel_token);

        /// <summary>
        /// id_project is inserted as the first argument. The remaining arguments must keep the
        /// server call's order, so (name, short_name) or (order, suborder) must not be swapped.
        /// </summary>
        public Task<CommonProject> EditProjectAsync(string short_name, string name, string info, string ch_pass, bool ch_show_offline, bool is_default,
            string code, int id_user_gip, int man_hours, string order, string suborder, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditProjectV3Async(id_project, short_name, name, info, ch_pass, ch_show_offline, is_default, code, id_user_gip, man_hours,
                order, suborder, local_cancel_token);

        public Task<CommonUser[]> GetUserFromCreatorGroupAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetUserFromCreatorGroupAsync(id_project, local_cancel_token);

        /// <summary>
        /// A null count goes to the server as is; any limit it applies is decided there.
        /// </summary>
        public Task<CommonProjectHistory[]> GetHistoryAsync(CancellationToken local_cancel_token, int? count = null) =>
            CoreLogicFactory.Main.GetHistoryAsync(id_project, count, local_cancel_token);

        public Task<CommonProjectStage[]> GetStagesAsync(CancellationToken local_cancel_token, bool include_dir_info = false) =>
            CoreLogicFactory.Main.GetStagesAsync(id_project, include_dir_info, local_cancel_token);

        public Task SetStagesAsync(CommonProjectStage[] common_project_stages, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetStagesAsync(id_project, common_project_stages, local_cancel_token);

        public Task<CommonUser[]> GetProjectUsersAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.GetProjectUsersAsync(id_project, local_cancel_token);

        /// <summary>
        /// This list is keyed by CoreLogicFactory.IdContractor, not by this project.
        /// </summary>
        public Task<CommonUser[]> GetMyUsersAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetMyUsersAsync(CoreLogicFactory.IdContractor, local_cancel_token);

        /// <summary>
        /// The argument order is users, project, contractor. ManageEditMemberAsync below takes
        /// project, users, contractor.
        /// </summary>
        public Task SetUsersToProjectAsync(int[] ids_user, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.SetUsersToProjectAsync(ids_user, id_project, CoreLogicFactory.IdContractor, local_cancel_token);

        /// <summary>
        /// The server keeps the pending changes serialized; they are read back as TPendingType.
        /// </summary>
        public async Task<TPendingType> GetPendingChangesAsync<TPendingType>(CancellationToken local_cancel_token)
        {
            // The pending changes arrive as a serialized byte block and are deserialized only on
            // this side.
            byte[] body = await CoreLogicFactory.Main.GetPendingChangesAsync(id_project, local_cancel_token).ConfigureAwait(false);
            // A null or empty body is never deserialized. It yields default(TPendingType), which
            // is null for reference types and zero for value types.
            return body == null || body.Length == 0 ? default : await body.BinaryDeSerializationAsync<TPendingType>().ConfigureAwait(false);
        }

        public Task SetReadHistoryAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.SetReadHistoryAsync(id_project, local_cancel_token);

        /// <summary>
        /// The answer is per field, so a page can lock some fields and leave others editable.
        /// </summary>
        public Task<Dictionary<ProjectField, bool>> CanEditProjectAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CanEditProjectV2Async(id_project, local_cancel_token);

        /// <summary>
        /// Each Can check is a separate server round trip, so a screen that needs several of them
        /// pays for each.
        /// </summary>
        public Task<bool> CanCompleteCreationAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanCompleteCreationAsync(id_project, local_cancel_token);
        public Task<bool> CanCloseProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanCloseProjectAsync(id_project, local_cancel_token);
        public Task<bool> CanConfirmCreateAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanConfirmCreateAsync(id_project, local_cancel_token);
        public Task<bool> CanOpenProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanOpenProjectAsync(id_project, local_cancel_token);
        public Task<bool> CanConfirmOpenAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanConfirmOpenAsync(id_project, local_cancel_token);
        public Task<bool> CanEditMemberAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanEditMemberAsync(id_project, local_cancel_token);
        public Task<bool> CanConfirmEditMemberAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanConfirmEditMemberAsync(id_project, local_cancel_token);
        public Task<bool> CanEditStagesAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanEditStagesAsync(id_project, local_cancel_token);
        public Task<bool> CanConfirmEditStagesAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanConfirmEditStagesAsync(id_project, local_cancel_token);
        public Task<bool> CanDeleteProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanDeleteProjectAsync(id_project, local_cancel_token);
        public Task<bool> CanShowProjectEditPageAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanShowProjectEditPageAsync(id_project, local_cancel_token);
        public Task<bool> CanShowEmployersElementsAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.CanShowEmployersElementsAsync(id_project, local_cancel_token);

        public Task ManageCompleteCreationAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.ManageCompleteCreationAsync(id_project, local_cancel_token);

        /// <summary>
        /// confirm and control_member go before id_project, unlike most calls here.
        /// </summary>
        public Task ManageConfirmCreateAsync(bool confirm, bool control_member, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ManageConfirmCreateAsync(confirm, control_member, id_project, local_cancel_token);

        public Task ManageCloseProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.ManageCloseProjectAsync(id_project, local_cancel_token);
        public Task ManageOpenProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.ManageOpenProjectAsync(id_project, local_cancel_token);

        public Task ManageConfirmOpenAsync(bool confirm, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ManageConfirmOpenAsync(confirm, id_project, local_cancel_token);

        /// <summary>
        /// Member edits carry the contractor id, as in SetUsersToProjectAsync.
        /// </summary>
        public Task ManageEditMemberAsync(int[] ids_user, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ManageEditMemberAsync(id_project, ids_user, CoreLogicFactory.IdContractor, local_cancel_token);

        public Task ManageConfirmEditMemberAsync(bool confirm, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ManageConfirmEditMemberAsync(confirm, id_project, local_cancel_token);

        public Task ManageEditStagesAsync(CommonProjectStage[] common_project_stages, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ManageEditStagesAsync(id_project, common_project_stages, local_cancel_token);

        public Task ManageConfirmEditStagesAsync(bool confirm, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.ManageConfirmEditStagesAsync(confirm, id_project, local_cancel_token);

        /// <summary>
        /// Archive, unarchive and delete change the project on the server only. Any change reaches
        /// this object only through the hub's status callback.
        /// </summary>
        public Task ManageArchiveProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.ManageArchiveProjectAsync(id_project, local_cancel_token);
        public Task ManageUnArchiveProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.ManageUnArchiveProjectAsync(id_project, local_cancel_token);
        public Task ManageDeleteProjectAsync(CancellationToken local_cancel_token) => CoreLogicFactory.Main.ManageDeleteProjectAsync(id_project, local_cancel_token);
    }
}
