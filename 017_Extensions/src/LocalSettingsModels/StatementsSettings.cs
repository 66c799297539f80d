namespace Extensions.LocalSettingsModels
{
	/// <summary>
	/// Настройки заявлений
	/// </summary>
	public sealed class StatementsSettings
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }
	
		/// <summary> Имя менеджера </summary>
		public string ManagerName { get; set; }

		/// <summary> Ширина списка заявлений </summary>
		public double MyStatementsListWidth { get; set; }
	}
}
