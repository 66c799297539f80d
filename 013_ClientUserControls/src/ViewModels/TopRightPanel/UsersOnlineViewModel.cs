/*
 * Keeps the list of users shown in the top-right panel, holding either the online users or the
 * results of a name search. The online list is loaded at construction and then kept current by
 * connect, disconnect and status events from the general info logic. Typing triggers a search
 * debounced by a 500 ms timer, and a blank search text restores the online list. A saved setting
 * decides whether users of the "бот" department are shown, and changing it adds or removes them in
 * place.
 */
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using System;
using ClientCommand;
using ClientLogic;
using ClientUserControls.Helpers;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettings;
using Extensions.LocalSettingsModels;
using Prism.Mvvm;
using System.Collections.Generic;
using System.Linq;
using Humanizer;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    public class UsersOnlineViewModel : BindableBase
    {
        #region Fields

        /// <summary>
        /// Obtained once from the factory and kept for the view model's lifetime: its three events
        /// are subscribed in the constructor, and its methods are called on every reload and
        /// search.
        /// </summary>
        private readonly IGeneralInfoLogic general_info_logic;
        private int users_count;
        private bool is_searching;
        private string searching_state_message;
        private string search_text;
        /// <summary>
        /// Debounces searching. Each StartOrRestartTimer call restarts the 500 ms wait, so
        /// SearchUsers runs once, 500 ms after the last call.
        /// </summary>
        private readonly ITimerActionInterrupter interrupter;
        private SettingsPanelLocalSettings settings_panel_local_settings;

        #endregion

        #region Properties

        /// <summary>
        /// Users holds what the view displays, sorted by department and surname after a full load
        /// or search. OnlineUsers holds the online users from the server and is the source of
        /// UsersCount in most paths.
        /// </summary>
        public ObservableCollection<UserDefault> Users { get; private set; }

        public ObservableCollection<CommonUser> OnlineUsers { get; set; }

        public int UsersCount
        {
            get => users_count;
            set => SetProperty(ref users_count, value);
        }

        public bool IsSearching
        {
            get => is_searching;
            set => SetProperty(ref is_searching, value);
        }

        public string SearchingStateMessage
        {
            get => searching_state_message;
            set => SetProperty(ref searching_state_message, value);
        }

        /// <summary>
        ///Строка поиска по сотрудникам
        /// </summary>
        public string SearchText
        {
            get => search_text;
            set => SetProperty(ref search_text, value);
        }
        #endregion

        /// <summary>
        /// Mirrors SettingsPanelLocalSettings.BotVisibilityInChat. Every load and search reads it
        /// to decide whether to drop bot users.
        /// </summary>
        private bool ShowBotsInList { get; set; }


        #region Commands

        public SyncCommand StartSearch { get; }

        #endregion

        public UsersOnlineViewModel()
        {
            Users = new ObservableCollection<UserDefault>();
            OnlineUsers = new ObservableCollection<CommonUser>();

            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(
                async () => await SearchUsers(),
                TimeSpan.FromMilliseconds(500));

            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

            // The command only restarts the debounce timer; the search itself happens when the
            // timer fires.
            StartSearch = new SyncCommand(() => interrupter.StartOrRestartTimer());

            // Subscribed before the initial load starts, so users who connect during the load are
            // also applied. A later full reload clears and refills both lists anyway.
            general_info_logic.OnUserConnected += GeneralInfo_OnUserConnected;
            general_info_logic.OnUserDisconnected += GeneralInfo_OnUserDisconnected;
            general_info_logic.OnUserStatusChanged += GeneralInfoLogicOnUserStatusChanged;

            settings_panel_local_settings =
                LANROTOGeneral.Instace.LocalSettingsLogic.GetState<SettingsPanelLocalSettings>(
                    typeof(SettingsPanelLocalSettings));
            // Bots are shown as the saved setting says, and follow its later changes.
            ShowBotsInList = settings_panel_local_settings.BotVisibilityInChat;
            LANROTOGeneral.Instace.LocalSettingsLogic.SettingsChanged += LocalSettingsLogic_SettingsChanged;

            // The first load runs without awaiting; until it finishes, both collections are empty
            // and UsersCount is 0.
            GeneralClass.ForgetSafely(GetOnlineUsersAsync());
        }

        /// <summary>
        /// Declared async void to fit the event signature. SettingsChanged passes the changed
        /// settings type, and only SettingsPanelLocalSettings, matched by type name, rereads the
        /// bot flag and updates the list.
        /// </summary>
        private async void LocalSettingsLogic_SettingsChanged(object sender, Type e)
        {
            if (e.Name.Equals(nameof(SettingsPanelLocalSettings)))
            {
                settings_panel_local_settings =
                    LANROTOGeneral.Instace.LocalSettingsLogic.GetState<SettingsPanelLocalSettings>(
                        typeof(SettingsPanelLocalSettings));
                ShowBotsInList = settings_panel_local_settings.BotVisibilityInChat;
                await UpdateBots();
            }
        }

        #region Methods

        private void GeneralInfo_OnUserConnected(object sender, CommonEventArgs<CommonUser> e)
        {
            // A user already in Users is replaced at the same index by a fresh UserDefault built
            // from the event data. This keeps the list order and refreshes the shown fields, and
            // OnlineUsers and UsersCount stay unchanged.
            UserDefault user = Users.FirstOrDefault((UserDefault user) => user.User.Id == e.UserObject.Id);

            /*  если пользователь с заданным ID уже есть в коллекции, тогда удаляем его из этой коллекции,
                а затем добавляем обновленное значение пользователя */
            if (user != null)
            {
                int index = Users.IndexOf(user);
                Users.Remove(user);
                Users.Insert(index, new UserDefault(e.UserObject));
            }
            else
            {
                // A new user is added to Users only if no search is active or the full name
                // contains SearchText, with both lowercased. For search "iva", a user "Ivanov
                // Petr" matches. New entries are appended, not sorted.
                if (IsSearching)
                {
                    if (e.UserObject.FullNameLong.ToLower().Contains(SearchText.ToLower()))
                    {
                        Users.Add(new UserDefault(e.UserObject));
                    }
                }
                else
                {
                    Users.Add(new UserDefault(e.UserObject));
                }

                // OnlineUsers gains the user only when no entry with the same Id exists, so a
                // repeated connect event does not inflate UsersCount.
                CommonUser online_user = OnlineUsers.FirstOrDefault(u => u.Id == e.UserObject.Id);
                if (online_user == null)
                {
                    OnlineUsers.Add(e.UserObject);
                }
                UsersCount = OnlineUsers.Count;
            }
        }
        /// <summary>
        ///Удаляет игрока из списка отображаемых пользователей
        /// </summary>
        private void GeneralInfo_OnUserDisconnected(object sender, CommonEventArgs<CommonUser> e)
        {
            UserDefault user = Users.FirstOrDefault((UserDefault u) => u.User.Id == e.UserObject.Id);

            if (user != null)
            {
                // Outside a search, the user leaves the displayed list. During a search, the entry
                // is replaced at its index by a fresh object, so the search result stays visible
                // after its user goes offline.
                if (!IsSearching)
                {
                    Users.Remove(user);
                }
                else
                {
                    int index = Users.IndexOf(user);
                    Users.Remove(user);
                    Users.Insert(index,new UserDefault(e.UserObject));
                }
            }

            // OnlineUsers is updated separately from Users, and UsersCount is recomputed even when
            // the user was not found.
            var online_user = OnlineUsers.FirstOrDefault(u => u.Id == e.UserObject.Id);
            if (online_user != null)
            {
                OnlineUsers.Remove(online_user);
            }
            UsersCount = OnlineUsers.Count;
        }

        private void GeneralInfoLogicOnUserStatusChanged(object sender, CommonEventArgs<int,bool> e)
        {
            // Here UserObject is the user Id and UserObject2 the idle flag. The matching entry is
            // updated in place, and users not in Users are ignored.
            UserDefault user = Users.FirstOrDefault(u => u.User.Id == e.UserObject);

            if (user != null)
            {
                user.IsIdle = e.UserObject2;
            }
        }

        private async Task UpdateBots()
        {
            // Showing bots fetches the online list again and appends, at the end of Users, each
            // bot whose Id is not already there. UsersCount then becomes the server's full online
            // count, bots included.
            if (ShowBotsInList)
            {
                var users = (await general_info_logic.GetOnlineUsersAsync(default)).ToList();
                // A user counts as a bot when it has a department whose name equals "бот",
                // ignoring case; users without a department are never bots.
                var bots = users.Where(user => user.CommonDepartment != null &&
                                               user.CommonDepartment.Name.Equals("бот", StringComparison
                                                   .InvariantCultureIgnoreCase)).Select(u => u).ToList();
                foreach (var bot in bots)
                {
                    if (Users.All(user => user.User.Id != bot.Id))
                    {
                        Users.Add(bot.ToUserDefault());
                    }
                }
                UsersCount = users.Count;
            }
            else
            {
                // Hiding bots removes them from Users and sets UsersCount to the remaining Users
                // count. The list of bots is built first with ToList, so Users is not changed
                // while it is being enumerated.
                List<UserDefault> bots = Users.Where(user => user.User.CommonDepartment != null &&
                                                             user.User.CommonDepartment.Name.Equals("бот",
                                                                 StringComparison.InvariantCultureIgnoreCase)).Select(
                    u => u).ToList();
                foreach (var bot in bots)
                {
                    Users.Remove(bot);
                }
                UsersCount = Users.Count;
            }
        }

        private async Task SearchUsers()
        {
            // Returns without searching when the interrupter field is not assigned.
            if (interrupter == null)
            {
                return;
            }

            // Stopping the timer keeps it from firing again until StartSearch restarts it.
            interrupter.StopTimer();

            // Empty or whitespace-only text ends search mode and reloads the online list instead
            // of calling the server search.
            if (!string.IsNullOrWhiteSpace(SearchText))
            {
                IsSearching = true;
                SearchingStateMessage = string.Empty;
                var common_users = (await general_info_logic.SearchUsersAsync(SearchText)).ToUserDefault().ToList();
                if (!ShowBotsInList)
                {
                    List<UserDefault> bots = common_users.Where(user => user.User.CommonDepartment != null &&
                                                                        user.User.CommonDepartment.Name.Equals("бот",
                                                                            StringComparison
                                                                                .InvariantCultureIgnoreCase)).Select(
                        u => u).ToList();
                    foreach (var bot in bots)
                    {
                        common_users.Remove(bot);
                    }
                }

                // The not-found message appears only when nothing is left after bot filtering, for
                // example when the only match is a hidden bot.
                SearchingStateMessage = common_users.Count == 0 ? "Пользователи не найдены" : string.Empty;
                Users.Clear();
                // Users is rebuilt from the results, sorted by DepartmentComparer and then by
                // surname. OnlineUsers and UsersCount are left as they were.
                Users.AddRange(common_users
                    .OrderBy(x => x.User.CommonDepartment, new DepartmentComparer())
                    .ThenBy(x => x.User.Surname));
            }
            else
            {
                IsSearching = false;
                SearchingStateMessage = string.Empty;
                await GetOnlineUsersAsync();
            }
        }

        private async Task GetOnlineUsersAsync()
        {
            var online_users = (await general_info_logic.GetOnlineUsersAsync(default)).ToList();
            if (!ShowBotsInList)
            {
                List<CommonUser> bots = online_users.Where(user => user.CommonDepartment != null &&
                                                                   user.CommonDepartment.Name.Equals("бот",
                                                                       StringComparison
                                                                           .InvariantCultureIgnoreCase)).Select(
                    u => u).ToList();
                foreach (var bot in bots)
                {
                    online_users.Remove(bot);
                }
            }

            // Both collections are cleared and refilled from the same filtered list, so after a
            // full load they hold the same people and UsersCount matches them.
            OnlineUsers.Clear();
            OnlineUsers.AddRange(online_users);
            UsersCount = OnlineUsers.Count;

            var users = online_users.ToUserDefault().ToList();

            Users.Clear();
            Users.AddRange(users
                .OrderBy(x => x.User.CommonDepartment, new DepartmentComparer())
                .ThenBy(x => x.User.Surname));
        }

        /// <summary>
        /// Orders departments by name using ordinal comparison that ignores case, and puts users
        /// without a department last. For example, Compare(Sales, null) returns -1, Compare(null,
        /// Sales) returns 1, and two nulls compare equal.
        /// </summary>
        private sealed class DepartmentComparer : IComparer<CommonDepartment>
        {
            public int Compare(CommonDepartment dep1, CommonDepartment dep2)
            {
                if (dep1 == null && dep2 == null)
                {
                    return 0;
                }

                if (dep2 == null)
                {
                    return -1;
                }

                if (dep1 == null)
                {
                    return 1;
                }

                return string.Compare(dep1.Name, dep2.Name, StringComparison.OrdinalIgnoreCase);
            }
        }
        #endregion
    }
}
