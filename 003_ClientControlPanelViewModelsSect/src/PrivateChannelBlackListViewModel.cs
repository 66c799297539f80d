/*
 * Lets an administrator edit per-user private-chat blacklists: each owner in ChatOwnerCollection
 * carries a PrivateChatBlackList of users who may not message them. Switching tabs clears every
 * list and search box, and only the unblock tab reloads owners from the server. Four delayed
 * searches run through timer interrupters. Two filter local lists by toggling IsVisible on the
 * dispatcher, and two query the server on a pool thread and marshal the results back. Adding and
 * removing ask for confirmation, call the server, and then patch the selected owner's list and the
 * candidate list in place.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientDialogControl;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions;
using Extensions.CommonTypes;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class PrivateChannelBlackListViewModel : SectionContentBase
    {
        #region Parameters

        /// <summary>
        /// The last tab handled by BlackListSelectedTabChangedAsync, compared by header text so
        /// that repeat selections are ignored.
        /// </summary>
        private TabItem black_list_current_tab;

        private string search_in_owners;
        private string search_in_blocked;
        private string server_user_search;

        /// <summary>
        /// The owner whose blacklist is being edited; adding, removing and both blocked-user
        /// searches work against it.
        /// </summary>
        private UserEx selected_chat_owner;

        private string blocked_server_user_search;

        /// <summary>
        /// There is one interrupter per search box. Each search command only starts or restarts its
        /// interrupter, and the interrupter's callback does the actual work. All four are disposed
        /// in Dispose.
        /// </summary>
        private readonly ITimerActionInterrupter owner_interrupter;
        private readonly ITimerActionInterrupter blocked_interrupter;
        private readonly ITimerActionInterrupter server_owner_interrupter;
        private readonly ITimerActionInterrupter server_blocked_interrupter;
        #endregion

        #region Properties
        public UserEx SelectedChatOwner
        {
            get => selected_chat_owner;
            set
            {
                if (Equals(value, selected_chat_owner)) return;

                selected_chat_owner = value;

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<UserEx> ChatOwnerCollection { get; set; }

        /// <summary>
        /// Server search results that are candidates for blocking, minus anyone already in the
        /// selected owner's blacklist.
        /// </summary>
        public ObservableCollection<UserEx> UsersThatWillBeBlockedCollection { get; set; }
        public TabItem BlackListCurrentTab
        {
            get => black_list_current_tab;
            // Unlike the other setters, this one raises PropertyChanged even when the same tab is
            // assigned again.
            set 
            { 
                black_list_current_tab = value; 

                RaisePropertyChanged();
            }
        }

        public string SearchInOwners
        {
            get => search_in_owners;
            set
            {
                if (value == search_in_owners) return;

                search_in_owners = value;

                RaisePropertyChanged();
            }
        }

        public string SearchInBlocked
        {
            get => search_in_blocked;
            set
            {
                if (value == search_in_blocked) return;

                search_in_blocked = value;

                RaisePropertyChanged();
            }
        }

        public string ServerUserSearch
        {
            get => server_user_search;
            set
            {
                if (value == server_user_search) return;

                server_user_search = value;

                RaisePropertyChanged();
            }
        }

        public string BlockedServerUserSearch
        {
            get => blocked_server_user_search;
            set
            {
                if (value == blocked_server_user_search) return;

                blocked_server_user_search = value;

                RaisePropertyChanged();
            }
        }
        #endregion

        #region Commands
        public IAsyncCommand<UserEx> RemoveUserFromBlackListCommand { get; }
        public IAsyncCommand<UserEx> AddUserToBlackListCommand { get; }
        public IAsyncCommand<TabItem> BlackListSelectedTabChangedCommand { get; }
        public SyncCommand SearchOwnerCommand { get; }
        public SyncCommand SearchBlockedCommand { get; }
        public SyncCommand ServerSearchCommand { get; }
        public SyncCommand BlockedServerSearchCommand { get; }
        #endregion

        #region Constructor
        public PrivateChannelBlackListViewModel()
        {
            ChatOwnerCollection = new ObservableCollection<UserEx>();
            UsersThatWillBeBlockedCollection = new ObservableCollection<UserEx>();

            // Local filters run on the dispatcher; the server searches run on a pool thread and
            // hand their results to the dispatcher themselves.
            var interval = TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval);
            owner_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartSearchOwner, interval);
            blocked_interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(StartSearchBlocked, interval);
            server_owner_interrupter = TimerActionInterrupter.GetThreadTimerActionInterrupter(ServerSearchOwner, interval);
            server_blocked_interrupter = TimerActionInterrupter.GetThreadTimerActionInterrupter(ServerSearchBlocked, interval);

            SearchOwnerCommand = new SyncCommand(owner_interrupter.StartOrRestartTimer);
            SearchBlockedCommand = new SyncCommand(blocked_interrupter.StartOrRestartTimer);
            ServerSearchCommand = new SyncCommand(server_owner_interrupter.StartOrRestartTimer);
            BlockedServerSearchCommand = new SyncCommand(server_blocked_interrupter.StartOrRestartTimer);
            RemoveUserFromBlackListCommand = new AsyncCommand<UserEx>(RemoveUserFromBlackListAsync);
            AddUserToBlackListCommand = new AsyncCommand<UserEx>(AddUserToBlackListAsync);
            BlackListSelectedTabChangedCommand = new AsyncCommand<TabItem>(BlackListSelectedTabChangedAsync);
        }
        #endregion

        private void ServerSearchBlocked()
        {
            // Stops its own interrupter before working; the next run needs another call from
            // BlockedServerSearchCommand.
            server_blocked_interrupter.StopTimer(); 

            // The server query runs here on the timer's thread and is materialized into a list
            // before switching to the dispatcher, so only the collection updates occupy the UI
            // thread.
            var search_result = Model.SearchServerUsers(BlockedServerUserSearch).ToList();

            // Invoke is synchronous, so the method returns only after the collection has been
            // rebuilt.
            Application.Current.Dispatcher.Invoke(() =>
            {
                UsersThatWillBeBlockedCollection.Clear();

                for (var index = 0; index < search_result.Count; index++)
                {
                    var user = search_result[index];
                    UsersThatWillBeBlockedCollection.Add(user);
                }

                // With no owner selected, all results are kept. With one selected, anyone that
                // owner already blacklists is removed by Id. The loop walks a ToList copy because
                // removing from an ObservableCollection while enumerating it throws.
                if (SelectedChatOwner != null)
                {
                    foreach (var user_ex in UsersThatWillBeBlockedCollection.ToList())
                    {
                        if (SelectedChatOwner.PrivateChatBlackList.Any(ex => ex.User.Id == user_ex.User.Id))
                        {
                            UsersThatWillBeBlockedCollection.Remove(user_ex);
                        }
                    }
                }
            });
        }

        private void ServerSearchOwner()
        {
            server_owner_interrupter.StopTimer();

            var search_result = Model.SearchServerUsers(ServerUserSearch).ToList();

            Application.Current.Dispatcher.Invoke(() =>
            {
                ChatOwnerCollection.Clear();

                for (var index = 0; index < search_result.Count; index++)
                {
                    var user = search_result[index];

                    // Repeated Ids in the results are dropped and the first is kept: Ids 5, 7, 5
                    // give 5, 7.
                    if (ChatOwnerCollection.All(ex => ex.User.Id != user.User.Id))
                    {
                        ChatOwnerCollection.Add(user);
                    }
                }
            });
        }

        /// <summary>
        /// Filters the selected owner's blacklist in place by setting IsVisible, rather than
        /// rebuilding the collection.
        /// </summary>
        private async Task SearchBlocked()
        {
            blocked_interrupter.StopTimer();

            // Yields once, so the filtering runs as a continuation after the timer callback has
            // returned.
            await Task.Delay(1);

            if(SelectedChatOwner == null) 
                return;
            
            // Filtering starts at two characters: "a" shows everyone, while "an" keeps only names
            // containing "an", ignoring case.
            if (SearchInBlocked.Length > 1)
            {
                foreach (var user_ex in SelectedChatOwner.PrivateChatBlackList)
                {
                    user_ex.IsVisible = user_ex.User.FullNameLong.ToLower().Contains(SearchInBlocked.ToLower());
                }
            }
            else
            {
                foreach (var user_ex in SelectedChatOwner.PrivateChatBlackList)
                {
                    user_ex.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Applies the same two-character rule as SearchBlocked to ChatOwnerCollection, and needs
        /// no selected owner.
        /// </summary>
        private async Task SearchOwner()
        {
            owner_interrupter.StopTimer();

            await Task.Delay(1);

            if (SearchInOwners.Length > 1)
            {
                foreach (var user_ex in ChatOwnerCollection)
                {
                    user_ex.IsVisible = user_ex.User.FullNameLong.ToLower().Contains(SearchInOwners.ToLower());
                }
            }
            else
            {
                foreach (var user_ex in ChatOwnerCollection)
                {
                    user_ex.IsVisible = true;
                }
            }
        }

        /// <summary>
        /// Timer callbacks are synchronous, so the async searches are started and handed to
        /// ForgetSafely instead of being awaited.
        /// </summary>
        private void StartSearchOwner() => GeneralClass.ForgetSafely(SearchOwner());

        private void StartSearchBlocked() => GeneralClass.ForgetSafely(SearchBlocked());

        #region Initialize
        internal override async Task InitializeAsync()
            => await GetUserBlackListAsync();
        #endregion

        #region Handlers
        private async Task BlackListSelectedTabChangedAsync(TabItem item)
        {
            // Ignores a null item, and ignores reselecting the tab that is already current, judged
            // by header text.
            if(item == null || (BlackListCurrentTab != null && BlackListCurrentTab.Header.ToString() == item.Header.ToString())) 
                return;

            BlackListCurrentTab = item;

            // Every tab switch resets both lists and all four search strings.
            ChatOwnerCollection.Clear();
            UsersThatWillBeBlockedCollection.Clear();

            SearchInOwners = string.Empty;
            SearchInBlocked = string.Empty;

            ServerUserSearch = string.Empty;
            BlockedServerUserSearch = string.Empty;

            // Only the tab with this header reloads owners and their blacklists from the server.
            // On any other tab the lists stay empty until a server search fills them.
            if (string.Equals(item.Header.ToString(), "Разблокировать", StringComparison.CurrentCultureIgnoreCase))
            {
                await GetUserBlackListAsync();
            }
        }

        private async Task RemoveUserFromBlackListAsync(UserEx user)
        {
            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Убрать пользователя \"{user.User.FullNameLong}\" из чёрного списка у пользователя \"{SelectedChatOwner.User.FullNameLong}\" ?",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            // Null and false both cancel.
            if (result == null || !result.Value) 
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.DeleteUserFromBlackListAsync(user.User.Id, SelectedChatOwner.User.Id, CancellationToken.None));

            // The local list changes only after the server call returns; the Id check covers a
            // user the list no longer holds.
            if (SelectedChatOwner.PrivateChatBlackList.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
            {
                SelectedChatOwner.PrivateChatBlackList.Remove(user);
            }
        }

        private async Task AddUserToBlackListAsync(UserEx user)
        {
            // Adding needs an owner to block against, so with none selected only an info dialog is
            // shown.
            if (SelectedChatOwner == null)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    $"Нужно выберать пользователя которому \"{user.User.FullNameLong}\" больше не сможет отправлять сообщения",
                    CancellationToken.None, accept_button: "Ок", close_on_outside_click: true);

                return;
            }

            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Добавить пользователя \"{user.User.FullNameLong}\" в чёрный список у пользователя \"{SelectedChatOwner.User.FullNameLong}\" ?",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            if (result == null || !result.Value) 
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.AddUserToBlackListAsync(user.User.Id, SelectedChatOwner.User.Id, CancellationToken.None));

            // The user joins the owner's blacklist once and leaves the candidate list, keeping the
            // two disjoint just as ServerSearchBlocked does.
            if (SelectedChatOwner.PrivateChatBlackList.All(ex => ex.User.Id != user.User.Id))
            {
                SelectedChatOwner.PrivateChatBlackList.Add(user);
            }

            if (UsersThatWillBeBlockedCollection.Any(ex => ex.User.Id == user.User.Id))
            {
                UsersThatWillBeBlockedCollection.Remove(user);
            }
        }

        /// <summary>
        /// Builds the owner list from the server's blacklist entries: each entry's UserTo becomes
        /// an owner, and its UserFrom users fill that owner's PrivateChatBlackList.
        /// </summary>
        private async Task GetUserBlackListAsync()
        {
            ChatOwnerCollection.Clear();

            // A null reply leaves the owner list empty.
            var black_list = await ClientExceptionHandler.HandleMethodExceptions<BlackList[]>(Model.admin_control_panel_logic.GetBlackListAsync(CancellationToken.None));

            if (black_list == null)
                return;

            foreach (var entry in black_list)
            {
                // A later entry for an owner already added is skipped entirely, including its
                // UserFrom users. For example, entries A with {B} and then A with {C} give A with
                // only B.
                if(ChatOwnerCollection.Any(ex => ex.User.Id == entry.UserTo.Id)) 
                    continue;

                UserEx user_ex = new UserEx(entry.UserTo);

                foreach (var common_user in entry.UserFrom)
                {
                    user_ex.PrivateChatBlackList.Add(new UserEx(common_user));
                }

                ChatOwnerCollection.Add(user_ex);
            }
        }
        #endregion

        #region Dispose
        public override void Dispose()
        {
            // Each of the four interrupters is released before the base class's own disposal.
            owner_interrupter.Dispose();
            blocked_interrupter.Dispose();
            server_owner_interrupter.Dispose();
            server_blocked_interrupter.Dispose();

            base.Dispose();
        }

        #endregion
    }
}
