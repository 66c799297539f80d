using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Threading;
using ClientCommand;
using ClientLinearGraph.Export;
using ClientLinearGraph.TimeGraph.DataItems;
using ClientLinearGraph.TimeGraph.Settings;
using ClientLinearGraph.TimeGraph.TimeGraphItems;
using ClientUserControls.Models.SettingsManager;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Prism.Mvvm;

namespace ClientLinearGraph.TimeGraph
{
    /// <summary>
    /// The linear graph of the user's projects: projects with their stages and kits, the users and
    /// departments met in them (offered by the filters), the filter, search and sort settings,
    /// zoom and scroll, and the Excel export. Dates are held in days since DateTime.MinValue.
    /// </summary>
    public class TimeGraphModel : BindableBase
    {
        private static readonly Lazy<TimeGraphModel> instance = new Lazy<TimeGraphModel>(() => new TimeGraphModel());
        public static TimeGraphModel Instance => instance.Value;

        private readonly Dispatcher dispatcher;
        private readonly TaskManager task_manager = new TaskManager();
        private readonly ObservableCollection<Project> projects = new ObservableCollection<Project>();
        private readonly ObservableCollection<User> gips = new ObservableCollection<User>();
        private readonly ObservableCollection<User> users = new ObservableCollection<User>();
        private readonly ObservableCollection<Dep> deps = new ObservableCollection<Dep>();
        private readonly ListCollectionView view_items;
        private readonly SettingsViewModel settings;
        private List<IGrouping<int, SettingModel>> filters_groups = new List<IGrouping<int, SettingModel>>();
        private ILookup<int, object> setting_values;
        private double scale;
        private double scroll_value = DateTime.Today.AddDays(-30).Ticks / (double)TimeSpan.TicksPerDay;
        private double scroll_minimum;
        private double scroll_maximum;
        private bool is_exporting;

        public Dispatcher Dispatcher => dispatcher;
        public IEnumerable<Project> Projects => projects;
        public CollectionView ViewItems => view_items;
        public ObservableCollection<User> GiPs => gips;
        public ObservableCollection<User> Users => users;
        public ObservableCollection<Dep> Deps => deps;
        public SettingsViewModel Settings => settings;
        public IComparer ItemComparer { get; }
        public IEnumerable<IGrouping<int, SettingModel>> FiltersGroups => filters_groups;

        /// <summary>
        /// Width in pixels of the names column left of the bars.
        /// </summary>
        public double FirstColumnWidth => 300;

        /// <summary>
        /// Pixels per day, from 1 to 50, kept in the local settings.
        /// </summary>
        public double Scale
        {
            get => scale;
            set
            {
                if (!SetProperty(ref scale, Math.Max(1, Math.Min(50, value))))
                    return;
                settings.SettingTrySet(l => l.SetScale(scale));
                UpdateItemsScroll();
            }
        }

        /// <summary>
        /// The first day shown, kept between ScrollMinimum and ScrollMaximum.
        /// </summary>
        public double ScrollValue
        {
            get => scroll_value;
            set
            {
                if (SetProperty(ref scroll_value, Math.Max(ScrollMinimum, Math.Min(ScrollMaximum, value))))
                    UpdateItemsScroll();
            }
        }

        public double ScrollMinimum { get => scroll_minimum; private set => SetProperty(ref scroll_minimum, value); }
        public double ScrollMaximum { get => scroll_maximum; private set => SetProperty(ref scroll_maximum, value); }

        public bool IsExporting
        {
            get => is_exporting;
            private set => SetProperty(ref is_exporting, value);
        }

        public AsyncCommand ExportCommand { get; }

        /// <summary>
        /// Export that marks what changed against an earlier export chosen by the user.
        /// </summary>
        public AsyncCommand ExportCompareCommand { get; }

        private TimeGraphModel()
        {
            dispatcher = Dispatcher.CurrentDispatcher;
            ItemComparer = new TimeGraphItemComparer(this);
            view_items = new ListCollectionView(projects)
            {
                Filter = ProjectPredicate,
                CustomSort = ItemComparer,
                IsLiveFiltering = true,
                LiveFilteringProperties = { nameof(TimeGraphItem.ChangeMark) },
            };

            settings = new SettingsViewModel(this);
            scale = Math.Max(1, settings.SettingsLogic.GetScale());
            UpdateScrollLimiters();
            ApplySettings();
            settings.Settings.CollectionChanged += (_, _) => ApplySettings();

            ExportCommand = new AsyncCommand(_ => ExportAsync(""), _ => !IsExporting);
            ExportCompareCommand = new AsyncCommand(_ => ExportCompareAsync(), _ => !IsExporting);

            LoadAsync().ForgetSafely();
        }

        /// <summary>
        /// Loads the user's projects (virtual and deleted ones are not on the graph); each
        /// project queues the loading of its stages and kits.
        /// </summary>
        private async Task LoadAsync()
        {
            using (var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
            {
                var data = await general_info_logic.GetMyProjectAsync(CancellationToken.None);
                foreach (var project in (data ?? new Extensions.CommonTypes.ProjectType.CommonProject[0]).Where(p => !p.IsVirtual && !p.IsDeleted))
                {
                    var item = new Project(project, this);
                    dispatcher.Invoke(() => projects.Add(item));
                }
            }
        }

        /// <summary>
        /// Queues a job of a project. It is skipped when the project has meanwhile been replaced by
        /// another instance with the same id.
        /// </summary>
        public void CreateProjectTask(int id, Project project, Func<Task> job)
        {
            task_manager.Add(new TaskQueueItem(async () =>
            {
                if (!dispatcher.Invoke(() => projects.Any(p => p.Id == id && p != project)))
                    await job();
            }, 5, id)).ForgetSafely();
        }

        /// <summary>
        /// Reads the project again and puts the new instance in place of the old one, which is
        /// disposed; an unknown project is added.
        /// </summary>
        public async Task ReplaceOrAddProjectAsync(int id)
        {
            Extensions.CommonTypes.ProjectType.CommonProject data;
            using (var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
                data = await general_info_logic.GetProjectByIdAsync(id, CancellationToken.None);
            if (data == null)
                return;

            var fresh = await Project.CreateAsync(data, this);
            Project old = null;
            dispatcher.Invoke(() =>
            {
                old = projects.FirstOrDefault(p => p.Id == id);
                if (old != null)
                    projects[projects.IndexOf(old)] = fresh;
                else
                    projects.Add(fresh);
            });
            old?.Dispose();
        }

        /// <summary>
        /// The user as a graph item, cached by id; GIPs are also listed among GIPs, and the user's
        /// department among departments. Null gives null.
        /// </summary>
        public async Task<User> AddUserAsync(CommonUser data, bool is_gip)
        {
            if (data == null)
                return null;

            return await dispatcher.InvokeAsync(() =>
            {
                var user = users.FirstOrDefault(u => u.Id == data.Id);
                if (user == null)
                    users.Add(user = new User(data));
                if (is_gip && !gips.Contains(user))
                    gips.Add(user);
                if (data.CommonDepartment != null && deps.All(d => d.Id != data.CommonDepartment.Id))
                    deps.Add(new Dep(data.CommonDepartment));
                return user;
            });
        }

        /// <summary>
        /// A known user, or the user read from the server; null when there is none.
        /// </summary>
        public async Task<User> GetUserAsync(int id)
        {
            var user = await dispatcher.InvokeAsync(() => users.FirstOrDefault(u => u.Id == id));
            if (user != null)
                return user;

            using (var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic)
                return await AddUserAsync(await general_info_logic.GetUserByIdAsync(id, CancellationToken.None), false);
        }

        /// <summary>
        /// A department met among the users of the graph; null when there is none.
        /// </summary>
        public async Task<Dep> GetDepAsync(int id) => await dispatcher.InvokeAsync(() => deps.FirstOrDefault(d => d.Id == id));

        /// <summary>
        /// The visible projects with their visible stages and kits, in the shown order.
        /// </summary>
        internal async Task<IList<ExportItemContainer<Project, ExportItemContainer<Stage, Kit>>>> GetExportItemsAsync()
        {
            var shown = dispatcher.Invoke(() => view_items.Cast<Project>().ToList());
            var items = new List<ExportItemContainer<Project, ExportItemContainer<Stage, Kit>>>();
            foreach (var project in shown)
                items.Add(await project.ToExportItemAsync());
            return items;
        }

        /// <summary>
        /// The scroll range runs from the earliest to the latest date of the projects (today when
        /// there is none), and the scroll value is kept inside it.
        /// </summary>
        public void UpdateScrollLimiters()
        {
            var days = projects.SelectMany(p => new[] { p.StartPlanDate, p.StartFactDate, p.MathEndPlanDate, p.MathEndFactDate })
                               .Where(d => d.HasValue).Select(d => d.Value.Ticks / (double)TimeSpan.TicksPerDay).ToList();
            double today = DateTime.Today.Ticks / (double)TimeSpan.TicksPerDay;
            ScrollMinimum = days.Count > 0 ? days.Min() : today;
            ScrollMaximum = days.Count > 0 ? days.Max() : today;
            ScrollValue = scroll_value;
        }

        private void UpdateItemsScroll()
        {
            foreach (var project in projects)
                project.UpdateScrollProperties();
        }

        /// <summary>
        /// After each change of the settings: the filter groups are rebuilt, then the kits, stages
        /// and projects are filtered and sorted again.
        /// </summary>
        private void ApplySettings()
        {
            filters_groups = settings.Settings.Where(s => s.Id < (int)SettingId.FullnameFilter).GroupBy(s => s.Id).ToList();
            setting_values = settings.Settings.ToLookup(s => s.Id, s => s.Value);
            foreach (var project in projects)
                project.RefreshViewCollections();
            view_items.Refresh();
            UpdateScrollLimiters();
        }

        /// <summary>
        /// Projects pass the project filters and the search; with a kit state filter set, a project
        /// left without visible stages is hidden too.
        /// </summary>
        private bool ProjectPredicate(object o)
        {
            if (!(o is Project project) || project.DataProject == null)
                return false;
            if (filters_groups.Any(g => ((SettingId)g.Key & SettingId.KitStatus) != 0) && !project.ViewItems.Cast<Stage>().Any())
                return false;
            return TimeGraphFilter.ProjectPasses(setting_values, project.DataProject, project.GIP?.Id,
                       project.StartPlanDate, project.EndPlanDate, DateTime.Today)
                && TimeGraphFilter.SearchMatches(setting_values, project.DataProject);
        }

        private async Task ExportAsync(string comparing_file_path)
        {
            IsExporting = true;
            await ExcelGenerator.CreateExcelAsync(this, "Линейный график", Graph.Create, task_manager, () => IsExporting = false, comparing_file_path);
        }

        private async Task ExportCompareAsync()
        {
            var dialog = new Microsoft.Win32.OpenFileDialog { Filter = "Excel documents (.xlsx)|*.xlsx" };
            if (dialog.ShowDialog() == true)
                await ExportAsync(dialog.FileName);
        }

        /// <summary>
        /// Orders rows by the chosen sort field (SortFieldType); equal rows, and every row without
        /// a chosen field, go by id. Rows without the date come last.
        /// </summary>
        private sealed class TimeGraphItemComparer : IComparer
        {
            private readonly TimeGraphModel model;
            public TimeGraphItemComparer(TimeGraphModel model) => this.model = model;

            public int Compare(object x, object y)
            {
                var a = (TimeGraphItem)x;
                var b = (TimeGraphItem)y;
                int DateOrder(DateTime? l, DateTime? r) => l.HasValue && r.HasValue ? l.Value.CompareTo(r.Value) : r.HasValue.CompareTo(l.HasValue);

                int result;
                switch ((SortId)(model.setting_values?[(int)SettingId.SortFieldType].FirstOrDefault() as int? ?? 0))
                {
                    case SortId.Name: result = string.Compare(a.Name, b.Name, StringComparison.CurrentCultureIgnoreCase); break;
                    case SortId.StartPlanDate: result = DateOrder(a.StartPlanDate, b.StartPlanDate); break;
                    case SortId.StartFactDate: result = DateOrder(a.StartFactDate, b.StartFactDate); break;
                    case SortId.EndPlanDate: result = DateOrder(a.EndPlanDate, b.EndPlanDate); break;
                    case SortId.EndFactDate: result = DateOrder(a.EndFactDate, b.EndFactDate); break;
                    case SortId.CreationDate: result = a.CreationDate.CompareTo(b.CreationDate); break;
                    default: result = 0; break;
                }
                return result != 0 ? result : a.Id.CompareTo(b.Id);
            }
        }
    }
}
