using System.Collections.Generic;

namespace ClientExtensions.ExcelReporting.Utilities
{
	/// <summary>
	/// Builds a one-sheet workbook from a list whose properties carry ExcelAttribute; File holds
	/// the bytes of the last generated workbook.
	/// </summary>
	public class ExcelProvider
	{
		public byte[] File { get; private set; }

		public void Generate<T>(IEnumerable<T> items, IEnumerable<string> fields_excluded, string sheet_name)
		{
			File = WorksheetUtilities.CreateGenericReport(items, fields_excluded, sheet_name);
		}
	}
}
