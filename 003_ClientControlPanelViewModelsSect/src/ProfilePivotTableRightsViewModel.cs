/*
 * Manages membership of the group allowed to view the profile pivot table. InitializeAsync clears
 * WithRightsUserCollection and refills it with the group's members from the admin logic. Granting
 * and revoking each confirm with a dialog and call the server. Each then moves the user between
 * the with-rights and without-rights collections inherited from the base class, so the view
 * updates without another fetch.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientDialogControl;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class ProfilePivotTableRightsViewModel : TwoUserCollectionsSectionBase
    {
        #region Commands

        public IAsyncCommand<UserEx> SetUserProfilePivotTableRightsCommand { get; }

        public IAsyncCommand<UserEx> RemoveUserProfilePivotTableRightsCommand { get; }

        #endregion

        #region Constructor

        public ProfilePivotTableRightsViewModel()
        {
            SetUserProfilePivotTableRightsCommand = new AsyncCommand<UserEx>(SetUserProfilePivotTableRightsAsync);
            RemoveUserProfilePivotTableRightsCommand = new AsyncCommand<UserEx>(RemoveUserProfilePivotTableRightsAsync);
        }
        #endregion

        #region Initialize

        internal override async Task InitializeAsync()
            => await GetUserWithProfilePivotTableRightsAsync();

        #endregion

        private async Task GetUserWithProfilePivotTableRightsAsync()
        {
            // Cleared before the fetch, so a reply of null leaves the list empty instead of stale.
            WithRightsUserCollection.Clear();

            var users = await ClientExceptionHandler.HandleMethodExceptions<CommonUser[]>(Model.admin_control_panel_logic.GetAllUserFromProfilePivotTableUserGroupAsync(CancellationToken.None));

            if (users == null)
                return;

            // Members are kept in server order, with no sorting.
            foreach (var user in users)
            {
                WithRightsUserCollection.Add(new UserEx(user));
            }
        }

        private async Task SetUserProfilePivotTableRightsAsync(UserEx user)
        {
            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Выдать права на просмотр сводной таблицы для пользователя \"{user.User.FullNameLong}\"?",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            // Only an explicit true answer goes on to the server call.
            if (result == null || !result.Value) 
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.AddUserToProfilePivotTableUserGroupAsync(user.User.Id, CancellationToken.None));

            // The Id comparison keeps the with-rights list free of duplicates, and the user is
            // then removed from the without-rights list so it does not appear in both.
            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
            {
                WithRightsUserCollection.Add(user);
            }

            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
            {
                WithoutRightsUserCollection.Remove(user);
            }
        }

        private async Task RemoveUserProfilePivotTableRightsAsync(UserEx user)
        {
            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Забрать права на просмотр сводной таблицы у пользователя \"{user.User.FullNameLong}\"?",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            if (result == null || !result.Value) 
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.DeleteUserFromProfilePivotTableUserGroupAsync(user.User.Id, CancellationToken.None));

            // SingleOrDefault throws when two entries share an Id, so this depends on the grant
            // path never adding one twice.
            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
            {
                WithRightsUserCollection.Remove(user);
            }

            // The user reappears among users without rights only if not already listed and if its
            // name contains the non-blank server search, ignoring case. For example, "PET" matches
            // "Petrov Ivan". With an empty search the user is not added back.
            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id) &&
                !string.IsNullOrWhiteSpace(ServerUserSearch) &&
                user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
            {
                WithoutRightsUserCollection.Add(user);
            }
        }
    }
}
