using System;
using System.Threading.Tasks;
using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Helpers;
using ClientExtensions.Types.Profiles;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientUserControls.ViewModels.Analytics.ProfilesSummaryTableTab.CommonItem.FlagDynamicData;
using ClientUserControls.ViewModels.Profiles.CommonItems.PrivateProfile;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic;
using Prism.Regions;


namespace ClientUserControls.ViewModels.Profiles
{
	/// <summary>
	/// Private statistics tab. It reloads itself every three hours.
	/// </summary>
	public sealed class PrivateUserProfileViewModel : BindableValidableBase, INavigationAware
	{
		#region Constants

		/// <summary>
		///     Название вкладки
		/// </summary>
		private const ProfileTabName TabName = ProfileTabName.PrivateProfile;

		#endregion
		

		#region Properties


		public SyncCommand CloseCommand { get; }

		public PrivateUserProfileViewModel()
		{
			CloseCommand = new SyncCommand(() =>
			{
				LANROTONavigation.Instace.NavigationLogic.NavigateToPreviousLocation();
			});

			FlagScoreHeaderScoreHeaderColumnNameSource = new ScoreHeaderColumnFlagData(CoreLogicFactory.Instance.SystemLogic.GlobalServerCan());
			AlternativeNamesFlag = CoreLogicFactory.Instance.SystemLogic.GlobalServerCan().AlternativeNamesRating;

			// The timer is started here and its handler is never detached, so the reload keeps
			// running for the lifetime of this instance.
			ITimeEventLogic time_event = CoreLogicFactory.Instance.CreateTimeEvent(TimeSpan.FromHours(3));
			time_event.OnTimeEvent += OnOnTimeEvent;
			time_event.StartAsync().ForgetSafely();
		}

		/// <summary>
		/// Disposes the old profile data before reloading. Does nothing until User has been
		/// loaded by an earlier navigation.
		/// </summary>
		private void OnOnTimeEvent(object sender, EventArgs e)
		{
			if (User == null) return;

			PrivateProfile?.Dispose();

			InitializeAsync(User.Id).ForgetSafely();
		}

		/// <summary>
		///     Объект пользователя, который хотим посмотреть
		/// </summary>
		private CommonUser user;
		
		/// <summary>
		///     Загружается ли прямо сейчас вкладка
		/// </summary>
		private bool is_loading;
		

		/// <summary>
		///     Объект с информацией о приватном профиле
		/// </summary>
		private PrivateProfileInfo private_profile;

		private ScoreHeaderColumnFlagData flag_score_header_score_header_column_name_source;

		private bool alternative_names_flag;

		#endregion
		

		#region INotifyPropertyChanged

		/// <summary>
		///     Объект пользователя, который хотим посмотреть
		/// </summary>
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
		
		/// <summary>
		///     Загружается ли прямо сейчас вкладка
		/// </summary>
		public bool IsLoading
		{
			get => is_loading;
			private set
			{
				if (is_loading == value) return;
				is_loading = value;
				RaisePropertyChanged();
			}
		}
		

		/// <summary>
		///     Объект с информацией о приватном профиле
		/// </summary>
		public PrivateProfileInfo PrivateProfile
		{
			get => private_profile;
			private set
			{
				if (private_profile == value) return;
				private_profile = value;
				RaisePropertyChanged();
			}
		}

		public ScoreHeaderColumnFlagData FlagScoreHeaderScoreHeaderColumnNameSource
		{
			get => flag_score_header_score_header_column_name_source;
			private set
			{
				if (flag_score_header_score_header_column_name_source == value) return;
				flag_score_header_score_header_column_name_source = value;
				RaisePropertyChanged();
			}
		}

		public bool AlternativeNamesFlag
		{
			get => alternative_names_flag;
			private set
			{
				if (alternative_names_flag == value) return;
				alternative_names_flag = value;
				RaisePropertyChanged();
			}
		}

		#endregion
		
		
		#region INavigationAware implementation

		/// <summary>
		///     Обработчик вызывается, когда текущее представление перемещается в состав региона
		/// </summary>
		/// <param name="navigation_context">Контекст навигации между представлениями</param>
		public void OnNavigatedTo(NavigationContext navigation_context)
		{
			var (user_id, tab, other_data) = PrismHelper.GetParameter<(int user_id, ProfileTabName tab, int other_data)>(navigation_context, "profiles");

			InitializeAsync(user_id).ForgetSafely();
		}


		/// <summary>
		/// IsLoading is reset when loading ends, whether it succeeds or throws.
		/// </summary>
		private async Task InitializeAsync(int user_id)
		{

			IsLoading = true;
			// A short delay before loading, so the loading state is shown first.
			await Task.Delay(TimeSpan.FromMilliseconds(100));
			var profile_logic = CoreLogicFactory.Instance.GetProfileLogic(user_id);

			try
			{
				User = await profile_logic.GetUserAsync();

                var common_private_profile_info =await ClientExceptionHandler.HandleMethodExceptions(profile_logic.GetPrivateProfileAsync());

                // Wraps whatever the exception handler returns.
                PrivateProfile = new PrivateProfileInfo(common_private_profile_info);
			}
			finally
			{
				IsLoading = false;
				profile_logic?.Dispose();
			}
		}

		/// <summary>
		///     Вызывается для определения того, является ли это представление подходящим местом назначения для навигации
		/// </summary>
		/// <param name="navigation_context">Контекст навигации между представлениями</param>
		/// <returns>Результат определения подходящего представления</returns>
		public bool IsNavigationTarget(NavigationContext navigation_context)
		{
			var (user_id, tab, other_data) = PrismHelper.GetParameter<(int user_id, ProfileTabName tab, int other_data)>(navigation_context, "profiles");

			return User != null && user_id == User.Id;
		}

		/// <summary>
		///     Вызывается, когда ViewModel больше не является целью навигации.
		///     здесь означает, что пейдж не открыт
		/// </summary>
		/// <param name="navigation_context">Контекст навигации между представлениями</param>
		public void OnNavigatedFrom(NavigationContext navigation_context)
		{
		}

		#endregion
	}
}
