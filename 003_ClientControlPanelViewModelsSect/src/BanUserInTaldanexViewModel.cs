/*
 * Lists the users who are blocked in the system and lets an administrator block or unblock one,
 * each after a Yes/No confirmation dialog. InitializeAsync loads the blocked users from the server
 * into WithRightsUserCollection, which on this screen is the blocked list. The two commands send
 * the change to the server and then move the user between that list and
 * WithoutRightsUserCollection, a second list declared in the base class.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Extensions.CommonTypes.GeneralType;
using ClientLogic;
using ClientLogic.PublicLogic;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class BanUserInTaldanexViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> BanUserCommand { get; }
        public IAsyncCommand<UserEx> UnBanUserCommand { get; }

        public BanUserInTaldanexViewModel() : base()
        {
            BanUserCommand = new AsyncCommand<UserEx>(BanUserAsync);
            UnBanUserCommand = new AsyncCommand<UserEx>(UnBanUserAsync);
        }

        internal override async Task InitializeAsync()
        {
            await GetBannedUsersAsync();
        }

        /// <summary>
        /// A null result from the server leaves the current list untouched. Any other result,
        /// including an empty array, replaces the whole list.
        /// </summary>
        private async Task GetBannedUsersAsync()
        {
            CommonUser[] banned_users = await Model.admin_control_panel_logic.GetAllBlockedUsersAsync(new CancellationToken());

            if (banned_users is null)
                return;

            WithRightsUserCollection.Clear();

            foreach (CommonUser user in banned_users)
                WithRightsUserCollection.Add(new UserEx(user));
        }

        private async Task UnBanUserAsync(UserEx user)
        {
            bool? dialog_result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Разблокировать пользователя \"" + user.User.FullNameLong + "\" в системе СДП?",
                new CancellationToken(), "Внимание", "Да", "Нет", true);

            // Both a null result and false cancel the action, so no server call is made.
            if (!dialog_result.HasValue || !dialog_result.Value)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.UnblockUserAsync(user.User.Id, new CancellationToken()));

            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
                WithRightsUserCollection.Remove(user);

            // The user goes back into the second list only if that list does not already hold
            // them, the search text is not blank, and their full name contains it ignoring case.
            // Example: with the search text "ив", a user named "Иванов" is added, because both
            // strings lowercase to contain "ив".
            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id) && !string.IsNullOrWhiteSpace(ServerUserSearch) && user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
                WithoutRightsUserCollection.Add(user);
        }

        private async Task BanUserAsync(UserEx user)
        {
            bool? dialog_result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Заблокировать пользователя \"" + user.User.FullNameLong + "\" в системе СДП?",
                new CancellationToken(), "Внимание", "Да", "Нет", true);

            if (!dialog_result.HasValue || !dialog_result.Value)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.BlockedUsersAsync(user.User.Id, new CancellationToken()));

            // The Id checks stop duplicates: a user already in the blocked list is not added a
            // second time.
            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
                WithRightsUserCollection.Add(user);

            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
                WithoutRightsUserCollection.Remove(user);
        }
    }
}
