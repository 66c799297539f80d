namespace Extensions.LocalSettingsModels
{
	using System;
	using System.Collections.Generic;

	using Extensions.Interfaces.Settings;

	/// <summary>
	/// Project page settings stored as one record; the pin list and its pin times are kept in
	/// separate collections, so adding or removing a pin has to update both.
	/// </summary>
	public sealed class PageProjectSettings : IPinnedItems
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }
		/// <summary>
		/// List panel width; zero until a width has been stored.
		/// </summary>
		public double ProjectsListWidth { get; set; }
		public IList<int> PinnedItemsList { get; set; }
		/// <summary>
		/// Key is a project Id from the pin list; the value records when it was pinned.
		/// </summary>
		public Dictionary<int, DateTime> LastPinTimeList { get; set; }


		#region фильтры для проектов

		/// <summary> Текст для поиска </summary>
		public List<string> SearchFilters { get; set; }
		/// <summary> Статус проекта </summary>
		public List<string> StatusFilters { get; set; }
		/// <summary> Дата последнего изменения проекта </summary>
		public List<string> StatusLastChangeFilters { get; set; }
		/// <summary> Изменение проекта </summary>
		public List<string> CreationTimeFilters { get; set; }
		/// <summary> Фильтр по часам производства </summary>
		public List<string> ManHoursFilters { get; set; }
		/// <summary> Id отделов ГИПа </summary>
		public List<int> GipFilters { get; set; }


		#endregion фильтры для проектов
	}
}
