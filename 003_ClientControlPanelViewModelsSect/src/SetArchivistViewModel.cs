/*
 * Manages archivist group membership with the same two-list pattern as the administrator section,
 * but without confirmation dialogs. The with-rights list is loaded from the server's archivist
 * group. Each add or remove runs the wrapped server call and then moves the user item between the
 * lists locally.
 */
namespace ClientControlPanel.ViewModels.SectionsContent
{
    using System.Linq;
    using System.Threading.Tasks;
    using BaseClasses;
    using ClientCommand;
    using ClientLogic.PublicLogic;
    using CommonItems;
    using Extensions.CommonTypes.GeneralType;
    using Model;

    public class SetArchivistViewModel : TwoUserCollectionsSectionBase
    {
        public IAsyncCommand<UserEx> RemoveArchivistCommand { get; }

        public IAsyncCommand<UserEx> SetArchivistCommand { get; }

        public SetArchivistViewModel()
        {
            SetArchivistCommand = new AsyncCommand<UserEx>(SetArchivistAsync);
            RemoveArchivistCommand = new AsyncCommand<UserEx>(RemoveArchivistAsync);
        }


        internal override async Task InitializeAsync()
        {
            await GetCurrentArchivistsAsync();
        }

        private async Task GetCurrentArchivistsAsync()
        {
            // The list is cleared before the call, so a null result leaves it empty.
            WithRightsUserCollection.Clear();
            var archivists = await ClientExceptionHandler.HandleMethodExceptions(
                                 admin_control_panel_logic.GetAllUserFromArchivistGroupAsync());
            if (archivists == null)
            {
                return;
            }

            foreach (var user in archivists)
            {
                WithRightsUserCollection.Add(new UserEx(user));
            }
        }

        private async Task SetArchivistAsync(UserEx user)
        {
            // There is no confirmation step here; the call runs as soon as the command executes,
            // and the lists are adjusted once it completes.
            await ClientExceptionHandler.HandleMethodExceptions(
                admin_control_panel_logic.AddUserToArchivistGroupAsync(user.User.Id));

            if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
            {
                WithRightsUserCollection.Add(user);
            }

            if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
            {
                WithoutRightsUserCollection.Remove(user);
            }
        }

        private async Task RemoveArchivistAsync(UserEx user)
        {
            await ClientExceptionHandler.HandleMethodExceptions(
                      admin_control_panel_logic.DeleteUserFromArchivistGroupAsync(user.User.Id));

            // SingleOrDefault requires the Id to appear at most once in the list, which the add
            // path keeps by checking All first.
            if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
            {
                WithRightsUserCollection.Remove(user);
            }

            // The user is re-added to the without-rights list only when the server search is
            // non-blank and the lowercased full name contains the lowercased search text.
            if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id)
                && !string.IsNullOrWhiteSpace(ServerUserSearch)
                && user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
            {
                WithoutRightsUserCollection.Add(user);
            }
        }
    }
}
