/*
 * Holds the client's connection state and starts application-wide actions. Close, LogOff, Reload
 * and Update each have a matching event, and Update's event carries CommonVersionInfo. The state
 * can be set directly or from a ConnectingResultType.
 */
using System;
using Extensions.CommonTypes.FileType;
using ClientExtensions.Types;

namespace ClientExtensions.Contracts.Logic
{
	public interface IApplicationLogic
	{
		ConnectionState ConnectionState { get; }

		event EventHandler OnClose;
		event EventHandler OnLogoff;
		event EventHandler OnReload;
		event EventHandler<CommonVersionInfo> OnUpdate;

		void SetConnectionState(ConnectionState connection_state);

		void SetConnectionState(ConnectingResultType connecting_result_type);

		void Close();

		void LogOff();

		void Reload();

		void Update(CommonVersionInfo common_version_info);
	}
}
