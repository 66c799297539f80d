/*
 * Drives the project hours table by mirroring the model's CommonProject collection as ProjectEx
 * wrappers in ProjectsCollection. Each wrapper gets its GIP user loaded and the current filters
 * applied before it is added. On first navigation it creates the model, shares its FilterManager
 * and subscribes to the model's collection, so the model's Reset and Adds rebuild the table.
 * Filter edits are debounced by 300 ms through a timer interrupter, and then every wrapper is
 * filtered again. A one-slot semaphore lets only one collection change be applied at a time, and
 * TableLoading marks loads and refilter passes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using ClientAnalyticsProjectHours.CommonItems;
using ClientAnalyticsProjectHours.Models;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using Extensions;
using Extensions.CommonTypes.ProjectType;
using Prism.Regions;

#pragma warning disable 1591

namespace ClientAnalyticsProjectHours.ViewModels
{
    public class ProjectHoursViewModel: DefaultBase
    {
        public ObservableCollection<ProjectEx> ProjectsCollection { get; set; }

        private ProjectHoursModel model;
        internal ProjectHoursModel Model
        {
            get => model;
            set
            {
                // Setting the same instance again raises no PropertyChanged.
                if (Equals(value, model)) return;
                model = value;
                RaisePropertyChanged();
            }
        }
        /// <summary>
        /// Initial and maximum count are both 1, so it works as an async lock around
        /// Projects_CollectionChanged.
        /// </summary>
        private readonly SemaphoreSlim update_semaphore_slim;

        private FilterManager filtration;

        public FilterManager Filtration
        {
            get => filtration;
            set => SetProperty(ref filtration, value);
        }

        private bool table_loading;

        public bool TableLoading
        {
            get => table_loading;
            set => SetProperty(ref table_loading, value);
        }

        public SyncCommand FilteringCommand { get; }

        public SyncCommand<IEnumerable<DataGridCellInfo>> CellSelectionChangedCommand { get; }

        private readonly ITimerActionInterrupter filter_interrupter;


        public IAsyncCommand ReloadTableCommand { get; }

        public SyncCommand ClearAllFilterCommand { get; }

        public SyncCommand<string> CheckSortingMemberPathCommand { get; }

        public ProjectHoursViewModel()
        {
            ProjectsCollection = new ObservableCollection<ProjectEx>();
            update_semaphore_slim = new SemaphoreSlim(1, 1);
            // Each StartOrRestartTimer call pushes FilterTimerElapsed another 300 ms out, so a
            // burst of filter edits leads to a single refilter pass.
            filter_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(FilterTimerElapsed, TimeSpan.FromMilliseconds(300));
            // The command only restarts the debounce timer and does no filtering itself.
            FilteringCommand = new SyncCommand(filter_interrupter.StartOrRestartTimer);
            CellSelectionChangedCommand = new SyncCommand<IEnumerable<DataGridCellInfo>>(CellSelectionChanged);
            ReloadTableCommand = new AsyncCommand(ReloadTableExecuteAsync);
            ClearAllFilterCommand = new SyncCommand(ClearAllFilters);
            CheckSortingMemberPathCommand = new SyncCommand<string>(CheckSortingMemberPath);
        }
        /// <summary>
        /// "AbsRadioButton" passes true and "PrcRadioButton" passes false to every wrapper's
        /// SetSortMemberPath, and any other name changes nothing.
        /// </summary>
        private void CheckSortingMemberPath(string button_name)
        {
            switch (button_name)
            {
                case "AbsRadioButton":
                    foreach (var project_ex in ProjectsCollection)
                    {
                        project_ex.SetSortMemberPath(true);
                    }
                    break;
                case "PrcRadioButton":
                    foreach (var project_ex in ProjectsCollection)
                    {
                        project_ex.SetSortMemberPath(false);
                    }
                    break;
            }
        }

        private void ClearAllFilters()
        {
            Filtration.ClearAllFilters();
            // The cleared filters are reapplied through the same debounced pass as ordinary filter
            // edits.
            filter_interrupter.StartOrRestartTimer();
        }

        private void CellSelectionChanged(IEnumerable<DataGridCellInfo> cells)
        {
            // DataGridCellInfo is a struct, so FirstOrDefault on an empty selection yields a
            // default value with null Column and Item, which the check below rejects.
            if(cells == null)
                return;
            var first = cells.FirstOrDefault();
            if(first.Column == null || first.Item == null)
                return;
            // Only the first selected cell counts. DisplayIndex follows the current visual column
            // order, so display index 2 opens the private view and index 0 opens the project.
            if (first.Column.DisplayIndex == 2 && first.Item is ProjectEx project)
            {
                project.OpenPrivate();
            }
            if (first.Column.DisplayIndex == 0 && first.Item is ProjectEx projectEx)
            {                
                projectEx.OpenProject();
            }
        }

        /// <summary>
        /// This reuses the Model created by InitializeAsync and rebuilds the table through the same
        /// Reset and Add events.
        /// </summary>
        private async Task ReloadTableAsync()
        {
            TableLoading = true;
            await Model.InitializeAsync();
            LoadSettings();
            // The Add handlers are async void and await a user lookup, so some wrappers can still
            // arrive after TableLoading goes false.
            TableLoading = false;
        }
        private async Task InitializeAsync()
        {
            TableLoading = true;

            Model = new ProjectHoursModel();
            Filtration = Model.Filtration;
            // The handler is subscribed before the first load, so the initial Adds are already
            // mirrored.
            Model.Projects.CollectionChanged +=Projects_CollectionChanged;
            
            await Model.InitializeAsync();
            LoadSettings();

            TableLoading = false;
        }
        private async void Projects_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Each Add or Replace awaits a user lookup. Without the lock, a Reset could clear the
            // table while another handler is still waiting and adds its wrapper afterwards.
            await update_semaphore_slim.WaitAsync();
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        // Only NewItems[0] is handled. The model adds projects one by one, so each
                        // of its Add events carries a single item.
                        if (e.NewItems[0] is CommonProject common_project)
                        {
                            var project_ex = new ProjectEx(common_project);
                            // The GIP user is fetched before filtering and adding, so the wrapper
                            // enters the table complete.
                            project_ex.UserGip = await Model.general_info_logic.GetUserByIdAsync(project_ex.Project.IdUserGIP, CancellationToken.None);
                            Filtration.FilterProject(project_ex);
                            ProjectsCollection.Add(project_ex);
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        if (e.OldItems[0] is CommonProject common_project1)
                        {
                            // Wrappers are matched by project Id. SingleOrDefault throws if two
                            // wrappers share an Id.
                            var existing_project = ProjectsCollection.SingleOrDefault(ex => ex.Project.Id == common_project1.Id);
                            if (existing_project != null)
                            {
                                ProjectsCollection.Remove(existing_project);
                            }

                        }
                        break;
                    // The old wrapper is found by the new item's Id and replaced by a fresh
                    // wrapper appended at the end, so its position is not kept.
                    case NotifyCollectionChangedAction.Replace:
                        if (e.NewItems[0] is CommonProject common_project2)
                        {
                            var existing_project = ProjectsCollection.SingleOrDefault(ex => ex.Project.Id == common_project2.Id);
                            if (existing_project != null)
                            {
                                ProjectsCollection.Remove(existing_project);
                            }

                            var project_ex = new ProjectEx(common_project2);
                            project_ex.UserGip = await Model.general_info_logic.GetUserByIdAsync(project_ex.Project.IdUserGIP, CancellationToken.None);
                            Filtration.FilterProject(project_ex);
                            ProjectsCollection.Add(project_ex);
                        }

                        break;
                    // A move leaves the order in ProjectsCollection unchanged.
                    case NotifyCollectionChangedAction.Move:
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        ProjectsCollection.Clear();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            finally
            {
                // Releasing in finally keeps a failed user lookup from holding the lock and
                // blocking later changes.
                update_semaphore_slim.Release();
            }
        }



        private void LoadSettings()
        {
        
            
        }

        private void FilterTimerElapsed()
        {
            // The timer is stopped so the pass runs once per burst instead of repeating.
            filter_interrupter.StopTimer();
            TableLoading = true;
            foreach (var project_ex in ProjectsCollection)            
                Filtration.FilterProject(project_ex);            
            // This runs once, after every wrapper has been filtered.
            Filtration.CheckThreeState();
            TableLoading = false;
        }
        public override void OnNavigatedTo(NavigationContext navigation_context)
        {           
            // Model is null only until the first initialization starts, so later navigations keep
            // the loaded table. The task is not awaited, so navigation goes on at once.
            if (Model == null)
            {
                GeneralClass.ForgetSafely(InitializeAsync());                
            }
            base.OnNavigatedTo(navigation_context);
        }

        /// <summary>
        /// The command parameter is ignored.
        /// </summary>
        private async Task ReloadTableExecuteAsync(object _)
        {
            await ReloadTableAsync();
        }
    }
}
