/*
 * Drives the user profile screen. ProfilesViewModel reads a (user id, tab, extra) tuple stored
 * under the "profiles" navigation key, keeps the whole parameter set, loads the user and picks a
 * tab. Setting SelectedTab navigates ProfileInfoRegion to the matching view with those same
 * parameters. PublicUserProfileViewModel reads the same tuple, loads the user through a profile
 * logic object kept in a field, copies contact and FL fields, and runs two background tasks, one
 * for domain-link state and one for online and statement text. Linking a domain account asks for
 * confirmation, binds it, then re-reads the domain state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.Profiles;
using ClientExtensions.Helpers;
using ClientExtensions.Types;
using ClientExtensions.Types.Profiles;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.Helpers;
using ClientUserControls.ViewModels.Profiles.Applications.ApplicationLogic.Additional;
using ClientUserControls.ViewModels.Profiles.CommonItems;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.LoginServer;
using Extensions.Interfaces.Logic.MainServer;
using Humanizer;
using Prism.Regions;

namespace ClientUserControls.ViewModels.Profiles
{
	/// <summary>
	/// Keeps the profile logic created in InitializeAsync for the life of the instance, because
	/// LinkDomainAccountAsync and the domain refresh call it again after loading finishes.
	/// </summary>
	public sealed class PublicUserProfileViewModel: DefaultBase
	{
		#region Constants

		/// <summary>
		///     Название вкладки
		/// </summary>
		private const ProfileTabName TabName = ProfileTabName.Profile;
			
		#endregion
		
		
		#region Properties

		/// <summary>
		///     Объект интерфейса сервиса профилей
		/// </summary>
		private IProfileLogic profile_logic;
		
		/// <summary>
		/// Taken from the factory in InitializeAsync. SetDomainInfoInternalAsync reads domain
		/// membership and the domain user name from it, so it must be set before that task starts.
		/// </summary>
		private ILoginLogic login_logic;

		private CommonUser user;

		private string statement_info;

		private string town;

		private bool can_edit_profile;

		private DateTime? birthdate;

		private string last_visit_info;

		private CommonDepartment department;

		private string phone;

		private string vk;

		private string fl_speciality;

		private string fl_experience;

		private string fl_courses;

		private string fl_works;

		private string fl_software;

		private bool can_link_domain;

		private string user_domain_name;

		private bool is_part_of_domain;

		private bool is_domain_linked;

		private string skype;

		private string viber;

		private string whats_app;

		private string telegram;

		private string discord;

		private string fl_education;

		#endregion


		#region INotifyPropertyChanged

		public CommonUser User
		{
			get => user;
			private set
			{
				if (user == value) return;
				user = value;
				RaisePropertyChanged();
			}
		}

		public string LastVisitInfo
		{
			get => last_visit_info;
			private set
			{
				if (last_visit_info == value) return;
				last_visit_info = value;
				RaisePropertyChanged();
			}
		}

		public string StatementInfo
		{
			get => statement_info;
			private set
			{
				if (statement_info == value) return;
				statement_info = value;
				RaisePropertyChanged();
			}
		}

		public bool CanEditProfile
		{
			get => can_edit_profile;
			private set
			{
				if (can_edit_profile == value) return;
				can_edit_profile = value;
				RaisePropertyChanged();
			}
		}

		public CommonDepartment Department
		{
			get => department;
			private set
			{
				if (department == value) return;
				department = value;
				RaisePropertyChanged();
			}
		}

		public string Town
		{
			get => town;
			private set
			{
				if (town == value) return;
				town = value;
				RaisePropertyChanged();
			}
		}

		public DateTime? Birthdate
		{
			get => birthdate;
			private set
			{
				if (birthdate == value) return;
				birthdate = value;
				RaisePropertyChanged();
			}
		}

		public string Phone
		{
			get => phone;
			private set
			{
				if (phone == value) return;
				phone = value;
				RaisePropertyChanged();
			}
		}

		public string Vk
		{
			get => vk;
			private set
			{
				if (vk == value) return;
				vk = value;
				RaisePropertyChanged();
			}
		}

		public string Skype
		{
			get => skype;
			private set
			{
				if (skype == value) return;
				skype = value;
				RaisePropertyChanged();
			}
		}

		public string Viber
		{
			get => viber;
			private set
			{
				if (viber == value) return;
				viber = value;
				RaisePropertyChanged();
			}
		}

		public string WhatsApp
		{
			get => whats_app;
			private set
			{
				if (whats_app == value) return;
				whats_app = value;
				RaisePropertyChanged();
			}
		}

		public string Telegram
		{
			get => telegram;
			private set
			{
				if (telegram == value) return;
				telegram = value;
				RaisePropertyChanged();
			}
		}

		public string Discord
		{
			get => discord;
			private set
			{
				if (discord == value) return;
				discord = value;
				RaisePropertyChanged();
			}
		}

		public string FLEducation
		{
			get => fl_education;
			private set
			{
				if (fl_education == value) return;
				fl_education = value;
				RaisePropertyChanged();
			}
		}

		public string FLSpeciality
		{
			get => fl_speciality;
			private set
			{
				if (fl_speciality == value) return;
				fl_speciality = value;
				RaisePropertyChanged();
			}
		}

		public string FLExperience
		{
			get => fl_experience;
			private set
			{
				if (fl_experience == value) return;
				fl_experience = value;
				RaisePropertyChanged();
			}
		}

		public string FLCourses
		{
			get => fl_courses;
			private set
			{
				if (fl_courses == value) return;
				fl_courses = value;
				RaisePropertyChanged();
			}
		}

		public string FLWorks
		{
			get => fl_works;
			private set
			{
				if (fl_works == value) return;
				fl_works = value;
				RaisePropertyChanged();
			}
		}

		public string FLSoftware
		{
			get => fl_software;
			private set
			{
				if (fl_software == value) return;
				fl_software = value;
				RaisePropertyChanged();
			}
		}

		public bool CanLinkDomain
		{
			get => can_link_domain;
			private set
			{
				if (can_link_domain == value) return;
				can_link_domain = value;
				RaisePropertyChanged();
			}
		}

		public string UserDomainName
		{
			get => user_domain_name;
			private set
			{
				if (user_domain_name == value) return;
				user_domain_name = value;
				RaisePropertyChanged();
			}
		}

		public bool IsPartOfDomain
		{
			get => is_part_of_domain;
			private set
			{
				if (is_part_of_domain == value) return;
				is_part_of_domain = value;
				RaisePropertyChanged();
			}
		}

		public bool IsDomainLinked
		{
			get => is_domain_linked;
			private set
			{
				if (is_domain_linked == value) return;
				is_domain_linked = value;
				RaisePropertyChanged();
			}
		}

		#endregion

		
		#region Commands

		public AsyncCommand AcceptAsyncCommand { get; }

		public SyncCommand CancelCommand { get; }

		public AsyncCommand LinkDomainAccountAsyncCommand { get; }


		#endregion

		public PublicUserProfileViewModel()
		{
			// This is the only command created here. Its handler reads User and UserDomainName, so
			// it relies on InitializeAsync having loaded the user first.
			LinkDomainAccountAsyncCommand = new AsyncCommand(LinkDomainAccountAsync);
		}


		#region Private

		/// <summary>
		/// Both logic fields are assigned and User is awaited before either background task is
		/// launched, because those tasks read login_logic, profile_logic and User.Id. The tasks run
		/// alongside the rest of this method, so the domain, online and statement properties can
		/// update before or after the contact fields below.
		/// </summary>
		private async Task InitializeAsync(int user_id)
		{
			profile_logic = CoreLogicFactory.Instance.GetProfileLogic(user_id);
			login_logic = CoreLogicFactory.Instance.LoginLogic;

			User = await profile_logic.GetUserAsync();



			GeneralClass.ForgetSafelyLimit(async () => {
				await SetDomainInfoInternalAsync(user_id);
			});

			// Fetches the last-visit time and the nearest statement in one call. The online text
			// is set first, then the statement text, which awaits a duration calculation.
			GeneralClass.ForgetSafelyLimit(async () => {
				(DateTime? last_visit, CommonStatement nearest_statement) = await profile_logic.GetPendingStatusAsync(User.Id);
				
				ProcessOnlineInfo(last_visit);
				await ProcessStatementInfoAsync(nearest_statement);
			});

			// Awaited after the background tasks start, so this request overlaps them rather than
			// waiting for them.
			CanEditProfile = await profile_logic.CanEditProfileAsync();
			Town = User.Town;
			Birthdate = User.Birthdate;
			Phone = User.Phone;
			// Only an exact empty string becomes the placeholder text; a null value is assigned
			// unchanged. Phone and the FL fields are copied with no substitution.
			Vk = User.Vk == string.Empty ? "Информация отсутствует" : User.Vk;
			Skype = User.Skype == string.Empty ? "Информация отсутствует" : User.Skype;
			Viber = User.Viber == string.Empty ? "Информация отсутствует" : User.Viber;
			WhatsApp = User.WhatsApp == string.Empty ? "Информация отсутствует" : User.WhatsApp;
			Telegram = User.Telegram == string.Empty ? "Информация отсутствует" : User.Telegram;
			Discord = User.Discord == string.Empty ? "Информация отсутствует" : User.Discord;

			FLEducation = User.FlEducation;
			FLSpeciality = User.FlSpeciality;
			FLExperience = User.FlExperience;
			FLCourses = User.FlCourses;
			FLWorks = User.FlWorks;
			FLSoftware = User.FlSoftware;
		}

		/// <summary>
		/// Starts from the online flag: an online user gets the online text, otherwise the last
		/// visit date converted to local time in short general format.
		/// </summary>
		private void ProcessOnlineInfo(DateTime? last_visit)
		{
			LastVisitInfo = User.IsOnline ? 
								$"Сейчас онлайн" : 
								$"Последний онлайн {User.LastVisitDate?.ToLocalTime():g}";

			// The text is replaced by a humanized last-activity time only when Idle is not false
			// and last_visit has a value. For example, Idle true with a visit two hours ago gives
			// a relative phrase from Humanizer, while Idle false keeps the online text.
			if (User.Idle == false || !last_visit.HasValue)
				return;

			LastVisitInfo = $"Последняя активность пользователя - {last_visit.Value.Humanize()}";
		}
		
		
		
		/// <summary>
		/// Reads domain membership, whether this profile is already linked, and the local domain
		/// user name. The user_id comparison limits linking to the signed-in user's own profile.
		/// </summary>
		private async Task SetDomainInfoInternalAsync(int user_id)
		{
			IsPartOfDomain = await login_logic.PartOfDomain();
			IsDomainLinked = await profile_logic.LinkedDomainAsync();
			UserDomainName = login_logic.GetUserDomainName();

			// Example: a domain member that is not linked, with signed-in profile id 7 and user_id
			// 7, gives true. With user_id 8, or once already linked, it gives false.
			CanLinkDomain = IsPartOfDomain && !IsDomainLinked && LANROTOGeneral.Instace.MyProfile.Id == user_id;
		}



		/// <summary>
		/// A null statement or one of type NotSet clears the text. A statement that has already
		/// started shows "now on X until end". A future statement shows its type and period.
		/// WorkAfterHours and Mentorship produce an empty string when current and leave the
		/// previous text when future.
		/// </summary>
		private async Task ProcessStatementInfoAsync(CommonStatement nearest_statement)
		{
			if (nearest_statement == null || nearest_statement.StatementType == StatementType.None)
			{
				StatementInfo = null;
				return;
			}

			// The total duration is computed once, before the branch, and used by both the current
			// and the future texts.
			var total_time = await ApplicationBase.CalculateTotalSelectedTimeAsync(nearest_statement.StartPeriod, nearest_statement.EndPeriod, nearest_statement.StatementType);
			// Compares against local DateTime.Now; a start exactly equal to now counts as already
			// started.
			if (nearest_statement.StartPeriod <= DateTime.Now)
			{
				string declension_statement_type;
				// Maps the type to a phrase for the "now on ..." text. WorkAfterHours and
				// Mentorship map to null, and any type not listed throws
				// ArgumentOutOfRangeException inside the background task.
				switch (nearest_statement.StatementType)
				{
					case StatementType.BusinessTrip:
						declension_statement_type = "в командировке";
						break;
					case StatementType.DayOff:
						declension_statement_type = "в отгуле";
						break;
					case StatementType.Vacation:
						declension_statement_type = "в отпуске";
						break;
					case StatementType.SickLeave:
						declension_statement_type = "на больничном";
						break;
					case StatementType.UnrecordedWork:
						declension_statement_type = "неучтенная работа";
						break;
					case StatementType.Bill25:
						declension_statement_type = "основание по счету 25";
						break;
					case StatementType.None:
					case StatementType.WorkAfterHours:
					case StatementType.Mentorship:
						declension_statement_type = null;
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}

				var final_string = $"Сейчас {declension_statement_type} до {nearest_statement.EndPeriod:g} (всего {total_time})";
				// A null phrase discards the built string and shows an empty string instead.
				StatementInfo = declension_statement_type == null ? string.Empty : final_string;
			}
			else if (nearest_statement.StatementType != StatementType.None && nearest_statement.StatementType != StatementType.WorkAfterHours && nearest_statement.StatementType != StatementType.Mentorship)
			{
				// Uses the enum's description, lower-cased, and the start and end in short general
				// format.
				StatementInfo = $"Ближайшее заявление - {nearest_statement.StatementType.GetEnumDescription().ToLower()}, c {nearest_statement.StartPeriod:g} по {nearest_statement.EndPeriod:g} (всего {total_time})";
			}
		}

		/// <summary>
		/// The parameter is ignored. The confirmation text names the user and the domain account,
		/// and any answer other than true ends the method without changes.
		/// </summary>
		private async Task LinkDomainAccountAsync(object _)
		{
			var answer = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
				$"Вы точно хотите привязать пользователя {User.FullName}\r\nк доменному пользователю {UserDomainName}?",
				CancellationToken.None, "Предупреждение", "Ок", "Отмена", true);

			if (answer != true)
				return;

			// Skips the bind when InitializeAsync has not run. The bind call is passed through
			// ClientExceptionHandler.
			if (profile_logic != null)
				await ClientExceptionHandler.HandleMethodExceptions(profile_logic.BindDomainAuthorizationAsync(CancellationToken.None));

			// Re-reads domain state after the bind so that IsDomainLinked and CanLinkDomain
			// reflect the server's answer.
			await SetDomainInfoInternalAsync(User.Id);
		}


		#endregion


		#region Navigation

		/// <summary>
		/// Only user_id from the "profiles" tuple is used. Loading starts without being awaited, so
		/// navigation returns before the data arrives.
		/// </summary>
		public override void OnNavigatedTo(NavigationContext navigation_context)
		{
			var (user_id, tab, other_data) = PrismHelper.GetParameter<(int user_id, ProfileTabName tab, int other_data)>(navigation_context, "profiles");

			InitializeAsync(user_id).ForgetSafely();
		}

		/// <summary>
		/// The view is reused only for the same user id. While User is still loading, the view
		/// is not reused.
		/// </summary>
		public override bool IsNavigationTarget(NavigationContext navigation_context)
		{
			var (user_id, tab, other_data) = PrismHelper.GetParameter<(int user_id, ProfileTabName tab, int other_data)>(navigation_context, "profiles");

			return user_id == User?.Id;
		}

		#endregion
	}

	/// <summary>
	/// Hosts the profile tabs and forwards the navigation parameters it received to whichever tab
	/// view is selected.
	/// </summary>
	public sealed class ProfilesViewModel : DefaultBase
	{
		#region Properties

		/// <summary>
		/// Set in OnNavigatedTo before a tab is selected; every tab navigation passes these same
		/// parameters on.
		/// </summary>
		private NavigationParameters navigation_parameters;

		private CommonUser user;

		private bool can_load_private_profile;

		private ObservableCollection<IProfileTab> profile_tabs;

		private IProfileTab selected_tab;

		#endregion


		#region INotifyPropertyChanged

		public CommonUser User
		{
			get => user;
			private set
			{
				if (user == value) return;
				user = value;
				RaisePropertyChanged();
			}
		}

		public bool CanLoadPrivateProfile
		{
			get => can_load_private_profile;
			private set
			{
				if (can_load_private_profile == value) return;
				can_load_private_profile = value;
				RaisePropertyChanged();
			}
		}

		public ObservableCollection<IProfileTab> ProfileTabs
		{
			get => profile_tabs;
			// Assigned only in the constructor, so it raises no change notification.
			private set => profile_tabs = value;
		}

		/// <summary>
		/// Has no equality check, so assigning the same tab again raises the notification and
		/// navigates again. Null stops after the notification, and a tab name outside the three
		/// handled ones throws.
		/// </summary>
		public IProfileTab SelectedTab
		{
			get => selected_tab;
			set
			{
				selected_tab = value;
				RaisePropertyChanged();

				if (selected_tab == null) return;

				switch (selected_tab.Name)
				{
					case ProfileTabName.Profile:
						OpenPublicProfile();
						break;
					case ProfileTabName.PrivateProfile:
						OpenPrivateProfile();
						break;
					case ProfileTabName.Applications:
						OpenApplications();
						break;
					default:
						throw new ArgumentOutOfRangeException();
				}
			}
		}

		#endregion


		public ProfilesViewModel()
		{
			// Three fixed tabs, one for each ProfileTabName value handled by SelectedTab. The
			// Applications tab's visibility is reset on each navigation.
			ProfileTabs = new ObservableCollection<IProfileTab>
			{
				new ProfileTabViewModel("Профиль", ProfileTabName.Profile, IconType.AccountCircle, true, "https://docs.example/Documentation/Profiles", "Сведения о себе (доступны другим пользователям)"),
				new ProfileTabViewModel("Приватный профиль", ProfileTabName.PrivateProfile, IconType.ChartBar, true, "https://docs.example/Documentation/Profiles#privateprofile", "Моя статистика"),
				new ProfileTabViewModel("Заявления", ProfileTabName.Applications, IconType.FileDocumentEdit, false, "https://docs.example/Documentation/Statements", "Написать заявление в отдел кадров")
			};
		}


		#region Private

		/// <summary>
		/// User comes from UserHelper. The profile logic created here is disposed in the finally
		/// block whether the lookup succeeds or throws.
		/// </summary>
		private async Task InitAsync(int user_id)
		{
			var profile_logic = CoreLogicFactory.Instance.GetProfileLogic(user_id);

			try
			{
				User = await UserHelper.GetUserByIdAsync(user_id, CancellationToken.None);
			}
			finally
			{
				profile_logic?.Dispose();
			}
		}

		private void OpenPublicProfile()
		{
			// The three Open methods differ only in the view name; all of them send
			// navigation_parameters into ProfileInfoRegion.
			RegionManager.RequestNavigate("ProfileInfoRegion", "PublicUserProfileView", navigation_parameters);
		}

		private void OpenPrivateProfile()
		{
			RegionManager.RequestNavigate("ProfileInfoRegion", "PrivateUserProfileView", navigation_parameters);
		}

		private void OpenApplications()
		{
			RegionManager.RequestNavigate("ProfileInfoRegion", "ApplicationsView", navigation_parameters);
		}

		#endregion


		#region Navigation

		public override void OnNavigatedTo(NavigationContext navigation_context)
		{
			// Navigation without parameters leaves the current user, tabs and selection unchanged.
			if (!navigation_context.Parameters.Any())
				return;

			var (user_id, tab, other_data) = PrismHelper.GetParameter<(int user_id, ProfileTabName tab, int other_data)>(navigation_context, "profiles");

			// SingleOrDefault would throw if two Applications tabs existed; the constructor adds
			// exactly one. The tab is visible only when user_id is the signed-in user's id.
			var applications_tab = ProfileTabs.SingleOrDefault(t => t.Name == ProfileTabName.Applications);
			if (applications_tab != null)
				applications_tab.IsVisible = user_id == LANROTOGeneral.Instace.MyProfile.Id;

			// Started without being awaited, so User may not yet reflect user_id when the tab is
			// selected below.
			InitAsync(user_id).ForgetSafely();

			// Must be stored before SelectedTab is set, because the setter navigates with these
			// parameters right away.
			navigation_parameters = navigation_context.Parameters;

			IProfileTab tab_to_select;
			// Maps the requested tab to the matching entry. For example, tab Applications selects
			// the third tab and navigates to ApplicationsView even when the Applications tab is
			// hidden.
			switch (tab)
			{
				case ProfileTabName.Profile:
					tab_to_select = ProfileTabs.FirstOrDefault(t => t.Name == ProfileTabName.Profile);
					break;
				case ProfileTabName.PrivateProfile:
					tab_to_select = ProfileTabs.FirstOrDefault(t => t.Name == ProfileTabName.PrivateProfile);
					break;
				case ProfileTabName.Applications:
					tab_to_select = ProfileTabs.FirstOrDefault(t => t.Name == ProfileTabName.Applications);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}

			SelectedTab = tab_to_select;
		}

		#endregion
	}
}
