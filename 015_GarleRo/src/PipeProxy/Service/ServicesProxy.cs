using GarleRo.PipeService;
using Extensions.AbstractClasses;
using Extensions.Enums.BackEnd;
using Extensions.Exceptions;
using Extensions.Exceptions.Net;
using Extensions.Logger;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Runtime;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Fault = System.ServiceModel.FaultException<System.ServiceModel.ExceptionDetail>;

namespace GarleRo.PipeProxy.Service
{
	/// <inheritdoc />
	/// <summary>Прокси сервиса <see cref="T:GarleRo.PipeService.ServicesProxy" /></summary>
	/// <seealso cref="T:GarleRo.PipeService.PipeServerClient" />
	public sealed class ServicesProxy : BaseProxy<PipeServerClient>
	{
		private readonly List<string> file_endpoint_list;

		private readonly List<string> stream_file_endpoint_list;
		private readonly Action<object> do_on_relogin;
		private readonly Guid token;
		/// <summary>
		/// There is one callback instance for the proxy's lifetime. Every client recreated in
		/// Create shares it, so an ActRelogin set through ProxyCallback survives reconnects.
		/// </summary>
		private readonly ServicesProxyCallback services_proxy_callback;

		private string path_cache;
		private long size_cache;
		private string id_server;

		/// <inheritdoc />
		/// <summary>Конструктор класса <see cref="T:GarleRo.PipeService.ServicesProxy" /></summary>
		/// <param name="pipe_endpoint_list">Список адресов Pipe для подключения</param>
		/// <param name="file_endpoint_list">Список адресов файлов</param>
		/// <param name="stream_file_endpoint_list">Список адресов потоков файлов</param>
		/// <param name="server_name">Имя сервера</param>
		/// <param name="do_on_relogin">Delegate на повторный автологин</param>
		/// <param name="token">Token для соединения</param>
		public ServicesProxy(List<string> pipe_endpoint_list, List<string> file_endpoint_list,
							List<string> stream_file_endpoint_list, string server_name,
							Action<object> do_on_relogin, Guid token) : base(pipe_endpoint_list, server_name)
		{
			this.file_endpoint_list = file_endpoint_list;
			this.stream_file_endpoint_list = stream_file_endpoint_list;
			this.do_on_relogin = do_on_relogin;
			this.token = token;
			services_proxy_callback = new ServicesProxyCallback();
		}

		/// <inheritdoc />
		protected override void Create(out PipeServerClient client, EndpointAddress end_point, Binding binding)
		{
			// The binding argument is ignored in favour of an unsecured pipe binding with messages
			// up to 62.5 MiB. A ReceiveTimeout of TimeSpan.MaxValue keeps an idle channel from
			// being closed by the receive timeout.
			NetNamedPipeBinding b = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None)
			{
				MaxReceivedMessageSize = 65536000,
				ReceiveTimeout = TimeSpan.MaxValue
			};
			client = new PipeServerClient(new InstanceContext(services_proxy_callback), b, end_point);
		}

		/// <inheritdoc />
		protected override Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			// This proxy has nothing to run again on restart.
			return Task.CompletedTask;
		}

		/// <inheritdoc />
		protected override Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
		{
			return Task.CompletedTask;
		}

		/// <inheritdoc />
		protected override Task ManyAttempts()
		{
			// After repeated connection failures the proxy passes itself to the relogin delegate.
			// Nothing happens beyond the log when the delegate is null.
			Log.Instance.For(this).Warn("Множество неудачных попыток соединения с сервером. Перезагружаюсь.");
			do_on_relogin?.Invoke(this);
			return Task.CompletedTask;
		}

		/// <inheritdoc />
		/// <summary>Свойство по возвращению коллбэк для <see cref="T:GarleRo.PipeService.PipeServiceProxy" /></summary>
		public IServicesProxyCallback ProxyCallback => services_proxy_callback;

		/// <summary>Соединиться с указанным хостом</summary>
		/// <param name="path_cache">Путь к папке кэша</param>
		/// <param name="size_cache">Размер кэша</param>
		/// <param name="id_server">Уникальный идентификатор выбранного сервера</param>
		/// <param name="dokan_options">Опции для Dokan</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		/// <returns>Удачно или нет авторизировался</returns>
		public async Task<bool> LoginServicesInTALDANEXAsync(string path_cache, long size_cache,
														string id_server, CancellationToken local_cancel_token,
														DokanOptionExt dokan_options)
		{
			// These parameters are stored before the call, so they change even when the login
			// fails or throws.
			this.path_cache = path_cache;
			this.size_cache = size_cache;
			this.id_server = id_server;
			bool result = false;
			await UseServiceReferenceAsync(async c =>
			{
				// Both endpoint lists, the token and this process's ID are sent, and dokan_options
				// travels as its int value. Only the first tuple element, the success flag, is
				// kept.
				result = (await c.LoginAsync(file_endpoint_list.ToArray(), stream_file_endpoint_list.ToArray(),
											token, Process.GetCurrentProcess().Id, path_cache, size_cache,
											id_server, (int) dokan_options)
								.ConfigureAwait(false)).Item1;
			}, local_cancel_token).ConfigureAwait(false);
			// Pinging starts only after a successful login.
			if (result) StartPing();
			return result;
		}

		/// <summary>Отцепиться с указанным хостом</summary>
		/// <param name="local_cancellation_token">Токен для отмены</param>
		public async Task LogOffServiceAsync(CancellationToken local_cancellation_token)
		{
			await UseServiceReferenceAsync(async server_client =>
			{
				await server_client.LogOffAsync().ConfigureAwait(false);
			}, local_cancellation_token).ConfigureAwait(false);
		}

		/// <summary>Оправить пинг серверу</summary>
		/// <param name="state">Переменная состояния</param>
		protected override void DoPing(object state)
		{
			try
			{
				UseServiceReference(async p_client =>
				{
					await p_client.PingAsync().ConfigureAwait(false);
				});
			}
			catch (OperationCanceledException)
			{
				// Every handled failure disposes and clears the ping timer before asking for a
				// relogin, so pinging stops until a new login starts it.
				ping_timer?.Dispose();
				ping_timer = null;
				do_on_relogin?.Invoke(this);
			}
			catch (Fault exception)
			{
				// Only a server-side fault whose inner exception type name contains
				// TaskCanceledException counts as a lost session. Any other fault is rethrown.
				if(exception.Detail?.InnerException != null &&
					exception.Detail.InnerException.Type.Contains("TaskCanceledException"))
				{
					ping_timer?.Dispose();
					ping_timer = null;
					do_on_relogin?.Invoke(this);
				}
				else
				{
					throw;
				}
			}
			catch (InvalidOperationException)
			{
				ping_timer?.Dispose();
				ping_timer = null;
				do_on_relogin?.Invoke(this);
			}
			catch (Exception exception)
			{
				// Unknown errors are logged and then handled the same way as a lost session.
				Log.Instance.ForMethod().Error("Пинг прерван из за неизвестной ошибки", exception);
				ping_timer?.Dispose();
				ping_timer = null;
				do_on_relogin?.Invoke(this);
			}
		}

		/// <summary>Получить букву диска для создания диска</summary>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		/// <returns>Буква диска</returns>
		public async Task<char> GetDriveLabelAsync(CancellationToken local_cancel_token)
		{
			// The caller gets '\0' if the accessor never assigns the label.
			char label = '\0';
			await UseServiceReferenceAsync(async p_client =>
			{
				label = await p_client.GetDiskLabelAsync().ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return label;
		}

		/// <summary>Очистить кэш</summary>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		public async Task ClearCacheAsync(CancellationToken local_cancel_token)
		{
			await UseServiceReferenceAsync(async p_client =>
			{
				await p_client.ClearCacheAsync().ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
		}

		/// <summary>Очистить файловый кэш</summary>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		public async Task ClearFileCacheAsync(CancellationToken local_cancel_token)
		{
			await UseServiceReferenceAsync(async p_client =>
			{
				await p_client.ClearFileCacheAsync().ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
		}

		/// <summary>Получить рекомендуемый размер файлового кэша</summary>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		/// <returns>Размер в байтах</returns>
		public async Task<long> GetRecommendedCacheSizeAsync(CancellationToken local_cancel_token)
		{
			// The caller gets 0 if the accessor never assigns the size.
			long size = 0;
			await UseServiceReferenceAsync(async p_client =>
			{
				size = await p_client.GetRecommendedCacheSizeAsync().ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return size;
		}

		/// <summary>Получить изображение превью</summary>
		/// <param name="id_file">Идентификатор файла</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		/// <returns>Массив байт файла</returns>
		public async Task<byte[]> GetImagePreviewAsync(int id_file, CancellationToken local_cancel_token)
		{
			byte[] bytes = null;
			await UseServiceReferenceAsync(async p_client =>
			{
				bytes = await p_client.GetImagePreviewAsync(id_file).ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return bytes;
		}

		/// <summary>Получить изображение</summary>
		/// <param name="id_file">Идентификатор файла</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		/// <returns>Массив байт файла</returns>
		public async Task<byte[]> GetImageAsync(int id_file, CancellationToken local_cancel_token)
		{
			byte[] bytes = null;
			await UseServiceReferenceAsync(async p_client =>
			{
				bytes = await p_client.GetImageAsync(id_file).ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return bytes;
		}

		/// <summary>Получить оригинальное изображение</summary>
		/// <param name="id_file">Идентификатор файла</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		/// <returns>Массив байт файла</returns>
		public async Task<byte[]> GetOriginalImageAsync(int id_file, CancellationToken local_cancel_token)
		{
			byte[] bytes = null;
			await UseServiceReferenceAsync(async p_client =>
			{
				bytes = await p_client.GetOriginalImageAsync(id_file).ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return bytes;
		}

		/// <summary>Получить открытые файлы по ID процесса</summary>
		/// <param name="id_process">ID процесса</param>
		/// <param name="local_cancel_token">Токен отмены задачи</param>
		/// <returns>Пути файлов и их размер</returns>
		public async Task<(string path, long size)[]> GetOpenFilesByIdProcessAsync(int id_process, 
														CancellationToken local_cancel_token)
		{
			(string path, long size)[] paths = null;
			// The caller gets null if the accessor never assigns the result.
			await UseServiceReferenceAsync(async p_client =>
			{
				paths = await p_client.GetOpenFilesByIdProcessAsync(id_process).ConfigureAwait(false);
			}, local_cancel_token).ConfigureAwait(false);
			return paths;
		}
	}
}
