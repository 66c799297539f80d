using GarleRo.UpdatePipeService;
using Extensions.CommonTypes.FileType;
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;

namespace GarleRo.PipeProxy.Update
{
	/// <inheritdoc />
	/// <summary>Прокси обновления клиента</summary>
	public class UpdateProxy : BaseProxy<UpdatePipeServerClient>
	{
		/// <inheritdoc />
		/// <summary>Конструктор класса <see cref="T:GarleRo.PipeProxy.Update.UpdateProxy" /></summary>
		/// <param name="endpoint_list">Список адрессов подключения</param>
		/// <param name="server_name">Имя сервера</param>
		public UpdateProxy(IEnumerable<string> endpoint_list, string server_name) : base(endpoint_list, server_name)
		{
		}

		/// <summary>Создаёт подключение с указанным клиентом</summary>
		/// <param name="client">Созданный клиент</param>
		/// <param name="end_point">Конечный адрес подключения</param>
		/// <param name="binding">Привязка, созданная при регистрации сервера</param>
		protected override void Create(out UpdatePipeServerClient client, EndpointAddress end_point, Binding binding)
		{
			// The binding argument is ignored. Messages may be up to 65536000 bytes (62.5 MiB),
			// and no ReceiveTimeout is set, so the binding default applies, unlike the service
			// proxy.
			NetNamedPipeBinding b = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
			{
				MaxReceivedMessageSize = 65536000
			};
			client = new UpdatePipeServerClient(b, end_point);
		}

		/// <summary>Коллбэк, вызывается для перезапуска соединения</summary>
		/// <param name="accessor">Делегат, запросившей перезапуск клиента</param>
		/// <param name="local_cancel_token">Токен отмены</param>
		protected override async Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			// A restart runs the accessor that requested it again through the base method.
			await base.UseServiceReferenceAsync(accessor, local_cancel_token).ConfigureAwait(false);
		}

		/// <summary>Коллбэк, вызывается для принудительного освобождения ресурсов (при завершении приложения)</summary>
		/// <param name="accessor">Делегат, запросившей освобождение ресурсов</param>
		/// <param name="local_cancel_token">Токен отмены</param>
		protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			return Task.CompletedTask;
		}

		/// <summary>Проверить обновления</summary>
		/// <param name="client_version_info">Информация об обновлении</param>
		/// <returns>Возвращяет анкету описания обновления</returns>
		public CommonVersionInfo CheckUpdate(Version client_version_info)
		{
			// This stays null unless the accessor assigns it before UseServiceReference returns,
			// so callers must handle null.
			CommonVersionInfo version_info = null;
			UseServiceReference(async p_client =>
			{
				version_info = await p_client.CheckUpdateAsync(client_version_info).ConfigureAwait(false);
			});
			return version_info;
		}

		/// <summary>
		/// Обновить
		/// </summary>
		public void Update(Version client_version)
		{
			UseServiceReference(async p_client =>
			{
				await p_client.UpdateAsync(client_version).ConfigureAwait(false);
			});
		}
	}
}
