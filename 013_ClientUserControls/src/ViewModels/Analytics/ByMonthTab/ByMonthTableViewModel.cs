/*
 * Builds and maintains a year → month → stage table of root project stages that are not deleted.
 * Each stage is placed by the year and month of the latest PlannedTerm among its kits.
 * OnNavigatedTo starts InitializeAsync once, which fills the tree through ByOneYearCollection,
 * loads every month, and then subscribes to OnUpdateProject. Each update event rebuilds one
 * project's stages under a semaphore, so updates never interleave. The same tree is sorted per
 * month by Sorting, hidden level by level by Filtering, and exported by TransferDataAsync, which
 * checks CanTransfer so it cannot start while the table is still loading.
 */
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using ClientLogic;
using ClientUserControls.Helpers;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Regions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using LightType = Extensions.CommonTypes.Analytics.CommonProjectStageByMonthInfo;

namespace ClientUserControls.ViewModels.Analytics.ByMonthTab
{
    /// <summary>
    /// View model of the by-month table; it raises change notifications through
    /// RaisePropertyChanged and starts loading from its OnNavigatedTo override, both taken from
    /// DefaultBase.
    /// </summary>
    public class ByMonthTableViewModel : DefaultBase
    {
        /// <summary>
        /// Backing store of ByOneYearCollection; years are added and removed through the view,
        /// which writes into this collection, and OnNavigatedTo reads its Count to decide whether a
        /// failed first load is run again.
        /// </summary>
        private ObservableCollection<ByMonthYearElement> YearsCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Sorted view of YearsCollection, with years in ascending Year order; the other methods
        /// reach the underlying collections by casting SourceCollection at each level.
        /// </summary>
        public ListCollectionView ByOneYearCollection
        {
            get;
            set;
        }

        /// <summary>
        /// Hide filters created in SetFilters; Filtering finds each one by its exact Name with
        /// First, so a Name changed in one place but not the other makes First throw
        /// InvalidOperationException.
        /// </summary>
        public List<Filter> FilterList
        {
            get => filter_list;
            set
            {
                filter_list = value;
                RaisePropertyChanged(nameof(FilterList));
            }
        }

        /// <summary>
        /// Sort options created in SetFilters; Sorting matches their Name in a switch, and a name
        /// with no case leaves the order unchanged.
        /// </summary>
        public List<Filter> SortingList
        {
            get => sorting_list;
            set
            {
                sorting_list = value;
                RaisePropertyChanged(nameof(SortingList));
            }
        }

        /// <summary>
        /// False while InitializeAsync runs and true only after it finishes; if loading throws, it
        /// stays false and export keeps showing the wait message.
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

        /// <summary>
        /// Starts true so the empty-table state is not shown before loading; InitializeAsync then
        /// sets it from the count of undeleted root stages, counted before stages with no kits are
        /// skipped.
        /// </summary>
        public bool HaveStages
        {
            get => have_stages;
            set
            {
                have_stages = value;
                RaisePropertyChanged(nameof(HaveStages));
            }
        }

        public bool ShowFilterPopup
        {
            get => show_filter_popup;
            set
            {
                show_filter_popup = value;
                RaisePropertyChanged(nameof(ShowFilterPopup));
            }
        }
        /// <summary>
        /// Sorting runs synchronously on the command call; filtering and export are wrapped as
        /// async commands.
        /// </summary>
        public SyncCommand SortingCommand { get; }
        public IAsyncCommand FilterCommand { get; }
        public IAsyncCommand TransferDataToExcelCommand { get; }

        /// <summary>
        /// Supplies stage data and raises OnUpdateProject; the same instance is handed to every
        /// year, month and stage element.
        /// </summary>
        private readonly IProjectStageByMonthLogic project_stage_by_month_logic;
        /// <summary>
        /// Initial count of 1, so only one ChangeProjectStagesAsync runs at a time and the removal
        /// and reinsertion passes of two updates cannot mix.
        /// </summary>
        private readonly SemaphoreSlim update_semaphore_slim = new SemaphoreSlim(1);

        private List<Filter> filter_list;
        private List<Filter> sorting_list;
        private bool can_transfer;
        private bool have_stages;
        private bool show_filter_popup;
        /// <summary>
        /// Holds the first load so OnNavigatedTo can tell whether loading was started and whether
        /// it faulted.
        /// </summary>
        private Task initialize_task;

        /// <summary>
        /// The lists and YearsCollection are created before the view and SetFilters that use them;
        /// no data is loaded here, only on navigation.
        /// </summary>
        public ByMonthTableViewModel()
        {
            project_stage_by_month_logic = CoreLogicC.CoreLogicFactory.Instance.ProjectStageByMonthLogic;
            HaveStages = true;

            YearsCollection = new ObservableCollection<ByMonthYearElement>();
            FilterList = new List<Filter>();
            SortingList = new List<Filter>();
            // Live sorting on Year, so a year added later through AddNewItem moves into order
            // instead of staying at the end.
            ByOneYearCollection = new ListCollectionView(YearsCollection)
            {
                IsLiveSorting = true
            };
            ByOneYearCollection.SortDescriptions.Add(new SortDescription(nameof(ByMonthYearElement.Year),
                System.ComponentModel.ListSortDirection.Ascending));
            ByOneYearCollection.LiveSortingProperties.Add(nameof(ByMonthYearElement.Year));
            ShowFilterPopup = false;
            SetFilters();
            SortingCommand = new SyncCommand(Sorting);
            FilterCommand = new AsyncCommand(async _ => { await Filtering(); });
            TransferDataToExcelCommand = new AsyncCommand(async _ => { await TransferDataAsync(); });
        }

        /// <summary>
        /// e.UserObject carries the project id; the rebuild is started without awaiting so the
        /// event raiser is not blocked, and its failures go to ForgetSafely.
        /// </summary>
        private void Project_stage_by_month_logic_OnUpdateProject(object sender, CommonEventArgs<int> e)
        {
            ChangeProjectStagesAsync(e.UserObject).ForgetSafely();
        }

        /// <summary>
        /// Replaces one project's entries. It fetches the project's undeleted root stages, removes
        /// every stage element of that project from all months, and re-inserts each stage under the
        /// year and month of its latest kit. It then drops emptied months and years. Example: if a
        /// stage's latest kit moves from month 3 to month 5 of the same year, the stage is removed
        /// from month 3 and added to month 5, and a month 5 element is created if missing. If month
        /// 3 has nothing left, it is removed.
        /// </summary>
        private async Task ChangeProjectStagesAsync(int project_id)
        {
            // Awaited before the try, so Release in finally runs only after the semaphore was
            // actually taken.
            await update_semaphore_slim.WaitAsync();

            try
            {
                List<LightType> common_project_stage_by_month_infos = new List<LightType>(await project_stage_by_month_logic.
                    GetRootStageByIdProjectAsync(project_id));
                // Same filter as InitializeAsync, so an update cannot bring back child or deleted
                // stages.
                common_project_stage_by_month_infos.RemoveAll(stage => stage.IdParent != null || stage.IsDelete);

                foreach (ByMonthYearElement year in ByOneYearCollection)
                {
                    foreach (ByMonthOneMonthElement month_element in year.MonthsCollection)
                    {
                        ObservableCollection<ByMonthStageElement> stages =
                            month_element.StagesCollection.SourceCollection as ObservableCollection<ByMonthStageElement>;

                        // Removes one match per pass instead of enumerating and removing at once,
                        // which would invalidate the enumeration of the ObservableCollection.
                        while (stages.Any(element => element.Stage.IdProject == project_id))
                        {
                            stages.Remove(stages.First(element => element.Stage.IdProject == project_id));
                        }
                    }
                }

                foreach (LightType project_stage in common_project_stage_by_month_infos)
                {
                    // A stage is placed by the latest PlannedTerm among its kits; a stage with no
                    // kits is skipped, as in InitializeAsync.
                    if (!project_stage.CommonProjectKit.Any())
                    {
                        continue;
                    }

                    // The time part is kept here but dropped in InitializeAsync; only Year and
                    // Month are read, so both place a stage in the same cell.
                    DateTime max_date = project_stage.CommonProjectKit.Max(kit => kit.PlannedTerm);
                    // Searches the source collection, not the view, so a year hidden by Filtering
                    // is still found and reused.
                    ByMonthYearElement? year_element = (ByOneYearCollection.SourceCollection as ObservableCollection<ByMonthYearElement>).
                        FirstOrDefault(element => element.Year == max_date.Year);

                    if (year_element != null)
                    {
                        ObservableCollection<ByMonthOneMonthElement> months_list =
                            year_element.MonthsCollection.SourceCollection as ObservableCollection<ByMonthOneMonthElement>;

                        ByMonthOneMonthElement? month_element = months_list.
                            FirstOrDefault(element => element.MonthNumber == max_date.Month);

                        // The stage element's properties are loaded before AddNewItem/CommitNew,
                        // so the row appears already filled in the month's view.
                        if (month_element != null)
                        {
                            ByMonthStageElement new_stage_element = new ByMonthStageElement(project_stage, project_stage_by_month_logic);
                            await new_stage_element.LoadPropertiesAsync();

                            month_element.StagesCollection.AddNewItem(new_stage_element);
                            month_element.StagesCollection.CommitNew();
                        }
                        else
                        {
                            // With no month element for this month yet, one is built from the
                            // stage and loaded, then committed into the year's MonthsCollection.
                            ByMonthOneMonthElement new_month_element = new ByMonthOneMonthElement(project_stage, project_stage_by_month_logic);
                            await new_month_element.LoadDataAsync();

                            year_element.MonthsCollection.AddNewItem(new_month_element);
                            year_element.MonthsCollection.CommitNew();
                        }
                    }
                    else
                    {
                        // A missing year is built from the stage, and all of its months are loaded
                        // before the year is committed to the view.
                        ByMonthYearElement new_year_element = new ByMonthYearElement(project_stage, project_stage_by_month_logic);

                        foreach (ByMonthOneMonthElement month_element in new_year_element.MonthsCollection)
                        {
                            await month_element.LoadDataAsync();
                        }

                        ByOneYearCollection.AddNewItem(new_year_element);
                        ByOneYearCollection.CommitNew();
                    }
                }

                // The removal above can leave months empty; StagesCollection.Count is the count of
                // the month's view.
                foreach (ByMonthYearElement year_element in ByOneYearCollection)
                {
                    ObservableCollection<ByMonthOneMonthElement> all_monts =
                        year_element.MonthsCollection.SourceCollection as ObservableCollection<ByMonthOneMonthElement>;

                    while (all_monts.Any(element => element.StagesCollection.Count == 0))
                    {
                        year_element.MonthsCollection.Remove(all_monts.First(element =>
                            element.StagesCollection.Count == 0));
                    }
                }

                // Runs after the month pass, so a year emptied by that pass is also removed.
                ObservableCollection<ByMonthYearElement> all_years =
                    ByOneYearCollection.SourceCollection as ObservableCollection<ByMonthYearElement>;

                while (all_years.Any(element => element.MonthsCollection.Count == 0))
                {
                    ByOneYearCollection.Remove(all_years.First(element =>
                        element.MonthsCollection.Count == 0));
                }
            }
            finally
            {
                // Runs even when the logic call or a load throws; the exception still reaches
                // ForgetSafely in the event handler.
                update_semaphore_slim.Release();
            }
            
        }

        /// <summary>
        /// The first stage of a year creates its year element, and later stages of the same year go
        /// through AddStage. Month data is loaded only after all stages are placed. The update
        /// handler is attached last, so project updates raised during this load are not applied,
        /// and a load that throws leaves CanTransfer false and no subscription.
        /// </summary>
        private async Task InitializeAsync()
        {
            CanTransfer = false;
            // Copied into a List so RemoveAll can drop child and deleted stages without touching
            // the logic's collection.
            List<LightType> all_root_stages = new List<LightType>(await project_stage_by_month_logic.GetAllRootStagesAsync());
            all_root_stages.RemoveAll(stage => stage.IdParent != null || stage.IsDelete);
            HaveStages = all_root_stages.Count > 0;

            foreach (LightType root_stage in all_root_stages)
            {
                // A stage with no kits has no PlannedTerm to place it by, and Max would throw on
                // an empty sequence.
                if (!root_stage.CommonProjectKit.Any())
                {
                    continue;
                }

                DateTime time_max = root_stage.CommonProjectKit.Max(kit => kit.PlannedTerm).Date;

                // Stops placement of this stage if the view's source is not the expected
                // collection type; the later loops still run.
                if (ByOneYearCollection.SourceCollection is not ObservableCollection<ByMonthYearElement> years)
                {
                    continue;
                }

                // Example: if stages A and B both have latest kits in one year, A creates that
                // year here and B reaches AddStage below.
                if (years.All(element => element.Year != time_max.Year))
                {
                    ByOneYearCollection.AddNewItem(new ByMonthYearElement(root_stage, project_stage_by_month_logic));
                    ByOneYearCollection.CommitNew();

                    continue;
                }

                ByMonthYearElement existed_year = years.First(element => element.Year == time_max.Year);
                existed_year.AddStage(root_stage);
            }

            // Loads months in insertion order from the source collection, awaiting each one, so
            // loading is sequential.
            foreach (ByMonthYearElement year_element in ByOneYearCollection.SourceCollection)
            {
                foreach (ByMonthOneMonthElement month_element in year_element.MonthsCollection)
                {
                    await month_element.LoadDataAsync();
                }
            }

            project_stage_by_month_logic.OnUpdateProject += Project_stage_by_month_logic_OnUpdateProject;
            CanTransfer = true;
        }

        /// <summary>
        /// Cleared first so a repeated call does not duplicate entries; these names are the keys
        /// that Sorting switches on and Filtering looks up.
        /// </summary>
        private void SetFilters()
        {
            FilterList.Clear();
            SortingList.Clear();

            FilterList.Add(new Filter
            {
                Name = "Скрыть с просрочкой"
            });
            FilterList.Add(new Filter
            {
                Name = "Скрыть без просрочки"
            });
            FilterList.Add(new Filter
            {
                Name = "Скрыть завершенные выдачи"
            });
            FilterList.Add(new Filter
            {
                Name = "Скрыть не завершенные выдачи"
            });
            FilterList.Add(new Filter
            {
                Name = "Скрыть с моим участием"
            });
            FilterList.Add(new Filter
            {
                Name = "Скрыть без моего участия"
            });

            SortingList.Add(new Filter
            {
                Name = "По ГИПам"
            });
            SortingList.Add(new Filter
            {
                Name = "По дате выдачи"
            });
            SortingList.Add(new Filter
            {
                Name = "По проектам"
            });
            SortingList.Add(new Filter
            {
                Name = "По примечаниям"
            });
            SortingList.Add(new Filter
            {
                Name = "По просрочке"
            });
        }

        /// <summary>
        /// Handles every option marked IsSelected. It resets all icons to Forward, flips Changed,
        /// and replaces each month's CustomSort with the chosen direction, then sets the icon and
        /// clears IsSelected. Example: with ProjectName, the first click sorts ascending and shows
        /// Down, and the next click sorts descending and shows Up. For NotesAmount, Changed true
        /// sorts descending and shows Up.
        /// </summary>
        private void Sorting()
        {
            foreach (Filter filter in SortingList)
            {
                if (!filter.IsSelected)
                {
                    continue;
                }

                // Each selected option resets all icons before setting its own, so with several
                // selected only the last keeps a direction icon, and its comparer is the one left
                // in place.
                foreach (Filter reset_filter in SortingList)
                {
                    reset_filter.IconType = IconType.Forward;
                }

                filter.Changed = !filter.Changed;

                foreach (ByMonthYearElement year_element in ByOneYearCollection)
                {
                    foreach (ByMonthOneMonthElement month_element in year_element.MonthsCollection)
                    {
                        if (month_element == null || month_element.StagesCollection == null)
                        {
                            continue;
                        }

                        // ListCollectionView refuses to re-sort while an add or edit is pending,
                        // so any open transaction is committed before CustomSort is set.
                        if (month_element.StagesCollection.IsAddingNew)
                            month_element.StagesCollection.CommitNew();
                        if (month_element.StagesCollection.IsEditingItem)
                            month_element.StagesCollection.CommitEdit();

                        switch (filter.Name)
                        {
                            case "По дате выдачи":
                                if (filter.Changed)
                                {
                                    // EndDate is compared as a string with ordinal rules, so the
                                    // order follows character codes, not parsed dates.
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        string.Compare(element.EndDate, projectElement.EndDate, StringComparison.Ordinal));
                                    filter.IconType = IconType.Down;
                                }
                                else
                                {
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        string.Compare(projectElement.EndDate, element.EndDate, StringComparison.Ordinal));
                                    filter.IconType = IconType.Up;
                                }
                                break;

                            case "По примечаниям":
                                if (filter.Changed)
                                {
                                    // Argument order is reversed, so Changed true puts stages with
                                    // more notes first.
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        projectElement.NotesAmount.CompareTo(element.NotesAmount));
                                    filter.IconType = IconType.Up;
                                }
                                else
                                {
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        element.NotesAmount.CompareTo(projectElement.NotesAmount));
                                    filter.IconType = IconType.Down;
                                }
                                break;

                            case "По проектам":
                                if (filter.Changed)
                                {
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        string.Compare(element.ProjectName, projectElement.ProjectName, StringComparison.OrdinalIgnoreCase));
                                    filter.IconType = IconType.Down;
                                }
                                else
                                {
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        string.Compare(projectElement.ProjectName, element.ProjectName, StringComparison.OrdinalIgnoreCase));
                                    filter.IconType = IconType.Up;
                                }
                                break;

                            case "По просрочке":
                                if (filter.Changed)
                                {
                                    // Changed true puts the smallest DaysLeftAmount first.
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        element.DaysLeftAmount.CompareTo(projectElement.DaysLeftAmount));
                                    filter.IconType = IconType.Down;
                                }
                                else
                                {
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                            projectElement.DaysLeftAmount.CompareTo(element.DaysLeftAmount));
                                    filter.IconType = IconType.Up;
                                }
                                break;

                            case "По ГИПам":
                                if (filter.Changed)
                                {
                                    // Orders by the main engineer's FullName with case-sensitive
                                    // ordinal rules.
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        string.Compare(element.MainEngineer.FullName, projectElement.MainEngineer.FullName, StringComparison.Ordinal));
                                    filter.IconType = IconType.Down;
                                }
                                else
                                {
                                    month_element.StagesCollection.CustomSort = Comparer<ByMonthStageElement>.Create((element, projectElement) =>
                                        string.Compare(projectElement.MainEngineer.FullName, element.MainEngineer.FullName, StringComparison.Ordinal));
                                    filter.IconType = IconType.Up;
                                }
                                break;
                        }
                    }
                }

                // Cleared so the next command run only acts on options selected again.
                filter.IsSelected = false;
            }
        }

        /// <summary>
        /// Sets visibility bottom-up. A stage is collapsed if any selected filter matches it, a
        /// month if all of its stages are collapsed, and a year if all of its months are collapsed.
        /// All returns true on an empty sequence, so an empty month or year is collapsed.
        /// Visibility is only changed; elements stay in the collections.
        /// </summary>
        private async Task Filtering()
        {
            foreach (ByMonthYearElement year_element in ByOneYearCollection)
            {
                ObservableCollection<ByMonthOneMonthElement> months =
                    year_element.MonthsCollection.SourceCollection as ObservableCollection<ByMonthOneMonthElement>;

                foreach (ByMonthOneMonthElement month_element in months)
                {
                    // The return ends the whole pass, leaving this and every later month and year
                    // with their previous visibility.
                    if (month_element.StagesCollection.SourceCollection is not ObservableCollection<ByMonthStageElement>
                        stages)
                    {
                        return;
                    }

                    foreach (ByMonthStageElement stage_element in stages)
                    {
                        // Delivery kits are loaded before the participation checks read
                        // DeliveryKitsCollection; this runs for every stage on each filter run.
                        await stage_element.GetDeliveryKitsCollectionAsync();

                        Filter delay = FilterList.First(filter => filter.Name == "Скрыть с просрочкой");
                        // Compares DaysLeftAmount with 8: a stage at 5 is hidden by this filter
                        // and one at 10 by the next, while one at exactly 8 is hidden by neither.
                        bool hide_with_delay = delay.IsSelected && stage_element.DaysLeftAmount < 8;

                        Filter without_delay = FilterList.First(filter => filter.Name == "Скрыть без просрочки");
                        bool hide_without_delay = without_delay.IsSelected && stage_element.DaysLeftAmount > 8;

                        Filter ended = FilterList.First(filter => filter.Name == "Скрыть завершенные выдачи");
                        bool hide_ended = ended.IsSelected && stage_element.Stage.AllAgreed;

                        Filter not_ended = FilterList.First(filter => filter.Name == "Скрыть не завершенные выдачи");
                        bool hide_not_ended = not_ended.IsSelected && !stage_element.Stage.AllAgreed;

                        Filter my = FilterList.First(filter => filter.Name == "Скрыть с моим участием");
                        // Matches when the current profile's Id appears among the executors or
                        // responsibles of any kit.
                        bool hide_with_me = my.IsSelected && stage_element.DeliveryKitsCollection.Any(element =>
                            element.Executors.Any(user => user.User.Id == LANROTOGeneral.Instace.MyProfile.Id) 
                            || element.Responsibles.Any(user => user.User.Id == LANROTOGeneral.Instace.MyProfile.Id));

                        Filter without_my = FilterList.First(filter => filter.Name == "Скрыть без моего участия");
                        // A stage with no kits counts as having no participation, since All on an
                        // empty sequence is true.
                        bool hide_without_me = without_my.IsSelected && stage_element.DeliveryKitsCollection.All(element => 
                            element.Executors.All(user => user.User.Id != LANROTOGeneral.Instace.MyProfile.Id) 
                            && element.Responsibles.All(user => user.User.Id != LANROTOGeneral.Instace.MyProfile.Id));

                        // The flags are ORed, so selecting both opposite filters of a pair hides
                        // every stage that either one matches.
                        stage_element.StageVisibility = hide_without_me || hide_with_me || hide_with_delay || hide_without_delay
                            || hide_ended || hide_not_ended
                            ? Visibility.Collapsed : Visibility.Visible;
                    }

                    month_element.MonthVisibility = stages.All(element => element.StageVisibility == Visibility.Collapsed)
                        ? Visibility.Collapsed : Visibility.Visible;
                }

                year_element.YearVisibility = months.All(element => element.MonthVisibility == Visibility.Collapsed)
                    ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>
        /// When the table is loaded, it closes the filter popup and asks for a folder, and
        /// cancelling the dialog exports nothing. The whole year view is written to the chosen
        /// folder, with a backslash added to the path. A missing directory is reported in a dialog,
        /// and any other exception goes to the async command. Before loading ends, only the wait
        /// message is shown.
        /// </summary>
        private async Task TransferDataAsync()
        {
            if (CanTransfer)
            {
                ShowFilterPopup = false;

                System.Windows.Forms.FolderBrowserDialog fbDialog = new System.Windows.Forms.FolderBrowserDialog();
                string directory = string.Empty;
                System.Windows.Forms.DialogResult result= fbDialog.ShowDialog();
                if (result == System.Windows.Forms.DialogResult.OK)
                {
                    directory = fbDialog.SelectedPath + "\\";
                    try
                    {
                        await DataToExcelHelper.CreateExcelFromByMonthTableAsync(ByOneYearCollection, directory);
                    }
                    catch(System.IO.DirectoryNotFoundException e)
                    {
                        await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, default, "Предупреждение", "Ок", true);
                    }
                   
                }
            }
            else
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    "Дождитесь окончания загрузки таблицы", default, "Внимание", "Ок", true);
            }
        }

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // Navigation can happen many times; loading only on the first navigation avoids loading
            // twice and subscribing to updates twice. A first load that failed before adding any
            // year is run again.
            if (initialize_task == null || (initialize_task.IsFaulted && YearsCollection.Count < 1))
            {
                // Stored before it is forgotten, so the next navigation can see whether this load
                // faulted.
                initialize_task = InitializeAsync();
                initialize_task.ForgetSafely();
            }
        }
    }
}
