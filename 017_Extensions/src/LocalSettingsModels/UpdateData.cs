namespace Extensions.LocalSettingsModels
{
	/// <summary>
	/// Данные обновлений для однократного показа
	/// </summary>
	public sealed class UpdateData
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }
		/// <summary> Последние записи об обновлениях </summary>
		public string LastNotes { get; set; }
	}
}
