using ClientExtensions.Contracts.Logic;
using ClientLogic;
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using Prism.Mvvm;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ClientUserControls.Models.ProjectManager
{
    /// <summary>
    /// Модель ГИП-таблицы проекта: проект, доступные и созданные вехи, логики и настройки таблицы.
    /// Созданные вехи следуют событиям сервера: новая веха добавляется, удалённая убирается.
    /// </summary>
    public class ProjectGipTableModel : BindableBase
    {
        internal readonly IProjectInfoLogic project_info_logic;
        internal readonly IProjectMilestoneLogic project_milestone_logic;
        internal readonly ILocalSettingsLogic local_settings;
        internal readonly GipTableSettings gip_table_settings;
        internal bool is_initialized;

        private CommonProject project;

        public CommonProject Project
        {
            get => project;
            private set => SetProperty(ref project, value);
        }

        public ObservableCollection<CommonAvailableProjectMilestone> AvailableGroups { get; } = new ObservableCollection<CommonAvailableProjectMilestone>();

        public ObservableCollection<CommonProjectMilestone> CreatedGroups { get; } = new ObservableCollection<CommonProjectMilestone>();

        public ProjectGipTableModel(int project_id)
        {
            project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(project_id);
            project_milestone_logic = CoreLogicFactory.Instance.GetProjectMilestoneLogicInterface(project_id);
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            // The settings are read once; changes reach storage only through SaveSettings.
            gip_table_settings = local_settings.GetState<GipTableSettings>(typeof(GipTableSettings));

            // The events are hooked before InitializeAsync. A milestone that changes before
            // loading is added and then wiped by the clear below, and the load brings it back from
            // the server.
            project_milestone_logic.OnChangedProjectMilestone += Project_milestone_logic_OnChangedProjectMilestone;
            project_milestone_logic.OnDeleteProjectMilestone += Project_milestone_logic_OnDeleteProjectMilestone;
        }

        /// <summary>
        /// Загружает проект, доступные и созданные вехи.
        /// </summary>
        public async Task InitializeAsync()
        {
            Project = await project_info_logic.GetProjectInfoAsync(CancellationToken.None);

            AvailableGroups.Clear();
            foreach (CommonAvailableProjectMilestone available in
                     await project_milestone_logic.GetAvailableProjectMilestoneAsync(CancellationToken.None) ?? new CommonAvailableProjectMilestone[0])
                AvailableGroups.Add(available);

            CreatedGroups.Clear();
            foreach (CommonProjectMilestone created in
                     await project_milestone_logic.GetProjectMilestonesAsync(CancellationToken.None) ?? new CommonProjectMilestone[0])
                CreatedGroups.Add(created);

            // Set only after all three loads finish; an exception on the way leaves it false.
            is_initialized = true;
        }

        /// <summary>
        /// Созданные действия вехи; пустой массив, если сервер ничего не вернул.
        /// </summary>
        public async Task<CommonProjectMilestoneAction[]> GetCreatedActionsAsync(CommonProjectMilestone created_group) =>
            await project_milestone_logic.GetProjectMilestoneActionsAsync(created_group, CancellationToken.None) ?? new CommonProjectMilestoneAction[0];

        public void SaveSettings() => local_settings.SaveState(gip_table_settings);

        private void Project_milestone_logic_OnChangedProjectMilestone(object sender, CommonEventArgs<CommonProjectMilestone> e)
        {
            // The collections are bound to the view, so changes are made on the UI thread, and the
            // raising thread waits until they are done.
            Application.Current.Dispatcher.Invoke(() =>
            {
                // A changed milestone replaces the one with its id; a new one is added.
                CommonProjectMilestone existing = CreatedGroups.FirstOrDefault(group => group.Id == e.UserObject.Id);
                if (existing != null)
                    CreatedGroups[CreatedGroups.IndexOf(existing)] = e.UserObject;
                else
                    CreatedGroups.Add(e.UserObject);
            });
        }

        private void Project_milestone_logic_OnDeleteProjectMilestone(object sender, CommonEventArgs<int> e)
        {
            Application.Current.Dispatcher.Invoke(() =>
            {
                CommonProjectMilestone deleted = CreatedGroups.FirstOrDefault(group => group.Id == e.UserObject);
                // A delete for an id not in the list is ignored.
                if (deleted != null)
                    CreatedGroups.Remove(deleted);
            });
        }
    }
}
