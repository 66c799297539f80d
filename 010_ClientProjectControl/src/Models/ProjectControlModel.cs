/*
 * Loads and keeps in sync the rows of a project's control table: the project, its top-level
 * stages, the user's rights, the project members, saved filters and draft rows, and every current
 * and obsolete kit of each stage, each wrapped as a ProjectControlKit row. InitializeAsync loads
 * these in a fixed order while LoadingData is true, buffers kit changes and deletions that arrive
 * meanwhile, and replays them afterwards. Handlers on the kit, project, letter and settings
 * services then patch Kits in place. A five-minute timer and a switch back to InTheWork throw the
 * rows away and reload them. Every request uses one shared CancellationTokenSource, which is
 * cancelled and replaced before each reload, and per-project filter and draft state goes through
 * the local settings store.
 */
using ClientDialogControl.Views;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Extensions;
using ClientProjectControl.Models.ModelParts;
using CoreLogicC;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.Classes;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using Prism.Events;
using Prism.Ioc;
using Prism.Mvvm;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace ClientProjectControl.Models
{
    public class ProjectControlModel : BindableBase, IDisposable
    {
        private CommonProject project;
        /// <summary>
        /// Maps a stage id to the highest KitIndex among that stage's non-empty kits, or 0 if it
        /// has none; CheckMaxKitIndex rebuilds it.
        /// </summary>
        private Dictionary<int, int> stage_id_max_index;
        /// <summary>
        /// Shared by every server request this model makes; CancelAll, the timer and
        /// UpdateStagesAsync cancel it and swap in a fresh one, so requests already running see the
        /// cancellation and later ones use the new token.
        /// </summary>
        private CancellationTokenSource cancellation_token_source;
        private ProjectControlRights access_rights;
        private ObservableCollection<CommonLetter> remark_letters;
        private string notice_string;
        private bool loading_data;
        private ObservableCollection<ProjectControlKit> kits;

        /// <summary>
        /// Fires every five minutes and triggers a full reload of the rows through
        /// Time_event_logic_OnTimeEvent.
        /// </summary>
        private readonly ITimeEventLogic time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromMinutes(5));
        private readonly ILocalSettingsLogic local_settings;
        private ProjectControlTableSettingsV3 table_settings;
        internal readonly IKitLogic kit_logic;
        private readonly IProjectInfoLogic project_info_logic;
        internal readonly IGeneralInfoLogic general_info_logic;
        private ILettersLogic letters_logic;
        internal readonly NaturalStringComparer natural_string_comparer = new NaturalStringComparer();

        internal readonly IEventAggregator event_aggregator;

        internal FilterManager FilterManager { get; set; }

        internal ProjectControlWidgets Widgets { get; } = new ProjectControlWidgets();

        internal ProjectControlRights AccessRights
        {
            get => access_rights;
            private set => SetProperty(ref access_rights, value);
        }
        internal ObservableCollection<CommonProjectStage> Stages { get; set; }

        internal ObservableCollection<ProjectControlKit> Kits
        {
            get => kits;
            set => SetProperty(ref kits, value);
        }
        internal CommonProject Project
        {
            get => project;
            set => SetProperty(ref project, value);
        }
        public ObservableCollection<CommonUser> ProjectUsers { get; set; }
        public Dictionary<int, int> StageIdMaxIndex
        {
            get => stage_id_max_index;
            set => SetProperty(ref stage_id_max_index, value);
        }
        public ObservableCollection<CommonLetter> RemarkLetters
        {
            get => remark_letters;
            set => SetProperty(ref remark_letters, value);
        }

        internal string NoticeString
        {
            get => notice_string;
            set => SetProperty(ref notice_string, value);
        }
        internal bool LoadingData
        {
            get => loading_data;
            set => SetProperty(ref loading_data, value);
        }

        /// <summary>
        /// Kit changes and deletions pushed by kit_logic while LoadingData is true are queued here,
        /// because Kits is being rebuilt at that moment; InitializeAsync replays them once loading
        /// ends.
        /// </summary>
        private List<CommonProjectKit> KitUpdatesBeforeLoading { get; set; }
        private List<int> KitsDeletedBeforeLoading { get; set; }

        /// <summary>
        /// Sets up empty collections and resolves the services for the given project id, but loads
        /// nothing; InitializeAsync must be awaited before Project, Stages or Kits hold data.
        /// </summary>
        internal ProjectControlModel(int project_id)
        {
            event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();
            KitUpdatesBeforeLoading = new List<CommonProjectKit>();
            KitsDeletedBeforeLoading = new List<int>();
            Stages = new ObservableCollection<CommonProjectStage>();
            Kits = new ObservableCollection<ProjectControlKit>();
            StageIdMaxIndex = new Dictionary<int, int>();
            ProjectUsers = new ObservableCollection<CommonUser>();
            RemarkLetters = new ObservableCollection<CommonLetter>();
            FilterManager = new FilterManager();
            AccessRights = new ProjectControlRights();

            cancellation_token_source = new CancellationTokenSource();
            local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
            table_settings = local_settings.GetState<ProjectControlTableSettingsV3>(typeof(ProjectControlTableSettingsV3));

            project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(project_id);
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
            kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(project_id);
            letters_logic = CoreLogicFactory.Instance.LettersLogic;

            time_event_logic.OnTimeEvent += Time_event_logic_OnTimeEvent;
        }

        /// <summary>
        /// Cancels whatever load is still running, drops every row and starts a new load without
        /// awaiting it.
        /// </summary>
        private void Time_event_logic_OnTimeEvent(object sender, EventArgs e)
        {
            cancellation_token_source.Cancel();
            cancellation_token_source = new CancellationTokenSource();
            Kits.Clear();
            InitializeAsync().ForgetSafely();
        }

        /// <summary>
        /// The order of the steps matters: rights need Stages to be filled, restored drafts need
        /// Stages and Project, and empty rows are placed before real kits arrive. Kit change and
        /// delete handlers are attached before loading starts so nothing is lost, while the move,
        /// status and letter handlers are attached only after loading ends.
        /// </summary>
        internal async Task InitializeAsync()
        {
            LoadingData = true;

            // Project must be set first, because GetCurrentSettings and SetUserRightsAsync both
            // read it.
            Project = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetProjectInfoAsync(cancellation_token_source.Token));

            kit_logic.OnChangedProjectKit += Kit_logic_OnChangedProjectKit;
            kit_logic.OnDeleteKit += Kit_logic_OnDeleteKit;
            local_settings.SettingsChanged += Local_settings_SettingsChanged;

            NoticeString = "Получение этапов";
            await GetStagesAsync();

            NoticeString = "Получение прав";
            await SetUserRightsAsync();

            NoticeString = "Получение участников";
            await UpdateAllUsersAsync();

            // While LoadingData is still true, GetClientSettings only copies the display flags
            // into AccessRights; GetKitsAsync applies them to each new kit itself.
            LoadSavedSettings();
            GetClientSettings();
            // Runs after the saved drafts are restored, so each stage that does not yet have an
            // empty add-new row gets one before the real kits are added.
            CreateEmptyKits();
            await GetKitsAsync();

            LoadingData = false;
            NoticeString = string.Empty;

            // Each queued change goes through DefaultKitUpdate, which replaces the matching row
            // already loaded or adds it if none matches.
            foreach (CommonProjectKit kit in KitUpdatesBeforeLoading)
            {
                await DefaultKitUpdate(kit);
            }

            // Deletions are replayed after the updates, so a kit that was changed and then deleted
            // during loading ends up removed.
            foreach (int kit_id in KitsDeletedBeforeLoading)
            {
                ProjectControlKit deleted_kit = Kits.FirstOrDefault(kit => !kit.IsEmpty && kit.Kit.Id == kit_id);
                if (deleted_kit != null) Kits.Remove(deleted_kit);
            }

            kit_logic.OnMovedBaseKits += Kit_logic_OnMovedBaseKits;
            project_info_logic.OnProjectStatusChanged += Project_info_logic_OnProjectStatusChanged;
            letters_logic.OnNewLetter += Letters_logic_OnNewLetter;
        }

        /// <summary>
        /// Does nothing if no settings come back; otherwise restores the filter state and the
        /// unsaved new-kit drafts stored for this project.
        /// </summary>
        private void LoadSavedSettings()
        {
            ProjectControlTableSettingsV3.ProjectControlSettingsArgs settings = GetCurrentSettings();
            if (settings == null)
            {
                return;
            }

            // Additional filters named in the saved list are only switched on; filters that are
            // not in the list keep whatever state they had.
            if (settings.KitAdditionalFiltersState != null && settings.KitAdditionalFiltersState.Any())
            {
                foreach (Filter filter in FilterManager.AdditionalFilters)
                {
                    if (settings.KitAdditionalFiltersState.Any(name => name == filter.Name))
                    {
                        filter.IsSelected = true;
                    }
                }
            }
            // Status filters are set to exactly the saved list, but only if that list is
            // non-empty; an empty list leaves the current status filters untouched.
            if (settings.KitStatusFilterState != null && settings.KitStatusFilterState.Any())
            {
                foreach (Filter filter in FilterManager.StatusFilters)
                {
                    filter.IsSelected = settings.KitStatusFilterState.Any(name => name == filter.Name);
                }
            }

            FilterManager.CodeFilter = settings.KitCodeFilterState;
            FilterManager.NameFilter = settings.KitNameFilterState;
            FilterManager.ResponsibleFilter = settings.ResponsibleUserFilterState;
            FilterManager.ExecutorFilter = settings.UserExecutorFilterState;
            FilterManager.MatchingFilter = settings.MatchingUsersFilterState;

            // Each draft becomes an empty row in its stage with ShowAddNew false; drafts whose
            // stage is no longer among Stages are skipped.
            foreach (ProjectControlTableSettingsV3.EmptyKitDraft draft in settings.NewKitDraftsList)
            {
                CommonProjectStage stage = Stages.FirstOrDefault(stage => stage.Id == draft.StageId);
                if (stage == null)
                {
                    continue;
                }
                ProjectControlKit emptyKit = new ProjectControlKit(this, stage)
                {
                    KitName = draft.KitName,
                    KitCode = draft.KitCode,
                    KitIndex = draft.EmptyKitIndex,
                    ShowAddNew = false
                };
                Kits.Add(emptyKit);
            }
        }

        /// <summary>
        /// Only a change to SettingsPanelLocalSettings is acted on; changes to any other settings
        /// type are ignored.
        /// </summary>
        private void Local_settings_SettingsChanged(object sender, Type e)
        {
            if (e.Name.Equals(nameof(SettingsPanelLocalSettings)))
            {
                GetClientSettings();
            }
        }

        /// <summary>
        /// Copies the border and row-stretch options into AccessRights; when loading is over and
        /// rows exist, it also applies StretchRows to the executor, responsible and matching
        /// columns of every row.
        /// </summary>
        private void GetClientSettings()
        {
            SettingsPanelLocalSettings settings = local_settings.GetState<SettingsPanelLocalSettings>(typeof(SettingsPanelLocalSettings));

            if (AccessRights != null)
            {
                AccessRights.CellVerticalBorders = settings.ProjectControlCellVerticalBorders;
                AccessRights.StretchRows = settings.ProjectControlStretchRows;
            }

            if (!LoadingData && Kits.Any() && AccessRights != null)
            {
                for (int i = 0; i < Kits.Count; i++)
                {
                    ProjectControlKit kit = Kits[i];

                    kit.IsExecutorsShown = AccessRights.StretchRows;
                    kit.IsResponsibleShown = AccessRights.StretchRows;
                    kit.IsMatchingShown = AccessRights.StretchRows;
                    kit.CheckUsersVisibility();
                }
            }
        }

        /// <summary>
        /// Each moved kit that is a CommonProjectKit is rebuilt one after another through
        /// DefaultKitUpdate; other BaseProjectKit types are ignored.
        /// </summary>
        private async void Kit_logic_OnMovedBaseKits(object sender, CommonEventArgs<BaseProjectKit[]> e)
        {
            foreach (BaseProjectKit kit in e.UserObject)
            {
                if (kit is CommonProjectKit moved_kit)
                {
                    await DefaultKitUpdate(moved_kit);
                }
            }
        }

        /// <summary>
        /// Runs two requests per stage in parallel, one for current kits and one for obsolete kits.
        /// The results go into a ConcurrentBag because several thread-pool tasks add to it at once,
        /// so the order of the rows is not fixed. Stages without an Id are skipped.
        /// </summary>
        private async Task GetKitsAsync()
        {
            ConcurrentBag<CommonProjectKit> kits = new ConcurrentBag<CommonProjectKit>();
            List<Task> tasks = new List<Task>();
            NoticeString = "Получение комплектов";

            foreach (CommonProjectStage stage in Stages)
            {
                if (stage.Id is null)
                {
                    continue;
                }
                Task stage_task = Task.Run(async () =>
                {
                    foreach (CommonProjectKit kit in await ClientExceptionHandler.HandleMethodExceptions(kit_logic.GetKitsByProjectStageIdAsync(stage.Id.Value, cancellation_token_source.Token)))
                    {
                        kits.Add(kit);
                    }
                });
                Task obsolete_stage_task = Task.Run(async () =>
                {
                    foreach (CommonProjectKit kit in await ClientExceptionHandler.HandleMethodExceptions(kit_logic.GetObsoleteKitsByProjectStageIdAsync(stage.Id.Value, cancellation_token_source.Token)))
                    {
                        kits.Add(kit);
                    }
                });
                tasks.Add(stage_task);
                tasks.Add(obsolete_stage_task);
            }

            // All fetches must finish before any rows are built; the list is then reused for the
            // initialization tasks.
            await Task.WhenAll(tasks);
            tasks.Clear();

            List<ProjectControlKit> prepared_kits = new List<ProjectControlKit>();
            NoticeString = "Получение данных по комплектам";

            foreach (CommonProjectKit common_kit in kits)
            {
                // Single throws if a kit's IdStage matches no loaded stage, or matches more than
                // one.
                CommonProjectStage new_kit_stage = Stages.Single(stage => stage.Id == common_kit.IdStage);
                ProjectControlKit new_kit = new ProjectControlKit(this, new_kit_stage, common_kit);

                // Kits are initialized and filtered in parallel, but none of them is added to Kits
                // until every task is done, so Kits changes in one batch on the calling context.
                Task kit_task = Task.Run(async () =>
                {
                    await new_kit.InitializeAsync();
                    FilterManager.FilterKit(new_kit);

                    new_kit.IsExecutorsShown = AccessRights.StretchRows;
                    new_kit.IsResponsibleShown = AccessRights.StretchRows;
                    new_kit.IsMatchingShown = AccessRights.StretchRows;

                    new_kit.CheckUsersVisibility();
                });
                tasks.Add(kit_task);
                prepared_kits.Add(new_kit);
            }

            await Task.WhenAll(tasks);

            // The max indexes are recomputed only after the real kits are in, because empty rows
            // do not count toward them.
            Kits.AddRange(prepared_kits);
            CheckMaxKitIndex();
        }

        /// <summary>
        /// The two flags together come down to one test: a stage gets a new empty row whenever it
        /// has no row that is both empty and ShowAddNew. For example, a stage holding only a
        /// restored draft (ShowAddNew false) gets one, and a stage with no rows at all also gets
        /// one.
        /// </summary>
        private void CreateEmptyKits()
        {
            foreach (CommonProjectStage stage in Stages)
            {
                bool any_empty_kit_in_stage = Kits
                    .Where(kit => kit.Stage.Id == stage.Id)
                    .Any(project_kit => project_kit.IsEmpty);
                bool any_empty_add_new_kit_in_stage = Kits
                    .Where(kit => kit.Stage.Id == stage.Id)
                    .Any(project_kit => project_kit.IsEmpty && project_kit.ShowAddNew);

                if (!any_empty_kit_in_stage || !any_empty_add_new_kit_in_stage)
                {
                    AddEmptyRow(stage);
                }
            }
        }

        /// <summary>
        /// Keeps only top-level stages that are not deleted. The list is cleared a second time
        /// after the await, which discards anything added to Stages while the request was pending.
        /// </summary>
        private async Task GetStagesAsync()
        {
            Stages.Clear();
            CommonProjectStage[] project_stages = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetStagesAsync(cancellation_token_source.Token, true));

            Stages.Clear();
            foreach (CommonProjectStage stage in project_stages.Where(stage => stage.IdParent is null && !stage.IsDelete))
            {
                Stages.Add(stage);
            }
        }

        /// <summary>
        /// Replaces the whole member list with the current server result.
        /// </summary>
        private async Task UpdateAllUsersAsync()
        {
            CommonUser[] proj_users = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetProjectUsersAsync(cancellation_token_source.Token));

            ProjectUsers.Clear();
            ProjectUsers.AddRange(proj_users);
        }

        /// <summary>
        /// While loading, the id is queued for InitializeAsync to replay; otherwise the matching
        /// non-empty row is removed right away.
        /// </summary>
        private void Kit_logic_OnDeleteKit(object sender, CommonEventArgs<int> e)
        {
            if (LoadingData)
            {
                KitsDeletedBeforeLoading.Add(e.UserObject);
            }
            else
            {
                RemoveKit(e.UserObject);
            }
        }

        /// <summary>
        /// While loading, the kit is queued for replay; otherwise its row is rebuilt now.
        /// </summary>
        private async void Kit_logic_OnChangedProjectKit(object sender, CommonEventArgs<CommonProjectKit> e)
        {
            if (LoadingData)
            {
                KitUpdatesBeforeLoading.Add(e.UserObject);
            }
            else
            {
                await DefaultKitUpdate(e.UserObject);
            }
        }

        /// <summary>
        /// Builds a new row instead of changing the old one, then swaps it in. A kit whose stage is
        /// not among Stages, such as one in a sub-stage or in a deleted stage, is ignored.
        /// </summary>
        private async Task DefaultKitUpdate(CommonProjectKit updated_kit)
        {
            CommonProjectStage new_kit_stage = Stages.SingleOrDefault(stage => stage.Id == updated_kit.IdStage);
            if (new_kit_stage == null)
            {
                return;
            }
            ProjectControlKit new_kit = new ProjectControlKit(this, new_kit_stage, updated_kit);
            await new_kit.InitializeAsync();
            FilterManager.FilterKit(new_kit);

            new_kit.IsExecutorsShown = AccessRights.StretchRows;
            new_kit.IsResponsibleShown = AccessRights.StretchRows;
            new_kit.IsMatchingShown = AccessRights.StretchRows;
            new_kit.CheckUsersVisibility();

            // Replacing at the same index keeps the row in its place; a kit with no existing row
            // is appended.
            ProjectControlKit old_kit = Kits.FirstOrDefault(kit => !kit.IsEmpty && kit.Kit.Id == updated_kit.Id);
            if (old_kit is null)
            {
                Kits.Add(new_kit);
            }
            else
            {
                int index_of = Kits.IndexOf(old_kit);
                Kits[index_of] = new_kit;
            }

            // The new kit may have raised its stage's top index or taken the place of an empty
            // row, so both are recomputed.
            CheckMaxKitIndex();
            CreateEmptyKits();
        }

        private async void Project_info_logic_OnProjectStatusChanged(object sender, CommonEventArgs<int, CommonProjectStatus> e)
        {
            // Only a switch back to InTheWork triggers a reload of stages, users and rows. Other
            // statuses are ignored.
            switch (e.UserObject2.ProjectStatus)
            {
                case ProjectStatuses.InTheWork:
                    await UpdateStagesAsync();
                    await UpdateAllUsersAsync();
                    CheckMaxKitIndex();
                    CreateEmptyKits();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Empty rows never match, because only rows with a real Kit are compared by id.
        /// </summary>
        private void RemoveKit(int kit_id)
        {
            ProjectControlKit kit = Kits.FirstOrDefault(kit => !kit.IsEmpty && kit.Kit.Id == kit_id);
            if (kit != null)
            {
                Kits.Remove(kit);
            }
        }

        /// <summary>
        /// Counts only non-empty kits whose Kit.IdStage equals the stage's Id. For example, kits
        /// with KitIndex 2, 5 and 3 give 5, and a stage with no kits gives 0. Stages without an Id
        /// get no entry, and entries for stages that no longer exist stay in the dictionary.
        /// </summary>
        internal void CheckMaxKitIndex()
        {
            foreach (CommonProjectStage stage in Stages)
            {
                int max_kit_index = 0;
                foreach (ProjectControlKit kit in Kits.Where(kit => !kit.IsEmpty && kit.Kit.IdStage == stage.Id))
                {
                    if (kit.KitIndex > max_kit_index)
                        max_kit_index = kit.KitIndex;
                }
                if (stage.Id.HasValue)
                    StageIdMaxIndex[stage.Id.Value] = max_kit_index;
            }
        }

        /// <summary>
        /// Merges the fresh top-level stages into Stages by Id, removes the stages that are missing
        /// from the fresh list along with their rows, and then cancels, clears and reruns
        /// InitializeAsync, which reloads the stages again from scratch.
        /// </summary>
        private async Task UpdateStagesAsync()
        {
            List<CommonProjectStage> new_stages_list = new List<CommonProjectStage>();
            CommonProjectStage[] project_stages = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetStagesAsync(cancellation_token_source.Token, true));

            new_stages_list.AddRange(project_stages);
            new_stages_list.RemoveAll(stage => stage.IdParent != null || stage.IsDelete);
            foreach (CommonProjectStage new_stage in new_stages_list)
            {
                CommonProjectStage old_stage = Stages.SingleOrDefault(stage => stage.Id == new_stage.Id);
                if (old_stage != null)
                {
                    Stages.Remove(old_stage);
                }
                Stages.Add(new_stage);
            }
            // Both lists use Id.Value, so any stage with a null Id in Stages or in the fresh list
            // throws here.
            List<int> old_stages_id = Stages.Select(stage => stage.Id.Value).ToList();
            List<int> new_stages_id = new_stages_list.Select(stage => stage.Id.Value).ToList();
            // These are ids still in Stages after the merge but absent from the server's list,
            // meaning stages that were removed or are now marked deleted.
            List<int> deleted_stages = old_stages_id.Except(new_stages_id).ToList();

            foreach (int id in deleted_stages)
            {
                List<ProjectControlKit> deleted_kits = Kits.Where(kit => id == kit.Stage.Id).ToList();

                foreach (ProjectControlKit deleted_kit in deleted_kits)
                {
                    Kits.Remove(deleted_kit);
                }
                Stages.Remove(Stages.Single(stage => stage.Id == id));
            }

            cancellation_token_source.Cancel();
            cancellation_token_source = new CancellationTokenSource();
            Kits.Clear();

            await InitializeAsync();
        }

        /// <summary>
        /// Only Remark letters addressed to this project's mailbox are taken; Project must already
        /// be loaded.
        /// </summary>
        private void Letters_logic_OnNewLetter(object sender, CommonEventArgs<(int id_mailbox, CommonLetter letter)> e)
        {
            if (e.UserObject.letter.LetterType == CommonLetter.LType.Remark &&
                e.UserObject.id_mailbox == Project.IdMailbox)
            {
                UpdateProjectLetters(e.UserObject.letter);
            }
        }

        /// <summary>
        /// Replaces RemarkLetters with every outgoing letter in the project's mailbox, passing null
        /// for the two other filters; it needs Project to be set.
        /// </summary>
        public async Task GetProjectRemarkLettersAsync()
        {
            RemarkLetters.Clear();
            CommonLetter[] common_letters = await ClientExceptionHandler.HandleMethodExceptions(letters_logic.GetLettersAsync(Project.IdMailbox, CommonLetter.LDirection.Outgoing, null, null, cancellation_token_source.Token));

            RemarkLetters.AddRange(common_letters);
        }

        /// <summary>
        /// Inserts or updates by letter Id: a new Id is appended, and a known Id is replaced at the
        /// same position so the list order stays stable.
        /// </summary>
        private void UpdateProjectLetters(CommonLetter new_letter)
        {
            if (RemarkLetters.All(letter => letter.Id != new_letter.Id))
            {
                RemarkLetters.Add(new_letter);
            }
            else
            {
                CommonLetter old_letter = RemarkLetters.First(letter => letter.Id == new_letter.Id);
                int index = RemarkLetters.IndexOf(old_letter);
                RemarkLetters[index] = new_letter;
            }
        }

        /// <summary>
        /// Each right is requested one after another. Dragging is allowed exactly when the user may
        /// create kits, and the stage and archive flags depend on Stages and Project being loaded
        /// already.
        /// </summary>
        private async Task SetUserRightsAsync()
        {
            AccessRights.CanUserCreateKits = await ClientExceptionHandler.HandleMethodExceptions(kit_logic.CanCreateKitAsync(cancellation_token_source.Token));
            AccessRights.CanUserEditKits = await ClientExceptionHandler.HandleMethodExceptions(kit_logic.CanEditKitAsync(cancellation_token_source.Token));
            AccessRights.IsUserLetterManager = await ClientExceptionHandler.HandleMethodExceptions(letters_logic.CanManageLetterAsync(cancellation_token_source.Token));
            AccessRights.IsDraggingAllowed = AccessRights.CanUserCreateKits;
            AccessRights.IsProjectHaveStages = Stages.Any();
            AccessRights.IsProjectInArchive = Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;
        }

        /// <summary>
        /// Cancels every request still running on the current token and installs a fresh one, so
        /// later calls are not cancelled straight away.
        /// </summary>
        internal void CancelAll()
        {
            if (cancellation_token_source != null)
            {
                cancellation_token_source.Cancel();
                cancellation_token_source = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// If the stage already has an empty row, the new row's KitIndex is one above the highest
        /// KitIndex of any row in that stage, empty or not; for example, rows at 1, 2 and an empty
        /// draft at 3 give 4. Otherwise it keeps the index the constructor gives it.
        /// </summary>
        internal void AddEmptyRow(CommonProjectStage stage)
        {
            ProjectControlKit emptyKit = new ProjectControlKit(this, stage);
            if (Kits.Where(kit => kit.Stage.Id == stage.Id).Any(kit => kit.IsEmpty))
            {
                emptyKit.KitIndex = Kits.Where(kit => kit.Stage.Id == stage.Id).Max(kit => kit.KitIndex) + 1;
            }
            Kits.Add(emptyKit);
        }

        /// <summary>
        /// Always re-reads the settings store. If the store holds nothing, an empty state is
        /// created and saved. Settings for a project that has no entry are returned as new defaults
        /// but are not put into the dictionary, and all collection members are made non-null so
        /// callers can iterate them. Project must be set.
        /// </summary>
        internal ProjectControlTableSettingsV3.ProjectControlSettingsArgs GetCurrentSettings()
        {
            table_settings = local_settings.GetState<ProjectControlTableSettingsV3>(typeof(ProjectControlTableSettingsV3));
            if (table_settings == null)
            {
                table_settings = new ProjectControlTableSettingsV3();
                local_settings.SaveState(table_settings);
            }
            if (table_settings.SettingsDictionary == null)
            {
                table_settings.SettingsDictionary = new Dictionary<int, ProjectControlTableSettingsV3.ProjectControlSettingsArgs>();
            }
            bool is_contains = table_settings.SettingsDictionary.TryGetValue(Project.Id, out ProjectControlTableSettingsV3.ProjectControlSettingsArgs settings);
            if (!is_contains)
            {
                settings = new ProjectControlTableSettingsV3.ProjectControlSettingsArgs();
            }
            settings.GroupExpanderStates ??= new Dictionary<string, bool>();
            settings.DownloadingCommentsList ??= new List<string>();
            settings.KitStatusFilterState ??= new List<string>();
            settings.KitAdditionalFiltersState ??= new List<string>();
            settings.NewKitDraftsList ??= new List<ProjectControlTableSettingsV3.EmptyKitDraft>();
            return settings;
        }
        internal void SaveSettings(ProjectControlTableSettingsV3.ProjectControlSettingsArgs settings_save)
        {
            ProjectControlTableSettingsV3 settings_exsist = local_settings.GetState<ProjectControlTableSettingsV3>(typeof(ProjectControlTableSettingsV3));
            if (settings_exsist == null)
            {
                settings_exsist = new ProjectControlTableSettingsV3();
            }
            if (settings_exsist.SettingsDictionary == null)
            {
                settings_exsist.SettingsDictionary = new Dictionary<int, ProjectControlTableSettingsV3.ProjectControlSettingsArgs>();
            }
            if (settings_exsist.SettingsDictionary.ContainsKey(Project.Id))
            {
                settings_exsist.SettingsDictionary[Project.Id] = table_settings.SettingsDictionary[Project.Id];
            }
            else
            {
                settings_exsist.SettingsDictionary.Add(Project.Id, new ProjectControlTableSettingsV3.ProjectControlSettingsArgs());
            }

            // Relies on table_settings and its dictionary already being filled, which
            // GetCurrentSettings ensures; InitializeAsync calls it through LoadSavedSettings.
            table_settings.SettingsDictionary[Project.Id] = settings_save;
            local_settings.SaveState(table_settings);

            // Re-reading makes the cached table_settings match what the store now holds.
            table_settings = local_settings.GetState<ProjectControlTableSettingsV3>(typeof(ProjectControlTableSettingsV3));
        }

        /// <summary>
        /// Detaches every handler attached in the constructor and InitializeAsync, cancels and
        /// disposes the token source, and disposes the kit, project and general info services. The
        /// letters service is only released by dropping the reference, not disposed.
        /// </summary>
        public void Dispose()
        {
            kit_logic.OnChangedProjectKit -= Kit_logic_OnChangedProjectKit;
            kit_logic.OnDeleteKit -= Kit_logic_OnDeleteKit;
            local_settings.SettingsChanged -= Local_settings_SettingsChanged;
            kit_logic.OnMovedBaseKits -= Kit_logic_OnMovedBaseKits;
            project_info_logic.OnProjectStatusChanged -= Project_info_logic_OnProjectStatusChanged;
            letters_logic.OnNewLetter -= Letters_logic_OnNewLetter;
            time_event_logic.OnTimeEvent -= Time_event_logic_OnTimeEvent;

            cancellation_token_source.Cancel();
            cancellation_token_source.Dispose();
            kit_logic?.Dispose();
            project_info_logic?.Dispose();
            general_info_logic?.Dispose();
            letters_logic = null;
        }
    }
}
