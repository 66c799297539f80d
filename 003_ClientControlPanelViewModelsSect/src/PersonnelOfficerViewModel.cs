/*
 * Manages membership of the personnel-officer group. InitializeAsync fills the base class's
 * WithRightsUserCollection with the group's current members from the admin logic. Granting and
 * revoking each ask for confirmation and call the server. Each then moves the user between
 * WithRightsUserCollection and WithoutRightsUserCollection, so both lists reflect the change
 * without a reload.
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
    public class PersonnelOfficerViewModel : TwoUserCollectionsSectionBase
    {
        #region Commands

        public IAsyncCommand<UserEx> SetUserAsPersonnelOfficerCommand { get; }

        public IAsyncCommand<UserEx> RemoveUserAsPersonnelOfficerCommand { get; }

        #endregion

        #region Constructor

        public PersonnelOfficerViewModel()
        {
            SetUserAsPersonnelOfficerCommand = new AsyncCommand<UserEx>(SetUserAsPersonnelOfficerAsync);
            RemoveUserAsPersonnelOfficerCommand = new AsyncCommand<UserEx>(RemoveUserAsPersonnelOfficerAsync);
        }

        #endregion

        #region Initialize

        internal override async Task InitializeAsync()
            => await GetAllPersonnelOfficerUsersAsync();

        #endregion

        private async Task GetAllPersonnelOfficerUsersAsync()
        {
            // The list is cleared first so that a repeated initialize does not duplicate entries;
            // a null reply leaves it empty.
            WithRightsUserCollection.Clear();

            var officers = await ClientExceptionHandler.HandleMethodExceptions<CommonUser[]>(Model.admin_control_panel_logic.GetAllUserFromPersonnelOfficerGroupAsync(CancellationToken.None));

            if (officers == null)
                return;

            // Unlike the login-counter list, members are added in the order the server returns
            // them, with no sorting.
            foreach (var user in officers)
            {
                WithRightsUserCollection.Add(new UserEx(user));
            }
        }

        private async Task SetUserAsPersonnelOfficerAsync(UserEx user)
        {
            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Выдать права кадровика для пользователя \"{user.User.FullNameLong}\"?",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            // Null and false both cancel before anything is sent.
            if (result == null || !result.Value) 
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.AddUserToPersonnelOfficerGroupAsync(user.User.Id, CancellationToken.None));

            // The Id checks keep each list free of duplicates, even if the same user is granted
            // twice.
            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
            {
                WithRightsUserCollection.Add(user);
            }

            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
            {
                WithoutRightsUserCollection.Remove(user);
            }
        }

        private async Task RemoveUserAsPersonnelOfficerAsync(UserEx user)
        {
            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Забрать права кадровика у пользователя \"{user.User.FullNameLong}\"?",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            if (result == null || !result.Value) 
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.DeleteUserFromPersonnelOfficerGroupAsync(user.User.Id, CancellationToken.None));

            // SingleOrDefault throws if two entries share this Id, so this step relies on the
            // grant path's duplicate check.
            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
            {
                WithRightsUserCollection.Remove(user);
            }

            // The user goes back into the without-rights list only if it is not already there and
            // its name matches the current non-blank server search, ignoring case. For example,
            // the search "iva" matches "Ivanov Ivan". With a blank search nothing is added.
            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id) &&
                !string.IsNullOrWhiteSpace(ServerUserSearch) &&
                user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
            {
                WithoutRightsUserCollection.Add(user);
            }
        }
    }
}
