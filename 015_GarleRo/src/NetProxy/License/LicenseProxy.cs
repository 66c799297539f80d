using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.LicenseType;
using GarleRo.LicenseService;

namespace GarleRo.NetProxy.License
{
	/// <inheritdoc />
	/// <summary>Прокси сервера лицензий</summary>
	public sealed class LicenseProxy : BaseProxy<LicenseHostClient>
	{
		/// <summary>Конструктор класса <see cref="LicenseProxy" /></summary>
		/// <param name="endpoint_list">Список адрессов подключения</param>
		/// <param name="server_name">Имя сервера</param>
		public LicenseProxy(IEnumerable<string> endpoint_list, string server_name) : base(endpoint_list, server_name) { }

		/// <inheritdoc />
		protected override void Create(out LicenseHostClient client, EndpointAddress end_point, Binding binding)
		{
			// The generated client constructor takes the binding first and the endpoint second,
			// which is the reverse of the order this override receives them in.
			client = new LicenseHostClient(binding, end_point);
		}

		/// <inheritdoc />
		protected override Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			// On restart, the accessor is run again through the same UseServiceReferenceAsync path
			// that ordinary calls use, with the restart's own cancellation token.
			return UseServiceReferenceAsync(accessor, local_cancel_token);
		}

		/// <inheritdoc />
		protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			// This proxy has no work to do before a restart, so it returns a task that has already
			// completed.
			return Task.CompletedTask;
		}

		/// <summary>Серверы СДП, на которые выданы лицензии</summary>
		public async Task<CommonServerInfo[]> GetServersInfoAsync(CancellationToken local_cancel_token)
		{
			CommonServerInfo[] servers = null;
			// The lambda stores the service result in the outer local, so servers stays null if
			// the call never assigns it.
			await UseServiceReferenceAsync(async p_client =>
			{
				servers = await p_client.GetServersInfoAsync().ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return servers;
		}

		/// <summary>Логотип сервера СДП</summary>
		/// <param name="name_s">Имя сервера</param>
		public async Task<byte[]> GetServerLogoAsync(string name_s, CancellationToken local_cancel_token)
		{
			byte[] logo = null;
			// The same capture pattern applies here, so logo stays null whenever the service call
			// does not complete the assignment.
			await UseServiceReferenceAsync(async p_client =>
			{
				logo = await p_client.GetServerLogoAsync(name_s).ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return logo;
		}
	}
}
