using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using CoreLogicC.LogicLogin;
using Extensions.Attributes;
using Extensions.CommonTypes.LicenseType;
using Extensions.GlobalVariables;
using Extensions.Interfaces.Logic;
using Extensions.Logger;

namespace CoreLogicC.LogicLocal
{
	/// <summary>
	/// Выбранный сервер, его функциональность и перезапуск клиента.
	/// </summary>
	internal sealed class SystemLogic : ISystemLogic
	{
		private readonly Func<LoginLogic> login_logic;
		private volatile CommonServerInfo current_server;

		public SystemLogic(Func<LoginLogic> login_logic)
		{
			this.login_logic = login_logic;
		}

		public void SetCurrentServer(CommonServerInfo common_server_info) => current_server = common_server_info;

		public CommonServerInfo GetCurrentServer() => current_server;

		/// <summary>
		/// Свойство результата включено, если среди функциональности сервера есть запись с его <see cref="IdElementAttribute"/>.
		/// </summary>
		public GlobalServerCanResult GlobalServerCan()
		{
			int[] id_functions = current_server?.FunctionalityRecords?.Select(record => record.IdFunc).ToArray() ?? Array.Empty<int>();
			var result = new GlobalServerCanResult();
			foreach (PropertyInfo property in typeof(GlobalServerCanResult).GetProperties())
			{
				IdElementAttribute id_element = property.GetCustomAttribute<IdElementAttribute>();
				if (id_element != null)
					property.SetValue(result, id_functions.Contains(id_element.IdElement));
			}

			return result;
		}

		/// <summary>
		/// Подрядчик, под которым открыт сеанс; null до входа и для заказчика.
		/// </summary>
		public CommonContractor GetCurrentContractor()
		{
			var session = login_logic().Session;
			return session?.Server.Contractors?.FirstOrDefault(contractor => contractor.IdContractor == session.IdContractor);
		}

		/// <summary>
		/// Закрывает сеанс и запускает клиент заново; новый экземпляр входит автоматически.
		/// </summary>
		public void Restart(object sender) => Relaunch(sender, CommandLineArguments.Restart);

		/// <summary>
		/// Закрывает сеанс и запускает клиент на странице входа без автоматического входа.
		/// </summary>
		public void Logoff(object sender) => Relaunch(sender, CommandLineArguments.Logoff);

		private void Relaunch(object sender, string argument)
		{
			Log.Instance.For(this).Info($"Перезапуск клиента ({argument}), инициатор: {sender}");
			login_logic().LogOffTALDANEX();
			Process.Start(Process.GetCurrentProcess().MainModule.FileName, "--" + argument);
			Environment.Exit(0);
		}
	}
}
