/*
 * Assigns and removes department heads, and filters the department and user lists. InitializeAsync
 * and every tab change load departments through LANROTOGeneral, then attach each head from the
 * server to its matching DepartmentEx. Selecting a department fills UserCollection with its heads,
 * unless the current tab is "Назначение прав". The add and remove commands require
 * SelectedDepartment and send the change to the server after confirmation. Three timer
 * interrupters drive the department filter, the user filter and the server user search, each
 * calling back into the matching search method.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Model;
using ClientExtensions.Helpers.Timers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class SetDepartmentBossViewModel : SectionContentBase
    {
        #region Collections

        /// <summary>
        /// Rebuilt by GetDepartmentsAsync; the local department filter only toggles each item's
        /// IsVisible flag and never removes items.
        /// </summary>
        public ObservableCollection<DepartmentEx> DepartmentsCollection { get; set; }

        /// <summary>
        /// Holds either the selected department's heads or the server search results, depending on
        /// which method last rebuilt it.
        /// </summary>
        public ObservableCollection<UserEx> UserCollection { get; set; }

        #endregion

        #region Selections

        public DepartmentEx SelectedDepartment
        {
            get { return selected_department; }
            set
            {
                if (Equals(value, selected_department)) return;
                selected_department = value;
                RaisePropertyChanged();
            }
        }

        #endregion Selections

        #region SelectedTabVariables

        /// <summary>
        /// The tab guard in DepartmentBossSelectedTabChangedAsync and the header check in
        /// DepartmentBossSelectionChanged both read this value.
        /// </summary>
        public TabItem DepartmentBossCurrentTab
        {
            get { return department_boss_current_tab; }
            set
            {
                if (Equals(value, department_boss_current_tab)) return;
                department_boss_current_tab = value;
                RaisePropertyChanged();
            }
        }

        #endregion SelectedTabVariables

        #region SearchInDepartments

        public string SearchInDepartment
        {
            get { return search_in_department; }
            set
            {
                if (value == search_in_department) return;
                search_in_department = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region SearchInUser

        public string SearchInUser
        {
            get { return search_in_user; }
            set
            {
                if (value == search_in_user) return;
                search_in_user = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region ServerUserSearch

        /// <summary>
        /// Text sent to the server by SearchServerUsers; cleared on every tab change.
        /// </summary>
        public string ServerUserSearch
        {
            get { return server_user_search; }
            set
            {
                if (value == server_user_search) return;
                server_user_search = value;
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Commands

        public IAsyncCommand<TabItem> DepartmentBossSelectedTabChangedCommand { get; }

        public IAsyncCommand<UserEx> RemoveUserAsDepartmentBossCommand { get; }

        public IAsyncCommand<UserEx> AddUserAsDepartmentBossCommand { get; }

        public SyncCommand DepartmentBossSelectionChangedCommand { get; }

        public SyncCommand SearchInDepartmentsCommand { get; }

        public SyncCommand SearchInUsersCommand { get; }

        public SyncCommand ServerSearchCommand { get; }

        #endregion Commands

        public SetDepartmentBossViewModel()
        {
            DepartmentsCollection = new ObservableCollection<DepartmentEx>();
            UserCollection = new ObservableCollection<UserEx>();

            // Both local filters use dispatcher timers, because their callbacks set IsVisible on
            // items bound to the UI. All three share the interval
            // ApplicationGlobalNames.UserSearchTriggeringInterval, in milliseconds.
            department_search_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(RunDepartmentSearch, System.TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval));
            user_search_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(RunUserSearch, System.TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval));
            // The server search uses a thread timer, so SearchServerUsers can run off the UI
            // thread and marshals its collection changes through the dispatcher.
            server_user_search_interrupter = TimerActionInterrupter.GetThreadTimerActionInterrupter(SearchServerUsers, System.TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval));

            // Starting with no tab lets the first tab-changed call pass the same-header guard.
            DepartmentBossCurrentTab = null;

            DepartmentBossSelectedTabChangedCommand = new AsyncCommand<TabItem>(DepartmentBossSelectedTabChangedAsync);
            DepartmentBossSelectionChangedCommand = new SyncCommand(DepartmentBossSelectionChanged);
            // The search tasks are discarded here; they are awaited nowhere, unlike the timer
            // path, which wraps them in GeneralClass.ForgetSafely.
            SearchInDepartmentsCommand = new SyncCommand(() => _ = DepartmentSearchAsync());
            SearchInUsersCommand = new SyncCommand(() => _ = UserSearchAsync());
            ServerSearchCommand = new SyncCommand(SearchServerUsers);

            // Both commands are enabled only while a department is selected, because their
            // handlers read SelectedDepartment.Department.
            AddUserAsDepartmentBossCommand = new AsyncCommand<UserEx>(AddUserAsDepartmentBossAsync, CanAddAsDepartmentHead);
            RemoveUserAsDepartmentBossCommand = new AsyncCommand<UserEx>(RemoveUserAsDepartmentBossAsync, CanRemoveAsDepartmentHead);
        }

        internal override async Task InitializeAsync()
        {
            await GetDepartmentsAsync();
        }

        private async Task UserSearchAsync()
        {
            // The search stops its own interrupter's timer first, so a direct command call and the
            // timer path do not both run it.
            user_search_interrupter.StopTimer();

            await Task.Delay(1);

            // A filter needs at least two characters: "i" shows every user, while "iv" hides users
            // whose lower-cased full name lacks "iv".
            if (SearchInUser.Length > 1)
            {
                foreach (var user_ex in UserCollection)
                {
                    user_ex.IsVisible = user_ex.User.FullNameLong.ToLower().Contains(SearchInUser.ToLower());
                }
            }
            else
            {
                foreach (var user_ex in UserCollection)
                {
                    user_ex.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Runs synchronously; the server search result is enumerated in full before the UI
        /// collection is rebuilt.
        /// </summary>
        private void SearchServerUsers()
        {
            // Stopping the timer first keeps a pending tick from repeating a search that has
            // already run.
            server_user_search_interrupter.StopTimer();

            // ToList finishes the server query on the calling thread before the dispatcher is
            // entered, so the UI thread only copies items.
            var search_result = Model.SearchServerUsers(ServerUserSearch).ToList();

            // Invoke blocks until the rebuild is done on the UI thread, because
            // ObservableCollection changes must be made there.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UserCollection.Clear();
                for (int i = 0; i < search_result.Count; i++)
                {
                    var user = search_result[i];
                    // Results are de-duplicated by user Id; results with Ids 5, 7 and 5 produce
                    // two entries, 5 and 7.
                    if (UserCollection.All(ex => ex.User.Id != user.User.Id))
                        UserCollection.Add(user);
                }
            });
        }

        /// <summary>
        /// Ищет абстрактный отдел
        /// </summary>
        private async Task DepartmentSearchAsync()
        {
            department_search_interrupter.StopTimer();

            await Task.Delay(1);

            // A blank or whitespace search shows every department; otherwise a department stays
            // visible if either its Description or its Name contains the text, ignoring case.
            if (!string.IsNullOrWhiteSpace(SearchInDepartment))
            {
                foreach (var department in DepartmentsCollection)
                    department.IsVisible = department.Department.Description.ToLower().Contains(SearchInDepartment.ToLower()) ||
                                           department.Department.Name.ToLower().Contains(SearchInDepartment.ToLower());
            }
            else
            {
                foreach (var department in DepartmentsCollection)
                    department.IsVisible = true;
            }
        }

        private async Task GetDepartmentsAsync()
        {
            // Departments are fetched before the collection is cleared, so the list keeps its old
            // items while the request is pending.
            var departments = await LANROTOGeneral.Instace.GetDepartmentsAsync();

            DepartmentsCollection.Clear();
            foreach (var common_department in departments)
                DepartmentsCollection.Add(new DepartmentEx(common_department));

            // Head records are fetched after the departments are rebuilt, because each record is
            // matched against DepartmentsCollection. A null result leaves the departments loaded
            // but without heads.
            var department_users = await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.GetAllUserFromDepartmentHeadGroupAsync());

            if (department_users is null)
                return;

            foreach (var department_head in department_users)
            {
                // SingleOrDefault expects at most one department per Id. A head whose department
                // is absent from the list is skipped.
                var department_ex = DepartmentsCollection.SingleOrDefault(dep => dep.Department.Id == department_head.CommonDepartment.Id);
                // The Id check stops the same head from being attached to one department twice.
                if (department_ex != null && department_ex.DepartmentHead.All(user => user.Id != department_head.CommonUser.Id))
                {
                    department_ex.DepartmentHead.Add(department_head.CommonUser);
                }
            }
        }

        private async Task AddUserAsDepartmentBossAsync(UserEx user)
        {
            var ans = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Сделать пользователя \"{user.User.FullNameLong}\" начальником отдела \"{SelectedDepartment.Department.Description}\"?");
            if (ans is null or false)
                return;

            // Only the server is changed here; UserCollection and the department's DepartmentHead
            // list are not modified by this method.
            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.AddUserToDepartmentHeadGroupAsync(user.User.Id, SelectedDepartment.Department.Id));
        }

        private async Task RemoveUserAsDepartmentBossAsync(UserEx user)
        {
            var ans = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Убрать пользователя \"{user.User.FullNameLong}\" как начальника отдела \"{SelectedDepartment.Department.Description}\"?");
            if (ans is null or false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.DeleteUserFromDepartmentHeadGroupAsync(user.User.Id, SelectedDepartment.Department.Id));

            // The user is dropped from the displayed list by Id after the awaited server call.
            if (UserCollection.Any(ex => ex.User.Id == user.User.Id))
                UserCollection.Remove(user);
        }

        private async Task DepartmentBossSelectedTabChangedAsync(TabItem tab)
        {
            // Reselecting the tab whose header text already matches does nothing, so the reset
            // below runs only on a real tab change.
            if (tab is null || (DepartmentBossCurrentTab != null && DepartmentBossCurrentTab.Header.ToString() == tab.Header.ToString()))
                return;

            DepartmentBossCurrentTab = tab;

            // Every list, filter and the selection are reset before reloading, so no data from the
            // previous tab carries over.
            UserCollection.Clear();

            DepartmentsCollection.Clear();
            SearchInDepartment = string.Empty;
            ServerUserSearch = string.Empty;
            SearchInUser = string.Empty;
            SelectedDepartment = null;
            await GetDepartmentsAsync();
        }

        private void DepartmentBossSelectionChanged()
        {
            // On the "Назначение прав" tab, or before any tab is known, selection changes leave
            // UserCollection untouched.
            if (DepartmentBossCurrentTab is null ||
                DepartmentBossCurrentTab.Header.Equals("Назначение прав"))
            {
                return;
            }

            UserCollection.Clear();

            if (SelectedDepartment is null)
                return;

            // A new UserEx is made for each head of the selected department; clearing first
            // ensures only that department's heads are shown.
            foreach (var department_boss in SelectedDepartment.DepartmentHead)
                UserCollection.Add(new UserEx(department_boss));
        }

        /// <summary>
        /// Calls DepartmentSearchAsync when its dispatcher timer fires; RunDepartmentSearch hands
        /// the task to GeneralClass.ForgetSafely.
        /// </summary>
        private readonly ITimerActionInterrupter department_search_interrupter;
        private void RunDepartmentSearch() => GeneralClass.ForgetSafely(DepartmentSearchAsync());
        private readonly ITimerActionInterrupter user_search_interrupter;
        private void RunUserSearch() => GeneralClass.ForgetSafely(UserSearchAsync());

        /// <summary>
        /// Calls SearchServerUsers directly when its thread timer fires.
        /// </summary>
        private readonly ITimerActionInterrupter server_user_search_interrupter;

        /// <summary>
        /// Both checks depend only on SelectedDepartment, so the user passed in has no effect on
        /// whether a command is enabled.
        /// </summary>
        private bool CanAddAsDepartmentHead(UserEx e) => SelectedDepartment != null;
        private bool CanRemoveAsDepartmentHead(UserEx e) => SelectedDepartment != null;

        private DepartmentEx selected_department;
        private TabItem department_boss_current_tab;
        private string search_in_department;
        private string search_in_user;
        private string server_user_search;
    }
}
