using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Data;
using ClientCommand;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientExtensions.Events.AdditionalTabParameters;
using ClientExtensions.Types;
using ClientLinearGraph.Export;
using ClientLogic;
using ClientUserControls.Models.SettingsManager;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;

namespace ClientLinearGraph.TimeGraph.TimeGraphItems
{
    /// <summary>
    /// Класс: Этап
    /// </summary>
    public class Stage : TimeGraphItem, IDisposable
    {
        #region Fields

        private IKitLogic logic;
        private Project project;
        private CommonProjectStage data_stage;
        private ObservableCollection<Kit> kits;
        private CollectionView view_items;
        private readonly SemaphoreSlim sem_kit_manage = new SemaphoreSlim(1, 1);
        private double completion_percentage;
        private bool stage_completed;

        #endregion

        #region Properties

        /// <summary>
        /// Проект, к которой относится данный этап
        /// </summary>
        public Project Project => project;

        /// <summary>
        /// Данные объекта, полученные с сервера
        /// </summary>
        public CommonProjectStage DataStage => data_stage;

        /// <summary>
        /// Базовые типы модели
        /// </summary>
        public override TimeGraphModel Model => project.Model;

        /// <summary>
        /// Родительский объект
        /// </summary>
        public override TimeGraphItem Parent => Project;

        /// <summary>
        /// Дочерние объекты
        /// </summary>
        public override IEnumerable<TimeGraphItem> Children => kits;

        /// <summary>
        /// Коллекция всех комплектов данного этапа
        /// </summary>
        public IEnumerable<Kit> Kits => kits;

        /// <summary>
        /// Коллекция наборов данных для его отображения в графическом интерфейсе
        /// </summary>
        public override CollectionView ViewItems => view_items;

        /// <summary>
        /// Значение свойства OutThickness для левого края RowDefinition для данного уровня
        /// </summary>
        public override short LevelMarginLeft => 36;

        /// <summary>
        /// В коллекции элементов отображаемого графика у этого типа будет соответствующий уровень <br/>
        /// В дереве отображения он также будет присутствовать
        /// </summary>
        public override byte ItemLevel => 2;

        /// <summary>
        /// Получить или установить имя объекта
        /// </summary>
        public override string Name => DataStage?.StageName;

        /// <summary>
        /// Получить или установить идентификатор объекта
        /// </summary>
        public override int Id => DataStage?.Id ?? 0;

        /// <summary>
        /// Получить всплывающую подсказку данного элемента
        /// </summary>
        public override string ToolTip => "Наименование: " + Name + "\n" +
                                          (PlanWidth > 0 ? $"Срок этапа: {StartPlanDate:dd.MM.yyyy} - {EndPlanDate:dd.MM.yyyy}\n" : "") +
                                          (FactWidth > 0 ? $"Сроки комплектов: {StartFactDate:dd.MM.yyyy} - {EndFactDate:dd.MM.yyyy}" : "");

        /// <summary>
        /// Процент выполнения
        /// </summary>
        public double CompletionPercentage => completion_percentage;

        /// <summary>
        /// Этап завершен.
        /// Полностью выполнен, или все его комплекты имеют статус 'нарезка технзаданий' / 'выполнен комплект поставки'
        /// </summary>
        public bool StageCompleted => stage_completed;

        #endregion

        #region Constructor

        private void Init(Project parent, CommonProjectStage data)
        {
            project = parent ?? throw new NullReferenceException(nameof(Project));
            // The collection and its view are created on the dispatcher thread, because a
            // ListCollectionView is bound to the thread that created it. Every later change to
            // kits is therefore also marshalled through Model.Dispatcher.Invoke.
            Model.Dispatcher.Invoke(() =>
            {
                kits = new ObservableCollection<Kit>();
                view_items = new ListCollectionView(kits)
                {
                    Filter = KitPredicate,
                    CustomSort = Model.ItemComparer
                };
            });
            // Each change to the kit collection recalculates the dates of this stage and of its
            // project, so the handler must be attached before any kit is added.
            kits.CollectionChanged += Kits_CollectionChanged;

            data_stage = data;
            // Until kits are loaded, the bounds come only from the planned start and end dates of
            // the stage.
            TimeRangesSetter(DataStage.StartDate, DataStage.EndDate);

            // The kit logic is obtained per project; its events fire for every kit of the project,
            // so handlers filter by stage id.
            logic = CoreLogicC.CoreLogicFactory.Instance.GetKitLogicInterface(Project.Id);
            logic.OnChangedProjectKit += Logic_OnChangedProjectKit;
            logic.OnDeleteKit += Logic_OnDeleteKit;
            logic.OnMovedBaseKits += Logic_OnMovedBaseKits;

            NavigateCommand = new SyncCommand(() => LANROTONavigation.Instace.NavigationLogic.OpenProject(Project.Id, new ProjectTabParameters(Project.Id, null, ProjectTabName.Scheduling)));
        }

        private void Logic_OnChangedProjectKit(object sender, Extensions.CommonTypes.GeneralType.CommonEventArgs<CommonProjectKit> e)
        {
            // Event handlers cannot await, so the task is started and left running; any exception
            // is handled by ForgetSafely instead of reaching the event source.
            ReplaceOrAddKitAsync(e.UserObject).ForgetSafely();
        }

        private void Logic_OnDeleteKit(object sender, Extensions.CommonTypes.GeneralType.CommonEventArgs<int> e)
        {
            RemoveKitAsync(e.UserObject).ForgetSafely();
        }

        private void Logic_OnMovedBaseKits(object sender, Extensions.CommonTypes.GeneralType.CommonEventArgs<BaseProjectKit[]> e)
        {
            MovedKitsAsync(e.UserObject).ForgetSafely();
        }

        /// <summary>
        /// Обработчик события появления изменений в коллекции комплектов
        /// </summary>
        /// <param name="sender">Источник события</param>
        /// <param name="e">Аргументы события</param>
        private void Kits_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            UpdateTimeRangesByView();
            Project.UpdateTimeRangesByView();
            Model.UpdateScrollLimiters();

            ChangeMark++;
            Project.ChangeMark++;
        }

        private async Task LoadAsync(IEnumerable<CommonProjectKit> data_kits = null)
        {
            // The semaphore serialises loading, event-driven replacement, removal, export and
            // disposal, so the kit collection is never changed by two of them at once.
            await sem_kit_manage.WaitAsync();

            try
            {
                // When no kits are passed they are fetched from the server by stage id; a null
                // result leaves the stage empty. All Kit objects are built before any is inserted,
                // so the collection changes only after every await has finished.
                if ((data_kits ?? (data_kits = await logic.GetKitsByProjectStageIdAsync(Id, CancellationToken.None))) is { } data)
                {
                    // Kits already marked as deleted are never loaded; a kit without a status is
                    // kept.
                    var kits = data.Where(k => k.KitStat?.Uid != CommonProjectKit.KitStatus.UID.Obsolete).ToArray();

                    var add_kits = new Kit[kits.Length];
                    for (int i = 0; i < kits.Length; i++)
                    {
                        add_kits[i] = await Kit.CreateAsync(this, kits[i]);
                    }

                    foreach (var k in add_kits)
                    {
                        ReplaceOrAddKit(k);
                    }
                }
            }
            finally
            {
                sem_kit_manage.Release();
            }
        }

        /// <summary>
        /// Подсчитать процент готовности
        /// </summary>
        public void CalcStageCompletion()
        {
            // The percentage is the plain average of kit percentages, rounded to one decimal; for
            // example, kits at 50 and 75 give 62.5. An empty stage gives 0.
            var sum_percent = Kits.Sum(kit => kit.CompletionPercentage);

            if (!Kits.Any() || sum_percent == 0)
            {
                completion_percentage = 0;
            }
            else
            {
                completion_percentage = MathExt.Round(sum_percent / Kits.Count(), 1);
            }

            // A stage with no kits is never completed. Every kit must be in OnRegArchive, Archived or
            // IssuedToCustomer.
            if (Kits.Any() && Kits.All(kit => kit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.OnRegArchive || kit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.Archived || kit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.IssuedToCustomer))
            {
                stage_completed = true;
            }
            else
            {
                stage_completed = false;
            }
        }

        /// <summary>
        /// Each moved kit goes through the stage-id check on its own, so this stage adds kits moved
        /// into it, updates the ones that belong to it and removes the ones moved away. An element
        /// that is not a CommonProjectKit becomes null.
        /// </summary>
        private async Task MovedKitsAsync(IEnumerable<BaseProjectKit> kits)
        {
            foreach (var kit in kits)
            {
                await ReplaceOrAddKitAsync(kit as CommonProjectKit);
            }
        }

        private async Task RemoveKitAsync(int id)
        {
            await sem_kit_manage.WaitAsync();

            try
            {
                // Removing an id that is not present does nothing.
                if (kits.FirstOrDefault(k => k.Id == id) is { } kit)
                {
                    Model.Dispatcher.Invoke(() => kits.Remove(kit));
                    kit.Dispose();
                }
            }
            finally
            {
                sem_kit_manage.Release();
            }
        }

        private async Task ReplaceOrAddKitAsync(CommonProjectKit kit)
        {
            // A kit of another stage is only removed from this one, so a kit moved away from this
            // stage leaves it; other kits are not here and are left alone.
            if (kit.IdStage != Id)
            {
                await RemoveKitAsync(kit.Id);
                return;
            }

            await sem_kit_manage.WaitAsync();

            try
            {
                ReplaceOrAddKit(await Kit.CreateAsync(this, kit));
            }
            finally
            {
                sem_kit_manage.Release();
            }
        }

        /// <summary>
        /// Callers must hold the semaphore. A match by id is replaced, or removed if its new status
        /// is Deleted; an unknown Deleted kit is not added. The replaced, removed or unadded Kit
        /// objects are disposed. Only the first match is handled, so ids stay unique.
        /// </summary>
        private void ReplaceOrAddKit(Kit kit)
        {
            for (int i = 0; i < kits.Count; i++)
            {
                if (kits[i].Id == kit.Id)
                {
                    kits[i].Dispose();
                    if (kit.KitStat?.Uid == CommonProjectKit.KitStatus.UID.Obsolete)
                    {
                        Model.Dispatcher.Invoke(() => kits.RemoveAt(i));
                        kit.Dispose();
                    }
                    else
                    {
                        Model.Dispatcher.Invoke(() => kits[i] = kit);
                    }

                    return;
                }
            }

            if (kit.KitStat?.Uid != CommonProjectKit.KitStatus.UID.Obsolete)
            {
                Model.Dispatcher.Invoke(() => kits.Add(kit));
            }
            else
            {
                kit.Dispose();
            }
        }

        /// <summary>
        /// Предикат для фильтрации коллекции отображаемых элементов
        /// </summary>
        private bool KitPredicate(object o)
        {
            // Filter groups are combined with AND. Inside a group, a kit passes if any of its
            // responsibles or executors matches any filter value of that type. A kit with an empty
            // Responsibles or Executors list fails that group.
            if (o is Kit kit)
            {
                foreach (var group in Model.FiltersGroups)
                {
                    switch ((Settings.SettingId)group.Key)
                    {
                        case Settings.SettingId.FilterResponsibleUser:
                            if (kit.Responsibles.FirstOrDefault(user => group.Where(filter => filter.Type == (int)Settings.SettingId.FilterResponsibleUser).FirstOrDefault(filter => filter.GetValue(-1) == user.Id) != null) == null)
                            {
                                return false;
                            }
                            break;
                        case Settings.SettingId.FilterResponsibleDep:
                            if (kit.Responsibles.FirstOrDefault(user => group.Where(filter => filter.Type == (int)Settings.SettingId.FilterResponsibleDep).FirstOrDefault(filter => filter.GetValue(-1) == user.DepId) != null) == null)
                            {
                                return false;
                            }
                            break;
                        case Settings.SettingId.FilterExecutorUser:
                            if (kit.Executors.FirstOrDefault(user => group.Where(filter => filter.Type == (int)Settings.SettingId.FilterExecutorUser).FirstOrDefault(filter => filter.GetValue(-1) == user.Id) != null) == null)
                            {
                                return false;
                            }
                            break;
                        case Settings.SettingId.FilterExecutorDep:
                            if (kit.Executors.FirstOrDefault(user => group.Where(filter => filter.Type == (int)Settings.SettingId.FilterExecutorDep).FirstOrDefault(filter => filter.GetValue(-1) == user.DepId) != null) == null)
                            {
                                return false;
                            }
                            break;
                        case Settings.SettingId.FilterKitState:
                            // The status filter compares the filter value, default 0, with the
                            // numeric status uid.
                            if (group.FirstOrDefault(filter => filter.GetValue(0) == (int?)kit.KitStat?.Uid) == null)
                            {
                                return false;
                            }
                            break;
                    }
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Создать этап
        /// </summary>
        /// <param name="data">Данные этапа</param>
        /// <param name="parent">Родительский объект</param>
        /// <param name="data_kits">Данные комплектов данного этапа</param>
        /// <returns></returns>
        public static async Task<Stage> CreateAsync(Project parent, CommonProjectStage data, IEnumerable<CommonProjectKit> data_kits = null)
        {
            // Kits are loaded before the stage is returned, so callers never get a stage that is
            // still empty.
            var stage = new Stage();
            stage.Init(parent, data);
            await stage.LoadAsync(data_kits);
            return stage;
        }

        /// <summary>
        /// Обновить границы времени
        /// по границам времени дочерних отображаемых элементов (видимых на графике)
        /// также обновить ошибки
        /// </summary>
        public override void UpdateTimeRangesByView()
        {
            // Only the kits that pass the filters count, so hidden kits affect neither the fact
            // dates nor the error flags. With no visible kits the fact dates are null.
            var visible_children = ViewItems.Cast<Kit>();

            TimeRangesSetter(
                DataStage.StartDate,
                DataStage.EndDate,
                visible_children.Where(k => k.StartFactDate.HasValue).Min(k => k.StartFactDate),
                visible_children.Where(k => k.EndFactDate.HasValue).Max(k => k.EndFactDate)
                );

            // An error on any single visible kit marks the whole stage.
            OutOfTermError = visible_children.Any(k => k.OutOfTermError);
            NonLoadedError = visible_children.Any(k => k.NonLoadedError);
            NonMatchingError = visible_children.Any(k => k.NonMatchingError);
        }

        internal async Task<ExportItemContainer<Stage, Kit>> ToExportItemAsync()
        {
            await sem_kit_manage.WaitAsync();

            ExportItemContainer<Stage, Kit> value;

            try
            {
                // The snapshot is taken under the semaphore, so export never sees a half-applied
                // change, and it holds only filtered kits.
                value = new ExportItemContainer<Stage, Kit>(this, ViewItems.Cast<Kit>().ToArray());
            }
            finally
            {
                sem_kit_manage.Release();
            }

            return value;
        }

        #endregion

        #region Destructor

        /// <summary>
        /// Освобождает ресурсы, занятые Stage элементом.
        /// </summary>
        public void Dispose()
        {
            // Handlers are detached before kits are disposed, so late server events no longer
            // reach this stage.
            kits.CollectionChanged -= Kits_CollectionChanged;

            logic.OnChangedProjectKit -= Logic_OnChangedProjectKit;
            logic.OnDeleteKit -= Logic_OnDeleteKit;
            logic.OnMovedBaseKits -= Logic_OnMovedBaseKits;

            logic.Dispose();

            // Disposes the kits while holding the semaphore: at once when no kit operation is in
            // progress, otherwise once that operation releases it, without blocking the calling
            // thread.
            sem_kit_manage.RunWhenFree(() =>
            {
                foreach (var kit in kits)
                {
                    kit.Dispose();
                }
            });
        }

        #endregion
    }
}
