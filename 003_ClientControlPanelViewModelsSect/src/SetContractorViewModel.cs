/*
 * Grants and revokes contractor rights using the two-list pattern. The with-rights list is filled
 * from the server's contractor group on initialization. Each grant or revoke asks for
 * confirmation, runs the wrapped server call and then moves the user item between the lists
 * locally. Granting also sends the contractor details entered on the user item.
 */
namespace ClientControlPanel.ViewModels.SectionsContent
{
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using BaseClasses;
    using ClientCommand;
    using ClientExtensions.Helpers;
    using ClientLogic;
    using ClientLogic.PublicLogic;
    using CommonItems;
    using Extensions.CommonTypes.GeneralType;
    using Model;

    public class SetContractorViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> CreateContractorCommand { get; }
        public IAsyncCommand<UserEx> RemoveContractorCommand { get; }

        public SetContractorViewModel()
        {
            CreateContractorCommand = new AsyncCommand<UserEx>(CreateContractorAsync);
            RemoveContractorCommand = new AsyncCommand<UserEx>(RemoveContractorAsync);
        }

        internal override async Task InitializeAsync()
        {
            await GetCurrentContractorsAsync();
        }

        private async Task GetCurrentContractorsAsync()
        {
            // The list is cleared before loading, so a null result from the wrapped call leaves it
            // empty.
            WithRightsUserCollection.Clear();
            var contractors = await ClientExceptionHandler.HandleMethodExceptions(
                                 admin_control_panel_logic.GetAllUserFromContractorsGroupAsync());
            if (contractors == null)
            {
                return;
            }

            foreach (var user in contractors)
            {
                WithRightsUserCollection.Add(new UserEx(user));
            }
        }

        private async Task CreateContractorAsync(UserEx user)
        {
            bool? dialog_answer = await LANROTODialog.Instace.PrismDialogLogic
                                                 .ShowConfirmationBlackDialog($"Выдать права подрядчика для пользователя \"{user.User.FullNameLong}\"?");
            // Both a closed dialog (null) and a no answer cancel the grant.
            if (dialog_answer == null || dialog_answer == false)
                return;

            // The call passes CancellationToken.None, so it cannot be cancelled from here. It also
            // sends the contractor name, description, license end date and users amount, the last
            // converted with ToInt.
            await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic
                .CreateContractorAsync(CancellationToken.None, user.User.Id, user.ContractorName, user.ContractorDescription, user.ContractorLicenseEndDate
                , user.ContractorUsersAmount.ToInt()));

            // Adding is skipped when an item with this Id is already listed, so repeated grants do
            // not duplicate rows.
            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
            {
                WithRightsUserCollection.Add(user);
            }

            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
            {
                WithoutRightsUserCollection.Remove(user);
            }
        }

        private async Task RemoveContractorAsync(UserEx user)
        {
            bool? dialog_answer = await LANROTODialog.Instace.PrismDialogLogic
                                                 .ShowConfirmationBlackDialog($"Забрать права подрядчика у пользователя \"{user.User.FullNameLong}\"?");
            if (dialog_answer == null || dialog_answer == false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(
                      admin_control_panel_logic.DeleteUserFromContractorsGroupAsync(user.User.Id));

            // SingleOrDefault throws when more than one item shares the Id; the add path's All
            // check keeps that count at one.
            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
            {
                WithRightsUserCollection.Remove(user);
            }

            // The user goes back to the without-rights list only if it is not already there, the
            // server search is non-blank, and its full name contains the search text, ignoring
            // case.
            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id)
                && !string.IsNullOrWhiteSpace(ServerUserSearch)
                && user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
            {
                WithoutRightsUserCollection.Add(user);
            }
        }
    }
}
