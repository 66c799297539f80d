using System;
using Extensions;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.FileServer;
using Extensions.Interfaces.Logic.LoginServer;
using Extensions.LocalSettings;
using GarleRo.PipeProxy.Service;
using Local = CoreLogicC.LogicLocal;
using Login = CoreLogicC.LogicLogin;

namespace CoreLogicC
{
	/// <summary>
	/// Единая точка получения логики клиента. Логика сеанса и локальной системы создаётся один раз и общая для всех
	/// вызывающих; логика на одно использование (освобождаемая) создаётся при каждом обращении.
	/// </summary>
	public partial class CoreLogicFactory
	{
		private static readonly Lazy<CoreLogicFactory> instance = new Lazy<CoreLogicFactory>(() => new CoreLogicFactory());

		private readonly Lazy<IDBSettings> db_settings = new Lazy<IDBSettings>(() => new DBSettings());
		private readonly Lazy<Local.SystemLogic> system_logic;
		private readonly Lazy<Local.ClientSettingsLogic> client_settings_logic;
		private readonly Lazy<Local.NetworkQualityLogic> network_quality_logic;
		private readonly Lazy<Local.BugTrackerLogic> bug_tracker_logic;
		private readonly Lazy<Login.LoginLogic> login_logic;
		private readonly Lazy<Login.LicenseLogic> license_logic = new Lazy<Login.LicenseLogic>(() => new Login.LicenseLogic());
		private readonly Lazy<Local.UpdateLogic> update_logic;
		private readonly Lazy<Local.ShellNotifyIcon> shell_notify_icon = new Lazy<Local.ShellNotifyIcon>(() => new Local.ShellNotifyIcon());

		private CoreLogicFactory()
		{
			system_logic = new Lazy<Local.SystemLogic>(() => new Local.SystemLogic(() => login_logic.Value));
			client_settings_logic = new Lazy<Local.ClientSettingsLogic>(() => new Local.ClientSettingsLogic(() => db_settings.Value, () => ServicesProxy));
			network_quality_logic = new Lazy<Local.NetworkQualityLogic>(() =>
			{
				var logic = new Local.NetworkQualityLogic();
				logic.StartAsync().ForgetSafely();
				return logic;
			});
			bug_tracker_logic = new Lazy<Local.BugTrackerLogic>(() => new Local.BugTrackerLogic(() => db_settings.Value));
			login_logic = new Lazy<Login.LoginLogic>(() => new Login.LoginLogic(system_logic.Value, client_settings_logic.Value,
				network_quality_logic.Value, bug_tracker_logic.Value));
			update_logic = new Lazy<Local.UpdateLogic>(() => new Local.UpdateLogic(() => login_logic.Value));
		}

		public static CoreLogicFactory Instance => instance.Value;

		/// <summary> Локальные настройки клиента (файл настроек в профиле пользователя). </summary>
		public IDBSettings DBSettings => db_settings.Value;

		public ISystemLogic SystemLogic => system_logic.Value;

		public ILoginLogic LoginLogic => login_logic.Value;

		public IRegistrationLogic RegistrationLogic => new Login.RegistrationLogic(system_logic.Value);

		public ILicenseLogic LicenseLogic => license_logic.Value;

		public IUpdateLogic UpdateLogic => update_logic.Value;

		public IShellNotifyIcon ShellNotifyIcon => shell_notify_icon.Value;

		public IBugTrackerLogic BugTrackerLogic => bug_tracker_logic.Value;

		public INetworkQualityLogic NetworkQualityLogic => network_quality_logic.Value;

		public IClientSettingsLogic ClientSettingsLogic => client_settings_logic.Value;

		/// <summary> На одно использование: вызывающий освобождает. Требует открытого сеанса. </summary>
		public IControlServiceLogic ControlServiceLogic => new Local.ControlServiceLogic(ServicesProxy);

		/// <summary> Событие с периодом delay; таймер уже запущен, StartAsync возвращает его цикл. </summary>
		public ITimeEventLogic CreateTimeEvent(TimeSpan delay)
		{
			var time_event = new Local.TimeEventLogic(delay);
			time_event.StartAsync().ForgetSafely();
			return time_event;
		}

		/// <summary> Прокси локальной службы СДП открытого сеанса; null до входа. </summary>
		internal ServicesProxy ServicesProxy => login_logic.Value.Session?.ServicesProxy;
	}
}
