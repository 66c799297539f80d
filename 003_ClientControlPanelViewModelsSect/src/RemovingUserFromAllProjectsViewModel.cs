/*
 * Lets an administrator remove a user from all projects: the command asks for confirmation and,
 * only on a true answer, calls the admin logic with the user's Id.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientDialogControl;
using ClientLogic;
using ClientLogic.PublicLogic;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class RemovingUserFromAllProjectsViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> RemoveUserFromAllProjectsCommand { get; }

        public RemovingUserFromAllProjectsViewModel() => RemoveUserFromAllProjectsCommand = new AsyncCommand<UserEx>(RemoveUserFromAllProjectsAsync);

        private async Task RemoveUserFromAllProjectsAsync(UserEx user)
        {
            var result = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Удалить пользователя \"{user.User.FullNameLong}\" из всех проектов",
                CancellationToken.None, cancel_button: "Нет", close_on_outside_click: true);

            // Unlike the sibling sections, no user collection is changed after the call, and a
            // null or false answer does nothing at all.
            if (result != null && result.Value)
            {
                await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.DeleteUserFromAllProjectsAsync(user.User.Id, CancellationToken.None));
            }
        }
    }
}
