/*
 * Keeps, per user id, the IsNew and IsRead flags of three analytics warning kinds (invalid
 * projects, exceeded median, decreased productivity) in a ProfilesSummarySettings object that the
 * single lazily created instance loads once from local settings. Each batch Get method merges a
 * fresh result with the stored flags. Users present get their stored flags, or a new unread state;
 * users absent lose that warning kind; then the settings are saved. The SetRead methods mark one
 * warning kind as read for one user and save. A separate event relays the user id of a closed
 * invalid-path dialog.
 */
namespace ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab
{
    using System.Collections.Concurrent;
    using System.Linq;
    using System;
    using System.Collections.Generic;

    using ClientExtensions.Contracts.Logic;

    using Extensions.CommonTypes;
    using Extensions.CommonTypes.GeneralType;
    using Extensions.Enums.FrontEnd.Analytic;
    using Extensions.Interfaces.Logic.MainServer;
    using Extensions.LocalSettingsModels;
    using System.Threading;

    /// <summary>
    /// Синглтон
    /// Нужен только для ПТВ для операций, требующих независимости от вьюмоделей
    /// </summary>
    public sealed class ProfilesSummaryTableClientLogic
    {
        #region Singleton field and property

        /// <summary>
        /// ExecutionAndPublication lets only one thread run the private constructor, so the
        /// settings are loaded once and every caller shares the same state object.
        /// </summary>
        private static readonly Lazy<ProfilesSummaryTableClientLogic> instance =
            new Lazy<ProfilesSummaryTableClientLogic>(
                () => new ProfilesSummaryTableClientLogic(),
                LazyThreadSafetyMode.ExecutionAndPublication);

        public static ProfilesSummaryTableClientLogic Instance
        {
            get
            {
                return instance.Value;
            }
        }        

        private ProfilesSummaryTableClientLogic()
        {
            this.local_settings = ClientLogic.LANROTOGeneral.Instace.LocalSettingsLogic;
            // All later reads and writes go to this one in-memory settings object, which reaches
            // storage only when a method calls SaveState.
            this.profiles_summary_settings = this.local_settings.GetState<ProfilesSummarySettings>(typeof(ProfilesSummarySettings));

            // Loaded settings may lack the dictionary; creating it here lets every method below
            // use UsersAndWarningStates without a null check.
            if (this.profiles_summary_settings.UsersAndWarningStates == null)
                this.profiles_summary_settings.UsersAndWarningStates =
                    new ConcurrentDictionary<int, HashSet<ProfilesSummarySettings.WarningState>>();
        }

        #endregion Singleton field and property

        #region Fields

        private readonly IProfileSummaryTableLogic summary_table_logic;

        private ILocalSettingsLogic local_settings;

        private ProfilesSummarySettings profiles_summary_settings;

        #endregion Fields

        #region Events

        /// <summary>
        /// Raised by InvokeEventInvalidPathClosed with the user id as the event argument.
        /// </summary>
        public event EventHandler<CommonEventArgs<int>> OnDialogInvalidPathClosed;

        #endregion Events

        #region Private Methods

        /// <summary>
        /// Очищает состояния для тех пользователей, для которых нет такие ошибки у присланных невалидных проектов.
        /// </summary>
        private void ClearNotSentUsersInSettings(IEnumerable<int> users_id, AnalyticWarningType warning_type)
        {
            // Selects users stored in settings but missing from the latest result: stored {5, 7}
            // and sent {5} leaves 7. For a ConcurrentDictionary, Keys is a snapshot, so the
            // TryRemove calls in the loop don't disturb this enumeration.
            var not_sent_users_id = this.profiles_summary_settings.UsersAndWarningStates.Keys.Except(
                users_id);             //Выбираем тех, кто не прислал невалидные проекты

            foreach (var user in not_sent_users_id)
            {
                this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(user, out var states); //Состояния тех, кто не присылал невалидные проекты

                if (states != null && states.Count > 0)
                {
                    // Only the given warning kind is removed; a user who still has another kind,
                    // say ExceedMedian after InvalidProjects is cleared, keeps the entry.
                    states.RemoveWhere(s => s.Warning == warning_type);

                    if (states.Count == 0)
                    {
                        this.profiles_summary_settings.UsersAndWarningStates.TryRemove(user, out _); //Если больше ничего нет, удалим
                    }
                }
                else
                {
                    // A user entry with a null or empty set carries no warnings and is removed
                    // outright.
                    this.profiles_summary_settings.UsersAndWarningStates.TryRemove(user, out _);     //Если ничего нет, удалим
                }
            }
        }

        #endregion Private Methods

        #region Internal methods

        #region Invalid Projects

        /// <summary>
        /// если вообще есть все же кто_то с некорректными проектами, то мы возвращаем состояние новое ли оно или нет
        /// если некорректных проектов нет (т.е. исправленные), то мы проверяем, есть ли он в сетинге, если он есть, то удаляем из сетинга его
        /// </summary>
        internal (int, (InvalidProject[], bool, bool)) GetProcessedInvalidProjectFromSettings(int id_user, InvalidProject[] invalid_projects)
        {
            // Returns (user id, (projects, IsNew, IsRead)). Unlike the batch methods, this one
            // never calls SaveState, so its changes stay in memory until a later method saves.
            if (invalid_projects != null && invalid_projects.Length > 0)
            {
                if (this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(id_user, out var states))
                {
                    // SingleOrDefault throws if the set holds more than one state of this kind;
                    // the code here adds a state only when none of that kind is found.
                    var invalid_projects_warning = states.SingleOrDefault(w => w.Warning == AnalyticWarningType.InvalidProjects);

                    if (invalid_projects_warning != null)
                        return (id_user, (invalid_projects, invalid_projects_warning.IsNew, invalid_projects_warning.IsRead));
                    else
                    {
                        // A user who already has other warnings but not this kind gets a new
                        // unread state, which is reported as new.
                        states.Add(new ProfilesSummarySettings.WarningState { Warning = AnalyticWarningType.InvalidProjects, IsNew = true, IsRead = false });
                        return (id_user, (invalid_projects, true, false));
                    }
                }
                else
                {
                    // TryAdd does nothing if the user was added between TryGetValue and here; the
                    // returned flags are (true, false) either way.
                    this.profiles_summary_settings.UsersAndWarningStates.TryAdd(id_user,
                        new HashSet<ProfilesSummarySettings.WarningState> {
                            new ProfilesSummarySettings.WarningState
                            {
                                Warning = AnalyticWarningType.InvalidProjects,
                                IsNew = true,
                                IsRead = false
                            }
                        });

                    return (id_user, (invalid_projects, true, false));
                }
            }
            else
            {
                // No invalid projects means the warning has gone away. Its stored state is
                // dropped, and the user is removed when nothing else remains.
                if (this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(id_user, out var states))
                {
                    if (states != null && states.Count > 0)
                    {
                        states.RemoveWhere(s => s.Warning == AnalyticWarningType.InvalidProjects);

                        if (states.Count == 0)
                        {
                            this.profiles_summary_settings.UsersAndWarningStates.TryRemove(id_user, out _);
                        }
                    }
                    else
                    {
                        this.profiles_summary_settings.UsersAndWarningStates.TryRemove(id_user, out _);
                    }
                }

                // An empty array comes back with flags (true, false), whatever was stored before.
                return (id_user, (Array.Empty<InvalidProject>(), true, false));
            }
        }

        internal Dictionary<int, (InvalidProject[], bool, bool)> GetProcessedInvalidProjectsFromSettings(
            Dictionary<int, InvalidProject[]> invalid_users_and_projects)
        {
            // Holds one entry per incoming user; the flags are the stored IsNew and IsRead, or
            // (true, false) for a warning seen for the first time.
            var result = new Dictionary<int, (InvalidProject[], bool, bool)>();

            foreach (var user_and_invalid_projects in invalid_users_and_projects)
            {
                if (this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(user_and_invalid_projects.Key, out var states))
                {
                    var invalid_projects_warning = states.SingleOrDefault(w => w.Warning == AnalyticWarningType.InvalidProjects);

                    if (invalid_projects_warning != null)
                        result.Add(user_and_invalid_projects.Key, (user_and_invalid_projects.Value, invalid_projects_warning.IsNew, invalid_projects_warning.IsRead));
                    else
                    {
                        // Adding to the existing set changes the settings object in place, so the
                        // save after the loop persists it.
                        states.Add(new ProfilesSummarySettings.WarningState { Warning = AnalyticWarningType.InvalidProjects, IsNew = true, IsRead = false });
                        result.Add(user_and_invalid_projects.Key, (user_and_invalid_projects.Value, true, false));
                    }
                }
                else
                {
                    this.profiles_summary_settings.UsersAndWarningStates.TryAdd(user_and_invalid_projects.Key,
                        new HashSet<ProfilesSummarySettings.WarningState> {
                            new ProfilesSummarySettings.WarningState
                            {
                                Warning = AnalyticWarningType.InvalidProjects,
                                IsNew = true,
                                IsRead = false
                            }
                        });

                    result.Add(user_and_invalid_projects.Key, (user_and_invalid_projects.Value, true, false));
                }
            }

            // Runs after the loop so that the users just processed are excluded; users absent from
            // the incoming dictionary lose their InvalidProjects state. An empty dictionary clears
            // this kind for every stored user.
            ClearNotSentUsersInSettings(invalid_users_and_projects.Keys, AnalyticWarningType.InvalidProjects);

            // One save covers both the states added in the loop and the removals above.
            this.local_settings.SaveState(this.profiles_summary_settings);

            return result;
        }

        internal (bool, bool) SetReadInvalidProjectsWarningStateInSettings(int id_user)
        {
            // The user must already have an entry: a missing key leaves states null, and the next
            // line throws InvalidOperationException.
            this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(id_user, out var states);

            var warning = (states ?? throw new InvalidOperationException("states == null"))
                .SingleOrDefault(w => w.Warning == AnalyticWarningType.InvalidProjects);

            if (warning != null)
            {
                warning.SetReadWarning();
            }
            else
            {
                // When the user has other warnings but not this kind, a state that is already read
                // and not new is stored directly.
                var invalid_project_warning = new ProfilesSummarySettings.WarningState
                {
                    Warning = AnalyticWarningType.InvalidProjects,
                    IsNew = false,
                    IsRead = true
                };

                states.Add(invalid_project_warning);
            }

            this.local_settings.SaveState(this.profiles_summary_settings);

            // The pair is always (false, true), the values of the added state; it is not read back
            // from the stored state after SetReadWarning.
            return (false, true);
        }

        #endregion Invalid Projects

        #region Exceeded Median

        /// <summary>
        /// Applies the same merge as GetProcessedInvalidProjectsFromSettings to the ExceedMedian
        /// kind: stored flags or (true, false) for each incoming user, then clearing of absent
        /// users, then one save.
        /// </summary>
        internal Dictionary<int, (ExceedingMedian[], bool, bool)> GetProcessedExceedMedianWarningFromSettings(
            Dictionary<int, ExceedingMedian[]> users_and_exceeding_medians)
        {
            var result = new Dictionary<int, (ExceedingMedian[], bool, bool)>();

            foreach (var user_and_exceeded_medians in users_and_exceeding_medians)
            {
                if (this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(user_and_exceeded_medians.Key,
                    out var states))
                {
                    var exceed_median_warning = states.SingleOrDefault(w => w.Warning == AnalyticWarningType.ExceedMedian);

                    if (exceed_median_warning != null)
                        result.Add(user_and_exceeded_medians.Key,
                            (user_and_exceeded_medians.Value, exceed_median_warning.IsNew, exceed_median_warning.IsRead));
                    else
                    {
                        states.Add(new ProfilesSummarySettings.WarningState { Warning = AnalyticWarningType.ExceedMedian, IsNew = true, IsRead = false });
                        result.Add(user_and_exceeded_medians.Key, (user_and_exceeded_medians.Value, true, false));
                    }
                }
                else
                {
                    this.profiles_summary_settings.UsersAndWarningStates.TryAdd(user_and_exceeded_medians.Key,
                        new HashSet<ProfilesSummarySettings.WarningState> {
                            new ProfilesSummarySettings.WarningState
                            {
                                Warning = AnalyticWarningType.ExceedMedian,
                                IsNew = true,
                                IsRead = false
                            }
                        });

                    result.Add(user_and_exceeded_medians.Key, (user_and_exceeded_medians.Value, true, false));
                }
            }

            // Users no longer exceeding the median lose only their ExceedMedian state; their other
            // warning kinds stay.
            ClearNotSentUsersInSettings(users_and_exceeding_medians.Keys, AnalyticWarningType.ExceedMedian);

            this.local_settings.SaveState(this.profiles_summary_settings);

            return result;
        }

        /// <summary>
        /// Marks ExceedMedian as read for one user; throws InvalidOperationException if the user
        /// has no entry, and otherwise returns (false, true).
        /// </summary>
        internal (bool, bool) SetReadExceedMedianWarningStateInSettings(int id_user)
        {
            this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(id_user, out var states);

            var warning = (states ?? throw new InvalidOperationException("states == null"))
                .SingleOrDefault(w => w.Warning == AnalyticWarningType.ExceedMedian);

            if (warning != null)
            {
                warning.SetReadWarning();
            }
            else
            {
                var exceed_median_warning = new ProfilesSummarySettings.WarningState
                {
                    Warning = AnalyticWarningType.ExceedMedian,
                    IsNew = false,
                    IsRead = true
                };

                states.Add(exceed_median_warning);
            }

            this.local_settings.SaveState(this.profiles_summary_settings);

            return (false, true);
        }

        #endregion Exceeded Median

        #region Decrease Productivity

        /// <summary>
        /// Applies the same merge to DecreaseProductivity, keyed by user id, with one
        /// DecreasedProductivityComplex per user instead of an array.
        /// </summary>
        internal Dictionary<int, (DecreasedProductivityComplex, bool, bool)> GetProcessedDecreaseProductivityWarningFromSettings(
            Dictionary<int, DecreasedProductivityComplex> users_and_decreased_productivity)
        {
            var result = new Dictionary<int, (DecreasedProductivityComplex, bool, bool)>();

            foreach (var pair in users_and_decreased_productivity)
            {
                if (this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(pair.Key, out var states))
                {
                    var exceed_median_warning = states.SingleOrDefault(w => w.Warning == AnalyticWarningType.DecreaseProductivity);

                    if (exceed_median_warning != null)
                        result.Add(pair.Key, (pair.Value, exceed_median_warning.IsNew, exceed_median_warning.IsRead));
                    else
                    {
                        states.Add(new ProfilesSummarySettings.WarningState { Warning = AnalyticWarningType.DecreaseProductivity, IsNew = true, IsRead = false });
                        result.Add(pair.Key, (pair.Value, true, false));
                    }
                }
                else
                {
                    this.profiles_summary_settings.UsersAndWarningStates.TryAdd(pair.Key,
                        new HashSet<ProfilesSummarySettings.WarningState> {
                            new ProfilesSummarySettings.WarningState
                            {
                                Warning = AnalyticWarningType.DecreaseProductivity,
                                IsNew = true,
                                IsRead = false
                            }
                        });

                    result.Add(pair.Key, (pair.Value, true, false));
                }
            }

            // Clearing and saving come after the loop for the same reason as in the other batch
            // methods.
            ClearNotSentUsersInSettings(users_and_decreased_productivity.Keys, AnalyticWarningType.DecreaseProductivity);

            this.local_settings.SaveState(this.profiles_summary_settings);

            return result;
        }

        /// <summary>
        /// Marks DecreaseProductivity as read; the user must already have an entry in
        /// UsersAndWarningStates, or InvalidOperationException is thrown before anything is saved.
        /// </summary>
        internal (bool, bool) SetReadDecreaseProductivityWarningStateInSettings(int id_user)
        {
            this.profiles_summary_settings.UsersAndWarningStates.TryGetValue(id_user, out var states);

            var warning = (states ?? throw new InvalidOperationException("states == null"))
                .SingleOrDefault(w => w.Warning == AnalyticWarningType.DecreaseProductivity);

            if (warning != null)
            {
                warning.SetReadWarning();
            }
            else
            {
                var decrease_productivity_warning = new ProfilesSummarySettings.WarningState
                {
                    Warning = AnalyticWarningType.DecreaseProductivity,
                    IsNew = false,
                    IsRead = true
                };

                // The added state starts read and not new, so a later batch Get reports (false,
                // true) while the user still has this warning.
                states.Add(decrease_productivity_warning);
            }

            this.local_settings.SaveState(this.profiles_summary_settings);

            return (false, true);
        }

        #endregion Decrease Productivity

        #region Invalid project path

        /// <summary>
        /// The event carries only the user id; with no subscribers, nothing happens.
        /// </summary>
        internal void InvokeEventInvalidPathClosed(int user_id)
        {
            this.OnDialogInvalidPathClosed?.Invoke(this, new CommonEventArgs<int>(user_id));
        }

        #endregion Invalid project path

        #endregion Internal methods
    }
}
