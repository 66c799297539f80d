using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System.IO;
using System.Globalization;

namespace ClientExtensions.Helpers
{
	public static class OpenXMLHelper
	{
		/// <summary>
		/// Создает новый файл Excel-таблицы.
		/// </summary>
		/// <param name="path"></param>
		/// <param name="sheet_names"></param>
		/// <param name="id_addition"></param>
		/// <returns></returns>
		public static SpreadsheetDocument CreateNewExcelFile(string path, string[] sheet_names, string id_addition = null)
		{
			SpreadsheetDocument spreadsheet_document = SpreadsheetDocument.Create(path, SpreadsheetDocumentType.Workbook);
			WorkbookPart workbook_part = spreadsheet_document.AddWorkbookPart();
			workbook_part.Workbook = new Workbook();
			Sheets sheets = workbook_part.Workbook.AppendChild(new Sheets());
			workbook_part.AddNewPart<WorkbookStylesPart>();
			workbook_part.WorkbookStylesPart.Stylesheet = OpenXMLStyleGenerator.GenerateStyleSheet();
			workbook_part.WorkbookStylesPart.Stylesheet.Save();
			for (uint i = 0; i < sheet_names.Length; i++)
			{
				WorksheetPart worksheet_part = workbook_part.AddNewPart<WorksheetPart>();
				string sheet_id = workbook_part.GetIdOfPart(worksheet_part);
				if(id_addition != null && !string.IsNullOrWhiteSpace(id_addition))
					sheet_id = id_addition + "_" + i.ToString() + (1).ToString();
				if(id_addition != null)
					workbook_part.ChangeIdOfPart(worksheet_part, sheet_id);
				worksheet_part.Worksheet = new Worksheet(new SheetData());
				Sheet sheet = new Sheet()
				{
					Id = sheet_id,
					SheetId = (UInt32)(i + 1),
					Name = sheet_names[i]
				};
				sheets.AppendChild(sheet);
			}
			return spreadsheet_document;
		}

		/// <summary>
		/// Создает в указанном sheet_data ячейку с определенными параметрами.
		/// </summary>
		/// <param name="row_index"></param>
		/// <param name="column_index"></param>
		/// <param name="sheet_data"></param>
		/// <param name="style_index"></param>
		/// <param name="cell_value"></param>
		/// <param name="is_shared_string"></param>
		/// <param name="is_inline_string"></param>
		public static void InsertCell(uint row_index, int column_index, SheetData sheet_data, uint style_index, object cell_value = null, bool is_shared_string = false, bool is_inline_string = false, ByteValue grouping_level = null)
		{
			// ищем нужную строку в существующих данных
			Row row = sheet_data.Elements<Row>().FirstOrDefault(r => r.RowIndex == row_index);

			// добавляем нужную строку и вставляем ячейку в нее
			if(row == null)
			{
				row = new Row();
				row.RowIndex = row_index;
				// группируем ячейку
				row.OutlineLevel = grouping_level;
				sheet_data.AppendChild(row);
			}
			
			row.AppendChild(CreateCell(row_index, column_index, style_index, cell_value, is_shared_string, is_inline_string));
		}

		/// <summary>
		/// Создает ячейку и возвращает ее.
		/// </summary>
		/// <param name="row_index">Индекс строки.</param>
		/// <param name="column_index">Индекс колонки.</param>
		/// <param name="style_index">Стиль.</param>
		/// <param name="cell_value">Вставляемое значение ячеки.</param>
		/// <param name="is_shared_string">Общая строка в словаре sharedString.xml или обычное строковое значение.</param>
		/// <param name="is_inline_string">Строковое значение вставленно заранее в ячейку.</param>
		/// <returns></returns>
		public static Cell CreateCell(uint row_index, int column_index, uint style_index, object cell_value, bool is_shared_string = false, bool is_inline_string = false)
		{
			string cell_reference = GetExcelColumnName(column_index) + row_index;
			Cell cell = new Cell()
			{
				CellReference = cell_reference,
				StyleIndex = style_index,
			};

			switch(cell_value)
			{
				case bool b:
					cell.DataType = CellValues.Boolean;
					cell.CellValue = new CellValue(b);
					break;
				case double d:
					cell.DataType = CellValues.Number;
					cell.CellValue = new CellValue(d);
					break;
				case int i:
					cell.DataType = CellValues.Number;
					cell.CellValue = new CellValue(i);
					break;
				case string s when !is_shared_string:
					if(is_inline_string)
					{
						cell.DataType = CellValues.InlineString;
						cell.InlineString = new InlineString(new Text(ReplaceHexadecimalSymbols(s)));
					}
					else if(double.TryParse(s, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double d))
					{
						cell.DataType = CellValues.Number;
						cell.CellValue = new CellValue(d);
					}
					else
					{
						cell.DataType = CellValues.String;
						cell.CellValue = new CellValue(ReplaceHexadecimalSymbols(s));
					}
					break;
				case TimeSpan t:
					cell.DataType = CellValues.Number;
					double val = t.TotalSeconds / 86400.0;
					cell.CellValue = new CellValue(val.ToString(CultureInfo.InvariantCulture));
					break;
				case DateTime d:
					cell.DataType = CellValues.Date;
					cell.CellValue = new CellValue(d);
					break;
			}
			return cell;
		}

		/// <summary>
		/// Возвращает имя ячейки в excelном формате.
		/// </summary>
		/// <param name="col_num">Индекс колонки.</param>
		/// <param name="row_num">Индекс строки.</param>
		/// <returns></returns>
		public static string GetCellReference(int col_num, int row_num)
		{
			return GetExcelColumnName(col_num) + row_num;
		}

		/// <summary>
		/// Создает ячейку в виде формулы.
		/// </summary>
		/// <param name="sheet_data"></param>
		/// <param name="row_index"></param>
		/// <param name="column_index"></param>
		/// <param name="cell_style"></param>
		/// <param name="formula"></param>
		/// <param name="data_type"></param>
		/// <param name="formula_type"></param>
		public static void InsertCellFormula(SheetData sheet_data, uint row_index, int column_index, uint cell_style, string formula,
			EnumValue<CellValues> data_type = null, EnumValue<CellFormulaValues> formula_type = null)
		{
			string column_name = GetExcelColumnName(column_index);
			string cell_reference = column_name + row_index.ToString();

			Cell cell = sheet_data.Descendants<Cell>().FirstOrDefault(c => c.CellReference == cell_reference);

			// if it is not already there then insert one
			if (cell == null)
			{
				InsertCell(row_index, column_index, sheet_data, cell_style, null, false, false);

				cell = sheet_data.Descendants<Cell>().Single(c => c.CellReference == cell_reference);
			}

			// gives us a formula to insert in this cell
			cell.CellFormula = new CellFormula(formula);
			cell.CellFormula.FormulaType = formula_type ?? CellFormulaValues.Normal;
			// forces the recalculation of this cell
			cell.CellFormula.CalculateCell = true;
			cell.DataType = data_type ?? CellValues.String;
		}
		public static Cell CreateCell(uint row_index, int column_index, uint cell_style, string formula,
			EnumValue<CellValues> data_type = null, EnumValue<CellFormulaValues> formula_type = null)
		{
			var cell = CreateCell(row_index, column_index, cell_style, null, false, false);
			// gives us a formula to insert in this cell
			cell.CellFormula = new CellFormula(formula);
			cell.CellFormula.FormulaType = formula_type ?? CellFormulaValues.Normal;
			// forces the recalculation of this cell
			cell.CellFormula.CalculateCell = true;
			cell.DataType = data_type ?? CellValues.String;

			return cell;
		}

		/// <summary>
		/// Возвращает индекс колонки по содержимому в ячейке ("G3" => 7).
		/// </summary>
		/// <param name="cell_reference"></param>
		/// <returns></returns>
		public static int? GetColumnIndex(string cell_reference)
		{
			// Empty cell value!!!
			if(string.IsNullOrEmpty(cell_reference))
			{
				return null;
			}
			// Retrieve name column
			string name = Regex.Replace(cell_reference.ToUpper(), @"[\d]", string.Empty);

			int number = -1;
			int pow = 1;
			foreach(char letter in name.ToCharArray().Reverse())
			{
				number += pow*(letter - 'A' + 1);
				pow *= 26;
			}
			return number + 1;
		}

		/// <summary>
		/// Получает лист на котором расположен данный worksheet
		/// </summary>
		/// <param name="workbook_part"></param>
		/// <param name="worksheet_part"></param>
		/// <returns></returns>
		public static List<Sheet> GetSheetFromWorkSheet(this WorkbookPart workbook_part, WorksheetPart worksheet_part)
		{
			string relationship_id = workbook_part.GetIdOfPart(worksheet_part);
			if(workbook_part.Workbook.Sheets != null)
			{
                return workbook_part.Workbook.Sheets.Elements<Sheet>().Where(s => s.Id != null && s.Id.HasValue && s.Id.Value == relationship_id).ToList();
            }
            else return null;
		}

		/// <summary>
		/// Возвращает название колонки по индексу.
		/// </summary>
		/// <param name="column_number"></param>
		/// <returns></returns>
		public static string GetExcelColumnName(int column_number)
		{
			int dividend = column_number;
			string columnName = String.Empty;
			int modulo;

			while(dividend > 0)
			{
				modulo = (dividend - 1) % 26;
				columnName = Convert.ToChar(65 + modulo).ToString() + columnName;
				dividend = (dividend - modulo) / 26;
			}

			return columnName;
		}

		/// <summary>
		/// Создает колонки для таблицы.
		/// </summary>
		/// <param name="worksheet"></param>
		/// <param name="column_amount"></param>
		public static void CreateColumns(Worksheet worksheet, uint column_amount, List<double> columns_widths = null, ByteValue grouping_level = null)
		{
			Columns columns = new Columns();
			if(columns_widths != null)
            {
				for(int i = 0; i < columns_widths.Count; i++)
				{
					Column column = new Column();
					column.BestFit = true;
					column.OutlineLevel = grouping_level;
					// Задана ли ширина, если да, выключить режим авторастягивания
					column.CustomWidth = true;

					column.Min = (uint)i + 1;
					column.Width = columns_widths[i];
					column.Max = (uint)i + 1;
					columns.AppendChild(column);
				}
            }
            else
            {
				for(int i = 1; i <= column_amount; ++i)
				{
					Column column = new Column();
					column.CustomWidth = true;
					column.BestFit = true;
					column.OutlineLevel = grouping_level;
					column.Min = (UInt32)i;
					column.Width = 30;
					column.Max = (UInt32)i;
					columns.AppendChild(column);
				}
			}
			worksheet.AddChild(columns, true);
		}

		/// <summary>
		/// Скрывает колонку по ее индексу.
		/// </summary>
		/// <param name="worksheet"></param>
		/// <param name="column_index"></param>
		public static void HideColumn(Worksheet worksheet, short column_index)
		{
			short column_worksheet_index = 0;
			foreach(Column column in worksheet.Descendants<Column>())
			{
				column_worksheet_index++;
				if(column_worksheet_index == column_index)
				{
					column.Hidden = true;
				}
			}
		}

		/// <summary>
		/// Возвращает лист по имени в Workbook
		/// </summary>
		/// <param name="workbook"></param>
		/// <param name="sheet_name"></param>
		/// <returns></returns>
		public static Sheet GetSheetByName(Workbook workbook, string sheet_name)
		{
			var sheets = workbook.Descendants<Sheet>().ToList();
			Sheet sheet = sheets.FirstOrDefault(sheet => sheet.Name == sheet_name);
			return sheet ?? null;
		}

		/// <summary>
		/// Получает индекс ячейки по ее адрессу вида "B1", "A1".
		/// </summary>
		/// <param name="cell_reference"></param>
		/// <returns></returns>
		public static (int row, int column) ParseCellAddress(string cell_reference)
		{
			StringBuilder letter = new StringBuilder();
			StringBuilder digit = new StringBuilder();
			foreach(char symbol in cell_reference)
			{
				if(Char.IsLetter(symbol))
				{
					if(digit.Length > 0)
					{
						throw new ArgumentException("Не правильный адресс ячейки " + cell_reference + ".");
					}
					letter.Append(symbol);
					continue;
				}
				if(Char.IsDigit(symbol))
				{
					if(letter.Length < 1)
					{
						throw new ArgumentException("Не правильный адресс ячейки " + cell_reference + ".");
					}
					digit.Append(symbol);
					continue;
				}
				throw new ArgumentException("Не правильный адресс ячейки " + cell_reference + ".");
			}
			if(digit.Length == 0 || letter.Length == 0)
			{
				throw new ArgumentException("Не правильный адресс ячейки " + cell_reference + ".");
			}

			int row = int.Parse(digit.ToString());

			string column_letters = letter.ToString();
			int column = 0;
			const int CONVERT_NUMBER = 65;
			int num = 1;
			for(int i = column_letters.Length - 1; i >= 0; i--)
			{
				column += num * (column_letters[i] - CONVERT_NUMBER + 1);
				num *= 26;
			}
			return (row, column);
		}

		/// <summary>
		/// Авторастягивает ячейки.
		/// </summary>
		/// <param name="sheet_data"></param>
		/// <param name="font_size">Размер шрифта.</param>
		/// <returns></returns>
		public static Columns AutoSize(SheetData sheet_data, double font_size)
		{
			Dictionary<int, int> widths = GetMaxCharacterWidth(sheet_data);
			Columns columns = new Columns();

			foreach(KeyValuePair<int, int> item in widths)
            {
				double width = Math.Truncate((item.Value * font_size + 5) / font_size * 256) / 256;
				double pixels = Math.Truncate(((256 * width) + Math.Truncate(128 / font_size)) / 256 * font_size);
				double read_width = (Math.Truncate((pixels - 5) / font_size * 100 + 0.5)) / 100;

				Column col = new Column
				{
					BestFit = true,
					Min = (UInt32)(item.Key + 1),
					Max = (UInt32)(item.Key + 1),
					CustomWidth = true,
					Width = width
				};

				columns.Append(col);
			}

			return columns;
		}

		/// <summary>
		/// Получает максимальную ширину(в символах) для указанных данных sheet_data
		/// </summary>
		/// <param name="sheet_data"></param>
		/// <returns></returns>
		private static Dictionary<int, int> GetMaxCharacterWidth(SheetData sheet_data)
		{
			Dictionary<int, int> widths = new Dictionary<int, int>();
			IEnumerable<Row> rows = sheet_data.Elements<Row>();
			uint[] bold_style_indexes = new uint[] { 5, 6, 7, 8 };
			uint[] save_style_indexes = new uint[] { 1, 2, 3, 4, 6, 7, 8 };

			// Итерация по каждой строке
			foreach(var row in rows)
			{
				Cell[] actual_cells = row.Elements<Cell>().ToArray();

				// Итерация по каждой ячейке в строке
				for(int i = 0; i < actual_cells.Length;i++)
				{
					var cell = actual_cells[i];
					var strValue = cell.CellValue == null ? string.Empty : cell.CellValue.InnerText;
					var length = strValue.Length;

					if(cell.StyleIndex != null && bold_style_indexes.Contains(cell.StyleIndex))
					{
						int add = (int)Math.Truncate(length / 4.0);
						length += 3 + add;
					}

					if(cell.StyleIndex != null && save_style_indexes.Contains(cell.StyleIndex))
					{
						length += 1;
					}

					if(widths.ContainsKey(i))
					{
						int actual_value = widths[i];
						if(length > actual_value)
						{
							widths[i] = length;
						}
					}
					else
					{
						widths.Add(i, length);
					}
				}
			}

			return widths;
		}

		/// <summary>
		/// Создает в указанном рабочем листе таблицу с указанными параметрами.
		/// </summary>
		/// <param name="worksheet_part"></param>
		/// <param name="table_no"></param>
		/// <param name="row_min"></param>
		/// <param name="row_max"></param>
		/// <param name="col_min"></param>
		/// <param name="col_max"></param>
		/// <param name="table_style_name"></param>
		public static void DefineTable(WorksheetPart worksheet_part, int table_no, int row_min, int row_max,
			int col_min, int col_max, string table_style_name = "TableStyleLight1")
		{
			if(row_max < row_min)
			{
				throw new ArgumentOutOfRangeException("Индекс row_min больше, чем индекс row_max");
			}
			if(col_max < col_min)
			{
				throw new ArgumentOutOfRangeException("Индекс col_min больше, чем индекс col_max");
			}

			string strRelId = "rId" + (worksheet_part.TableDefinitionParts.Count() + 1);
			TableDefinitionPart tableDefinitionPart = worksheet_part.AddNewPart<TableDefinitionPart>(strRelId);

			// Associate this table to the current worksheet part
			TableParts tableParts = (TableParts)worksheet_part.Worksheet.ChildElements.FirstOrDefault(ce => ce is TableParts);
			if(tableParts == null)
			{
				tableParts = new TableParts();
				tableParts.Count = 0u;
				worksheet_part.Worksheet.Append(tableParts);
			}
			tableParts.Count += 1;
			TablePart newTablePart = new TablePart() { Id = "rId" + tableParts.Count };
			tableParts.Append(newTablePart);
			string strReference = GetExcelColumnName(col_min) + row_min + @":" + GetExcelColumnName(col_max) + row_max;
			// Set off the reference range for our table definition part.
			AutoFilter autoFilter = new AutoFilter() { Reference = strReference };
			TableColumns tableColumns = new TableColumns() { Count = (UInt32)(col_max - col_min + 1) };
			// Create the column labels in the newly defined Table Range reference.
			for(int i = 0; i <= col_max - col_min; i++)
			{
				Cell columnHeader = FindCell(worksheet_part.Worksheet, row_min, col_min + i);
				if(columnHeader == null)
				{
					continue;
				}
				TableColumn tableColumn = new TableColumn
				{
					Id = (UInt32)(col_min + i),
					Name = columnHeader.InnerText
				};
				tableColumns.Append(tableColumn);
			}
			// Specifies the style to be used when generic formatting is selected for the table.
			TableStyleInfo tableStyle = new TableStyleInfo()
			{
				Name = table_style_name,
				ShowFirstColumn = false,
				ShowLastColumn = false,
				ShowRowStripes = false,
				ShowColumnStripes = false
			};
			// Create the table definition and assign its properties, more properties for Excel compatibility sake
			Table table = new Table()
			{
				Id = (UInt32)table_no,
				Name = "Table" + table_no,
				DisplayName = "Table" + table_no,
				Reference = strReference,
				TotalsRowShown = false,
				AutoFilter = autoFilter,
				TableStyleInfo = tableStyle,
				TableColumns = tableColumns,
			};

			tableDefinitionPart.Table = table;
		}

		/// <summary>
		/// Получает ячейку по индексам из рабочего листа в качестве основы.
		/// </summary>
		/// <param name="worksheet"></param>
		/// <param name="row_index"></param>
		/// <param name="column_index"></param>
		/// <returns></returns>
		public static Cell FindCell(Worksheet worksheet, int row_index, int column_index)
		{
			SheetData sheet_data = worksheet.Elements<SheetData>().FirstOrDefault();

			return FindCell(sheet_data, row_index, column_index);
		}
		/// <summary>
		/// Получает ячейку по индексам из таблицы данных в качестве основы.
		/// </summary>
		/// <param name="sheet_data"></param>
		/// <param name="row_index"></param>
		/// <param name="column_index"></param>
		/// <returns></returns>
		public static Cell FindCell(SheetData sheet_data, int row_index, int column_index)
		{
			List<Cell> list_of_cells = new List<Cell>();

			foreach(OpenXmlElement child in sheet_data.ChildElements)
			{
				if(child is Row row)
				{
					foreach(OpenXmlElement inner_child in row.ChildElements)
					{
						if(inner_child is Cell inner_child_cell)
						{
							list_of_cells.Add(inner_child_cell);
						}
					}
				}
			}
			string cell_reference = GetExcelColumnName(column_index) + row_index;
			return list_of_cells.FirstOrDefault(cell => cell.CellReference == cell_reference);
		}

		/// <summary>
		/// Создает в указанном рабочем листе закрепление строки и столбца.
		/// </summary>
		/// <param name="worksheet"></param>
		/// <param name="first_active_cell_reference"></param>
		/// <param name="full_sheet_dimensions_reference"></param>
		public static void FreezeRowsAndColumns(Worksheet worksheet, string first_active_cell_reference, string full_sheet_dimensions_reference)
		{
			SheetDimension sheet_dimension = worksheet.SheetDimension ?? new SheetDimension();
			sheet_dimension.Reference = full_sheet_dimensions_reference;
			SheetViews sheetViews = worksheet.SheetViews ?? new SheetViews();
			SheetView sheetView = sheetViews.GetFirstChild<SheetView>() ?? new SheetView();
			sheetView.WorkbookViewId = 0;

			SheetData sheetData = worksheet.GetFirstChild<SheetData>();
			if(sheetData == null)
			{
				throw new ArgumentNullException("При заморозке не были обнаружены данные листа(SheetData)");
			}

			Row row = sheetData.Elements<Row>().FirstOrDefault(row => row.Elements<Cell>().Any(cell => cell.CellReference == first_active_cell_reference));
			if(row == null)
			{
				throw new ArgumentNullException("При заморозке не были обнаружены данные строки(Row)");
			}
			if(row.RowIndex == null)
			{
				throw new ArgumentNullException("При заморозке не был обнаружен индекс строки(Row.RowIndex)");
			}

			// Выбранная ячейка уже является заморозкой.
			int? column_index = GetColumnIndex(first_active_cell_reference);
			Pane pane = new Pane
			{
				VerticalSplit = row.RowIndex.Value - 1,
				HorizontalSplit = column_index.HasValue ? (DoubleValue)(double)(column_index.Value - 1) : null,
				TopLeftCell = first_active_cell_reference,
				ActivePane = PaneValues.BottomRight,
				State = PaneStateValues.Frozen
			};

			Selection selection = new Selection
			{
				Pane = PaneValues.BottomRight,
				ActiveCell = first_active_cell_reference,
				SequenceOfReferences = new ListValue<StringValue>() { InnerText = first_active_cell_reference }
			};
			sheetView.Pane = pane;
			sheetView.Append(selection);
			if(sheetView.Parent == null)
				sheetViews.Append(sheetView);
			worksheet.SheetDimension = sheet_dimension;
			worksheet.SheetViews = sheetViews;
		}

		/// <summary>
		/// Заменяет служебные символы на пробелы во избежания
		/// проблем при чтении документа Excel.
		/// </summary>
		/// <param name="txt"></param>
		/// <returns></returns>
		public static string ReplaceHexadecimalSymbols(string txt)
		{
			string r = "[\x00-\x08\x0B\x0C\x0E-\x1F]";
			return Regex.Replace(txt, r, "", RegexOptions.Compiled);
		}

		/// <summary>
		/// Объединяет ячейки в одиночную ячейку.
		/// Внимание! Значения, которые будут стерты в ячейках, будут удалены из памяти!!!
		/// </summary>
		/// <param name="worksheet"></param>
		/// <param name="start_cell_ref">Ячейка в верхнем левом углу от области, который надо объединить</param>
		/// <param name="end_cell_ref">Ячейка в правом нижнем углу от области, который надо объединить</param>
		public static void MergingCells(Worksheet worksheet, string start_cell_ref, string end_cell_ref)
		{
			MergeCells merge_cells = worksheet.GetFirstChild<MergeCells>();

			if (merge_cells == null)
			{
				worksheet.AppendChild(new MergeCells());
				merge_cells = worksheet.GetFirstChild<MergeCells>();
			}

			MergeCell new_element = new MergeCell()
			{
				Reference = new StringValue(start_cell_ref + ':' + end_cell_ref)
			};
			merge_cells?.Append(new_element);
		}

		/// <summary>
		/// Создает условное форматирование и вставляет его в рабочий лист.
		/// </summary>
		/// <param name="worksheet"></param>
		/// <param name="rule_formula"></param>
		/// <param name="range_of_apply"></param>
		/// <param name="differential_format_id">
		/// Значение параметра формирует в результате указанных в файле xl/styles.xml элементов dxfs следующий порядковый номер.
		/// Указанная лента должна иметь в своем составе шаблон.
		/// </param>
		public static void AddConditionalFormatting(Worksheet worksheet, string rule_formula, string range_of_apply, uint differential_format_id)
        {
			worksheet.Append(CreateConditionalFormatting(rule_formula, range_of_apply, differential_format_id));
        }

		/// <summary>
		/// Создает условное форматирование.
		/// </summary>
		/// <param name="rule_formula"></param>
		/// <param name="range_of_apply"></param>
		/// <param name="differential_format_id">
		/// Значение параметра формирует в результате указанных в файле xl/styles.xml элементов dxfs следующий порядковый номер.
		/// Указанная лента должна иметь в своем составе шаблон.
		/// </param>
		/// <returns></returns>
		public static ConditionalFormatting CreateConditionalFormatting(string rule_formula, string range_of_apply, uint differential_format_id)
        {
			ConditionalFormattingRule conditionalFormattingRule = new ConditionalFormattingRule
			{
				Type = ConditionalFormatValues.Expression,
				FormatId = differential_format_id,
				Priority = 1,
				StopIfTrue = true
			};
			conditionalFormattingRule.Append(new Formula
			{
				Text = rule_formula
			});

			ConditionalFormatting conditionalFormatting = new ConditionalFormatting
			{
				SequenceOfReferences = new ListValue<StringValue> { InnerText = range_of_apply }
			};
			conditionalFormatting.Append(conditionalFormattingRule);

			return conditionalFormatting;
        }

		/// <summary>
		/// Получает рабочий лист в WorkBook по задаваемому названию листа.
		/// </summary>
		/// <param name="workbook"></param>
		/// <param name="sheet_name"></param>
		/// <returns></returns>
		public static WorksheetPart GetWorksheetPartBySheetName(
			Workbook workbook,
			string sheet_name)
		{
			var worksheet_parts = workbook.WorkbookPart.WorksheetParts.ToList();
			foreach (var worksheet_part in worksheet_parts)
			{
				var sheet = GetSheetFromWorkSheet(workbook.WorkbookPart, worksheet_part).First();
				if (sheet.Name.Value == sheet_name)
				{
					return worksheet_part;
				}
			}
			return null;
		}

		/// <summary>
		/// Получает коллекцию ячеек в рабочем листе.
		/// </summary>
		/// <param name="worksheet_part"></param>
		/// <returns></returns>
		public static IEnumerable<Cell> GetAllSheetCells(WorksheetPart worksheet_part)
		{
			SheetData sheet_data = worksheet_part.Worksheet.GetFirstChild<SheetData>();
			foreach (OpenXmlElement element in sheet_data.ChildElements)
			{
				if (element is Row r)
				{
					foreach (OpenXmlElement r_child_element in r.ChildElements)
					{
						if (r_child_element is Cell c)
						{
							yield return c;
						}
					}
				}
			}
		}

		/// <summary>
		/// Получает коллекцию ячеек из указанной строки.
		/// </summary>
		/// <param name="cells"></param>
		/// <param name="cell_reference"></param>
		/// <returns></returns>
		public static IEnumerable<Cell> GetCellsFromRowByCellReference(this IEnumerable<Cell> cells, string cell_reference)
		{
			int row_index = OpenXMLHelper.ParseCellAddress(cell_reference).Item1;
			foreach (Cell cell in cells)
			{
				int row = OpenXMLHelper.ParseCellAddress(cell.CellReference).Item1;
				if (row == row_index)
				{
					yield return cell;
				}
			}
		}

		/// <summary>
		/// Получает значение ячейки, в указанном WorkBook, рабочем лисе по адрессу ячейки.
		/// </summary>
		/// <param name="workbook_part"></param>
		/// <param name="sheet_name"></param>
		/// <param name="cell_reference"></param>
		/// <param name="cell_type">Тип ячейки, если его нету, преобразовывается значение из определенного типа</param>
		/// <returns></returns>
		public static string GetCellValue(
			WorkbookPart workbook_part,
			string sheet_name,
			string cell_reference,
			string cell_type = null)
		{
			Sheet sheet = workbook_part?.Workbook.Descendants<Sheet>().FirstOrDefault(s => s.Name == sheet_name);
			if (sheet == null || sheet.Id == null)
			{
				return null;
			}

			var worksheet_part = workbook_part.GetPartById(sheet.Id) as WorksheetPart;
			var cell = worksheet_part.Worksheet.Descendants<Cell>().FirstOrDefault(c => c.CellReference == cell_reference);
			if (cell == null)
				return null;
			
			if (cell.DataType == null && cell.CellValue == null)
				return null;
			
			var result = cell.CellValue?.Text ?? cell.InlineString?.InnerText;

			if ((cell.DataType?.Value == CellValues.String) || (cell.DataType?.Value == CellValues.Number))
			{
				result = cell.CellValue?.Text;
			}
			else if (cell.DataType?.Value == CellValues.SharedString)
			{
				var shared_string_table_part = workbook_part.GetPartsOfType<SharedStringTablePart>().FirstOrDefault();
				if (shared_string_table_part != null)
					result = shared_string_table_part.SharedStringTable.ElementAt(int.Parse(result)).InnerText;
			}
			else if (cell.DataType?.Value == CellValues.Boolean)
			{
				switch (result)
				{
					case "0":
						result = "FALSE";
						break;
					default:
						result = "TRUE";
						break;
				}
			}
			else if (cell.DataType == null && cell_type != null)
			{
				switch (cell_type)
				{
					case "d":
						if (double.TryParse(cell.CellValue.Text, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out double d))
						{
							try
							{
								result = DateTime.FromOADate(d).ToString();
							}
							catch(Exception)
							{
								result = cell.CellValue.Text;
							}
						}
						break;
				}
			}

			return result;
	    }

		/// <summary>
		/// Получает строку в исходящий лист по индексу.
		/// </summary>
		public static Row GetRowByIndex(SheetData sheet_data, int row_index)
		{
			return sheet_data.Elements<Row>().SingleOrDefault(row => row.RowIndex == row_index);
	    }

		public static string GetSheetNameByCell(this Cell cell, Workbook workbook)
		{
			if (cell == null || cell.CellReference == null || workbook == null)
				return null;
			
			WorksheetPart found_worksheet_part = null;
			var worksheets = workbook.WorkbookPart.WorksheetParts;
			foreach (var item in worksheets)
			{
				var temp_cell = item.Worksheet.Descendants<Cell>().FirstOrDefault(c => c == cell);
				if (temp_cell != null)
				{
					found_worksheet_part = item;
                    break;
				}
			}
			if (found_worksheet_part == null)
				return null;

			string relationship_id = workbook.WorkbookPart.GetIdOfPart(found_worksheet_part);
			var sheet = workbook.Descendants<Sheet>().FirstOrDefault(sheet => sheet.Id != null && sheet.Id.Value == relationship_id);
			if(sheet != null)
			{
				return sheet.Name;
			}
            else return null;
		}
	}
}
