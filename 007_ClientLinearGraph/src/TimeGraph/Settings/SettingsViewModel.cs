/*
 * Builds the settings panel of the time graph and keeps its settings collection in step with the
 * linear-graph settings logic. The constructor loads the stored viewing settings into Settings and
 * then subscribes to its changes. Each change raises FiltersAny, writes the whole collection back
 * through SettingTrySet and refreshes the value lists of the five user and department pickers.
 * ViewingProperties holds the layout tree of groups, checks, selectors and creators that the view
 * binds to. GetSettingValueDescriptionAsync turns a stored filter value into display text, and
 * SortItem supplies the sort choices.
 */
using ClientCommand;
using ClientExtensions.Contracts.Settings;
using ClientLogic;
using ClientUserControls.Models;
using ClientUserControls.Models.SettingsManager;
using ClientUserControls.ViewModels.SettingsManager;
using Extensions;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ClientLinearGraph.TimeGraph.Settings
{
    /// <summary>
    /// Settings panel model. Every editor in the layout receives this instance, so they all read
    /// and write the same inherited Settings collection.
    /// </summary>
    public class SettingsViewModel : SettingsCollectionModel
    {

        /// <summary>
        /// Root of the bindable layout; set once at the end of the constructor, and SetProperty
        /// raises the change notification for it.
        /// </summary>
        private List<object> viewing_properties;
        public List<object> ViewingProperties
        {
            get => viewing_properties;
            set => SetProperty(ref viewing_properties, value);
        }

        /// <summary>
        /// May be null; the picker sources use model?. and GetUsername returns null without it.
        /// </summary>
        private readonly TimeGraphModel model;

        /// <summary>
        /// Taken from the shared LANROTOSettings instance; both the initial load and every later
        /// write-back go through it.
        /// </summary>
        private readonly ILinearGraphSettingsLogic settings_logic;
        public ILinearGraphSettingsLogic SettingsLogic => settings_logic;

        /// <summary>
        /// Search text editor stored under SettingId.SearchValue; the two search commands write to
        /// its Value.
        /// </summary>
        private readonly TextSettingViewModel search_text;
        public TextSettingViewModel SearchValueModel => search_text;

        /// <summary>
        /// These five pickers are assigned inside the ViewingProperties initializer further down.
        /// They are kept as fields so the CollectionChanged handler can refresh their value lists.
        /// </summary>
        private readonly SettingCreatorViewModel gips;
        private readonly SettingCreatorViewModel responsibles;
        private readonly SettingCreatorViewModel responsible_deps;
        private readonly SettingCreatorViewModel executors;
        private readonly SettingCreatorViewModel executor_deps;

        /// <summary>
        /// True when any setting's Id falls below SettingId.FullnameFilter (see IsFilterSetting);
        /// the handler re-raises it on every collection change.
        /// </summary>
        public bool FiltersAny => Settings.Any(IsFilterSetting);

        /// <summary>
        /// Sets the search value to the command argument; ClearSearchSyncCommand sets it to null.
        /// </summary>
        private readonly SyncCommand<string> search_sync_command;
        public SyncCommand<string> SearchSyncCommand => search_sync_command;
        private readonly SyncCommand clear_search_sync_command;
        public SyncCommand ClearSearchSyncCommand => clear_search_sync_command;
        private readonly SyncCommand clear_filters_sync_command;
        public SyncCommand ClearFiltersSyncCommand => clear_filters_sync_command;

        /// <summary>
        /// Order matters here: stored settings are added before the CollectionChanged handler is
        /// attached, so the initial load is neither written back nor triggers a refresh.
        /// </summary>
        public SettingsViewModel(TimeGraphModel model)
            : base()
        {
            this.model = model;

            search_text = new TextSettingViewModel(this, (int)SettingId.SearchValue);
            search_sync_command = new SyncCommand<string>(o => search_text.Value = o);
            clear_search_sync_command = new SyncCommand(() => search_text.Value = null);
            // The matches are copied with ToList first so the collection is not modified while
            // Where enumerates it. Each Remove fires CollectionChanged, so removing three filters
            // persists and refreshes three times.
            clear_filters_sync_command = new SyncCommand(() => Settings.Where(IsFilterSetting).ToList().ForEach(s => Settings.Remove(s)));

            settings_logic = LANROTOSettings.Instance.LinearGraphSettingsLogic;

            // When GetViewingSettings returns null, an empty sequence is used and nothing is
            // added.
            Settings.AddRange(settings_logic.GetViewingSettings()?.Select(sd => new SettingModel(this, sd)) ?? Enumerable.Empty<SettingModel>());
            // The handler ignores what changed; it always reacts to the full current collection.
            Settings.CollectionChanged += (_, _)
                =>
            {
                RaisePropertyChanged(nameof(FiltersAny));

                // Sends the Data of every current setting, not just the changed one, so the stored
                // state always mirrors the whole collection.
                SettingTrySet((l) =>
                    {
                        l.SetViewingSettings(Settings.Select((setting) => setting.Data));
                    }
                );

                // Each picker's filter hides values already present in Settings with the same Id.
                // Refreshing re-runs that filter, so a value disappears once chosen and comes back
                // once removed.
                gips.Values.Refresh();
                responsibles.Values.Refresh();
                responsible_deps.Values.Refresh();
                executors.Values.Refresh();
                executor_deps.Values.Refresh();
            };

            // A single ascending sort on SettingValuePresentation, given to all five user and
            // department pickers.
            var descending = new SortDescription[]
            {
                new SortDescription("SettingValuePresentation", ListSortDirection.Ascending)
            };

            // Creates SortItem ids 1 through 6. The kit statuses below get ids 1 through 5 and the
            // project statuses 1 through 9, each wrapped as ISettingValue.
            var sorting_values = new Collection<ISettingValue>(
                Enumerable.Range(1, 6).Select((i) => (ISettingValue)new SortItem(i)).ToList());
            var kits_status_values = new Collection<ISettingValue>(
                Enumerable.Range(1, 5).Select((i) => (ISettingValue)new KitStatus(i)).ToList());
            var projects_state_values = new Collection<ISettingValue>(
                Enumerable.Range(1, 9).Select((i) => (ISettingValue)new ProjectStatus(i)).ToList());

            // Layout: a horizontal row holding a 200-wide column (search and sort header,
            // search-by checks, sort type selector) and a filters column. The filters column has a
            // header above three 300-wide groups: statuses, dates and users.
            ViewingProperties = new List<object>() {
                new SettingsGroupViewModel()
                {
                    Orientation = Orientation.Horizontal,

                    Items =
                    {
                        new SettingsGroupViewModel()
                        {
                            // The border thickness values draw only the right and bottom edges, so
                            // each group is separated from its neighbours.
                            Orientation = Orientation.Vertical,
                            BorderThickness = new Thickness(0, 0, 1, 1),

                            Width = 200D,

                            Items =
                            {
                                new SettingsGroupViewModel()
                                {
                                    Orientation = Orientation.Vertical,
                                    BorderThickness = new Thickness(0, 0, 0, 1),

                                    Header = "Поиск и сортировка",
                                },

                                new SettingsGroupViewModel()
                                {
                                    Orientation = Orientation.Vertical,

                                    Header = "Искать по:",

                                    Items =
                                    {
                                        new CheckSettingViewModel(this, (int)SettingId.FullnameFilter, "Полное имя"),
                                        new CheckSettingViewModel(this, (int)SettingId.CypherFilter, "Шифр"),
                                        new CheckSettingViewModel(this, (int)SettingId.OrderFilter, "Заказ"),
                                        new CheckSettingViewModel(this, (int)SettingId.SubOrderFilter, "Подзаказ")
                                    }
                                },

                                new SettingsGroupViewModel()
                                {
                                    Orientation = Orientation.Vertical,

                                    Items =
                                    {
                                        new SettingValueSelectorViewModel(this, (int)SettingId.SortFieldType, sorting_values, "Тип сортировки:")
                                    }
                                }
                            }
                        },
                        new SettingsGroupViewModel()
                        {
                            Orientation = Orientation.Vertical,

                            Items =
                            {
                                new SettingsGroupViewModel()
                                {
                                    Orientation = Orientation.Vertical,
                                    BorderThickness = new Thickness(0, 0, 0, 1),

                                    Header = "Фильтры"
                                },

                                new SettingsGroupViewModel()
                                {
                                    Orientation = Orientation.Horizontal,

                                    Items =
                                    {
                                        new SettingsGroupViewModel()
                                        {
                                            // Each SettingCreatorViewModel is followed by a
                                            // SettingsViewerViewModel whose predicate selects
                                            // settings with the same Id, so the values added by a
                                            // creator are listed right under it.
                                            Orientation = Orientation.Vertical,
                                            BorderThickness = new Thickness(0, 0, 1, 1),

                                            Width = 300D,

                                            Header = "Статусы",

                                            Items =
                                            {
                                                new SettingCreatorViewModel(this, (int)SettingId.FilterProjectState, projects_state_values, "Проекты:"),
                                                new SettingsViewerViewModel(this, p => p.Id == (int)SettingId.FilterProjectState),
                                                new SettingCreatorViewModel(this, (int)SettingId.FilterKitState, kits_status_values, "Комплекты:"),
                                                new SettingsViewerViewModel(this, p => p.Id == (int)SettingId.FilterKitState)
                                            }
                                        },
                                        new SettingsGroupViewModel()
                                        {
                                            Orientation = Orientation.Vertical,
                                            BorderThickness = new Thickness(0, 0, 1, 1),

                                            Width = 300D,

                                            Header = "Даты",

                                            Items =
                                            {
                                                new CheckSettingViewModel(this, (int)SettingId.FilterCurrentProjects, "Текущие проекты"),
                                                new CheckSettingViewModel(this, (int)SettingId.FilterFutureProjects, "Будущие проекты"),
                                                new DateTimeSettingViewModel(this, (int)SettingId.FilterFromDate, "От:"),
                                                new DateTimeSettingViewModel(this, (int)SettingId.FilterToDate, "До:")
                                            }
                                        },
                                        new SettingsGroupViewModel()
                                        {
                                            Orientation = Orientation.Vertical,
                                            BorderThickness = new Thickness(0, 0, 0, 1),

                                            Width = 300D,

                                            Header = "Пользователи",

                                            Items =
                                            {
                                                (gips = new SettingCreatorViewModel(this, (int)SettingId.FilterGIP, model?.GiPs, "ГИП:", descending,
                                                    p => !Settings.Any(s => s.Id.Equals((int)SettingId.FilterGIP) && ((ISettingValue)p).SettingValueData.Equals(s.Value)))),
                                                new SettingsViewerViewModel(this, p => p.Id == (int)SettingId.FilterGIP),
                                                (responsibles = new SettingCreatorViewModel(this, (int)SettingId.FilterResponsibleUser, model?.Users, "Ответственный:", descending,
                                                    p => !Settings.Any(s => s.Id == (int)SettingId.FilterResponsibleUser && ((ISettingValue)p).SettingValueData.Equals(s.Value)))),
                                                new SettingsViewerViewModel(this, p => p.Id == (int)SettingId.FilterResponsibleUser),
                                                (responsible_deps = new SettingCreatorViewModel(this, (int)SettingId.FilterResponsibleDep, model?.Deps, "Отдел ответственного:", descending,
                                                    p => !Settings.Any(s => s.Id == (int)SettingId.FilterResponsibleDep && ((ISettingValue)p).SettingValueData.Equals(s.Value)))),
                                                new SettingsViewerViewModel(this, p => p.Id == (int)SettingId.FilterResponsibleDep),
                                                (executors = new SettingCreatorViewModel(this, (int)SettingId.FilterExecutorUser, model?.Users, "Исполнитель:", descending,
                                                    p => !Settings.Any(s => s.Id == (int)SettingId.FilterExecutorUser && ((ISettingValue)p).SettingValueData.Equals(s.Value)))),
                                                new SettingsViewerViewModel(this, p => p.Id == (int)SettingId.FilterExecutorUser),
                                                (executor_deps = new SettingCreatorViewModel(this, (int)SettingId.FilterExecutorDep, model?.Deps, "Отдел исполнителя:", descending,
                                                    p => !Settings.Any(s => s.Id == (int)SettingId.FilterExecutorDep && ((ISettingValue)p).SettingValueData.Equals(s.Value)))),
                                                new SettingsViewerViewModel(this, p => p.Id == (int)SettingId.FilterExecutorDep)
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            };
        }

        /// <summary>
        /// Relies on the SettingId order: every id numerically below FullnameFilter counts as a
        /// filter, so a new filter id must be placed before FullnameFilter.
        /// </summary>
        private bool IsFilterSetting(SettingModel s) => s.Id < (int)SettingId.FullnameFilter;
        /// <summary>
        /// Public helper for writing through the settings logic; the handler above uses it to
        /// persist the collection.
        /// </summary>
        public void SettingTrySet(System.Action<ILinearGraphSettingsLogic> setter)
        {
            // Any exception from the setter is discarded, so a failed write never stops the rest
            // of the CollectionChanged handler.
            try { setter(settings_logic); } catch { }
        }

        /// <summary>
        /// Returns display text for a filter value. User and department ids are looked up
        /// asynchronously in the model, and status ids are formatted by their classes.
        /// </summary>
        public override async Task<string> GetSettingValueDescriptionAsync(int id, object value)
        {
            // Returns value when it is a T, otherwise default(T); the argument only fixes T. So
            // WithDef(-1) on a non-int value gives 0, and on a boxed 7 gives 7.
            T WithDef<T>(T def)
                =>(value is T val) ? val : default(T);

            // Returns null when there is no model or when the user lookup gives null.
            async Task<string> GetUsername(int v_id) => model == null ? null : (await model.GetUserAsync(v_id))?.SettingValuePresentation;
            // Falls back to a fixed not-found text when the department lookup or its Name is null.
            async Task<string> GetDepname(int v_id) => (await model.GetDepAsync(v_id))?.Name ?? "Отдел не найден";

            // The int id is cast to SettingId. GIP, responsible and executor share GetUsername,
            // and the two department filters share GetDepname.
            switch ((SettingId)id)
            {
                case SettingId.FilterGIP:
                    return await GetUsername(WithDef(-1));
                case SettingId.FilterResponsibleUser:
                    return await GetUsername(WithDef(-1));
                case SettingId.FilterResponsibleDep:
                    return await GetDepname(WithDef(-1));
                case SettingId.FilterExecutorUser:
                    return await GetUsername(WithDef(-1));
                case SettingId.FilterExecutorDep:
                    return await GetDepname(WithDef(-1));
                case SettingId.FilterKitState:
                    // Kit and project statuses need no lookup; a non-int value reaches Tostring as
                    // 0.
                    return KitStatus.Tostring(WithDef(0));
                case SettingId.FilterProjectState:
                    return ProjectStatus.Tostring(WithDef(0));

                // Any other id, including SearchValue and the sort and check settings, gets a
                // fixed placeholder text.
                default:
                    return "Описание настройки не задано";
            }
        }
    }

    /// <summary>
    /// One choice in the sort type selector; it exposes the plain int as the stored data.
    /// </summary>
    public class SortItem : ISettingValue
    {
        private SortId id;
        public int Id => (int)id;

        /// <summary>
        /// The int is cast to SortId without any check, so an id with no named member is still
        /// accepted.
        /// </summary>
        public SortItem(int id) => this.id = (SortId)id;

        /// <summary>
        /// The value stored in a setting is the boxed int, not the enum.
        /// </summary>
        public object SettingValueData => Id;
        public string SettingValuePresentation
        {
            get
            {
                switch (id)
                {
                    case SortId.Name:
                        return "Имя";
                    case SortId.StartPlanDate:
                        return "Дата начала этапа";
                    case SortId.StartFactDate:
                        return "Дата начала комплекта";
                    case SortId.EndPlanDate:
                        return "Дата завершения этапа";
                    case SortId.EndFactDate:
                        return "Дата выдачи комплекта";
                    case SortId.CreationDate:
                        return "Дата создания";
                }

                // Reached for any id not matched above, so an unnamed SortId still shows a default
                // label.
                return "По умолчанию";
            }
        }
    }
}
