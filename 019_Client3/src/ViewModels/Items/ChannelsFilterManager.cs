/*
 * Holds the filter state for a list of project channels and decides, channel by channel, which
 * ones stay visible. InitializeAsync fills five Filter collections: status, last status change
 * period, creation period, search options, and GIP users fetched from the core logic.
 * FilterChannel runs every check against a channel's project and combines them with AND; channels
 * with new messages or that are selected always stay visible. Commands bound to the view change
 * selections, clear date bounds or narrow the GIP list. CheckAnyFilterEnabled derives the
 * "enabled" flags and the three-state "all" checkboxes from the current selections.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.ComponentModel;
using ClientCommand;
using ClientExtensions.Helpers;
using ClientUserControls.ViewModels.CommonItem;
using CoreLogicC;

namespace Client3.ViewModels.Items
{
    /// <summary>
    /// Raises PropertyChanged only for its own properties; selection changes inside the Filter
    /// items are not observed here, so callers must call CheckAnyFilterEnabled and FilterChannel
    /// again after the user edits a filter.
    /// </summary>
    public class ChannelsFilterManager : INotifyPropertyChanged
    {
        #region Filters

        private bool is_filtration_enabled;

        private bool is_gip_filter_enabled;

        private bool is_creation_date_filter_enabled;

        private bool is_status_last_change_filter_enabled;

        private bool is_status_filter_enabled;

        /// <summary>
        /// Bound to the three-state "select all" checkbox for statuses: true when every status is
        /// selected, false when none is, null when only some are, as set by CheckThreeState.
        /// </summary>
        private bool? is_status_all_options_checked;

        private bool? is_gip_all_options_checked;

        /// <summary>
        /// These texts are both the display names of the period filters and the case labels in
        /// CheckLastStatusChangeFilters, so changing one text changes which switch branch a filter
        /// reaches.
        /// </summary>
        private const string last_change_over_three_months = "Более трёх месяцев назад";

        private const string last_change_over_six_months = "Более шести месяцев назад";

        private const string last_change_over_one_year = "Более одного года назад";

        private const string last_change_within_three_months = "До трёх месяцев назад";

        private const string last_change_within_six_months = "До шести месяцев назад";

        private const string last_change_within_one_year = "До одного года назад";

        /// <summary>
        /// Several of these texts are the same as the last-change constants, which is fine because
        /// each switch only looks at entries from its own collection.
        /// </summary>
        private const string creation_over_six_months = "Более шести месяцев назад";

        private const string creation_over_one_year = "Более одного года назад";

        private const string creation_over_two_years = "Более двух лет назад";

        private const string creation_within_six_months = "До шести месяцев назад";

        private const string creation_within_one_year = "До одного года назад";

        private const string creation_within_two_years = "До двух лет назад";

        /// <summary>
        /// Holds exactly the three entries named by search_option1 to search_option3 after
        /// InitializeAsync; CheckSearchString looks each one up with Single.
        /// </summary>
        public ObservableCollection<Filter> SearchOptionsFiltersCollection { get; set; }

        public ObservableCollection<Filter> StatusFiltersCollection { get; set; }

        /// <summary>
        /// One entry per GIP user, with the user's id in AdditionalData; IsVisible only narrows the
        /// on-screen list, while IsSelected drives the filtering.
        /// </summary>
        public ObservableCollection<Filter> GipFiltersCollection { get; set; }

        public ObservableCollection<Filter> CreationFiltersCollection { get; set; }

        public ObservableCollection<Filter> LastChangeOfStatusFiltersCollection { get; set; }

        /// <summary>
        /// Read by SearchGipFilter through SearchGipCommand, so changing the text alone does not
        /// refilter the GIP list.
        /// </summary>
        private string gip_filter_search_string;

        public string GipFilterSearchString
        {
            get
            {
                return gip_filter_search_string;
            }
            set
            {
                SetField(ref gip_filter_search_string, value);
            }
        }

        /// <summary>
        /// Matched, lower-cased and trimmed, against short name, full name and GIP name according
        /// to the selected search options.
        /// </summary>
        private string search_string;

        public string SearchString
        {
            get
            {
                return search_string;
            }
            set
            {
                SetField(ref search_string, value);
            }
        }

 
        /// <summary>
        /// Set by CheckAnyFilterEnabled when any of the four filter groups differs from its
        /// default; the search string has no part in this flag.
        /// </summary>
        public bool IsFiltrationEnabled
        {
            get
            {
                return is_filtration_enabled;
            }
            set
            {
                SetField(ref is_filtration_enabled, value);
            }
        }


        private DateTime? last_status_update_start;

        public DateTime? LastStatusUpdateStart
        {
            get
            {
                return last_status_update_start;
            }
            set
            {
                // Only the day is kept: the time becomes 00:00:00 of that day, and null clears the
                // bound. Choosing another time on the same day therefore raises no change
                // notification.
                SetField(ref last_status_update_start, value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 0, 0, 0));
            }
        }

        private DateTime? last_status_update_end;

        public DateTime? LastStatusUpdateEnd
        {
            get
            {
                return last_status_update_end;
            }
            set
            {
                // The end bound moves to 23:59:59 of the chosen day so that the whole day is
                // included; for example, choosing 10 March keeps a change made at 18:00 on 10
                // March.
                SetField(ref last_status_update_end, value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59));
            }
        }

        private DateTime? creation_date_end;

        public DateTime? CreationDateStart
        {
            get
            {
                return creation_date_start;
            }
            set
            {
                // Stored as midnight, like the last status update start, so the creation range
                // begins at the start of the chosen day.
                SetField(ref creation_date_start, value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 0, 0, 0));
            }
        }

        private DateTime? creation_date_start;

        public DateTime? CreationDateEnd
        {
            get
            {
                return creation_date_end;
            }
            set
            {
                // Stored as 23:59:59 of the chosen day, so a project created at any time that day
                // passes the upper bound.
                SetField(ref creation_date_end, value == null ? null : new DateTime(value.Value.Year, value.Value.Month, value.Value.Day, 23, 59, 59));
            }
        }


        public bool IsStatusFilterEnabled
        {
            get
            {
                return is_status_filter_enabled;
            }
            set
            {
                SetField(ref is_status_filter_enabled, value);
            }
        }


        public bool IsStatusLastChangeFilterEnabled
        {
            get
            {
                return is_status_last_change_filter_enabled;
            }
            set
            {
                SetField(ref is_status_last_change_filter_enabled, value);
            }
        }


        public bool IsCreationDateFilterEnabled
        {
            get
            {
                return is_creation_date_filter_enabled;
            }
            set
            {
                SetField(ref is_creation_date_filter_enabled, value);
            }
        }


        public bool IsGipFilterEnabled
        {
            get
            {
                return is_gip_filter_enabled;
            }
            set
            {
                SetField(ref is_gip_filter_enabled, value);
            }
        }


        /// <summary>
        /// Written by the view through the binding and by CheckThreeState;
        /// StatusFilterAllChangedCommand applies the chosen value to every status entry.
        /// </summary>
        public bool? IsStatusAllOptionsChecked
        {
            get
            {
                return is_status_all_options_checked;
            }
            set
            {
                SetField(ref is_status_all_options_checked, value);
            }
        }

        public bool? IsGipAllOptionsChecked
        {
            get
            {
                return is_gip_all_options_checked;
            }
            set
            {
                SetField(ref is_gip_all_options_checked, value);
            }
        }
 
        #endregion

        #region Commands

        public SyncCommand SearchGipCommand { get; }

        public SyncCommand ClearCreationStartDateCommand { get; }

        public SyncCommand ClearCreationEndDateCommand { get; }

        public SyncCommand ClearLastStatusUpdateStartDateCommand { get; }

        public SyncCommand ClearLastStatusUpdateEndDateCommand { get; }

        public SyncCommand<bool?> StatusFilterAllChangedCommand { get; }

        public SyncCommand<bool?> GipFilterAllChangedCommand { get; }

        #endregion

        /// <summary>
        /// Only creates the empty collections and commands; the collections stay empty until
        /// InitializeAsync runs, and CheckSearchString and ClearStatusFilters rely on entries that
        /// only InitializeAsync adds.
        /// </summary>
        public ChannelsFilterManager()
        {
            SearchOptionsFiltersCollection = new ObservableCollection<Filter>();

            StatusFiltersCollection = new ObservableCollection<Filter>();

            GipFiltersCollection = new ObservableCollection<Filter>();

            CreationFiltersCollection = new ObservableCollection<Filter>();

            LastChangeOfStatusFiltersCollection = new ObservableCollection<Filter>();

            SearchGipCommand = new SyncCommand(SearchGipFilter);

            StatusFilterAllChangedCommand = new SyncCommand<bool?>(StatusFilterAllChanged);

            GipFilterAllChangedCommand = new SyncCommand<bool?>(GipFilterAllChanged);

            // The clear commands go through the property setters, so the matching PropertyChanged
            // is raised when the bound was not already null.
            ClearCreationStartDateCommand = new SyncCommand(() => CreationDateStart = null);

            ClearCreationEndDateCommand = new SyncCommand(() => CreationDateEnd = null);

            ClearLastStatusUpdateStartDateCommand = new SyncCommand(() => LastStatusUpdateStart = null);

            ClearLastStatusUpdateEndDateCommand = new SyncCommand(() => LastStatusUpdateEnd = null);
        }


        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string property_name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(property_name));
        }

        /// <summary>
        /// Compares with object.Equals and skips both assignment and notification when the value is
        /// unchanged; returns whether a change happened.
        /// </summary>
        protected bool SetField<T>(ref T field, T value, [CallerMemberName] string property_name = null)
        {
            if (Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(property_name);
            return true;
        }
        #endregion

        /// <summary>
        /// The fixed lists are filled synchronously first, so status, period and search filters
        /// exist before the awaited GIP request returns.
        /// </summary>
        internal async Task InitializeAsync()
        {
            LoadStatusFilters();

            LoadLastChangeFilters();

            LoadCreationTimeFilters();

            LoadSearchOptions();

            // Until this completes GipFiltersCollection is empty, and CheckGipFilters lets every
            // project through because All on an empty collection is true.
            await LoadGipFilterAsync();
        }

        /// <summary>
        /// Shows only GIP entries whose name contains the search text, ignoring case; a null, empty
        /// or whitespace text shows them all again. Selection is left untouched, so hidden entries
        /// still take part in filtering.
        /// </summary>
        private void SearchGipFilter()
        {
            if (!string.IsNullOrWhiteSpace(GipFilterSearchString))
            {
                foreach (Filter filter in GipFiltersCollection)
                {
                    filter.IsVisible = filter.Name.ToLower().Contains(GipFilterSearchString.ToLower());
                }
            }
            else
            {
                foreach (Filter filter in GipFiltersCollection)
                {
                    filter.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Adds one selected entry per user returned by the core logic; with every entry selected,
        /// CheckGipFilters lets every project through.
        /// </summary>
        private async Task LoadGipFilterAsync()
        {
            var by_gip_logic = CoreLogicFactory.Instance.ProjectByGipLogic;

            var gip_users = await by_gip_logic.GetUsersGipAsync(CancellationToken.None);

            foreach (var gip_user in gip_users)
            {
                Filter gip_filter = new Filter();
                gip_filter.Name = gip_user.FullNameLong;
                gip_filter.AdditionalData = gip_user.Id;
                // Starting selected keeps the default "no GIP restriction", which ClearGipFilters
                // and CheckAnyFilterEnabled also treat as the neutral state.
                gip_filter.IsSelected = true;

                GipFiltersCollection.Add(gip_filter);
            }
        }

        /// <summary>
        /// Added in order of period length.
        /// </summary>
        private void LoadCreationTimeFilters()
        {
            // All period entries start unselected, so CheckCreationTimeFilters lets every project
            // through until one is picked or a date bound is set.
            CreationFiltersCollection.Add(new Filter { Name = creation_over_six_months });
            CreationFiltersCollection.Add(new Filter { Name = creation_over_one_year });
            CreationFiltersCollection.Add(new Filter { Name = creation_over_two_years });
            CreationFiltersCollection.Add(new Filter { Name = creation_within_six_months });
            CreationFiltersCollection.Add(new Filter { Name = creation_within_one_year });
            CreationFiltersCollection.Add(new Filter { Name = creation_within_two_years });
        }

        private void LoadLastChangeFilters()
        {
            // Unselected by default, like the creation periods, so the last-change check starts
            // out neutral.
            LastChangeOfStatusFiltersCollection.Add(new Filter { Name = last_change_over_three_months });
            LastChangeOfStatusFiltersCollection.Add(new Filter { Name = last_change_over_six_months });
            LastChangeOfStatusFiltersCollection.Add(new Filter { Name = last_change_over_one_year });
            LastChangeOfStatusFiltersCollection.Add(new Filter { Name = last_change_within_three_months });
            LastChangeOfStatusFiltersCollection.Add(new Filter { Name = last_change_within_six_months });
            LastChangeOfStatusFiltersCollection.Add(new Filter { Name = last_change_within_one_year });
        }

        private void LoadStatusFilters()
        {
            // The default selection here matches ClearStatusFilters and the default that
            // CheckAnyFilterEnabled compares against; change all three together.
            StatusFiltersCollection.Add(new Filter { Name = in_the_work_status, IsSelected = true });
            StatusFiltersCollection.Add(new Filter { Name = closed_status, IsSelected = false });
            StatusFiltersCollection.Add(new Filter { Name = process_of_creation_status, IsSelected = true });
            StatusFiltersCollection.Add(new Filter { Name = deleted_status, IsSelected = false });
            StatusFiltersCollection.Add(new Filter { Name = in_archive_status, IsSelected = false });
        }

        private void LoadSearchOptions()
        {
            // Only the short name is searched by default; the other two options start unselected.
            SearchOptionsFiltersCollection.Add(new Filter { Name = search_option1, IsSelected = true });
            SearchOptionsFiltersCollection.Add(new Filter { Name = search_option2 });
            SearchOptionsFiltersCollection.Add(new Filter { Name = search_option3 });
        }

        /// <summary>
        /// Passes when the project's status name equals the name of any selected status entry,
        /// compared exactly and case-sensitively. With no status selected it always fails, so only
        /// channels that FilterChannel keeps anyway remain visible.
        /// </summary>
        private bool CheckStatusFilters(Extensions.CommonTypes.ProjectType.CommonProject project)
        {
            for (int i = 0; i < StatusFiltersCollection.Count; i++)
            {
                Filter filter = StatusFiltersCollection[i];

                if (filter.IsSelected && project.ProjectStatus.Name == filter.Name)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Every selected period and the date range must all hold at once. For example, with "over
        /// three months" and "within one year" both selected, a change 100 days ago passes (100
        /// &gt; 91 and 100 &lt; 364), while one 400 days ago fails the second test.
        /// </summary>
        private bool CheckLastStatusChangeFilters(Extensions.CommonTypes.ProjectType.CommonProject project)
        {
            // With no period selected and no date bound set, the group adds no restriction.
            if (LastChangeOfStatusFiltersCollection.All(filter => !filter.IsSelected) &&
                LastStatusUpdateStart == null && LastStatusUpdateEnd == null)
            {
                return true;
            }

            // Each condition starts true, so an unselected period never blocks a project;
            // condition_7 holds the result of the explicit date range.
            bool condition_1 = true;

            bool condition_2 = true;

            bool condition_3 = true;

            bool condition_4 = true;

            bool condition_5 = true;

            bool condition_6 = true;

            bool condition_7 = true;

            for (int i = 0; i < LastChangeOfStatusFiltersCollection.Count; i++)
            {
                Filter filter = LastChangeOfStatusFiltersCollection[i];

                if (!filter.IsSelected)
                {
                    continue;
                }
                switch (filter.Name)
                {
                    case last_change_over_three_months:
                        {
                            var now = DateTime.Now;
                            var value = project.StatusUpDateLocal;
                            // Years and months are approximated in days (91, 182, 364) and
                            // compared strictly, so a change exactly 91 days old passes neither
                            // the "over" nor the "within" three-months test.
                            condition_1 = (now - value) > TimeSpan.FromDays(91);
                        }
                        break;
                    case last_change_over_six_months:
                        {
                            var now = DateTime.Now;
                            var value = project.StatusUpDateLocal;
                            condition_2 = (now - value) > TimeSpan.FromDays(182);
                        }
                        break;
                    case last_change_over_one_year:
                        {
                            var now = DateTime.Now;
                            var value = project.StatusUpDateLocal;
                            // A year counts as 364 days here, so a change 364.5 days old already
                            // counts as over a year.
                            condition_3 = ((now - value)) > TimeSpan.FromDays(364);
                        }
                        break;
                    case last_change_within_three_months:
                        {
                            var now = DateTime.Now;
                            var value = project.StatusUpDateLocal;
                            condition_4 = (now - value) < TimeSpan.FromDays(91);
                        }
                        break;
                    case last_change_within_six_months:
                        {
                            var now = DateTime.Now;
                            var value = project.StatusUpDateLocal;
                            condition_5 = (now - value) < TimeSpan.FromDays(182);
                        }
                        break;
                    case last_change_within_one_year:
                        {
                            var now = DateTime.Now;
                            var value = project.StatusUpDateLocal;
                            condition_6 = (now - value) < TimeSpan.FromDays(364);
                        }
                        break;
                }

            }

            // Either bound may be missing; only the bounds that are set are checked, and both are
            // inclusive.
            if (LastStatusUpdateStart == null && LastStatusUpdateEnd != null)
            {
                condition_7 = project.StatusUpDateLocal <= LastStatusUpdateEnd;
            }
            if (LastStatusUpdateStart != null && LastStatusUpdateEnd == null)
            {
                condition_7 = project.StatusUpDateLocal >= LastStatusUpdateStart;
            }
            if (LastStatusUpdateStart != null && LastStatusUpdateEnd != null)
            {
                condition_7 = project.StatusUpDateLocal >= LastStatusUpdateStart &&
                    project.StatusUpDateLocal <= LastStatusUpdateEnd;
            }

            // Picking contradictory periods, such as over and within three months together, makes
            // every project fail.
            return condition_1 && condition_2 && condition_3 && condition_4 && condition_5 && condition_6 && condition_7;
        }

        private bool CheckCreationTimeFilters(Extensions.CommonTypes.ProjectType.CommonProject project)
        {
            // Same scheme as the last-change check, using the creation date and periods of 182,
            // 364 and 728 days.
            if (CreationFiltersCollection.All(filter => !filter.IsSelected) && CreationDateStart == null
                && CreationDateEnd == null)
            {
                return true;
            }

            bool condition_1 = true;

            bool condition_2 = true;

            bool condition_3 = true;

            bool condition_4 = true;

            bool condition_5 = true;

            bool condition_6 = true;

            bool condition_7 = true;

            for (int i = 0; i < CreationFiltersCollection.Count; i++)
            {
                Filter filter = CreationFiltersCollection[i];

                if (!filter.IsSelected)
                {
                    continue;
                }
                switch (filter.Name)
                {
                    case creation_over_six_months:
                        // DateTime.Now is read anew for each selected period, so the cut-off moves
                        // slightly during a single evaluation.
                        condition_1 = DateTime.Now - project.CreationDateLocal > TimeSpan.FromDays(182);
                        break;
                    case creation_over_two_years:
                        condition_2 = DateTime.Now - project.CreationDateLocal > TimeSpan.FromDays(728);
                        break;
                    case creation_over_one_year:
                        condition_3 = DateTime.Now - project.CreationDateLocal > TimeSpan.FromDays(364);
                        break;
                    case creation_within_six_months:
                        condition_4 = DateTime.Now - project.CreationDateLocal < TimeSpan.FromDays(182);
                        break;
                    case creation_within_one_year:
                        condition_5 = DateTime.Now - project.CreationDateLocal < TimeSpan.FromDays(364);
                        break;
                    case creation_within_two_years:
                        condition_6 = DateTime.Now - project.CreationDateLocal < TimeSpan.FromDays(728);
                        break;
                }
            }

            if (CreationDateStart == null && CreationDateEnd != null)
            {
                condition_7 = project.CreationDateLocal <= CreationDateEnd;
            }
            if (CreationDateStart != null && CreationDateEnd == null)
            {
                condition_7 = project.CreationDateLocal >= CreationDateStart;
            }
            if (CreationDateStart != null && CreationDateEnd != null)
            {
                condition_7 = project.CreationDateLocal >= CreationDateStart &&
                    project.CreationDateLocal <= CreationDateEnd;
            }

            return condition_1 && condition_2 && condition_3 && condition_4 && condition_5 && condition_6 && condition_7;
        }

        private bool CheckGipFilters(Extensions.CommonTypes.ProjectType.CommonProject project)
        {
            // Also true when the collection is empty, for example before LoadGipFilterAsync
            // completes.
            if (GipFiltersCollection.All(filter => filter.IsSelected))
            {
                return true;
            }

            for (int i = 0; i < GipFiltersCollection.Count; i++)
            {
                Filter filter = GipFiltersCollection[i];

                // Only entries whose AdditionalData is a boxed int can match; a project whose GIP
                // has no selected entry fails.
                if (filter.IsSelected && filter.AdditionalData is int id && project.IdUserGIP == id)
                {
                    return true;
                }
            }

            return false;
        }

        private bool CheckSearchString(Extensions.CommonTypes.ProjectType.CommonProject project)
        {
            // An empty or whitespace search string adds no restriction.
            if (string.IsNullOrWhiteSpace(SearchString))
            {
                return true;
            }

            // Single throws if the options were not loaded or a name occurs twice, so this needs
            // InitializeAsync to have run first.
            var short_name_filter = SearchOptionsFiltersCollection.Single(filter => filter.Name == search_option1);

            var full_name_filter = SearchOptionsFiltersCollection.Single(filter => filter.Name == search_option2);

            var gip_identifier_filter = SearchOptionsFiltersCollection.Single(filter => filter.Name == search_option3);

            bool condition_1 = true;

            bool condition_2 = true;

            bool condition_3 = true;

            // The search text is lower-cased and trimmed but the project name is only lower-cased;
            // for example, " abc " matches the short name "XABCY".
            if (!short_name_filter.IsSelected || !project.ShortName.ToLower().Contains(SearchString.ToLower().Trim()))
            {
                condition_1 = false;
            }

            if (!full_name_filter.IsSelected || !project.Name.ToLower().Contains(SearchString.ToLower().Trim()))
            {
                condition_2 = false;
            }

            // The GIP's display name is taken from the GIP filter entries, whatever their
            // selection or visibility, so a GIP missing from that list can never match by name.
            var single_filter = GipFiltersCollection.FirstOrDefault(filter => filter.AdditionalData is int id && id == project.IdUserGIP);

            if (!gip_identifier_filter.IsSelected || single_filter == null || !single_filter.Name.ToLower().Contains(SearchString.ToLower().Trim()))
            {
                condition_3 = false;
            }

            // The options combine with OR: a project passes if any selected option matches, and
            // fails for every non-empty search if no option is selected.
            return condition_1 || condition_2 || condition_3;
        }
        
        /// <summary>
        /// Restores the default selection made in LoadStatusFilters: every status is selected, then
        /// the three named ones are deselected again.
        /// </summary>
        private void ClearStatusFilters()
        {
            foreach (Filter filter in StatusFiltersCollection)
            {
                filter.IsSelected = true;
            }

            StatusFiltersCollection.Single(filter => filter.Name == in_archive_status).IsSelected = false;

            StatusFiltersCollection.Single(filter => filter.Name == deleted_status).IsSelected = false;

            StatusFiltersCollection.Single(filter => filter.Name == closed_status).IsSelected = false;
        }

        /// <summary>
        /// The setters raise PropertyChanged for the date bounds; the Is…Enabled flags stay as they
        /// are until CheckAnyFilterEnabled runs.
        /// </summary>
        private void ClearLastStatusChangeFilters()
        {
            foreach (Filter filter in LastChangeOfStatusFiltersCollection)
            {
                filter.IsSelected = false;
            }

            LastStatusUpdateStart = null;

            LastStatusUpdateEnd = null;
        }

        private void ClearCreationTimeFilters()
        {
            foreach (Filter filter in CreationFiltersCollection)
            {
                filter.IsSelected = false;
            }

            CreationDateStart = null;

            CreationDateEnd = null;
        }

        /// <summary>
        /// Selecting every GIP returns CheckGipFilters to its "no restriction" state; visibility
        /// from a previous GIP search is left unchanged.
        /// </summary>
        private void ClearGipFilters()
        {
            foreach (Filter filter in GipFiltersCollection)
            {
                filter.IsSelected = true;
            }
        }

        /// <summary>
        /// Applies the "select all" checkbox to every GIP entry and then recomputes both
        /// three-state checkboxes.
        /// </summary>
        private void GipFilterAllChanged(bool? state)
        {
            bool state_value;
            // A null state, as when a three-state checkbox is clicked while indeterminate, is
            // treated as "deselect all", and the bound property is forced to false to match.
            if (state == null)
            {
                state_value = false;
                IsGipAllOptionsChecked = false;
            }
            else
            {
                state_value = state.Value;
            }

            // Only entries whose value differs are written, which avoids setting entries that
            // already match.
            foreach (Filter filter in GipFiltersCollection)
            {
                if (filter.IsSelected != state_value)
                {
                    filter.IsSelected = state_value;
                }
            }

            // Recomputes the status checkbox as well as the GIP one, since CheckThreeState always
            // handles both.
            CheckThreeState();
        }

        /// <summary>
        /// Same behaviour as GipFilterAllChanged, but for the status entries and
        /// IsStatusAllOptionsChecked.
        /// </summary>
        private void StatusFilterAllChanged(bool? state)
        {
            bool state_value;
            if (state == null)
            {
                state_value = false;
                IsStatusAllOptionsChecked = false;
            }
            else
            {
                state_value = state.Value;
            }

            foreach (Filter filter in StatusFiltersCollection)
            {
                if (filter.IsSelected != state_value)
                {
                    filter.IsSelected = state_value;
                }
            }

            CheckThreeState();
        }

        /// <summary>
        /// The later tests override the earlier ones. For example, with 2 of 3 entries selected
        /// only the first holds and the result is null; with all selected it ends true; with none,
        /// or with an empty collection, it ends false.
        /// </summary>
        private void CheckThreeState()
        {
            // Any selection first marks the state as partial; the next two checks turn it into
            // true or false when the selection is uniform.
            if (GipFiltersCollection.Any(filter => filter.IsSelected))
            {
                IsGipAllOptionsChecked = null;
            }

            if (GipFiltersCollection.All(filter => filter.IsSelected != false))
            {
                IsGipAllOptionsChecked = true;
            }

            // Also true for an empty collection, so an empty GIP list leaves the checkbox
            // unchecked.
            if (GipFiltersCollection.All(filter => filter.IsSelected != true))
            {
                IsGipAllOptionsChecked = false;
            }

            if (StatusFiltersCollection.Any(filter => filter.IsSelected))
            {
                IsStatusAllOptionsChecked = null;
            }

            if (StatusFiltersCollection.All(filter => filter.IsSelected != false))
            {
                IsStatusAllOptionsChecked = true;
            }

            if (StatusFiltersCollection.All(filter => filter.IsSelected != true))
            {
                IsStatusAllOptionsChecked = false;
            }
        }

        /// <summary>
        /// Resets every group to its default but not the search string; the enabled flags and
        /// three-state checkboxes are only refreshed when CheckAnyFilterEnabled is called
        /// afterwards.
        /// </summary>
        internal void ClearAllFilters()
        {
            ClearGipFilters();

            ClearCreationTimeFilters();

            ClearLastStatusChangeFilters();

            ClearStatusFilters();
        }

        /// <summary>
        /// Sets IsVisible on the channel; call it for each channel after any filter change, since
        /// nothing here reacts to selection changes by itself.
        /// </summary>
        internal void FilterChannel(ChannelItemViewModel channel)
        {
            // A channel with new messages or the currently selected channel stays visible whatever
            // the filters say.
            if (channel.NewMessages || channel.IsSelected)
            {
                channel.IsVisible = true;
            }
            else
            {
                Extensions.CommonTypes.ProjectType.CommonProject project = channel.ProjectInfo;

                // Every check is run, even after one has already failed, before the results are
                // combined with AND.
                bool status_condition = CheckStatusFilters(project);

                bool last_change_condition = CheckLastStatusChangeFilters(project);

                bool creation_condition = CheckCreationTimeFilters(project);

                bool gip_condition = CheckGipFilters(project);

                bool search_condition = CheckSearchString(project);

                channel.IsVisible = status_condition && last_change_condition &&
                                    creation_condition && gip_condition && search_condition;
            }
        }

        /// <summary>
        /// A group counts as enabled when it differs from its default. Status is enabled when a
        /// default status is deselected or a non-default one is selected; the period groups when
        /// any period or date bound is set; GIP when any entry is deselected.
        /// </summary>
        internal void CheckAnyFilterEnabled()
        {
            // Compared against the defaults from LoadStatusFilters and ClearStatusFilters, so
            // restoring those exact defaults makes the flag false again.
            IsStatusFilterEnabled =
                StatusFiltersCollection.Where(filter => filter.Name == in_the_work_status || filter.Name == process_of_creation_status).Any(filter => !filter.IsSelected)
                || StatusFiltersCollection.Where(filter => filter.Name == in_archive_status || filter.Name == deleted_status || filter.Name == closed_status).Any(filter => filter.IsSelected);

            IsStatusLastChangeFilterEnabled = (LastChangeOfStatusFiltersCollection.Any(filter => filter.IsSelected) || LastStatusUpdateStart != null || LastStatusUpdateEnd != null);

            IsCreationDateFilterEnabled = (CreationFiltersCollection.Any(filter => filter.IsSelected) || CreationDateStart != null || CreationDateEnd != null);

            // False for an empty GIP list, matching CheckGipFilters, which applies no restriction
            // then.
            IsGipFilterEnabled = GipFiltersCollection.Any(filter => !filter.IsSelected);

            // Computed after the four flags above, because it reads their new values.
            IsFiltrationEnabled = IsStatusLastChangeFilterEnabled || IsStatusFilterEnabled || IsGipFilterEnabled || IsCreationDateFilterEnabled;

            CheckThreeState();
        }

        #region Const

        /// <summary>
        /// These names are display texts and also the keys CheckSearchString uses with Single, so
        /// each must stay unique in the collection.
        /// </summary>
        private const string search_option1 = "Короткое имя";

        private const string search_option2 = "Полное имя";

        private const string search_option3 = "ГИП";

        /// <summary>
        /// Status names are compared exactly with ProjectStatus.Name, so they must match the texts
        /// the projects carry.
        /// </summary>
        private const string in_the_work_status = "В работе";

        private const string closed_status = "Закрыт";

        private const string process_of_creation_status = "Процесс создания";

        private const string deleted_status = "Удалён";

        private const string in_archive_status = "В архиве";

        #endregion
    }
}
