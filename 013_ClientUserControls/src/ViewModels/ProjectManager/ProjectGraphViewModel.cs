/*
 * Shows the stage graph of one project, chosen on the first navigation to this instance. That
 * navigation reads the project id, gets a project-info logic object for it, subscribes to its
 * status-change event and starts an asynchronous load. A load fetches the stages. It sets an error
 * instead when there are no stages or no stage has a parent. Otherwise it builds a GraphViewModel
 * from the stages and the project info and records the load time and the stages hash. A status
 * change to InTheWork reloads only when the stages hash differs from the one last recorded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Navigation;

using Extensions;
using Extensions.Interfaces;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.Enums;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;

using ClientUserControls.AbstractClasses;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientUserControls.ViewModels.Graph;

using CoreLogicC;

using ReactiveUI;
using Prism;

using Prism.Common;
using Prism.Commands;
using Prism.Regions;

namespace ClientUserControls.ViewModels.ProjectManager
{
    public class ProjectGraphViewModel : ReactiveNavigableObject
    {
        private IProjectInfoLogic project_info_logic;

        /// <summary>
        /// Null until the first navigation; once set, it also marks the instance as initialized.
        /// </summary>
        private int? project_id = null;
        private DateTime last_load_date;
        private int last_load_hash;


        private GraphViewModel graph;
        public GraphViewModel Graph
        {
            get => graph;
            private set => this.RaiseAndSetIfChanged(ref graph, value);
        }

        private bool has_error;
        public bool HasError
        {
            get => has_error;
            private set => this.RaiseAndSetIfChanged(ref has_error, value);
        }

        private string error_message;
        public string ErrorMessage
        {
            get => error_message;
            private set => this.RaiseAndSetIfChanged(ref error_message, value);
        }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // Later navigations to the same instance neither resubscribe to the event nor reload.
            if (project_id != null) return;

            // The parameter must be a list of (Id, parameters) tuples, and only the first entry's
            // Id is used.
            if (!(navigation_context.Parameters["Project.Id"] is List<(int Id, IAdditionalTabParameters)> ids))
                throw new InvalidCastException("navigation_context is not Int32");
            project_id = ids[0].Id;
            project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(project_id.Value);
            project_info_logic.OnProjectStatusChanged +=
                new EventHandler<CommonEventArgs<int, CommonProjectStatus>>(ProjectInfoLogic_OnProjectStatusChanged);

            InitializeAsync(project_id.Value).ForgetSafely();
        }

        private void ProjectInfoLogic_OnProjectStatusChanged(object sender, CommonEventArgs<int, CommonProjectStatus> e)
        {
            // Events raised for any other project id are ignored.
            if (e.UserObject != project_id) return;

            if (e.UserObject2.ProjectStatus == ProjectStatuses.InTheWork)
                UpdateOnStatusChangedAsync().ForgetSafely();
        }

        private async Task InitializeAsync(int project_id)
        {
            HasError = false;
            // Loads when no graph exists yet, or when the last load was on an earlier calendar
            // day. For example, a load at 23:50 yesterday followed by a navigation at 00:10 today
            // reloads.
            if (Graph != null)
            {
                if (DateTime.Now.Date > last_load_date.Date)
                {
                    await LoadGraphsAsync(project_id);
                }
            }
            else
            {
                await LoadGraphsAsync(project_id);
            }
        }

        private async Task UpdateOnStatusChangedAsync()
        {
            var stages = await project_info_logic.GetStagesAsync(CancellationToken.None, false);
            // Compared with the hash stored by the last successful load, so a status change
            // reloads only when this value differs.
            int stages_hash = stages.GetHashCode();
            if (last_load_hash != stages_hash)
            {
                await LoadGraphsAsync(project_id.Value);
            }
        }

        private async Task LoadGraphsAsync(int project_id)
        {
            var stages = await project_info_logic.GetStagesAsync(CancellationToken.None, false);
            if (stages.Length == 0)
            {
                // The error paths return before the load fields are updated, so Graph,
                // last_load_date and last_load_hash keep their previous values.
                SetError("Проект не содержит этапов");
                return;
            }

            // Stages are required to include at least one child stage; a project with only
            // top-level stages gets an error message instead of a graph.
            bool has_substages = stages.Any(s => s.IdParent != null);
            if (!has_substages)
            {
                SetError("Проект не согласован");
                return;
            }

            var project = await project_info_logic.GetProjectInfoAsync(CancellationToken.None);

            Graph = new GraphViewModel(stages, project, project_info_logic);
            HasError = false;

            // These feed the day check in InitializeAsync and the hash check in
            // UpdateOnStatusChangedAsync.
            last_load_date = DateTime.Now;
            last_load_hash = stages.GetHashCode();
        }

        /// <summary>
        /// ErrorMessage is set here only; when HasError later returns to false, the old message
        /// stays.
        /// </summary>
        private void SetError(string error_message)
        {
            HasError = true;
            ErrorMessage = error_message;
        }
    }
}
