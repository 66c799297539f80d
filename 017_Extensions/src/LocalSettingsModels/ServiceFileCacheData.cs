namespace Extensions.LocalSettingsModels
{
	/// <summary>
	/// Данные по всех файлов кеша для удаления старой папки ЕАСУД
	/// </summary>
	public sealed class ServiceFileCacheData
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }

		/// <summary> полный путь к файлу </summary>
		public string PathCache { get; set; }

		/// <summary> размер файла в байтах </summary>
		public long SizeCache { get; set; }
	}
}
