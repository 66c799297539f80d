using ClientCommand;
using ClientExtensions.AbstractClasses;
using ClientLogic;
using Extensions;
using Extensions.CommonTypes.FileType;
using Extensions.CommonTypes.GeneralType;
using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.BackEnd;
using Prism.Ioc;
using Prism.Modularity;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Timers; 
using ClientUserControls.Views;
using CoreLogicC; 
using Client3.ViewModels.Items.PageMain.LaborCost;
using Extensions.Interfaces.Logic.MainServer;
using Extensions.LocalSettingsModels;
using ClientDialogControl;

namespace Client3.ViewModels
{
	/// <summary>
	///     Класс для стоблона начальной страницы
	/// </summary>
	public sealed class PageMainViewModel : DefaultBase
	{
		/// <summary>
		///     Общая информация о сервере
		/// </summary>
		private readonly IGeneralInfoLogic general_info_logic;

		/// <summary>
		///     Имя сервера
		/// </summary>
		private string server_name;

		/// <summary>
		///     Имя подрядчика
		/// </summary>
		private string contractor_name;

		/// <summary>
		///     Команда для показа диалогового окна с обратной связью
		/// </summary>
		private readonly SyncCommand show_feedback_dialog_command;

		/// <summary>
		///     Иконка сервера
		/// </summary>
		private string server_logo;
		private readonly ILaborCostLogic labor_cost_logic;
		 
		// ReSharper disable once InconsistentNaming
		/// <summary>
		///     Флаг открываем ли выгон
		/// </summary>
		private volatile int is_absence_dialog_open;

		/// <summary>
		///     Логика запросом выработки
		/// </summary>
		private LaborCostsRequestLogic labor_costs_request_logic;

		#region Prop

		/// <summary>
		///     Имя сервера
		/// </summary>
		public string ServerName => server_name;

		/// <summary>
		///     Имя подрядчика
		/// </summary>
		public string ContractorName => contractor_name;

		/// <summary>
		///     Иконка сервера
		/// </summary>
		public string ServerLogo
		{
			get => server_logo;

			private set
			{
				if(server_logo == value) return;

				server_logo = value;

				RaisePropertyChanged(nameof(ServerLogo));
			}
		}

		/// <summary>
		///     Логика запросом выработки
		/// </summary>
		public LaborCostsRequestLogic LaborCostsRequestLogic
		{
			get => labor_costs_request_logic;

			private set
			{
				if(ReferenceEquals(labor_costs_request_logic, value)) return;

				labor_costs_request_logic = value;

				RaisePropertyChanged(nameof(LaborCostsRequestLogic));
			}
		}

		/// <summary>
		///     Команда для показа диалогового окна с обратной связью
		/// </summary>
		public SyncCommand ShowFeedbackDialogCommand => show_feedback_dialog_command;

		/// <summary>
		///     Команда перехода по справочной ссылке
		/// </summary>
		public IAsyncCommand HelpLinkCommand { get; }

		#endregion

		#region Methods

		/// <summary>
		///     Конструктор
		/// </summary>
		public PageMainViewModel()
		{
			general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

			show_feedback_dialog_command = new SyncCommand(() => LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogFeedbackView"));

			HelpLinkCommand = new AsyncCommand(async _ =>
											   {
												   CommonServerInfo server = CoreLogicFactory.Instance.SystemLogic.GetCurrentServer();

												   // No link is opened when the server or its site URI
												   // is missing.
												   if(server?.SiteUri != null)
												   {
													   try
													   {
														   LANROTONavigation.NavigateExternalUrl(server?.SiteUri);
													   }
													   catch(Exception)
													   {
														   await LANROTODialog.Instace
																		  .PrismDialogLogic
																		  .ShowInfoBlackDialog("Не удалось осуществить переход по ссылке.",
																							   System.Threading.CancellationToken.None,
																							   "Предупреждение");
													   }
												   }
											   }
											  );

			// These subscriptions are never removed, so the handlers live as long as
			// general_info_logic.
			general_info_logic.OnRequestLogOff += General_Info_Logic_OnRequestLogOff;
			general_info_logic.OnClientRestart += General_info_logic_OnClientRestart;
		}

		/// <summary>
		///     Обработчик события для перезегрузки клиента
		/// </summary>
		private async void General_info_logic_OnClientRestart(object sender, CommonEventArgs<TimeSpan, string> e)
		{
			// A zero delay becomes 1 ms because System.Timers.Timer requires an interval greater
			// than zero.
			double delay_ms = e.UserObject.TotalMilliseconds;

			if(delay_ms == 0)
			{
				delay_ms = 1;
			}

			Timer timer = new Timer(delay_ms);
			timer.Elapsed += (o, args) =>
							 {
								 // The timer is stopped on the first tick so the reload happens
								 // only once.
								 timer.Stop();

								 // Elapsed fires on a thread-pool thread, so the reload is
								 // marshalled to the UI dispatcher.
								 System.Windows.Application.Current.Dispatcher.Invoke(() =>
																					  {
																						  LANROTOGeneral.Instace.ApplicationLogic.Reload();
																					  }
																					 );
							 };

			timer.Start();

			// The warning appears only for delays of 50 seconds or more; shorter restarts happen
			// without notice.
			if(delay_ms >= 50000)
			{
				DateTime d = DateTime.Now;
				// Example: a delay of 1 d 2 h 30 m from 10:00 on the 1st shows as "12:30 01/.."
				// and the period "1д. 2ч. 30м. ".
				d = d.AddTicks(e.UserObject.Ticks);
				string readable_time = d.ToString("HH:mm dd/MM/yy");

				string period = e.UserObject.Days + "д. " +
								e.UserObject.Hours + "ч. " +
								e.UserObject.Minutes + "м. ";

				await LANROTODialog.Instace
							   .PrismDialogLogic
							   .ShowInfoBlackDialog($"{e.UserObject2} Клиент СДП будет перезагружен \"{readable_time}\" (через {period})",
													System.Threading.CancellationToken.None,
													"Внимание");
			}
		}

		/// <summary>
		///     Обработчик события для отключения клиента
		/// </summary>
		/// <param name="sender">Отправитель</param>
		/// <param name="e">Информация о событии</param>
		private void General_Info_Logic_OnRequestLogOff(object sender, CommonEventArgs<LogOffReason> e)
		{
			// LoginFromAnotherClient and ServerShutdown both log off; ServerRestart restarts. An unknown
			// reason throws.
			switch(e.UserObject)
			{
				case LogOffReason.LoginFromAnotherClient:
					CoreLogicFactory.Instance.SystemLogic.Logoff(sender);

					break;

				case LogOffReason.ServerRestart:

					CoreLogicFactory.Instance.SystemLogic.Restart(sender);

					break;

				case LogOffReason.ServerShutdown:

					CoreLogicFactory.Instance.SystemLogic.Logoff(sender);

					break;

				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		/// <summary>
		///     Перезагрузка данных при переходе на страницу
		/// </summary>
		/// <param name="navigation_context">Информация о навигации</param>
		public sealed override void OnNavigatedTo(NavigationContext navigation_context)
		{
			// This runs again on every navigation here, so InitAsync repeats its setup each time.
			InitAsync().ForgetSafely();
		}

		/// <summary>
		///     Асинхронная инициализация
		/// </summary>
		private async Task InitAsync()
		{
			// Инициалиация страниц и информации о том что мы на главной странице
			InitializePagesAndInfo();

			await LANROTOGeneral.Instace.InitializeDriveLabelAsync();

			LANROTOGeneral.Instace.InitializeServerEventsMediator(general_info_logic);
			InitLaborCost();

			// Server info and release notes are fire-and-forget, so neither delays or blocks the
			// other.
			SetServerInfoAsync().ForgetSafely();
			ShowLastNotesAsync().ForgetSafely();
		}

		/// <summary>
		///     Инициализация страниц и информации о том что мы на главной странице
		/// </summary>
		private void InitializePagesAndInfo()
		{
			// Инициализация страниц
			var module_manger = ContainerLocator.Current.Resolve<IModuleManager>();
			module_manger.LoadModule("PageMainProjectsModule");
			module_manger.LoadModule("PageAnalyticsModule");
			module_manger.LoadModule("PageMainFilesModule");
			module_manger.LoadModule("PageMainPrivatsModule");
			module_manger.LoadModule("PageMainChannelsModule");
			module_manger.LoadModule("PageLettersModule");
			module_manger.LoadModule("PageProfilesModule");
			module_manger.LoadModule("PageControlPanelModule");
			module_manger.LoadModule("PageSettingsControlModule");

			// указываем регион
			RegionManager = ContainerLocator.Current.Resolve<IRegionManager>();
			// The menu view is registered each time this runs.
			RegionManager.RegisterViewWithRegion("MainMenuRegion", typeof(ElementNavigationMenuView));

		}

		/// <summary>
		///     Получение назначенного профиля для локали и локального хранения данных
		/// </summary>
		private async Task GetMyProfileAndSetToLogicsAsync()
		{
			// The user id is set in local settings before the profile is stored.
			CommonUser my_profile = await general_info_logic.GetMyProfileAsync();
			LANROTOGeneral.Instace.LocalSettingsLogic.SetUserId(my_profile.Id);
			LANROTOGeneral.Instace.SetMyUserProfile(my_profile);
		}

		#region SetData

		/// <summary>
		///     Инициализация логики запросов выработки
		/// </summary>
		private void InitLaborCost()
		{
			LaborCostsRequestLogic = LaborCostsRequestLogic.Instance;

			LaborCostsRequestLogic.InitializeLaborCost();
 		}

		/// <summary>
		///     Получить информацию о текущем сервере и подрядчике
		/// </summary>
		private async Task SetServerInfoAsync()
		{
			server_name = CoreLogicFactory.Instance.SystemLogic.GetCurrentServer()?.Name;

			contractor_name = CoreLogicFactory.Instance.SystemLogic.GetCurrentContractor()?.NameContractor;

			// The view has read both names already, so it is told they changed.
			RaisePropertyChanged(nameof(ServerName));
			RaisePropertyChanged(nameof(ContractorName));

			ServerLogo = await GetServerLogoAsync(server_name);
		}

		private async Task ShowLastNotesAsync()
		{
			var update_datas = CoreLogicFactory.Instance.DBSettings.ReadSetting<UpdateData>("UpdateData");
			// If no UpdateData is stored, a default with a notes URL is used.
			UpdateData update_data = update_datas.FirstOrDefault() ?? new UpdateData() { LastNotes = "https://updates.example/update/reserve" };

			string url = update_data.LastNotes;

			if(!string.IsNullOrEmpty(url))
			{
				DialogParameters parameters = new DialogParameters()
											  {
												  {"String1", url}
											  };

				await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogWebBrowserView", System.Threading.CancellationToken.None, parameters);

				// The notes URL is cleared and written back after the dialog, so the notes show
				// once per update.
				update_data.LastNotes = null;
				CoreLogicFactory.Instance.DBSettings.WriteSetting("UpdateData", update_data);
			}
		}

		/// <summary>
		///     Получить иконку текущего сервера
		/// </summary>
		/// <returns>Иконка в виде строки base-64</returns>
		internal static async Task<string> GetServerLogoAsync(string server_name)
		{
			byte[] server_logo_bytes = await CoreLogicFactory.Instance.LicenseLogic.GetServerLogoAsync(server_name, System.Threading.CancellationToken.None);

			// The server returns the logo as base-64 text in bytes, so it is decoded as UTF-8
			// rather than encoded.
			return Encoding.UTF8.GetString(server_logo_bytes);
		}
		#endregion

		#endregion
	}
}
