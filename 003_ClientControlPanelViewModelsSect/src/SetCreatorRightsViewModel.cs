/*
 * Manages which users may create projects by keeping two user lists in step with the server.
 * InitializeAsync fills WithRightsUserCollection with the users the server reports as project
 * creators. The set and remove commands each ask for confirmation, send the change to the server,
 * and then move the user between WithRightsUserCollection and WithoutRightsUserCollection. Both
 * collections and ServerUserSearch come from TwoUserCollectionsSectionBase and are shared by all
 * three methods.
 */
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Model;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using System.Linq;
using System.Threading.Tasks;

namespace ClientControlPanel.ViewModels.SectionsContent
{
    public class SetCreatorRightsViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> SetUserAsProjectCreatorCommand { get; }

        public IAsyncCommand<UserEx> RemoveUserAsProjectCreatorCommand { get; }

        public SetCreatorRightsViewModel()
        {
            SetUserAsProjectCreatorCommand = new AsyncCommand<UserEx>(SetUserAsProjectCreatorAsync);
            RemoveUserAsProjectCreatorCommand = new AsyncCommand<UserEx>(RemoveUserAsProjectCreatorAsync);
        }

        internal override async Task InitializeAsync()
        {
            await GetProjectCreatorsAsync();
        }

        private async Task SetUserAsProjectCreatorAsync(UserEx user)
        {
            var ans = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Выдать пользователю \"{user.User.FullNameLong}\" права на создание проектов?");
            // The dialog returns a nullable bool; only an explicit true goes on, and both null and
            // false end the command without touching the server.
            if (ans is null or false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.SetCreateProjectRightsAsync(user.User.Id));

            // The lists change only after the server call has been awaited; the Id checks keep the
            // user from being listed twice in WithRightsUserCollection.
            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
                WithRightsUserCollection.Add(user);
            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
                WithoutRightsUserCollection.Remove(user);
        }

        private async Task RemoveUserAsProjectCreatorAsync(UserEx user)
        {
            var ans = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Снять с пользователя \"{user.User.FullNameLong}\" права на создание проектов?");
            if (ans is null or false)
                return;

            await ClientExceptionHandler.HandleMethodExceptions(Model.admin_control_panel_logic.DeleteCreateProjectRightsAsync(user.User.Id));

            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
                WithRightsUserCollection.Remove(user);

            // The user returns to the without-rights list only if it is absent there and an active
            // server search matches the full name, compared in lower case. For example, search
            // "iva" and name "Ivanov Ivan" add the user, while an empty or whitespace search adds
            // nothing.
            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id) &&
                !string.IsNullOrWhiteSpace(ServerUserSearch) &&
                user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
                WithoutRightsUserCollection.Add(user);
        }

        private async Task GetProjectCreatorsAsync()
        {
            // The list is cleared before the fetch, so a null result leaves it empty rather than
            // showing the previous contents.
            WithRightsUserCollection.Clear();

            var users_with_project_creators_rights = await ClientExceptionHandler
                .HandleMethodExceptions(Model.admin_control_panel_logic.GetAllCreateProjectRightsAsync());

            if (users_with_project_creators_rights is null)
                return;

            foreach (var user in users_with_project_creators_rights)
                WithRightsUserCollection.Add(new UserEx(user));
        }
    }
}
