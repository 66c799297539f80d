/*
 * Manages the moderator group in the same way as the letter-manager screen. It loads the current
 * moderators, then grants or revokes the right after a confirmation dialog. The two inherited
 * collections are updated locally rather than reloaded. Here the group query returns full user
 * objects, so no per-user lookup is needed.
 */
using System.Linq;
using System.Threading.Tasks;
using Prism.Mvvm;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions.CommonTypes.GeneralType;

namespace ClientControlPanel.ViewModels.SectionsContent
{
	public class SetModeratorViewModel: TwoUserCollectionsSectionBase
	{
		public IAsyncCommand<UserEx> AddModeratorCommand { get; }

		public IAsyncCommand<UserEx> RemoveModeratorCommand { get; }

		public SetModeratorViewModel()
		{
			AddModeratorCommand = new AsyncCommand<UserEx>(AddModeratorAsync);
			RemoveModeratorCommand = new AsyncCommand<UserEx>(RemoveModeratorAsync);
		}

		internal override async Task InitializeAsync() => await GetCurrentModeratorsAsync();

		private async Task GetCurrentModeratorsAsync()
		{
			WithRightsUserCollection.Clear();

			// The query is wrapped in the exception handler. A null result leaves the list empty
			// because it was cleared just before.
			var moderators = await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.GetAllUserFromModeratorGroupAsync());

			if(moderators == null)
				return;

			foreach (CommonUser user in moderators)
			{
				WithRightsUserCollection.Add(new UserEx(user));
			}
		}

		private async Task AddModeratorAsync(UserEx user)
		{
			var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Выдать права модератора для пользователя \"{user.User.FullNameLong}\"?");

			if (!confirmation.HasValue || !confirmation.Value)
				return;

			await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.AddUserToModeratorGroupAsync(user.User.Id));

			// The add step checks by Id, so a user already listed is not added twice.
			if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
			{
				WithRightsUserCollection.Add(user); 
			}

			if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
			{
				WithoutRightsUserCollection.Remove(user);
			}
		}

		private async Task RemoveModeratorAsync(UserEx user)
		{
			var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Забрать права модератора у пользователя \"{user.User.FullNameLong}\"?");

			if (!confirmation.HasValue || !confirmation.Value)
				return;

			await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.DeleteUserFromModeratorGroupAsync(user.User.Id));


			if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
			{
				WithRightsUserCollection.Remove(user);
			}

			// The user is re-added to the without-rights list only when a non-blank
			// ServerUserSearch matches their FullNameLong, ignoring case, so the list still
			// reflects the current search.
			if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id) 
			    && !string.IsNullOrWhiteSpace(ServerUserSearch) 
			    && user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
			{
				WithoutRightsUserCollection.Add(user); 
			}
		}
	}
}
