using System;
using System.Diagnostics;
using System.IO;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.BackEnd;
using Extensions.GlobalVariables;
using GarleRos.Proxy;

namespace GarleRos.UpdatePipeServer
{
    /// <summary>
    /// Служба обновления клиента на pipe: спрашивает сервер обновлений о новой версии и ставит её
    /// </summary>
    [ServiceBehavior(IncludeExceptionDetailInFaults = true, InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, UseSynchronizationContext = false)]
    internal sealed class UpdatePipeHost : IUpdatePipeServer
    {
        private readonly UpdateProxy update_proxy = new UpdateProxy(new[] { ServiceAddresses.UpdateHost }, "Сервер обновлений");

        public async Task<CommonVersionInfo> CheckUpdateAsync(Version client_version_info)
        {
            await StartProxyAsync().ConfigureAwait(false);
            return await update_proxy.CheckUpdatesAsync(client_version_info, UpdateState.Release).ConfigureAwait(false);
        }

        /// <summary>
        /// Скачивает пакет обновления и запускает его установщик
        /// </summary>
        public void Update(Version client_version)
        {
            StartProxyAsync().GetAwaiter().GetResult();
            CommonUpdatePack update_pack = update_proxy.GetUpdate(client_version);
            string path_update = Path.Combine(Path.GetTempPath(), $"Update_{update_pack.ClientVersion}.exe");
            File.WriteAllBytes(path_update, update_pack.UpdateFileBytes);
            Process.Start(path_update);
        }

        /// <summary>
        /// Like the file server in SessionProcessing, the update server must answer within 120 seconds
        /// </summary>
        private async Task StartProxyAsync()
        {
            using (CancellationTokenSource cancel = new CancellationTokenSource(TimeSpan.FromSeconds(120)))
                await update_proxy.StartAsync(cancel.Token).ConfigureAwait(false);
        }
    }
}
