using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientLogic;
using ClientLogic.PublicLogic;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    /// <summary>
    /// Lists the users with two-factor authentication and lets the admin turn it off for one.
    /// </summary>
    public class TwoFAuthenticationViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> Remove2FACommand { get; }

        public TwoFAuthenticationViewModel()
        {
            Remove2FACommand = new AsyncCommand<UserEx>(Remove2FAAsync);
        }

        internal override async Task InitializeAsync()
        {
            // The list is cleared before the request, so opening the section again never
            // duplicates rows.
            WithRightsUserCollection.Clear();
            var users = await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.GetUserWith2FAAsync(default));
            // A failed request gives null, which is treated as no users and leaves the list empty.
            foreach (var user in users ?? Enumerable.Empty<Extensions.CommonTypes.GeneralType.CommonUser>())
                WithRightsUserCollection.Add(new UserEx(user));
        }

        private async Task Remove2FAAsync(UserEx user)
        {
            bool? answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Отключить двухфакторную аутентификацию для пользователя \"{user.User.FullNameLong}\"?");
            if (answer != true)
                return;

            // Removed from the list only when the server confirms with the updated user.
            if (await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.Remove2FAAsync(user.User.Id, default)) != null)
                WithRightsUserCollection.Remove(user);
        }
    }
}
