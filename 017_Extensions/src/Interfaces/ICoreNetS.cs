/*
 * Server core contract: the host calls StartServers and supplies async operations through set-only
 * delegate properties, which the implementation can call but the host cannot read back.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

using Extensions.CommonTypes.LicenseType;

namespace Extensions.Interfaces
{
    public interface ICoreNetS
    {
        void StartServers();
        /// <summary>
        /// Each delegate takes a CancellationToken as its last argument.
        /// </summary>
        Func<int, int, CancellationToken, Task> BookClientLicenseAsync { set; }
        Func<int, bool, CancellationToken, Task<int[]>> GetUserByContractorIdAsync { set; }
        Func<string, CancellationToken, Task<int?>> GetMyContractorIdAsync { set; }
        Func<int, CancellationToken, Task> SetCustomerAsync { set; }
        Func<string, string, string, DateTime, int, int, CancellationToken, Task> CreateContractorAsync { set; }
        Func<CancellationToken, Task<CommonServerInfo>> GetMyServerInfoAsync { set; }
        Func<CancellationToken, Task> ShutdownServerAsync { set; }
    }
}
