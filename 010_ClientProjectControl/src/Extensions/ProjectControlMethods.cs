/*
 * Binds the project-control table's actions to command objects and implements many of the
 * handlers. Every handler works on shared state: Model holds the kits, stages, per-project
 * settings, access rights and filter manager, and ViewModel holds the column user lists and the
 * visible kit collection. TableSelectionChanged sets a three-state tick on each column user from
 * the selected rows, and ChangeUsers later reads those ticks to decide which users each selected
 * kit gets. Filtering is debounced: the filter command restarts a dispatcher timer that runs
 * OnStartFiltering, while ClearFilters calls StartFiltering directly. Sorting, draft creation and
 * draft removal change row indexes and the saved settings.
 */
using ClientCommand;
using ClientExtensions.Helpers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Models;
using ClientProjectControl.ViewModels;
using ClientWebConverter.Methods;
using Extensions;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.FrontEnd;
using static Extensions.LocalSettingsModels.ProjectControlTableSettingsV3;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ClientProjectControl.Extensions
{
    public partial class ProjectControlMethods
    {
        /// <summary>
        /// Shared table state. Nearly every handler here reads or changes its kits, settings,
        /// access rights or filter manager.
        /// </summary>
        private ProjectControlModel Model { get; }
        /// <summary>
        /// Supplies the three user-column lists that TableSelectionChanged ticks and ChangeUsers
        /// reads, plus KitsCollection, which sorting and filtering walk.
        /// </summary>
        private ProjectControlViewModel ViewModel { get; }

        /// <summary>
        /// Debounces filtering. StartFilteringCommand restarts this timer, so a burst of filter
        /// edits leads to one OnStartFiltering call once the timer fires. StartFiltering stops the
        /// timer so that no pending run repeats it.
        /// </summary>
        private readonly ITimerActionInterrupter filter_interrupter;
        private DateTime selected_date_for_all_kits_in_stage;
        private DateTime recently_selected_date;
        private TaskCompletionSource<bool> dragging_task_completion_source;

        public DateTime SelectedDateForAllKitsInStage { get => selected_date_for_all_kits_in_stage; set => selected_date_for_all_kits_in_stage = value; }
        public DateTime RecentlySelectedDate { get => recently_selected_date; set => recently_selected_date = value; }

        public SyncCommand<ToggleButton> StageGroupLoadedCommand { get; }
        public SyncCommand<ToggleButton> StageGroupCheckedCommand { get; }
        public SyncCommand<ToggleButton> StageGroupUncheckedCommand { get; }
        public SyncCommand<bool> BlockTableCommand { get; }
        public SyncCommand<bool> SetTableEditCommand { get; }
        public SyncCommand ChangeResponsibleCommand { get; }
        public SyncCommand ChangeExecutorsCommand { get; }
        public SyncCommand ChangeMatchingCommand { get; }
        public IAsyncCommand CreateMultipleKitChangesCommand { get; }
        public IAsyncCommand DownloadDocumentationCommand { get; }
        public IAsyncCommand GoToKitFolderCommand { get; }
        public IAsyncCommand MatchKitCommand { get; }
        public IAsyncCommand UnMatchKitCommand { get; }
        public IAsyncCommand SetPlannedDateCommand { get; }
        public SyncCommand StopKitCommand { get; }
        public SyncCommand ResumeKitCommand { get; }
        public IAsyncCommand ReturnToPreviousVersionCommand { get; }
        public IAsyncCommand DeleteCommand { get; }
        public SyncCommand CreateKitPathCommand { get; }
        public IAsyncCommand<ProjectControlKit> TransferTableToExcelCommand { get; }
        public IAsyncCommand<string> TransferStageToPdfCommand { get; }
        public IAsyncCommand TransferTableToPdfCommand { get; }
        public IAsyncCommand TransferMainKitsToExcelCommand { get; }
        public IAsyncCommand OpenKitPatternsCommand { get; }
        public IAsyncCommand<GroupItem> ChangeAllDatesInStageCommand { get; }
        public IAsyncCommand OpenKitHistoryCommand { get; }
        public SyncCommand StartFilteringCommand { get; }
        public SyncCommand ClearFiltersCommand { get; }
        public SyncCommand<string> GoToStageFolderCommand { get; }
        public SyncCommand<string> ShowAllUsersInStageCommand { get; }
        public SyncCommand<ProjectControlKit> CheckResponsibleUserListVisibilityCommand { get; }
        public SyncCommand<ProjectControlKit> CheckExecutorsUserListVisibilityCommand { get; }
        public SyncCommand<ProjectControlKit> CheckMatchingUserListVisibilityCommand { get; }
        public SyncCommand<ProjectControlKit> ShowAddNewRowCommand { get; }
        public IAsyncCommand<ProjectControlKit> CreateKitsCommand { get; }
        public SyncCommand TableSelectionChangedCommand { get; }
        public SyncCommand RemoveDraftsCommand { get; }
        public IAsyncCommand StartSortingCommand { get; }
        public SyncCommand<bool> UndoEditCommand { get; }

        /// <summary>
        /// The interrupter is built before the commands because StartFilteringCommand binds its
        /// StartOrRestartTimer method. Making a delegate from a method group on a null instance
        /// would throw here.
        /// </summary>
        public ProjectControlMethods(ProjectControlModel model, ProjectControlViewModel view_model)
        {
            Model = model;
            ViewModel = view_model;
            dragging_task_completion_source = new TaskCompletionSource<bool>();
            filter_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(OnStartFiltering);

            StageGroupLoadedCommand = new SyncCommand<ToggleButton>(StageGroupLoaded);
            StageGroupCheckedCommand = new SyncCommand<ToggleButton>(SaveStageGroupState);
            StageGroupUncheckedCommand = new SyncCommand<ToggleButton>(SaveStageGroupState);
            // The flag is inverted: passing true blocks the table by switching IsDataGridActive
            // off.
            BlockTableCommand = new SyncCommand<bool>(is_blocked => Model.AccessRights.IsDataGridActive = !is_blocked);
            SetTableEditCommand = new SyncCommand<bool>(is_editing => Model.AccessRights.IsTableEditing = is_editing);
            // The three user columns share ChangeUsers. Only the column's user list, the kit's
            // current users and the sending method differ between them.
            ChangeResponsibleCommand = new SyncCommand(() => ChangeUsers(ViewModel.AllUsersForResponsibleColumnCollection, kit => kit.AllResponsibleUsers, EditProjectControlUserKit));
            ChangeExecutorsCommand = new SyncCommand(() => ChangeUsers(ViewModel.AllUsersForExecutorsColumnCollection, kit => kit.AllExecutorUsers, EditExecutorUserAsync));
            // The access-right test sits inside the lambda, so it is checked on every execution.
            // When only replacing is allowed, changes go through ReplaceMatchingUserAsync instead
            // of EditMatchingUsersAsync.
            ChangeMatchingCommand = new SyncCommand(() => ChangeUsers(ViewModel.AllUsersForMatchingColumnCollection, kit => kit.AllMatchingUsers,
                Model.AccessRights.CanOnlyReplaceMatching ? ReplaceMatchingUserAsync : EditMatchingUsersAsync));
            CreateMultipleKitChangesCommand = new AsyncCommand(OnCreateEvents, CanCreateEvents);
            DownloadDocumentationCommand = new AsyncCommand(OnDownloadDoc, CanDownloadDoc);
            GoToKitFolderCommand = new AsyncCommand(OnGoToKitFolder, CanGoToKitFolder);
            MatchKitCommand = new AsyncCommand(OnMatch, CanMatch);
            UnMatchKitCommand = new AsyncCommand(OnUnmatch, CanUnmatch);
            SetPlannedDateCommand = new AsyncCommand(OnSetPlannedDate);
            StopKitCommand = new SyncCommand(StopKit, CanStopKit);
            ResumeKitCommand = new SyncCommand(ResumeKit, CanResumeKit);
            ReturnToPreviousVersionCommand = new AsyncCommand(OnReturnToPreviousVersion, CanReturnToPreviousVersion);
            DeleteCommand = new AsyncCommand(OnDeleteKit, CanDeleteKit);
            CreateKitPathCommand = new SyncCommand(CreateKitPath, CanCopyPath);
            TransferTableToExcelCommand = new AsyncCommand<ProjectControlKit>(TransferTableToExcel);
            TransferStageToPdfCommand = new AsyncCommand<string>(TransferStageToPdf);
            TransferTableToPdfCommand = new AsyncCommand(OnTransferTableToPdf);
            TransferMainKitsToExcelCommand = new AsyncCommand(OnCreateMainKitListExcel);
            OpenKitPatternsCommand = new AsyncCommand(OnOpenDrafts, CanOpenDrafts);
            ChangeAllDatesInStageCommand = new AsyncCommand<GroupItem>(EditPlannedTermOfEveryKitInSelectedStage);
            OpenKitHistoryCommand = new AsyncCommand(OnOpenKitHistory);
            StartFilteringCommand = new SyncCommand(filter_interrupter.StartOrRestartTimer);
            ClearFiltersCommand = new SyncCommand(ClearFilters);
            GoToStageFolderCommand = new SyncCommand<string>(GoToStageFolder);
            ShowAllUsersInStageCommand = new SyncCommand<string>(ShowAllUsersInStage);
            CheckResponsibleUserListVisibilityCommand = new SyncCommand<ProjectControlKit>(CheckResponsibleUserListVisibility);
            CheckExecutorsUserListVisibilityCommand = new SyncCommand<ProjectControlKit>(CheckExecutorsUserListVisibility);
            CheckMatchingUserListVisibilityCommand = new SyncCommand<ProjectControlKit>(CheckMatchingUserListVisibility);
            ShowAddNewRowCommand = new SyncCommand<ProjectControlKit>(ShowAddNewRow);
            CreateKitsCommand = new AsyncCommand<ProjectControlKit>(CreateKits);
            TableSelectionChangedCommand = new SyncCommand(TableSelectionChanged);
            RemoveDraftsCommand = new SyncCommand(RemoveDrafts);
            // Sorting is offered only while ProjectHasStages allows it.
            StartSortingCommand = new AsyncCommand(OnSortObjects, ProjectHasStages);
            UndoEditCommand = new SyncCommand<bool>(UndoEdit);
        }

        /// <summary>
        /// Ends an edit of the code cell: a draft row creates the stage's drafts, a working kit gets
        /// its new code. The focus then returns to the row.
        /// </summary>
        internal async Task EditCreateKit(ProjectControlKit kit)
        {
            // An empty kit is a draft row. CreateKits turns every draft in that stage into a kit,
            // not only this row.
            if (kit.IsEmpty)
                await CreateKits(kit);
            else
                await EditKitCode(kit);

            // Published after the await, so focus returns to the row only once creation or the
            // code edit has finished.
            Model.event_aggregator.GetEvent<ReturnKitFocus>().Publish(kit);
        }

        /// <summary>Sends one renumbering batch.</summary>
        private async Task MoveKits(List<RenumberingKitValue> kit_values)
        {
            // The whole batch goes out in one call, and ClientExceptionHandler deals with any
            // failure of that call.
            await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.RenumberingKitsAsync(kit_values.ToArray()));
        }

        /// <summary>Opens the upload dialog for the one selected kit.</summary>
        private async Task DownloadDocumentation()
        {
            DialogParameters parameters = new();
            parameters.Add("Object1", Model);
            // Single() throws unless exactly one non-draft, non-obsolete kit is selected.
            parameters.Add("Int1", GetSelectedKits().Single().Kit.Id);
            await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogDownloadDocumentationView", CancellationToken.None, parameters);
        }

        /// <summary>Opens the dialog that joins remark letters to kits as the ground for their changes.</summary>
        private async Task CreateMultipleKitChanges()
        {
            DialogParameters parameters = new();
            parameters.Add("Object1", Model);
            await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogCreateMultipleKitChangesView", CancellationToken.None, parameters);
        }

        /// <summary>
        /// Gives each selected working kit the users ticked in the column list: a ticked user is set,
        /// an unticked one taken off, and a half-ticked one (null) stays as the kit has it.
        /// </summary>
        private void ChangeUsers(IEnumerable<ProjectControlUser> column_users, Func<ProjectControlKit, IEnumerable<ProjectControlUser>> kit_users,
            Func<ProjectControlKit, List<ProjectControlUser>, Task> send)
        {
            // With default arguments GetSelectedKits skips drafts and obsolete kits, so only
            // working kits are changed.
            foreach (ProjectControlKit kit in GetSelectedKits())
            {
                // Worked example: A is ticked (true), B is half-ticked (null) and C is unticked
                // (false). Kit 1 already has B and kit 2 does not. Kit 1 gets {A, B} and kit 2
                // gets {A}, and C is dropped from both.
                List<ProjectControlUser> new_users = column_users
                    .Where(user => user.IsSelected == true
                                   || (user.IsSelected == null && kit_users(kit).Any(kit_user => kit_user.User.Id == user.User.Id)))
                    .ToList();
                // Sends are started through ForgetSafelyLimit and are not awaited, so the loop
                // finishes before the server calls do.
                GeneralClass.ForgetSafelyLimit(() => send(kit, new_users));
            }
        }

        /// <summary>Restores a stage group's open or closed state saved for the project; checked means closed.</summary>
        private void StageGroupLoaded(ToggleButton toggle_button)
        {
            // Only groups named by a string that have a saved entry are changed. Any other toggle
            // keeps its default state.
            if (toggle_button?.DataContext is CollectionViewGroup { Name: string stage_name }
                && Model.GetCurrentSettings().GroupExpanderStates.TryGetValue(stage_name, out bool is_open))
            {
                // Settings store "open", while a checked toggle means closed, so the value is
                // inverted.
                toggle_button.IsChecked = !is_open;
            }
        }

        /// <summary>
        /// Shared by the check and uncheck commands. A null IsChecked is saved as open, and each
        /// call reads the current settings, updates this stage's entry and saves them whole.
        /// </summary>
        private void SaveStageGroupState(ToggleButton toggle_button)
        {
            if (toggle_button?.DataContext is CollectionViewGroup { Name: string stage_name })
            {
                ProjectControlSettingsArgs settings = Model.GetCurrentSettings();
                settings.GroupExpanderStates[stage_name] = toggle_button.IsChecked != true;
                Model.SaveSettings(settings);
            }
        }

        /// <summary>
        /// Sends a new row order for all kits of the project. It needs at least one working kit and
        /// the user's confirmation, because the order applies to every user of the project.
        /// </summary>
        private async Task StartSorting()
        {
            // Если все комплекты пустые, то выходим
            if (ViewModel.KitsCollection.All(kit => kit.IsEmpty))
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    "Нет рабочих комплектов для сортировки.",
                    CancellationToken.None,
                    "Внимание",
                    "Ок",
                    true);
                return;
            }

            // Иначе, отправляем запрос на подтверждение
            bool? dialog_result = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                "Сортировка применяется для всех пользователей проекта. Продолжить?",
                CancellationToken.None,
                "Внимание",
                "Да",
                "Отмена",
                true);

            // Если положительный ответ - запускаем метод
            if (dialog_result is not true)
            {
                return;
            }

            // SortKits returns groups of moved kits with their new KitIndex already set. A null
            // result means nothing is sent.
            List<List<ProjectControlKit>> moved_kits = await Model.FilterManager.SortKits(Model.Kits.ToList(), Model.Stages.ToList());

            if (moved_kits is null)
            {
                return;
            }

            // Each group is a separate renumbering request. Requests are awaited one after
            // another, so a batch starts only after the previous one has finished.
            foreach (List<ProjectControlKit> moved_kit_list in moved_kits)
            {
                List<RenumberingKitValue> kit_values = new();

                foreach (ProjectControlKit moved_kit in moved_kit_list)
                {
                    // The index is sent as ushort, which holds values from 0 to 65535.
                    kit_values.Add(new RenumberingKitValue(RenumberingKitValue.EType.Kit, moved_kit.Kit.Id, (ushort)moved_kit.KitIndex));
                }
                await MoveKits(kit_values);
            }
        }
        /// <summary>
        /// Reverts the first selected working kit's edited code (is_undo_code true) or name to the
        /// stored Kit value. If the row has no stored Kit, the text is cleared.
        /// </summary>
        private void UndoEdit(bool is_undo_code)
        {
            ProjectControlKit selected_kit = GetSelectedKits().FirstOrDefault();

            if (selected_kit is null)
            {
                return;
            }

            if (is_undo_code)
            {
                selected_kit.KitCode = selected_kit.Kit is not null
                    ? selected_kit.Kit.Code
                    :string.Empty;
            }
            else
            {
                selected_kit.KitName = selected_kit.Kit is not null
                    ? selected_kit.Kit.Name
                    :string.Empty;
            }
        }
        /// <summary>
        /// Takes only selected draft rows. The list is built first because RemoveKitDraft removes
        /// rows from Model.Kits, and removing while enumerating it would throw.
        /// </summary>
        private void RemoveDrafts()
        {
            List<ProjectControlKit> empty_selected_kits = Model.Kits.Where(kit => kit.IsEmpty && kit.IsSelected)
                .ToList();

            foreach (ProjectControlKit kit in empty_selected_kits)
            {
                RemoveKitDraft(kit);
            }
        }
        /// <summary>
        /// Deletes the saved draft entry for this row, if there is one, and then always removes the
        /// row from Model.Kits, even when no settings exist.
        /// </summary>
        private void RemoveKitDraft(ProjectControlKit kit)
        {
            if (kit is null)
            {
                return;
            }

            ProjectControlSettingsArgs settings = Model.GetCurrentSettings();
            if (settings is not null)
            {
                // A draft is matched by stage id and row index. Only the first match is removed,
                // and settings are saved only when a match exists.
                EmptyKitDraft draft = settings.NewKitDraftsList.FirstOrDefault(draft => draft.EmptyKitIndex == kit.KitIndex && kit.Stage.Id == draft.StageId);
                if (draft is not null)
                {
                    settings.NewKitDraftsList.Remove(draft);
                    Model.SaveSettings(settings);
                }
            }
            Model.Kits.Remove(kit);
        }
        /// <summary>
        /// Sets each column user's three-state tick from the selected working rows, so that the
        /// column lists show which users every row, no row, or only some rows share.
        /// </summary>
        internal void TableSelectionChanged()
        {
            // Drafts and obsolete kits are left out, so they never affect the ticks.
            List<ProjectControlKit> selected_kits = GetSelectedKits(false, false);
            List<CommonUser> union_responsibles = new();
            List<CommonUser> union_executors = new();
            List<CommonUser> union_matching = new();

            foreach (ProjectControlKit kit in selected_kits)
            {
                //Responsible users of all selected rows
                foreach (ProjectControlUser selected_user in kit.AllResponsibleUsers)
                {
                    // The lists gather each distinct user once across all selected rows (a union
                    // by Id); a user already present is skipped.
                    if (!union_responsibles.All(user => user.Id != selected_user.User.Id))
                    {
                        continue;
                    }

                    union_responsibles.Add(selected_user.User);
                }
                //Executors of all selected rows
                foreach (ProjectControlUser selected_user in kit.AllExecutorUsers)
                {
                    if (!union_executors.All(user => user.Id != selected_user.User.Id))
                    {
                        continue;
                    }

                    union_executors.Add(selected_user.User);
                }
                //Matching users of all selected rows
                foreach (ProjectControlUser selected_user in kit.AllMatchingUsers)
                {
                    if (!union_matching.All(user => user.Id != selected_user.User.Id))
                    {
                        continue;
                    }

                    union_matching.Add(selected_user.User);
                }
            }

            //Set IsSelected flag for users in selected rows
            foreach (ProjectControlUser project_control_user in ViewModel.AllUsersForResponsibleColumnCollection)
            {
                // Example with three selected kits: user X in all three gets true, in none gets
                // false, and in one gets null. With no kits selected, All() is true, is_selected
                // is tested first, and every user ends up ticked.
                bool is_selected = selected_kits.All(kit => kit.AllResponsibleUsers.Any(user => user.User.Id == project_control_user.User.Id));
                bool is_unselected = selected_kits.All(kit => kit.AllResponsibleUsers.All(user => user.User.Id != project_control_user.User.Id));
                if (selected_kits.All(kit => kit.AllResponsibleUsers.Count == 0))
                {
                    is_unselected = true;
                }

                if (is_selected)
                {
                    project_control_user.IsSelected = true;
                }
                else if (is_unselected)
                {
                    project_control_user.IsSelected = false;
                }
                else
                {
                    project_control_user.IsSelected = null;
                }
            }
            // Same rules as for the responsible column, applied to executors.
            foreach (ProjectControlUser project_control_user in ViewModel.AllUsersForExecutorsColumnCollection)
            {
                bool is_selected = selected_kits.All(kit => kit.AllExecutorUsers.Any(user => user.User.Id == project_control_user.User.Id));
                bool is_unselected = selected_kits.All(kit => kit.AllExecutorUsers.All(user => user.User.Id != project_control_user.User.Id));
                if (selected_kits.All(kit => kit.AllExecutorUsers.Count == 0))
                {
                    is_unselected = true;
                }

                if (is_selected)
                {
                    project_control_user.IsSelected = true;
                }
                else if (is_unselected)
                {
                    project_control_user.IsSelected = false;
                }
                else
                {
                    project_control_user.IsSelected = null;
                }
            }
            // Same rules again for the matching column.
            foreach (ProjectControlUser project_control_user in ViewModel.AllUsersForMatchingColumnCollection)
            {
                bool is_selected = selected_kits.All(kit => kit.AllMatchingUsers.Any(user => user.User.Id == project_control_user.User.Id));
                bool is_unselected = selected_kits.All(kit => kit.AllMatchingUsers.All(user => user.User.Id != project_control_user.User.Id));
                if (selected_kits.All(kit => kit.AllMatchingUsers.Count == 0))
                {
                    is_unselected = true;
                }

                if (is_selected)
                {
                    project_control_user.IsSelected = true;
                }
                else if (is_unselected)
                {
                    project_control_user.IsSelected = false;
                }
                else
                {
                    project_control_user.IsSelected = null;
                }
            }

            // Access rights are recomputed over all kits after every selection change.
            Model.AccessRights.CheckSomeRights(Model.Kits);
        }
        /// <summary>
        /// The flags widen the filter. allow_empty admits draft rows and allow_obsolete admits
        /// obsolete kits, and with both set every selected row is returned. The non-short-circuit
        /// &amp; gives the same result as &amp;&amp; here.
        /// </summary>
        private List<ProjectControlKit> GetSelectedKits(bool allow_empty = false, bool allow_obsolete = false)
        {
            return allow_empty & allow_obsolete
                ? Model.Kits.Where(kit => kit.IsSelected).ToList()
                : allow_empty
                    ? Model.Kits.Where(kit => !kit.IsObsolete && kit.IsSelected).ToList()
                    : allow_obsolete
                        ? Model.Kits.Where(kit => !kit.IsEmpty && kit.IsSelected).ToList()
                        : Model.Kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete && kit.IsSelected).ToList();
        }
        /// <summary>
        /// Turns every draft row of the clicked row's stage, except the one showing the add-new
        /// button, into a real kit numbered after the stage's current maximum index.
        /// </summary>
        private async Task CreateKits(ProjectControlKit kit)
        {
            // Stage.Id must have a value, because .Value on an empty nullable throws.
            int max_kit_index = Model.StageIdMaxIndex[kit.Stage.Id.Value];
            List<ProjectControlKit> empty_kits = Model.Kits
                .Where(controlKit => controlKit.Stage.Id == kit.Stage.Id
                                     && controlKit.IsEmpty
                                     && !controlKit.ShowAddNew)
                              .ToList();
            // All drafts are hidden before the first await, so they leave the table at once
            // instead of one by one as each is created.
            foreach (ProjectControlKit empty_kit in empty_kits)
            {
                empty_kit.IsVisible = false;
            }

            foreach (ProjectControlKit empty_kit in empty_kits)
            {
                // Example: the stage maximum is 7 and there are three drafts. They are created as
                // 8, 9 and 10 in list order, one at a time, and each draft entry is removed right
                // after its kit is created.
                max_kit_index++;
                await CreateKitAsync(empty_kit, max_kit_index);
                RemoveKitDraft(empty_kit);
            }
        }
        /// <summary>
        /// Works as a stage-wide toggle. If any working kit in the stage shows any user list, all
        /// three lists are hidden for every kit; otherwise all are shown.
        /// </summary>
        private void ShowAllUsersInStage(string stage_name)
        {
            List<ProjectControlKit> same_stage_kits = Model.Kits
                .Where(kit => kit.StageName == stage_name && !kit.IsEmpty)
                .ToList();
            bool show_all_users = !same_stage_kits.Any(kit => kit.IsResponsibleShown || kit.IsExecutorsShown || kit.IsMatchingShown);

            foreach (ProjectControlKit kit in same_stage_kits)
            {
                kit.IsMatchingShown = show_all_users;
                kit.IsResponsibleShown = show_all_users;
                kit.IsExecutorsShown = show_all_users;
                kit.CheckUsersVisibility();
            }
        }
        private void CheckMatchingUserListVisibility(ProjectControlKit clicked_kit)
        {
            CheckAllUsersVisibility(clicked_kit);
        }
        private void CheckExecutorsUserListVisibility(ProjectControlKit clicked_kit)
        {
            CheckAllUsersVisibility(clicked_kit);
        }
        private void CheckResponsibleUserListVisibility(ProjectControlKit clicked_kit)
        {
            CheckAllUsersVisibility(clicked_kit);
        }
        /// <summary>
        /// Obsolete kits count as selected here. The toggle acts on the clicked kit alone when
        /// nothing is selected or when the single selected kit is a different one; with several
        /// selected, it acts on all of them.
        /// </summary>
        private void CheckAllUsersVisibility(ProjectControlKit clicked_kit)
        {
            List<ProjectControlKit> selected_kits = GetSelectedKits(false, true);

            // When nothing is selected and clicked_kit is null, the list stays empty and nothing
            // changes.
            if ((selected_kits.Count == 1 && selected_kits.First().Kit.Id != clicked_kit.Kit.Id) || (selected_kits.Count == 0 && clicked_kit is not null))
            {
                selected_kits.Clear();
                selected_kits.Add(clicked_kit);
            }

            foreach (ProjectControlKit kit in selected_kits)
            {
                // Each kit toggles on its own. If any of its three lists is shown they are all
                // hidden, and if all are hidden they are all shown.
                bool all_hidden = !(kit.IsMatchingShown || kit.IsResponsibleShown || kit.IsExecutorsShown);
                kit.IsMatchingShown = all_hidden;
                kit.IsResponsibleShown = all_hidden;
                kit.IsExecutorsShown = all_hidden;
                kit.CheckUsersVisibility();
            }
        }
        /// <summary>
        /// A draft row hides its add-new button before another empty row is added to its stage. A
        /// working kit keeps its flag.
        /// </summary>
        private void ShowAddNewRow(ProjectControlKit kit)
        {
            if (kit.IsEmpty)
            {
                kit.ShowAddNew = false;
            }

            Model.AddEmptyRow(kit.Stage);
        }
        /// <summary>
        /// Opens the stage's folder in the file manager. The first kit with this stage name gives
        /// the stage id, and the folder name comes from Model.Stages; First() throws if no stage
        /// has that id.
        /// </summary>
        private void GoToStageFolder(string stage_name)
        {
            ProjectControlKit stage_kit = Model.Kits.FirstOrDefault(kit => kit.StageName == stage_name);
            if (stage_kit is not null)
            {
                // Example: drive letter D, project short name P and stage folder S give "D:\P\S\".
                string stage_path = LANROTOGeneral.Instace.DriveLable.ToString() + ":\\"
                    + Model.Project.ShortName + "\\"
                    + Model.Stages.First(info => info.Id == stage_kit.Stage.Id).StageName + "\\";
                // Switches to the file manager page first, then opens a tab for the folder in its
                // active panel.
                LANROTONavigation.Instace.NavigationLogic.ChangeMainPage(MainPageName.FileManager);
                LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.IsStepFromChat = false;
                LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.CreateTab(stage_path, true);
            }
        }
        /// <summary>
        /// Filtering runs immediately and is not awaited, bypassing the debounce timer.
        /// </summary>
        private void ClearFilters()
        {
            Model.FilterManager.ClearFilters();
            GeneralClass.ForgetSafely(StartFiltering());
        }
        private async Task StartFiltering()
        {
            if (filter_interrupter is null)
            {
                return;
            }

            // Stopping the timer keeps a pending debounced run from repeating this one.
            filter_interrupter.StopTimer();

            // Selection is cleared on every kit before filtering starts.
            foreach (ProjectControlKit kit in Model.Kits)
            {
                kit.IsSelected = false;
            }
            Model.NoticeString = "Идет процесс фильтрации комплектов";
            List<Task> filter_tasks = new();
            // Each visible kit is filtered in its own Task.Run, off the UI thread. The global
            // semaphore limits how many filter at once, and releasing it in finally frees the slot
            // even when FilterKit throws.
            foreach (ProjectControlKit kit in ViewModel.KitsCollection)
            {
                filter_tasks.Add(
                    Task.Run(
                        async () =>
                        {
                            await GeneralClass.SemaphoreSlimGlobalLimit.WaitAsync();
                            try
                            {
                                Model.FilterManager.FilterKit(kit);
                            }
                            finally
                            {
                                GeneralClass.SemaphoreSlimGlobalLimit.Release();
                            }
                        }));
            }
            // If any filter task throws, WhenAll rethrows. The notice is then left in place and
            // the filter state is not saved.
            await Task.WhenAll(filter_tasks);

            Model.NoticeString = string.Empty;

            // Saves the current filters to the project settings. Status and additional filters are
            // stored by name, and only those whose IsSelected is true are kept.
            ProjectControlSettingsArgs project_control_settings_args = Model.GetCurrentSettings();
            project_control_settings_args.KitCodeFilterState = Model.FilterManager.CodeFilter;
            project_control_settings_args.KitNameFilterState = Model.FilterManager.NameFilter;
            project_control_settings_args.ResponsibleUserFilterState = Model.FilterManager.ResponsibleFilter;
            project_control_settings_args.UserExecutorFilterState = Model.FilterManager.ExecutorFilter;
            project_control_settings_args.MatchingUsersFilterState = Model.FilterManager.MatchingFilter;
            project_control_settings_args.KitStatusFilterState = new(
                from Filter filter
                in Model.FilterManager.StatusFilters
                where filter.IsSelected is true
                select filter.Name);
            project_control_settings_args.KitAdditionalFiltersState = new(
                from Filter filter
                in Model.FilterManager.AdditionalFilters
                where filter.IsSelected is true
                select filter.Name);
            Model.SaveSettings(project_control_settings_args);
        }
        /// <summary>
        /// Opens the kit history dialog and passes the model as "Object1", like the other dialogs
        /// here.
        /// </summary>
        private async Task OpenKitHistory()
        {
            DialogParameters parameters = new();
            parameters.Add("Object1", Model);
            await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog(
                "DialogKitHistoryView",
                CancellationToken.None,
                parameters);
        }
    }
}
