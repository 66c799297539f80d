using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Types;
using ClientLogic;
using ClientProjects.CommonItems;
using Prism.Regions;
using Prism.Services.Dialogs;

namespace ClientProjects.ViewModels
{
    /// <summary>
    /// Страница одного проекта: its tabs, shown in a region of the view's own region manager, and
    /// the dialogs that edit the project, its stages and its members. One page serves one
    /// project; the projects page keeps a page per opened project.
    /// </summary>
    public class ProjectViewModel : DefaultBase, ICreateRegionManagerScope, IDisposable
    {
        private const string tab_region = "ProjectTabRegion";

        private ProjectElement project;
        private IProjectTab selected_tab;
        private IAdditionalTabParameters tab_parameters;

        public ProjectElement Project { get => project; set => SetProperty(ref project, value); }

        public ObservableCollection<IProjectTab> Tabs { get; }

        /// <summary>
        /// Choosing a tab shows its view.
        /// </summary>
        public IProjectTab SelectedTab
        {
            get => selected_tab;
            set
            {
                SetProperty(ref selected_tab, value);
                NavigateToTab();
            }
        }

        public bool CreateRegionManagerScope => true;

        public IAsyncCommand EditProjectCommand { get; }
        public IAsyncCommand EditStagesCommand { get; }
        public IAsyncCommand EditUsersCommand { get; }

        public ProjectViewModel()
        {
            Tabs = new ObservableCollection<IProjectTab>
            {
                new ProjectTab("О проекте", ProjectTabName.About, IconType.WebPageInfo, null, true, "Описание, этапы, участники и история проекта"),
                new ProjectTab("Управление проектом", ProjectTabName.ProjectControl, IconType.Management, null, true, "Комплекты и документация проекта"),
                new ProjectTab("Таблица ГИПа", ProjectTabName.ProjectGipTable, IconType.Table, null, true, "Вехи и группы проекта"),
            };
            EditProjectCommand = new AsyncCommand(async _ => await ShowProjectDialogAsync("DialogEditProjectView"));
            EditStagesCommand = new AsyncCommand(async _ => await ShowProjectDialogAsync("DialogAddEditStageView"));
            EditUsersCommand = new AsyncCommand(async _ => await ShowProjectDialogAsync("DialogAddEditUserView"));
        }

        /// <summary>
        /// Takes the project and the requested tab from "ProjectItem"; without a requested tab the
        /// page opens on its description.
        /// </summary>
        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            if (!(navigation_context.Parameters["ProjectItem"] is Tuple<ProjectElement, IAdditionalTabParameters> item)) return;
            Project = item.Item1;
            tab_parameters = item.Item2;
            SelectedTab = Tabs.FirstOrDefault(tab => tab.Name == (tab_parameters?.TabName ?? ProjectTabName.About)) ?? Tabs[0];
        }

        public override bool IsNavigationTarget(NavigationContext navigation_context)
            => navigation_context.Parameters["ProjectItem"] is Tuple<ProjectElement, IAdditionalTabParameters> item
               && Project != null && item.Item1.Project.Id == Project.Project.Id;

        private void NavigateToTab()
        {
            if (Project == null || SelectedTab == null || RegionManager == null) return;
            // The extra parameters belong to the tab they were requested for only.
            object parameters = tab_parameters != null && tab_parameters.TabName == SelectedTab.Name ? tab_parameters.Parameters : null;
            RegionManager.RequestNavigate(tab_region, ViewName(SelectedTab.Name), new NavigationParameters
            {
                { "Project.Id", new ProjectTabParameters(Project.Project.Id, parameters, SelectedTab.Name) }
            });
        }

        /// <summary>
        /// Names under which 019's PageProjectsModule registers the tab views.
        /// </summary>
        private static string ViewName(ProjectTabName name)
        {
            switch (name)
            {
                case ProjectTabName.ProjectControl: return ClientExtensions.ViewName.Element.ProjectControl;
                case ProjectTabName.ProjectGipTable: return ClientExtensions.ViewName.Element.ProjectGipTable;
                default: return ClientExtensions.ViewName.Element.ProjectAbout;
            }
        }

        /// <summary>
        /// The project dialogs read the project under "Object1".
        /// </summary>
        private async Task ShowProjectDialogAsync(string dialog_view_name)
        {
            if (Project == null) return;
            await LANROTODialog.Instace.PrismDialogLogic.ShowDialog(dialog_view_name, CancellationToken.None, new DialogParameters { { "Object1", Project } });
        }

        /// <summary>
        /// Disposes the tab views' view models and empties the tab region.
        /// </summary>
        public void Dispose()
        {
            if (RegionManager == null || !RegionManager.Regions.ContainsRegionWithName(tab_region)) return;
            IRegion region = RegionManager.Regions[tab_region];
            foreach (object view in region.Views.ToArray())
            {
                ((view as FrameworkElement)?.DataContext as IDisposable)?.Dispose();
                region.Remove(view);
            }
        }
    }
}
