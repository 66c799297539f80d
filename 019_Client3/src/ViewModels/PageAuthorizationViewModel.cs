/*
 * Drives the sign-in page of a WPF client that uses Prism for modules, dialogs and its container.
 * The constructor wires the commands, starts loading the server list, and may start an automatic
 * sign-in from saved authorization entries. Choosing a server fills the contractor list, sets the
 * current server and checks domain membership in the background. LogInAsync picks credentials from
 * a command-line entry, the default saved entry or the form, and hands them to ConnectingAsync.
 * ConnectingAsync validates them, calls the login logic, maps each result or exception to a
 * ConnectingResultType, and on success moves to the main page. Every async call here takes its
 * token from cancellation_token_source, which CancelAllOperations replaces.
 */
#pragma warning disable 1591

using System.Collections.ObjectModel;
using System.Linq;
using ClientExtensions.Helpers.Collections;

namespace Client3.ViewModels
{
	public sealed class PageAuthorizationViewModel : ClientExtensions.AbstractClasses.DefaultBase
	{
		private readonly Prism.Modularity.IModuleManager module_manager;
		private readonly ClientExtensions.Contracts.Logic.Navigation.INavigationLogic navigation_logic;
		/// <summary>
		/// Mirrors an in-flight GetServersInfoAsync so the view can show that a search is running.
		/// </summary>
		private bool searching_servers;
		/// <summary>
		/// is_domain_authorization and is_login_authorization are kept opposite by their property
		/// setters; assign them only through those setters.
		/// </summary>
		private bool is_domain_authorization;
		private bool is_login_authorization;
		private string email;
		private string password;
		private string authorization_state;
		private bool remember_me;
		private System.Collections.ObjectModel.ObservableCollection<Extensions.CommonTypes.LicenseType.CommonServerInfo> servers_info;
		private Extensions.CommonTypes.LicenseType.CommonServerInfo selected_server_info;
		private bool is_employer;
		private Extensions.CommonTypes.LicenseType.CommonContractor[] contractors_info;
		private Extensions.CommonTypes.LicenseType.CommonContractor selected_contractor_info;
		private ClientUserControls.NotificationPopupViewModel notification_popup;
		/// <summary>
		/// Shared by every async operation started here, which reads .Token at call time.
		/// CancelAllOperations cancels it and swaps in a new source, so later calls are not born
		/// cancelled.
		/// </summary>
		private System.Threading.CancellationTokenSource cancellation_token_source;
		/// <summary>
		/// Set from the login logic after a server is chosen, and cleared when the selection
		/// becomes null.
		/// </summary>
		private bool is_part_of_domain;
		public bool IsPartOfDomain
		{
			get
			{
				return is_part_of_domain;
			}
			private set
			{
				if (is_part_of_domain == value) return;
				is_part_of_domain = value;
				RaisePropertyChanged(nameof(IsPartOfDomain));
			}
		}
		public bool IsLoginAuthorization
		{
			get
			{
				return is_login_authorization;
			}
			// Setting one mode sets the other to the opposite value. The equality guard stops the
			// mutual recursion: for true, this sets IsDomainAuthorization = false, which returns
			// at once if already false, or else calls back here, where the guard returns.
			set
			{
				if (is_login_authorization == value) return;
				is_login_authorization = value;
				if (value)
				{
					IsDomainAuthorization = false;
				}
				else
				{
					IsDomainAuthorization = true;
				}
				RaisePropertyChanged(nameof(IsLoginAuthorization));
			}
		}
		public bool IsDomainAuthorization
		{
			get
			{
				return is_domain_authorization;
			}
			// Same pairing as IsLoginAuthorization. For true, is_domain becomes true,
			// IsLoginAuthorization(false) calls back into this setter, the guard returns, and both
			// notifications are raised.
			set
			{
				if (is_domain_authorization == value) return;
				is_domain_authorization = value;
				if (value)
				{
					IsLoginAuthorization = false;
				}
				else
				{
					IsLoginAuthorization = true;
				}
				RaisePropertyChanged(nameof(IsDomainAuthorization));
			}
		}
		public bool SearchingServers
		{
			get
			{
				return searching_servers;
			}
			set => SetProperty(ref searching_servers, value);
		}
		public string AuthorizationState
		{
			get
			{
				return authorization_state;
			}
			set => SetProperty(ref authorization_state, value);
		}
		public string Email
		{
			get
			{
				return email;
			}
			set => SetProperty(ref email, value);
		}
		public string Password
		{
			get
			{
				return password;
			}
			set => SetProperty(ref password, value);
		}
		public bool RememberMe
		{
			get
			{
				return remember_me;
			}
			set => SetProperty(ref remember_me, value);
		}
		public System.Collections.ObjectModel.ObservableCollection<Extensions.CommonTypes.LicenseType.CommonServerInfo> ServersInfo
		{
			get
			{
				return servers_info;
			}
			set => SetProperty(ref servers_info, value);
		}
		public Extensions.CommonTypes.LicenseType.CommonServerInfo SelectedServerInfo
		{
			get
			{
				return selected_server_info;
			}
			// SetProperty must run first, because GetContractorsInfo reads SelectedServerInfo and
			// not its argument. A null selection clears ContractorsInfo and IsPartOfDomain. A
			// server becomes the current server, and domain membership is then fetched without
			// waiting.
			set
			{
				SetProperty(ref selected_server_info, value);
				GetContractorsInfo(value);
				if (value is null)
				{
					IsPartOfDomain = false;
				}
				else
				{
					CoreLogicC.CoreLogicFactory.Instance.SystemLogic.SetCurrentServer(value);
					Extensions.GeneralClass.ForgetSafely(InitDomainInfoAsync());
				}
			}
		}
		public bool IsEmployer
		{
			get
			{
				return is_employer;
			}
			// Switching between employer and contractor always drops the chosen contractor, even
			// when the value is unchanged.
			set
			{
				SetProperty(ref is_employer, value);
				SelectedContractorInfo = null;
			}
		}
		public Extensions.CommonTypes.LicenseType.CommonContractor[] ContractorsInfo
		{
			get
			{
				return contractors_info;
			}
			set => SetProperty(ref contractors_info, value);
		}
		public Extensions.CommonTypes.LicenseType.CommonContractor SelectedContractorInfo
		{
			get
			{
				return selected_contractor_info;
			}
			set => SetProperty(ref selected_contractor_info, value);
		}
		public ClientUserControls.NotificationPopupViewModel NotificationPopup
		{
			get
			{
				return notification_popup;
			}
			set => SetProperty(ref notification_popup, value);
		}
		public ClientCommand.IAsyncCommand<bool> LogInAsyncCommand { get; }
		public ClientCommand.IAsyncCommand GetServersAsyncCommand { get; }
		public ClientCommand.SyncCommand<bool> EmployerLoginCommand { get; }
		public ClientCommand.IAsyncCommand RestorePasswordCommand { get; }
		public ClientCommand.SyncCommand OpenRegistrationCommand { get; }
		public ClientCommand.SyncCommand OpenDocumentationInBrowserCommand { get; }
		public ClientCommand.SyncCommand ReloadClientCommand { get; }
		/// <summary>
		/// Order matters here: commands must exist before GetServersAsyncCommand and
		/// LogInAsyncCommand run below. Both are started without awaiting, so the server list and
		/// an automatic sign-in proceed at the same time.
		/// </summary>
		public PageAuthorizationViewModel()
		{
			cancellation_token_source = new System.Threading.CancellationTokenSource();
			ServersInfo = new System.Collections.ObjectModel.ObservableCollection<Extensions.CommonTypes.LicenseType.CommonServerInfo>();
			module_manager = Prism.Ioc.IContainerProviderExtensions.Resolve<Prism.Modularity.IModuleManager>(Prism.Ioc.ContainerLocator.Current);
			navigation_logic = ClientLogic.LANROTONavigation.Instace.NavigationLogic;
			// Starts in login mode; the paired setter leaves IsDomainAuthorization false.
			IsLoginAuthorization = true;
			OpenRegistrationCommand = new ClientCommand.SyncCommand(() =>
			{
				module_manager.LoadModule("PageRegistrationModule");
				navigation_logic.ChangeApplicationPage(Extensions.Enums.FrontEnd.ApplicationPageName.PageRegistration);
			});
			OpenDocumentationInBrowserCommand = new ClientCommand.SyncCommand(() => System.Diagnostics.Process.Start("https://docs.example/Documentation"));
			ReloadClientCommand = new ClientCommand.SyncCommand(() => ClientLogic.LANROTOGeneral.Instace.ApplicationLogic.Reload());
			NotificationPopup = new ClientUserControls.NotificationPopupViewModel();
			EmployerLoginCommand = new ClientCommand.SyncCommand<bool>(employer => IsEmployer = employer);
			GetServersAsyncCommand = new ClientCommand.AsyncCommand(async (@object) =>
			{
				await GetServersInfoAsync();
			});
			RestorePasswordCommand = new ClientCommand.AsyncCommand(async (@object, cancellation_token) =>
			{
				// The dialog reports its outcome through a "Boolean1" parameter; the info dialog
				// is shown only when it is true.
				Prism.Services.Dialogs.IDialogResult dialog_result = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowDialog("DialogRestorePasswordView", cancellation_token_source.Token);
				bool is_restore = dialog_result.Parameters.GetValue<bool>("Boolean1");
				if (is_restore)
				{
					_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Информация по восстановлению пароля была отправлена на адрес электронной почты", cancellation_token_source.Token, "Восстановление пароля", "Ок");
				}
			});
			LogInAsyncCommand = new ClientCommand.AsyncCommand<bool>(LogInAsync);
			RememberMe = true;
			Extensions.GeneralClass.ForgetSafely(GetServersAsyncCommand.ExecuteAsync());
			// A "logoff" command-line key skips automatic sign-in, so the page waits for manual
			// input.
			if (Extensions.GeneralClass.GetCommandString().ContainsKey("logoff"))
			{
				return;
			}
			Extensions.LocalSettingsModels.AuthorizationDataV2[] authorization_datas = CoreLogicC.CoreLogicFactory.Instance.DBSettings.ReadSetting<Extensions.LocalSettingsModels.AuthorizationDataV2>("AuthorizationDataV2");
			// Auto sign-in starts only when some saved entry is marked IsDefault. LogInAsync(true)
			// then uses the first such entry.
			if (System.Linq.Enumerable.Any(authorization_datas, authorization_data => authorization_data.IsDefault))
			{
				_ = LogInAsyncCommand.ExecuteAsync(true);
			}
		}
		/// <summary>
		/// Progress&lt;string&gt; raises this on the synchronization context it captured when
		/// created, so the state text reaches the bound view on that context.
		/// </summary>
		private void Authorization_Progress_ProgressChanged(object sender, string e)
		{
			AuthorizationState = e;
		}
		private async System.Threading.Tasks.Task InitDomainInfoAsync()
		{
			Extensions.Interfaces.Logic.LoginServer.ILoginLogic login_logic = CoreLogicC.CoreLogicFactory.Instance.LoginLogic;
			// A machine in a domain switches to domain mode; otherwise the paired setters force
			// login mode.
			IsPartOfDomain = await login_logic.PartOfDomain(cancellation_token_source.Token);
			IsDomainAuthorization = IsPartOfDomain;
		}
		private async System.Threading.Tasks.Task GetServersInfoAsync()
		{
			// The list is cleared before the await, so the view shows it empty while
			// SearchingServers is true. Servers are then added in Name order.
			SearchingServers = true;
			ServersInfo.Clear();
			Extensions.CommonTypes.LicenseType.CommonServerInfo[] servers = await CoreLogicC.CoreLogicFactory.Instance.LicenseLogic.GetServersInfoAsync(cancellation_token_source.Token);
			ServersInfo.AddRange(System.Linq.Enumerable.OrderBy(servers, s => s.Name));
			SearchingServers = false;
		}
		private void GetContractorsInfo(Extensions.CommonTypes.LicenseType.CommonServerInfo server_info)
		{
			// Contractors are copied into a new array sorted by NameContractor; a null server
			// gives a null list.
			ContractorsInfo = server_info is null ? null : System.Linq.Enumerable.ToArray(System.Linq.Enumerable.OrderBy(SelectedServerInfo.Contractors, c => c.NameContractor));
		}
		private async System.Threading.Tasks.Task LogInAsync(bool is_auto_login)
		{
			// Saved entries are read once and reused by every branch below, including the match
			// after a manual sign-in.
			Extensions.LocalSettingsModels.AuthorizationDataV2[] authorization_datas = CoreLogicC.CoreLogicFactory.Instance.DBSettings.ReadSetting<Extensions.LocalSettingsModels.AuthorizationDataV2>("AuthorizationDataV2");
			Extensions.CommonTypes.LicenseType.CommonServerInfo[] servers = await CoreLogicC.CoreLogicFactory.Instance.LicenseLogic.GetServersInfoAsync(cancellation_token_source.Token);
			// Refreshes each saved entry with the server object just fetched, matched by Name, and
			// with its contractor matched by IdContractor. An entry with no matching server is
			// left as stored. Duplicate names or ids make SingleOrDefault throw
			// InvalidOperationException.
			foreach (Extensions.LocalSettingsModels.AuthorizationDataV2 authorization_data in authorization_datas)
			{
				Extensions.CommonTypes.LicenseType.CommonServerInfo common_server_info = servers?.SingleOrDefault(server_info => server_info.Name == authorization_data.CurrentServer.Name);
				if (common_server_info is not null)
				{
					authorization_data.CurrentServer = common_server_info;
					// A null CurrentContractor compares its null id with every contractor id, so
					// it matches none and stays null.
					Extensions.CommonTypes.LicenseType.CommonContractor common_contractor = common_server_info.Contractors.SingleOrDefault(contractor => contractor.IdContractor == authorization_data.CurrentContractor?.IdContractor);
					if (common_contractor is not null)
					{
						authorization_data.CurrentContractor = common_contractor;
					}

					CoreLogicC.CoreLogicFactory.Instance.DBSettings.WriteSetting("AuthorizationDataV2", authorization_data);
				}
			}

			// An "adata" command-line key names a saved entry by Id and takes priority over both
			// auto and manual sign-in. Convert.ToInt32 throws on a non-numeric value. An unknown
			// Id falls through to the branches below.
			if (Extensions.GeneralClass.GetCommandString().ContainsKey("adata"))
			{
				string id_adata_s = Extensions.GeneralClass.GetCommandString()["adata"];
				int id_adata = System.Convert.ToInt32(id_adata_s);
				Extensions.LocalSettingsModels.AuthorizationDataV2 authorization_data = System.Linq.Enumerable.SingleOrDefault(authorization_datas, data => data.Id == id_adata);
				if (authorization_data is not null)
				{
					string email = authorization_data.CurrentEmail;
					// Domain entries send an empty password, so only the login path uses the
					// stored one.
					string password = authorization_data.IsDomainAuthorization ? string.Empty : authorization_data.OpenPassword;
					Extensions.CommonTypes.LicenseType.CommonServerInfo server = authorization_data.CurrentServer;
					Extensions.CommonTypes.LicenseType.CommonContractor contractor = authorization_data.CurrentContractor;
					bool is_domain_auth = authorization_data.IsDomainAuthorization;
					// A saved entry with no contractor is passed with the employer flag set. For
					// example, CurrentContractor null gives IsEmployer true, so the contractor
					// check in ConnectingAsync is skipped.
					_ = await ConnectingAsync(new Model.Auth.PageAuthorizationModel(email, password, server, contractor is null, contractor, is_domain_auth), cancellation_token_source.Token);
					return;
				}
			}

			// Neither this branch nor the "adata" branch passes its result to SetConnectionState
			// or resets the form; only the manual branch below does.
			if (is_auto_login)
			{
				if (System.Linq.Enumerable.Any(authorization_datas, authorization_data => authorization_data.IsDefault))
				{
					Extensions.LocalSettingsModels.AuthorizationDataV2 authorization_data = System.Linq.Enumerable.First(authorization_datas, data => data.IsDefault);
					string email = authorization_data.CurrentEmail;
					string password = authorization_data.IsDomainAuthorization ? string.Empty : authorization_data.OpenPassword;
					Extensions.CommonTypes.LicenseType.CommonServerInfo server = authorization_data.CurrentServer;
					Extensions.CommonTypes.LicenseType.CommonContractor contractor = authorization_data.CurrentContractor;
					bool is_domain_authorization = authorization_data.IsDomainAuthorization;
					_ = await ConnectingAsync(new Model.Auth.PageAuthorizationModel(email, password, server, contractor is null, contractor, is_domain_authorization), cancellation_token_source.Token);
				}
			}
			else
			{
				// Manual sign-in uses the bound form values, with an empty password in domain
				// mode.
				ClientExtensions.Types.ConnectingResultType connection_result = await ConnectingAsync(new Model.Auth.PageAuthorizationModel(Email, IsDomainAuthorization ? string.Empty : Password, SelectedServerInfo, IsEmployer, SelectedContractorInfo, IsDomainAuthorization), cancellation_token_source.Token);
				ClientLogic.LANROTOGeneral.Instace.ApplicationLogic.SetConnectionState(connection_result);
				switch (connection_result)
				{
					case ClientExtensions.Types.ConnectingResultType.Successful:
						// Looks up the saved entry for this email, server name and contractor id.
						// Two employer entries match on null == null. The lookup must run before
						// the form is reset below, since it reads SelectedServerInfo.
						Extensions.LocalSettingsModels.AuthorizationDataV2 authorization_data = System.Linq.Enumerable.SingleOrDefault(authorization_datas, data => data.CurrentEmail == Email && data.CurrentServer.Name == SelectedServerInfo.Name && data.CurrentContractor?.IdContractor == SelectedContractorInfo?.IdContractor);

						if (authorization_data is null)
						{
							authorization_data = new Extensions.LocalSettingsModels.AuthorizationDataV2(string.Empty, Email, SelectedServerInfo, SelectedContractorInfo, IsDomainAuthorization, false);
						}

						// With RememberMe on, every other entry loses IsDefault and is written
						// back before this one becomes the only default. This keeps a single
						// default for auto sign-in. With it off, the stored password and default
						// flag are cleared.
						if (RememberMe)
						{
							authorization_data.OpenPassword = IsDomainAuthorization ? string.Empty : Password;
							foreach (Extensions.LocalSettingsModels.AuthorizationDataV2 data in authorization_datas)
							{
								data.IsDefault = false;
								CoreLogicC.CoreLogicFactory.Instance.DBSettings.WriteSetting("AuthorizationDataV2", data);
							}
							authorization_data.IsDefault = true;
						}
						else
						{
							authorization_data.OpenPassword = string.Empty;
							authorization_data.IsDefault = false;
						}

						// The entry is written in both cases, so even an entry remembered without
						// a password keeps its email, server and contractor.
						CoreLogicC.CoreLogicFactory.Instance.DBSettings.WriteSetting("AuthorizationDataV2", authorization_data);

						// Clearing SelectedServerInfo runs its setter, which also empties
						// ContractorsInfo and IsPartOfDomain. Setting IsEmployer clears
						// SelectedContractorInfo a second time.
						Password = Email = string.Empty;
						SelectedServerInfo = null;
						SelectedContractorInfo = null;
						IsEmployer = false;
						break;
					// After a wrong email or password (reported as MailNotConfirm) or a cancel,
					// only the password is cleared, so the user can retry with the same selection.
					case ClientExtensions.Types.ConnectingResultType.MailNotConfirm:
						Password = string.Empty;
						break;
					case ClientExtensions.Types.ConnectingResultType.Cancel:
						Password = string.Empty;
						break;
					// A FatalApplication result resets the whole form, as a success does, but
					// saves nothing.
					case ClientExtensions.Types.ConnectingResultType.FatalApplication:
						Password = Email = string.Empty;
						SelectedServerInfo = null;
						SelectedContractorInfo = null;
						IsEmployer = false;
						break;
					default:
						break;
				}
			}
		}
		/// <summary>
		/// Checks run in order and the first failure shows a notification and returns Failed. The
		/// email and password checks are skipped in domain mode. A null server, a server with no
		/// Uri, and a contractor login with no contractor also fail. For example, domain mode with
		/// empty email and password still reaches the server checks.
		/// </summary>
		private async System.Threading.Tasks.Task<ClientExtensions.Types.ConnectingResultType> ConnectingAsync(Model.Auth.PageAuthorizationModel authorization_data, System.Threading.CancellationToken cancel_token)
		{
			if (string.IsNullOrWhiteSpace(authorization_data.Email) && !authorization_data.IsDomainAuth)
			{
				NotificationPopup.SetNotification("Введите почту");
				return ClientExtensions.Types.ConnectingResultType.Failed;
			}
			else if (string.IsNullOrEmpty(authorization_data.Password) && !authorization_data.IsDomainAuth)
			{
				NotificationPopup.SetNotification("Введите пароль");
				return ClientExtensions.Types.ConnectingResultType.Failed;
			}
			else if (authorization_data.Server is null)
			{
				NotificationPopup.SetNotification("Выберите заказчика");
				return ClientExtensions.Types.ConnectingResultType.Failed;
			}
			else if (string.IsNullOrEmpty(authorization_data.Server.Uri))
			{
				NotificationPopup.SetNotification("Нет доступных серверов");
				return ClientExtensions.Types.ConnectingResultType.Failed;
			}
			else if (!authorization_data.IsEmployer && authorization_data.Contractor is null)
			{
				NotificationPopup.SetNotification("Выберите подрядчика");
				return ClientExtensions.Types.ConnectingResultType.Failed;
			}

			// The server is set again here because the saved-entry paths never go through
			// SelectedServerInfo's setter.
			CoreLogicC.CoreLogicFactory.Instance.SystemLogic.SetCurrentServer(authorization_data.Server);
			// -1 stands for "no contractor" in the login call.
			int id_contractor = authorization_data.Contractor?.IdContractor ?? -1;
			Extensions.Enums.BackEnd.LogInResult login_result;
			System.Progress<string> progress = new();
			// Unsubscribed in finally, so a finished attempt no longer updates AuthorizationState.
			progress.ProgressChanged += Authorization_Progress_ProgressChanged;
			try
			{
				// Only this call takes cancel_token. The dialogs and profile calls below use the
				// field's current token, which CancelAllOperations may have replaced in the
				// meantime.
				switch (login_result = await CoreLogicC.CoreLogicFactory.Instance.LoginLogic.LogInTALDANEXAsync(authorization_data.Email, authorization_data.Password, Get2FAPinMetod, id_contractor, authorization_data.IsDomainAuth, cancel_token, progress))
				{
					case Extensions.Enums.BackEnd.LogInResult.Successfully:
						Extensions.Interfaces.Logic.MainServer.IGeneralInfoLogic general_info_logic = CoreLogicC.CoreLogicFactory.Instance.GeneralInfoLogic;
						bool? is_accepted_license_agreement = await general_info_logic.IsAcceptedLicenseAgreementAsync(cancellation_token_source.Token);
						// A null agreement state ends the attempt as Cancel; false asks the user;
						// true goes straight on to loading the profile.
						if (is_accepted_license_agreement is null)
						{
							return ClientExtensions.Types.ConnectingResultType.Cancel;
						}
						else if (is_accepted_license_agreement == false)
						{
							Prism.Services.Dialogs.IDialogResult dialog_result = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowDialog("DialogTermsOfUseView", cancellation_token_source.Token);
							bool is_accepted = dialog_result.Parameters.GetValue<bool>("Boolean1");
							if (is_accepted)
							{
								await general_info_logic.SetAcceptedLicenseAgreementAsync(cancellation_token_source.Token);
							}
							else
							{
								// If the terms are declined, the session is logged off and
								// shutdown is requested. If the process is still alive 30 seconds
								// later, FailFast ends it at once.
								CoreLogicC.CoreLogicFactory.Instance.LoginLogic.LogOffTALDANEX();
								System.Windows.Application.Current.Shutdown();
								await System.Threading.Tasks.Task.Delay(System.TimeSpan.FromSeconds(30));
								System.Environment.FailFast("Время завершения приложения истекло.");
							}
						}

						// The profile's Id is stored in the local settings and the profile is
						// cached before the main module loads, so the main page has them when it
						// opens.
						Extensions.CommonTypes.GeneralType.CommonUser my_user_profile = await general_info_logic.GetMyProfileAsync(cancellation_token_source.Token);
						ClientLogic.LANROTOGeneral.Instace.LocalSettingsLogic.SetUserId(my_user_profile.Id);
						ClientLogic.LANROTOGeneral.Instace.SetMyUserProfile(my_user_profile);
						module_manager.LoadModule("PageMainModule");
						navigation_logic.ChangeApplicationPage(Extensions.Enums.FrontEnd.ApplicationPageName.PageMain);
						ClientLogic.LANROTOGeneral.Instace.ApplicationLogic.SetConnectionState(ClientExtensions.Types.ConnectionState.Connected);
						return ClientExtensions.Types.ConnectingResultType.Successful;
					case Extensions.Enums.BackEnd.LogInResult.Unsuccessful:
						NotificationPopup.SetNotification("Неверно введены почта или пароль");
						// A wrong email or password is reported as MailNotConfirm, so LogInAsync
						// clears only the password.
						return ClientExtensions.Types.ConnectingResultType.MailNotConfirm;
					case Extensions.Enums.BackEnd.LogInResult.EmailNotConfirm:
						// An unconfirmed email opens the confirmation page and returns Successful,
						// so LogInAsync saves the entry and resets the form as for a real sign-in.
						module_manager.LoadModule("PageRegistrationModule");
						navigation_logic.OpenConfirmationEmailPage(authorization_data.Email);
						return ClientExtensions.Types.ConnectingResultType.Successful;
					case Extensions.Enums.BackEnd.LogInResult.LicenseNotFound:
						NotificationPopup.SetNotification("Лицензия подрядчика не найдена");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					case Extensions.Enums.BackEnd.LogInResult.LicenseNotActivated:
						NotificationPopup.SetNotification("Лицензия подрядчика не активирована");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					case Extensions.Enums.BackEnd.LogInResult.LicenseExpired:
						NotificationPopup.SetNotification("Срок действия лицензии закончился");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					case Extensions.Enums.BackEnd.LogInResult.LicenseLimitEnded:
						NotificationPopup.SetNotification("Достигнут лимит лицензий");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					case Extensions.Enums.BackEnd.LogInResult.NumberOfAttemptsHasExpired:
						NotificationPopup.SetNotification("Количество попыток ввода PIN закончилось");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					case Extensions.Enums.BackEnd.LogInResult.UserIsBlocked:
						NotificationPopup.SetNotification("Ваш аккаунт заблокирован, для уточнения причины проверьте свою почту или напишите в техподдержку.");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					case Extensions.Enums.BackEnd.LogInResult.UserIsNotCustomer:
						NotificationPopup.SetNotification("Вы не являетесь заказчиком");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					case Extensions.Enums.BackEnd.LogInResult.RemoteWorkNotAllowed:
						_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Для этого пользователя запрещена удалённая работа в рабочее время. Попробуйте зайти позже или обратитесь к своему руководителю за информацией.", cancellation_token_source.Token, string.Empty, "Ок");
						return ClientExtensions.Types.ConnectingResultType.Failed;
					// Any result not listed throws ArgumentOutOfRangeException. No catch below
					// handles it, so it reaches the caller.
					default:
						throw new System.ArgumentOutOfRangeException();
				}
			}
			catch (System.OperationCanceledException)
			{
				NotificationPopup.SetNotification("Отменено пользователем");
				return ClientExtensions.Types.ConnectingResultType.Cancel;
			}
			catch (CoreLogicC.LogicExceptions.FatalApplicationException)
			{
				NotificationPopup.SetNotification("Переустановите программу");
				return ClientExtensions.Types.ConnectingResultType.FatalApplication;
			}
			catch (CoreLogicC.LogicExceptions.NotEnoughDiskSpaceException exception)
			{
				_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(exception.Message, cancellation_token_source.Token, string.Empty, "Ок");
				return ClientExtensions.Types.ConnectingResultType.FatalApplication;
			}
			catch (System.ServiceModel.FaultException<Extensions.Exceptions.Pipe.NotEnoughSpaceException> exception)
			{
				_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(exception.Message, cancellation_token_source.Token, string.Empty, "Ок");
				return ClientExtensions.Types.ConnectingResultType.FatalApplication;
			}
			catch (System.ServiceModel.FaultException<Extensions.Exceptions.Pipe.ServerNotFoundException>)
			{
				_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Не удалось соединиться с сервером.\r\nСевер не найден или нет связи.\r\nПовторите попытку позже.", cancellation_token_source.Token, string.Empty, "Ок");
				return ClientExtensions.Types.ConnectingResultType.FatalApplication;
			}
			catch (System.ServiceModel.FaultException<Extensions.Exceptions.Pipe.NotValidCertificateException>)
			{
				_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Сертификат клиента недействителен.\r\nОбратитесь в службу поддержки", cancellation_token_source.Token, string.Empty, "Ок");
				return ClientExtensions.Types.ConnectingResultType.FatalApplication;
			}
			catch (System.ServiceModel.FaultException<Extensions.Exceptions.Net.ServerOnMaintenanceException> exception)
			{
				_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(exception.Message, cancellation_token_source.Token, string.Empty, "Ок");
				return ClientExtensions.Types.ConnectingResultType.Cancel;
			}
			catch (System.ServiceModel.FaultException<Extensions.Exceptions.Net.AccessDeniedException> exception)
			{
				_ = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(exception.Message, cancellation_token_source.Token, string.Empty, "Ок");
				return ClientExtensions.Types.ConnectingResultType.Cancel;
			}
			finally
			{
				progress.ProgressChanged -= Authorization_Progress_ProgressChanged;
			}
		}
		/// <summary>
		/// Only tokens taken after this call come from the new source. A method already running
		/// keeps reading the field and so picks up the new token at its next call.
		/// </summary>
		public void CancelAllOperations()
		{
			cancellation_token_source.Cancel();
			cancellation_token_source = new System.Threading.CancellationTokenSource();
		}
		/// <summary>
		/// Hands the login logic a way to get the second factor. It returns the entered string when
		/// the dialog reports "Boolean1" true, and null otherwise.
		/// </summary>
		private static string Get2FAPinMetod()
		{
			// The login logic asks for the PIN off the UI thread and waits; an empty PIN cancels the sign-in.
			Prism.Services.Dialogs.IDialogResult dialog_result = System.Windows.Application.Current.Dispatcher.Invoke(() => ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInputEditTextBlackDialog("Введите PIN, отправленный вам для входа", "Двухфакторная аутентификация", System.Threading.CancellationToken.None)).Result;
			return dialog_result.Parameters.GetValue<bool>("Boolean1") ? dialog_result.Parameters.GetValue<string>("String1") : null;
		}
	}
}
