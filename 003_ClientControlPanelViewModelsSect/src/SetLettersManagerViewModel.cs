/*
 * Manages membership of the letter-manager group. WithRightsUserCollection is loaded with the
 * group's members. The add and remove commands change membership on the server after confirmation,
 * then move the UserEx between WithRightsUserCollection and WithoutRightsUserCollection locally
 * instead of reloading. The two collections and ServerUserSearch are inherited from
 * TwoUserCollectionsSectionBase.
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
	public class SetLettersManagerViewModel: TwoUserCollectionsSectionBase
	{
		public IAsyncCommand<UserEx> AddUserAsLetterManagerCommand { get; }

		public IAsyncCommand<UserEx> RemoveUserAsLetterManagerCommand { get; }

		public SetLettersManagerViewModel()
		{
			AddUserAsLetterManagerCommand = new AsyncCommand<UserEx>(AddUserAsLetterManagerAsync);
			RemoveUserAsLetterManagerCommand = new AsyncCommand<UserEx>(RemoveUserAsLetterManagerAsync);
		}

		internal override async Task InitializeAsync() => await GetLettersManagersAsync();

		/// <summary>
		/// The group returns user ids, so each member costs a separate GetUserByIdAsync call. The
		/// members are added in the order the ids arrive.
		/// </summary>
		private async Task GetLettersManagersAsync()
		{
			WithRightsUserCollection.Clear();

			var managers = await admin_control_panel_logic.GetAllUserFromLetterManagersGroupAsync();

			foreach (var user_id in managers)
			{
				var user = await general_info_logic.GetUserByIdAsync(user_id);
				var user_ex = new UserEx(user);

				WithRightsUserCollection.Add(user_ex);
			}
		}

		private async Task AddUserAsLetterManagerAsync(UserEx user)
		{
			var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Выдать права менеджера писем для пользователя \"{user.User.FullNameLong}\"?");

			if (!confirmation.HasValue || !confirmation.Value)
				return;

			await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.AddUserToLetterManagersGroupAsync(user.User.Id));

			// Adds the user only if no entry with the same Id exists, so repeated grants do not
			// duplicate rows.
			if (WithRightsUserCollection.All(ex => ex.User.Id != user.User.Id))
			{
				WithRightsUserCollection.Add(user);
			}

			if (WithoutRightsUserCollection.Any(ex => ex.User.Id == user.User.Id))
			{
				WithoutRightsUserCollection.Remove(user);
			}
		}

		private async Task RemoveUserAsLetterManagerAsync(UserEx user)
		{
			var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Забрать права менеджера писем у пользователя \"{user.User.FullNameLong}\"?");

			if (!confirmation.HasValue || !confirmation.Value)
				return;

			await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.DeleteUserFromLetterManagersGroupAsync(user.User.Id));

			if (WithRightsUserCollection.SingleOrDefault(ex => ex.User.Id == user.User.Id) != null)
			{
				WithRightsUserCollection.Remove(user);
			}

			// The user goes back to the without-rights list only if they are not already in it and
			// the current ServerUserSearch is non-blank and matches their FullNameLong, ignoring
			// case. This keeps the list consistent with the active search. With a blank search
			// nothing is added back.
			if (WithoutRightsUserCollection.All(ex => ex.User.Id != user.User.Id) 
			    && !string.IsNullOrWhiteSpace(ServerUserSearch) 
			    && user.User.FullNameLong.ToLower().Contains(ServerUserSearch.ToLower()))
			{
				WithoutRightsUserCollection.Add(user); 
			}
		}
	}
}
