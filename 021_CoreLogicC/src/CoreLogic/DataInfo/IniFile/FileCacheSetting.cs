namespace CoreLogic.DataInfo.IniFile
{
	/// <summary>
	/// Запись файла настроек клиента: заданный пользователем размер файлового кэша, МБ.
	/// </summary>
	public sealed class FileCacheSetting
	{
		public const string Key = "FileCacheSize";

		public int Id { get; set; }
		public int SizeMb { get; set; }
	}
}
