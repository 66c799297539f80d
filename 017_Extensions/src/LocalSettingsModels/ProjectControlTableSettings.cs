namespace Extensions.LocalSettingsModels
{
	using System;
	using System.Collections.Generic;

	/// <summary> Настройки таблицы Управления производства </summary>
	public sealed class ProjectControlTableSettings
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }


		#region фильтры таблицы

		/// <summary> Код комплекта </summary>
		[Obsolete]
		public List<string> KitCodeFilterState { get; set; }

		/// <summary> Название комплекта </summary>
		[Obsolete]
		public string KitNameFilterState { get; set; }

		/// <summary> КИП </summary>
		[Obsolete]
		public string UserExecutorFilterState { get; set; }

		/// <summary> Статус комплекта </summary>
		[Obsolete]
		public List<string> KitStatusFilterState { get; set; }

		#endregion фильтры таблицы

		/// <summary> Открытие груп. Название группы, открыта/закрыта. </summary>
		[Obsolete]
		public Dictionary<string, bool> GroupExpanderStates { get; set; }

		/// <summary> Настройка сортировки документации по последней загрузке </summary>
		[Obsolete]
		public bool IsSortOnLoadingDocumentation { get; set; }

		/// <summary> Ответственный за смену статуса фильтр </summary>
		[Obsolete]
		public string MatchingUsersFilterState { get; set; }
		/// <summary> КИП </summary>
		[Obsolete]
		public string ResponsebleUserFilterState { get; set; }

		/// <summary> Открытые комментарии </summary>
		[Obsolete]
		public List<string> DownloadingCommentsList { get; set; }

		/// <summary>
		/// Obsolete: the same field now lives in ProjectControlSettingsArgs.
		/// </summary>
		[Obsolete]
		public bool IsDownloadConfigDescriptionOpen { get; set; }

		/// <summary>
		/// Obsolete: the per-key copy in SettingsDictionary replaces this.
		/// </summary>
		[Obsolete]
		public Guid? SelectedDownloadConfigId { get; set; }


		/// <summary>
		/// Per-key table settings; the Obsolete single-table fields above stay only so older stored
		/// records still map.
		/// </summary>
		public Dictionary<int, ProjectControlSettingsArgs> SettingsDictionary { get; set; }

		/// <summary>
		/// One table's filter, group and download state, stored per key in SettingsDictionary.
		/// </summary>
		public sealed class ProjectControlSettingsArgs
		{
			#region фильтры таблицы

			/// <summary> Код комплекта </summary>
			public List<string> KitCodeFilterState { get; set; }

			/// <summary> Название комплекта </summary>
			public string KitNameFilterState { get; set; }

			/// <summary> КИП </summary>
			public string UserExecutorFilterState { get; set; }

			/// <summary> Статус комплекта </summary>
			public List<string> KitStatusFilterState { get; set; }

			#endregion фильтры таблицы

			/// <summary> Открытие груп. Название группы, открыта/закрыта. </summary>
			public Dictionary<string, bool> GroupExpanderStates { get; set; }

			/// <summary> Настройка сортировки документации по последней загрузке </summary>
			public bool IsSortOnLoadingDocumentation { get; set; }

			/// <summary> Ответственный за смену статуса фильтр </summary>
			public string MatchingUsersFilterState { get; set; }
			/// <summary> КИП </summary>
			public string ResponsebleUserFilterState { get; set; }

			/// <summary> Открытые комментарии </summary>
			public List<string> DownloadingCommentsList { get; set; }

			/// <summary>
			/// Whether the download config description panel is open.
			/// </summary>
			public bool IsDownloadConfigDescriptionOpen { get; set; }

			/// <summary>
			/// Null means no download config is selected.
			/// </summary>
			public Guid? SelectedDownloadConfigId { get; set; }
		}
	}
}
