using System;
using Extensions.CommonTypes.LicenseType;
using GarleRo.NetProxy.Main;
using GarleRo.PipeProxy.Service;

namespace CoreLogic.DataInfo
{
	/// <summary>
	/// Открытый сеанс СДП: токен входа, сервер, подрядчик и прокси главного сервера и локальной службы.
	/// </summary>
	public sealed class SessionInfo
	{
		internal SessionInfo(Guid token, CommonServerInfo server, int id_contractor, MainProxy main_proxy, ServicesProxy services_proxy)
		{
			Token = token;
			Server = server;
			IdContractor = id_contractor;
			MainProxy = main_proxy;
			ServicesProxy = services_proxy;
		}

		public Guid Token { get; }
		public CommonServerInfo Server { get; }
		public int IdContractor { get; }
		public MainProxy MainProxy { get; }
		public ServicesProxy ServicesProxy { get; }
	}
}
