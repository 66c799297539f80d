/*
 * Grants and revokes administrator rights while keeping two on-screen lists in step. The
 * with-rights list is filled from the server's administrator group on initialization. Each grant
 * or revoke asks for confirmation and runs the wrapped server call, then moves the user item from
 * one list to the other locally instead of reloading.
 */
namespace ClientControlPanel.ViewModels.SectionsContent
{
    using System.Linq;
    using System.Threading.Tasks;
    using BaseClasses;
    using ClientCommand;
    using ClientLogic;
    using ClientLogic.PublicLogic;
    using CommonItems;
    using Extensions.CommonTypes.GeneralType;
    using Model;

    public class SetAdminViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> SetAdminCommand { get; }
        public IAsyncCommand<UserEx> RemoveAdminCommand { get; }

        public SetAdminViewModel()
        {
            SetAdminCommand    = new AsyncCommand<UserEx>(SetAdminAsync);
            RemoveAdminCommand = new AsyncCommand<UserEx>(RemoveAdminAsync);
        }


        internal override async Task InitializeAsync()
        {
            await GetCurrentAdminsAsync();
        }

        private async Task SetAdminAsync(UserEx user)
        {
            bool? dialog_answer = await LANROTODialog.Instace.PrismDialogLogic
                                                 .ShowConfirmationBlackDialog($"Выдать права администратора для пользователя \"{user.User.FullNameLong}\"?");

            if (dialog_answer == null || dialog_answer == false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.SetAdminRightsAsync(user.User.Id));

            // The Id checks keep each user at most once per list; matching is by Id, while Remove
            // is given the passed item itself.
            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
            {
                WithRightsUserCollection.Add(user);
            }

            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
            {
                WithoutRightsUserCollection.Remove(user);
            }

        }

        private async Task RemoveAdminAsync(UserEx user)
        {
            bool? dialog_answer = await LANROTODialog.Instace.PrismDialogLogic
                                                 .ShowConfirmationBlackDialog($"Забрать права аминистратора у пользователя \"{user.User.FullNameLong}\"?");
            if (dialog_answer == null || dialog_answer == false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.DeleteUserFromAdministratorsGroupAsync(user.User.Id));

            // SingleOrDefault throws if two items share the Id, so this relies on the with-rights
            // list holding each Id only once.
            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
            {
                WithRightsUserCollection.Remove(user);
            }

            // A revoked user returns to the without-rights list only if it matches the current
            // server search, ignoring case. For example, the search "ivan" matches "Ivanov Ivan",
            // while a blank search adds nothing.
            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id)
                && !string.IsNullOrWhiteSpace(ServerUserSearch)
                && user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
            {
                WithoutRightsUserCollection.Add(user);
            }
        }

        private async Task GetCurrentAdminsAsync()
        {
            // Clearing first means that when the wrapped call returns null, the list is left empty
            // rather than stale.
            WithRightsUserCollection.Clear();
            var admins = await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.GetAllUserFromAdministratorsGroupAsync());
            if (admins == null)
            {
                return;
            }

            foreach (var user in admins)
            {
                // Each server user is wrapped in a fresh UserEx, so items from earlier loads are
                // not reused.
                WithRightsUserCollection.Add(new UserEx(user));
            }

        }
    }
}
