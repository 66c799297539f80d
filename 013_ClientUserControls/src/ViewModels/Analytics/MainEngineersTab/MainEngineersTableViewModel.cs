/*
 * Builds and maintains a table of chief engineers, each with their projects, along with
 * user-selected filters, per-engineer sorting and Excel export. InitializeAsync fetches the
 * engineers and creates the filter sets. It then restores saved filter state, adds one element per
 * engineer to a name-sorted view, and loads project data for visible engineers. After that it
 * subscribes to project-update events. Each event runs UpdateAsync under a semaphore: the project
 * moves to its current engineer, the engineer list is reconciled with the server, and the
 * engineer-name filter is refreshed. Filter commands re-run CheckFilter over every engineer and
 * persist the state through the local settings logic.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Forms;
using ClientCommand;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using ClientLogic;
using ClientUserControls.Helpers;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using Prism.Regions;

namespace ClientUserControls.ViewModels.Analytics.MainEngineersTab
{
    /// <summary>
    /// Keeps one MainEngineerElement per engineer in EngineersList and exposes it through the
    /// MainEngineersList view, so the two always refer to the same collection.
    /// </summary>
    public class MainEngineersTableViewModel: DefaultBase
    {
        /// <summary>
        /// Source collection behind MainEngineersList; the code casts
        /// MainEngineersList.SourceCollection back to this type to run LINQ over it.
        /// </summary>
        private ObservableCollection<MainEngineerElement> engineers_list;
        private readonly IProjectByGipLogic project_by_gip_logic;
        private ObservableCollection<Filter> filters_list;
        private ObservableCollection<Filter> sorting_list;
        private ILocalSettingsLogic local_settings_logic;
        /// <summary>
        /// Settings object returned by LoadSavedFilters; it stays null until then, and SaveFilters
        /// does nothing while it is null.
        /// </summary>
        private AnallyticsByGipSettings anallytics_by_gip_settings;
        /// <summary>
        /// Parent filter whose sub-filters hold one entry per engineer full name; a selected
        /// sub-filter hides the engineer with that name.
        /// </summary>
        private Filter gip_filter;
        private ListCollectionView main_engineers_list;
        private bool can_transfer;
        /// <summary>
        /// Task of the first load, kept so OnNavigatedTo can tell whether loading has started and
        /// whether it faulted.
        /// </summary>
        private Task initialize_task;

        private ObservableCollection<MainEngineerElement> EngineersList
        {
            get => engineers_list;
            set
            {
                engineers_list = value;
                RaisePropertyChanged(nameof(EngineersList));
            }
        }

        /// <summary>
        /// Width of the whole virtual desktop across all monitors, read once when the type is first
        /// used.
        /// </summary>
        public static double ScreenWidth { get; } = SystemParameters.VirtualScreenWidth;
        
        public ObservableCollection<Filter> FiltersList
        {
            get => filters_list;
            set
            {
                filters_list = value;
                RaisePropertyChanged(nameof(FiltersList));
            }
        }

        public ObservableCollection<Filter> SortingList
        {
            get => sorting_list;
            set
            {
                sorting_list = value;
                RaisePropertyChanged(nameof(SortingList));
            }
        }

        public Filter GIPFilter
        {
            get => gip_filter;
            set
            {
                gip_filter = value;
                RaisePropertyChanged(nameof(GIPFilter));
            }
        }

        public ListCollectionView MainEngineersList
        {
            get => main_engineers_list;
            set
            {
                main_engineers_list = value;
                RaisePropertyChanged(nameof(MainEngineersList));
            }
        }

        /// <summary>
        /// False while InitializeAsync is running; TransferDataAsync shows a wait message instead
        /// of exporting while it is false.
        /// </summary>
        public bool CanTransfer
        {
            get => can_transfer;
            set
            {
                can_transfer = value;
                RaisePropertyChanged(nameof(CanTransfer));
            }
        }

        public SyncCommand SortingCommand { get; }

        public SyncCommand FilterCommand { get; }

        public SyncCommand ShowAllGipCommand { get; }

        public SyncCommand ClearFiltersCommand { get; }

        /// <summary>
        /// Takes the engineer's user Id and hides that engineer through the engineer-name filter.
        /// </summary>
        public SyncCommand<int> HideEngineerCommand { get; }

        public IAsyncCommand TransferDataToExcelCommand { get; }

        /// <summary>
        /// Initial count of 1 makes this a mutex, so project updates run one at a time.
        /// </summary>
        private readonly SemaphoreSlim update_semaphore_slim = new SemaphoreSlim(1);

        public MainEngineersTableViewModel()
        {
            EngineersList = new ObservableCollection<MainEngineerElement>();
            // The view wraps EngineersList directly, so adding through the view also adds to
            // EngineersList.
            MainEngineersList = new ListCollectionView(EngineersList);
            MainEngineersList.SortDescriptions.Add(new SortDescription(nameof(MainEngineerElement.MainEngineerName), ListSortDirection.Ascending));
            // Live sorting by name moves an engineer to the right position when its name changes
            // after it was added, not only on insert.
            MainEngineersList.IsLiveSorting = true;
            MainEngineersList.LiveSortingProperties.Add(nameof(MainEngineerElement.MainEngineerName));

            project_by_gip_logic = CoreLogicFactory.Instance.ProjectByGipLogic;
            FiltersList = new ObservableCollection<Filter>();
            SortingList = new ObservableCollection<Filter>();
            local_settings_logic = LANROTOGeneral.Instace.LocalSettingsLogic;
            SortingCommand = new SyncCommand(CheckSorting);
            FilterCommand = new SyncCommand(CheckFilters);
            ShowAllGipCommand = new SyncCommand(MadeAllGipVisible);
            ClearFiltersCommand = new SyncCommand(ClearFilters);
            HideEngineerCommand = new SyncCommand<int>(HideEngineer);
            TransferDataToExcelCommand = new AsyncCommand(TransferDataToExcel, null);
        }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // Loads only on the first visit; later navigations keep the populated table and its
            // event subscription. A first load that failed before adding anything is run again.
            if (initialize_task == null || (initialize_task.IsFaulted && FiltersList.Count == 0 && EngineersList.Count == 0))
            {
                // Not awaited here; the stored task lets a later navigation see IsFaulted and
                // decide whether to retry.
                initialize_task = InitializeAsync();
                GeneralClass.ForgetSafely(initialize_task);
            }
        }

        private async Task InitializeAsync()
        {
            // Blocks export until the table is filled; it is set back to true only if the whole
            // method completes.
            CanTransfer = false;
            var common_users = await project_by_gip_logic.GetUsersGipAsync(CancellationToken.None);
            // SetFilters must run before LoadSavedFilters, which compares saved list counts
            // against these default lists and needs GIPFilter to exist. It also runs before
            // CheckGipVisibility, which reads GIPFilter.
            SetFilters(common_users);
            LoadSavedFilters();
            foreach (var common_user in common_users)
            {
                var engineer_element = new MainEngineerElement(common_user, project_by_gip_logic);
                // Visibility is set before the element enters the view, so an engineer hidden by a
                // saved filter never appears.
                CheckGipVisibility(engineer_element);
                // AddNewItem adds the element to EngineersList, and CommitNew ends the add
                // transaction so the sorted view places it by name.
                MainEngineersList.AddNewItem(engineer_element);
                MainEngineersList.CommitNew();
            }
            // A restored GIPFilter may hold names of engineers who are no longer returned, or lack
            // new ones; this brings its sub-filters in line with the loaded engineers.
            UpdateGipVisibilityFilter();
            // Only visible engineers load their projects now. Hidden ones load later in
            // CheckFilter, once they become visible with an empty project list.
            foreach (MainEngineerElement main_engineer_element in MainEngineersList.SourceCollection)
            {
                if (main_engineer_element.Visibility == Visibility.Visible)
                {
                    await main_engineer_element.LoadDataAsync();
                    CheckFilter(main_engineer_element);
                }
            }
            // Subscribing last means update events never act on a half-filled table. If loading
            // throws earlier, no subscription is made.
            project_by_gip_logic.OnUpdateProject += Project_by_gip_logic_OnUpdateProject;
            CanTransfer = true;
        }

        private void Project_by_gip_logic_OnUpdateProject(object sender, CommonEventArgs<int> e)
        {
            // The event carries a project Id; the update runs without being awaited, and the
            // semaphore inside UpdateAsync orders overlapping events.
            GeneralClass.ForgetSafely(UpdateAsync(e.UserObject));
        }

        private async Task UpdateAsync(int project_id)
        {
            // Serializes updates so two events cannot interleave their remove and add steps on the
            // shared project and engineer collections.
            await update_semaphore_slim.WaitAsync();
            try
            {
                var new_project = await project_by_gip_logic.GetProjectInfoByIdProjectAsync(project_id, CancellationToken.None);
                var new_project_element = new MainEngineerProjectElement(new_project, project_by_gip_logic);
                await new_project_element.LoadDataAsync();

                //Удаление объекта из старого гипа
                var main_engineer_element = ((ObservableCollection<MainEngineerElement>) MainEngineersList.SourceCollection).FirstOrDefault(element => ((ObservableCollection<MainEngineerProjectElement>) element.ProjectsList.SourceCollection).Any(project_element => project_element.Project.Id == project_id));
                var old_project_element = main_engineer_element == null ? null : ((ObservableCollection<MainEngineerProjectElement>) main_engineer_element.ProjectsList.SourceCollection).FirstOrDefault(element => element.Project.Id == project_id);
                main_engineer_element?.ProjectsList.Remove(old_project_element);

                //Добавляем объект в нового гипа
                var updated_engineer = ((ObservableCollection<MainEngineerElement>) MainEngineersList.SourceCollection).FirstOrDefault(element => element.MainEngineer.Id == new_project.IdUserGIP);
                // Adds the fresh element to the engineer whose Id equals the project's IdUserGIP.
                // If no such engineer is loaded, the project is not shown under anyone.
                updated_engineer?.ProjectsList.AddNewItem(new_project_element);
                updated_engineer?.ProjectsList.CommitNew();
                if (updated_engineer != null) CheckFilter(updated_engineer);
                // Reconciles the engineer list with the server first, so UpdateGipFilter then sees
                // the final set of names.
                await UpdateEngineersAsync();
                UpdateGipFilter();
            }
            finally
            {
                update_semaphore_slim.Release();
            }
            
        }

        /// <summary>
        /// Removes sub-filters whose name matches no loaded engineer, then adds one sub-filter for
        /// each engineer name not yet present. Matching is by full name, so two engineers with the
        /// same name share one sub-filter.
        /// </summary>
        private void UpdateGipVisibilityFilter()
        {
            // Stale entries are gathered first and removed in a second loop, because removing from
            // an ObservableCollection while enumerating it would throw.
            var old_users = new List<Filter>();
            foreach (var filter in GIPFilter.CollectionForSubFilters)
            {
                var check = ((ObservableCollection<MainEngineerElement>) MainEngineersList.SourceCollection).Any(element => element.MainEngineer.FullName == filter.Name);
                if (!check)
                {
                    old_users.Add(filter);
                }
            }

            foreach (var f in old_users)
            {
                GIPFilter.CollectionForSubFilters.Remove(f);
            }

            foreach (var engineer_element in ((ObservableCollection<MainEngineerElement>) MainEngineersList.SourceCollection).Select(element => element.MainEngineer))
            {
                var check = GIPFilter.CollectionForSubFilters.All(filter => filter.Name != engineer_element.FullName);
                if (check)
                {
                    GIPFilter.CollectionForSubFilters.Add(new Filter() {Name = engineer_element.FullName});
                }
            }
        }

        /// <summary>
        /// Creates the default filter sets. The name strings act as keys: CheckFilter looks up the
        /// two FiltersList entries by name, and CheckSorting switches on the five SortingList
        /// names.
        /// </summary>
        private void SetFilters(CommonUser[] common_users)
        {
            ObservableCollection<Filter> collection_for_sub_filters = new ObservableCollection<Filter>();
            foreach (var common_user in common_users)
            {
                collection_for_sub_filters.Add(new Filter(){ Name = common_user.FullName});
            }
            // The sub-filters are copied into a new collection, one per user in server order.
            GIPFilter = new Filter() {Name = "Скрыть ГИПа", CollectionForSubFilters = new ObservableCollection<Filter>(collection_for_sub_filters)};
            FiltersList.Add(new Filter(){ Name = "Скрыть с просрочкой"});
            FiltersList.Add(new Filter(){ Name = "Скрыть без просрочки"});
            SortingList.Add(new Filter() { Name = "По проектам"});
            SortingList.Add(new Filter() { Name = "По просрочке"});
            SortingList.Add(new Filter() { Name = "По дате сдачи"});
            SortingList.Add(new Filter() { Name = "По количеству примечаний"});
            SortingList.Add(new Filter() { Name = "По количеству уведомлений"});
        }

        /// <summary>
        /// Same reconciliation as UpdateGipVisibilityFilter, run after an update. Snapshot lists of
        /// names are built first so the live sub-filter collection can be changed inside the loops.
        /// </summary>
        private void UpdateGipFilter()
        {
            var users = ((ObservableCollection<MainEngineerElement>)MainEngineersList.SourceCollection).Select(element => element.MainEngineer.FullName).ToList(); 
            var new_users_filter = GIPFilter.CollectionForSubFilters.Select(element => element.Name).ToList();
            foreach (var user_name in new_users_filter)
            {
                var flag = users.All(user => user != user_name);
                if (flag)
                {
                    GIPFilter.CollectionForSubFilters.Remove(GIPFilter.CollectionForSubFilters.First(filter => filter.Name == user_name));
                }
            }

            foreach (var user_name in users)
            {
                var flag = new_users_filter.All(user => user != user_name);
                if (flag)
                {
                    GIPFilter.CollectionForSubFilters.Add(new Filter(){ Name = user_name});
                }
            }
        }

        private void LoadSavedFilters()
        {
            anallytics_by_gip_settings = local_settings_logic.GetState<AnallyticsByGipSettings>(typeof(AnallyticsByGipSettings));
            // Missing lists in the stored settings become empty, so the Count checks below and
            // SaveFilters can rely on non-null lists.
            if (anallytics_by_gip_settings.Filters == null) anallytics_by_gip_settings.Filters = new List<object>();
            if (anallytics_by_gip_settings.Sorting == null) anallytics_by_gip_settings.Sorting = new List<object>();
            if (anallytics_by_gip_settings.Filters.Count > 0)
            {
                // Saved entries replace the defaults only when the counts match (two filters, five
                // sortings), which restores their IsSelected and Changed states.
                if (FiltersList.Count == anallytics_by_gip_settings.Filters.Count)
                {
                    FiltersList.Clear();
                    foreach (var filter in anallytics_by_gip_settings.Filters)
                        FiltersList.Add(filter as Filter);
                }
            }

            if (anallytics_by_gip_settings.Sorting.Count > 0)
            {
                if (SortingList.Count == anallytics_by_gip_settings.Sorting.Count)
                {
                    SortingList.Clear();
                    foreach (var sorting in anallytics_by_gip_settings.Sorting)
                        SortingList.Add(sorting as Filter);
                }
            }

            // The saved engineer filter is used only if it is a Filter with as many sub-filters as
            // the current one. For example, a filter saved with 4 names is ignored when the server
            // now returns 5 engineers.
            if (anallytics_by_gip_settings.GipFilter != null)
                if (!(!(anallytics_by_gip_settings.GipFilter is Filter filter) ||
                      filter.CollectionForSubFilters.Count != GIPFilter.CollectionForSubFilters.Count))
                    GIPFilter = anallytics_by_gip_settings.GipFilter as Filter;
        }

        /// <summary>
        /// Sets each project's visibility from the two overdue filters, then applies the
        /// engineer-name filter. An engineer that is visible with an empty project view starts
        /// loading its data without being awaited.
        /// </summary>
        private void CheckFilter(MainEngineerElement engineer)
        {
            foreach (var project in engineer.ProjectsList.SourceCollection)
            {
                if (project is MainEngineerProjectElement project_element)
                {
                    // A stage counts as overdue when fewer than 8 whole days remain and its
                    // documentation has not been sent. Example: an end date 5 days from today
                    // gives 5 < 8, so the project is hidden while this filter is selected.
                    // Stages with no end date are skipped.
                    var flag_with_overdue = FiltersList.First(filter => filter.Name == "Скрыть с просрочкой").IsSelected &&
                        project_element.Stages.Where(element => element.EndDate.HasValue).Any(element =>
                        {
                            // TotalDays is truncated toward zero by the cast, so 2.7 days becomes
                            // 2, and an end date already past gives a negative number that counts
                            // as fewer than 8.
                            var difference = (int) (element.EndDate.Value - DateTime.Today).TotalDays;
                            return difference < 8 && !element.DocumentationSent;
                        });
                    var flag_without_overdue = FiltersList.First(filter => filter.Name == "Скрыть без просрочки").IsSelected &&
                        project_element.Stages.Where(element => element.EndDate.HasValue).Any(element =>
                        {
                            var difference = (int) (element.EndDate.Value - DateTime.Today).TotalDays;
                            // A stage exactly 8 days away with documentation not sent meets
                            // neither condition, so neither overdue filter hides it on account of
                            // that stage.
                            return difference > 8 || element.DocumentationSent;
                        });
                    // The project is shown only when neither selected filter matched; with both
                    // filters unselected, every project is visible.
                    project_element.ElementVisibility = !flag_with_overdue && !flag_without_overdue ? Visibility.Visible : Visibility.Collapsed;
                }
            }

            CheckGipVisibility(engineer);
            // Covers engineers skipped during initialization because they were hidden; their
            // projects load the first time they are shown.
            if (engineer.Visibility == Visibility.Visible && engineer.ProjectsList.Count == 0) GeneralClass.ForgetSafely(engineer.LoadDataAsync());
        }

        /// <summary>
        /// An engineer with no sub-filter of the same full name stays visible; otherwise the
        /// sub-filter's IsSelected decides.
        /// </summary>
        private void CheckGipVisibility(MainEngineerElement engineer)
        {
            Filter filter = null;
            foreach (var gip_filter in GIPFilter.CollectionForSubFilters)
            {
                if (gip_filter.Name == engineer.MainEngineer.FullName)
                {
                    filter = gip_filter;
                    break;
                }
            }

            if (filter == null)
            {
                engineer.Visibility = Visibility.Visible;
                return;
            }
            engineer.Visibility = filter.IsSelected ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Each sort entry acts as a button: a selected entry applies its ordering to every
        /// engineer's project view, flips its Changed flag so the next press reverses the
        /// direction, and is then deselected.
        /// </summary>
        private void CheckSorting()
        {
            foreach (var filter in SortingList)
            {
                if (filter.IsSelected)
                {
                    // Clears the icons on all entries, so only the entry just applied shows a
                    // direction.
                    foreach (var element in SortingList)
                    {
                        element.IconType = IconType.None;
                    }

                    foreach (MainEngineerElement engineer in ((ObservableCollection<MainEngineerElement>) MainEngineersList.SourceCollection).Where(element => element != null && element.ProjectsList != null && element.ProjectsList.Count > 0))
                    {
                        // Pending edit or add transactions are committed first, because
                        // ListCollectionView does not allow its sort to change during one.
                        if (engineer.ProjectsList.IsEditingItem) engineer.ProjectsList.CommitEdit();
                        if (engineer.ProjectsList.IsAddingNew) engineer.ProjectsList.CommitNew();

                        // In every case GitGraph goes with ascending order and GitCompare with
                        // descending. For the date, project and overdue sorts, Changed true means
                        // ascending; for the notes and notification counts, Changed true means
                        // descending.
                        switch (filter.Name)
                        {
                            case "По дате сдачи":
                                if (filter.Changed)
                                {
                                    // Orders projects by GetMaxDate, earliest first.
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => element.GetMaxDate().CompareTo(projectElement.GetMaxDate()));
                                    filter.IconType = IconType.GitGraph;
                                }
                                else
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => projectElement.GetMaxDate().CompareTo(element.GetMaxDate()));
                                    filter.IconType = IconType.GitCompare;
                                }
                                break;
                            case "По количеству примечаний":
                                if (filter.Changed)
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => projectElement.Notes.Count.CompareTo(element.Notes.Count));
                                    filter.IconType = IconType.GitCompare;
                                }
                                else
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => element.Notes.Count.CompareTo(projectElement.Notes.Count));
                                    filter.IconType = IconType.GitGraph;
                                }
                                break;
                            case "По количеству уведомлений":
                                if (filter.Changed)
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => projectElement.Notifications.Count.CompareTo(element.Notifications.Count));
                                    filter.IconType = IconType.GitCompare;
                                }
                                else
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => element.Notifications.Count.CompareTo(projectElement.Notifications.Count));
                                    filter.IconType = IconType.GitGraph;
                                }
                                break;
                            case "По проектам":
                                if (filter.Changed)
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => string.Compare(element.Project.ShortName, projectElement.Project.ShortName, StringComparison.OrdinalIgnoreCase));
                                    filter.IconType = IconType.GitGraph;
                                }
                                else
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => string.Compare(projectElement.Project.ShortName, element.Project.ShortName, StringComparison.OrdinalIgnoreCase));
                                    filter.IconType = IconType.GitCompare;
                                }
                                break;
                            case "По просрочке":
                                if (filter.Changed)
                                {
                                    // Orders projects by GetDaysLeft, fewest days first.
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => element.GetDaysLeft().CompareTo(projectElement.GetDaysLeft()));
                                    filter.IconType = IconType.GitGraph;
                                }
                                else
                                {
                                    engineer.ProjectsList.CustomSort = Comparer<MainEngineerProjectElement>.Create((element, projectElement) => projectElement.GetDaysLeft().CompareTo(element.GetDaysLeft()));
                                    filter.IconType = IconType.GitCompare;
                                }
                                break;
                        }
                    }
                    // Only the entry that was applied is flipped, so each sort remembers its own
                    // next direction.
                    filter.Changed = !filter.Changed;
                    filter.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// Deselects only the two overdue filters; engineer-name selections are kept. The result is
        /// then re-applied to every engineer and saved.
        /// </summary>
        private void ClearFilters()
        {
            foreach (var filter in FiltersList)
            {
                filter.IsSelected = false;
            }

            foreach (var engineer_element in MainEngineersList.SourceCollection)
            {
                CheckFilter((MainEngineerElement) engineer_element);
            }
            SaveFilters();
        }

        /// <summary>
        /// Deselects every engineer-name sub-filter, re-applies all filters so hidden engineers
        /// reappear and load, then saves.
        /// </summary>
        private void MadeAllGipVisible()
        {
            if (GIPFilter == null) return;
            foreach (var filter in GIPFilter.CollectionForSubFilters)
            {
                filter.IsSelected = false;
            }

            foreach (var engineer_element in MainEngineersList.SourceCollection)
            {
                CheckFilter((MainEngineerElement) engineer_element);
            }
            SaveFilters();
        }

        /// <summary>
        /// Writes the current filter, sorting and engineer-name state into the settings object from
        /// LoadSavedFilters and persists it through the local settings logic.
        /// </summary>
        private void SaveFilters()
        {
            if (anallytics_by_gip_settings == null) return;
            // New lists are created each time, but they hold the same Filter objects the view
            // model keeps changing.
            anallytics_by_gip_settings.Filters = new List<object>(FiltersList);
            anallytics_by_gip_settings.Sorting = new List<object>(SortingList);
            anallytics_by_gip_settings.GipFilter = GIPFilter;
            local_settings_logic.SaveState(anallytics_by_gip_settings);
        }

        /// <summary>
        /// Matches engineers by Id: those the server no longer returns are removed from the view,
        /// and new ones are created, loaded, added and filtered.
        /// </summary>
        private async Task UpdateEngineersAsync()
        {
            var fresh_user_list = (await project_by_gip_logic.GetUsersGipAsync(CancellationToken.None)).ToList();
            var old_user_list = ((ObservableCollection<MainEngineerElement>)MainEngineersList.SourceCollection).Select(element => element.MainEngineer).ToList();
            foreach (var common_user in old_user_list)
            {
                // old_user_list is a snapshot, so removing from the view inside this loop does not
                // disturb the enumeration.
                var check = fresh_user_list.All(user => user.Id != common_user.Id);
                if (check)
                {
                    MainEngineerElement deleted = ((ObservableCollection<MainEngineerElement>) MainEngineersList.SourceCollection).FirstOrDefault(element => element.MainEngineer.Id == common_user.Id);
                    MainEngineersList.Remove(deleted);
                }
            }

            foreach (var common_user in fresh_user_list)
            {
                var check = old_user_list.All(user => user.Id != common_user.Id);
                if (check)
                {
                    var new_engineer = new MainEngineerElement(common_user, project_by_gip_logic);
                    // New engineers load their projects before being added, so they appear with
                    // data.
                    await new_engineer.LoadDataAsync();
                    MainEngineersList.AddNewItem(new_engineer);
                    MainEngineersList.CommitNew();
                    CheckFilter(new_engineer);
                }
            }
        }

        /// <summary>
        /// Exports the table to a folder chosen by the user. A cancelled dialog exports nothing,
        /// and DirectoryNotFoundException is shown as a warning dialog rather than thrown.
        /// </summary>
        private async Task TransferDataAsync()
        {
            if (CanTransfer)
            {
                var fb_dialog = new FolderBrowserDialog();
                var directory = string.Empty;
                DialogResult result = fb_dialog.ShowDialog();
                if (result == DialogResult.OK)
                {
                    // A path separator is appended because the helper receives a directory prefix
                    // rather than a folder path.
                    directory = fb_dialog.SelectedPath + "\\";
                    try
                    {
                        await DataToExcelHelper.CreateExcelFromByGipTableAsync(MainEngineersList, directory);
                    }
                    catch (DirectoryNotFoundException e)
                    {
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title: "Предупреждение", accept_button: "Ок", close_on_outside_click: true);
                    }
                }
                return;
            }
            // Reached only while CanTransfer is false, that is, while InitializeAsync is still
            // running or has not finished.
            await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Дождитесь окончания загрузки таблицы", CancellationToken.None, title: "Внимание", accept_button: "Ок", close_on_outside_click: true);
        }

        /// <summary>
        /// Re-applies the current overdue and engineer-name filters to every engineer after a
        /// filter checkbox changes, then persists the state.
        /// </summary>
        private void CheckFilters()
        {
            foreach (MainEngineerElement engineer_element in MainEngineersList.SourceCollection)
            {
                CheckFilter(engineer_element);
            }
            SaveFilters();
        }

        /// <summary>
        /// Collapses the engineer immediately and selects the matching sub-filter, so later
        /// CheckFilter runs and saved settings keep the engineer hidden. An unknown Id does
        /// nothing.
        /// </summary>
        private void HideEngineer(int user_id)
        {
            var engineer_element = ((ObservableCollection<MainEngineerElement>) MainEngineersList.SourceCollection).FirstOrDefault(element => element.MainEngineer.Id == user_id);
            if (engineer_element == null) return;
            engineer_element.Visibility = Visibility.Collapsed;
            // First requires a sub-filter with the engineer's full name to exist.
            GIPFilter.CollectionForSubFilters.First(filter => filter.Name == engineer_element.MainEngineer.FullName).IsSelected = true;
            SaveFilters();
        }

        /// <summary>
        /// Adapter matching the AsyncCommand delegate signature; the command parameter is not used.
        /// </summary>
        private async Task TransferDataToExcel(object parameter)
        {
            await TransferDataAsync();
        }
    }
}
