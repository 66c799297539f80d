/*
 * Builds the top-level timeline item for a project, which owns its stages and sums their ranges
 * and error flags. The constructor runs Init and hands LoadAsync to the model as a project task,
 * while CreateAsync runs Init and awaits LoadAsync itself. Init creates the stage collection and
 * its filtered, sorted view on the model's dispatcher. LoadAsync fetches the GIP user, then the
 * stages under a semaphore, and adds them on the dispatcher. Each change to the collection
 * recomputes ranges from the view, and history events from the logic queue a project replacement
 * through the model. Dispose unhooks the handlers and disposes the stages once the semaphore is
 * free.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using ClientCommand;
using ClientLogic;
using Extensions;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Types;
using ClientLinearGraph.Export;
using ClientLinearGraph.TimeGraph.DataItems;
using ClientLinearGraph.TimeGraph.Settings;
using CoreLogicC;

namespace ClientLinearGraph.TimeGraph.TimeGraphItems
{
    public class Project : TimeGraphItem, IDisposable
    {
        /// <summary>
        /// Allows one holder at a time, so that stage loading and the disposal of the stages never
        /// overlap.
        /// </summary>
        private readonly SemaphoreSlim sem_stage_manage = new SemaphoreSlim(1, 1);

        private IProjectInfoLogic logic;
        private IGeneralInfoLogic general_info_logic;
        private TimeGraphModel model;
        private CommonProject data_project;
        private User gip;
        private ObservableCollection<Stage> stages;
        private CollectionView view_items;
        private double completion_percentage;

        public CommonProject DataProject { get => data_project; }

        public override TimeGraphModel Model => model;
        public override IEnumerable<TimeGraphItem> Children { get => stages; }
        public IEnumerable<Stage> Stages { get => stages; }
        public override CollectionView ViewItems { get => view_items; }
        public override short LevelMarginLeft { get => 0; }
        public override byte ItemLevel { get => 1; }
        public override string Name => data_project?.ShortName;
        public override int Id { get => data_project?.Id ?? 0; }
        public override DateTime CreationDate { get => DataProject?.CreationDate ?? new DateTime(); }
        public User GIP { get => gip; set => SetProperty(ref gip, value); }

        /// <summary>
        /// Reads data_project directly, unlike Name and Id, so it requires the project data to be
        /// set; the plan and fact lines appear only when their widths are positive.
        /// </summary>
        public override string ToolTip =>
            $"Наименование: {Name}\n" +
            $"Шифр: {data_project.Code}\n" +
            $"Заказ: {data_project.Order}\n" +
            $"Подзаказ: {data_project.Suborder}\n" +
            $"ГИП: {GIP?.Name}\n" +
            $"Статус: {DataProject.ProjectStatus?.Name}\n" +
            (PlanWidth > 0 ? $"Сроки этапов: {StartPlanDate:dd.MM.yyyy} - {EndPlanDate:dd.MM.yyyy}\n" : null) +
            (FactWidth > 0 ? $"Сроки комплектов: {StartFactDate:dd.MM.yyyy} - {EndFactDate:dd.MM.yyyy}" : null);

        public double CompletionPercentage { get => completion_percentage; }

        /// <summary>
        /// Used by CreateAsync, which calls Init and LoadAsync itself.
        /// </summary>
        public Project() : base()
        {
        }

        /// <summary>
        /// Returns before anything is loaded; the model runs LoadAsync as a task keyed by the
        /// project id.
        /// </summary>
        public Project(CommonProject data, TimeGraphModel m) : base()
        {
            Init(data, m);
            Model.CreateProjectTask(data_project?.Id ?? 0, this, LoadAsync);
        }

        private void Init(CommonProject data, TimeGraphModel m)
        {
            // Every later step uses Model, including its dispatcher, so a null model is rejected
            // first.
            model = m ?? throw new NullReferenceException(nameof(Model));

            Model.Dispatcher.Invoke(() =>
            {
                stages = new ObservableCollection<Stage>();
                // Filtering goes through StagePredicate, and live filtering re-runs it for a stage
                // whenever that stage's ChangeMark changes.
                view_items = new ListCollectionView(stages)
                {
                    Filter = StagePredicate,
                    CustomSort = Model.ItemComparer,
                    IsLiveFiltering = true,
                    LiveFilteringProperties = { nameof(ChangeMark) },
                };
            });
            stages.CollectionChanged += Stages_CollectionChanged;

            // Must be set before the logic lookup below, because Id reads data_project.
            data_project = data;

            logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(Id);
            logic.OnProjectHistoryChanged += Logic_OnProjectHistoryChanged;
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

            NavigateCommand = new SyncCommand(() =>
                ClientLogic.LANROTONavigation.Instace.NavigationLogic.OpenProject(data_project.Id,
                    new ProjectTabParameters(data_project.Id, null, ProjectTabName.General))
            );
        }

        /// <summary>
        /// Runs once per add, so loading n stages recomputes the ranges and scroll limiters n
        /// times.
        /// </summary>
        private void Stages_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateTimeRangesByView();
            Model.UpdateScrollLimiters();
            // Bumping ChangeMark lets any view that live-filters on it re-evaluate this project.
            ChangeMark++;
        }

        private void Logic_OnProjectHistoryChanged(object sender, EventArgs e)
        {
            // Each history change queues a replace-or-add of this project through the model, under
            // the same id.
            Model.CreateProjectTask(data_project?.Id ?? 0, this, () => Model.ReplaceOrAddProjectAsync(data_project?.Id ?? 0));
        }

        private async Task LoadAsync()
        {
            // Fetched before the semaphore is taken, so GIP loading never blocks Dispose.
            GIP = await Model.AddUserAsync(await general_info_logic.GetUserByIdAsync(data_project.IdUserGIP, CancellationToken.None), true);

            await sem_stage_manage.WaitAsync();
            try
            {
                var data_stages = await logic.GetStagesAsync(CancellationToken.None);
                if (data_stages != null)
                {
                    // Drops deleted stages and stages whose order number is zero or negative.
                    data_stages = data_stages.Where(x => x.OrderNumber > 0 && x.IsDelete == false).ToArray();
                    var add_stages = new Stage[data_stages.Length];
                    // Stages are built one after another, and each awaits its own loading before
                    // the next one starts.
                    for (int i = 0; i < data_stages.Length; i++)
                        add_stages[i] = await Stage.CreateAsync(this, data_stages[i]);

                    // The finished stages are added in a single dispatcher call, and the call is
                    // skipped when there are none.
                    if (add_stages.Length != 0)
                        Model.Dispatcher.Invoke(() =>
                        {
                            foreach (var s in add_stages)
                                stages.Add(s);
                        });
                }
            }
            finally
            {
                sem_stage_manage.Release();
            }
        }

        public void CalcProjectCompletion()
        {
            // Averages over every stage, filtered or not. Example: stages at 100, 50 and 0 give
            // 150 / 3 = 50.0.
            var totalCompletionPercentage = Stages.Sum((stage) => stage.CompletionPercentage);

            if (!Stages.Any() || totalCompletionPercentage == 0)
                completion_percentage = 0;
            else
                completion_percentage = MathExt.Round(totalCompletionPercentage / Stages.Count(), 1);
        }


        private bool StagePredicate(object o)
        {
            if (!(o is Stage item))
                return false;

            // When a filter group's key is KitStatus, alone or combined with one of the listed kit
            // settings, a stage whose own view shows no kits is hidden.
            foreach (var group in Model.FiltersGroups)
            {
                switch ((SettingId)group.Key)
                {
                    case SettingId.KitStatus:
                    case SettingId.KitPlan|SettingId.KitStatus:
                    case SettingId.KitTime|SettingId.KitStatus:
                    case SettingId.KitPlanTime|SettingId.KitStatus:
                    case SettingId.KitPlan|SettingId.KitTime|SettingId.KitStatus:
                        if (!item.ViewItems.Cast<Kit>().Any())
                            return false;
                        break;
                }
            }
            return true;
        }

        public static async Task<Project> CreateAsync(CommonProject data, TimeGraphModel m)
        {
            var instance = new Project();
            instance.Init(data, m);
            await instance.LoadAsync();
            return instance;
        }

        public override void UpdateTimeRangesByView()
        {
            // Only stages visible in the view count; each Min or Max gives null when no stage has
            // that date.
            var stages = view_items.Cast<Stage>();
            TimeRangesSetter(
                stages.Where(s => s.StartPlanDate.HasValue).Min(s => s.StartPlanDate),
                stages.Where(s => s.EndPlanDate.HasValue).Max(s => s.EndPlanDate),
                stages.Where(s => s.StartFactDate.HasValue).Min(s => s.StartFactDate),
                stages.Where(s => s.EndFactDate.HasValue).Max(s => s.EndFactDate)
            );
            // Requires this project's planned end, then compares each stage's computed fact end
            // with the project's computed plan end.
            OutOfTermError = stages.Any(s => EndPlanDate != null && s.MathEndFactDate != null
                && s.MathEndFactDate > MathEndPlanDate);
            NonLoadedError = stages.Any(s => s.NonLoadedError);
            NonMatchingError = stages.Any(s => s.NonMatchingError);
        }

        /// <summary>
        /// Exports only the visible stages, in view order, awaiting each stage's export in turn.
        /// </summary>
        internal async Task<ExportItemContainer<Project, ExportItemContainer<Stage, Kit>>> ToExportItemAsync()
        {
            var childs = new List<ExportItemContainer<Stage, Kit>>();
            foreach (Stage vstage in view_items.Cast<Stage>())
                childs.Add(await vstage.ToExportItemAsync());
            return new ExportItemContainer<Project, ExportItemContainer<Stage, Kit>>(this, childs);
        }

        public void Dispose()
        {
            // The handlers are detached before the logic is disposed, so no further history event
            // can queue a reload.
            stages.CollectionChanged -= Stages_CollectionChanged;
            logic.OnProjectHistoryChanged -= Logic_OnProjectHistoryChanged;

            logic.Dispose();
            general_info_logic.Dispose();
            // Disposes the stages while holding the semaphore: at once when no stage load is in
            // progress, otherwise after the load releases it, without blocking the calling thread.
            sem_stage_manage.RunWhenFree(() =>
            {
                foreach (var item in stages)
                    item.Dispose();
            });
        }
    }
}
