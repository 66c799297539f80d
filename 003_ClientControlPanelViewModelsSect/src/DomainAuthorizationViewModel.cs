/*
 * Lists users bound to a domain account and lets the administrator unbind one after confirmation.
 * InitializeAsync loads these users into WithRightsUserCollection. After an unbind, the matching
 * entry is removed if it is still in the list.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class DomainAuthorizationViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> UnbindDomainCommand { get; }

        public DomainAuthorizationViewModel()
        {
            UnbindDomainCommand = new AsyncCommand<UserEx>(UnbindDomainAsync);
        }

        internal override async Task InitializeAsync()
        {
            await GetUsersWithDomainAuthorization();
        }

        private async Task UnbindDomainAsync(UserEx user)
        {
            bool? dialog_result = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Отвязать доменную авторизацию для пользователя \"{user.User.FullNameLong}\"?", CancellationToken.None);

            if (dialog_result is true)
            {
                await ClientExceptionHandler.HandleMethodExceptions(
                    Model.admin_control_panel_logic.UnbindDomainAccountAsync(user.User.Id, CancellationToken.None));
                // если пользователь с авторизованным доменом входил в систему с другого устройства,то виртуальная машина закроется сразу после отвязывания домена,
                // следовательно удалять ее таким образом нельзя
                if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
                    WithRightsUserCollection.Remove(user);
            }
        }

        private async Task GetUsersWithDomainAuthorization()
        {
            WithRightsUserCollection.Clear();

            CommonUser[] users_with_domain = await ClientExceptionHandler.HandleMethodExceptions<CommonUser[]>(
                Model.admin_control_panel_logic.GetUsersWithDomainAccountAsync(CancellationToken.None));

            // A null result leaves the list empty after the Clear above.
            if (users_with_domain is null)
                return;

            foreach (CommonUser common_user in users_with_domain)
                WithRightsUserCollection.Add(new UserEx(common_user));
        }
    }
}
