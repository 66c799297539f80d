/*
 * Wraps a department record as a settings value, storing its id as the setting's data and showing
 * its name; a null record throws on construction.
 */
using System;

namespace ClientLinearGraph.TimeGraph.DataItems
{
	public class Dep : ClientUserControls.ViewModels.SettingsManager.ISettingValue
	{
		private readonly Extensions.CommonTypes.GeneralType.CommonDepartment data;

		public Dep(Extensions.CommonTypes.GeneralType.CommonDepartment data) => this.data = data ?? throw new NullReferenceException();
		public int Id => data.Id;
		public string Name => data.Name;

		public object SettingValueData => Id;
		public string SettingValuePresentation => Name;
	}
}
