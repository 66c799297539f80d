/*
 * Registers the projects page, the project, about, control and GIP table views it navigates
 * between, and the project dialogs. OnInitialized does nothing.
 */
using Prism.Ioc;
using Prism.Modularity;

namespace Client3.Modules
{
    /// <summary>
    /// Модуль окна Проекты
    /// </summary>
    public sealed class PageProjectsModule : IModule
    {
        public void RegisterTypes(IContainerRegistry container_registry)
        {
            container_registry.RegisterForNavigation<ClientProjects.Views.PageProjectsView>(Extensions.Enums.FrontEnd.MainPageName.PageProjects.ToString());
            container_registry.RegisterForNavigation<ClientProjects.Views.ProjectView>("ProjectView");
            container_registry.RegisterForNavigation<ClientProjectAbout.Views.ProjectAboutView>("ProjectAboutView");
            container_registry.RegisterForNavigation<ClientProjectControl.Views.ProjectControlView>("ProjectControlView");
            // The navigation name "ProjectGipTableView" differs from the type name GipTableView,
            // so navigating by the type name would not find this view.
            container_registry.RegisterForNavigation<ClientGipTable.Views.GipTableView>("ProjectGipTableView");
            Dialog.PrismDialogRegistration.RegisterProjectDialogs(container_registry);
        }

        public void OnInitialized(IContainerProvider container_provider)
        {

        }
    }
}
