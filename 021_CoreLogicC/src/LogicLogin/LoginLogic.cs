using System;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using CoreLogic.DataInfo;
using CoreLogic.Utility;
using CoreLogicC.LogicExceptions;
using CoreLogicC.LogicLocal;
using CoreLogicC.MainServer;
using Extensions;
using Extensions.CommonTypes.LicenseType;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions.License;
using Extensions.Exceptions.Net;
using Extensions.GlobalVariables;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.LoginServer;
using Extensions.Logger;
using GarleRo.LoginService;
using GarleRo.NetProxy.Authorization;
using GarleRo.NetProxy.Main;
using GarleRo.PipeProxy.Service;

namespace CoreLogicC.LogicLogin
{
	/// <summary>
	/// Вход в СДП: токен от сервера авторизации (пароль с PIN второго фактора или доменная учётная запись),
	/// затем сеанс главного сервера и сеанс локальной службы СДП с этим токеном.
	/// </summary>
	internal sealed class LoginLogic : ILoginLogic
	{
		/// <summary> Попыток ввода PIN второго фактора. </summary>
		internal const int PinAttempts = 3;
		/// <summary>
		/// Used both as the wait limit in CloseSession and as the cancellation timeout inside
		/// CloseSessionAsync.
		/// </summary>
		private static readonly TimeSpan LogOffTimeout = TimeSpan.FromSeconds(10);

		private readonly ISystemLogic system_logic;
		private readonly ClientSettingsLogic client_settings_logic;
		private readonly NetworkQualityLogic network_quality_logic;
		private readonly BugTrackerLogic bug_tracker_logic;
		/// <summary>
		/// Set only after both proxies have started. It is cleared only through
		/// Interlocked.Exchange in CloseSession.
		/// </summary>
		private SessionInfo session;

		public LoginLogic(ISystemLogic system_logic, ClientSettingsLogic client_settings_logic,
			NetworkQualityLogic network_quality_logic, BugTrackerLogic bug_tracker_logic)
		{
			this.system_logic = system_logic;
			this.client_settings_logic = client_settings_logic;
			this.network_quality_logic = network_quality_logic;
			this.bug_tracker_logic = bug_tracker_logic;
		}

		/// <summary> Открытый сеанс; null до входа и после выхода. </summary>
		internal SessionInfo Session => session;

		public async Task<LogInResult> LogInTALDANEXAsync(string email, string open_password, Func<string> get_2_fa_pin_method,
			int id_contractor, bool domain_authorization, CancellationToken local_cancel_token, IProgress<string> progress)
		{
			// The server is checked before the old session closes, so a missing server leaves the
			// open session untouched.
			CommonServerInfo server = system_logic.GetCurrentServer() ?? throw new InvalidOperationException("Не выбран сервер СДП.");
			// An open session is always closed before a new login, so a failed login leaves no
			// session at all.
			CloseSession();
			client_settings_logic.CheckFreeSpace();

			progress?.Report("Авторизация");
			(LogInResult result, Guid token) = domain_authorization
				? await AuthorizeWithDomainAsync(server, id_contractor, local_cancel_token, progress).ConfigureAwait(false)
				: await AuthorizeAsync(server, email, open_password, get_2_fa_pin_method, id_contractor, local_cancel_token, progress).ConfigureAwait(false);
			// A failed authorization returns before any proxy is created.
			if (result != LogInResult.Successfully) return result;

			progress?.Report("Подключение к серверу");
			// Declared outside the try so the catch can dispose whichever proxy has already
			// started.
			MainProxy main_proxy = null;
			ServicesProxy services_proxy = null;
			try
			{
				main_proxy = await StartMainProxyAsync(server, token, local_cancel_token).ConfigureAwait(false);
				progress?.Report("Подключение диска СДП");
				services_proxy = await StartServicesAsync(server, token, local_cancel_token).ConfigureAwait(false);
			}
			catch
			{
				// On failure or cancellation, any started proxies are disposed and the exception
				// is rethrown; session stays null.
				services_proxy?.Dispose();
				main_proxy?.Dispose();
				throw;
			}

			// The session is published only after both proxies have started, so it never holds a
			// half-open pair.
			session = new SessionInfo(token, server, id_contractor, main_proxy, services_proxy);
			// The host of the first main endpoint is pinged. Setting it resumes the quality
			// checks.
			network_quality_logic.Host = new Uri(ServerEndpoints.Main(server)[0]).Host;
			Log.Instance.For(this).Info($"Вход на сервер {server.Name} выполнен");
			return LogInResult.Successfully;
		}

		/// <summary>
		/// Отмечает штатное завершение работы и закрывает сеансы службы и главного сервера (не дольше 10 секунд).
		/// </summary>
		public void LogOffTALDANEX()
		{
			bug_tracker_logic.Stop();
			CloseSession();
		}

		private void CloseSession()
		{
			// The Exchange makes the close run once even if callers race; the second caller sees
			// null and returns.
			SessionInfo closing = Interlocked.Exchange(ref session, null);
			if (closing == null) return;

			// Pinging stops before the slow close begins.
			network_quality_logic.Host = null;
			try
			{
				// Task.Run keeps the awaits off the caller's context, so Wait cannot deadlock on
				// the UI thread. It blocks for at most 10 seconds.
				if (!Task.Run(() => CloseSessionAsync(closing)).Wait(LogOffTimeout))
					Log.Instance.For(this).Warn("Сеанс не закрыт за отведённое время");
			}
			catch (AggregateException exception)
			{
				// Faults from closing are logged, not thrown, so logoff always completes.
				Log.Instance.For(this).Warn($"Сеанс закрыт с ошибкой: {exception.InnerException?.Message}");
			}
			finally
			{
				// The proxies are disposed even after a timeout or fault, services first, in the
				// same order they are closed.
				closing.ServicesProxy.Dispose();
				closing.MainProxy.Dispose();
			}
		}

		public async Task GetPasswordRecoveryCodeAsync(string email, CancellationToken local_cancel_token)
		{
			using AuthorizationProxy proxy = await ConnectAuthorizationAsync(CurrentServer, null, local_cancel_token).ConfigureAwait(false);
			await proxy.GetPasswordRecoveryCodeAsync(email, local_cancel_token).ConfigureAwait(false);
		}

		public async Task PasswordRecoveryAsync(string pass_code, string sha512_hash_pass, string salt, CancellationToken local_cancel_token)
		{
			using AuthorizationProxy proxy = await ConnectAuthorizationAsync(CurrentServer, null, local_cancel_token).ConfigureAwait(false);
			await proxy.PasswordRecoveryAsync(pass_code, sha512_hash_pass, salt, local_cancel_token).ConfigureAwait(false);
		}

		/// <summary>
		/// The token only prevents the check from starting; it does not stop a running check.
		/// </summary>
		public Task<bool> PartOfDomain(CancellationToken local_cancel_token) => Task.Run(() => GeneralClass.PartOfDomain(), local_cancel_token);

		public string GetUserDomainName() => $@"{Environment.UserDomainName}\{Environment.UserName}";

		/// <summary>
		/// Привязывает доменную учётную запись этого компьютера к пользователю открытого сеанса.
		/// </summary>
		public async Task BindDomainAuthorizationAsync(int id_user, CancellationToken local_cancel_token)
		{
			// Binding uses the token of the open session.
			SessionInfo current = session ?? throw new InvalidOperationException("Сеанс СДП не открыт.");
			// Progress reports from this proxy are discarded.
			using var proxy = new DomainAuthorizationProxy(ServerEndpoints.DomainLogin(current.Server), current.Server.Name, new Progress<string>());
			await ProxyStarter.StartAsync(proxy, local_cancel_token).ConfigureAwait(false);
			await proxy.BindDomainAuthorizationAsync(id_user, current.Token, local_cancel_token).ConfigureAwait(false);
		}

		/// <summary>
		/// Ответ сервера авторизации в результат входа. Без токена - неверные данные; запрос второго фактора -
		/// до <see cref="PinAttempts"/> попыток PIN, пустой PIN - отмена входа; отказы сервера по лицензии и учётной записи -
		/// соответствующие результаты. Прочие ошибки (сервер на обслуживании, нет связи) уходят вызывающему.
		/// </summary>
		internal static async Task<(LogInResult result, Guid token)> CheckAuthorizationAsync(Func<Task<Guid?>> authorize,
			Func<string, Task<Guid?>> authorize_2fa, Func<string> get_2_fa_pin_method)
		{
			// The outer catches map faults from either authorize or authorize_2fa. With no
			// authorize_2fa (domain sign-in), a second-factor request ends as
			// NumberOfAttemptsHasExpired.
			try
			{
				Guid? token;
				try
				{
					// A null token without a fault means wrong credentials, which gives
					// Unsuccessful.
					token = await authorize().ConfigureAwait(false);
				}
				catch (FaultException<TwoFactorRequiredException>) when (authorize_2fa != null)
				{
					token = null;
					// At most PinAttempts PINs; the loop stops at the first token. Example: null
					// for PINs 1 and 2 and a token for 3 gives Successfully; three nulls give
					// NumberOfAttemptsHasExpired.
					for (int attempt = 0; attempt < PinAttempts && token == null; attempt++)
					{
						string pin = get_2_fa_pin_method();
						// No catch below takes this exception, so the cancellation reaches the
						// caller.
						if (string.IsNullOrEmpty(pin)) throw new OperationCanceledException("Ввод PIN отменён.");
						token = await authorize_2fa(pin).ConfigureAwait(false);
					}

					if (token == null) return (LogInResult.NumberOfAttemptsHasExpired, Guid.Empty);
				}

				return token is Guid value ? (LogInResult.Successfully, value) : (LogInResult.Unsuccessful, Guid.Empty);
			}
			catch (FaultException<TwoFactorRequiredException>) { return (LogInResult.NumberOfAttemptsHasExpired, Guid.Empty); }
			catch (FaultException<EmailNotConfirmException>) { return (LogInResult.EmailNotConfirm, Guid.Empty); }
			catch (FaultException<LicenseNotFoundException>) { return (LogInResult.LicenseNotFound, Guid.Empty); }
			catch (FaultException<LicenseNotActivatedException>) { return (LogInResult.LicenseNotActivated, Guid.Empty); }
			catch (FaultException<LicenseExpiredException>) { return (LogInResult.LicenseExpired, Guid.Empty); }
			catch (FaultException<LicenseLimitEndedException>) { return (LogInResult.LicenseLimitEnded, Guid.Empty); }
			catch (FaultException<UserIsBlockedException>) { return (LogInResult.UserIsBlocked, Guid.Empty); }
			catch (FaultException<UserIsNotCustomerException>) { return (LogInResult.UserIsNotCustomer, Guid.Empty); }
		}

		private static async Task<(LogInResult, Guid)> AuthorizeAsync(CommonServerInfo server, string email, string open_password,
			Func<string> get_2_fa_pin_method, int id_contractor, CancellationToken local_cancel_token, IProgress<string> progress)
		{
			using AuthorizationProxy proxy = await ConnectAuthorizationAsync(server, progress, local_cancel_token).ConfigureAwait(false);
			// The salt is fetched for this e-mail first. Only the salted hash is sent, never the
			// password.
			string salt = await proxy.GetSaltAsync(email, local_cancel_token).ConfigureAwait(false);
			// Как при регистрации: SHA512 от SHA512 пароля с солью.
			string salt_hash = ProfileLogic.SaltHash(open_password, salt);
			// Both delegates use this proxy. They are awaited inside the method, so they run
			// before the using disposes it.
			return await CheckAuthorizationAsync(
				() => proxy.AuthorizationAsync(email, salt_hash, local_cancel_token, id_contractor),
				pin => proxy.Authorization2FAAsync(email, salt_hash, pin, local_cancel_token, id_contractor),
				get_2_fa_pin_method).ConfigureAwait(false);
		}

		private static async Task<(LogInResult, Guid)> AuthorizeWithDomainAsync(CommonServerInfo server, int id_contractor,
			CancellationToken local_cancel_token, IProgress<string> progress)
		{
			// The proxy is given the progress directly, so a null progress is replaced.
			using var proxy = new DomainAuthorizationProxy(ServerEndpoints.DomainLogin(server), server.Name, progress ?? new Progress<string>());
			await ProxyStarter.StartAsync(proxy, local_cancel_token).ConfigureAwait(false);
			// Domain sign-in has no second factor.
			return await CheckAuthorizationAsync(() => proxy.AuthorizationWithDomainAsync(id_contractor, local_cancel_token), null, null).ConfigureAwait(false);
		}

		private static async Task<AuthorizationProxy> ConnectAuthorizationAsync(CommonServerInfo server, IProgress<string> progress,
			CancellationToken local_cancel_token)
		{
			var proxy = new AuthorizationProxy(ServerEndpoints.Login(server), server.Name, new LoginProgressCallback(progress));
			return await ProxyStarter.StartOrDisposeAsync(proxy, p => ProxyStarter.StartAsync(p, local_cancel_token)).ConfigureAwait(false);
		}

		private async Task<ServicesProxy> StartServicesAsync(CommonServerInfo server, Guid token, CancellationToken local_cancel_token)
		{
			// The service's File endpoints of the server are passed alongside the local pipe
			// address.
			var proxy = new ServicesProxy(new System.Collections.Generic.List<string> { ServiceAddresses.PipeServer },
				ServerEndpoints.File(server), ServerEndpoints.StreamFile(server), "Служба СДП", Relogin, token);
			// The callback restarts the client with this proxy as the sender.
			proxy.ProxyCallback.ActRelogin = () => Relogin(proxy);
			return await ProxyStarter.StartOrDisposeAsync(proxy, async p =>
			{
				await ProxyStarter.StartLocalServiceAsync(p, local_cancel_token).ConfigureAwait(false);
				// The cache size setting is multiplied by ClientSettingsLogic.MiB before it is
				// passed.
				bool started = await p.LoginServicesInTALDANEXAsync(ClientSettingsLogic.CachePath,
					client_settings_logic.GetFileCacheSize() * ClientSettingsLogic.MiB, server.Name, local_cancel_token, DokanOptionExt.FixedDrive).ConfigureAwait(false);
				// A refusal becomes an exception, so the proxy is not returned and the login
				// fails.
				if (!started) throw new FatalApplicationException("Служба СДП не открыла сеанс.", null);
			}).ConfigureAwait(false);
		}

		private async Task<MainProxy> StartMainProxyAsync(CommonServerInfo server, Guid token, CancellationToken local_cancel_token)
		{
			var proxy = new MainProxy(ServerEndpoints.Main(server), server.Name, token, Relogin);
			return await ProxyStarter.StartOrDisposeAsync(proxy, p => ProxyStarter.ConnectAsync(() => p.OpenSessionAsync(local_cancel_token))).ConfigureAwait(false);
		}

		private static async Task CloseSessionAsync(SessionInfo closing)
		{
			// One 10-second budget is shared by both calls.
			using var timeout = new CancellationTokenSource(LogOffTimeout);
			try
			{
				await closing.ServicesProxy.LogOffServiceAsync(timeout.Token).ConfigureAwait(false);
			}
			finally
			{
				// In finally, so the main session is closed even if the service logoff throws.
				await closing.MainProxy.CloseSessionAsync(timeout.Token).ConfigureAwait(false);
			}
		}

		/// <summary> Служба потеряла связь с сервером: клиент перезапускается и входит заново. </summary>
		private void Relogin(object sender) => system_logic.Restart(sender);

		private CommonServerInfo CurrentServer => system_logic.GetCurrentServer() ?? throw new InvalidOperationException("Не выбран сервер СДП.");

		private sealed class LoginProgressCallback : ILoginHostCallback
		{
			private readonly IProgress<string> progress;

			public LoginProgressCallback(IProgress<string> progress) => this.progress = progress;

			/// <summary>
			/// With a null progress, reports are dropped.
			/// </summary>
			public void DoAuthorizationProgress(string progress_s) => progress?.Report(progress_s);
		}
	}
}
