/*
 * Keeps the selection state of five list filters (users, departments, projects, orders,
 * sub-orders) and a numeric man-hours range, and decides for each WorkReport whether it stays
 * visible. Initialize rebuilds each Filter collection from new name lists and keeps the entries
 * that already exist. FilterReport is then called per report: it runs one check per filter, ANDs
 * the results into WorkReport.IsVisible, and refreshes the derived flags. Two derived layers are
 * recomputed from the collections: CheckThreeState sets the tri-state "select all" values, and
 * CheckAnyFilterEnabled sets the per-filter enabled flags and the status bar text. Commands route
 * search, select-all and popup events from the view into private handlers.
 */
using ClientCommand;
using ClientExtensions.Helpers;
using Extensions.CommonTypes.GeneralType;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

namespace ClientAnalyticsWorkReport.CommonItems
{
    /// <summary>
    /// Every settable property goes through SetField, so PropertyChanged fires only when a value
    /// actually changes.
    /// </summary>
    public class FilterManager : INotifyPropertyChanged
    {
        #region Свойства

        #region

        /// <summary>
        /// Set to true by the constructor and again by ClearAllFilter.
        /// </summary>
        private bool show_statements;
        public bool ShowStatements { get => show_statements; set => SetField(ref show_statements, value); }
        #endregion

        #region Статусы поисков и поисковые фильтры
        /// <summary>
        /// Written only by OnFilterPopupOpened and OnFilterPopupClosed.
        /// </summary>
        private bool is_any_filter_popup_opened;
        public bool IsAnyFilterPopupOpened { get => is_any_filter_popup_opened; set => SetField(ref is_any_filter_popup_opened, value); }
        /// <summary>
        /// Typing into a search string does not filter anything by itself. The matching
        /// Search...FilterCommand must run to apply the string to the entries' IsVisible and
        /// IsSelected.
        /// </summary>
        private string user_filter_search_string;
        public string UserFilterSearchString { get => user_filter_search_string; set => SetField(ref user_filter_search_string, value); }
        private string department_filter_search_string;
        public string DepartmentFilterSearchString { get => department_filter_search_string; set => SetField(ref department_filter_search_string, value); }
        private string project_filter_search_string;
        public string ProjectFilterSearchString { get => project_filter_search_string; set => SetField(ref project_filter_search_string, value); }
        private string order_filter_search_string;
        public string OrderFilterSearchString { get => order_filter_search_string; set => SetField(ref order_filter_search_string, value); }
        private string sub_order_filter_search_string;
        public string SubOrderFilterSearchString { get => sub_order_filter_search_string; set => SetField(ref sub_order_filter_search_string, value); }
        #endregion

        #region Содержимое фильтров

        /// <summary>
        /// Created empty in the constructor. Within this class the instances are never replaced
        /// afterwards: the Load methods edit them in place, so bindings to the collections keep
        /// pointing at live data.
        /// </summary>
        private ObservableCollection<Filter> users_filters;
        public ObservableCollection<Filter> UsersFilters { get => users_filters; set => SetField(ref users_filters, value); }
        private ObservableCollection<Filter> departments_filters;
        public ObservableCollection<Filter> DepartmentsFilters { get => departments_filters; set => SetField(ref departments_filters, value); }
        private ObservableCollection<Filter> order_filters;
        public ObservableCollection<Filter> OrderFilters { get => order_filters; set => SetField(ref order_filters, value); }
        private ObservableCollection<Filter> sub_order_filters;
        public ObservableCollection<Filter> SubOrderFilters { get => sub_order_filters; set => SetField(ref sub_order_filters, value); }

        private ObservableCollection<Filter> projects_filters;
        public ObservableCollection<Filter> ProjectsFilters { get => projects_filters; set => SetField(ref projects_filters, value); }
        #endregion

        #region Состояние каждого фильтра

        /// <summary>
        /// This and the per-list flags below are written only by CheckAnyFilterEnabled. A list
        /// filter counts as enabled when at least one of its entries is unselected. The Load
        /// methods read these flags to choose the initial selection of entries that appear for the
        /// first time.
        /// </summary>
        private bool is_any_filter_enabled;
        public bool IsAnyFilterEnabled { get => is_any_filter_enabled; set => SetField(ref is_any_filter_enabled, value); }

        private bool is_project_filter_enabled;
        public bool IsProjectFilterEnabled { get => is_project_filter_enabled; set => SetField(ref is_project_filter_enabled, value); }

        private bool is_user_filter_enabled;
        public bool IsUserFilterEnabled { get => is_user_filter_enabled; set => SetField(ref is_user_filter_enabled, value); }

        private bool is_sub_order_filter_enabled;
        public bool IsSubOrderFilterEnabled { get => is_sub_order_filter_enabled; set => SetField(ref is_sub_order_filter_enabled, value); }

        private bool is_order_filter_enabled;
        public bool IsOrderFilterEnabled { get => is_order_filter_enabled; set => SetField(ref is_order_filter_enabled, value); }

        private bool is_department_filter_enabled;
        public bool IsDepartmentFilterEnabled { get => is_department_filter_enabled; set => SetField(ref is_department_filter_enabled, value); }

        private bool is_man_hours_filter_enabled;
        public bool IsManHoursFilterEnabled { get => is_man_hours_filter_enabled; set => SetField(ref is_man_hours_filter_enabled, value); }

        /// <summary>
        /// Rebuilt at the end of every CheckAnyFilterEnabled run from the enabled flags.
        /// </summary>
        private string status_bar_filters_string;
        public string StatusBarFiltersString { get => status_bar_filters_string; set => SetField(ref status_bar_filters_string, value); }

        #endregion

        #region Фильтрация суммы по диапазону

        /// <summary>
        /// Holds digits only. Null or empty means there is no lower bound for CheckManHoursFilter.
        /// </summary>
        private string amount_start;
        public string AmountStart
        {
            get => amount_start;
            // Every run of non-digits is removed before storing, so "1 2a3" becomes "123", "-5"
            // becomes "5" and "7.5" becomes "75"; a sign or decimal point can never be kept.
            // Passing null makes Regex.Replace throw ArgumentNullException.
            set => SetField(ref amount_start, Regex.Replace(value, @"[^0-9]+", string.Empty, RegexOptions.IgnoreCase).Trim());
        }

        private string amount_end;
        public string AmountEnd
        {
            get => amount_end;
            // Same digit-only cleanup as AmountStart. Empty means there is no upper bound.
            set => SetField(ref amount_end, Regex.Replace(value, @"[^0-9]+", string.Empty, RegexOptions.IgnoreCase).Trim());
        }
        #endregion

        #region Состояние промежуточных элементов

        #region Состояния я фильтров Три состояния

        /// <summary>
        /// These tri-state values are true when every entry of the list is selected, false when
        /// none are, and null when the list is mixed. CheckThreeState computes them, and the
        /// *AllChanged handlers receive the view's new value.
        /// </summary>
        private bool? is_user_filter_all_checked;
        public bool? IsUserFilterAllChecked { get => is_user_filter_all_checked; set => SetField(ref is_user_filter_all_checked, value); }

        private bool? is_projects_filter_all_checked;
        public bool? IsProjectsFilterAllChecked { get => is_projects_filter_all_checked; set => SetField(ref is_projects_filter_all_checked, value); }

        private bool? is_departments_filter_all_checked;
        public bool? IsDepartmentsFilterAllChecked { get => is_departments_filter_all_checked; set => SetField(ref is_departments_filter_all_checked, value); }

        private bool? is_order_filter_all_checked;
        public bool? IsOrderFilterAllChecked { get => is_order_filter_all_checked; set => SetField(ref is_order_filter_all_checked, value); }

        private bool? is_sub_order_filter_all_checked;
        public bool? IsSubOrderFilterAllChecked { get => is_sub_order_filter_all_checked; set => SetField(ref is_sub_order_filter_all_checked, value); }
        #endregion
        #endregion
        #endregion

        #region КОММАНДЫ

        #region Команды поиска

        /// <summary>
        /// Each command wraps the private Search...Filter method of the same list. Running it
        /// applies that list's current search string.
        /// </summary>
        public SyncCommand SearchProjectFilterCommand { get; }
        public SyncCommand SearchUserFilterCommand { get; }
        public SyncCommand SearchDepartmentFilterCommand { get; }
        public SyncCommand SearchOrderFilterCommand { get; }
        public SyncCommand SearchSubOrderFilterCommand { get; }
        #endregion

        #region

        /// <summary>
        /// Wraps ClearManHours, which empties both bounds and recomputes the enabled flags.
        /// </summary>
        public SyncCommand ClearManHoursCommand { get; }
        #endregion

        #region Команды оперешения

        /// <summary>
        /// These commands carry the new value of a "select all" checkbox. The handlers treat null
        /// the same as unchecking.
        /// </summary>
        public SyncCommand<bool?> UserFilterAllChangedCommand { get; }

        public SyncCommand<bool?> ProjectFilterAllChangedCommand { get; }

        public SyncCommand<bool?> DepartmentFilterAllChangedCommand { get; }

        public SyncCommand<bool?> OrderFilterAllChangedCommand { get; }

        public SyncCommand<bool?> SubOrderFilterAllChangedCommand { get; }
        #endregion

        #region Команды пре/пост операции

        /// <summary>
        /// Pair of commands that only toggle IsAnyFilterPopupOpened.
        /// </summary>
        public SyncCommand FilterPopupOpenedCommand { get; }

        public SyncCommand FilterPopupClosedCommand { get; }

        #endregion
        #endregion
        #region КОНСТРУКТОР И СОБЫТИЯ
        /// <summary>
        /// The collections must exist before CheckAnyFilterEnabled and CheckThreeState run, because
        /// both enumerate them. With all five lists empty, every All(...) check is true, so every
        /// list flag ends false, every tri-state value ends false, the man-hours flag is false
        /// because both bounds are null, and the status bar gets the no-filters text. As a result,
        /// the first Initialize creates every entry selected.
        /// </summary>
        public FilterManager()
        {
            UsersFilters = new ObservableCollection<Filter>();
            DepartmentsFilters = new ObservableCollection<Filter>();
            ProjectsFilters = new ObservableCollection<Filter>();
            OrderFilters = new ObservableCollection<Filter>();
            SubOrderFilters = new ObservableCollection<Filter>();

            CheckAnyFilterEnabled();
            CheckThreeState();
            // Assigned after the checks; those two calls do not read it.
            ShowStatements = true;

            #region КОМАНДЫ

            // Command objects are created last. Each one only stores a reference to its handler,
            // so the order relative to the state setup above does not matter for these calls.
            SearchProjectFilterCommand = new SyncCommand(SearchProjectFilter);
            SearchUserFilterCommand = new SyncCommand(SearchUserFilter);
            SearchDepartmentFilterCommand = new SyncCommand(SearchDepartmentFilter);
            SearchOrderFilterCommand = new SyncCommand(SearchOrderFilter);
            SearchSubOrderFilterCommand = new SyncCommand(SearchSubOrderFilter);

            ClearManHoursCommand = new SyncCommand(ClearManHours);

            UserFilterAllChangedCommand = new SyncCommand<bool?>(UserFilterAllChanged);
            ProjectFilterAllChangedCommand = new SyncCommand<bool?>(ProjectFilterAllChanged);
            DepartmentFilterAllChangedCommand = new SyncCommand<bool?>(DepartmentFilterAllChanged);
            OrderFilterAllChangedCommand = new SyncCommand<bool?>(OrderFilterAllChanged);
            SubOrderFilterAllChangedCommand = new SyncCommand<bool?>(SubOrderFilterAllChanged);

            FilterPopupOpenedCommand = new SyncCommand(OnFilterPopupOpened);
            FilterPopupClosedCommand = new SyncCommand(OnFilterPopupClosed);


            #endregion
        }

        #region НОТИФАЙЕРЫ

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters need not pass it.
        /// </summary>
        protected virtual void OnPropertyChanged([CallerMemberName] string property_name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }

        /// <summary>
        /// Uses EqualityComparer&lt;T&gt;.Default: strings are compared by ordinal value, bool? by
        /// value, and the ObservableCollection properties by reference, so re-assigning the same
        /// collection instance raises nothing. Returns true only when the field was replaced and
        /// the notification was raised.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string property_name = null)
        {
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(property_name);

            return true;
        }
        #endregion
        #endregion

        #region Обработчики события изменения состояния тумблеров ВЫбрать ВСЕ для фильтров с поддержкой Three State

        /// <summary>
        /// Applies the "select all" checkbox to the user list. A null state is treated as false,
        /// and the checkbox itself is forced to false. Only visible entries change, so after a
        /// search has hidden some users, checking "all" selects only the matching ones; hidden
        /// entries keep whatever selection they had.
        /// </summary>
        private void UserFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                IsUserFilterAllChecked = false;
            }
            else
            {
                state_to_change = state.Value;
            }

            foreach (Filter user_filter in UsersFilters)
            {
                // Entries that already hold the target value are skipped, so their IsSelected
                // setter is not called again.
                if (user_filter.IsSelected != state_to_change && user_filter.IsVisible)
                {
                    user_filter.IsSelected = state_to_change;
                }
            }

            // Recomputes all five tri-state values from the collections. Example: three users, one
            // hidden and unselected; checking "all" selects the two visible ones, the list is now
            // mixed, and the checkbox becomes null rather than true.
            CheckThreeState();
        }

        /// <summary>
        /// Same rule as UserFilterAllChanged for the project list: null clears both the visible
        /// entries and the checkbox.
        /// </summary>
        private void ProjectFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                IsProjectsFilterAllChecked = false;
            }
            else
            {
                state_to_change = state.Value;
            }

            foreach (Filter project_filter in ProjectsFilters)
            {
                if (project_filter.IsSelected != state_to_change && project_filter.IsVisible)
                {
                    project_filter.IsSelected = state_to_change;
                }
            }

            CheckThreeState();
        }

        /// <summary>
        /// Same rule as UserFilterAllChanged for the department list: a null state deselects, and
        /// only visible entries change.
        /// </summary>
        private void DepartmentFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                IsUserFilterAllChecked = false;
            }
            else
            {
                state_to_change = state.Value;
            }

            foreach (Filter department_filter in DepartmentsFilters)
            {
                if (department_filter.IsSelected != state_to_change && department_filter.IsVisible)
                {
                    department_filter.IsSelected = state_to_change;
                }
            }

            // The tri-state values are recomputed from the collections afterwards, so every "all"
            // checkbox again reflects its list.
            CheckThreeState();
        }

        /// <summary>
        /// Same rule as UserFilterAllChanged for the order list: a null state deselects, and only
        /// visible entries change.
        /// </summary>
        private void OrderFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                IsUserFilterAllChecked = false;
            }
            else
            {
                state_to_change = state.Value;
            }

            foreach (Filter order_filter in OrderFilters)
            {
                if (order_filter.IsSelected != state_to_change && order_filter.IsVisible)
                {
                    order_filter.IsSelected = state_to_change;
                }
            }

            CheckThreeState();
        }

        /// <summary>
        /// Same rule as UserFilterAllChanged for the sub-order list: a null state deselects, and
        /// only visible entries change.
        /// </summary>
        private void SubOrderFilterAllChanged(bool? state)
        {
            bool state_to_change;

            if (state == null)
            {
                state_to_change = false;
                IsUserFilterAllChecked = false;
            }
            else
            {
                state_to_change = state.Value;
            }

            foreach (Filter sub in SubOrderFilters)
            {
                if (sub.IsSelected != state_to_change && sub.IsVisible)
                {
                    sub.IsSelected = state_to_change;
                }
            }

            CheckThreeState();
        }
        #endregion

        #region Вспомогательные функции

        /// <summary>
        /// Empty strings pass through the digit filter unchanged. CheckAnyFilterEnabled then turns
        /// IsManHoursFilterEnabled off and rebuilds the status text.
        /// </summary>
        private void ClearManHours()
        {
            AmountStart = "";
            AmountEnd = "";
            CheckAnyFilterEnabled();
        }

        /// <summary>
        /// Selects every entry, hidden or not, which lets CheckDepartmentFilters take its
        /// all-selected shortcut for every report. Neither flags nor visibility are recomputed
        /// here.
        /// </summary>
        private void ClearDepartmentFilter()
        {
            foreach (Filter filter in DepartmentsFilters)
            {
                filter.IsSelected = true;
            }
        }

        /// <summary>
        /// Same as ClearDepartmentFilter for the user list.
        /// </summary>
        private void ClearUserFilter()
        {
            foreach (Filter filter in UsersFilters)
            {
                filter.IsSelected = true;
            }
        }

        /// <summary>
        /// Same as ClearDepartmentFilter for the project list.
        /// </summary>
        private void ClearProjectFilter()
        {
            foreach (Filter filter in ProjectsFilters)
            {
                filter.IsSelected = true;
            }
        }

        /// <summary>
        /// Same as ClearDepartmentFilter for the order list.
        /// </summary>
        private void ClearOrderFilter()
        {
            foreach (Filter filter in OrderFilters)
            {
                filter.IsSelected = true;
            }
        }

        /// <summary>
        /// Same as ClearDepartmentFilter for the sub-order list.
        /// </summary>
        private void ClearSubOrderFilter()
        {
            foreach (Filter filter in SubOrderFilters)
            {
                filter.IsSelected = true;
            }
        }

        #endregion

        #region Поиск по фильтрам и управление их видимостью

        /// <summary>
        /// Case-insensitive substring match, done by lower-casing both sides. With the search "ab",
        /// "LAB-1" is shown and selected, while "Xy" is hidden and deselected. The search therefore
        /// changes the filter itself, not only what the popup lists. A null, empty or
        /// whitespace-only search string makes every entry visible and selected again, which drops
        /// any earlier manual choices.
        /// </summary>
        private void SearchProjectFilter()
        {
            if (!string.IsNullOrWhiteSpace(ProjectFilterSearchString))
            {
                foreach (Filter project_filter in ProjectsFilters)
                {

                    // Visibility and selection are both set from the same match result, so a
                    // hidden entry is always unselected right after a search.
                    project_filter.IsVisible = project_filter.Name.ToLower().Contains(ProjectFilterSearchString.ToLower());
                    project_filter.IsSelected = project_filter.Name.ToLower().Contains(ProjectFilterSearchString.ToLower());
                }
            }
            else
            {
                foreach (Filter project_filter in ProjectsFilters)
                {
                    project_filter.IsVisible = true;
                    project_filter.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Same matching and reset rules as SearchProjectFilter, applied to the user list.
        /// </summary>
        private void SearchUserFilter()
        {
            if (!string.IsNullOrWhiteSpace(UserFilterSearchString))
            {
                foreach (Filter user_filter in UsersFilters)
                {

                    user_filter.IsVisible = user_filter.Name.ToLower().Contains(UserFilterSearchString.ToLower());
                    user_filter.IsSelected = user_filter.Name.ToLower().Contains(UserFilterSearchString.ToLower());
                }
            }
            else
            {
                foreach (Filter user_filter in UsersFilters)
                {
                    user_filter.IsVisible = true;
                    user_filter.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Same matching and reset rules as SearchProjectFilter, applied to the department list.
        /// </summary>
        private void SearchDepartmentFilter()
        {
            if (!string.IsNullOrWhiteSpace(DepartmentFilterSearchString))
            {
                foreach (Filter department_filter in DepartmentsFilters)
                {

                    department_filter.IsVisible = department_filter.Name.ToLower().Contains(DepartmentFilterSearchString.ToLower());
                    department_filter.IsSelected = department_filter.Name.ToLower().Contains(DepartmentFilterSearchString.ToLower());
                }
            }
            else
            {
                foreach (Filter department_filter in DepartmentsFilters)
                {
                    department_filter.IsVisible = true;
                    department_filter.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Same matching and reset rules as SearchProjectFilter, applied to the order list.
        /// </summary>
        private void SearchOrderFilter()
        {
            if (!string.IsNullOrWhiteSpace(OrderFilterSearchString))
            {
                foreach (Filter order_filter in OrderFilters)
                {

                    order_filter.IsVisible = order_filter.Name.ToLower().Contains(OrderFilterSearchString.ToLower());
                    order_filter.IsSelected = order_filter.Name.ToLower().Contains(OrderFilterSearchString.ToLower());
                }
            }
            else
            {
                foreach (Filter order_filter in OrderFilters)
                {
                    order_filter.IsVisible = true;
                    order_filter.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Same matching and reset rules as SearchProjectFilter, applied to the sub-order list.
        /// </summary>
        private void SearchSubOrderFilter()
        {
            if (!string.IsNullOrWhiteSpace(SubOrderFilterSearchString))
            {
                foreach (Filter sub_order_filter in SubOrderFilters)
                {

                    sub_order_filter.IsVisible = sub_order_filter.Name.ToLower().Contains(SubOrderFilterSearchString.ToLower());
                    sub_order_filter.IsSelected = sub_order_filter.Name.ToLower().Contains(SubOrderFilterSearchString.ToLower());
                }
            }
            else
            {
                foreach (Filter sub_order_filter in SubOrderFilters)
                {
                    sub_order_filter.IsVisible = true;
                    sub_order_filter.IsSelected = true;
                }
            }
        }

        #endregion

        #region Функции, которые проверяют фильтры для одного отчета

        /// <summary>
        /// When every user entry is selected, the report passes without a lookup; an empty list
        /// also lands here. Otherwise the entry is found by the user's FullNameLong. Single needs
        /// exactly one entry with that name: LoadUserFilters keeps names unique, and a user that
        /// was never loaded makes Single throw.
        /// </summary>
        private bool CheckUserFilters(WorkReport report)
        {
            if (UsersFilters.All(filter => filter.IsSelected))
            {
                return true;
            }
            else
            {
                Filter filter_single = UsersFilters.Single(filter => filter.Name == report.LaborCosts.CommonUser.FullNameLong);
                return filter_single.IsSelected;
            }
        }

        /// <summary>
        /// The all-selected shortcut avoids the lookup. Otherwise the report's department decides
        /// the result.
        /// </summary>
        private bool CheckDepartmentFilters(WorkReport report)
        {
            if (DepartmentsFilters.All(filter => filter.IsSelected))
            {
                return true;
            }
            else
            {
                // Reports whose user has no department are matched against the "Без отдела" entry,
                // which LoadDepartmentFilters always adds.
                if (report.LaborCosts.CommonUser.CommonDepartment == null)
                {
                    Filter no_department_filter = DepartmentsFilters.SingleOrDefault(filter => filter.Name == "Без отдела");
                    if (no_department_filter != null)
                    {
                        return no_department_filter.IsSelected;
                    }
                }

                // For other reports the department name must match exactly one loaded entry, or
                // Single throws.
                Filter filter_single = DepartmentsFilters.Single(filter => filter.Name == report.LaborCosts.CommonUser.CommonDepartment.Name);

                return filter_single.IsSelected;
            }
        }

        /// <summary>
        /// Unlike the user and department checks, a WorkReasonName with no entry does not throw.
        /// SingleOrDefault returns null, and the ?? turns that into false, so the report is hidden.
        /// </summary>
        private bool CheckProjectFilters(WorkReport report)
        {
            if (ProjectsFilters.All(filter => filter.IsSelected))
            {
                return true;
            }
            else
            {
                Filter filter_single = ProjectsFilters.SingleOrDefault(filter => filter.Name == report.WorkReasonName);
                return filter_single?.IsSelected ?? false;
            }
        }

        /// <summary>
        /// Null or whitespace orders map to the "Не указан" entry, which LoadOrderFilters always
        /// adds. Any other order needs exactly one entry with the same name, since Single throws
        /// otherwise.
        /// </summary>
        private bool CheckOrderFilters(WorkReport report)
        {
            if (OrderFilters.All(filter => filter.IsSelected))
            {
                return true;
            }
            else
            {
                Filter filter_single;
                if (string.IsNullOrWhiteSpace(report.Order))
                {
                    filter_single = OrderFilters.Single(filter => filter.Name == "Не указан");
                }
                else
                {
                    filter_single = OrderFilters.Single(filter => filter.Name == report.Order);
                }

                return filter_single.IsSelected;
            }
        }

        /// <summary>
        /// Blank sub-orders map to "Не указан" through Single; that entry is always added by
        /// LoadSubOrderFilters. A named sub-order without an entry gets null from SingleOrDefault,
        /// and the report is hidden.
        /// </summary>
        private bool CheckSubOrderFilters(WorkReport report)
        {
            if (SubOrderFilters.All(filter => filter.IsSelected))
            {
                return true;
            }
            else
            {
                Filter filter_single;
                if (string.IsNullOrWhiteSpace(report.SubOrder))
                {
                    filter_single = SubOrderFilters.Single(filter => filter.Name == "Не указан");
                }
                else
                {
                    filter_single = SubOrderFilters.SingleOrDefault(filter => filter.Name == report.SubOrder);
                }
                return filter_single?.IsSelected ?? false;
            }
        }

        /// <summary>
        /// Both bounds are inclusive, and each one is optional. AmountStart "10" with an empty
        /// AmountEnd keeps 10.0 hours and above. "10" and "20" keep 10 to 20, so 20.5 is hidden. A
        /// bound that fails int.TryParse, such as empty text or digits beyond int.MaxValue, counts
        /// as absent. With neither bound set, every report passes. If start is greater than end, no
        /// report can pass.
        /// </summary>
        private bool CheckManHoursFilter(WorkReport report)
        {
            // The int bounds are widened to double for the comparisons, so fractional hours are
            // compared exactly against whole-number bounds.
            double hours = report.LaborCosts.TotalLaborCosts;
            bool start_ok = int.TryParse(AmountStart, out int start_int);
            bool end_ok = int.TryParse(AmountEnd, out int end_int);

            if (start_ok && end_ok)
            {
                return hours >= start_int && hours <= end_int;
            }
            else if (start_ok)
            {
                return hours >= start_int;
            }
            else if (end_ok)
            {
                return hours <= end_int;
            }

            return true;
        }

        #endregion

        #region ОСНОВНЫЕ ФУНКЦИИ ЗАГРУЗКИ ФИЛЬТРОВ И ИХ ФОРМИРОВАНИЯ

        /// <summary>
        /// Rebuilds the project list from the reason names and keeps existing Filter objects, so
        /// their selection survives a reload. It first builds a de-duplicated candidate list. Next
        /// it removes existing entries that FilterQualityComparer finds absent from the candidates.
        /// Finally it appends candidates whose Name is not yet present. Surviving entries keep
        /// their positions, and new entries go to the end.
        /// </summary>
        private void LoadProjectFilters(List<string> new_reason_names_list)
        {
            List<Filter> new_filters_list = new List<Filter>();

            foreach (string new_reason_name in new_reason_names_list)
            {
                // A repeated name keeps only its first occurrence. The check scans the list built
                // so far, so the cost grows with the square of the name count.
                if (new_filters_list.All(filter => filter.Name != new_reason_name))
                {
                    Filter new_filter = new Filter();
                    new_filter.Name = new_reason_name;
                    // New entries start unselected while the project filter is active and selected
                    // while it is not. Example: with one of three projects selected, a project
                    // appearing in the new data starts unselected, so the active filter does not
                    // widen. IsProjectFilterEnabled still holds the value from the previous
                    // CheckAnyFilterEnabled run.
                    new_filter.IsSelected = !IsProjectFilterEnabled;

                    new_filters_list.Add(new_filter);
                }
            }

            // ToList materializes the entries to remove before any removal. Removing from
            // ProjectsFilters while Except is still enumerating it would throw
            // InvalidOperationException.
            List<Filter> filter_to_remove = ProjectsFilters.Except(new_filters_list, new FilterQualityComparer()).ToList();

            foreach (Filter filter in filter_to_remove)
            {
                ProjectsFilters.Remove(filter);
            }

            foreach (Filter filter in new_filters_list)
            {
                // Matching by Name means an existing entry with the same name stays in place with
                // its own selection, and the fresh candidate is discarded.
                if (ProjectsFilters.All(old_filter => old_filter.Name != filter.Name))
                {
                    ProjectsFilters.Add(filter);
                }
            }
        }

        /// <summary>
        /// Same three-step rebuild as LoadProjectFilters, keyed by department name, with
        /// IsDepartmentFilterEnabled deciding the selection of new entries.
        /// </summary>
        private void LoadDepartmentFilters(List<CommonDepartment> new_departments_list)
        {
            List<Filter> new_filters_list = new List<Filter>();

            foreach (CommonDepartment common_department in new_departments_list)
            {
                if (new_filters_list.All(filter => filter.Name != common_department.Name))
                {
                    Filter new_filter = new Filter();
                    new_filter.Name = common_department.Name;
                    new_filter.IsSelected = !IsDepartmentFilterEnabled;

                    new_filters_list.Add(new_filter);
                }
            }

            // "Без отдела" is always present after a load, so CheckDepartmentFilters finds an
            // entry for users without a department. It is added only if no real department already
            // carries that name.
            if (new_filters_list.All(filter => filter.Name != "Без отдела"))
            {
                Filter new_filter = new Filter();
                new_filter.Name = "Без отдела";
                new_filter.IsSelected = !IsDepartmentFilterEnabled;

                new_filters_list.Add(new_filter);
            }

            // Materialized before removing, for the same reason as in LoadProjectFilters.
            List<Filter> filter_to_remove = DepartmentsFilters.Except(new_filters_list, new FilterQualityComparer()).ToList();

            foreach (Filter filter in filter_to_remove)
            {
                DepartmentsFilters.Remove(filter);
            }

            foreach (Filter filter in new_filters_list)
            {
                if (DepartmentsFilters.All(old_filter => old_filter.Name != filter.Name))
                {
                    DepartmentsFilters.Add(filter);
                }
            }
        }

        /// <summary>
        /// Same three-step rebuild as LoadProjectFilters. Null or whitespace orders are dropped
        /// before de-duplication, since blank orders are represented by "Не указан".
        /// </summary>
        private void LoadOrderFilters(List<string> new_orders_list)
        {
            List<Filter> new_filters_list = new List<Filter>();

            foreach (string new_filter in new_orders_list.Where(s => !string.IsNullOrWhiteSpace(s)))
            {
                if (!string.IsNullOrWhiteSpace(new_filter))
                {
                    if (new_filters_list.All(filter => filter.Name != new_filter))
                    {
                        Filter filter = new Filter();
                        filter.Name = new_filter;
                        filter.IsSelected = !IsOrderFilterEnabled;

                        new_filters_list.Add(filter);
                    }
                }
            }

            // "Не указан" is always added so that CheckOrderFilters can match reports with a blank
            // order. The ordinal comparison gives the same result as the != used in the other Load
            // methods.
            if (new_filters_list.All(filter => !string.Equals(filter.Name, "Не указан", StringComparison.Ordinal)))
            {
                Filter filter = new Filter();
                filter.Name = "Не указан";
                filter.IsSelected = !IsOrderFilterEnabled;

                new_filters_list.Add(filter);
            }

            // "Счет 25" is added even when none of the given orders carries that name, so it is
            // always offered as a choice.
            if (new_filters_list.All(filter => !string.Equals(filter.Name, "Счет 25", StringComparison.Ordinal)))
            {
                Filter filter = new Filter();
                filter.Name = "Счет 25";
                filter.IsSelected = !IsOrderFilterEnabled;

                new_filters_list.Add(filter);
            }

            // Materialized before removing, for the same reason as in LoadProjectFilters.
            List<Filter> filter_to_remove = OrderFilters.Except(new_filters_list, new FilterQualityComparer()).ToList();

            foreach (Filter filter in filter_to_remove)
            {
                OrderFilters.Remove(filter);
            }

            foreach (Filter filter in new_filters_list)
            {
                if (OrderFilters.All(old_filter => old_filter.Name != filter.Name))
                {
                    OrderFilters.Add(filter);
                }
            }
        }

        /// <summary>
        /// Same three-step rebuild as LoadProjectFilters. Blank sub-orders are skipped, and "Не
        /// указан" stands for them.
        /// </summary>
        private void LoadSubOrderFilters(List<string> new_suborders_list)
        {
            List<Filter> new_filters_list = new List<Filter>();

            foreach (string suborder_name in new_suborders_list.Where(s => !string.IsNullOrWhiteSpace(s)))
            {
                if (new_filters_list.All(filter => filter.Name != suborder_name))
                {
                    Filter new_filter = new Filter();
                    new_filter.Name = suborder_name;
                    new_filter.IsSelected = !IsSubOrderFilterEnabled;

                    new_filters_list.Add(new_filter);
                }
            }

            // Always present after a load, so CheckSubOrderFilters can match reports with a blank
            // sub-order through Single.
            if (new_filters_list.All(filter => filter.Name != "Не указан"))
            {
                Filter new_filter = new Filter();
                new_filter.Name = "Не указан";
                new_filter.IsSelected = !IsSubOrderFilterEnabled;

                new_filters_list.Add(new_filter);
            }

            // Materialized before removing, for the same reason as in LoadProjectFilters.
            List<Filter> filter_to_remove = SubOrderFilters.Except(new_filters_list, new FilterQualityComparer()).ToList();

            foreach (Filter filter in filter_to_remove)
            {
                SubOrderFilters.Remove(filter);
            }

            foreach (Filter filter in new_filters_list)
            {
                if (SubOrderFilters.All(old_filter => old_filter.Name != filter.Name))
                {
                    SubOrderFilters.Add(filter);
                }
            }
        }

        /// <summary>
        /// Same three-step rebuild as LoadProjectFilters, keyed by FullNameLong. Two users sharing
        /// a FullNameLong become one entry that carries the first user's Id.
        /// </summary>
        private void LoadUserFilters(List<CommonUser> new_users)
        {
            List<Filter> new_filters_list = new List<Filter>();

            foreach (CommonUser common_user in new_users)
            {
                if (new_filters_list.All(filter => filter.Name != common_user.FullNameLong))
                {
                    Filter new_filter = new Filter();
                    new_filter.Name = common_user.FullNameLong;
                    new_filter.IsSelected = !IsUserFilterEnabled;
                    // The user's Id travels with the entry in AdditionalData. It is not read by
                    // any check in this class, which match on Name.
                    new_filter.AdditionalData = common_user.Id;

                    new_filters_list.Add(new_filter);
                }
            }

            // Materialized before removing, for the same reason as in LoadProjectFilters.
            List<Filter> filter_to_remove = UsersFilters.Except(new_filters_list, new FilterQualityComparer()).ToList();

            foreach (Filter filter in filter_to_remove)
            {
                UsersFilters.Remove(filter);
            }

            foreach (Filter filter in new_filters_list)
            {
                // An existing entry that matches by name keeps its old AdditionalData and
                // selection; the new Id is not copied over.
                if (UsersFilters.All(old_filter => old_filter.Name != filter.Name))
                {
                    UsersFilters.Add(filter);
                }
            }
        }

        #endregion

        #region ОСНОВНЫЕ Функции для внешнего вызова

        #region ПРЕ/ПОСТ операции

        /// <summary>
        /// Sets the popup flag to true; nothing else changes.
        /// </summary>
        private void OnFilterPopupOpened()
        {
            IsAnyFilterPopupOpened = true;
        }

        /// <summary>
        /// Sets the popup flag to false; nothing else changes.
        /// </summary>
        private void OnFilterPopupClosed()
        {
            IsAnyFilterPopupOpened = false;
        }
        #endregion

        #region Фильтровка и выбор всего и очистка всех фильтров

        /// <summary>
        /// The five list clears run before ClearManHours on purpose. ClearManHours ends with
        /// CheckAnyFilterEnabled, which then sees every entry selected and both bounds empty, so it
        /// turns every enabled flag off and sets the no-filters status text.
        /// </summary>
        internal void ClearAllFilter()
        {
            ClearDepartmentFilter();
            ClearUserFilter();
            ClearProjectFilter();
            ClearOrderFilter();
            ClearSubOrderFilter();
            ClearManHours();
            ShowStatements = true;

            // The search strings are emptied only after the flags are recomputed. Because SetField
            // raises PropertyChanged, a bound search box is cleared as well.
            DepartmentFilterSearchString = string.Empty;
            OrderFilterSearchString = string.Empty;
            SubOrderFilterSearchString = string.Empty;
            UserFilterSearchString = string.Empty;
            ProjectFilterSearchString = string.Empty;
        }

        /// <summary>
        /// For each list, three checks run in a fixed order, and each later one overwrites the
        /// earlier: any entry selected gives null, all selected then gives true, none selected then
        /// gives false. Example with selected, unselected, selected: Any sets null, neither All
        /// check matches, and the result is null. An empty list passes both All checks and ends
        /// false.
        /// </summary>
        internal void CheckThreeState()
        {
            #region Фильтр Пользователей

            if (UsersFilters.Any(filter => filter.IsSelected))
            {
                IsUserFilterAllChecked = null;
            }

            if (UsersFilters.All(filter => filter.IsSelected))
            {
                IsUserFilterAllChecked = true;
            }

            if (UsersFilters.All(filter => !filter.IsSelected))
            {
                IsUserFilterAllChecked = false;
            }

            #endregion

            #region Фильтр Отделов

            if (DepartmentsFilters.Any(filter => filter.IsSelected))
            {
                IsDepartmentsFilterAllChecked = null;
            }

            if (DepartmentsFilters.All(filter => filter.IsSelected))
            {
                IsDepartmentsFilterAllChecked = true;
            }

            if (DepartmentsFilters.All(filter => !filter.IsSelected))
            {
                IsDepartmentsFilterAllChecked = false;
            }

            #endregion

            #region Фильтр Проектов

            if (ProjectsFilters.Any(filter => filter.IsSelected))
            {
                IsProjectsFilterAllChecked = null;
            }

            if (ProjectsFilters.All(filter => filter.IsSelected))
            {
                IsProjectsFilterAllChecked = true;
            }

            if (ProjectsFilters.All(filter => !filter.IsSelected))
            {
                IsProjectsFilterAllChecked = false;
            }

            #endregion

            #region Фильтр Заказов

            if (OrderFilters.Any(filter => filter.IsSelected))
            {
                IsOrderFilterAllChecked = null;
            }

            if (OrderFilters.All(filter => filter.IsSelected))
            {
                IsOrderFilterAllChecked = true;
            }

            if (OrderFilters.All(filter => !filter.IsSelected))
            {
                IsOrderFilterAllChecked = false;
            }

            #endregion

            #region Фильтр Подзаказов

            if (SubOrderFilters.Any(filter => filter.IsSelected))
            {
                IsSubOrderFilterAllChecked = null;
            }

            if (SubOrderFilters.All(filter => filter.IsSelected))
            {
                IsSubOrderFilterAllChecked = true;
            }

            if (SubOrderFilters.All(filter => !filter.IsSelected))
            {
                IsSubOrderFilterAllChecked = false;
            }

            #endregion
        }

        #endregion

        #region Инициализация, Фильтровка и проверка состояния фильтров

        /// <summary>
        /// Every list is passed in full and replaces the previous set of names for its filter. The
        /// Load methods run before the two recompute calls for two reasons: they read the enabled
        /// flags left by the previous run to choose the selection of new entries, and the
        /// recomputes must see the rebuilt lists. On the first call after construction every flag
        /// is false, so every entry starts selected.
        /// </summary>
        public void Initialize(List<CommonUser> new_users, List<CommonDepartment> new_departments_list,
            List<string> new_orders_list, List<string> new_suborders_list, List<string> new_reason_names_list)
        {
            LoadProjectFilters(new_reason_names_list);
            LoadDepartmentFilters(new_departments_list);
            LoadOrderFilters(new_orders_list);
            LoadUserFilters(new_users);
            LoadSubOrderFilters(new_suborders_list);
            CheckThreeState();
            CheckAnyFilterEnabled();
        }

        /// <summary>
        /// All six checks are evaluated before they are combined, so a check that throws stops the
        /// call even when another check would have hidden the report. The report is visible only if
        /// every check passes.
        /// </summary>
        internal void FilterReport(WorkReport work_report)
        {
            bool user_satus = CheckUserFilters(work_report);
            bool department_status = CheckDepartmentFilters(work_report);
            bool project_status = CheckProjectFilters(work_report);
            bool man_hours_status = CheckManHoursFilter(work_report);
            bool order_status = CheckOrderFilters(work_report);
            bool suborder_status = CheckSubOrderFilters(work_report);

            work_report.IsVisible = user_satus && project_status && department_status
                                    && man_hours_status && order_status && suborder_status;

            // Both recomputes run once per report, so filtering n reports recomputes the flags n
            // times, each time over all five lists.
            CheckThreeState();
            CheckAnyFilterEnabled();
        }

        /// <summary>
        /// For each list, the first condition holds for any non-empty list, because either some
        /// entry is selected or none is. The flag is therefore set true, and then reset to false
        /// when all entries are selected. The net result: the flag is true exactly when at least
        /// one entry is unselected, and an empty list ends false.
        /// </summary>
        private void CheckAnyFilterEnabled()
        {
            #region Проверка состояния каждого фильтра

            if (UsersFilters.Any(filter => filter.IsSelected) || UsersFilters.All(filter => !filter.IsSelected))
            {
                IsUserFilterEnabled = true;
            }

            if (UsersFilters.All(filter => filter.IsSelected))
            {
                IsUserFilterEnabled = false;
            }

            if (DepartmentsFilters.Any(filter => filter.IsSelected) ||
                DepartmentsFilters.All(filter => !filter.IsSelected))
            {
                IsDepartmentFilterEnabled = true;
            }

            if (DepartmentsFilters.All(filter => filter.IsSelected))
            {
                IsDepartmentFilterEnabled = false;
            }

            if (ProjectsFilters.Any(filter => filter.IsSelected) || ProjectsFilters.All(filter => !filter.IsSelected))
            {
                IsProjectFilterEnabled = true;
            }

            if (ProjectsFilters.All(filter => filter.IsSelected))
            {
                IsProjectFilterEnabled = false;
            }
            #endregion

            #region Проверка состоняния фильтра Заказов и Подзаказов

            if (OrderFilters.Any(filter => filter.IsSelected) || OrderFilters.All(filter => !filter.IsSelected))
            {
                IsOrderFilterEnabled = true;
            }

            if (OrderFilters.All(filter => filter.IsSelected))
            {
                IsOrderFilterEnabled = false;
            }

            if (SubOrderFilters.Any(filter => filter.IsSelected) || SubOrderFilters.All(filter => !filter.IsSelected))
            {
                IsSubOrderFilterEnabled = true;
            }

            if (SubOrderFilters.All(filter => filter.IsSelected))
            {
                IsSubOrderFilterEnabled = false;
            }
            #endregion

            #region Фильтр ТЗ

            // The man-hours filter counts as on when either bound has text, even when that text
            // later fails int.TryParse. For example, a bound longer than int.MaxValue shows as
            // enabled in the status bar but is ignored when filtering.
            IsManHoursFilterEnabled = !(string.IsNullOrWhiteSpace(AmountStart) &&
                                        string.IsNullOrWhiteSpace(AmountEnd));
            #endregion

            #region Сводный фильтр

            // True when any of the six filters is on.
            IsAnyFilterEnabled = (IsUserFilterEnabled ||
                                 IsDepartmentFilterEnabled ||
                                 IsProjectFilterEnabled ||
                                 IsManHoursFilterEnabled ||
                                 IsOrderFilterEnabled) || IsSubOrderFilterEnabled;
            #endregion

            #region Строка статуса

            if (!IsUserFilterEnabled && !IsDepartmentFilterEnabled && !IsProjectFilterEnabled &&
                !IsManHoursFilterEnabled && !IsOrderFilterEnabled && !IsSubOrderFilterEnabled)
            {
                // Shown only when all six flags are off, which is also the state right after
                // construction.
                StatusBarFiltersString = "Фильтры не выбраны";
            }
            else
            {
                // The parts are collected in a fixed order: user, department, project, order,
                // sub-order, man-hours. This order does not depend on which filter was set first.
                string filter_string = "Выбраны фильтры по: ";
                List<string> filters = new List<string>();

                if (IsUserFilterEnabled)
                {
                    filters.Add("Пользователю");
                }
                if (IsDepartmentFilterEnabled)
                {
                    filters.Add("Отделу");
                }
                if (IsProjectFilterEnabled)
                {
                    filters.Add("Проекту");
                }
                if (IsOrderFilterEnabled)
                {
                    filters.Add("Заказу");
                }
                if (IsSubOrderFilterEnabled)
                {
                    filters.Add("Подзаказу");
                }
                if (IsManHoursFilterEnabled)
                {
                    filters.Add("Трудозатратам");
                }

                foreach (string filter_name in filters)
                {
                    filter_string += filter_name + ", ";
                }

                // Each name is followed by ", ", and Trim strips the trailing comma and space.
                // With the user and man-hours filters on, the result is "Выбраны фильтры по:
                // Пользователю, Трудозатратам".
                StatusBarFiltersString = filter_string.Trim(',', ' ');
            }
            #endregion
        }
        #endregion

        #endregion
    }
}
