using System;
using System.Threading;
using System.Threading.Tasks;
using CoreLogic.Utility;
using Extensions.CommonTypes.LicenseType;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.LoginServer;
using GarleRo.NetProxy.Authorization;
using GarleRo.NetProxy.Registration;

namespace CoreLogicC.LogicLogin
{
	/// <summary>
	/// Регистрация на выбранном сервере СДП: по почте и паролю через сервер авторизации или по доменной учётной записи.
	/// </summary>
	internal sealed class RegistrationLogic : IRegistrationLogic
	{
		/// <summary>
		/// The system logic is asked for the selected server on every call, so a change of server
		/// takes effect with the next request.
		/// </summary>
		private readonly ISystemLogic system_logic;

		public RegistrationLogic(ISystemLogic system_logic)
		{
			this.system_logic = system_logic;
		}

		/// <summary>
		/// Every request opens its own proxy to the selected server, and the using declaration
		/// closes it when the request ends, whether or not the call succeeds.
		/// </summary>
		public async Task ConfirmationEmailAsync(string email, int pin_code, CancellationToken local_cancel_token)
		{
			using RegistrationProxy proxy = await ConnectAsync(local_cancel_token).ConfigureAwait(false);
			await proxy.ConfirmationEmailAsync(email, pin_code, local_cancel_token).ConfigureAwait(false);
		}

		public async Task RegistrationAsync(string email, string open_password, string name, string patronymic, string surname,
			bool unsubscribe, CancellationToken local_cancel_token)
		{
			using RegistrationProxy proxy = await ConnectAsync(local_cancel_token).ConfigureAwait(false);
			await proxy.RegistrationAsync(email, open_password, name, patronymic, surname, unsubscribe, local_cancel_token).ConfigureAwait(false);
		}

		public async Task RegistrationWithDomainAsync(string name, string patronymic, string surname, bool unsubscribe,
			CancellationToken local_cancel_token)
		{
			// The server is read once so that the endpoint and the name passed to the proxy come
			// from the same selection.
			CommonServerInfo server = CurrentServer;
			// The using declaration comes before StartAsync, so the proxy is disposed even when
			// starting it fails. The Progress instance has no handler, so status text goes
			// nowhere.
			using var proxy = new DomainAuthorizationProxy(ServerEndpoints.DomainLogin(server), server.Name, new Progress<string>());
			await ProxyStarter.StartAsync(proxy, local_cancel_token).ConfigureAwait(false);
			await proxy.RegistrationWithDomainAsync(name, patronymic, surname, unsubscribe, local_cancel_token).ConfigureAwait(false);
		}

		public async Task ResendingMailAsync(string email, CancellationToken local_cancel_token)
		{
			using RegistrationProxy proxy = await ConnectAsync(local_cancel_token).ConfigureAwait(false);
			await proxy.ResendingMailAsync(email, local_cancel_token).ConfigureAwait(false);
		}

		/// <summary>
		/// The caller owns the returned proxy and disposes it; every caller here does so with a
		/// using declaration.
		/// </summary>
		private async Task<RegistrationProxy> ConnectAsync(CancellationToken local_cancel_token)
		{
			CommonServerInfo server = CurrentServer;
			var proxy = new RegistrationProxy(ServerEndpoints.Login(server), server.Name);
			return await ProxyStarter.StartOrDisposeAsync(proxy, p => ProxyStarter.StartAsync(p, local_cancel_token)).ConfigureAwait(false);
		}

		/// <summary>
		/// This throws InvalidOperationException when no server is selected. It is evaluated on
		/// each access, never cached.
		/// </summary>
		private CommonServerInfo CurrentServer => system_logic.GetCurrentServer() ?? throw new InvalidOperationException("Не выбран сервер СДП.");
	}
}
