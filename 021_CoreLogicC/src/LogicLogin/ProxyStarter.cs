using System;
using System.IO;
using System.Resources;
using System.Security.Cryptography;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using CoreLogicC.LogicExceptions;
using Extensions.AbstractClasses;

namespace CoreLogicC.LogicLogin
{
	/// <summary>
	/// Установка связи прокси. Сервер, который не отвечает, прокси опрашивает, пока вызывающий не отменит;
	/// нет сертификатов рядом с программой или не отвечает локальная служба - установка повреждена.
	/// </summary>
	internal static class ProxyStarter
	{
		/// <summary> Сколько ждать локальную службу СДП. </summary>
		internal static TimeSpan LocalServiceTimeout = TimeSpan.FromSeconds(30);

		/// <summary> Прокси при ошибке освобождает вызывающий. </summary>
		internal static Task StartAsync<TClient>(BaseProxy<TClient> proxy, CancellationToken local_cancel_token)
			where TClient : class, ICommunicationObject =>
			ConnectAsync(() => proxy.StartAsync(local_cancel_token));

		/// <summary> Выполняет подключение; ошибки чтения сертификатов - повреждённая установка. </summary>
		internal static async Task ConnectAsync(Func<Task> connect)
		{
			try
			{
				await connect().ConfigureAwait(false);
			}
			catch (Exception exception) when (exception is IOException || exception is CryptographicException || exception is MissingManifestResourceException)
			{
				throw new FatalApplicationException("Не найдены сертификаты клиента СДП.", exception);
			}
		}

		/// <summary> Запускает прокси; при ошибке освобождает его и передаёт ошибку дальше. </summary>
		internal static async Task<TProxy> StartOrDisposeAsync<TProxy>(TProxy proxy, Func<TProxy, Task> start)
			where TProxy : IDisposable
		{
			try
			{
				await start(proxy).ConfigureAwait(false);
				return proxy;
			}
			catch
			{
				proxy.Dispose();
				throw;
			}
		}

		internal static async Task StartLocalServiceAsync<TClient>(BaseProxy<TClient> proxy, CancellationToken local_cancel_token)
			where TClient : class, ICommunicationObject
		{
			using var timeout = CancellationTokenSource.CreateLinkedTokenSource(local_cancel_token);
			timeout.CancelAfter(LocalServiceTimeout);
			try
			{
				await StartAsync(proxy, timeout.Token).ConfigureAwait(false);
			}
			catch (OperationCanceledException exception) when (!local_cancel_token.IsCancellationRequested)
			{
				throw new FatalApplicationException("Служба СДП недоступна.", exception);
			}
		}
	}
}
