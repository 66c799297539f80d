/*
 * Backs an admin screen that lists the projects the current profile may edit GIPs in, loads the
 * users of a chosen project, marks which of them are GIPs and lets the admin add, remove or
 * replace a GIP after a confirmation dialog. InitializeAsync loads only the projects. Users are
 * loaded when ProjectSelectionChangedCommand runs with a project. Each add, remove or replace
 * calls admin_control_panel_logic and then reloads the selected project's users, so every flag and
 * button visibility is rebuilt from the server. Two debounced text filters hide users and projects
 * by setting IsVisible rather than removing items.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using ClientCommand;
using ClientControlPanel.BaseClasses;
using ClientControlPanel.CommonItems;
using ClientExtensions.Helpers.Timers;
using ClientExtensions.Helpers.Timers.ActionInterrupters;
using ClientLogic;
using ClientLogic.PublicLogic;
using CoreLogicC;
using Extensions.CommonTypes.GeneralType;
using Prism.Mvvm;

namespace ClientControlPanel.ViewModels.SectionsContent
{
	public class SetGipInProjectViewModel: SectionContentBase
	{
		/// <summary>
		/// Filled by GetProjectsAsync. The search hides items through IsVisible, so the collection
		/// itself keeps every loaded project.
		/// </summary>
		public ObservableCollection<ProjectEx> ProjectsCollection { get; set; } = new ObservableCollection<ProjectEx>();

		/// <summary>
		/// Holds every user of the selected project, sorted by FullNameLong, with GIPs flagged
		/// IsGip. It shares its UserEx instances with SimpleUserCollection.
		/// </summary>
		public ObservableCollection<UserEx> AllUserCollection { get; set; } = new ObservableCollection<UserEx>();

		/// <summary>
		/// Holds the same UserEx instances minus the GIPs. These are the candidates offered as a
		/// replacement through SelectedSimpleUser.
		/// </summary>
		public ObservableCollection<UserEx> SimpleUserCollection { get; set; } = new ObservableCollection<UserEx>();

		public UserEx SelectedGip
		{
			get => selected_gip;
			set 
			{
				if (Equals(value, selected_gip))
					return;
				selected_gip = value;
				RaisePropertyChanged(nameof(SelectedGip));
			}
		}

		public UserEx SelectedUser
		{
			get => selected_user;
			set
			{
				if (Equals(value, selected_user))
					return;
				selected_user = value;
				RaisePropertyChanged(nameof(SelectedUser));
			}
		}

		public UserEx SelectedSimpleUser
		{
			get => selected_simple_user;
			set
			{
				if (Equals(value, selected_simple_user))
					return;
				selected_simple_user = value;
				RaisePropertyChanged(nameof(SelectedSimpleUser));
			}
		}

		/// <summary>
		/// Setting this does not load users; that is done by ProjectSelectionChangedCommand. The
		/// add, remove and replace actions dereference it, so a project must be selected before
		/// they run.
		/// </summary>
		public ProjectEx SelectedProject
		{
			get => selected_project;
			set
			{
				if(Equals(value, selected_project))
					return;
				selected_project = value;
				RaisePropertyChanged(nameof(SelectedProject));
			}
		}
		
		public SyncCommand SearchInProjectsCommand { get; }

		public string SearchInProjects
		{
			get => search_in_projects;
			set
			{
				if(value == search_in_projects)
					return;
				search_in_projects = value;
				RaisePropertyChanged(nameof(SearchInProjects));
			}
		}

		public SyncCommand SearchUserCommand { get; }

		public string SearchUser
		{
			get => search_user;
			set
			{
				if (value == search_user)
					return;
				search_user = value;
				RaisePropertyChanged(nameof(SearchUser));
			}
		}

		public bool CanUserAddOrReplace
		{
			get => can_user_add_or_replace;
			set
			{
				if(value == can_user_add_or_replace)
					return;
				can_user_add_or_replace = value;
				RaisePropertyChanged(nameof(CanUserAddOrReplace));
			}
		}

		public IAsyncCommand<UserEx> RemoveGipFromProjectCommand { get; }

		public IAsyncCommand<UserEx> AddGipInProjectCommand { get; }

		public IAsyncCommand<UserEx> ReplaceGipInProjectCommand { get; }

		public IAsyncCommand<ProjectEx> ProjectSelectionChangedCommand { get; }

		public SyncCommand<UserEx> OpenReplaseDetailsCommand { get; }

		internal override async Task InitializeAsync() => await GetProjectsAsync();

		private readonly ITimerActionInterrupter user_search_interrupter;

		private readonly ITimerActionInterrupter project_search_interrupter;

		/// <summary>
		/// Runs when the user-search timer fires. The timer is stopped first so it fires once per
		/// pause in typing. Filtering needs at least two characters: "a" shows everyone, while "ab"
		/// shows only users whose FullNameLong contains "ab" in any case.
		/// </summary>
		private async Task UserSearchAsync()
		{
			user_search_interrupter.StopTimer();

			await Task.Delay(1);

			if (SearchUser.Length > 1)
			{
				foreach (var user_ex in AllUserCollection)
				{
					user_ex.IsVisible = user_ex.User.FullNameLong.ToLower().Contains(SearchUser.ToLower());
				}
			}
			else
			{
				foreach (var user_ex in AllUserCollection)
				{
					user_ex.IsVisible = true;
				}
			}
		}

		/// <summary>
		/// Unlike the user search, any non-empty text filters here. A project stays visible if
		/// either ShortName or Name contains the text, ignoring case.
		/// </summary>
		private async Task ProjectSearchAsync()
		{
			project_search_interrupter.StopTimer();

			await Task.Delay(1);

			if (SearchInProjects.Length > 0)
			{
				foreach (var project in ProjectsCollection)
				{
					project.IsVisible = project.Project.ShortName.ToLower().Contains(SearchInProjects.ToLower())
					                    || project.Project.Name.ToLower().Contains(SearchInProjects.ToLower());
				}
			}
			else
			{
				foreach (var project in ProjectsCollection)
				{
					project.IsVisible = true;
				}
			}
		}

		/// <summary>
		/// A dialog result of null or false cancels. After the server call the whole user list is
		/// reloaded, and the replacement choice is cleared.
		/// </summary>
		private async Task RemoveGipFromProject(UserEx user)
		{
			var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Убрать ГИПа \"{user.User.FullNameLong}\" из проекта?");

			if(!confirmation.HasValue || !confirmation.Value)
				return;

			await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.DeleteProjectCreatorAsync(user.User.Id, SelectedProject.Project.Id));

			await GetProjectUsersAsync(SelectedProject);

			SelectedSimpleUser = null;
		}

		private async Task AddGipInProject(UserEx user)
		{
			var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Сделать пользователя \"{user.User.FullNameLong}\" ГИПом проекта \"{SelectedProject.Project.ShortName}\"?");

			if (!confirmation.HasValue || !confirmation.Value)
				return;

			await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.AddUserToProjectCreatorGroupAsync(user.User.Id, SelectedProject.Project.Id));

			await GetProjectUsersAsync(SelectedProject);

			SelectedSimpleUser = null;
		}

		/// <summary>
		/// The user argument is the current GIP. The new GIP is SelectedSimpleUser, which
		/// CanReplaceGipInProject requires to be non-null before the command can run.
		/// </summary>
		private async Task ReplaceGipInProject(UserEx user)
		{
			var confirmation = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Заменить ГИПа \"{user.User.FullNameLong}\" в проекте \"{SelectedProject.Project.ShortName}\" на ГИПа \"{SelectedSimpleUser.User.FullNameLong}\"?");

			if (!confirmation.HasValue || !confirmation.Value)
				return;

			await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.DeleteProjectCreatorWithReplacementAsync(user.User.Id, SelectedSimpleUser.User.Id, SelectedProject.Project.Id));

			await GetProjectUsersAsync(SelectedProject);

			SelectedSimpleUser = null;
		}

		/// <summary>
		/// Clears the list before fetching, so a repeated call does not duplicate projects. The
		/// query is made for MyProfile.Id.
		/// </summary>
		private async Task GetProjectsAsync()
		{
			ProjectsCollection.Clear();

			var projects = await admin_control_panel_logic.GetProjectsAvailableForUserToEditGipAsync(LANROTOGeneral.Instace.MyProfile.Id);

			foreach (var common_project in projects)
			{
				ProjectsCollection.Add(new ProjectEx(common_project));
			}
		}

		/// <summary>
		/// A null project returns at once, leaving the previous project's users on screen.
		/// </summary>
		private async Task GetProjectUsersAsync(ProjectEx project)
		{
			if(project == null)
				return;

			// The local right is checked first, and && short-circuits, so the server is asked only
			// when that right is present.
			project.CanUsingDeleteButton = CurrentUserRights.ServerUserAccess.DeleteProjectCreatorAsync && await admin_control_panel_logic.CanUsingDeleteProjectCreatorAsync(project.Project.Id);
			project.CanUsingReplaceButton = CurrentUserRights.ServerUserAccess.DeleteProjectCreatorWithReplacementAsync && await admin_control_panel_logic.CanUsingDeleteProjectCreatorWithReplacementAsync(project.Project.Id);

			var project_info_logic = CoreLogicFactory.Instance.GetProjectInfoLogicInterface(project.Project.Id);

			var project_users = await project_info_logic.GetProjectUsersAsync();

			// The logic object is used for this one query, then disposed.
			project_info_logic.Dispose();

			var common_users = project_users.OrderBy(user => user.FullNameLong).ToList();

			AllUserCollection.Clear();
			SimpleUserCollection.Clear();
			// Each UserEx goes into both collections as the same instance, so flags set later
			// through AllUserCollection are seen in SimpleUserCollection too.
			foreach (var common_user in common_users)
			{
				var user_ex = new UserEx(common_user);
				AllUserCollection.Add(user_ex);
				SimpleUserCollection.Add(user_ex);
			}

			var gip_users = await ClientExceptionHandler.HandleMethodExceptions(admin_control_panel_logic.GetAllProjectCreatorAsync(project.Project.Id));

			// If the GIP query yields null, no user is marked IsGip and the button flags keep the
			// defaults of the freshly created UserEx objects.
			if(gip_users == null)
				return;

			foreach (var user in gip_users)
			{
				// SingleOrDefault expects at most one entry per Id and throws if there are
				// duplicates.
				var gip_in_project = AllUserCollection.SingleOrDefault(ex => ex.User.Id == user.Id);

				if (gip_in_project != null)
					gip_in_project.IsGip = true;

				var simple_user = SimpleUserCollection.SingleOrDefault(ex => ex.User.Id == user.Id);

				if (simple_user != null)
					SimpleUserCollection.Remove(simple_user);
			}

			foreach (var user_ex in AllUserCollection)
			{
				// This reduces to: not a GIP, and (the current profile is a GIP, or replace is
				// allowed, or delete is allowed). For example, with no rights and a profile that
				// is not a GIP, the button is hidden for everyone.
				user_ex.IsAddGipButtonVisible = !user_ex.IsGip 
				                                && (!(!gip_users.Any(ex => ex.Id == LANROTOGeneral.Instace.MyProfile.Id) && !project.CanUsingReplaceButton) 
				                                    || project.CanUsingDeleteButton);

				// Replace is offered only on the sole GIP, either to that GIP themselves or when
				// replace is allowed.
				user_ex.IsReplaceGipButtonVisible = user_ex.IsGip && AllUserCollection.Count(ex => ex.IsGip) == 1
				                                      ? user_ex.User.Id == LANROTOGeneral.Instace.MyProfile.Id || project.CanUsingReplaceButton 
				                                      : false;

				// Delete is offered only when there is more than one GIP. With two GIPs both may
				// get delete and neither gets replace, so this button cannot leave a project
				// without a GIP.
				user_ex.IsDeleteGipButtonVisible = user_ex.IsGip && AllUserCollection.Count(ex => ex.IsGip) > 1
				                                     ? user_ex.User.Id == LANROTOGeneral.Instace.MyProfile.Id ||  project.CanUsingDeleteButton
				                                     : false;
			}
		}

		/// <summary>
		/// The argument is ignored. The check needs a chosen replacement and the local replace
		/// right.
		/// </summary>
		private bool CanReplaceGipInProject(UserEx user) =>
			SelectedSimpleUser != null && CurrentUserRights.ServerUserAccess.DeleteProjectCreatorWithReplacementAsync;

		/// <summary>
		/// Closes the details of every other user and toggles this one, so at most one details
		/// panel is open.
		/// </summary>
		private void OpenReplaceDetails(UserEx user)
		{
			foreach (var other_user in AllUserCollection.Where(user_ex => user_ex.User.Id != user.User.Id))
			{
				other_user.IsSetGipDetailsOpen = false;
			}

			user.IsSetGipDetailsOpen = !user.IsSetGipDetailsOpen;
		}

		/// <summary>
		/// Both filters use the same interval. Each search command invocation calls
		/// StartOrRestartTimer, so the search runs only after typing stops for that long.
		/// </summary>
		public SetGipInProjectViewModel()
		{
			user_search_interrupter = new KeyPressInterrupter(
				TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval),
				async () => await UserSearchAsync());

			project_search_interrupter = new KeyPressInterrupter(
				TimeSpan.FromMilliseconds(ApplicationGlobalNames.UserSearchTriggeringInterval),
				async () => await ProjectSearchAsync());

			SearchUserCommand = new SyncCommand(user_search_interrupter.StartOrRestartTimer);
			SearchInProjectsCommand = new SyncCommand(project_search_interrupter.StartOrRestartTimer);
			ProjectSelectionChangedCommand = new AsyncCommand<ProjectEx>(GetProjectUsersAsync);
			AddGipInProjectCommand = new AsyncCommand<UserEx>(AddGipInProject);
			RemoveGipFromProjectCommand = new AsyncCommand<UserEx>(RemoveGipFromProject);
			ReplaceGipInProjectCommand = new AsyncCommand<UserEx>(ReplaceGipInProject, CanReplaceGipInProject);
			OpenReplaseDetailsCommand = new SyncCommand<UserEx>(OpenReplaceDetails);
		}

		private ProjectEx selected_project;

		private string search_in_projects;

		private string search_user;

		private bool can_user_add_or_replace;

		private UserEx selected_simple_user;

		private UserEx selected_gip;

		private UserEx selected_user;
	}
}
