/*
 * Lists users whose email is still unconfirmed, lets the administrator confirm them one at a time,
 * and filters the list with a debounced search. InitializeAsync loads the list into
 * WithRightsUserCollection, and confirming a user calls the server and then removes that entry.
 * Each search command restarts a dispatcher timer, and the filter runs only once the interval
 * passes with no further restart. Dispose releases the timer before the base cleanup.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientDialogControl.ViewModels;
using ClientExtensions.Helpers.Timers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;
using Prism.Ioc;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class ConfirmEmailViewModel : TwoUserCollectionsSectionBase
    {
        /// <summary>
        /// This is set only after a load that returned a result, based on whether any users were
        /// added.
        /// </summary>
        private bool have_confirm_email_users = false;
        public bool HaveConfirmEmailUsers { get => have_confirm_email_users; set => SetProperty(ref have_confirm_email_users, value); }

        public IAsyncCommand<UserEx> ConfirmEmailCommand { get; }
        public SyncCommand SearchUserOrEmailCommand { get; }

        private readonly ITimerActionInterrupter interrupter;

        public ConfirmEmailViewModel()
        {
            ConfirmEmailCommand = new AsyncCommand<UserEx>(ConfirmEmailAsync);
            // The discard starts the search task without awaiting it, because the timer callback
            // is synchronous.
            interrupter = TimerActionInterrupter.GetDispatcherTimerActionInterrupter(() => _ = SearchUserOrEmailAsync(), TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval));
            SearchUserOrEmailCommand = new SyncCommand(interrupter.StartOrRestartTimer);
        }

        private async Task SearchUserOrEmailAsync()
        {
            if (interrupter is null)
                return;
            // Stopping the timer keeps it from firing the same search again on the next interval.
            interrupter.StopTimer();
            await Task.Delay(1);

            // A search of one character or less shows every user. Name matching ignores case but
            // email matching does not, so "iv" matches the name "Ivanov", while an email
            // containing "Iv" is matched only by "Iv".
            if (SearchUser.Length > 1)
                foreach (UserEx user_ex in WithRightsUserCollection)
                    user_ex.IsVisible = user_ex.User.FullNameLong.ToLower().Contains(SearchUser.ToLower()) ||
                        !string.IsNullOrWhiteSpace(user_ex.User.Email) && user_ex.User.Email.Contains(SearchUser);
            else
                foreach (UserEx user_ex in WithRightsUserCollection)
                    user_ex.IsVisible = true;
        }

        internal override async Task InitializeAsync()
        {
            await GetUsersWhoNeedEmailConfirmationAsync();
        }

        private async Task ConfirmEmailAsync(UserEx user)
        {
            bool? dialog_result = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Подтвердить почту для пользователя \"{user.User.FullNameLong}\"?", CancellationToken.None);

            if (dialog_result is null || dialog_result == false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions<CommonUser>(Model.admin_control_panel_logic.ConfirmMailAsync(user.User.Id, CancellationToken.None));
            // The entry is removed once the awaited call returns, with no further dialog.
            WithRightsUserCollection.Remove(user);
        }

        private async Task GetUsersWhoNeedEmailConfirmationAsync()
        {
            WithRightsUserCollection.Clear();

            CommonUser[] users_unconfirmed_mail = await ClientExceptionHandler.HandleMethodExceptions<CommonUser[]>(
                Model.admin_control_panel_logic.GetUsersWithUnconfirmedMailAsync(CancellationToken.None));

            // A null result leaves the list empty and HaveConfirmEmailUsers unchanged.
            if (users_unconfirmed_mail is null)
                return;

            foreach (CommonUser common_user in users_unconfirmed_mail)
                WithRightsUserCollection.Add(new UserEx(common_user));

            HaveConfirmEmailUsers = WithRightsUserCollection.Count > 0;
        }

        public override void Dispose()
        {
            interrupter.Dispose();
            base.Dispose();
        }
    }
}
