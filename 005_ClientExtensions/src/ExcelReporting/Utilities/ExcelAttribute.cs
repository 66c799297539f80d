using System;

namespace ClientExtensions.ExcelReporting.Utilities
{
	/// <summary>
	/// Marks a property as a column of the generic Excel report (WorksheetUtilities).
	/// Order sorts the columns; ManualOrder, when not -1, puts the column at that 1-based place.
	/// The header is ColumnName, or the value read from DynamicColumnNameSource on the first row.
	/// NestedDataPropertyName is a dotted path, read from the row item, that gives the cell value
	/// instead of the property. Width above 0 fixes the column width. OnlyDate/OnlyTime pick the
	/// format of dates, WithPercent shows a double as a percentage, IsCurrency keeps a decimal as
	/// money. CellStyleIndex styles the value cells; FullColumnStyleIndex styles the header and
	/// the value cells that have no CellStyleIndex.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
	public class ExcelAttribute : Attribute
	{
		public int Order { get; }
		public int ManualOrder { get; set; } = -1;
		public string ColumnName { get; set; }
		public string DynamicColumnNameSource { get; set; }
		public string NestedDataPropertyName { get; set; }
		public double Width { get; set; }
		public bool OnlyDate { get; set; }
		public bool OnlyTime { get; set; }
		public bool WithPercent { get; set; }
		public bool IsCurrency { get; set; }
		public int CellStyleIndex { get; set; }
		public int FullColumnStyleIndex { get; set; }

		public ExcelAttribute(int order)
		{
			Order = order;
		}
	}
}
