/*
 * Holds the state of one project kit row within a stage: its code, name and planned date, three
 * groups of users, the approval and edit history, and a set of permission flags. The constructor
 * fills the text fields from an existing kit, or with placeholder text when no kit is given, which
 * makes an empty "add new" row. InitializeAsync must then be awaited to load the rest through the
 * model's kit logic, in a fixed order: the delay check, then history and dates, then users, then
 * rights, then edit history. Each user group keeps a full, deduplicated list sorted by name, and a
 * visible subset that CheckUsersVisibility rebuilds from it. Dispose cancels the single token
 * shared by every loading call.
 */
using ClientExtensions.AbstractClasses;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjectControl.Models;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientProjectControl.CommonItems
{
    /// <summary>
    /// Inherits SetProperty and ValidateAsync from BindableValidableBase, so each backed property
    /// below raises change notification through the base class.
    /// </summary>
    public class ProjectControlKit : BindableValidableBase, IDisposable
    {
        /// <summary>
        /// Full executor list, deduplicated by user id and sorted by full name with the model's
        /// natural comparer; ExecutorUsers is drawn from it.
        /// </summary>
        private ObservableCollection<ProjectControlUser> all_executor_users;
        public ObservableCollection<ProjectControlUser> AllExecutorUsers
        {
            get => all_executor_users;
            set => SetProperty(ref all_executor_users, value);
        }

        /// <summary>
        /// Full responsible list, built the same way as AllExecutorUsers; SetRights reads it to
        /// find the current profile.
        /// </summary>
        private ObservableCollection<ProjectControlUser> all_responsible_users;
        public ObservableCollection<ProjectControlUser> AllResponsibleUsers
        {
            get => all_responsible_users;
            set => SetProperty(ref all_responsible_users, value);
        }

        /// <summary>
        /// Full matching (approving) list; its entries also carry the approval comments and absence
        /// text built in GetMatchingUsers.
        /// </summary>
        private ObservableCollection<ProjectControlUser> all_matching_users;
        public ObservableCollection<ProjectControlUser> AllMatchingUsers
        {
            get => all_matching_users;
            set => SetProperty(ref all_matching_users, value);
        }

        /// <summary>
        /// Visible subset of AllResponsibleUsers: only the first user by name, or every user when
        /// IsResponsibleShown is set and CheckUsersVisibility runs.
        /// </summary>
        private ObservableCollection<ProjectControlUser> responsible_users;
        public ObservableCollection<ProjectControlUser> ResponsibleUsers
        {
            get => responsible_users;
            set => SetProperty(ref responsible_users, value);
        }

        /// <summary>
        /// Visible subset of AllMatchingUsers, chosen by the same rule as ResponsibleUsers but
        /// driven by IsMatchingShown.
        /// </summary>
        private ObservableCollection<ProjectControlUser> matching_users;
        public ObservableCollection<ProjectControlUser> MatchingUsers
        {
            get => matching_users;
            set => SetProperty(ref matching_users, value);
        }

        /// <summary>
        /// Visible subset of AllExecutorUsers, chosen by the same rule but driven by
        /// IsExecutorsShown.
        /// </summary>
        private ObservableCollection<ProjectControlUser> executor_users;
        public ObservableCollection<ProjectControlUser> ExecutorUsers
        {
            get => executor_users;
            set => SetProperty(ref executor_users, value);
        }

        /// <summary>
        /// Approval history ordered by timestamp and then by user name; GetMatchingUsers reads it,
        /// so it has to be loaded before the users.
        /// </summary>
        private ObservableCollection<CommonApprovalKitHistory> approval_history_list;
        public ObservableCollection<CommonApprovalKitHistory> ApprovalHistoryList
        {
            get => approval_history_list;
            set => SetProperty(ref approval_history_list, value);
        }

        /// <summary>
        /// Users returned by GetUsersEditByIdKitAsync, wrapped with no extra flags set.
        /// </summary>
        private ObservableCollection<ProjectControlUser> old_executors_list;
        public ObservableCollection<ProjectControlUser> OldExecutorsList
        {
            get => old_executors_list;
            set => SetProperty(ref old_executors_list, value);
        }

        /// <summary>
        /// Supplies kit_logic, general_info_logic, AccessRights and natural_string_comparer to
        /// every loading and rights step.
        /// </summary>
        private ProjectControlModel Model { get; }

        public CommonProjectStage Stage { get; set; }
        /// <summary>
        /// Null for the empty "add new" row; the constructor sets IsEmpty from that, and most of
        /// the other steps check IsEmpty before they touch the kit.
        /// </summary>
        public CommonProjectKit Kit { get; }

        /// <summary>
        /// Stays null when the kit has no IdUserLoader.
        /// </summary>
        public ProjectControlUser LoaderUser { get; private set; }

        private int kit_index;

        /// <summary>
        /// The empty row gets 9999; an existing kit takes its IndexNumber.
        /// </summary>
        public int KitIndex
        {
            get => kit_index;
            set => SetProperty(ref kit_index, value);
        }

        private string stage_name;

        /// <summary>
        /// Set once in the constructor from the stage name and its end date.
        /// </summary>
        public string StageName
        {
            get => stage_name;
            set => SetProperty(ref stage_name, value);
        }

        private string kit_code;
        /// <summary>
        /// Шифр комплекта
        /// </summary>
        [RegularExpression(@".*[^\.|\s]$", ErrorMessage = "Удалите запрещенные символы. Прямая черта, точка или пробел в конце обозначения(шифра) запрещены")]
        public string KitCode
        {
            // Both setters below clean the value before storing it and then re-run validation, so
            // the constructor's placeholder text goes through the same path.
            get => kit_code;
            set
            {
                // Null or whitespace input is stored as an empty string rather than null.
                if (string.IsNullOrWhiteSpace(value))
                    SetProperty(ref kit_code, string.Empty);
                else
                {
                    // The value is cut to 50 characters first and then loses quotes and angle
                    // brackets, so the result can be shorter than 50; a 52-character code holding
                    // two quotes keeps 48 characters. The RegularExpression attribute then
                    // requires that the last character is not a dot, a vertical bar or whitespace.
                    string clear_value = value.TruncateRight(50).Replace("\"", "").Replace("<", "").Replace(">", "");
                    SetProperty(ref kit_code, clear_value);
                }

                // Runs the attribute checks on the stored, cleaned value, not on the raw input.
                ValidateAsync(KitCode, nameof(KitCode));
            }
        }

        private string kit_name;
        /// <summary>
        /// Название комплекта
        /// </summary>
        public string KitName
        {
            get => kit_name;
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                    SetProperty(ref kit_name, string.Empty);
                else
                {
                    // Same cleaning as KitCode but with a 500-character limit, and only double
                    // quotes are removed; no regular-expression attribute applies to the name.
                    string clear_value = value.TruncateRight(500).Replace("\"", "");
                    SetProperty(ref kit_name, clear_value);
                }

                ValidateAsync(KitName, nameof(KitName));
            }
        }

        /// <summary>
        /// The CustomValidation attribute routes the check to CheckDateValid, so the stored text
        /// must parse as a DateTime in the current culture.
        /// </summary>
        [CustomValidation(typeof(ProjectControlKit), nameof(CheckDateValid), ErrorMessage = "Требуется дата")]
        public string PlannedDate
        {
            get => planned_date;
            set
            {
                // Drops every character except digits, dots, colons and commas; for example
                // "01/02" becomes "0102", and spaces are removed as well.
                var clear_value = System.Text.RegularExpressions.Regex.Replace(value, @"[^0-9.:,]", string.Empty, System.Text.RegularExpressions.RegexOptions.CultureInvariant);
                SetProperty(ref planned_date, clear_value);
                ValidateAsync(PlannedDate, nameof(PlannedDate));
            }
        }
        /// <summary>
        /// Creation time of the kit's first file, converted to local time, or null when the service
        /// returns none.
        /// </summary>
        public DateTime? DateOfCreation { get; private set; }

        /// <summary>
        /// Set only for archived or obsolete kits that have history, in
        /// GetCreationDateAndApprovalHistory.
        /// </summary>
        public DateTime? DateOfEnd { get; private set; }

        private bool is_visible;
        public bool IsVisible
        {
            get => is_visible;
            set => SetProperty(ref is_visible, value);
        }

        /// <summary>
        /// Может посетить папку
        /// </summary>
        private bool can_travel_to_kit_folder;
        /// <summary>
        /// Computed in SetRights: false for the empty row and for kits whose status is None or
        /// Suspended.
        /// </summary>
        public bool CanTravelToKitFolder
        {
            get => can_travel_to_kit_folder;
            set => SetProperty(ref can_travel_to_kit_folder, value);
        }

        /// <summary>
        /// Может удалить комплект
        /// </summary>
        private bool can_be_deleted;
        /// <summary>
        /// Computed in SetRights; it also requires that the kit has no change number and that the
        /// user has the edit-kits right.
        /// </summary>
        public bool CanBeDeleted
        {
            get => can_be_deleted;
            set => SetProperty(ref can_be_deleted, value);
        }

        /// <summary>
        /// Может вернуть комплект
        /// </summary>
        private bool can_be_returned;
        /// <summary>
        /// Computed in SetRights; it needs a change number greater than zero.
        /// </summary>
        public bool CanBeReturned
        {
            get => can_be_returned;
            set => SetProperty(ref can_be_returned, value);
        }

        /// <summary>
        /// Может редактировать список ответственных
        /// </summary>
        private bool can_edit_executor;
        /// <summary>
        /// Computed in SetRights; true only when the current profile is one of the responsible
        /// users.
        /// </summary>
        public bool CanEditExecutor
        {
            get => can_edit_executor;
            set => SetProperty(ref can_edit_executor, value);
        }

        /// <summary>
        /// Может редактировать список сотрудников, согласующих документацию
        /// </summary>
        private bool can_edit_matching_user;
        /// <summary>
        /// Loaded from the server in InitializeAsync, not in SetRights, and only for existing kits.
        /// </summary>
        public bool CanEditMatchingUser
        {
            get => can_edit_matching_user;
            set => SetProperty(ref can_edit_matching_user, value);
        }

        /// <summary>
        /// Может загрузить документацию
        /// </summary>
        private bool can_download_documentation;
        /// <summary>
        /// Computed in SetRights; true when the current profile is a responsible user or an
        /// executor.
        /// </summary>
        public bool CanDownloadDocumentation
        {
            get => can_download_documentation;
            set => SetProperty(ref can_download_documentation, value);
        }

        /// <summary>
        /// Может согласовать документацию в комплекте
        /// </summary>
        private bool can_match_kit;
        /// <summary>
        /// Computed in SetRights; the current profile must be a matching user who has not decided
        /// yet, and the kit must be in internal confirmation.
        /// </summary>
        public bool CanMatchKit
        {
            get => can_match_kit;
            set => SetProperty(ref can_match_kit, value);
        }

        /// <summary>
        /// Может заменить согласующего
        /// </summary>
        private bool can_replace_matching_user;
        /// <summary>
        /// Computed in SetRights from a server query.
        /// </summary>
        public bool CanReplaceMatchingUser
        {
            get => can_replace_matching_user;
            set => SetProperty(ref can_replace_matching_user, value);
        }

        /// <summary>
        /// Является пустым
        /// </summary>
        private bool is_empty;
        /// <summary>
        /// Set only in the constructor, when no kit is given.
        /// </summary>
        public bool IsEmpty
        {
            get => is_empty;
            set => SetProperty(ref is_empty, value);
        }

        /// <summary>
        /// Находится в режиме редактирования
        /// </summary>
        private bool is_in_edit_mode;
        public bool IsInEditMode
        {
            get => is_in_edit_mode;
            set => SetProperty(ref is_in_edit_mode, value);
        }

        /// <summary>
        /// Просрочен
        /// </summary>
        private bool planned_term_delay;
        /// <summary>
        /// Set by CheckDelay before any awaited call in InitializeAsync.
        /// </summary>
        public bool PlannedTermDelay
        {
            get => planned_term_delay;
            set => SetProperty(ref planned_term_delay, value);
        }

        /// <summary>
        /// Видимость блока добавления нового комплект
        /// </summary>
        private bool show_add_new;
        /// <summary>
        /// True only for the empty row, which shows the block for adding a new kit.
        /// </summary>
        public bool ShowAddNew
        {
            get => show_add_new;
            set => SetProperty(ref show_add_new, value);
        }

        /// <summary>
        /// Загружена ли документация
        /// </summary>
        private bool is_docs_loaded;
        /// <summary>
        /// Computed in SetRights from the kit status.
        /// </summary>
        public bool IsDocsLoaded
        {
            get => is_docs_loaded;
            set => SetProperty(ref is_docs_loaded, value);
        }

        /// <summary>
        /// Может приостановить разработку комплекта
        /// </summary>
        private bool can_be_stopped;
        /// <summary>
        /// CanBeStopped and CanBeResumed test opposite Suspended states, so for an editable kit
        /// exactly one of the two is true.
        /// </summary>
        public bool CanBeStopped
        {
            get => can_be_stopped;
            set => SetProperty(ref can_be_stopped, value);
        }

        /// <summary>
        /// Может возобновить разработку комплекта
        /// </summary>
        private bool can_be_resumed;
        public bool CanBeResumed
        {
            get => can_be_resumed;
            set => SetProperty(ref can_be_resumed, value);
        }

        /// <summary>
        /// Является устаревшим
        /// </summary>
        private bool is_obsolete;
        /// <summary>
        /// Set in the constructor from the kit status being Obsolete, so the rights that test it
        /// are correct by the time SetRights runs.
        /// </summary>
        public bool IsObsolete
        {
            get => is_obsolete;
            set => SetProperty(ref is_obsolete, value);
        }

        /// <summary>
        /// Открыты согласующие
        /// </summary>
        private bool is_matching_shown;
        /// <summary>
        /// Read by CheckUsersVisibility to decide whether every matching user or only the first is
        /// shown.
        /// </summary>
        public bool IsMatchingShown
        {
            get => is_matching_shown;
            set => SetProperty(ref is_matching_shown, value);
        }

        /// <summary>
        /// Открыты исполнители
        /// </summary>
        private bool is_executors_shown;
        public bool IsExecutorsShown
        {
            get => is_executors_shown;
            set => SetProperty(ref is_executors_shown, value);
        }

        /// <summary>
        /// Открыты ответственные за комплект
        /// </summary>
        private bool is_responsible_shown;
        public bool IsResponsibleShown
        {
            get => is_responsible_shown;
            set => SetProperty(ref is_responsible_shown, value);
        }

        /// <summary>
        /// Выбранные/показываемые комплекты(комплект не является устаревшим и причастен к текущему проекту/подпроекту)
        /// </summary>
        private bool is_selected;
        public bool IsSelected
        {
            get => is_selected;
            // Stores true only when the kit is not obsolete and is visible; for example, setting
            // true on an obsolete kit stores false. The result depends on IsObsolete and IsVisible
            // at the moment of assignment and is not recomputed when they change later.
            set => SetProperty(ref is_selected, !IsObsolete && value && IsVisible);
        }

        /// <summary>
        /// Created only for existing kits, so the empty row keeps a null source; Dispose guards for
        /// that.
        /// </summary>
        private readonly CancellationTokenSource cancellation_token_source;

        /// <summary>
        /// Fills only local state; nothing is loaded from the server until InitializeAsync is
        /// awaited.
        /// </summary>
        public ProjectControlKit(ProjectControlModel model, CommonProjectStage common_stage,
            CommonProjectKit kit = null)
        {
            // The collections are created first so that every later step can call Clear and Add on
            // them.
            ResponsibleUsers = new ObservableCollection<ProjectControlUser>();
            MatchingUsers = new ObservableCollection<ProjectControlUser>();
            ExecutorUsers = new ObservableCollection<ProjectControlUser>();
            AllResponsibleUsers = new ObservableCollection<ProjectControlUser>();
            AllMatchingUsers = new ObservableCollection<ProjectControlUser>();
            AllExecutorUsers = new ObservableCollection<ProjectControlUser>();
            ApprovalHistoryList = new ObservableCollection<CommonApprovalKitHistory>();
            OldExecutorsList = new ObservableCollection<ProjectControlUser>();
            ShowAddNew = false;
            IsVisible = true;
            Model = model;
            Stage = common_stage;
            // Produces the stage name, a line break and the stage term, or "Не установлен" when
            // the stage has no end date.
            StageName = Stage.StageName + " " + Environment.NewLine + " срок этапа - " + (Stage.EndDate?.Date.ToShortDateString() ?? "Не установлен");
            Kit = kit;
            // The empty row is visible only to users who may create kits, and its placeholder text
            // passes through the cleaning setters above.
            if (Kit == null)
            {
                ShowAddNew = true;
                IsEmpty = true;
                IsVisible = Model.AccessRights.CanUserCreateKits;
                KitIndex = 9999;
                KitName = "Введите наименование";
                KitCode = "Введите шифр";
            }
            else
            {
                KitName = Kit.Name;
                KitCode = Kit.Code;
                KitIndex = Kit.IndexNumber;
                // Formats the planned term as a short date in the current culture; the PlannedDate
                // setter then strips it to digits and separators.
                PlannedDate = Kit.PlannedTerm.ToShortDateString();
                IsObsolete = Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Obsolete;
                cancellation_token_source = new CancellationTokenSource();
            }
        }

        /// <summary>
        /// The order matters: history first, because GetMatchingUsers reads ApprovalHistoryList;
        /// users before SetRights, because the rights read IsMyProfile in the full lists.
        /// IsChecking is a plain auto-property, so switching it here raises no change notification.
        /// </summary>
        internal async Task InitializeAsync()
        {
            IsChecking = true;
            CheckDelay();
            if (!IsEmpty)
            {
                // The kit logic call is passed through
                // ClientExceptionHandler.HandleMethodExceptions, and the value it returns is
                // assigned as the right.
                CanEditMatchingUser = await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.CanEditMatchingUsersAsync(cancellation_token_source.Token, Kit.Id));
            }
            await GetCreationDateAndApprovalHistory();
            await GetKitUsersAsync();
            await SetRights();
            await LoadDocumentationDownloadHistory();
            IsChecking = false;
        }

        /// <summary>The row is still loading its users and checking its rights.</summary>
        public bool IsChecking { get; private set; }

        /// <summary>
        /// The empty row has no kit, so it loads no users; the loader is fetched after the three
        /// lists.
        /// </summary>
        private async Task GetKitUsersAsync()
        {
            if (IsEmpty)
                return;
            await GetResponsibleUsers();
            await GetExecutorsUsers();
            await GetMatchingUsers();

            await GetUserLoader();
        }

        private async Task GetUserLoader()
        {
            // IdUserLoader is nullable; it is cast to int only after the null check.
            if (Kit.IdUserLoader != null)
            {
                CommonUser user = await ClientExceptionHandler.HandleMethodExceptions(
                    Model.general_info_logic.GetUserByIdAsync((int)Kit.IdUserLoader, cancellation_token_source.Token));
                LoaderUser = new ProjectControlUser(user);
            }
        }

        /// <summary>
        /// A null or empty server result leaves both responsible lists as they were. Otherwise
        /// duplicates are removed by user id, the rest are sorted by full name, and the first is
        /// shown; for example ids 5, 7, 5 give two users, and the one whose name sorts first is
        /// shown.
        /// </summary>
        private async Task GetResponsibleUsers()
        {
            CommonUser[] temp_responsible = await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.GetResponsibleUsersByIdKitAsync(Kit.Id, cancellation_token_source.Token));
            if (temp_responsible != null && temp_responsible.Length > 0)
            {
                List<ProjectControlUser> temp = new List<ProjectControlUser>();
                foreach (var common_user in temp_responsible)
                {
                    // IsMyProfile compares with the current profile from
                    // LANROTOGeneral.Instace.MyProfile, and SetRights relies on that flag.
                    var project_control_user = new ProjectControlUser(common_user)
                    {
                        IsMyProfile = common_user.Id == LANROTOGeneral.Instace.MyProfile.Id,
                        IsSelected = true
                    };
                    if (temp.All(user => user.User.Id != project_control_user.User.Id))
                    {
                        temp.Add(project_control_user);
                    }
                }
                // Rebuilds the full list from scratch; the second id check only matters if temp
                // still held a repeat.
                AllResponsibleUsers.Clear();
                foreach (ProjectControlUser user in temp.OrderBy(user => user.User.FullName, Model.natural_string_comparer))
                {
                    if(AllResponsibleUsers.All(control_user => control_user.User.Id != user.User.Id))
                    {
                        AllResponsibleUsers.Add(user);
                    }
                }
                ProjectControlUser first = AllResponsibleUsers.FirstOrDefault();
                if (first != null)
                {
                    // The visible list is reset to one user; CheckUsersVisibility can widen it
                    // later.
                    ResponsibleUsers.Clear();
                    ResponsibleUsers.Add(first);
                }
            }
        }

        private async Task GetExecutorsUsers()
        {
            // Same steps as GetResponsibleUsers, applied to the executors.
            CommonUser[] temp_executors = await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.GetExecutorUsersByIdKitAsync(Kit.Id, cancellation_token_source.Token));
            if (temp_executors != null && temp_executors.Length > 0)
            {
                List<ProjectControlUser> temp = new List<ProjectControlUser>();
                foreach (CommonUser common_user in temp_executors)
                {
                    var project_control_user = new ProjectControlUser(common_user)
                    {
                        IsMyProfile = common_user.Id == LANROTOGeneral.Instace.MyProfile.Id,
                        IsSelected = true
                    };
                    if (temp.All(user => user.User.Id != project_control_user.User.Id))
                    {
                        temp.Add(project_control_user);
                    }
                }
                AllExecutorUsers.Clear();
                foreach (ProjectControlUser user in temp.OrderBy(user => user.User.FullName, Model.natural_string_comparer))
                {
                    if (AllExecutorUsers.All(control_user => control_user.User.Id != user.User.Id))
                    {
                        AllExecutorUsers.Add(user);
                    }
                }
                // Sorts again by the same key, so this picks the same user as the first element of
                // AllExecutorUsers.
                ProjectControlUser first = AllExecutorUsers.OrderBy(user => user.User.FullName, Model.natural_string_comparer).FirstOrDefault();
                if (first != null)
                {
                    ExecutorUsers.Clear();
                    ExecutorUsers.Add(first);
                } 
            }
        }
        private async Task GetMatchingUsers()
        {
            // Matching users carry their own decision state (IsConfirmed) and replace flag from
            // the server.
            CommonProjectKit.MatchingUser[] users = await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.GetMatchingUserAsync(Kit.Id, cancellation_token_source.Token));
            if (users != null && users.Length > 0)
            {
                List<ProjectControlUser> temp = new List<ProjectControlUser>();
                foreach (CommonProjectKit.MatchingUser matching_user in users)
                {
                    string user_approval_comment = String.Empty;
                    // Selects this kit's history entries for this user where a decision was
                    // recorded (IsConfirm not null); the entries stay in ApprovalHistoryList's
                    // time order.
                    List<CommonApprovalKitHistory> approval_history = ApprovalHistoryList.Where(
                        history => history.IdKit == Kit.Id &&
                        history.CommonUser.Id == matching_user.CommonUser.Id &&
                        history.IsConfirm != null).ToList();
                    foreach (CommonApprovalKitHistory history in approval_history)
                    {
                        if (!String.IsNullOrWhiteSpace(history.Comment))
                        {
                            // Each non-blank comment adds a "(timestamp)" line, the comment and a
                            // blank line, so several comments read oldest first.
                            user_approval_comment += String.Format("({0})", history.DateTime) + Environment.NewLine +
                                history.Comment + Environment.NewLine + Environment.NewLine;
                        }
                    }
                    // The per-user CanMatchKit is true only on the current profile's own entry,
                    // and only while the kit is in internal confirmation.
                    var project_control_user = new ProjectControlUser(matching_user.CommonUser)
                    {
                        IsConfirmed = matching_user.IsConfirmed,
                        CanReplaced = matching_user.CanReplaced,
                        IsMyProfile = matching_user.CommonUser.Id == LANROTOGeneral.Instace.MyProfile.Id,
                        CanMatchKit = Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.InternalConfirmation
                            && matching_user.CommonUser.Id == LANROTOGeneral.Instace.MyProfile.Id,
                        IsSelected = true,
                        ApprovalComment = user_approval_comment
                    };

                    using IProfileLogic profile_logic = CoreLogicFactory.Instance.GetProfileLogic(matching_user.CommonUser.Id);
                    (DateTime? LastPeriodSelect, CommonStatement LastPeriodStatus) pending_status =
                        await ClientExceptionHandler.HandleMethodExceptions(profile_logic.GetPendingStatusAsync(matching_user.CommonUser.Id, cancellation_token_source.Token));
                    // The absence text is built only for users who have not decided (IsConfirmed
                    // null); the pending status is still requested for every user, and each user's
                    // profile logic is disposed at the end of its own iteration.
                    project_control_user.StatementInfoString = matching_user.IsConfirmed == null ? await ProcessStatementInfoAsync(pending_status.LastPeriodStatus) : string.Empty;

                    // Duplicates are dropped after the profile query, so a repeated user costs one
                    // extra request but is added once.
                    if (temp.All(user => user.User.Id != project_control_user.User.Id))
                    {
                        temp.Add(project_control_user);
                    }
                }
                AllMatchingUsers.Clear();
                foreach (var user in temp.OrderBy(user => user.User.FullName, Model.natural_string_comparer))
                {
                    if (AllMatchingUsers.All(control_user => control_user.User.Id != user.User.Id))
                    {
                        AllMatchingUsers.Add(user);
                    }
                }
                ProjectControlUser first = AllMatchingUsers.FirstOrDefault();
                if (first != null)
                {
                    MatchingUsers.Clear();
                    MatchingUsers.Add(first);
                }
            }
        }

        /// <summary>
        /// Returns an empty string for a null statement or one of type None; the total time is
        /// computed before the date check, so both branches use it.
        /// </summary>
        private async System.Threading.Tasks.Task<string> ProcessStatementInfoAsync(CommonStatement nearest_statement)
        {
            if (nearest_statement == null || nearest_statement.StatementType == StatementType.None) return string.Empty;

            string total_time = await ApplicationBase.CalculateTotalSelectedTimeAsync(nearest_statement.StartPeriod, nearest_statement.EndPeriod, nearest_statement.StatementType, false);
            // A statement that has already started gives "Сейчас <state> до <end> (всего
            // <total>)", with the end shown in the general short date-time format.
            if (nearest_statement.StartPeriod <= DateTime.Now)
            {
                var final_string = string.Empty;
                var declension_statement_type = string.Empty;
                // Only these four types have wording; any other started type leaves the text
                // empty, and the method then returns an empty string.
                switch (nearest_statement.StatementType)
                {
                    case StatementType.BusinessTrip:
                        declension_statement_type = "в командировке";
                        break;
                    case StatementType.SickLeave:
                        declension_statement_type = "на больничном";
                        break;
                    case StatementType.Vacation:
                        declension_statement_type = "в отпуске";
                        break;
                    case StatementType.DayOff:
                        declension_statement_type = "в отгуле";
                        break;
                }
                final_string = $"Сейчас {declension_statement_type} до {nearest_statement.EndPeriod:g} (всего {total_time})";

                return declension_statement_type == string.Empty ? string.Empty : final_string;
            }
            else
            {
                // A future statement of type Bill25 gives no text; any other future type uses its
                // enum description in lower case, with its start and end dates.
                if(nearest_statement.StatementType == StatementType.None || nearest_statement.StatementType == StatementType.Bill25)
                {
                    return string.Empty;
                }
                return $"Ближайшее заявление - {nearest_statement.StatementType.GetEnumDescription().ToLower()}," +
                    $" c {nearest_statement.StartPeriod:g} по {nearest_statement.EndPeriod:g} (всего {total_time})";
            }

        }

        /// <summary>
        /// Sets that are archived, obsolete or suspended are never overdue. Other sets are overdue
        /// from the day after the planned term, so a term falling today is not yet late.
        /// </summary>
        private void CheckDelay()
        {
            // The empty row has no kit, so its delay flag stays false.
            if (IsEmpty)
                return;
            // DateTime.Today has no time part, so a term later today is not less than it and is
            // not yet late.
            PlannedTermDelay = Kit.KitStat.Uid switch
            {
                CommonProjectKit.KitStatus.UID.Archived => false,
                CommonProjectKit.KitStatus.UID.Obsolete => false,
                CommonProjectKit.KitStatus.UID.Suspended => false,
                _ => Kit.PlannedTerm < DateTime.Today
            };
        }

        /// <summary>
        /// Every flag needs a real kit (not IsEmpty), and all but CanTravelToKitFolder also need
        /// the kit not to be obsolete; only CanReplaceMatchingUser calls the server.
        /// </summary>
        private async Task SetRights()
        {
            // ChangeNumber is compared as a nullable value, so a null change number gives false.
            CanBeReturned = !IsEmpty
                            && !IsObsolete
                            && Kit.ChangeNumber > 0;

            // A kit can be deleted only before it has a change number (null or 0); a kit with
            // change number 1 can be returned but not deleted.
            CanBeDeleted =
                !IsEmpty && !IsObsolete && (Kit.ChangeNumber == null || Kit.ChangeNumber == 0)
                ? Model.AccessRights.CanUserEditKits
                : false;

            CanDownloadDocumentation = !IsEmpty
                                       && !IsObsolete
                                       && (AllResponsibleUsers.Any(user => user.IsMyProfile) || AllExecutorUsers.Any(user => user.IsMyProfile));

            // Any already implies a non-empty list, so the Count check does not change the result.
            CanEditExecutor = !IsEmpty
                              && !IsObsolete
                              && AllResponsibleUsers.Count > 0
                              && AllResponsibleUsers.Any(user => user.IsMyProfile);

            // Obsolete kits keep folder access; only the None and Suspended statuses remove it.
            CanTravelToKitFolder = !IsEmpty && Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.None && Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Suspended;

            CanMatchKit = !IsEmpty
                          && !IsObsolete
                          && Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.InternalConfirmation
                          && AllMatchingUsers.Any(user => user.IsMyProfile && user.IsConfirmed == null);

            // Because && binds tighter than ||, this reads as (not empty and in internal
            // confirmation) or archived.
            IsDocsLoaded = !IsEmpty &&
                           Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.InternalConfirmation
                           || Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Archived;

            CanBeStopped = !IsEmpty &&
                           !IsObsolete &&
                           Model.AccessRights.CanUserEditKits &&
                           Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Suspended;

            CanBeResumed = !IsEmpty &&
                           !IsObsolete &&
                           Model.AccessRights.CanUserEditKits &&
                           Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Suspended;

            // Short-circuiting means the server call is made only for kits that are not empty and
            // not obsolete.
            CanReplaceMatchingUser = !IsEmpty && !IsObsolete &&
                                     await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.CanReplaceMatchingUsersAsync(Kit.Id,
                cancellation_token_source.Token));
        }

        /// <summary>
        /// Rebuilds the three visible lists from the full lists after a shown flag changes: all
        /// users by name when expanded, otherwise only the first.
        /// </summary>
        public void CheckUsersVisibility()
        {
            // These orderings are deferred, but they read the full lists, which the Clear calls
            // below do not touch, so they still produce users after the visible lists are emptied.
            var temp_responsible = AllResponsibleUsers.OrderBy(user => user.User.FullName, Model.natural_string_comparer);
            var temp_executor = AllExecutorUsers.OrderBy(user => user.User.FullName, Model.natural_string_comparer);
            var temp_matching = AllMatchingUsers.OrderBy(user => user.User.FullName, Model.natural_string_comparer);
            ResponsibleUsers.Clear();
            ExecutorUsers.Clear();
            MatchingUsers.Clear();
            if (IsMatchingShown)
            {
                MatchingUsers.AddRange(temp_matching);
            }
            else
            {
                ProjectControlUser first_matching = temp_matching.FirstOrDefault();
                if (first_matching != null)
                {
                    MatchingUsers.Add(first_matching);
                }
            }
            if (IsExecutorsShown)
            {
                ExecutorUsers.AddRange(temp_executor);
            }
            else
            {
                ProjectControlUser first_executor = temp_executor.FirstOrDefault();
                if (first_executor != null)
                {
                    ExecutorUsers.Add(first_executor);
                }
            }
            if (IsResponsibleShown)
            {
                ResponsibleUsers.AddRange(temp_responsible);
            }
            else
            {
                ProjectControlUser first_responsible = temp_responsible.FirstOrDefault();
                if (first_responsible != null)
                {
                    ResponsibleUsers.Add(first_responsible);
                }
            }
        }

        /// <summary>
        /// Accepts any text that DateTime.TryParse reads in the current culture; the empty message
        /// leaves the wording to the attribute's ErrorMessage.
        /// </summary>
        public static ValidationResult CheckDateValid(string date)
        {
            if (DateTime.TryParse(date, out _))
            {
                return ValidationResult.Success;
            }
            return new ValidationResult(string.Empty);
        }

        private string planned_date;

        internal async Task GetCreationDateAndApprovalHistory()
        {
            // Unlike the other loaders, this call is not wrapped by ClientExceptionHandler, so a
            // failure reaches the caller of InitializeAsync.
            CommonApprovalKitHistory[] histories = await Model.kit_logic.GetApprovalHistoryAsync(Kit.Id, cancellation_token_source.Token);
            ApprovalHistoryList.Clear();
            // Sorting by timestamp first makes the comment order in GetMatchingUsers and the Max
            // below consistent with time.
            ApprovalHistoryList.AddRange(histories.OrderBy(history => history.DateTime).ThenBy(history => history.CommonUser.FullName));
            // The end date is set only for archived or obsolete sets. It takes the latest
            // history timestamp, and stays unset if there is no history.
            if (Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Archived
                || Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Obsolete)
            {
                if (ApprovalHistoryList != null && ApprovalHistoryList.Any())
                {
                    DateOfEnd = ApprovalHistoryList.Max(history => history.DateTime);
                }
            }
            // The creation date is the creation time of the kit's first file, converted from the
            // service value to local time, and stays null when there is no such file.
            DateTime? date_create = await Model.kit_logic.GetDateTimeCreateFirstFileByIdKitAsync(Kit.Id, cancellation_token_source.Token);
            DateOfCreation = date_create?.ToLocalTime();
        }

        /// <summary>
        /// Clears the list first so that repeated loads do not pile up entries.
        /// </summary>
        private async Task LoadDocumentationDownloadHistory()
        {
            OldExecutorsList.Clear();
            CommonUser[] users = await Model.kit_logic.GetUsersEditByIdKitAsync(Kit.Id, cancellation_token_source.Token);
            foreach (CommonUser common_user in users)
            {
                var project_control_user = new ProjectControlUser(common_user);
                OldExecutorsList.Add(project_control_user);
            }
        }

        /// <summary>
        /// Cancels every loading call still running with the shared token; the null check covers
        /// the empty row, which has no token source.
        /// </summary>
        public void Dispose()
        {
            cancellation_token_source?.Cancel();
        }
    }
}
