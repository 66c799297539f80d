namespace Extensions.LocalSettingsModels
{
	using System.Collections.Generic;

	/// <summary> Настройки таблицы Управления производства </summary>
	public class ProjectControlTableSettingsV3
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }

		/// <summary>
		/// Per-key settings in the third layout; this shape is not interchangeable with V2 records.
		/// </summary>
		public Dictionary<int, ProjectControlSettingsArgs> SettingsDictionary { get; set; }

		/// <summary>
		/// Unlike V2, the kit code filter is a single string, extra filters are added, and the
		/// responsible user property is spelled differently, so V2 data does not fill these fields.
		/// </summary>
		public sealed class ProjectControlSettingsArgs
		{
			#region фильтры таблицы

			/// <summary> Код комплекта </summary>
			public string KitCodeFilterState { get; set; }

			/// <summary> Название комплекта </summary>
			public string KitNameFilterState { get; set; }

			/// <summary> КИП </summary>
			public string UserExecutorFilterState { get; set; }

			/// <summary> Статус комплекта </summary>
			public List<string> KitStatusFilterState { get; set; }
			/// <summary> Дополнительные фильтры </summary>
			public List<string> KitAdditionalFiltersState { get; set; }
			#endregion фильтры таблицы

			/// <summary> Открытие груп. Название группы, открыта/закрыта. </summary>
			public Dictionary<string, bool> GroupExpanderStates { get; set; }

			/// <summary> Настройка сортировки документации по последней загрузке </summary>
			public bool IsSortOnLoadingDocumentation { get; set; }

			/// <summary> Ответственный за смену статуса фильтр </summary>
			public string MatchingUsersFilterState { get; set; }
			/// <summary> КИП </summary>
			public string ResponsibleUserFilterState { get; set; }

			/// <summary> Открытые комментарии </summary>
			public List<string> DownloadingCommentsList { get; set; }

			public bool IsDownloadConfigDescriptionOpen { get; set; }

			public System.Guid? SelectedDownloadConfigId { get; set; }

			// новые комплекты, которые находятся в черновике
			public List<EmptyKitDraft> NewKitDraftsList { get; set; }

			/// <summary>
			/// Width of the middle part of the downloading view; zero until stored.
			/// </summary>
			public double DownloadingMiddlePartWidth { get; set; }

			/// <summary>
			/// Width of the stage patterns list; zero until stored.
			/// </summary>
			public double PatternsStagesListWidth { get; set; }
		}

		/// <summary>
		/// Пустой комплект в состоянии черновика
		/// </summary>
		public sealed record EmptyKitDraft
		{
			/// <summary> индекс созданного пустого комплекта </summary>
			public int EmptyKitIndex { get; set; }

			/// <summary> Id стадии </summary>
			public int StageId { get; set; }

			/// <summary> Код комплекта </summary>
			public string KitCode { get; set; }

			/// <summary> Название комплекта </summary>
			public string KitName { get; set; }
		}
	}
}
