/*
 * Local-system contract: set and get the current server, read the current contractor, query a
 * global-server check, and request restart or logoff naming the sender.
 */
using Extensions.CommonTypes.LicenseType;

namespace Extensions.Interfaces.Logic
{
	// Интерфейс для работы с локальной системой.
	public interface ISystemLogic
	{
		void SetCurrentServer(CommonServerInfo common_server_info);

		CommonServerInfo GetCurrentServer();

		GlobalServerCanResult GlobalServerCan();

		CommonContractor GetCurrentContractor();

		void Restart(object sender);

		void Logoff(object sender);
	}

}
