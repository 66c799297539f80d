/*
 * Keeps a WCF client connected to one of several server addresses and rebuilds it when calls fail.
 * StartAsync walks the address list in order, getting a binding and a new client from the derived
 * class, and opens the first endpoint that answers, repeating the list until it succeeds or is
 * cancelled. Derived classes send calls through UseServiceReferenceAsync; on a communication error
 * or timeout it aborts the client and reconnects through BeginRestartAsync, StartAsync and
 * OnRestartAsync. The client field is shared by all these paths: async_lock_start serialises
 * connecting, and async_lock_restart serialises the decision to abort. Disposal stops the ping
 * timer and closes the client.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;
using System.Threading.Tasks;
using Extensions.Exceptions.Net;
using Extensions.Logger;

namespace Extensions.AbstractClasses
{
    public abstract class BaseProxy<TClient> : SafeMultiThreadDispose where TClient : class, ICommunicationObject
    {
        /// <summary>
        /// Must assign a new client for the given address and binding. StartAsync passes the shared
        /// client field itself, so the new object replaces the old one before it is opened.
        /// </summary>
        protected abstract void Create(out TClient client, EndpointAddress end_point, Binding binding);

        // список адресов для подключения
        private readonly List<EndpointAddress> endpoint_list;
        private TClient client;
        /// <summary>
        /// Each semaphore has one slot, so it works as an async mutex: one guards the abort
        /// decision after failures, the other guards connection attempts.
        /// </summary>
        private readonly SemaphoreSlim async_lock_restart = new SemaphoreSlim(1);
        private readonly SemaphoreSlim async_lock_start = new SemaphoreSlim(1);
        private readonly string server_name;
        /// <summary>
        /// Time allowed for each Open call on one endpoint before that endpoint counts as not
        /// answering.
        /// </summary>
        private readonly TimeSpan connect_time_out = TimeSpan.FromSeconds(15);
        protected readonly TimeSpan ping_time = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Текущий адрес подключёния
        /// </summary>
        public EndpointAddress CurrentEndPoint { get; private set; }

        /// <summary>
        /// The address strings become EndpointAddress objects once here, and their order is the
        /// order in which StartAsync tries them.
        /// </summary>
        protected BaseProxy(IEnumerable<string> endpoint_list, string server_name)
        {
            this.server_name = server_name;
            IEnumerable<EndpointAddress> end_points = endpoint_list.Select(endpoint => new EndpointAddress(endpoint));
            this.endpoint_list = end_points.ToList();
        }

        /// <summary>
        /// Устанавливает связь
        /// </summary>
        /// <returns>Возвращает, false - связь уже установлена</returns>
        public async Task<bool> StartAsync(CancellationToken local_cancel_token)
        {
            // Fast check without the lock. It is repeated under the lock because another caller
            // may start connecting in between.
            if (client?.State == CommunicationState.Opened
                || client?.State == CommunicationState.Opening)
            {
                Log.Instance.For(this).Warn("связь уже установлена или устанавливается");
                return false;
            }

            await async_lock_start.WaitAsync(local_cancel_token).ConfigureAwait(false);
            try
            {
                // связь уже установлена или кем-то устанавливается
                if (client?.State == CommunicationState.Opened || client?.State == CommunicationState.Opening)
                {
                    Log.Instance.For(this).Warn("связь уже установлена или устанавливается");
                    return false;
                }

                // отменяем проверку

                if (ping_timer != null)
                {
                    // Any running ping is stopped before reconnecting, so it cannot fire against a
                    // client that is being replaced.
                    ping_timer.Dispose();
                    ping_timer = null;
                }

                // count tracks passes over the address list. Passes 1 and 2 run straight away; at
                // pass 3 count reaches 3, ManyAttempts runs and count resets to 1. ManyAttempts
                // therefore runs before passes 3, 5, 7 and so on.
                uint count = 0;
                while (true)
                {
                    ++count;

                    if (count > 2)
                    {
                        await ManyAttempts().ConfigureAwait(false);
                        count = 1;
                    }

                    foreach (EndpointAddress end_point in endpoint_list)
                    {
                        try
                        {
                            // Checked for each endpoint, so cancellation takes effect between
                            // attempts and not only at the end of a pass.
                            local_cancel_token.ThrowIfCancellationRequested();

                            Log.Instance.ForMethod().Info($"Попытка соединения с сервером {server_name} на: {end_point}");
                            Binding binding = CreateBinding();
                            // A fresh binding and client are made for each attempt, so a client
                            // that failed to open is replaced rather than reused.
                            Create(out client, end_point, binding);
                            // The blocking Open runs on the thread pool with the connect timeout.
                            // The token only stops the task from starting, so an Open already
                            // running continues until it succeeds or times out.
                            await Task.Run(() => client.Open(connect_time_out), local_cancel_token).ConfigureAwait(false);
                            CurrentEndPoint = end_point;

                            Log.Instance.ForMethod().Info($"Успешное соединение с сервером {server_name} на: {end_point}");
                            return true;
                        }
                        catch (EndpointNotFoundException)
                        {
                            // An unreachable endpoint, a timeout or another communication failure
                            // is only logged, and the loop moves on to the next address.
                            Log.Instance.ForMethod().Warn($"Не отвечает сервер {server_name} на: {end_point}");
                        }
                        catch (TimeoutException)
                        {
                            Log.Instance.ForMethod().Warn($"Не отвечает сервер {server_name} на: {end_point}");
                        }
                        catch (CommunicationException)
                        {
                            Log.Instance.ForMethod().Warn($"Не отвечает сервер {server_name} на: {end_point}");
                        }
                        // Это исключение нужно возвращать вызывающему, чтобы сообщить об ошибке
                        catch (Exception exception)
                        {
                            // Any other exception ends the whole attempt and reaches the caller;
                            // finally still releases the lock.
                            Log.Instance.ForMethod().Error("Неожиданная ошибка", exception);
                            throw;
                        }
                    }

                    // Checked after each full pass. With an empty address list the loop keeps
                    // repeating here and exits only on cancellation.
                    local_cancel_token.ThrowIfCancellationRequested();
                }
            }
            finally
            {
                async_lock_start.Release();
            }
        }

        /// <summary>
        /// Default transport: unsecured net.tcp, a 65,536,000-byte message limit, no receive
        /// timeout, and a reliable session that does not guarantee message order. Derived classes
        /// can override it.
        /// </summary>
        protected virtual Binding CreateBinding()
        {
            NetTcpBinding binding =
                new NetTcpBinding(SecurityMode.None)
                {
                    MaxReceivedMessageSize = 65536000,
                    ReceiveTimeout = TimeSpan.MaxValue,
                    ReliableSession = {Enabled = true, Ordered = false}
                };
            return binding;
        }

        /// <summary>
        /// Hook awaited before every second pass from the third on; the default returns at once.
        /// </summary>
        protected virtual Task ManyAttempts()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Wraps one call on the service and receives the current client at the moment of the call.
        /// </summary>
        protected delegate Task AccessorDelegate(TClient p_client);

        /// <summary>
        /// Called after a successful reconnect, with the accessor whose call failed.
        /// </summary>
        protected abstract Task OnRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token);

        /// <summary>
        /// Called after the failed client has been aborted and before StartAsync reconnects.
        /// </summary>
        protected abstract Task BeginRestartAsync(AccessorDelegate accessor, CancellationToken local_cancel_token);

        /// <summary>
        /// Использовать ссылку
        /// </summary>
        /// <returns></returns>
        /// <param name="accessor"></param>
        /// <param name="local_cancel_token"></param>
        /// <exception cref="FaultException{TokenNotValidException}">Ошибка определения пользователя</exception>
        /// <exception cref="FaultException"></exception>
        /// <exception cref="ObjectDisposedException"/>
        protected async Task UseServiceReferenceAsync(AccessorDelegate accessor, CancellationToken local_cancel_token)
        {
            if (accessor == null)
                throw new ArgumentNullException(nameof(accessor));
            if (IsDisposed)
                throw new ObjectDisposedException($"{this}");

            // Records which failure occurred so that recovery runs after the try: 0 is success, 1
            // an invalid token, 2 a communication error and 3 a timeout.
            byte operator_result = 0;

            try
            {
                local_cancel_token.ThrowIfCancellationRequested();
                // The accessor receives whatever client is current, which is null if no connection
                // has been started.
                await accessor(client).ConfigureAwait(false);
                local_cancel_token.ThrowIfCancellationRequested();
            }
            catch (FaultException<TokenNotValidException>)
            {
                // An invalid-token fault is not rethrown like other faults; it is passed to
                // OnTokenNotValidExceptionAsync below.
                operator_result = 1;
            }
            catch (FaultException fault_exception)
            {
                // FaultException derives from CommunicationException, so service faults end here
                // and never reach the reconnect case. They are logged and rethrown, or become a
                // cancellation if the token is already cancelled.
                Log.Instance.ForMethod().Error(fault_exception);
                local_cancel_token.ThrowIfCancellationRequested();
                throw;
            }
            catch (CommunicationException)
            {
                operator_result = 2;
            }
            catch (TimeoutException)
            {
                operator_result = 3;
            }

            switch (operator_result)
            {
                case 1:
                    await OnTokenNotValidExceptionAsync().ConfigureAwait(false);
                    break;

                // After a communication error, the client is rebuilt only if it is Faulted; in any
                // other state the method returns and the failed call is not retried.
                case 2:
                    local_cancel_token.ThrowIfCancellationRequested();
                    if (client?.State != CommunicationState.Faulted)
                        return;

                    // The state is checked again under the lock, so when several calls fail
                    // together only the first one aborts the client. The others see a non-Faulted
                    // state and leave the switch without reconnecting.
                    await async_lock_restart.WaitAsync(local_cancel_token).ConfigureAwait(false);
                    try
                    {
                        // проверяем снова
                        if (client?.State != CommunicationState.Faulted)
                            break;

                        local_cancel_token.ThrowIfCancellationRequested();
                        Log.Instance.ForMethod().Warn($"Потеряна связь с сервером {server_name}. Восстанавливаю...");
                        client?.Abort();
                    }
                    finally
                    {
                        async_lock_restart.Release();
                    }

                    local_cancel_token.ThrowIfCancellationRequested();
                    // Order: tell the derived class, reconnect, then call OnRestartAsync. If
                    // StartAsync returns false because a connection is already open or opening,
                    // OnRestartAsync is skipped.
                    await BeginRestartAsync(accessor, local_cancel_token).ConfigureAwait(false);

                    local_cancel_token.ThrowIfCancellationRequested();
                    if (!await StartAsync(local_cancel_token).ConfigureAwait(false))
                        return;

                    local_cancel_token.ThrowIfCancellationRequested();
                    await OnRestartAsync(accessor, local_cancel_token).ConfigureAwait(false);

                    local_cancel_token.ThrowIfCancellationRequested();
                    break;

                // After a timeout the client is expected to still be Opened. It is aborted and
                // reopened in the same sequence as case 2.
                case 3:
                    local_cancel_token.ThrowIfCancellationRequested();
                    // If the client is not Opened, for example because it is already faulted, the
                    // method returns without any recovery.
                    if (client?.State != CommunicationState.Opened)
                        return;

                    await async_lock_restart.WaitAsync(local_cancel_token).ConfigureAwait(false);
                    try
                    {
                        // проверяем снова
                        if (client?.State != CommunicationState.Opened)
                            break;

                        local_cancel_token.ThrowIfCancellationRequested();
                        Log.Instance.ForMethod().Warn($"Потеряна связь с сервером {server_name}. Восстанавливаю...");
                        client?.Abort();
                    }
                    finally
                    {
                        async_lock_restart.Release();
                    }

                    local_cancel_token.ThrowIfCancellationRequested();
                    await BeginRestartAsync(accessor, local_cancel_token).ConfigureAwait(false);

                    local_cancel_token.ThrowIfCancellationRequested();
                    if (!await StartAsync(local_cancel_token).ConfigureAwait(false))
                        return;

                    local_cancel_token.ThrowIfCancellationRequested();
                    await OnRestartAsync(accessor, local_cancel_token).ConfigureAwait(false);

                    local_cancel_token.ThrowIfCancellationRequested();
                    break;
            }
        }

        /// <summary>
        /// Blocks the calling thread until the async version finishes; GetResult rethrows the
        /// original exception, not an AggregateException.
        /// </summary>
        protected void UseServiceReference(AccessorDelegate accessor)
        {
            UseServiceReferenceAsync(accessor, CancellationToken.None).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Hook for an invalid-token fault; the default does nothing, so the failed call is simply
        /// dropped.
        /// </summary>
        protected virtual Task OnTokenNotValidExceptionAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Stops pinging first so the timer cannot touch the client while it closes. A Close that
        /// times out or fails at the communication level falls back to Abort.
        /// </summary>
        protected override void SafeDispose()
        {
            ping_timer?.Dispose();
            ping_timer = null;

            if (client != null)
                try
                {
                    client.Close();
                }
                catch (TimeoutException)
                {
                    client.Abort();
                }
                catch (CommunicationException)
                {
                    client.Abort();
                }

            client = null;
        }

        /// <summary>
        /// Shared by StartPing, DoPing, StartAsync and SafeDispose; StartAsync disposes it before
        /// reconnecting.
        /// </summary>
        protected Timer ping_timer;

        protected void StartPing()
        {
            // The first tick comes after ping_time (30 s) and then every 30 s, with DoPing running
            // on a thread-pool thread.
            ping_timer = new Timer(DoPing, null, ping_time, ping_time);
        }

        protected virtual void DoPing(object state)
        {
            // The default only stops the timer, so without an override pinging ends after the
            // first tick.
            ping_timer?.Dispose();
            ping_timer = null;
        }
    }
}
