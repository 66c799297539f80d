namespace Extensions.LocalSettingsModels
{
	/// <summary>
	/// Настройки панелей в ГП
	/// </summary>
	public class SettingsPanelLocalSettings
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }
		/// <summary> Левая панель </summary>
		public double LeftPanelWidth { get; set; }
		// <summary> Видимость ответов бота в чате </summary>
		public bool BotVisibilityInChat { get; set; }

		/// <summary>
		/// Turns on the older users panel layout in the production table.
		/// </summary>
		public bool ProjectControlUsersPanelOldVariant { get; set; }

		/// <summary>
		/// Whether production table rows are stretched.
		/// </summary>
		public bool ProjectControlStretchRows { get; set; }

		/// <summary>
		/// Whether vertical borders are drawn between production table cells.
		/// </summary>
		public bool ProjectControlCellVerticalBorders { get; set; }
	}
}
