namespace Extensions.LocalSettingsModels
{
	/// <summary>
	/// Настройки ЛС
	/// </summary>
	public sealed class PrivateSettings
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }
	
		/// <summary> Ширина списка списка ЛС </summary>
		public double PrivatesListWidth { get; set; }
	}
}
