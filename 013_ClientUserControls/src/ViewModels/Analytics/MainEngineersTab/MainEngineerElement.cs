/*
 * Holds one engineer and the projects fetched for that user's Id, exposed through a sorted view
 * for binding. The constructor builds an empty collection and a live-sorted ListCollectionView
 * over it. LoadDataAsync then fills the collection through that view, one fully loaded project
 * element at a time. OpenPrivateCommand passes the same Id to the navigation logic.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.Analytics.MainEngineersTab
{
    public class MainEngineerElement : BindableBase
    {
        CommonUser main_engineer;
        public CommonUser MainEngineer
        {
            get => main_engineer;
            set
            {
                main_engineer = value;
                RaisePropertyChanged();
            }
        }

        string main_engineer_name;
        public string MainEngineerName
        {
            get => main_engineer_name;
            set
            {
                main_engineer_name = value;
                RaisePropertyChanged();
            }
        }

        ObservableCollection<MainEngineerProjectElement> engineer_projects_list;
        /// <summary>
        /// Not public; items reach it only through ProjectsList, which wraps this same collection.
        /// </summary>
        ObservableCollection<MainEngineerProjectElement> EngineerProjectsList
        {
            get => engineer_projects_list;
            set
            {
                engineer_projects_list = value;
                RaisePropertyChanged();
            }
        }

        readonly IProjectByGipLogic project_by_gip_logic;

        ListCollectionView projects_list;
        public ListCollectionView ProjectsList
        {
            get => projects_list;
            set
            {
                projects_list = value;
                RaisePropertyChanged();
            }
        }
        Visibility visibility;
        public Visibility Visibility
        {
            get => visibility;
            set
            {
                visibility = value;
                RaisePropertyChanged();
            }
        }
        public ClientCommand.SyncCommand OpenPrivateCommand { get; }

        public MainEngineerElement(CommonUser engineer, IProjectByGipLogic logic)
        {
            project_by_gip_logic = logic;
            MainEngineer = engineer;
            // Copied once, so assigning MainEngineer later leaves MainEngineerName unchanged;
            // engineer must not be null here.
            MainEngineerName = MainEngineer.FullName;

            EngineerProjectsList = new ObservableCollection<MainEngineerProjectElement>();
            ProjectsList = new ListCollectionView(EngineerProjectsList);
            // Sorts by NotificationsAmount, highest first, then by ProjectName, also descending.
            ProjectsList.SortDescriptions.Add(new SortDescription("NotificationsAmount", ListSortDirection.Descending));
            ProjectsList.SortDescriptions.Add(new SortDescription("ProjectName", ListSortDirection.Descending));
            // With live sorting on and both properties listed, an item is moved again when it
            // reports a change to either one, not only when it is added.
            ProjectsList.IsLiveSorting = true;
            ProjectsList.LiveSortingProperties.Add("NotificationsAmount");
            ProjectsList.LiveSortingProperties.Add("ProjectName");

            OpenPrivateCommand = new ClientCommand.SyncCommand(OpenPrivate);
        }

        /// <summary>
        /// Nothing clears the collection first, so each call appends the returned projects; a null
        /// result leaves the list as it is.
        /// </summary>
        public async Task LoadDataAsync()
        {
            CommonProjectByGipInfo[] default_projects = await project_by_gip_logic.GetProjectInfoByGipIdAsync(MainEngineer.Id, System.Threading.CancellationToken.None);
            if (default_projects == null)
            {
                return;
            }
            foreach (CommonProjectByGipInfo project in default_projects)
            {
                MainEngineerProjectElement main_engineer_project = new MainEngineerProjectElement(project, this.project_by_gip_logic);
                // Each project finishes loading before it is added, so items appear one at a time
                // in the order returned, each with its data in place.
                await main_engineer_project.LoadDataAsync();
                // AddNewItem puts the element into the underlying collection, and CommitNew ends
                // that add so the view sorts it into place.
                ProjectsList.AddNewItem(main_engineer_project);
                ProjectsList.CommitNew();
            }
        }

        void OpenPrivate()
        {
            ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenPrivate(MainEngineer.Id);
        }
    }
}
