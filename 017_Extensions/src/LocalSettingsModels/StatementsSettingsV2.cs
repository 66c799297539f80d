namespace Extensions.LocalSettingsModels
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Настройки заявлений
	/// </summary>
	public sealed class StatementsSettingsV2
	{
		/// <summary> База данных Id. </summary>
		public int Id { get; set; }
	
		/// <summary> Имя менеджера </summary>
		public string ManagerName { get; set; }

		/// <summary> Ширина списка заявлений </summary>
		public double MyStatementsListWidth { get; set; }
		
		/// <summary>
		/// Черновики переработок
		/// </summary>
		public HashSet<OverworkDraft> OverworkDrafts { get; set; }

		/// <summary>
		/// Черновик заявления на переработку
		/// </summary>
		public record OverworkDraft
		{
			/// <summary> дата переработки </summary>
			public DateTime Date { get; private set; }

			/// <summary> время переработки С </summary>
			public DateTime From { get; private set; }

			/// <summary> время переработки ДО </summary>
			public DateTime To { get; private set; }

			/// <summary>
			/// From and To are stored unchanged; nothing checks that To comes after From or that
			/// both fall on Date.
			/// </summary>
			public OverworkDraft(DateTime date, DateTime from, DateTime to)
			{
				this.Date = date;
				this.From = from;
				this.To = to;
			}

			/// <summary>
			/// Parameterless constructor lets the LiteDB mapper create the record; the private
			/// setters are filled in afterwards.
			/// </summary>
			public OverworkDraft()
			{
			}
		}
	}
}
