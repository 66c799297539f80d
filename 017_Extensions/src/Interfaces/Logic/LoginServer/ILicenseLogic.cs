/*
 * Async queries for the server list, leaving out test servers unless requested, and for a server's
 * logo bytes looked up by name.
 */
using Extensions.CommonTypes.LicenseType;
using System.Threading;
using System.Threading.Tasks;

namespace Extensions.Interfaces.Logic.LoginServer
{
	public interface ILicenseLogic
	{
		Task<CommonServerInfo[]> GetServersInfoAsync(CancellationToken local_cancel_token, bool show_test_servers = false);

		Task<byte[]> GetServerLogoAsync(string name_s, CancellationToken local_cancel_token);
	}
}
