/*
 * Grants and revokes customer rights, mirroring each server change in two local user lists.
 * InitializeAsync loads the current customer group into WithRightsUserCollection. The set and
 * remove commands confirm with the user, call the server, and then move the user between
 * WithRightsUserCollection and WithoutRightsUserCollection. The collections and ServerUserSearch
 * are inherited from TwoUserCollectionsSectionBase.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Model;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;
using System.Linq;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class SetCustomerViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> SetCustomerCommand { get; }

        public IAsyncCommand<UserEx> RemoveCustomerCommand { get; }

        public SetCustomerViewModel()
        {
            SetCustomerCommand = new AsyncCommand<UserEx>(SetCustomerAsync);
            RemoveCustomerCommand = new AsyncCommand<UserEx>(RemoveCustomerAsync);
        }

        internal override async Task InitializeAsync()
        {
            await GetCurrentCustomersAsync();
        }

        private async Task SetCustomerAsync(UserEx user)
        {
            var ans = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Выдать права заказчика для пользователя \"{user.User.FullNameLong}\"?");
            // Only a true answer proceeds; a null or false answer cancels before any server call.
            if (ans is null or false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.SetCustomerAsync(user.User.Id));

            // Local lists are updated after the awaited server call, and the Id comparisons
            // prevent duplicate entries.
            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
                WithRightsUserCollection.Add(user);
            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
                WithoutRightsUserCollection.Remove(user);
        }

        private async Task RemoveCustomerAsync(UserEx user)
        {
            var ans = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Забрать права заказчика у пользователя \"{user.User.FullNameLong}\"?");
            if (ans is null or false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.DeleteUserFromCustomerGroupAsync(user.User.Id));

            // The user is re-added to the without-rights list only if a non-blank ServerUserSearch
            // occurs in the full name, ignoring case, so it appears there only when it fits the
            // current server search results.
            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
                WithRightsUserCollection.Remove(user);

            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id) &&
                !string.IsNullOrWhiteSpace(ServerUserSearch) &&
                user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
                WithoutRightsUserCollection.Add(user);
        }

        private async Task GetCurrentCustomersAsync()
        {
            // Clearing first means a null server result leaves the customer list empty.
            WithRightsUserCollection.Clear();

            var customers = await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.GetAllUserFromCustomerGroupAsync());
            if (customers is null)
                return;

            foreach (var user in customers)
                WithRightsUserCollection.Add(new UserEx(user));
        }
    }
}
