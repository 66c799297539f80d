/*
 * Drives one kit row of the project control. It holds editable copies of the kit's code, name and
 * planned date, the kit's responsible, executor and matching users, and the permission flags the
 * view binds to. The constructor copies the kit's values. InitializeAsync then checks for an
 * overdue term, loads the kit's own users, builds the selectable all-users columns from
 * Model.ProjectUsers and finishes with SetConditionsAsync. Edits go through Model.kit_logic; on a
 * handled server fault the code shows a warning dialog with the server message and restores the
 * value from Kit. The Change*Async methods compare each column's ticks with the loaded list and
 * send the full selection only when they differ.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ClientCommand;
using ClientExtensions.Types;
using ClientLogic;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using ClientUserControls.Models.ProjectManager.ProjectControl;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions.Net;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Commands;
using Logger = Extensions.Logger;


namespace ClientUserControls.ViewModels.ProjectManager.ProjectControl
{
    using Models = ClientExtensions.Models;

    /// <summary>
    /// Created with the owning model and stage. Callers must await InitializeAsync before the user
    /// lists and permission flags mean anything.
    /// </summary>
    public class ProjectControlKit : ProjectControlBase
    {
        #region private

        /// <summary>
        /// The kit the row was built from. Cancel and revert paths copy Code, Name and PlannedTerm
        /// back from it, and the PropertyChanged handler compares edits against it.
        /// </summary>
        private CommonProjectKit kit;
        /// <summary>
        /// Backing field for KitComments. InitializeAsync resets it to an empty string.
        /// </summary>
        private string downloaded_comments;
        private bool dragging_mouse_over;
        private bool planned_term_delay;
        private bool is_confirmed;
        private bool can_work_with_letters;
        private bool executors_visibility;
        /// <summary>
        /// Set by SetConditionsAsync to true only for kits in InternalConfirmation or Archived
        /// status. CanCreateChange copies the same value.
        /// </summary>
        private bool is_docs_loaded;
        #endregion
        #region public

        public bool IsDocsLoaded
        {
            get => this.is_docs_loaded;
            set => SetProperty(ref this.is_docs_loaded, value);
        }

        public CommonProjectKit Kit
        {
            get => this.kit;
            set => SetProperty(ref this.kit, value);
        }

        /// <summary>
        /// These three lists hold the kit's current assignments as loaded by GetKitUsersAsync.
        /// GetAllUsersAsync reads them to pre-tick the column lists, and the Change methods compare
        /// against them.
        /// </summary>
        private ObservableCollection<ProjectControlUser> executor_users;
        private ObservableCollection<ProjectControlUser> matching_users;
        private ObservableCollection<ProjectControlUser> responsible_users;

        public ObservableCollection<ProjectControlUser> ResponsibleUsers
        {
            get => this.responsible_users;
            set => SetProperty(ref this.responsible_users, value);
        }

        public ObservableCollection<ProjectControlUser> MatchingUsers
        {
            get => this.matching_users;
            set => SetProperty(ref this.matching_users, value);
        }

        public ObservableCollection<ProjectControlUser> ExecutorUsers
        {
            get => this.executor_users;
            set => SetProperty(ref this.executor_users, value);
        }

        public string KitComments
        {
            get => this.downloaded_comments;
            set => SetProperty(ref this.downloaded_comments, value);
        }

        public bool ExecutorsVisibility
        {
            get => this.executors_visibility;
            set => SetProperty(ref this.executors_visibility, value);
        }

        public bool DraggingMouseOver
        {
            get => this.dragging_mouse_over;
            set => SetProperty(ref this.dragging_mouse_over, value);
        }

        /// <summary>
        /// Computed by CheckDelay; true when the planned date is before today and the kit is
        /// neither archived nor suspended.
        /// </summary>
        public bool PlannedTermDelay
        {
            get => this.planned_term_delay;
            set => SetProperty(ref this.planned_term_delay, value);
        }

        public bool IsConfirmed
        {
            get => this.is_confirmed;
            set => SetProperty(ref this.is_confirmed, value);
        }

        /// <summary>
        /// SetConditionsAsync grants this to users with kit-create rights, or who appear as
        /// responsible or executor on this kit.
        /// </summary>
        public bool CanWorkWithLetters
        {
            get => this.can_work_with_letters;
            set => SetProperty(ref this.can_work_with_letters, value);
        }

        #region Commands

        /// <summary>
        /// Discards typed date text by restoring PlannedTerm from the kit.
        /// </summary>
        public SyncCommand CancelEditDateCommand { get; }

        /// <summary>
        /// Suspends the kit on the server, then recomputes the permission flags.
        /// </summary>
        public IAsyncCommand SetKitSuspendedStatusCommand { get; }

        public IAsyncCommand EditKitCodeCommand { get; }

        public IAsyncCommand EditKitNameCommand { get; }
        #endregion

        #endregion

        internal ProjectControlKit(ProjectControlModel model, CommonProjectStage stage, CommonProjectKit kit)
            : base(model, stage)
        {
            Type = ProjectControlKitType.Kit;
            // The null check runs before any other line reads the argument, so a null kit fails
            // here with the parameter name.
            Kit = kit ?? throw new ArgumentNullException(nameof(kit));
            Code = kit.Code;
            Name = kit.Name;
            KitIndex = kit.IndexNumber;
            // The planned term is kept as culture-specific short-date text. SetPlannedDateAsync
            // compares input against this same format to detect "no change".
            PlannedTerm = kit.PlannedTerm.ToShortDateString();

            ResponsibleUsers = new ObservableCollection<ProjectControlUser>();
            MatchingUsers = new ObservableCollection<ProjectControlUser>();
            ExecutorUsers = new ObservableCollection<ProjectControlUser>();

            // Edit and create rights come from the owning model and are fixed at construction.
            CanUserEdit = model.CanEditKit;
            CanUserCreate = model.CanCreateKit;

            CancelEditDateCommand = new SyncCommand(CancelEditDate);
            SetKitSuspendedStatusCommand = new AsyncCommand(async _ => await SetKitSuspendedStatusAsync());
            EditKitCodeCommand = new AsyncCommand(async _ => await EditKitCodeAsync());
            EditKitNameCommand = new AsyncCommand(async _ => await EditKitNameAsync());
            CancelEditCodeCommand = new SyncCommand(CancelEditCode);
            CancelEditNameCommand = new SyncCommand(CancelEditName);

            // Subscribed last, so the initial Code and Name assignments above do not run the
            // handler.
            this.PropertyChanged += ProjectControlKit_PropertyChanged;
        }

        #region public Method

        /// <summary>
        /// For an obsolete kit, only KitComments is reset; the delay check and all user loading are
        /// skipped. Order matters: GetKitUsersAsync fills the three assignment lists that
        /// GetAllUsersAsync reads to pre-tick entries, so on a first call in reverse order no
        /// column entry would start ticked.
        /// </summary>
        public async Task InitializeAsync()
        {
            KitComments = string.Empty;
            if (this.Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Obsolete)
            {
                CheckDelay();
                await GetKitUsersAsync();
                await GetAllUsersAsync();
            }
        }

        /// <summary>
        /// Keeps the saved flags in step with the edited text. Example: Kit.Code is "A-1" and the
        /// user types "A-2", so EditCodeResultSaved becomes false; typing "A-1" again sets it back
        /// to true.
        /// </summary>
        private void ProjectControlKit_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Code))
            {
                EditCodeResultSaved = Code == this.Kit.Code ? true : false;
            }
            if (e.PropertyName == nameof(Name))
            {
                EditNameResultSaved = Name == this.Kit.Name ? true : false;
            }
        }

        /// <summary>
        /// Метод, вызываемый при выходе из контрола ввода наименования комплекта (лишения фокуса ввода)
        /// </summary>
        private async Task EditKitNameAsync()
        {
            // Called when the name field loses focus. It skips the server call when the name is
            // unchanged or the model denies kit editing.
            if (Name == this.Kit.Name || !Model.CanEditKit)
            {
                return;
            }
            try
            {
                await Model.kit_logic.EditKitNameAsync(this.Kit.Id, Name, new System.Threading.CancellationToken());
                // Single requires exactly one StageIdMaxIndex entry for this stage, otherwise it
                // throws. When this kit has the highest index in its stage and the caret is not
                // locked, the flags direct the caret to the empty code field and lock it, so later
                // edits do not move it again.
                if (Model.StageIdMaxIndex.Single(tuple => tuple.Item1 == Stage.Id).Item2 == KitIndex &&
                    !Model.IsCaretPositionLocked)
                {
                    Model.IsCaretMoveToEmptyCode = true;
                    Model.IsCaretMoveToKitName = false;
                    Model.IsCaretPositionLocked = true;
                }
            }
            catch (System.ServiceModel.FaultException<AccessDeniedException> em)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", em.Message, "Ок", null, false));
                Name = Kit.Name;
            }
            catch (System.ServiceModel.FaultException<KitDoesNotAllowThisActionException> em)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", em.Message, "Ок", null, false));
                Name = Kit.Name;
            }
        }

        /// <summary>
        /// Clears both caret-move flags, so a cancelled edit does not leave a pending caret jump,
        /// then restores the stored code.
        /// </summary>
        private void CancelEditCode()
        {
            Model.IsCaretMoveToEmptyCode = false;
            Model.IsCaretMoveToKitName = false;
            Code = Kit.Code;
        }

        private void CancelEditName()
        {
            Model.IsCaretMoveToEmptyCode = false;
            Model.IsCaretMoveToKitName = false;
            Name = Kit.Name;
        }

        /// <summary>
        /// Метод, вызываемый при выходе из контрола ввода кода комплекта (лишения фокуса ввода)
        /// </summary>
        private async Task EditKitCodeAsync()
        {
            // Called when the code field loses focus. An unchanged code needs no server call.
            if (Code == this.Kit.Code)
            {
                return;
            }
            // A blank code, an obsolete kit or a validation error reverts Code silently, with no
            // dialog and no server call.
            if (string.IsNullOrWhiteSpace(Code) ||
                this.Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Obsolete ||
                HasErrors)
            {
                Code = this.Kit.Code;
                return;
            }
            try
            {
                // The code is trimmed before sending, so " A-1 " is saved as "A-1". The token is
                // newly created and never cancelled.
                await Model.kit_logic.EditKitCodeAsync(this.Kit.Id, Code.Trim(), new System.Threading.CancellationToken());
            }
            catch (System.ServiceModel.FaultException<AccessDeniedException> fault)
            {
                Logger.Log.Instance.ForMethod().Error(fault);
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", fault.Message, "Ок", null, false));
                Code = Kit.Code;
            }
            catch (System.ServiceModel.FaultException<FileAlreadyExistException> fault)
            {
                Logger.Log.Instance.ForMethod().Error(fault);
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", fault.Message, "Ок", null, false));
                Code = Kit.Code;
            }
            catch (System.ServiceModel.FaultException<KitDoesNotAllowThisActionException> fault)
            {
                Logger.Log.Instance.ForMethod().Error(fault);
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", fault.Message, "Ок", null, false));
                Code = Kit.Code;
            }
        }

        internal async Task ChangeMatchingAsync()
        {
            // The ids ticked in the matching column are compared with the loaded matching list.
            // Example: ticked {1,2,3} and current {2,4} give new_selected {1,3} and new_unselected
            // {4}.
            List<int> selected_users = new List<int>(
                from user in AllUsersForMatchingColumnCollection where user.IsSelected select user.User.Id);

            List<int> current_matching = new List<int>(from user in MatchingUsers select user.User.Id);

            List<int> new_selected_users = new List<int>(from item in selected_users
                                                         where !current_matching.Contains(item)
                                                         select item);

            List<int> new_unselected_users = new List<int>(from item in current_matching
                                                           where !selected_users.Contains(item)
                                                           select item);

            // With full edit rights the whole ticked list, {1,2,3} in the example, replaces the
            // server's list. It is sent only when at least one user was added or removed.
            if (CanEditMatchingUser)
            {
                if (new_selected_users.Count > 0 || new_unselected_users.Count > 0)
                {
                    try
                    {
                        await Model.kit_logic.EditMatchingUsersAsync(this.Kit.Id, selected_users, new System.Threading.CancellationToken());
                    }
                    catch (System.ServiceModel.FaultException<AccessDeniedException> em)
                    {
                        await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", em.Message, "Ок", null, false));
                    }
                }
            }

            // In swap-only mode only added users count, and the first newly added user in column
            // order is sent.
            if (!CanEditMatchingUser && CanReplaceMatchingUser)
            {
                // Removals are ignored in this branch, so in the example only user 1 would be
                // sent. With no additions, nothing is sent.
                if (new_selected_users.Count > 0)
                {
                    try
                    {
                        await Model.kit_logic.ReplaceMatchingUserAsync(this.Kit.Id, new_selected_users.First(), new System.Threading.CancellationToken());
                    }
                    catch (System.ServiceModel.FaultException<AccessDeniedException> em)
                    {
                        await
                            LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", em.Message, "Ок", null, false));
                    }
                }
            }
        }

        internal async Task ChangeExecutorsAsync()
        {
            Logger.Log.Instance.ForMethod().Debug("Begin ChangeExecutorsAsync");
            // Without executor-edit rights, the method only writes its two debug log entries.
            if (CanEditExecutor)
            {
                var selected_users = AllUsersForExecutorsColumnCollection.Where(user => user.IsSelected)
                    .Select(user => user.User.Id).ToList();

                List<int> current_executors = ExecutorUsers.Select(user => user.User.Id).ToList();

                // Except gives the set difference without duplicates. A non-empty result in either
                // direction means the selection changed.
                List<int> new_selected_users = selected_users.Except(current_executors).ToList();

                List<int> new_unselected_users = current_executors.Except(selected_users).ToList();

                if (new_selected_users.Count > 0 || new_unselected_users.Count > 0)
                {
                    try
                    {
                        // The complete ticked list is sent as the new executor set, not just the
                        // differences.
                        await Model.kit_logic.EditExecutorUserAsync(this.Kit.Id, selected_users, new System.Threading.CancellationToken());
                    }
                    catch (System.ServiceModel.FaultException<AccessDeniedException> em)
                    {
                        Logger.Log.Instance.ForMethod().Error(em);
                        await
                            LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", em.Message, "Ок", null, false));
                    }
                }
            }
            Logger.Log.Instance.ForMethod().Debug("End ChangeExecutorsAsync: Return void");
        }

        internal async Task ChangeResponsibleAsync()
        {
            Logger.Log.Instance.ForMethod().Debug("Begin ChangeResponsibleAsync");
            // The same compare-and-send pattern as executors, but with no local permission check.
            // The server's access-denied fault is the only gate in this method.
            List<int> selected_users = AllUsersForResponsibleColumnCollection.Where(user => user.IsSelected).Select(user => user.User.Id).ToList();

            List<int> current_responsible = ResponsibleUsers.Select(user => user.User.Id).ToList();

            List<int> new_selected_users = selected_users.Except(current_responsible).ToList();
            List<int> new_unselected_users = current_responsible.Except(selected_users).ToList();

            if (new_selected_users.Count > 0 || new_unselected_users.Count > 0)
            {
                try
                {
                    await Model.kit_logic.EditResponsibleUserAsync(this.Kit.Id, selected_users, new System.Threading.CancellationToken());
                }
                catch (System.ServiceModel.FaultException<AccessDeniedException> em)
                {
                    Logger.Log.Instance.ForMethod().Error(em);
                    await
                        LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", em.Message, "Ок", null, false));
                }

            }
            Logger.Log.Instance.ForMethod().Debug("End ChangeResponsibleAsync: Return void");
        }

        private void CheckDelay()
        {
            // Only dates are compared, so a term due today is not overdue. Example: a term of
            // yesterday on an active kit gives true; the same term on an archived or suspended kit
            // gives false.
            PlannedTermDelay = this.Kit.PlannedTerm.Date < DateTime.Today.Date;
            switch (this.Kit.KitStat.Uid)
            {
                case CommonProjectKit.KitStatus.UID.Archived:
                case CommonProjectKit.KitStatus.UID.Suspended:
                    PlannedTermDelay = false;
                    break;
            }
        }

        /// <summary>
        ///  Метод загружающий всех пользователей проекта, формируя три коллекции (согласующие, исполнители, ответственные)
        /// Затем вызывающий SetConditionsAsync(), который определяет будет ли отображаться конкретная таблица
        /// </summary>
        public async Task GetAllUsersAsync()
        {
            // Clearing first makes repeated calls rebuild the columns instead of appending
            // duplicates.
            AllUsersForMatchingColumnCollection.Clear();
            AllUsersForExecutorsColumnCollection.Clear();
            AllUsersForResponsibleColumnCollection.Clear();

            // The executor column gets its own ProjectControlUser instance per project user, so
            // ticking a user here does not tick them in another column.
            for (int result = 0; result < this.Model.ProjectUsers.Count; result++)
            {
                CommonUser common_user = this.Model.ProjectUsers[result];
                ProjectControlUser user = new ProjectControlUser(common_user);
                user.IsSelected = ExecutorUsers.Any(resp_user => resp_user.User.Id == user.User.Id);
                AllUsersForExecutorsColumnCollection.Add(user);
            }

            // Fetched from the server before the matching column is built, because each entry's
            // IsEnabled depends on it.
            CanEditMatchingUser = await this.Model.kit_logic.CanEditMatchingUsersAsync(new System.Threading.CancellationToken(), this.Kit.Id);

            for (int result = 0; result < this.Model.ProjectUsers.Count; result++)
            {
                CommonUser common_user = this.Model.ProjectUsers[result];
                ProjectControlUser user = new ProjectControlUser(common_user);
                user.IsSelected = MatchingUsers.Any(matching => matching.User.Id == user.User.Id);
                if (!CanEditMatchingUser)
                {
                    // Without full edit rights, users already matching are disabled so they cannot
                    // be unticked. Everyone else stays enabled, so additions can still go through
                    // replacement.
                    user.IsEnabled = MatchingUsers.All(matching => matching.User.Id != user.User.Id);
                }
                AllUsersForMatchingColumnCollection.Add(user);
            }

            for (int result = 0; result < this.Model.ProjectUsers.Count; result++)
            {
                CommonUser common_user = this.Model.ProjectUsers[result];
                ProjectControlUser user = new ProjectControlUser(common_user);
                user.IsSelected = ResponsibleUsers.Any(resp_user => resp_user.User.Id == user.User.Id);
                AllUsersForResponsibleColumnCollection.Add(user);
            }

            // Flags are recomputed last because CanEditMatchingUserLocal reads the
            // CanEditMatchingUser value fetched above.
            await SetConditionsAsync();
        }

        async Task GetKitUsersAsync()
        {
            #region метод срабатывает только на открытой вкладке "Папка проекта"

            // Loads users only when the row's Type is Documentation; for any other type the three
            // lists and LoaderUser keep their current contents.
            if (this.Type != ProjectControlKitType.Documentation)
            {
                return;
            }

            #endregion

            // The current user's profile sets IsMyProfile on each entry. Most permission flags in
            // SetConditionsAsync are derived from those marks.
            CommonUser my_profile = LANROTOGeneral.Instace.MyProfile;

            #region 1 "Отвественный инженер раздела(ов)"

            // Each list is cleared before its fetch, so it mirrors the server's answer rather than
            // growing across calls.
            ResponsibleUsers.Clear();
            CommonUser[] common_responsile_users =
                await
                Model.kit_logic.GetResponsibleUsersByIdKitAsync(this.Kit.Id, new System.Threading.CancellationToken());
            foreach (CommonUser common_user in common_responsile_users)
            {
                ProjectControlUser project_control_user = new ProjectControlUser(common_user);
                project_control_user.IsMyProfile = common_user.Id == my_profile.Id;
                ResponsibleUsers.Add(project_control_user);
            }

            #endregion

            #region 2 "Исполнитель(и)"

            ExecutorUsers.Clear();
            CommonUser[] common_executor_users =
                await Model.kit_logic.GetExecutorUsersByIdKitAsync(this.Kit.Id, new System.Threading.CancellationToken());
            foreach (CommonUser common_user in common_executor_users)
            {
                ProjectControlUser project_control_user = new ProjectControlUser(common_user);
                project_control_user.IsMyProfile = common_user.Id == my_profile.Id;
                ExecutorUsers.Add(project_control_user);
            }

            #endregion

            #region 3 "Отдел/Отделы"

            MatchingUsers.Clear();
            CommonProjectKit.MatchingUser[] common_matching_users =
                await
                Model.kit_logic.GetMatchingUserAsync(this.Kit.Id, new System.Threading.CancellationToken());
            foreach (CommonProjectKit.MatchingUser matching_user in common_matching_users)
            {
                ProjectControlUser project_control_user = new ProjectControlUser(matching_user.CommonUser);
                project_control_user.IsConfirmed = matching_user.IsConfirmed;
                project_control_user.CanReplaced = matching_user.CanReplaced;

                #region Флаги для удобства работы команд

                project_control_user.IsMyProfile = matching_user.CommonUser.Id == my_profile.Id;

                // A per-entry flag that is true only on the current user's own entry while the kit
                // is in InternalConfirmation.
                project_control_user.CanMatchKit = Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.InternalConfirmation &&
                    matching_user.CommonUser.Id == my_profile.Id;

                #endregion

                #region Информация о статусе пользователя

                // A separate profile logic object is created for each matching user and disposed
                // once that user's pending status has been read.
                using (IProfileLogic profile_logic = CoreLogicFactory.Instance.GetProfileLogic(matching_user.CommonUser.Id))
                {
                    (DateTime?, CommonStatement) pending_status = await profile_logic.GetPendingStatusAsync(matching_user.CommonUser.Id, new System.Threading.CancellationToken());
                    // Users who have already answered (IsConfirmed holds true or false) show no
                    // status text. Users still pending show a description of their nearest leave
                    // or trip statement.
                    project_control_user.StatementInfoString = matching_user.IsConfirmed.HasValue ?
                        string.Empty :
                        await ProcessStatementInfoAsync(pending_status.Item2);

                    MatchingUsers.Add(project_control_user);
                }

                #endregion
            }

            #endregion

            #region Загрузил

            // LoaderUser is set only when the kit records a loader id; otherwise it keeps its
            // previous value.
            if (this.Kit.IdUserLoader != null)
            {
                CommonUser user = await Model.general_info_logic.GetUserByIdAsync((int)this.Kit.IdUserLoader, new System.Threading.CancellationToken());
                LoaderUser = new ProjectControlUser(user);
            }

            #endregion
        }

        /// <summary>
        /// Подготовка строки-информации о заявлениях пользователя для прохождения матчинга 
        /// или дополнительного согласования
        /// </summary>
        async Task<string> ProcessStatementInfoAsync(CommonStatement nearest_statement)
        {
            // A missing statement, or one of type None, gives empty text, so no status line is
            // shown.
            if (nearest_statement == null || nearest_statement.StatementType == StatementType.None)
            {
                return string.Empty;
            }

            // The total duration is computed once, before branching, because both message forms
            // include it.
            string total_time = await ApplicationBase.CalculateTotalSelectedTimeAsync(nearest_statement.StartPeriod, nearest_statement.EndPeriod, nearest_statement.StatementType, false);

            // A statement that has already started, at or before now, is described as the current
            // state with its end time, for example "currently on vacation until the end date
            // (total …)".
            if (nearest_statement.StartPeriod <= DateTime.Now)
            {
                string final_string = string.Empty;

                string declension_statement_type = string.Empty;
                switch (nearest_statement.StatementType)
                {
                    case StatementType.BusinessTrip:
                        declension_statement_type = "в командировке";
                        break;
                    case StatementType.DayOff:
                        declension_statement_type = "в отгуле";
                        break;
                    case StatementType.Vacation:
                        declension_statement_type = "в отпуске";
                        break;
                    case StatementType.SickLeave:
                        declension_statement_type = "на больничном";
                        break;
                    case StatementType.UnrecordedWork:
                        declension_statement_type = "неучтенная работа";
                        break;
                    case StatementType.Bill25:
                        declension_statement_type = "основание по счету 25";
                        break;
                    case StatementType.WorkAfterHours:
                    // Work after hours and mentorship leave the text empty, so the method returns
                    // an empty string for them. Any unlisted type throws
                    // ArgumentOutOfRangeException.
                    case StatementType.Mentorship:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                final_string = string.Format("Сейчас {0} до {1:g} (всего {2})", declension_statement_type,
                    nearest_statement.EndPeriod, total_time);

                return declension_statement_type == string.Empty ? string.Empty : final_string;
            }

            // A future statement is described by its lowercased enum description with start and
            // end. Work after hours and mentorship again give empty text.
            return (nearest_statement.StatementType != StatementType.WorkAfterHours && nearest_statement.StatementType != StatementType.Mentorship)
                ? string.Format("Ближайшее заявление - {0}, c {1:g} по {2:g} (всего {3})",
                    nearest_statement.StatementType.GetEnumDescription().ToLower(),
                    nearest_statement.StartPeriod, nearest_statement.EndPeriod, total_time)
                : string.Empty;
        }


        /// <summary>
        /// Задает триггерные движения для визуальных контролов ProjectControlKit.cs
        /// </summary>
        internal async Task SetConditionsAsync()
        {
            #region Активируем / Деактивируем кнопку удаления комплекта

            // ChangeNumber is nullable. Null > 0 is false, so null gives CanBeReturned false and
            // CanBeDeleted equal to CanEditKit. A value of 3 gives CanBeReturned true and
            // CanBeDeleted false.
            CanBeReturned = ChangeNumber > 0;
            CanBeDeleted = (!ChangeNumber.HasValue || ChangeNumber == 0) && Model.CanEditKit;

            #endregion

            #region Имеет возможность загружать письма/документы в Папку проекта

            CanWorkWithLetters = Model.CanCreateKit || ResponsibleUsers.Any(user => user.IsMyProfile) ||
                                 ExecutorUsers.Any(user => user.IsMyProfile);

            #endregion

            #region Имеет возможность скачивать содержимое Папки проекта

            // Download is tied only to being responsible or executor on this kit; kit-create
            // rights alone do not grant it.
            CanDownloadDocumentation = ResponsibleUsers.Any(user => user.IsMyProfile) || ExecutorUsers.Any(user => user.IsMyProfile);

            #endregion

            #region Имеет возможность назнаачать ответственного инженера или исполнителей

            // Only a user listed as responsible on this kit may assign executors.
            CanEditExecutor = ResponsibleUsers.Count > 0 && ResponsibleUsers.Any(user => user.IsMyProfile);

            #endregion

            #region Активность показа тарифов

            ExecutorsVisibility = ResponsibleUsers.Any(user => user.IsMyProfile) || Model.CanEditKit;

            #endregion

            #region Показывает или скрывает историю согласования Папки проекта

            EditHistoryVisible = this.OldExecutorsList.Count > 0;

            #endregion

            #region Активность возможности открытия папки

            // The kit folder can be opened in every status except InDesigning and Suspended.
            CanTravelToKitFolder = this.Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.InDesigning && this.Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Suspended;

            #endregion

            #region Имеет ли комплект список пользователей для матчинга и текущий пользователь среди них

            // The current user can match only while the kit is in InternalConfirmation and their
            // own entry has not been answered yet.
            CanMatchKit = Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.InternalConfirmation && MatchingUsers.Any(user => user.IsMyProfile && !user.IsConfirmed.HasValue);

            #endregion

            #region Закончен ли матчинг пользователем

            // True only when the current user is a matching user whose answer is true. An answer
            // of false, no answer, or not being in the list all give false.
            IsConfirmed = MatchingUsers.FirstOrDefault(user => user.IsMyProfile)?.IsConfirmed == true;

            #endregion

            #region Отображение кнопоки Папка проекта

            IsDocsLoaded = this.Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.InternalConfirmation || this.Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Archived;
            CanCreateChange = IsDocsLoaded;
            #endregion

            #region Останавливать/Возобновлять комплект

            // Stopping needs create rights and a kit that is neither suspended nor obsolete.
            // Resuming needs edit rights and a suspended kit.
            CanBeStoped = Model.CanCreateKit && this.Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Suspended && this.Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Obsolete;

            CanBeResumed = Model.CanEditKit && this.Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Suspended;

            #endregion

            #region История согласования для матчинга

            MatchingHistoryVisible = ApprovalHistoryList.Count > 0;

            #endregion

            #region Есть ли возможность для автозамены согласования

            // A server call, so each SetConditionsAsync run makes a network request.
            CanReplaceMatchingUser = await Model.kit_logic.CanReplaceMatchingUsersAsync(Kit.Id, new System.Threading.CancellationToken());
            #endregion        

            #region Если есть возможность замены, то дать возможность создания матчинга

            // The matching column is editable when either full edit or replacement is allowed.
            CanEditMatchingUserLocal = CanEditMatchingUser || CanReplaceMatchingUser;

            #endregion
        }


        public async Task SetPlannedDateAsync(string new_date)
        {
            // Unchanged text or null input returns early without parsing or calling the server.
            if (new_date == this.Kit.PlannedTerm.ToShortDateString() || new_date == null)
            {
                return;
            }
            DateTime temporary;
            try
            {
                // Convert.ToDateTime parses with the current culture. Unparseable text shows a
                // warning and restores the stored date.
                temporary = Convert.ToDateTime(new_date);
            }
            catch (FormatException)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", "Неверно введена дата", "Ок", null, false));
                this.PlannedTerm = Kit.PlannedTerm.ToShortDateString();
                return;
            }
            // Parsed years outside 1761–9000 are rejected with a warning and the stored date is
            // restored.
            if (temporary.Year < 1761 || temporary.Year > 9000)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", "Неверно введена дата(Неправильный год)", "Ок", null, false));
                this.PlannedTerm = Kit.PlannedTerm.ToShortDateString();
                return;
            }
            try
            {
                // Only an access-denied fault is handled here, by showing the message and
                // restoring the text. Other exceptions propagate to the caller.
                await Model.kit_logic.EditPlannedTermAsync(this.Kit.Id, temporary, new System.Threading.CancellationToken());
            }
            catch (System.ServiceModel.FaultException<AccessDeniedException> fault)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", fault.Message, "Ок", null, false));
                this.PlannedTerm = Kit.PlannedTerm.ToShortDateString();
            }
        }

        private void CancelEditDate()
        {
            this.PlannedTerm = this.Kit.PlannedTerm.Date.ToShortDateString();
        }

        private async Task SetKitSuspendedStatusAsync()
        {
            try
            {
                // An access-denied fault shows the message, and execution continues to the flag
                // refresh below.
                await Model.kit_logic.SetStatusSuspendedAsync(this.Kit.Id, new System.Threading.CancellationToken());
            }
            catch (System.ServiceModel.FaultException<AccessDeniedException> em)
            {
                await LANROTODialog.Instace.DialogCommonLogic.ShowInformationAsync(DialogControlName.ExecutorMessage, new Models.DialogBaseData("Предупреждение", em.Message, "Ок", null, false));
            }
            // Flags are recomputed whether or not the call succeeded. They read Kit.KitStat, so
            // they reflect the status the held Kit object carries.
            await SetConditionsAsync();
        }
        #endregion
    }
}
