using System;
using System.Reflection;
using System.Threading;
using Extensions.GlobalVariables;
using CoreLogicC.LogicLogin;
using Extensions.CommonTypes.FileType;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.LoginServer;
using GarleRo.PipeProxy.Update;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Обновление через службу обновления СДП на этом компьютере. Служба заменяет файлы клиента, поэтому после
	/// запроса обновления клиент закрывает сеанс и завершается.
	/// </summary>
	internal sealed class UpdateLogic : IUpdateLogic
	{
		private readonly Func<ILoginLogic> login_logic;

		public UpdateLogic(Func<ILoginLogic> login_logic)
		{
			this.login_logic = login_logic;
		}

		/// <summary> null - обновлений нет. Служба не отвечает - <see cref="LogicExceptions.FatalApplicationException"/>. </summary>
		public CommonVersionInfo CheckUpdate()
		{
			using UpdateProxy proxy = Connect();
			return proxy.CheckUpdate(ClientVersion);
		}

		public void Update(CommonVersionInfo common_version_info)
		{
			using (UpdateProxy proxy = Connect())
			{
				login_logic().LogOffTALDANEX();
				proxy.Update(common_version_info.ClientVersion);
			}

			Environment.Exit(0);
		}

		private static Version ClientVersion => (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName().Version;

		private static UpdateProxy Connect()
		{
			var proxy = new UpdateProxy(new[] { ServiceAddresses.UpdatePipeServer }, "Служба обновления СДП");
			return ProxyStarter.StartOrDisposeAsync(proxy, p => ProxyStarter.StartLocalServiceAsync(p, CancellationToken.None)).GetAwaiter().GetResult();
		}
	}
}
