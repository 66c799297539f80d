namespace Extensions.LocalSettingsModels
{
	using System.Collections.Generic;

	/// <summary> Настройки таблицы Управления производства </summary>
	public class ProjectControlTableSettingsV2
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }

		/// <summary>
		/// Per-key settings in the second layout, with no Obsolete single-table fields around them.
		/// </summary>
		public Dictionary<int, ProjectControlSettingsArgs> SettingsDictionary { get; set; }

		/// <summary>
		/// Same fields as in the first layout, kept as a separate type so stored V2 records map to
		/// their own shape.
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
			public System.Guid? SelectedDownloadConfigId { get; set; }
		}
	}
}
