/*
 * Wraps a user record as a settings value whose stored data is the user id and whose display text
 * is the department name followed by the full name.
 */
using Extensions.CommonTypes.GeneralType;
using System;
using System.Linq;

namespace ClientLinearGraph.TimeGraph.DataItems
{
	public class User : ClientUserControls.ViewModels.SettingsManager.ISettingValue
	{
		private readonly CommonUser data;

		public User(CommonUser data) => this.data = data ?? throw new NullReferenceException();
		public int Id => data.Id;
		/// <summary>
		/// Null parts become empty strings in the join, and Trim removes only the leading and
		/// trailing spaces.
		/// </summary>
		public string Name => string.Join(" ", new[] { data.CommonDepartment?.Name,
													data.Surname,
													data.Name,
													data.Patronymic })?.Trim();
		/// <summary>
		/// Surname followed by initials, for example "Smith", "John", "Paul" gives "Smith J.P."; a
		/// blank first name or patronymic adds no initial.
		/// </summary>
		public string OfficialShortName => (data.Surname + " " + (string.IsNullOrWhiteSpace(data.Name) ? null : data.Name.Substring(0, 1) + ".")
												+ (string.IsNullOrWhiteSpace(data.Patronymic) ? null : data.Patronymic.Substring(0, 1) + ".")).Trim();
		/// <summary>
		/// -1 stands for a user without a department.
		/// </summary>
		public int DepId => data.CommonDepartment?.Id ?? -1;
		public string DepName => data.CommonDepartment?.Name;

		public object SettingValueData => Id;
		public string SettingValuePresentation => Name;
	}
}
