using System;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.Interfaces.Logic.MainServer;

namespace CoreLogicC.MainServer
{
    /// <summary>
    /// The milestone table of one project; only this project's milestone callbacks are raised.
    /// </summary>
    public sealed class ProjectMilestoneLogic : SafeMultiThreadDispose, IProjectMilestoneLogic
    {
        /// <summary>
        /// The hub is kept so that SafeDispose can detach from it. Until then, every milestone
        /// callback for every project reaches this object.
        /// </summary>
        private readonly MainCallbackHub callbacks;
        private readonly int id_project;

        public event EventHandler<CommonEventArgs<CommonProjectMilestone>> OnChangedProjectMilestone;
        public event EventHandler<CommonEventArgs<int>> OnDeleteProjectMilestone;
        public event EventHandler<CommonEventArgs<CommonProjectMilestoneAction>> OnChangedProjectMilestoneAction;
        public event EventHandler<CommonEventArgs<int, int>> OnDeleteProjectMilestoneAction;

        /// <summary>
        /// Four handlers are attached here, and SafeDispose removes each of the four.
        /// </summary>
        public ProjectMilestoneLogic(MainCallbackHub callbacks, int id_project)
        {
            this.callbacks = callbacks;
            this.id_project = id_project;
            callbacks.ChangedProjectMilestone += DoChangedProjectMilestone;
            callbacks.DeleteProjectMilestone += DoDeleteProjectMilestone;
            callbacks.ChangedProjectMilestoneAction += DoChangedProjectMilestoneAction;
            callbacks.DeleteProjectMilestoneAction += DoDeleteProjectMilestoneAction;
        }

        protected override void SafeDispose()
        {
            callbacks.ChangedProjectMilestone -= DoChangedProjectMilestone;
            callbacks.DeleteProjectMilestone -= DoDeleteProjectMilestone;
            callbacks.ChangedProjectMilestoneAction -= DoChangedProjectMilestoneAction;
            callbacks.DeleteProjectMilestoneAction -= DoDeleteProjectMilestoneAction;
        }

        /// <summary>
        /// For a null milestone the comparison is null against an int, which is false. Null
        /// milestones are dropped.
        /// </summary>
        private void DoChangedProjectMilestone(CommonProjectMilestone milestone)
        {
            if (milestone?.IdProject == id_project)
                OnChangedProjectMilestone?.Invoke(this, new CommonEventArgs<CommonProjectMilestone>(milestone));
        }

        /// <summary>
        /// A deletion is identified only by ids. Listeners get the milestone id without the project
        /// id.
        /// </summary>
        private void DoDeleteProjectMilestone((int IdProject, int IdProjectMilestone) a)
        {
            if (a.IdProject == id_project)
                OnDeleteProjectMilestone?.Invoke(this, new CommonEventArgs<int>(a.IdProjectMilestone));
        }

        private void DoChangedProjectMilestoneAction(CommonProjectMilestoneAction action)
        {
            // A null action is dropped the same way as a null milestone above.
            if (action?.IdProject == id_project)
                OnChangedProjectMilestoneAction?.Invoke(this, new CommonEventArgs<CommonProjectMilestoneAction>(action));
        }

        /// <summary>
        /// Listeners get the milestone id first and the action id second.
        /// </summary>
        private void DoDeleteProjectMilestoneAction((int IdProject, int IdProjectMilestone, int IdProjectMilestoneAction) a)
        {
            if (a.IdProject == id_project)
                OnDeleteProjectMilestoneAction?.Invoke(this, new CommonEventArgs<int, int>(a.IdProjectMilestone, a.IdProjectMilestoneAction));
        }

        public Task<bool> CanEditProjectMilestoneTableAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CanEditProjectMilestoneTableAsync(id_project, local_cancel_token);

        /// <summary>
        /// The catalogue of available milestones is global and does not depend on id_project.
        /// </summary>
        public Task<CommonAvailableProjectMilestone[]> GetAvailableProjectMilestoneAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetAvailableProjectMilestoneAsync(local_cancel_token);

        public Task<CommonAvailableProjectMilestoneAction[]> GetAvailableMilestoneActionAsync(int id_available_milestone, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetAvailableMilestoneActionAsync(id_available_milestone, local_cancel_token);

        public Task<CommonProjectMilestone[]> GetProjectMilestonesAsync(CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectMilestonesByProjectIdAsync(id_project, local_cancel_token);

        public Task<CommonProjectMilestoneAction[]> GetProjectMilestoneActionsAsync(CommonProjectMilestone common_project_milestone, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.GetProjectMilestoneActionsAsync(common_project_milestone, local_cancel_token);

        /// <summary>
        /// id_project is supplied here. Later edits and deletes identify the milestone by the
        /// object alone.
        /// </summary>
        public Task<CommonProjectMilestone> CreateProjectMilestoneAsync(CommonAvailableProjectMilestone available_milestone, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateProjectMilestoneAsync(id_project, available_milestone, local_cancel_token);

        public Task<CommonProjectMilestoneAction> CreateProjectMilestoneActionAsync(CommonProjectMilestone common_project_milestone,
            CommonAvailableProjectMilestoneAction available_project_milestone_action, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.CreateProjectMilestoneActionAsync(id_project, common_project_milestone, available_project_milestone_action, local_cancel_token);

        /// <summary>
        /// The server call takes the token first, ahead of the action and text.
        /// </summary>
        public Task<CommonProjectMilestoneAction> EditTextProjectMilestoneActionAsync(CommonProjectMilestoneAction project_milestone_action, string new_text,
            CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.EditTextProjectMilestoneActionAsync(local_cancel_token, project_milestone_action, new_text);

        public Task DeleteProjectMilestoneAsync(CommonProjectMilestone common_project_milestone, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteProjectMilestoneAsync(common_project_milestone, local_cancel_token);

        public Task DeleteProjectMilestoneActionAsync(CommonProjectMilestoneAction common_project_milestone_action, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteProjectMilestoneActionAsync(common_project_milestone_action, local_cancel_token);

        /// <summary>
        /// The proof is referenced by id_proof, which is assumed to be uploaded already. The
        /// updated action is returned.
        /// </summary>
        public Task<CommonProjectMilestoneAction> UploadProofAsync(BaseProjectMilestoneAction.EResultType result_type,
            CommonProjectMilestoneAction project_milestone_action, int id_proof, CancellationToken local_cancel_token = default) =>
            CoreLogicFactory.Main.UploadProofAsync(result_type, project_milestone_action, id_proof, local_cancel_token);

        public Task<CommonProjectMilestoneAction> DeleteProofAsync(CommonProjectMilestoneAction project_milestone_action, CancellationToken local_cancel_token) =>
            CoreLogicFactory.Main.DeleteProofAsync(project_milestone_action, local_cancel_token);
    }
}
