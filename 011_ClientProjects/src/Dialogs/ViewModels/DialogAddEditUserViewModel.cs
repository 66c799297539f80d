/*
 * Manages which users belong to a project, using two lists: current members and users who can be
 * added. Loading fills both lists from the project's logic, leaves the project creators out of
 * each, and records the ids of the loaded members. Adding and removing move a ProjectUser between
 * the lists and set its CanBeDeleted and awaiting-confirmation flags. The search commands hide
 * non-matching entries through IsVisible instead of removing them. CanAccept compares the member
 * list with the recorded ids and the flags, and accepting sends the members plus the creators with
 * a call chosen by project status.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientLogic.PublicLogic;
using ClientProjects.CommonItems;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;

namespace ClientProjects.Dialogs.ViewModels
{
	public class DialogAddEditUserViewModel : PrismDialogBase
	{
		public DialogAddEditUserViewModel()
		{
			DesiredSizePercentage = new System.Tuple<double, double>(60, 80);

			AvailableUsers = new ObservableCollection<ProjectUser>();
			ProjectUsers = new ObservableCollection<ProjectUser>();

			SearchProjectUserCommand = new AsyncCommand(async o => await SearchInProjectUsersAsync());
			SearchAvailableUserCommand = new AsyncCommand(async o => await SearchInAvailableUsersAsync());

			AddToProjectCommand = new SyncCommand<int>(AddToProject);
			RemoveFromProjectCommand = new SyncCommand<int>(RemoveFromProject);

			AcceptAsyncCommand = new AsyncCommand(async o => await SetUsersToProjectAsync(), o => CanAccept());
		}

		/// <summary>
		/// Holds the ids of members loaded by GetUsersAsync, creators excluded; CanAccept compares
		/// the current member count with this list.
		/// </summary>
		private List<int> project_users_id = new();

		private bool is_loading;
		private string window_name;
		private string search_in_project;
		private ProjectElement project;
		private string search_in_available;

		public ProjectElement Project { get => project; set => SetProperty(ref project, value); }
		public string WindowName { get => window_name; set => SetProperty(ref window_name, value); }
		public bool IsLoading { get => is_loading; private set => SetProperty(ref is_loading, value); }
		public ObservableCollection<ProjectUser> ProjectUsers { get; private set; }
		public ObservableCollection<ProjectUser> AvailableUsers { get; private set; }
		public string SearchInProject { get => search_in_project; set => SetProperty(ref search_in_project, value); }
		public string SearchInAvailable { get => search_in_available; set => SetProperty(ref search_in_available, value); }

		public SyncCommand<int> AddToProjectCommand { get; }
		public SyncCommand<int> RemoveFromProjectCommand { get; }
		public IAsyncCommand SearchProjectUserCommand { get; }
		public IAsyncCommand SearchAvailableUserCommand { get; }

		/// <summary>
		/// Поиск по пользователям проекта
		/// </summary>
		private async Task SearchInProjectUsersAsync()
		{
			await Task.Delay(1);    //Необходимо, чтобы поиск по коллекции работал и отображал прям на ходу же, а не только после завершения всего процесса пользователем

			if (!string.IsNullOrWhiteSpace(SearchInProject))
			{
				for (int i = 0; i < ProjectUsers.Count; i++)
				{
					ProjectUser project_user = ProjectUsers[i];
					// A match is a case-insensitive substring of FullNameLong; items stay in the
					// collection and only their visibility changes, so clearing the search text
					// shows every user again.
					if (project_user.User.FullNameLong.ToLower().Contains(SearchInProject.ToLower()))
					{
						project_user.IsVisible = true;
					}
					else
					{
						project_user.IsVisible = false;
					}
				}
			}
			else
			{
				for (int i = 0; i < ProjectUsers.Count; i++)
				{
					ProjectUsers[i].IsVisible = true;
				}
			}
		}
		/// <summary>
		/// Filters AvailableUsers by SearchInAvailable using the same case-insensitive substring
		/// match and visibility rules as the member search.
		/// </summary>
		private async Task SearchInAvailableUsersAsync()
		{
			await Task.Delay(1);    //Необходимо, чтобы поиск по коллекции работал и отображал прям на ходу же, а не только после завершения всего процесса пользователем

			if (!string.IsNullOrWhiteSpace(SearchInAvailable))
			{
				for (int i = 0; i < AvailableUsers.Count; i++)
				{
					ProjectUser project_user = AvailableUsers[i];
					if (project_user.User.FullNameLong.ToLower().Contains(SearchInAvailable.ToLower()))
					{
						project_user.IsVisible = true;
					}
					else
					{
						project_user.IsVisible = false;
					}
				}
			}
			else
			{
				for (int i = 0; i < AvailableUsers.Count; i++)
				{
					AvailableUsers[i].IsVisible = true;
				}
			}
		}

		private void RemoveFromProject(int user_id)
		{
			// A removed user goes back to the available list with both flags cleared, so a user
			// added in this session and then removed again no longer counts as a pending change.
			ProjectUser project_user = ProjectUsers.SingleOrDefault(user => user.User.Id == user_id);
			if (project_user is null) { return; }
			project_user.CanBeDeleted = false;
			project_user.SetAwaitingConfirmation(false);
			_ = ProjectUsers.Remove(project_user);

			AvailableUsers.Add(project_user);
		}
		private void AddToProject(int user_id)
		{
			// An added user is marked as awaiting confirmation, which CanAccept treats as a change
			// even when the member count equals the loaded one.
			ProjectUser project_user = AvailableUsers.FirstOrDefault(user => user.User.Id == user_id);
			if (project_user is null) { return; }
			project_user.CanBeDeleted = true;
			project_user.SetAwaitingConfirmation(true);
			_ = AvailableUsers.Remove(project_user);

			ProjectUsers.Add(project_user);
		}

		private async Task GetUsersAsync()
		{
			// IsLoading keeps CanAccept false until both lists are rebuilt.
			IsLoading = true;
			CommonUser[] current_users = await ClientExceptionHandler.HandleMethodExceptions(Project.project_info_logic.GetProjectUsersAsync(CancellationToken.None));
			CommonUser[] potential_users = await ClientExceptionHandler.HandleMethodExceptions(Project.project_info_logic.GetMyUsersAsync(CancellationToken.None));

			// The lists are cleared only after both requests have returned, so the earlier
			// contents stay in place while loading.
			ProjectUsers.Clear();
			AvailableUsers.Clear();
			project_users_id.Clear();

			foreach (CommonUser common_user in current_users)
			{
				// Creators are never listed, so they cannot be removed here;
				// SetUsersToProjectAsync adds them back to the submitted ids.
				if (Project.Project.CreatorsIds.Any(id => id == common_user.Id)) { continue; }

				project_users_id.Add(common_user.Id);

				ProjectUsers.Add(new ProjectUser(common_user) { CanBeDeleted = true });
			}

			foreach (CommonUser common_user in potential_users)
			{
				// A user is offered as available only if they are neither a current member nor a
				// creator.
				if (!current_users.Any(user => user.Id == common_user.Id) && !Project.Project.CreatorsIds.Any(id => id == common_user.Id))
				{
					AvailableUsers.Add(new ProjectUser(common_user) { CanBeDeleted = false });
				}
			}

			IsLoading = false;
		}

		private async Task SetUsersToProjectAsync()
		{
			// Union also drops duplicates: members 5 and 7 with creator 1 send 5, 7, 1.
			int[] users_id = ProjectUsers.Select(user => user.User.Id).Union(Project.Project.CreatorsIds).ToArray();

			// In-progress projects use SetUsersToProjectAsync and not-started ones
			// ManageEditMemberAsync; CanAccept allows accepting only for these two statuses.
			if (Project.Project.ProjectStatus.ProjectStatus == ProjectStatuses.InProgrss)
			{ await ClientExceptionHandler.HandleMethodExceptions(Project.project_info_logic.SetUsersToProjectAsync(users_id, CancellationToken.None)); }

			if (Project.Project.ProjectStatus.ProjectStatus == ProjectStatuses.NoStarted)
			{ await ClientExceptionHandler.HandleMethodExceptions(Project.project_info_logic.ManageEditMemberAsync(users_id, CancellationToken.None)); }

			Accept();
		}

		public async Task UpdateAsync()
		{
			await GetUsersAsync();
		}

		protected override bool CanAccept()
		{
			// Accepting is blocked while loading, and for projects that are neither not started
			// nor in progress.
			if (IsLoading || (Project != null && Project.Project.ProjectStatus.ProjectStatus != ProjectStatuses.NoStarted && Project.Project.ProjectStatus.ProjectStatus != ProjectStatuses.InProgrss)) { return false; }

			//Если кол-во изменилось
			if (ProjectUsers.Count != project_users_id.Count) { return true; }

			//Если один из элементов был удален или добавлен
			if (ProjectUsers.Any(u => u.AwaitingConfirmation)) { return true; }

			// Reached when the count matches and nothing awaits confirmation, for example after
			// adding a user and removing the same user again.
			return false;
		}
		protected override void InitializeContent()
		{
			// The ProjectElement comes from the dialog parameters under "Object1", and loading
			// starts without being awaited.
			Project = Parameters.GetValue<ProjectElement>("Object1");
			Title = $"Выбор участников проекта \"{Project.Project.ShortName}\"";
			WindowName = $"Выбор участников проекта \"{Project.Project.ShortName}\"";

			GeneralClass.ForgetSafely(GetUsersAsync());
		}
	}
}
