using System.Threading;
using System.Threading.Tasks;
using Extensions.AbstractClasses;
using GarleRo.MainService;

namespace GarleRo.NetProxy.Main
{
    public partial class MainProxy : BaseProxy<MainHostClient>
    {
        /// <summary>Закрывает на сервере сессию, открытую <see cref="OpenSessionAsync"/> (выход из СДП)</summary>
        public async Task CloseSessionAsync(CancellationToken local_cancel_token)
        {
            // Disposed before the server call, so the ping timer stops even if closing the session
            // fails or is cancelled.
            ping_timer?.Dispose();
            ping_timer = null;
            await UseServiceReferenceAsync(p_client => p_client.CloseSessionAsync(), local_cancel_token).ConfigureAwait(false);
        }
    }
}
