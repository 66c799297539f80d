/*
 * Holds the filter state for a project list and exposes it through property-change notification
 * for binding. Most fields have a list of selectable Filter entries: project short name, chief
 * user, order, suborder, status and a progress bucket; planned hours use a numeric range instead.
 * InitializeAsync builds these lists from the projects and a user lookup service. After that,
 * FilterProject is called once per project and sets its IsVisible to the AND of every field's
 * test. Commands wired in the constructor handle select-all, text search, reset and popup
 * tracking. Tests that find entries with Single need InitializeAsync or InitStatusFilters to have
 * added the matching names first.
 */
using ClientCommand;
using ClientExtensions.Helpers;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace ClientAnalyticsProjectHours.CommonItems
{
    public class FilterManager : INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields for the bindable properties below. Each one is written only through
        /// SetProperty, so every real change raises PropertyChanged for the matching property.
        /// </summary>
        private string search_project_string;

        private string search_user_string;

        /// <summary>
        /// The IsXFilterEnabled flags are recomputed by CheckFiltersEnabled. They are true while
        /// the field restricts anything: some entries unselected, or a planned-hours bound set.
        /// </summary>
        private bool is_user_filter_enabled;

        private bool is_project_filter_enabled;

        private string search_order_string;

        private string search_sub_order_string;

        private bool is_order_filter_enabled;

        private bool is_sub_order_filter_enabled;

        private bool is_planned_man_hours_filter_enabled;

        private bool is_current_man_hours_filter_enabled;

        private string planned_amount_end;

        private string planned_amount_start;

        /// <summary>
        /// The nullable "all checked" flags are three-state: true when every entry is selected,
        /// false when none is, null when the selection is mixed. CheckThreeState keeps them in
        /// step.
        /// </summary>
        private bool? is_order_filter_all_checked;

        private bool? is_sub_order_filter_all_checked;

        private bool? is_project_filter_all_checked;

        private bool? is_user_filter_all_checked;

        private bool is_any_filter_popup_opened;

        private bool is_status_filter_enabled;

        private bool? is_status_filter_all_checked;

        /// <summary>
        /// Set only by the popup open and close commands, so bindings can react while any filter
        /// popup is showing.
        /// </summary>
        public bool IsAnyFilterPopupOpened
        {
            get => is_any_filter_popup_opened;
            set => SetProperty(ref is_any_filter_popup_opened, value);
        }


        public string SearchProjectString
        {
            get => search_project_string;
            set => SetProperty(ref search_project_string, value);
        }

        public string SearchUserString
        {
            get => search_user_string;
            set => SetProperty(ref search_user_string, value);
        }

        public string SearchOrderString
        {
            get => search_order_string;
            set => SetProperty(ref search_order_string, value);
        }

        public string SearchSubOrderString
        {
            get => search_sub_order_string;
            set => SetProperty(ref search_sub_order_string, value);
        }

        public bool IsOrderFilterEnabled
        {
            get => is_order_filter_enabled;
            set => SetProperty(ref is_order_filter_enabled, value);
        }

        public bool? IsStatusFilterAllChecked
        {
            get => is_status_filter_all_checked;
            set => SetProperty(ref is_status_filter_all_checked, value);
        }

        public bool IsSubOrderFilterEnabled 
        {
            get => is_sub_order_filter_enabled;
            set => SetProperty(ref is_sub_order_filter_enabled, value);
        }

        public bool IsPlannedManHoursFilterEnabled
        {
            get => is_planned_man_hours_filter_enabled;
            set => SetProperty(ref is_planned_man_hours_filter_enabled, value);
        }

        public bool IsCurrentManHoursFilterEnabled
        {
            get => is_current_man_hours_filter_enabled;
            set => SetProperty(ref is_current_man_hours_filter_enabled, value);
        }

        public bool IsUserFilterEnabled
        {
            get => is_user_filter_enabled;
            set => SetProperty(ref is_user_filter_enabled, value);
        }

        public bool IsProjectFilterEnabled
        {
            get => is_project_filter_enabled;
            set => SetProperty(ref is_project_filter_enabled, value);
        }

        /// <summary>
        /// Entry lists shown in the filter popups. Each Filter carries a Name used as the match
        /// key, an IsSelected choice and an IsVisible flag driven by the search commands.
        /// </summary>
        public ObservableCollection<Filter> ProjectsFilters { get; set; }
        public ObservableCollection<Filter> UserFilters { get; set; }
        public ObservableCollection<Filter> OrderFilters { get; set; }
        public ObservableCollection<Filter> SubOrderFilters { get; set; }
        public ObservableCollection<Filter> CurrentManHoursFilters { get; set; }
        public ObservableCollection<Filter> StatusFilters { get; set; }

        /// <summary>
        /// Lower bound of the planned man-hours range, kept as digit-only text. The constructor and
        /// ClearPlannedManHours set it to "1", so projects with zero planned hours are hidden by
        /// default.
        /// </summary>
        public string PlannedAmountStart 
        { 
            get => planned_amount_start; 
            set 
            {
                // Every run of non-digit characters is removed, so "1 000 h" is stored as "1000".
                // Text with no digits becomes empty, which FilterByPlannedManHours treats as no
                // bound.
                string val = Regex.Replace(value.ToString(), "[^0-9]+", string.Empty, RegexOptions.IgnoreCase).Trim();
                SetProperty(ref planned_amount_start, val);
            }
        }

        public string PlannedAmountEnd
        {
            get => planned_amount_end;
            set
            {
                // Same digit-only cleanup as PlannedAmountStart. An empty end value leaves the
                // range open at the top.
                string val = Regex.Replace(value.ToString(), "[^0-9]+", string.Empty, RegexOptions.IgnoreCase).Trim();
                SetProperty(ref planned_amount_end, val);
            } 
        }

        public bool? IsOrderFilterAllChecked
        {
            get => is_order_filter_all_checked;
            set => SetProperty(ref is_order_filter_all_checked, value);
        }

        public bool? IsSubOrderFilterAllChecked
        {
            get => is_sub_order_filter_all_checked;
            set => SetProperty(ref is_sub_order_filter_all_checked, value);
        }

        public bool? IsProjectFilterAllChecked
        {
            get => is_project_filter_all_checked;
            set => SetProperty(ref is_project_filter_all_checked, value);
        }

        public bool? IsUserFilterAllChecked
        {
            get => is_user_filter_all_checked;
            set => SetProperty(ref is_user_filter_all_checked, value);
        }

        public bool IsStatusFilterEnabled
        {
            get => is_status_filter_enabled;
            set => SetProperty(ref is_status_filter_enabled, value);
        }

        /// <summary>
        /// Parameterless commands run the matching private method. The bool? commands receive the
        /// clicked state of a select-all checkbox.
        /// </summary>
        public SyncCommand SearchProjectFilterCommand { get; }
        public SyncCommand SearchUserFilterCommand { get; }
        public SyncCommand SearchOrderFilterCommand { get; }
        public SyncCommand SearchSubOrderFilterCommand { get; }
        public SyncCommand ClearPlannedManHoursFilterCommand { get; }
        public SyncCommand ClearCurrentManHoursFilterCommand { get; }
        public SyncCommand<bool?> OrderFilterAllChangedCommand { get; }
        public SyncCommand<bool?> SubOrderFilterAllChangedCommand { get; }
        public SyncCommand<bool?> ProjectFilterAllChangedCommand { get; }
        public SyncCommand<bool?> StatusFilterAllChangedCommand { get; }
        public SyncCommand<bool?> UserFilterAllChangedCommand { get; }
        public SyncCommand FilterPopupOpenedCommand { get; }
        public SyncCommand FilterPopupClosedCommand { get; }

        /// <summary>
        /// These bucket labels are also lookup keys. FilterByCurrentManHours finds the entries with
        /// Single by these exact names, so the label text and the lookup must stay identical.
        /// </summary>
        private const string current_man_hours_filter_name_1 = "Меньше 90%";
        private const string current_man_hours_filter_name_2 = "От 90% до 100%";
        private const string current_man_hours_filter_name_3 = "Больше 100%";
        /// <summary>
        /// Name of a single shared entry that stands for every project whose order or suborder is
        /// blank or whitespace.
        /// </summary>
        private const string not_setted_filter_name = "Не указан";

        /// <summary>
        /// All collections are created before any property or check runs, because
        /// CheckFiltersEnabled enumerates them.
        /// </summary>
        public FilterManager()
        {
            ProjectsFilters = new ObservableCollection<Filter>();
            UserFilters = new ObservableCollection<Filter>();
            OrderFilters = new ObservableCollection<Filter>();
            SubOrderFilters = new ObservableCollection<Filter>();
            CurrentManHoursFilters = new ObservableCollection<Filter>();
            StatusFilters = new ObservableCollection<Filter>();
            // Assigned through the setter, so the digit cleanup runs and a change notification is
            // raised.
            PlannedAmountStart = "1";

            // The lists are still empty here, so every "All selected" test is true and each list
            // flag becomes false. The planned-hours flag becomes true because the start bound is
            // "1".
            CheckFiltersEnabled();


            SearchProjectFilterCommand = new SyncCommand(SearchProject);
            SearchUserFilterCommand = new SyncCommand(SearchUser);
            SearchOrderFilterCommand = new SyncCommand(SearchOrder);
            SearchSubOrderFilterCommand = new SyncCommand(SearchSubOrder);
            ClearPlannedManHoursFilterCommand = new SyncCommand(ClearPlannedManHours);
            ClearCurrentManHoursFilterCommand = new SyncCommand(ClearCurrentManHours);
            OrderFilterAllChangedCommand = new SyncCommand<bool?>(OrderFilterAllChanged);
            SubOrderFilterAllChangedCommand = new SyncCommand<bool?>(SubOrderFilterAllChanged);
            ProjectFilterAllChangedCommand = new SyncCommand<bool?>(ProjectFilterAllChanged);
            UserFilterAllChangedCommand = new SyncCommand<bool?>(UserFilterAllChanged);
            StatusFilterAllChangedCommand = new SyncCommand<bool?>(StatusFilterAllChanged);
            FilterPopupOpenedCommand = new SyncCommand(OnFilterPopupOpened);
            FilterPopupClosedCommand = new SyncCommand(OnFilterPopupClosed);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string property_name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged with the caller's property name, supplied by
        /// CallerMemberName. Equal values are skipped without notification, and the return value
        /// tells the caller whether anything changed.
        /// </summary>
        protected bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string property_name = null)
        {
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;

            OnPropertyChanged(property_name);

            return true;
        }

        /// <summary>
        /// Fills the entry lists from the given projects, adding one selected entry per distinct
        /// name. Entries already present are kept with their current selection, so a repeated call
        /// only appends new names. Status entries, however, are rebuilt from scratch each time.
        /// </summary>
        public async Task InitializeAsync(CommonProject[] common_projects, IGeneralInfoLogic general_info_logic)
        {
            InitStatusFilters();

            // The user lookup is awaited inside this loop. That means one service call per
            // project, made one after another, even when several projects share the same chief
            // user.
            foreach (CommonProject common_project in common_projects)
            {
                // Entries are deduplicated by short name, so two projects with the same short name
                // share one entry and are shown or hidden together.
                if (ProjectsFilters.All(filter => filter.Name != common_project.ShortName))
                {
                    Filter project_filter = new Filter
                        {
                            Name = common_project.ShortName,
                            IsSelected = true,
                        };

                    ProjectsFilters.Add(project_filter);
                }

                // A named order gets its own entry if not yet present. A blank order adds the
                // shared placeholder entry the first time one is met. FilterByOrder later looks up
                // exactly these names.
                if (OrderFilters.All(filter => filter.Name != common_project.Order && !string.IsNullOrWhiteSpace(common_project.Order)) 
                    || 
                    (OrderFilters.All(filter => filter.Name != not_setted_filter_name) && string.IsNullOrWhiteSpace(common_project.Order)))
                {
                    Filter order_filter = new Filter
                        {
                            Name = string.IsNullOrWhiteSpace(common_project.Order) ? not_setted_filter_name : common_project.Order,
                            IsSelected = true,
                        };

                    OrderFilters.Add(order_filter);
                }

                if (SubOrderFilters.All(filter => filter.Name != common_project.Suborder && !string.IsNullOrWhiteSpace(common_project.Suborder)) 
                    || 
                    SubOrderFilters.All(filter => filter.Name != not_setted_filter_name && string.IsNullOrWhiteSpace(common_project.Suborder)))
                {
                    Filter sub_order_filter = new Filter
                        {
                            Name = string.IsNullOrWhiteSpace(common_project.Suborder) ? not_setted_filter_name : common_project.Suborder,
                            IsSelected = true,
                        };

                    SubOrderFilters.Add(sub_order_filter);
                }

                // The user record supplies the display name used as the entry key. Its Id is kept
                // in AdditionalData, but matching in FilterByUserName uses only the name.
                var user = await general_info_logic.GetUserByIdAsync(common_project.IdUserGIP, CancellationToken.None);

                // Users are deduplicated by full name, so two users with the same full name
                // collapse into one entry.
                if (UserFilters.All(filter => filter.Name != user.FullNameLong))
                {
                    Filter user_filter = new Filter
                        {
                            Name = user.FullNameLong,
                            AdditionalData = user.Id,
                            IsSelected = true,
                        };

                    UserFilters.Add(user_filter);
                }
            }

            // The three progress buckets are added only if missing, so repeated initialization
            // keeps their existing selection.
            if (CurrentManHoursFilters.All(filter => filter.Name != current_man_hours_filter_name_1))
            {
                CurrentManHoursFilters.Add(new Filter {Name = current_man_hours_filter_name_1, IsSelected = true });
            }

            if (CurrentManHoursFilters.All(filter => filter.Name != current_man_hours_filter_name_2))
            {
                CurrentManHoursFilters.Add(new Filter { Name = current_man_hours_filter_name_2, IsSelected = true });
            }

            if (CurrentManHoursFilters.All(filter => filter.Name != current_man_hours_filter_name_3))
            {
                CurrentManHoursFilters.Add(new Filter { Name = current_man_hours_filter_name_3, IsSelected = true });
            }

            // The lists have changed, so the select-all checkboxes are brought in line with the
            // new entries.
            CheckThreeState();
        }

        /// <summary>
        /// Resets the status list to nine fixed names. Every name is preselected except the second
        /// and third. FilterByStatus matches these names exactly against the project's status name,
        /// and ClearStatusFilter looks two of them up with Single.
        /// </summary>
        private void InitStatusFilters()
        {
            StatusFilters.Clear();

            StatusFilters.Add(new Filter { Name = "В работе", IsSelected = true});
            StatusFilters.Add(new Filter { Name = "В архиве", IsSelected = false});
            StatusFilters.Add(new Filter { Name = "Закрыт", IsSelected = false});
            StatusFilters.Add(new Filter { Name = "Согласование создания", IsSelected = true});
            StatusFilters.Add(new Filter { Name = "Согласование изменения состава участников проекта", IsSelected = true});
            StatusFilters.Add(new Filter { Name = "Согласование изменения этапов", IsSelected = true});
            StatusFilters.Add(new Filter { Name = "Согласование открытия", IsSelected = true});
            StatusFilters.Add(new Filter { Name = "Удалён", IsSelected = true});
            StatusFilters.Add(new Filter { Name = "Процесс создания", IsSelected = true});
        }

        /// <summary>
        /// Sets the project's IsVisible. The project is visible only if it passes every field's
        /// test against the current selections and range.
        /// </summary>
        public void FilterProject(ProjectEx project)
        {
            bool project_name_filter = FilterByProjectName(project.Project.ShortName);
            bool user_name_filter = FilterByUserName(project.UserGip.FullNameLong);
            bool order_filter = FilterByOrder(project.Project.Order);
            bool sub_order_filter = FilterBySubOrder(project.Project.Suborder);
            bool planned_man_hours_filter = FilterByPlannedManHours(project.Project.ManHours.ToString());
            bool project_status_filter = FilterByStatus(project.Project.ProjectStatus);

            // Progress as a percentage of planned hours. With zero or negative planned hours it
            // stays 0, which falls in the lowest bucket, and division by zero is avoided.
            double procent_complated = 0;

            if (project.Project.ManHours > 0)
            {
                // Casting to double before dividing keeps the fraction. For example, 45 current of
                // 50 planned gives 90, landing in the middle bucket, and 45 of 40 gives 112.5,
                // landing in the top bucket.
                procent_complated = (double)project.Project.CurrentManHours / project.Project.ManHours * 100;
            }

            bool current_man_hours_filter = FilterByCurrentManHours(procent_complated);

            // Refreshes the "filter active" indicators on every call, so they match the selections
            // used for this project.
            CheckFiltersEnabled();

            project.IsVisible = current_man_hours_filter && 
                                order_filter && 
                                sub_order_filter && 
                                planned_man_hours_filter && 
                                project_name_filter && 
                                user_name_filter &&
                                project_status_filter;
        }

        /// <summary>
        /// For each list, three checks run in order and each later match overrides the earlier one.
        /// The net result is null for a mixed selection, true when all entries are selected and
        /// false when none are. An empty list ends at false, because both All tests succeed and the
        /// last one wins. The progress-bucket list has no select-all flag and is not checked here.
        /// </summary>
        internal void CheckThreeState()
        {
            if (UserFilters.Any(filter => filter.IsSelected))
            {
                this.IsUserFilterAllChecked = null;
            }

            if (UserFilters.All(filter => filter.IsSelected))
            {
                this.IsUserFilterAllChecked = true;
            }

            if (UserFilters.All(filter => !filter.IsSelected))
            {
                this.IsUserFilterAllChecked = false;
            }

            if (SubOrderFilters.Any(filter => filter.IsSelected))
            {
                this.IsSubOrderFilterAllChecked = null;
            }

            if (SubOrderFilters.All(filter => filter.IsSelected))
            {
                this.IsSubOrderFilterAllChecked = true;
            }

            if (SubOrderFilters.All(filter => !filter.IsSelected))
            {
                this.IsSubOrderFilterAllChecked = false;
            }

            if (ProjectsFilters.Any(filter => filter.IsSelected))
            {
                this.IsProjectFilterAllChecked = null;
            }

            if (ProjectsFilters.All(filter => filter.IsSelected))
            {
                this.IsProjectFilterAllChecked = true;
            }

            if (ProjectsFilters.All(filter => !filter.IsSelected))
            {
                this.IsProjectFilterAllChecked = false;
            }

            if (StatusFilters.Any(filter => filter.IsSelected))
            {
                this.IsStatusFilterAllChecked = null;
            }

            if (StatusFilters.All(filter => filter.IsSelected))
            {
                this.IsStatusFilterAllChecked = true;
            }

            if (StatusFilters.All(filter => !filter.IsSelected))
            {
                this.IsStatusFilterAllChecked = false;
            }

            if (OrderFilters.Any(filter => filter.IsSelected))
            {
                this.IsOrderFilterAllChecked = null;
            }

            if (OrderFilters.All(filter => filter.IsSelected))
            {
                this.IsOrderFilterAllChecked = true;
            }

            if (OrderFilters.All(filter => !filter.IsSelected))
            {
                this.IsOrderFilterAllChecked = false;
            }
        }

        /// <summary>
        /// Applies the order select-all checkbox to every order entry. A null state is treated as
        /// "clear all": the flag is forced to false and every entry is deselected. Entries already
        /// in the target state are not written, so they raise no change events.
        /// </summary>
        private void OrderFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                this.IsOrderFilterAllChecked = false;
            }
            else
            {
                state_to_change = (bool)state;
            }

            foreach (Filter filter in OrderFilters)
            {
                if (filter.IsSelected != state_to_change)
                {
                    filter.IsSelected = state_to_change;
                }
            }

            // Recomputes every select-all flag, not just this list's, from the entries as they now
            // stand.
            CheckThreeState();
        }

        /// <summary>
        /// Same select-all handling as OrderFilterAllChanged, applied to the suborder entries.
        /// </summary>
        private void SubOrderFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                this.IsSubOrderFilterAllChecked = false;
            }
            else
            {
                state_to_change = (bool)state;
            }

            foreach (Filter filter in SubOrderFilters)
            {
                if (filter.IsSelected != state_to_change)
                {
                    filter.IsSelected = state_to_change;
                }
            }

            CheckThreeState();

        }

        /// <summary>
        /// Same select-all handling, applied to the project-name entries.
        /// </summary>
        private void ProjectFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                this.IsProjectFilterAllChecked = false;
            }
            else
            {
                state_to_change = (bool)state;
            }

            foreach (Filter filter in ProjectsFilters)
            {
                if (filter.IsSelected != state_to_change)
                {
                    filter.IsSelected = state_to_change;
                }
            }
            CheckThreeState();
        }

        /// <summary>
        /// Same select-all handling, applied to the chief-user entries.
        /// </summary>
        private void UserFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                this.IsUserFilterAllChecked = false;
            }
            else
            {
                state_to_change = (bool)state;
            }

            foreach (Filter filter in UserFilters)
            {
                if (filter.IsSelected != state_to_change)
                {
                    filter.IsSelected = state_to_change;
                }
            }
            CheckThreeState();
        }

        /// <summary>
        /// Same select-all handling, applied to the status entries.
        /// </summary>
        private void StatusFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                this.IsStatusFilterAllChecked = false;
            }
            else
            {
                state_to_change = (bool)state;
            }

            foreach (Filter filter in StatusFilters)
            {
                if (filter.IsSelected != state_to_change)
                {
                    filter.IsSelected = state_to_change;
                }
            }
            CheckThreeState();
        }

        /// <summary>
        /// Returns every field to its default. All list entries become selected, except that status
        /// keeps its two default-unselected names off. The planned range returns to start "1" with
        /// no end.
        /// </summary>
        internal void ClearAllFilters()
        {
            ClearProject();
            ClearUser();
            ClearOrder();
            ClearSubOrder();
            ClearPlannedManHours();
            ClearCurrentManHours();
            ClearStatusFilter();
        }

        /// <summary>
        /// Selects everything, then turns off the same two names that InitStatusFilters leaves
        /// unselected. Single requires each name to be present exactly once.
        /// </summary>
        private void ClearStatusFilter()
        {
            foreach (var filter in StatusFilters)
            {
                filter.IsSelected = true;
            }

            StatusFilters.Single(filter => filter.Name == "В архиве").IsSelected = false;
            StatusFilters.Single(filter => filter.Name == "Закрыт").IsSelected = false;
        }

        private void ClearProject()
        {
            foreach (var filter in ProjectsFilters)
                filter.IsSelected = true;
        }

        private void ClearUser()
        {
            foreach (var filter in UserFilters)
                filter.IsSelected = true;
        }

        private void ClearOrder()
        {
            foreach (var filter in OrderFilters)
                filter.IsSelected = true;
        }

        private void ClearSubOrder()
        {
            foreach (var filter in SubOrderFilters)
                filter.IsSelected = true;
        }

        /// <summary>
        /// Empties the end bound first, then restores the start to "1". It then refreshes the
        /// enabled flags, since only these bounds decide the planned-hours flag.
        /// </summary>
        private void ClearPlannedManHours()
        {
            PlannedAmountEnd = "";
            PlannedAmountStart = "1";
            CheckFiltersEnabled();
        }

        private void ClearCurrentManHours()
        {
            foreach (var filter in CurrentManHoursFilters)
                filter.IsSelected = true;
        }

        /// <summary>
        /// Case-insensitive substring search over suborder names. Matching entries become visible
        /// and selected; the rest become hidden and deselected, so a search also narrows what
        /// passes FilterBySubOrder. A blank search only makes all entries visible again and leaves
        /// selections as they are.
        /// </summary>
        private void SearchSubOrder()
        {
            if (!string.IsNullOrWhiteSpace(SearchSubOrderString))
            {
                foreach (var filter in SubOrderFilters)
                {
                    filter.IsVisible = filter.Name.ToLower().Contains(SearchSubOrderString.ToLower());
                    filter.IsSelected = filter.Name.ToLower().Contains(SearchSubOrderString.ToLower());
                }
            }
            else
            {
                foreach (var filter in SubOrderFilters)
                {
                    filter.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Same search behaviour as SearchSubOrder, applied to the order entries.
        /// </summary>
        private void SearchOrder()
        {
            if (!string.IsNullOrWhiteSpace(SearchOrderString))
            {
                foreach (var filter in OrderFilters)
                {
                    filter.IsVisible = filter.Name.ToLower().Contains(SearchOrderString.ToLower());
                    filter.IsSelected = filter.Name.ToLower().Contains(SearchOrderString.ToLower());
                }
            }
            else
            {
                foreach (var filter in OrderFilters)
                {
                    filter.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Same search behaviour as SearchSubOrder, applied to the user entries.
        /// </summary>
        private void SearchUser()
        {
            if (!string.IsNullOrWhiteSpace(SearchUserString))
            {
                foreach (var filter in UserFilters)
                {
                    filter.IsVisible = filter.Name.ToLower().Contains(SearchUserString.ToLower());
                    filter.IsSelected = filter.Name.ToLower().Contains(SearchUserString.ToLower());
                }
            }
            else
            {
                foreach (var filter in UserFilters)
                {
                    filter.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Same search behaviour as SearchSubOrder, applied to the project-name entries.
        /// </summary>
        private void SearchProject()
        {
            if (!string.IsNullOrWhiteSpace(SearchProjectString))
            {
                foreach (var filter in ProjectsFilters)
                {
                    filter.IsVisible = filter.Name.ToLower().Contains(SearchProjectString.ToLower());
                    filter.IsSelected = filter.Name.ToLower().Contains(SearchProjectString.ToLower());
                }
            } 
            else
            {
                foreach (var filter in ProjectsFilters)
                {
                    filter.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Passes everything when all buckets are selected, including when the list is still empty
        /// before initialization. Otherwise the project passes if its percent falls in a selected
        /// bucket: under 90, from 90 up to but not including 100, or 100 and above. For example,
        /// 99.9 uses the second bucket and exactly 100 uses the third.
        /// </summary>
        private bool FilterByCurrentManHours(double percent)
        {
            if (CurrentManHoursFilters.All(filter => filter.IsSelected))
            {
                return true;
            }

            bool filter_1 = percent < 90 && CurrentManHoursFilters.Single(filter => filter.Name == current_man_hours_filter_name_1).IsSelected;
            bool filter_2 = percent >= 90 && percent < 100 && CurrentManHoursFilters.Single(filter => filter.Name == current_man_hours_filter_name_2).IsSelected;
            bool filter_3 = percent >= 100 && CurrentManHoursFilters.Single(filter => filter.Name == current_man_hours_filter_name_3).IsSelected;

            return filter_1 || filter_2 || filter_3;
        }

        /// <summary>
        /// Compares planned hours with the optional range; both bounds are inclusive. Text that
        /// does not parse as an int passes the project, and so does a bound that is empty or too
        /// large to fit in an int. For example, with start "10" and no end, 5 hours is hidden and
        /// 12 is shown. With start "10" and end "20", 20 is shown and 21 is hidden.
        /// </summary>
        private bool FilterByPlannedManHours(string man_hours)
        {
            if (!int.TryParse(man_hours, out int man_hours_converted))
            {
                return true;
            }

            bool amount_start_converted = int.TryParse(PlannedAmountStart, out int planned_amount_start_converted);
            bool amount_end_converted = int.TryParse(PlannedAmountEnd, out int planned_amount_end_converted);

            if (amount_start_converted && amount_end_converted)
            {
                return man_hours_converted >= planned_amount_start_converted && man_hours_converted <= planned_amount_end_converted;
            }
            else if (amount_start_converted)
            {
                return man_hours_converted >= planned_amount_start_converted;
            }
            else if (amount_end_converted)
            {
                return man_hours_converted <= planned_amount_end_converted;
            }
            else return true;
        }

        /// <summary>
        /// Passes everything when all order entries are selected. Otherwise the project's order, or
        /// the placeholder when it is blank, must match exactly one entry name. That holds for
        /// projects that were passed to InitializeAsync.
        /// </summary>
        private bool FilterByOrder(string order)
        {
            if (OrderFilters.All(filter => filter.IsSelected))
            {
                return true;
            }

            Filter order_filter;

            if (string.IsNullOrWhiteSpace(order))
            {
                order_filter = OrderFilters.Single(filter => filter.Name == not_setted_filter_name);
            }
            else
            {
                order_filter = OrderFilters.Single(filter => filter.Name == order);
            }

            return order_filter.IsSelected;
        }

        /// <summary>
        /// Shows the project only if an entry with its status name is selected. There is no
        /// all-selected shortcut here, so a status name outside the fixed list never passes.
        /// </summary>
        private bool FilterByStatus(CommonProjectStatus status)
        {
            if (StatusFilters.Any(filter => filter.IsSelected && filter.Name == status.Name))
            {
                return true;
            }
            else return false;
        }

        /// <summary>
        /// Same rule as FilterByOrder, applied to the suborder and its entries.
        /// </summary>
        private bool FilterBySubOrder(string sub_order)
        {
            if (SubOrderFilters.All(filter => filter.IsSelected))
            {
                return true;
            }

            Filter sub_order_filter;

            if (string.IsNullOrWhiteSpace(sub_order))
            {
                sub_order_filter = SubOrderFilters.Single(filter => filter.Name == not_setted_filter_name);
            }
            else
            {
                sub_order_filter = SubOrderFilters.Single(filter => filter.Name == sub_order);
            }

            return sub_order_filter.IsSelected;
        }

        /// <summary>
        /// Passes everything when all users are selected. Otherwise the full name must equal a
        /// selected entry's name; a name with no entry is hidden.
        /// </summary>
        private bool FilterByUserName(string name)
        {
            if (UserFilters.All(filter => filter.IsSelected))
            {
                return true;
            }

            return UserFilters.Any(filter => filter.Name == name && filter.IsSelected);
        }

        /// <summary>
        /// Same rule as FilterByUserName, applied to the project short name.
        /// </summary>
        private bool FilterByProjectName(string name)
        {
            if (ProjectsFilters.All(filter => filter.IsSelected))
            {
                return true;
            }

            return ProjectsFilters.Any(filter => filter.Name == name && filter.IsSelected);
        }

        /// <summary>
        /// For each list, the first condition is true whether some, none or all entries are
        /// selected. The following All check then resets the flag, so in effect each flag is true
        /// exactly when at least one entry is unselected.
        /// </summary>
        private void CheckFiltersEnabled()
        {
            if (UserFilters.Any(filter => filter.IsSelected) || 
                UserFilters.All(filter => !filter.IsSelected))
            {
                IsUserFilterEnabled = true;
            }

            if (UserFilters.All(filter => filter.IsSelected))
            {
                IsUserFilterEnabled = false;
            }

            if (ProjectsFilters.Any(filter => filter.IsSelected) || 
                ProjectsFilters.All(filter => !filter.IsSelected))
            {
                IsProjectFilterEnabled = true;
            }

            if (ProjectsFilters.All(filter => filter.IsSelected))
            {
                IsProjectFilterEnabled = false;
            }

            if (StatusFilters.Any(filter => filter.IsSelected) ||
                StatusFilters.All(filter => !filter.IsSelected))
            {
                IsStatusFilterEnabled = true;
            }

            if (StatusFilters.All(filter => filter.IsSelected))
            {
                IsStatusFilterEnabled = false;
            }

            if (CurrentManHoursFilters.Any(filter => filter.IsSelected) || 
                CurrentManHoursFilters.All(filter => !filter.IsSelected))
            {
                IsCurrentManHoursFilterEnabled = true;
            }

            if (CurrentManHoursFilters.All(filter => filter.IsSelected))
            {
                IsCurrentManHoursFilterEnabled = false;
            }

            if (OrderFilters.Any(filter => filter.IsSelected) ||
                OrderFilters.All(filter => !filter.IsSelected))
            {
                IsOrderFilterEnabled = true;
            }

            if (OrderFilters.All(filter => filter.IsSelected))
            {
                IsOrderFilterEnabled = false;
            }

            if (SubOrderFilters.Any(filter => filter.IsSelected) || 
                SubOrderFilters.All(filter => !filter.IsSelected))
            {
                IsSubOrderFilterEnabled = true;
            }

            if (SubOrderFilters.All(filter => filter.IsSelected))
            {
                IsSubOrderFilterEnabled = false;
            }

            // The planned-hours flag ignores whether the bounds parse as numbers: any non-blank
            // bound counts as active.
            if (!string.IsNullOrWhiteSpace(PlannedAmountStart) || !string.IsNullOrWhiteSpace(PlannedAmountEnd))
            {
                IsPlannedManHoursFilterEnabled = true;
            }
            else IsPlannedManHoursFilterEnabled = false;
        }

        private void OnFilterPopupOpened()
        {
            IsAnyFilterPopupOpened = true;
        }

        private void OnFilterPopupClosed()
        {
            IsAnyFilterPopupOpened = false;
        }
    }
}
