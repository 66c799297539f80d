using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreLogic.Utility;
using Extensions;
using Extensions.CommonTypes.LicenseType;
using Extensions.GlobalVariables;
using Extensions.Interfaces.Logic.LoginServer;
using GarleRo.NetProxy.License;

namespace CoreLogicC.LogicLogin
{
	/// <summary>
	/// Серверы СДП, на которые есть лицензии, и их логотипы - от сервера лицензий.
	/// </summary>
	public sealed class LicenseLogic : ILicenseLogic
	{
		private const string ServerName = "Сервер лицензий";

		/// <summary>
		/// Тестовые серверы показываются, если их просят или клиент запущен с ключом --test_servers.
		/// </summary>
		public async Task<CommonServerInfo[]> GetServersInfoAsync(CancellationToken local_cancel_token, bool show_test_servers = false)
		{
			// A fresh proxy for each call, disposed when the method ends; nothing is kept between
			// calls.
			using var proxy = new LicenseProxy(new[] { ServerEndpoints.LicenseServer }, ServerName);
			await ProxyStarter.StartAsync(proxy, local_cancel_token).ConfigureAwait(false);
			// A null answer becomes an empty array, so callers never get null.
			CommonServerInfo[] servers = await proxy.GetServersInfoAsync(local_cancel_token).ConfigureAwait(false) ?? Array.Empty<CommonServerInfo>();
			// Either the argument or the command-line key enables test servers. Without both, test
			// servers are filtered out.
			bool with_test_servers = show_test_servers || GeneralClass.GetCommandString().ContainsKey(CommandLineArguments.TestServers);
			return with_test_servers ? servers : servers.Where(server => !server.IsTestServer).ToArray();
		}

		public async Task<byte[]> GetServerLogoAsync(string name_s, CancellationToken local_cancel_token)
		{
			using var proxy = new LicenseProxy(new[] { ServerEndpoints.LicenseServer }, ServerName);
			await ProxyStarter.StartAsync(proxy, local_cancel_token).ConfigureAwait(false);
			return await proxy.GetServerLogoAsync(name_s, local_cancel_token).ConfigureAwait(false);
		}
	}
}
