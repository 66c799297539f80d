/*
 * Wraps one CommonProject as a bindable list item for the projects page, and sorts such items. The
 * constructor restores the pin state from the page model's settings. InitializeAsync then loads
 * the GIP user and the employer-elements flag and computes GroupId. CheckStatusAndNotifications
 * sets the flashing, panel and notification flags and reports the project as new or read to the
 * model's event notifier. Pinning and marking as seen both recompute GroupId, which
 * ProjectsListSorter uses after the favorite flag to order the list, and GetStagesAsync and
 * GetUsersAsync fill the bound collections from the project's pending changes on demand.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.ProjectType;
using Extensions.Interfaces.Logic.MainServer;
using ClientCommand;
using Extensions.Enums.BackEnd;
using Prism.Mvvm;
using ClientProjects.Models;
using ClientLogic;
using Extensions.Classes;
using System.Collections.ObjectModel;
using CoreLogicC;
using ClientLogic.PublicLogic;
using System.Threading;

namespace ClientProjects.CommonItems
{
    public class ProjectElement : BindableBase
    {
        CommonProject project;
        bool is_favorite;
        DateTime? time_of_last_pin;
        bool is_notifiaction_enabled;
        bool is_visible;
        PageProjectsModel model;
        CommonUser project_gip;
        double pin_opacity;
        bool flashing_blue;
        bool flashing_red;
        /// <summary>
        /// Obtained from the factory for this project's Id in the constructor; every server call of
        /// this item and its history-changed subscription go through it.
        /// </summary>
        internal IProjectInfoLogic project_info_logic;
        bool can_show_employers_elements;
        bool is_employer_panel_visible;
        /// <summary>
        /// Sort bucket computed by SetGroup; it stays at the default 0 until the first SetGroup
        /// call, which happens in InitializeAsync, Pin or SetProjectAsNotNew.
        /// </summary>
        int group_id;
        bool is_filtering;

        ObservableCollection<CommonProjectStage> stages;
        ObservableCollection<CommonUser> added_users;
        ObservableCollection<CommonUser> deleted_users;
        bool is_new_in_session;
        string project_name;

        /// <summary>
        /// Raises PropertyChanged on every assignment, even with the same reference; ProjectName is
        /// not recomputed when Project is replaced later, for example by InitializeAsync with
        /// need_to_upgrade.
        /// </summary>
        public CommonProject Project { get => project; set { project = value; RaisePropertyChanged(); } }
        public string ProjectName { get => project_name; set => SetProperty(ref project_name, value); }
        public bool IsFavorite
        {
            get => is_favorite;
            set
            {
                // The equality guard means re-setting the same value raises no PropertyChanged;
                // the other hand-written setters below follow the same pattern.
                if (value == is_favorite) return;
                is_favorite = value;
                RaisePropertyChanged();
            }
        }
        public bool IsNotificationEnabled
        {
            get => is_notifiaction_enabled;
            set
            {
                if (value == is_notifiaction_enabled) return;
                is_notifiaction_enabled = value;
                RaisePropertyChanged();
            }
        }
        public DateTime? TimeOfLastPin
        {
            get => time_of_last_pin;
            set
            {
                if (value == time_of_last_pin) return;
                time_of_last_pin = value;
                RaisePropertyChanged();
            }
        }
        public bool IsVisible
        {
            get => is_visible;
            set
            {
                if (value == is_visible) return;
                is_visible = value;
                RaisePropertyChanged();
            }
        }
        PageProjectsModel Model { get => model; set => model = value; }
        public bool IsNewInSession { get => is_new_in_session; set => SetProperty(ref is_new_in_session, value); }
        public CommonUser ProjectGip
        {
            get => project_gip;
            set
            {
                // Static object.Equals handles null on either side before deferring to the
                // instance Equals of CommonUser.
                if (Equals(value, project_gip)) return;
                project_gip = value;
                RaisePropertyChanged();
            }
        }
        public double PinOpacity
        {
            get => pin_opacity;
            set
            {
                // No equality guard here, so every call from CheckPinOpacity raises
                // PropertyChanged, even when the opacity stays at 0 or 1.
                pin_opacity = value;
                RaisePropertyChanged();
            }
        }
        public bool FlashingBlue
        {
            get => flashing_blue;
            set
            {
                if (value == flashing_blue) return;
                flashing_blue = value;
                RaisePropertyChanged();
            }
        }
        public bool FlashingRed
        {
            get => flashing_red;
            set
            {
                if (value == flashing_red) return;
                flashing_red = value;
                RaisePropertyChanged();
            }
        }
        public bool CanShowEmployersElements
        {
            get => can_show_employers_elements;
            set
            {
                if (value == can_show_employers_elements) return;
                can_show_employers_elements = value;
                RaisePropertyChanged();
            }
        }
        public bool IsEmployerPanelVisible
        {
            get => is_employer_panel_visible;
            set
            {
                if (value == is_employer_panel_visible) return;
                is_employer_panel_visible = value;
                RaisePropertyChanged();
            }
        }
        public int GroupId { get => group_id; set => SetProperty(ref group_id, value); }
        public bool IsFiltering { get => is_filtering; set => SetProperty(ref is_filtering, value); }
        public ObservableCollection<CommonProjectStage> Stages { get => stages; set => SetProperty(ref stages, value); }
        public ObservableCollection<CommonUser> AddedUsers { get => added_users; set => SetProperty(ref added_users, value); }
        public ObservableCollection<CommonUser> DeletedUsers { get => deleted_users; set => SetProperty(ref deleted_users, value); }
        ///<summary>
        /// Копировать краткое название проекта в буфер обмена
        ///</summary>
        public SyncCommand CopyShortProjectNameCommand { get; }
        ///<summary>
        /// Копировать полное название проекта в буфер обмена
        ///</summary>
        public SyncCommand CopyFullProjectNameCommand { get; }
        ///<summary>
        /// Копировать код проекта в буфер обмена
        ///</summary>
        public SyncCommand CopyProjectCodeCommand { get; }
        /// <summary>
        /// Закрепить проект
        /// </summary>
        public SyncCommand PinCommand { get; }
        /// <summary>
        /// Отправить сообщение гипу
        /// </summary>
        public SyncCommand OpenGipPrivateCommand { get; }
        /// <summary>
        /// Отметить проект как просмотренный
        /// </summary>
        public SyncCommand ReadNewProjectCommand { get; }

        /// <summary>
        /// Order matters here. The collections are created first so GetStagesAsync and
        /// GetUsersAsync can Clear them without null checks. Project and Model must be assigned
        /// before LoadSettings, which reads both. LoadSettings must run before CheckPinOpacity,
        /// which depends on the IsFavorite that it restores.
        /// </summary>
        public ProjectElement(CommonProject project, PageProjectsModel model)
        {
            AddedUsers = new ObservableCollection<CommonUser>();
            DeletedUsers = new ObservableCollection<CommonUser>();
            Stages = new ObservableCollection<CommonProjectStage>();
            Project = project;
            // Multi-line names are flattened for display: "Block A" + NewLine + "Stage 2" becomes
            // "Block A Stage 2"; only the exact Environment.NewLine sequence is replaced.
            ProjectName = Project.Name.Replace(Environment.NewLine, " ");
            project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(Project.Id);
            Model = model;
            // Explicit starting values; TimeOfLastPin and IsFavorite may be overwritten right
            // after by LoadSettings.
            IsVisible = true;
            TimeOfLastPin = null;
            IsNotificationEnabled = false;
            IsEmployerPanelVisible = false;
            LoadSettings();
            CheckPinOpacity(false);
            // Whenever the project history changes, the GIP user is fetched again, so a reassigned
            // GIP shows up without rebuilding the item.
            project_info_logic.OnProjectHistoryChanged += Project_info_logic_OnProjectHistoryChanged;

            CopyShortProjectNameCommand = new SyncCommand(CopyShortProjectName);
            CopyFullProjectNameCommand = new SyncCommand(CopyFullProjectName);
            PinCommand = new SyncCommand(Pin);
            CopyProjectCodeCommand = new SyncCommand(CopyProjectCode);
            OpenGipPrivateCommand = new SyncCommand(OpenGipPrivate);
            ReadNewProjectCommand = new SyncCommand(SetProjectAsNotNew);
        }

        /// <summary>
        /// Target of ReadNewProjectCommand. IsNewInSession must be cleared first because both
        /// SetGroup and CheckStatusAndNotifications read it, so the item leaves the new-item bucket
        /// and stops the blue flashing.
        /// </summary>
        private void SetProjectAsNotNew()
        {
            IsNewInSession = false;
            SetGroup();
            CheckStatusAndNotifications();
        }


        /// <summary>
        /// GroupId is only meaningful once this has completed, since SetGroup depends on the
        /// CanShowEmployersElements set here. With need_to_upgrade the project is first reloaded
        /// from the server, so the GIP lookup uses the fresh IdUserGIP.
        /// </summary>
        internal async Task InitializeAsync(bool need_to_upgrade = false)
        {
            if(need_to_upgrade)
            {
                Project = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetProjectInfoAsync(CancellationToken.None));
            }

            ProjectGip = await ClientExceptionHandler.HandleMethodExceptions(Model.general_info_logic.GetUserByIdAsync(Project.IdUserGIP, CancellationToken.None));
            CanShowEmployersElements = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.CanShowEmployersElementsAsync(CancellationToken.None));
            SetGroup();
        }

        /// <summary>
        /// Maps the status to a numeric sort bucket, with four statuses depending on
        /// CanShowEmployersElements; statuses not listed leave GroupId unchanged. Example: Working
        /// gives 0 when employer elements are shown and 6 otherwise.
        /// </summary>
        private void SetGroup()
        {
            switch (Project.ProjectStatus.ProjectStatus)
            {
                case ProjectStatuses.Completed: GroupId = 6; break;
                case ProjectStatuses.Suspended: GroupId = 8; break;
                case ProjectStatuses.Working: GroupId = CanShowEmployersElements ? 0 : 6; break;
                case ProjectStatuses.WorkInAcceptance: GroupId = CanShowEmployersElements ? 4 : 7; break;
                case ProjectStatuses.Revision: GroupId = CanShowEmployersElements ? 5 : 6; break;
                case ProjectStatuses.NotCompleted: GroupId = CanShowEmployersElements ? 2 : 6; break;
                case ProjectStatuses.Debt: GroupId = CanShowEmployersElements ? 1 : 6; break;
                case ProjectStatuses.CorrectionNotCompleted: GroupId = 9; break;
                case ProjectStatuses.Corrections: GroupId = 7; break;
            }
            // Items that are new in this session are pulled into bucket 5 from any higher bucket,
            // so Suspended's 8 becomes 5, while buckets 0 to 4 keep their value.
            if (IsNewInSession)
            {
                GroupId = GroupId > 4 ? 5 : GroupId;
            }

            // Favorite overrides everything and is applied last, so a pinned Suspended item gets 3
            // regardless of the steps above.
            if (IsFavorite)
            {
                GroupId = 3;
            }
        }

        /// <summary>
        /// Restores the pinned state from the page settings: a key for this project's Id marks the
        /// item as favorite and supplies the pin time. Without a Model nothing is loaded and the
        /// item starts unpinned.
        /// </summary>
        private void LoadSettings()
        {
            if (Model == null)
            {
                return;
            }
            // Creating the dictionary here is what lets Pin use LastPinTimeList without a null
            // check.
            if(Model.page_project_settings.LastPinTimeList == null)
            {
                Model.page_project_settings.LastPinTimeList = new Dictionary<int, DateTime>();
            }
            if (Model.page_project_settings.LastPinTimeList.Any(pair => pair.Key == Project.Id))
            {
                TimeOfLastPin = Model.page_project_settings.LastPinTimeList[Project.Id];
                IsFavorite = true;
                return;
            }
        }

        /// <summary>
        /// Target of PinCommand. Toggles the favorite flag, mirrors it into LastPinTimeList and
        /// saves the settings through Model.local_settings on each change. When Model is null, only
        /// IsFavorite flips, and GroupId and the notification flags are not recomputed.
        /// </summary>
        private void Pin()
        {
            IsFavorite = !IsFavorite;
            if (Model == null)
            {
                return;
            }
            if (IsFavorite)
            {
                // The old entry is removed first because Dictionary.Add throws on a duplicate key;
                // re-pinning therefore replaces the stored time with the current one.
                if (Model.page_project_settings.LastPinTimeList.Any(pair => pair.Key == Project.Id))
                {
                    Model.page_project_settings.LastPinTimeList.Remove(Project.Id);
                }
                Model.page_project_settings.LastPinTimeList.Add(Project.Id, DateTime.Now);
                TimeOfLastPin = DateTime.Now;
                Model.local_settings.SaveState(Model.page_project_settings);
            }
            else
            {
                // Settings are saved only when an entry is actually removed, so unpinning an item
                // that had no stored time writes nothing.
                if (Model.page_project_settings.LastPinTimeList.Any(pair => pair.Key == Project.Id))
                {
                    Model.page_project_settings.LastPinTimeList.Remove(Project.Id);
                    TimeOfLastPin = null;
                    Model.local_settings.SaveState(Model.page_project_settings);
                }
            }
            // Recomputed after the toggle so the item moves to bucket 3, or back to its status
            // bucket, and its flags match.
            SetGroup();
            CheckStatusAndNotifications();
        }

        private void CopyShortProjectName()
        {
            System.Windows.Clipboard.SetText(Project.ShortName);
        }
        private void CopyFullProjectName()
        {
            System.Windows.Clipboard.SetText(Project.Name);
        }
        private void CopyProjectCode()
        {
            System.Windows.Clipboard.SetText(Project.Code);
        }

        /// <summary>
        /// Opens the private conversation by IdUserGIP, so it does not need ProjectGip to have been
        /// loaded.
        /// </summary>
        private void OpenGipPrivate()
        {
            LANROTONavigation.Instace.NavigationLogic.OpenPrivate(Project.IdUserGIP);
        }

        /// <summary>
        /// Пометить проект как новый и проверить статус, если статус определен как позитивный - отправить прочитанным в БД
        /// </summary>
        public void CheckStatusAndNotifications(bool new_project = false)
        {
            // All four flags are cleared first so each call starts from a clean state; only the
            // branches below turn them back on.
            IsNotificationEnabled = false;
            IsEmployerPanelVisible = false;
            FlashingBlue = false;
            FlashingRed = false;
            // Two patterns. Completed, Suspended, Revision and CorrectionNotCompleted flash blue
            // only when new in this session, and are always reported as read. Working,
            // WorkInAcceptance, NotCompleted and Debt act only when CanShowEmployersElements is
            // true: they are reported as new, show the employer panel and flash red.
            switch (Project.ProjectStatus.ProjectStatus)
            {
                case ProjectStatuses.Completed:
                    if (IsNewInSession)
                    {
                        FlashingBlue = true;
                        FlashingRed = false;
                        IsNotificationEnabled = true;
                    }
                    Model.project_event_notification.ReadProjectEvent(Project.Id);
                    break;
                case ProjectStatuses.Suspended:
                    if (IsNewInSession)
                    {
                        FlashingBlue = true;
                        FlashingRed = false;
                        IsNotificationEnabled = true;
                    }
                    Model.project_event_notification.ReadProjectEvent(Project.Id);
                    break;
                case ProjectStatuses.Working:
                    // Without employer elements the item stays unflagged and the notifier is not
                    // called at all, neither as new nor as read.
                    if (!CanShowEmployersElements)
                    {
                        break;
                    }
                    Model.project_event_notification.NewProjectEvent(Project.Id);
                    IsEmployerPanelVisible = true;
                    IsNotificationEnabled = true;
                    FlashingRed = true;
                    break;
                case ProjectStatuses.WorkInAcceptance:
                    if (!CanShowEmployersElements)
                    {
                        break;
                    }
                    Model.project_event_notification.NewProjectEvent(Project.Id);
                    IsEmployerPanelVisible = true;
                    IsNotificationEnabled = true;
                    FlashingRed = true;
                    break;
                case ProjectStatuses.Revision:
                    if (IsNewInSession)
                    {
                        FlashingBlue = true;
                        FlashingRed = false;
                        IsNotificationEnabled = true;
                    }
                    Model.project_event_notification.ReadProjectEvent(Project.Id);
                    break;
                case ProjectStatuses.NotCompleted:
                    if (!CanShowEmployersElements)
                    {
                        break;
                    }
                    Model.project_event_notification.NewProjectEvent(Project.Id);
                    IsEmployerPanelVisible = true;
                    IsNotificationEnabled = true;
                    FlashingRed = true;
                    break;
                case ProjectStatuses.Debt:
                    if (!CanShowEmployersElements)
                    {
                        break;
                    }
                    Model.project_event_notification.NewProjectEvent(Project.Id);
                    IsEmployerPanelVisible = true;
                    IsNotificationEnabled = true;
                    FlashingRed = true;
                    break;
                case ProjectStatuses.CorrectionNotCompleted:
                    if (IsNewInSession)
                    {
                        FlashingBlue = true;
                        FlashingRed = false;
                        IsNotificationEnabled = true;
                    }
                    Model.project_event_notification.ReadProjectEvent(Project.Id);
                    break;
                // Corrections and any other status land here: the flags stay cleared and the
                // notifier is not called.
                default:
                    break;
            }
        }

        /// <summary>
        /// Reloads the bound Stages from the project's pending changes, read as an array of stages.
        /// Only top-level stages are kept, so a stage whose IdParent is set is skipped.
        /// </summary>
        internal async Task GetStagesAsync()
        {
            Stages.Clear();
            foreach (var stage in await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetPendingChangesAsync<CommonProjectStage[]>(CancellationToken.None)))
            {
                if(stage.IdParent != null)
                {
                    continue;
                }
                Stages.Add(stage);
            }
        }

        /// <summary>
        /// Same GIP lookup as in InitializeAsync, re-run on each history change.
        /// </summary>
        private async void Project_info_logic_OnProjectHistoryChanged(object sender, EventArgs e)
        {
            ProjectGip = await ClientExceptionHandler.HandleMethodExceptions(Model.general_info_logic.GetUserByIdAsync(Project.IdUserGIP, CancellationToken.None));
        }

        /// <summary>
        /// Compares the current project users with the user Ids in the pending changes. Requested
        /// Ids missing from the current users become AddedUsers, and current users missing from the
        /// requested Ids become DeletedUsers. Example: current users 1 and 2 with requested Ids 2
        /// and 3 give AddedUsers [3] and DeletedUsers [1].
        /// </summary>
        internal async Task GetUsersAsync()
        {
            DeletedUsers.Clear();
            AddedUsers.Clear();
            var current_users = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetProjectUsersAsync(CancellationToken.None));
            var requested_users = await ClientExceptionHandler.HandleMethodExceptions(project_info_logic.GetPendingChangesAsync<int[]>(CancellationToken.None));
            // An Id listed twice in the pending changes is looked up and added twice, since no
            // Distinct is applied.
            var added_user_ids = requested_users.Where(user => current_users.All(current_user => user != current_user.Id)).ToArray();
            if (added_user_ids.Length > 0)
            {
                // A separate general-info logic is created only when there is something to look
                // up, and the using declaration disposes it at the end of this if block.
                using var general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
                AddedUsers.AddRange(await GeneralClass.ExecuteLinqAsync(added_user_ids.Select(id => general_info_logic.GetUserByIdAsync(id, CancellationToken.None))));
            }
            var _deleted_users = current_users.Where(user => requested_users.All(requested_user => user.Id != requested_user)).ToArray();
            if (_deleted_users.Length > 0)
                DeletedUsers.AddRange(_deleted_users);
        }

        /// <summary>
        /// Установка видимости иконки ПИН
        /// </summary>
        /// <param name="mouse_over">Если указатель на элементе - иконка станет видимой при закрепленном проекте</param>
        public void CheckPinOpacity(bool mouse_over)
        {
            // Pinned items always show the pin; unpinned items show it only while the pointer is
            // over them, so mouse_over false with IsFavorite false gives 0.
            if (IsFavorite)
            {
                PinOpacity = 1;
                return;
            }
            PinOpacity = mouse_over ? 1 : 0;
        }
        public override string ToString()
        {
            return Project.ShortName;
        }

    }

    /// <summary>
    /// A comparison chain where each step decides unless both sides tie: favorites first, then
    /// higher GroupId first, then newer TimeOfLastPin first, and finally the ShortName order.
    /// </summary>
    public class ProjectsListSorter : System.Collections.IComparer
    {
        public int Compare(object x, object y)
        {
            // Any item that is not a ProjectElement makes the comparison throw, so the sorted list
            // must hold only ProjectElement objects.
            if (x is not ProjectElement X || y is not ProjectElement Y)
            {
                throw new ArgumentException("При сортировке списка проектов появился элемент не являющийся типом ProjectElement");
            }
            return IsFavoriteCompare(X, Y);
        }

        private int IsFavoriteCompare(ProjectElement x, ProjectElement y)
        {
            if (x.IsFavorite && !y.IsFavorite)
            {
                return -1;
            }
            else if (!x.IsFavorite && y.IsFavorite)
            {
                return 1;
            }
            return GroupIdCompare(x, y);
        }

        private int GroupIdCompare(ProjectElement x, ProjectElement y)
        {
            // Descending order: an item in bucket 8 sorts before one in bucket 6.
            if (x.GroupId > y.GroupId)
            {
                return -1;
            }
            else if (x.GroupId < y.GroupId)
            {
                return 1;
            }
            return TimeOfLastPinCompare(x, y);
        }

        private int TimeOfLastPinCompare(ProjectElement x, ProjectElement y)
        {
            // Lifted comparisons with null are false, so when either pin time is null this step
            // never decides and the names are compared; two unpinned items fall through to the
            // name order.
            if (x.TimeOfLastPin > y.TimeOfLastPin)
            {
                return -1;
            }
            else if (x.TimeOfLastPin < y.TimeOfLastPin)
            {
                return 1;
            }
            return ProjectShortNameCompare(x, y);
        }

        /// <summary>
        /// The last tie-breaker compares ShortName with a NaturalStringComparer created on each
        /// call.
        /// </summary>
        private int ProjectShortNameCompare(ProjectElement x, ProjectElement y)
        {
            return new NaturalStringComparer().Compare(x.Project.ShortName, y.Project.ShortName);
        }
    }
}
