using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Logic.Notification;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjects.CommonItems;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;

namespace ClientProjects.Models
{
    /// <summary>
    /// Модель страницы проектов: логика, локальные настройки страницы и проекты пользователя.
    /// Projects follows the server: a project the user is added to is added, one he is removed
    /// from is removed, and one whose status changed is replaced by a new element.
    /// </summary>
    public class PageProjectsModel
    {
        internal readonly IGeneralInfoLogic general_info_logic;
        internal readonly ILocalSettingsLogic local_settings;
        internal readonly PageProjectSettings page_project_settings;
        internal readonly IProjectEventNotification project_event_notification;

        /// <summary>
        /// Количество проектов, полученных при загрузке
        /// </summary>
        internal int amount;

        internal ObservableCollection<ProjectElement> Projects { get; } = new ObservableCollection<ProjectElement>();

        internal PageProjectsModel()
        {
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            page_project_settings = local_settings.GetState<PageProjectSettings>(typeof(PageProjectSettings));
            project_event_notification = LANROTONotification.Instace.ProjectEventNotification;
        }

        /// <summary>
        /// Loads the user's projects, each with its chief engineer and group, then follows the
        /// server's project events.
        /// </summary>
        internal async Task InitializeAsync()
        {
            CommonProject[] projects = await general_info_logic.GetMyProjectAsync(CancellationToken.None).HandleMethodExceptions() ?? new CommonProject[0];
            amount = projects.Length;
            ProjectElement[] elements = projects.Select(project => new ProjectElement(project, this)).ToArray();
            await Task.WhenAll(elements.Select(element => element.InitializeAsync()));
            foreach (ProjectElement element in elements)
            {
                element.CheckStatusAndNotifications();
                Projects.Add(element);
            }

            general_info_logic.OnAddedToProject += General_info_logic_OnAddedToProject;
            general_info_logic.OnDeletedFromProject += General_info_logic_OnDeletedFromProject;
            general_info_logic.OnProjectStatusChanged += General_info_logic_OnProjectStatusChanged;
        }

        private async void General_info_logic_OnAddedToProject(object sender, CommonEventArgs<CommonProject> e)
        {
            if (Projects.Any(element => element.Project.Id == e.UserObject.Id)) return;
            var element = new ProjectElement(e.UserObject, this) { IsNewInSession = true };
            await element.InitializeAsync();
            element.CheckStatusAndNotifications(true);
            Projects.Add(element);
        }

        private void General_info_logic_OnDeletedFromProject(object sender, CommonEventArgs<int> e)
        {
            ProjectElement element = Projects.FirstOrDefault(project => project.Project.Id == e.UserObject);
            if (element != null) Projects.Remove(element);
        }

        /// <summary>
        /// The new element is not initialized here: the page refreshes it from the server when it
        /// takes its place.
        /// </summary>
        private void General_info_logic_OnProjectStatusChanged(object sender, CommonEventArgs<int, CommonProjectStatus> e)
        {
            ProjectElement element = Projects.FirstOrDefault(project => project.Project.Id == e.UserObject);
            if (element != null) Projects[Projects.IndexOf(element)] = new ProjectElement(element.Project, this);
        }
    }
}
