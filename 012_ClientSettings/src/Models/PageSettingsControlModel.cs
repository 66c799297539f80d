/*
 * Holds what every settings section shares: the client settings logic, the local settings store
 * and the panel's settings object loaded from that store. The panel view model creates one
 * instance and passes it to each section, so they all read and write the same settings object.
 */
using ClientLogic;
using Extensions;
using Extensions.Interfaces.Logic;
using Extensions.LocalSettingsModels;
using System.Threading.Tasks;

namespace ClientSettings.Models
{
    public class PageSettingsControlModel
	{
		#region Свойства

		#region Логика

		/// <summary> Логика управления настройками клиента </summary>
		public readonly IClientSettingsLogic client_settings_logic;

		/// <summary> Локальные настройки клиента </summary>
		internal readonly ClientExtensions.Contracts.Logic.ILocalSettingsLogic local_settings;
		#endregion

		#region Настройки страницы

		/// <summary>
		/// Локальные настройки страницы настроек
		/// </summary>
		internal SettingsPanelLocalSettings settings_panel_local_settings;
		#endregion

		#endregion

		#region Конструктор

		internal PageSettingsControlModel()
		{
			client_settings_logic = CoreLogicC.CoreLogicFactory.Instance.ClientSettingsLogic;
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;

			UpdateSettingsState();
		}

		#endregion

		#region Методы

		/// <summary>
		/// Загрузить локальные настройки страницы
		/// </summary>
		internal void UpdateSettingsState() 
        {
			// Replaces the field with whatever the store returns, so references taken earlier may
			// point to an older object.
			settings_panel_local_settings = local_settings.GetState<SettingsPanelLocalSettings>(typeof(SettingsPanelLocalSettings));
		}

		/// <summary>
		/// Сохранить локальные настройки страницы
		/// </summary>
		internal void SaveSettings() 
        {
			local_settings.SaveState(settings_panel_local_settings);

			// Reloads after saving so the field matches the stored state.
			UpdateSettingsState();
		}

		#endregion

		#region Инициализация и закрытие

		internal async Task InitializeAsync()
		{			
			
		}

		#endregion
	}
}
