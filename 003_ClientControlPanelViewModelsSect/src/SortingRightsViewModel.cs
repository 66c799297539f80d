/*
 * Manages which users may cancel sorting. On initialization it loads the members of the
 * cancel-sorter group into WithRightsUserCollection. Each grant or revoke command first asks for
 * confirmation in a dialog, then calls the server. It then moves the user between the inherited
 * with-rights and without-rights lists by user Id, so the screen reflects the change without a
 * reload.
 */
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientControlPanel.Model;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using System;
using System.Linq;
using System.Threading.Tasks;
using ClientCommand;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using ClientUserControls.ViewModels.Dialog.Applications;
using Extensions.Enums.BackEnd;

namespace ClientControlPanel.ViewModels.SectionsContent
{
  public class SortingRightsViewModel : TwoUserCollectionsSectionBase
  {
    public IAsyncCommand<UserEx> SetUserSortingCancelingRightsCommand { get; }
    public IAsyncCommand<UserEx> RemoveUserSortingCancelingRightsCommand { get; }
    
    public SortingRightsViewModel()
    {
      SetUserSortingCancelingRightsCommand = new AsyncCommand<UserEx>(SetUserSortingCancelingRightsAsync);
      RemoveUserSortingCancelingRightsCommand = new AsyncCommand<UserEx>(RemoveUserSortingCancelingRightsAsync);
    }
	 
    //SideMethod
    
    internal override async Task InitializeAsync()
    {
      await GetUsersWithSortingCancelingRightsAsync();
    }
	
    //AsyncMethod	 

    private async Task GetUsersWithSortingCancelingRightsAsync()
    {
      // Clears first, so a repeated initialization replaces the list instead of appending to it; a
      // null result leaves the list empty.
      WithRightsUserCollection.Clear();
      CommonUser[] users = await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.GetAllUserFromCancelSorterGroupAsync());
      if (users == null)
        return;
      foreach (CommonUser user in users)
      {
        WithRightsUserCollection.Add(new UserEx(user));
      }
    }
		
    private async Task SetUserSortingCancelingRightsAsync(UserEx user)
    {
      bool? dialogResult = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
        $"Выдать права на отмену сортировки для пользователя \"{user.User.FullNameLong}\"?");

      if (dialogResult != true)
        return;

      await ClientExceptionHandler
        .HandleMethodExceptions(admin_control_panel_logic.AddUserToCancelSorterGroupAsync(user.User.Id));

      // Membership is checked by User.Id rather than by reference, so a user already shown through
      // another UserEx instance is not added twice.
      if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
        WithRightsUserCollection.Add(user);

      // The Id check only guards the call; Remove itself uses the collection's own equality on the
      // passed UserEx.
      if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
        WithoutRightsUserCollection.Remove(user);
    }

    private async Task RemoveUserSortingCancelingRightsAsync(UserEx user)
    {
      bool? dialogResult =
        await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
          $"Забрать права на отмену сортировки у пользователя \"{user.User.FullNameLong}\"?");

      if (dialogResult != true)
        return;

      await ClientExceptionHandler
        .HandleMethodExceptions(admin_control_panel_logic.DeleteUserFromCancelSorterGroupAsync(user.User.Id));

      if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
        WithRightsUserCollection.Remove(user);
      // The revoked user goes back into the without-rights list only when a search text is set and
      // the long name contains it, ignoring case. For example, search "bc" matches "Abc Def", but
      // an empty search adds nothing.
      if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id ) && !string.IsNullOrWhiteSpace(ServerUserSearch)
       && user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
        WithoutRightsUserCollection.Add(user);
    }
  }
}
