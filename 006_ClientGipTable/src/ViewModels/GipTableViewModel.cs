/*
 * Builds and keeps current a table of milestone groups and their actions for one project. On the
 * first navigation it loads the model and creates one GipTableGroup per available group. For each
 * created group it adds one row per created action, then a row built from the group alone, and
 * computes the group's progress. After loading, model collection changes and milestone logic
 * events add, replace or remove rows, one handler at a time through a shared semaphore. The user
 * commands only call the milestone logic, dialogs or navigation and never add or remove rows
 * themselves. The filter text hides rows whose description lacks it, and is saved in the local
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.AdditionalTabParameters;
using ClientUserControls.ViewModels.CommonItem;
using GipTableModel = ClientUserControls.Models.ProjectManager.ProjectGipTableModel;
using ClientLogic;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LetterType;
using Extensions.CommonTypes.ProjectMilestone;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Enums.FrontEnd;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Regions;

namespace ClientGipTable.ViewModels
{
    /// <summary>
    /// Two collections drive the table: GroupsCollection holds every available group, and
    /// MilestonesCollection holds the rows of the created groups. A group's CreatedGroup is
    /// non-null exactly while the table treats it as created.
    /// </summary>
    public class GipTableViewModel : DefaultBase
    {
        #region Properties, Getter && Setters

        /// <summary>
        /// Rows of created groups, in insertion order. During loading, each group's action rows are
        /// followed by a row built only from the group. Rows whose IsDummy is true are skipped by
        /// the filter, by progress and by the action counts below.
        /// </summary>
        public ObservableCollection<GipTableMilestone> MilestonesCollection { get; set; }
        /// <summary>
        /// One entry per available group. CreatedGroup is set when the group exists in the project
        /// and cleared when it is removed. IsVisible is false for created groups, which keeps them
        /// out of the list of groups that can still be added.
        /// </summary>
        public ObservableCollection<GipTableGroup> GroupsCollection { get; set; }

        /// <summary>
        /// Initial count 1, so only one handler at a time works on the collections. Each handler
        /// awaits between looking up rows and changing them. Without this lock, two events could
        /// both find a group missing from the table and both add its rows.
        /// </summary>
        readonly SemaphoreSlim update_semaphore_slim = new SemaphoreSlim(1);
        /// <summary>
        /// The token passed to confirmation dialogs. A new source is made before each dialog, so a
        /// main-page change cancels only the token of the most recent dialog.
        /// </summary>
        CancellationTokenSource selected_item_changed_cts = new CancellationTokenSource();

        /// <summary>
        /// Taken from the navigation parameters and used to build the model.
        /// </summary>
        int project_id;

        /// <summary>
        /// Holds the project, its group collections, the logic objects and the table settings. It
        /// is assigned only during the first navigation.
        /// </summary>
        GipTableModel model;
        internal GipTableModel Model
        {
            get { return model; }
            set
            {
                model = value;
                RaisePropertyChanged("Model");
            }
        }
        string filter_string;
        /// <summary>
        /// The setter order matters: IsFiltering is updated first, then ApplyingFilter updates rows
        /// and settings. With "" every non-dummy row becomes visible, because Contains("") is true.
        /// With null, IsFiltering turns false but ApplyingFilter returns early, so rows keep their
        /// current visibility.
        /// </summary>
        public string FilterString
        {
            get { return filter_string; }
            set
            {
                filter_string = value;
                RaisePropertyChanged("FilterString");
                IsFiltering = !string.IsNullOrEmpty(filter_string);
                ApplyingFilter();
            }
        }

        bool is_filtering;
        public bool IsFiltering
        {
            get { return is_filtering; }
            set
            {
                is_filtering = value;
                RaisePropertyChanged("IsFiltering");
            }
        }

        bool is_current_user_have_rights;
        /// <summary>
        /// Always false for an archived project, whatever the permission check would return.
        /// </summary>
        public bool IsCurrentUserHaveRights
        {
            get { return is_current_user_have_rights; }
            set
            {
                is_current_user_have_rights = value;
                RaisePropertyChanged("IsCurrentUserHaveRights");
            }
        }
        bool is_project_ready;
        /// <summary>
        /// Starts true from the constructor. After loading, it is true only for projects in work or
        /// archived.
        /// </summary>
        public bool IsProjectReady
        {
            get { return is_project_ready; }
            set
            {
                is_project_ready = value;
                RaisePropertyChanged("IsProjectReady");
            }
        }

        bool is_archive_project;
        public bool IsArchiveProject
        {
            get { return is_archive_project; }
            set { this.SetProperty(ref is_archive_project, value); }
        }

        bool is_table_loading;
        public bool IsTableLoading
        {
            get { return is_table_loading; }
            set { this.SetProperty(ref is_table_loading, value); }
        }

        /// <summary>
        /// 0.2 when every group is hidden, meaning none can be added, otherwise 1.
        /// </summary>
        double groups_button_opacity;
        public double GroupsButtonOpacity
        {
            get { return groups_button_opacity; }
            set { this.SetProperty(ref groups_button_opacity, value); }
        }

        #endregion

        #region IAsyncCommand Properties

        /// <summary>
        /// Each command wraps one private method below. These methods work only through dialogs,
        /// navigation and the milestone logic. Rows reach the table later through the event
        /// handlers.
        /// </summary>
        public IAsyncCommand<GipTableMilestone> RemoveGroupCommand { get; }
        public IAsyncCommand<int> AddGroupCommand { get; }
        public IAsyncCommand<GipTableMilestone> ClearProofCommand { get; }
        public IAsyncCommand<GipTableMilestone> GoToProofCommand { get; }
        public IAsyncCommand<CommonProjectMilestoneAction> RemoveActionCommand { get; }
        public IAsyncCommand<GipTableMilestone> AcceptAdditionalDescriptionCommand { get; }
        public IAsyncCommand<GipTableMilestone> DownloadProofCommand { get; }
        public IAsyncCommand<GipTableAvailableMilestoneAction> CreateMilestoneAndActionCommand { get; }
        #endregion
        /// <summary>
        /// The collections are created here so that bindings have instances before navigation fills
        /// them. Readiness starts true until the real project status is known.
        /// </summary>
        public GipTableViewModel() : base()
        {
            IsProjectReady = true;
            GroupsCollection = new ObservableCollection<GipTableGroup>();
            MilestonesCollection = new ObservableCollection<GipTableMilestone>();
            GroupsButtonOpacity = 1;

            AddGroupCommand = new AsyncCommand<int>(AddGroupAsync);
            RemoveGroupCommand = new AsyncCommand<GipTableMilestone>(RemoveGroupAsync);
            RemoveActionCommand = new AsyncCommand<CommonProjectMilestoneAction>(RemoveActionAsync);
            AcceptAdditionalDescriptionCommand = new AsyncCommand<GipTableMilestone>(AcceptAdditionalDescriptionAsync);
            DownloadProofCommand = new AsyncCommand<GipTableMilestone>(DownloadProofAsync);
            CreateMilestoneAndActionCommand = new AsyncCommand<GipTableAvailableMilestoneAction>(CreateMilestoneAndActionAsync);
            ClearProofCommand = new AsyncCommand<GipTableMilestone>(ClearProofAsync);
            GoToProofCommand = new AsyncCommand<GipTableMilestone>(GoToProofAsync);
        }

        /// <summary>
        /// Runs the full load only once. When the model already reports being initialized, a later
        /// navigation keeps the table and does not attach the handlers again. The parameter
        /// "Project.Id" must be an IAdditionalTabParameters, otherwise InvalidCastException is
        /// thrown.
        /// </summary>
        public override async void OnNavigatedTo(NavigationContext navigation_context)
        {
            if (Model != null && Model.is_initialized)
                return;

            var project_params = navigation_context.Parameters["Project.Id"] as IAdditionalTabParameters;

            if (project_params == null)
            {
                throw new InvalidCastException("navigation_context is not IAdditionalTabParameters");
            }

            // Stays true until the whole load below has finished.
            IsTableLoading = true;
            project_id = project_params.ProjectId;

            Model = new GipTableModel(project_id);
            await Model.InitializeAsync();

            // Computed early from the freshly loaded project and computed again after the handlers
            // are attached.
            IsProjectReady = Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.InTheWork || Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;
            IsArchiveProject = Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;

            // Each group awaits its available actions before it is added, so a group enters the
            // collection with its action list already filled.
            foreach (var available_group in Model.AvailableGroups)
            {
                var group = new GipTableGroup(available_group, Model);

                await group.GetAvailableActionsAsync();

                GroupsCollection.Add(group);
            }

            foreach (var created_group in Model.CreatedGroups)
            {
                var group = GroupsCollection.FirstOrDefault(e => e.AvailableGroup.Id == created_group.AvailableProjectMilestone.Id);

                // A created group with no matching available group, or one already present in the
                // table, is skipped, and later created groups are still loaded.
                if (group == null || MilestonesCollection.Any(milestone => group.CreatedGroup != null && milestone.Group.CreatedGroup.Id == group.CreatedGroup.Id))
                {
                    continue;
                }

                // Set before the actions are fetched and before progress is calculated, because
                // CalculateProgress finds the group through CreatedGroup.
                group.CreatedGroup = created_group;

                var created_actions = await Model.GetCreatedActionsAsync(group.CreatedGroup);

                if (created_actions.Length > 0)
                {
                    foreach (var action in created_actions)
                    {
                        // Rights and states are checked before the row is added, so the view never
                        // shows an unchecked row.
                        var gip_table_milestone = new GipTableMilestone(group, action);

                        await gip_table_milestone.CheckRightsAndStates();

                        // An action type that allows no additional text may exist only once in a
                        // group, so its entry is hidden from the available actions. Types with
                        // additional text stay offered; CreateMilestoneAndActionAsync relies on
                        // the same flag.
                        if (!gip_table_milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText)
                        {
                            gip_table_milestone.AvailableAction.IsVisible = false;
                        }

                        MilestonesCollection.Add(gip_table_milestone);
                    }
                }

                // Added even when the group has no created actions, so every created group gets at
                // least this one row.
                MilestonesCollection.Add(new GipTableMilestone(group));

                // Runs after all of the group's rows exist. For example, 2 of 4 action rows with
                // proof gives 50.
                CalculateProgress(created_group.Id);

                // A created group is no longer offered as a group to add.
                group.IsVisible = false;
            }

            // Must run before the saved filter is applied below and before the view reads the
            // expanded states.
            LoadSettings();

            // Handlers are attached only after the initial fill, so they handle changes from this
            // point on.
            Model.AvailableGroups.CollectionChanged += AvailableGroups_CollectionChanged;
            Model.CreatedGroups.CollectionChanged += CreatedGroups_CollectionChanged;

            Model.project_info_logic.OnProjectStatusChanged += Project_info_logic_OnProjectStatusChanged;

            IsProjectReady = Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.InTheWork || Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;
            IsArchiveProject = Model.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Archive;
            // Because of the short-circuit, the rights check is awaited only for projects that are
            // not archived.
            IsCurrentUserHaveRights = !IsArchiveProject && await Model.project_milestone_logic.CanEditProjectMilestoneTableAsync(CancellationToken.None);

            // Restores the saved filter on the loaded rows. The stored value already matches, so
            // ApplyingFilter writes nothing back.
            FilterString = Model.gip_table_settings.Filter;

            Model.project_milestone_logic.OnChangedProjectMilestoneAction += Project_milestone_logic_OnChangedProjectMilestoneAction;
            Model.project_milestone_logic.OnDeleteProjectMilestoneAction += Project_milestone_logic_OnDeleteProjectMilestoneAction;

            IsTableLoading = false;

            // Computed once all groups have their final visibility.
            CheckGroupButtonOpacity();

            // Any main-page change cancels the token of the most recent pending dialog.
            LANROTONavigation.Instace.NavigationLogic.OnChangeMainPage += NavigationLogic_OnChangeMainPage;
        }

        private void NavigationLogic_OnChangeMainPage(object sender, CommonEventArgs<MainPageName> e)
        {
            // Only the current source is cancelled. The next dialog creates a fresh one, so later
            // dialogs are not affected.
            selected_item_changed_cts.Cancel();
        }

        /// <summary>
        /// UserObject is the project id and UserObject2 the new status; events for other projects
        /// are ignored. The rights check result is read synchronously through Result.
        /// </summary>
        private void Project_info_logic_OnProjectStatusChanged(object sender, CommonEventArgs<int, CommonProjectStatus> e)
        {
            if (Model.Project.Id == e.UserObject)
            {
                IsProjectReady = e.UserObject2.ProjectStatus == ProjectStatuses.InTheWork || e.UserObject2.ProjectStatus == ProjectStatuses.Archive;
                IsArchiveProject = e.UserObject2.ProjectStatus == ProjectStatuses.Archive;
                IsCurrentUserHaveRights = !IsArchiveProject && Model.project_milestone_logic.CanEditProjectMilestoneTableAsync(CancellationToken.None).Result;
            }
        }

        private void SetSettings()
        {
            Model.SaveSettings();
        }

        private void LoadSettings()
        {
            // A settings record never saved holds no expanded states yet; the view reads them.
            Model.gip_table_settings.MilestoneExpandedStates ??= new Dictionary<int, bool>();
        }

        /// <summary>
        /// Progress is the share of a group's non-dummy rows whose proof is loaded, on a 0 to 100
        /// scale. Example: 4 rows with 3 proofs gives (100 / 4) * 3 = 75. An id with no matching
        /// created group changes nothing.
        /// </summary>
        private void CalculateProgress(int group_id)
        {
            var milestones = MilestonesCollection.Where(milestone => milestone.Group.CreatedGroup != null
                                                                     && milestone.Group.CreatedGroup.Id == group_id
                                                                     && !milestone.IsDummy).Select(milestone => milestone).ToList();

            double milestones_count = milestones.Count;
            double proof_loaded_count = milestones.Count(milestone => milestone.CreatedAction != null && milestone.CreatedAction.IsProofLoaded);

            var group = GroupsCollection.FirstOrDefault(group => group.CreatedGroup != null && group.CreatedGroup.Id == group_id);

            if (group != null)
            {
                // Without this branch, an empty group would compute 100 / 0 * 0, which is NaN for
                // doubles.
                if (milestones.Count == 0)
                {
                    group.SetProgress(0);
                }
                else
                {
                    group.SetProgress((100 / milestones_count) * proof_loaded_count);
                }
            }
        }

        /// <summary>
        /// Deletes the proof only after the user confirms. A null result, such as a cancelled
        /// dialog, counts as a refusal. The delete itself uses CancellationToken.None, so a page
        /// change after confirming does not stop it.
        /// </summary>
        private async Task ClearProofAsync(GipTableMilestone action)
        {
            selected_item_changed_cts = new CancellationTokenSource();

            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Удалить загруженый результат работы?", selected_item_changed_cts.Token, "Предупреждение", "Ок", "Отмена");

            if (result != null && (bool)result)
            {
                await ClientExceptionHandler.HandleMethodExceptions(
                    Model.project_milestone_logic.DeleteProofAsync(action.CreatedAction.CreatedAction, CancellationToken.None));
            }
        }

        /// <summary>
        /// Resolves the action's proof id into a file, kit or letter and opens it. A missing id, or
        /// an entity that cannot be found, ends the method without any message. All three kit cases
        /// build the link as kit/short name/stage name/kit code. For example, short name P1, stage
        /// S2 and kit K3 give kit/P1/S2/K3.
        /// </summary>
        private async Task GoToProofAsync(GipTableMilestone action)
        {
            switch (action.CreatedAction.CreatedAction.ClientResultType)
            {
                case CommonProjectMilestoneAction.EResultType.UploadDocument:
                    {
                        using (IFileManagerLogic file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic)
                        {
                            Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager proof_entry = null;

                            if (action.CreatedAction.CreatedAction.IdProof.HasValue)
                            {
                                proof_entry = await file_manager_logic.GetFileSystemEntryByIdAsync(action.CreatedAction.CreatedAction.IdProof.Value, CancellationToken.None);
                            }

                            if (proof_entry == null)
                                break;

                            // Folders and files without an extension are refused, since the taldanex
                            // path link is built from the full path.
                            if (proof_entry.IsDirectory || !System.IO.Path.HasExtension(proof_entry.FullPath))
                            {
                                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Файл не имеет расширения", CancellationToken.None, "Предупреждение", "Ок");
                                break;
                            }

                            // Only the uploaded-document case sets this flag on the active file
                            // panel before opening the path.
                            LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.IsStepFromChat = true;
                            LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl("taldanex://path/" + proof_entry.FullPath);
                        }
                    }
                    break;
                case CommonProjectMilestoneAction.EResultType.CompleteKits:
                    {
                        // The kit logic is created for this project, and the kit's stage is
                        // matched by IdStage among the project's stages.
                        using (IKitLogic kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Model.Project.Id))
                        {
                            Extensions.CommonTypes.ProjectKit.CommonProjectKit kit = null;

                            if (action.CreatedAction.CreatedAction.IdProof.HasValue)
                            {
                                kit = await kit_logic.GetKitByIdAsync(action.CreatedAction.CreatedAction.IdProof.Value, CancellationToken.None);
                            }

                            if (kit == null)
                                break;

                            var stages = await ClientExceptionHandler.HandleMethodExceptions(
                                Model.project_info_logic.GetStagesAsync(CancellationToken.None));

                            CommonProjectStage kit_stage = stages.FirstOrDefault(stage => stage.Id == kit.IdStage);

                            if (kit_stage == null)
                                break;

                            var path = "taldanex://kit/" + Model.Project.ShortName + "/" + kit_stage.StageName + "/" + kit.Code;

                            LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(path);
                        }
                    }
                    break;
                case CommonProjectMilestoneAction.EResultType.Letter:
                    {

                        // Letter proofs search all letters of the project's mailbox, with the
                        // three filters passed as null. The full letter is then loaded by id and
                        // direction.
                        var letters_logic = CoreLogicFactory.Instance.LettersLogic;

                        if (action.CreatedAction.CreatedAction.IdProof == null)
                        {
                            return;
                        }

                        var letters = await letters_logic.GetLettersAsync(Model.Project.IdMailbox, null, null, null, CancellationToken.None);

                        var proof_letter = letters.FirstOrDefault(letter => letter.Id == action.CreatedAction.CreatedAction.IdProof.Value);

                        if (proof_letter == null)
                            return;

                        var common_letter = await letters_logic.GetLetterAsync(proof_letter.Id, proof_letter.Direction, CancellationToken.None);

                        if (common_letter == null)
                            return;

                        // The main page is switched to Letters first, then the code waits 200 ms
                        // before opening the letter.
                        LANROTONavigation.Instace.NavigationLogic.ChangeMainPage(MainPageName.Letters);
                        await Task.Delay(200);

                        // The basis-for-change type decides the folder before direction does. Only
                        // other letters are split into incoming and outgoing.
                        if (proof_letter.LetterType == CommonLetter.LType.BasisForChange)
                        {
                            LANROTONavigation.Instace.NavigationLogic.OpenLetter(Model.Project.IdMailbox,
                                new ClientLogic.PublicLogic.Letters.Items.Folders.BasisForChangeFolder(), common_letter.Id);
                        }
                        else
                        {
                            if (proof_letter.Direction == CommonLetter.LDirection.Incoming)
                            {
                                LANROTONavigation.Instace.NavigationLogic.OpenLetter(Model.Project.IdMailbox,
                                    new ClientLogic.PublicLogic.Letters.Items.Folders.IncomingFolder(), common_letter.Id);
                            }
                            else
                            {
                                LANROTONavigation.Instace.NavigationLogic.OpenLetter(Model.Project.IdMailbox,
                                    new ClientLogic.PublicLogic.Letters.Items.Folders.OutgoingFolder(), common_letter.Id);
                            }
                        }
                    }
                    break;
                // Unlike the document case, a folder link opens without any check of the entry's
                // kind or extension.
                case CommonProjectMilestoneAction.EResultType.FolderLink:
                    {
                        using (IFileManagerLogic file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic)
                        {
                            Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager proof_entry = null;

                            if (action.CreatedAction.CreatedAction.IdProof.HasValue)
                            {
                                proof_entry = await file_manager_logic.GetFileSystemEntryByIdAsync(action.CreatedAction.CreatedAction.IdProof.Value, CancellationToken.None);
                            }

                            if (proof_entry == null)
                                break;

                            LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl("taldanex://path/" + proof_entry.FullPath);
                        }
                    }
                    break;
                case CommonProjectMilestoneAction.EResultType.RightContractor:
                    {
                        using (IKitLogic kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Model.Project.Id))
                        {
                            Extensions.CommonTypes.ProjectKit.CommonProjectKit kit = null;

                            if (action.CreatedAction.CreatedAction.IdProof.HasValue)
                            {
                                kit = await kit_logic.GetKitByIdAsync(action.CreatedAction.CreatedAction.IdProof.Value, CancellationToken.None);
                            }

                            if (kit == null)
                                break;

                            var stages = await ClientExceptionHandler.HandleMethodExceptions(
                                Model.project_info_logic.GetStagesAsync(CancellationToken.None));

                            CommonProjectStage kit_stage = stages.FirstOrDefault(stage => stage.Id == kit.IdStage);

                            if (kit_stage == null)
                                break;

                            var path = "taldanex://kit/" + Model.Project.ShortName + "/" + kit_stage.StageName + "/" + kit.Code;

                            LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(path);
                        }
                    }
                    break;
                case CommonProjectMilestoneAction.EResultType.RightContractorAndApproval:
                    {
                        using (IKitLogic kit_logic = CoreLogicFactory.Instance.GetKitLogicInterface(Model.Project.Id))
                        {
                            Extensions.CommonTypes.ProjectKit.CommonProjectKit kit = null;

                            if (action.CreatedAction.CreatedAction.IdProof.HasValue)
                            {
                                kit = await kit_logic.GetKitByIdAsync(action.CreatedAction.CreatedAction.IdProof.Value, CancellationToken.None);
                            }
                            else
                            {
                                // With no proof id, this case leaves at once; the other kit cases
                                // reach the same outcome through the null kit.
                                break;
                            }

                            if (kit == null)
                                break;

                            var stages = await ClientExceptionHandler.HandleMethodExceptions(
                                Model.project_info_logic.GetStagesAsync(CancellationToken.None));

                            CommonProjectStage kit_stage = stages.FirstOrDefault(stage => stage.Id == kit.IdStage);

                            if (kit_stage == null)
                                break;

                            var path = "taldanex://kit/" + Model.Project.ShortName + "/" + kit_stage.StageName + "/" + kit.Code;

                            LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(path);
                        }
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Looks for an existing non-dummy row of the same available action in the same created
        /// group. With none, the action is created in that group, or nothing happens if the group
        /// is no longer created. With one, another instance is created only when the action type
        /// allows additional text; otherwise an info dialog is shown.
        /// </summary>
        private async Task CreateMilestoneAndActionAsync(GipTableAvailableMilestoneAction available_action)
        {
            // Reads available_action.Group.CreatedGroup.Id, so the action must belong to a created
            // group.
            var table_milestone = MilestonesCollection.FirstOrDefault(milestone => !milestone.IsDummy && milestone.AvailableAction != null && milestone.AvailableAction.AvailableAction.Id == available_action.AvailableAction.Id
                                                                                    && milestone.Group.CreatedGroup != null && milestone.Group.CreatedGroup.Id == available_action.Group.CreatedGroup.Id);

            if (table_milestone == null)
            {
                var group = GroupsCollection.FirstOrDefault(e => e.CreatedGroup != null
                                                          && e.CreatedGroup.Id == available_action.Group.CreatedGroup.Id);

                if (group == null)
                {
                    return;
                }

                await ClientExceptionHandler.HandleMethodExceptions(
                        Model.project_milestone_logic.CreateProjectMilestoneActionAsync(
                            group.CreatedGroup, available_action.AvailableAction, CancellationToken.None));
            }
            else
            {
                if (table_milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText)
                {
                    await ClientExceptionHandler.HandleMethodExceptions(
                            Model.project_milestone_logic.CreateProjectMilestoneActionAsync(
                                table_milestone.Group.CreatedGroup, table_milestone.AvailableAction.AvailableAction, CancellationToken.None));
                }
                else
                {
                    await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Создание дополнительного экземпляра невозможно", CancellationToken.None, "Предупреждение", "Ок");
                }
            }
        }

        private async Task DownloadProofAsync(GipTableMilestone selected_milestone)
        {
            // The milestone's own loader runs the proof upload, using the model.
            await selected_milestone.ShowGipTableProofLoaderAsync(Model);
        }

        /// <summary>
        /// Sends the edited text only when it differs from the stored text. Blanking text that was
        /// not blank is refused, and the stored text is restored. Example: stored "abc" and typed "
        /// " shows the dialog and puts back "abc". Stored null and typed "" passes both checks and
        /// is sent.
        /// </summary>
        private async Task AcceptAdditionalDescriptionAsync(
            GipTableMilestone selected_milestone)
        {
            if (selected_milestone.AdditionalDescription == selected_milestone.CreatedAction.CreatedAction.AdditionalText)
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(selected_milestone.AdditionalDescription) && !string.IsNullOrWhiteSpace(selected_milestone.CreatedAction.CreatedAction.AdditionalText))
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Нельзя полностью очистить поле ввода", CancellationToken.None, "Предупреждение", "Ок");
                selected_milestone.AdditionalDescription = selected_milestone.CreatedAction.CreatedAction.AdditionalText;
                return;
            }

            if (selected_milestone == null)
            {
                return;
            }

            await ClientExceptionHandler.HandleMethodExceptions(
                    Model.project_milestone_logic.EditTextProjectMilestoneActionAsync(
                        selected_milestone.CreatedAction.CreatedAction, selected_milestone.AdditionalDescription, CancellationToken.None));
        }

        /// <summary>
        /// Ignores ids whose group is already created or not available. Otherwise it asks the logic
        /// to create the group, and the rows arrive through CreatedGroups_CollectionChanged.
        /// </summary>
        private async Task AddGroupAsync(int group_id)
        {
            var group_already_created = GroupsCollection.Any(gr => gr.AvailableGroup.Id == group_id && gr.CreatedGroup != null);

            if (group_already_created)
            {
                return;
            }

            var selected_group = GroupsCollection.FirstOrDefault(gr => gr.AvailableGroup.Id == group_id);

            if (selected_group == null)
            {
                return;
            }

            await ClientExceptionHandler.HandleMethodExceptions(
                    Model.project_milestone_logic.CreateProjectMilestoneAsync(selected_group.AvailableGroup, CancellationToken.None));
        }

        /// <summary>
        /// Deletes the created group the row belongs to. Confirmation is asked only when the group
        /// has non-dummy rows; a null or false answer keeps the group. Both branches make the same
        /// delete call.
        /// </summary>
        private async Task RemoveGroupAsync(GipTableMilestone milestone)
        {
            var deleted_group = GroupsCollection.FirstOrDefault(group => group.CreatedGroup != null && group.CreatedGroup.Id == milestone.Group.CreatedGroup.Id);

            if (deleted_group == null)
            {
                return;
            }

            var milestone_count = MilestonesCollection.Count(table_milestone => table_milestone.Group.CreatedGroup.Id == deleted_group.CreatedGroup.Id && !table_milestone.IsDummy);

            if (milestone_count > 0)
            {
                selected_item_changed_cts = new CancellationTokenSource();

                var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("В вехе есть действия. Удалить?",
                    selected_item_changed_cts.Token, "Предупреждение", "Ок", "Отмена");

                if (!result.HasValue || !(bool)result) return;

                await ClientExceptionHandler.HandleMethodExceptions(
                        Model.project_milestone_logic.DeleteProjectMilestoneAsync(deleted_group.CreatedGroup, CancellationToken.None));
            }
            else
            {
                await ClientExceptionHandler.HandleMethodExceptions(
                        Model.project_milestone_logic.DeleteProjectMilestoneAsync(deleted_group.CreatedGroup, CancellationToken.None));
            }
        }

        /// <summary>
        /// Works only for actions present in the table. It asks first only when the action has a
        /// proof or non-blank text. Example: no proof and text "  " deletes without a dialog. The
        /// row disappears later through the delete event.
        /// </summary>
        private async Task RemoveActionAsync(CommonProjectMilestoneAction action)
        {
            if (MilestonesCollection.Any(milestone => milestone.CreatedAction != null && milestone.CreatedAction.CreatedAction.Id == action.Id))
            {
                bool? ask_result = true;

                if (action.IdProof.HasValue || !string.IsNullOrWhiteSpace(action.AdditionalText))
                {
                    selected_item_changed_cts = new CancellationTokenSource();

                    ask_result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Удалить действие?", selected_item_changed_cts.Token, "Внимание", "Ок", "Отмена");
                }

                if (ask_result != null && (bool)ask_result)
                {
                    if (action != null)
                    {
                        await ClientExceptionHandler.HandleMethodExceptions(
                                Model.project_milestone_logic.DeleteProjectMilestoneActionAsync(action, CancellationToken.None));
                    }
                }
            }
        }

        /// <summary>
        /// The match ignores case, because both sides are lowered, and dummy rows are never hidden.
        /// Settings are saved only when the filter differs from the stored one, so reapplying the
        /// same filter writes nothing.
        /// </summary>
        private void ApplyingFilter()
        {
            if (FilterString == null)
            {
                return;
            }

            foreach (var milestone in MilestonesCollection.Where(milestone => !milestone.IsDummy))
            {
                milestone.IsVisible = milestone.Description.ToLower().Contains(FilterString.ToLower());
            }

            if (Model.gip_table_settings.Filter != FilterString)
            {
                Model.gip_table_settings.Filter = FilterString;
                Model.local_settings.SaveState(Model.gip_table_settings);
            }
        }

        /// <summary>
        /// UserObject is the group id and UserObject2 the action id. Removing the row makes its
        /// available action visible again, so the action can be added anew. Progress and the filter
        /// run after the lock is released.
        /// </summary>
        private async void Project_milestone_logic_OnDeleteProjectMilestoneAction(object sender, CommonEventArgs<int, int> e)
        {
            await update_semaphore_slim.WaitAsync();
            try
            {
                var deleted_milestone = MilestonesCollection.FirstOrDefault(milestone => milestone.Group.CreatedGroup != null
                        && milestone.CreatedAction != null && milestone.Group.CreatedGroup.Id == e.UserObject && milestone.CreatedAction.CreatedAction.Id == e.UserObject2);

                if (deleted_milestone != null)
                {
                    var available_milestone_action = deleted_milestone.Group.AvailableActionsCollection.FirstOrDefault(action => action.AvailableAction.Id == deleted_milestone.AvailableAction.AvailableAction.Id);

                    if (available_milestone_action != null)
                    {
                        available_milestone_action.IsVisible = true;
                    }

                    MilestonesCollection.Remove(deleted_milestone);
                }
            }
            finally
            {
                update_semaphore_slim.Release();
            }

            CalculateProgress(e.UserObject);
            ApplyingFilter();
        }

        /// <summary>
        /// An unknown action becomes a new row, appended at the end of the whole collection rather
        /// than inside its group. A known action gets a new created-action wrapper and is checked
        /// again. First requires the action's group to be created in GroupsCollection.
        /// </summary>
        private async void Project_milestone_logic_OnChangedProjectMilestoneAction(object sender, CommonEventArgs<CommonProjectMilestoneAction> e)
        {
            await update_semaphore_slim.WaitAsync();
            try
            {
                var created_milestone = MilestonesCollection.FirstOrDefault(milestone => !milestone.IsDummy && milestone.CreatedAction.CreatedAction != null && milestone.CreatedAction.CreatedAction.Id == e.UserObject.Id);
                var group = GroupsCollection.First(i => i.CreatedGroup != null && i.CreatedGroup.Id == e.UserObject.IdMilestone);

                if (created_milestone == null)
                {
                    var milestone = new GipTableMilestone(group, e.UserObject);

                    await milestone.CheckRightsAndStates();

                    MilestonesCollection.Add(milestone);

                    var available_milestone_action = milestone.Group.AvailableActionsCollection.FirstOrDefault(action => action.AvailableAction.Id == milestone.CreatedAction.CreatedAction.AvailableProjectMilestoneAction.Id);

                    if (available_milestone_action != null)
                    {
                        // Same rule as during loading: an action type without additional text is
                        // no longer offered once it exists.
                        if (!milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText)
                        {
                            available_milestone_action.IsVisible = false;
                        }
                    }
                }
                else
                {
                    created_milestone.CreatedAction = new GipTableCreatedMilestoneAction(e.UserObject, group);
                    await created_milestone.CheckRightsAndStates();
                }
            }
            finally
            {
                update_semaphore_slim.Release();
            }

            CalculateProgress(e.UserObject.IdMilestone);
            ApplyingFilter();
        }

        /// <summary>
        /// Only additions are handled, and only the first new item of each change becomes a group.
        /// It awaits its available actions before being added.
        /// </summary>
        private async void AvailableGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            await update_semaphore_slim.WaitAsync();
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        var new_group = e.NewItems[0] as CommonAvailableProjectMilestone;

                        if (new_group != null)
                        {
                            var group = new GipTableGroup(new_group, Model);

                            await group.GetAvailableActionsAsync();

                            GroupsCollection.Add(group);
                        }
                        break;
                    default:

                        break;
                }
            }
            finally
            {
                update_semaphore_slim.Release();
            }
        }

        /// <summary>
        /// Add repeats the loading steps for one created group, and Remove clears that group's rows
        /// and offers the group again. Only the first item of each change is handled.
        /// </summary>
        private async void CreatedGroups_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            await update_semaphore_slim.WaitAsync();
            try
            {
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        var new_group = e.NewItems[0] as CommonProjectMilestone;

                        if (new_group != null)
                        {
                            var group = GroupsCollection.FirstOrDefault(e => e.AvailableGroup.Id == new_group.AvailableProjectMilestone.Id);

                            if (group == null || MilestonesCollection.Any(milestone => group.CreatedGroup != null && milestone.Group.CreatedGroup.Id == group.CreatedGroup.Id))
                            {
                                // Returning here still releases the semaphore through finally, but
                                // it skips the opacity update and the filter pass below.
                                return;
                            }

                            group.CreatedGroup = new_group;

                            var created_actions = await Model.GetCreatedActionsAsync(group.CreatedGroup);

                            if (created_actions.Length > 0)
                            {
                                foreach (var action in created_actions)
                                {
                                    var gip_table_milestone = new GipTableMilestone(group, action);

                                    await gip_table_milestone.CheckRightsAndStates();

                                    if (!gip_table_milestone.CreatedAction.CreatedAction.AvailableContainAdditionalText)
                                    {
                                        gip_table_milestone.AvailableAction.IsVisible = false;
                                    }

                                    MilestonesCollection.Add(gip_table_milestone);
                                }
                            }

                            MilestonesCollection.Add(new GipTableMilestone(group));

                            CalculateProgress(new_group.Id);

                            group.IsVisible = false;
                        }
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        var deleted_milestone = e.OldItems[0] as CommonProjectMilestone;

                        if (deleted_milestone != null)
                        {
                            var removed_group = GroupsCollection.FirstOrDefault(group => group.AvailableGroup.Id == deleted_milestone.AvailableProjectMilestone.Id);

                            if (removed_group == null)
                            {
                                return;
                            }

                            // Removes one matching row per pass until none is left. For example, 3
                            // action rows plus the group-only row take 4 passes.
                            while (MilestonesCollection.Any(milestone => milestone.Group.AvailableGroup.Id == deleted_milestone.AvailableProjectMilestone.Id))
                            {
                                var milestone = MilestonesCollection.First(milestone => milestone.Group.CreatedGroup.Id == deleted_milestone.Id);

                                MilestonesCollection.Remove(milestone);
                            }

                            CalculateProgress(0);
                            // The group becomes addable again, and its created link is cleared.
                            removed_group.IsVisible = true;
                            removed_group.CreatedGroup = null;
                        }
                        break;
                    default:

                        break;
                }

                // Recomputed inside the lock, after group visibility may have changed.
                CheckGroupButtonOpacity();
            }
            finally
            {
                update_semaphore_slim.Release();
            }

            ApplyingFilter();
        }

        private void CheckGroupButtonOpacity()
        {
            // All on an empty collection is true, so with no groups the opacity is 0.2. Example:
            // three groups all created gives 0.2; one not yet created gives 1.
            GroupsButtonOpacity = GroupsCollection.All(group => !group.IsVisible) ? 0.2 : 1;
        }
    }
}
