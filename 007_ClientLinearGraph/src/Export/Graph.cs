/*
 * Builds the linear-graph workbook. Create turns each project into a list of GraphRow values, and
 * Write streams each list into its own worksheet with OpenXmlWriter. Each sheet has a three-row
 * header followed by one row per item. The week bars are not stored values: row 3 holds formulas
 * deriving each column's period start from the start date in C1 and the days per column in C2, and
 * a conditional format shades each cell whose period overlaps the row's dates, so editing C1 or C2
 * in Excel shifts or rescales the graph. When a comparison file is given, ReadOldFile loads its
 * cell texts so Write can mark changed dates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ClientExtensions.Helpers;
using ClientLinearGraph.TimeGraph;
using TimeGraphItems = ClientLinearGraph.TimeGraph.TimeGraphItems;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ClientLinearGraph.Export
{
    static class Graph
    {
        /// <summary>
        /// Graph columns start at H; 53 week columns cover a year from the start date.
        /// </summary>
        const int StartGraphColumn = 8;
        /// <summary>
        /// One past the last graph column: the header loop writes columns 8 through 60, which is 53
        /// in all.
        /// </summary>
        const uint ColumnsCount = StartGraphColumn + 53;

        /// <summary>
        /// The export's Creator: one sheet per project, with a row for the project, each stage
        /// (their planned dates) and each kit (its own dates), in the order shown on the graph.
        /// </summary>
        internal static void Create(string file_name, IList<ExportItemContainer<TimeGraphItems.Project, ExportItemContainer<TimeGraphItems.Stage, TimeGraphItems.Kit>>> items, string comparing_file_path = "")
        {
            // Sheets follow the input order, and each is named after its project before
            // formatting. A project without a GIP gets a null GIP in every one of its rows.
            var sheets = items.Select(project =>
            {
                var gip = project.item.GIP?.OfficialShortName;
                var rows = new List<GraphRow> { new GraphRow("Проект", project.item.Name, null, null, gip, project.item.StartPlanDate, project.item.EndPlanDate) };
                foreach (var stage in project.children)
                {
                    rows.Add(new GraphRow("Этап", project.item.Name, stage.item.Name, null, gip, stage.item.StartPlanDate, stage.item.EndPlanDate));
                    rows.AddRange(stage.children.Select(kit => new GraphRow("Комплект", project.item.Name, stage.item.Name, kit.Name, gip, kit.StartFactDate, kit.EndFactDate)));
                }
                return (project.item.Name, (IList<GraphRow>)rows);
            }).ToList();
            Write(file_name, sheets, comparing_file_path);
        }

        /// <summary>
        /// Writes the workbook. Sheet names go through SheetNamesFormatter. The graph's bars are a
        /// conditional format: a week cell is filled when its period meets the row's dates. Given
        /// an earlier file, a date that differs from the row with the same type, project, stage and
        /// kit on the sheet of the same name, or a row that file lacks, is marked (style 47).
        /// </summary>
        internal static void Write(string file_name, IList<(string name, IList<GraphRow> rows)> sheets, string comparing_file_path)
        {
            // Names are formatted in a separate list that stays index-aligned with sheets. A
            // duplicate-name overflow therefore throws before any file is created.
            var names = sheets.Select(sheet => sheet.name).ToList();
            ExcelGenerator.SheetNamesFormatter(names);
            // The earlier file is read completely, and its document closed, before
            // SpreadsheetDocument.Create writes file_name.
            var old_lists = string.IsNullOrEmpty(comparing_file_path) ? null : ReadOldFile(comparing_file_path);
            var last_column = OpenXMLHelper.GetExcelColumnName((int)ColumnsCount - 1);

            using (var document = SpreadsheetDocument.Create(file_name, SpreadsheetDocumentType.Workbook))
            {
                var workbook_part = document.AddWorkbookPart();
                workbook_part.AddNewPart<WorkbookStylesPart>().Stylesheet = OpenXMLStyleGenerator.GenerateStyleSheet();
                var sheets_element = new Sheets();

                for (var i = 0; i < sheets.Count; i++)
                {
                    // The earlier sheet is found by its formatted name and indexed as row number →
                    // column → text. If no sheet with that name exists, old_rows is null and
                    // nothing on this sheet is marked.
                    var old_rows = old_lists?.FirstOrDefault(list => list.ListName == names[i])?.CellsCollection
                        .GroupBy(cell => OpenXMLHelper.ParseCellAddress(cell.BaseCell.CellReference).row)
                        .ToDictionary(row => row.Key, row => row.ToDictionary(cell => OpenXMLHelper.ParseCellAddress(cell.BaseCell.CellReference).column, cell => cell.RealValue));
                    // A missing row, a missing cell and a null text all read as "", so an absent
                    // date equals an empty one.
                    string Old(Dictionary<int, string> row, int column) => row != null && row.TryGetValue(column, out var value) ? value ?? "" : "";

                    var worksheet_part = workbook_part.AddNewPart<WorksheetPart>();
                    using (var writer = OpenXmlWriter.Create(worksheet_part))
                    {
                        writer.WriteStartElement(new Worksheet());
                        writer.WriteElement(new Columns(new Column { Min = 1, Max = 7, Width = 20, CustomWidth = true },
                                                        new Column { Min = StartGraphColumn, Max = ColumnsCount, Width = 4, CustomWidth = true }));
                        writer.WriteStartElement(new SheetData());
                        WriteHeader(writer, ColumnsCount, StartGraphColumn);

                        uint row_index = 4;
                        foreach (var row in sheets[i].rows)
                        {
                            uint start_style = 40, end_style = 40;
                            if (old_rows != null)
                            {
                                // Rows are matched by their first four columns, not by position,
                                // and the first match wins. Dates are compared as the same
                                // whole-number serial text that WriteRow writes, so a row the
                                // earlier file lacks has each of its non-empty dates marked.
                                var old = old_rows.Values.FirstOrDefault(cells => Old(cells, 1) == (row.Type ?? "") && Old(cells, 2) == (row.Project ?? "")
                                                                               && Old(cells, 3) == (row.Stage ?? "") && Old(cells, 4) == (row.Kit ?? ""));
                                if (Old(old, 6) != (row.Start?.ToOADate().ToString("0") ?? "")) start_style = 47;
                                if (Old(old, 7) != (row.End?.ToOADate().ToString("0") ?? "")) end_style = 47;
                            }
                            WriteRow(writer, row_index++, row.Type, row.Project, row.Stage, row.Kit, row.Gip, row.Start, row.End, start_style, end_style);
                        }
                        writer.WriteEndElement();

                        // Relative references make each cell test its own column's period against
                        // its own row. With C2 = 7, a period starting at S, and a row spanning S+3
                        // to S+10, columns S and S+7 are shaded and S+14 is not.
                        if (row_index > 4)
                            writer.WriteElement(OpenXMLHelper.CreateConditionalFormatting("AND(H$3<=$G4,H$3+$C$2>$F4)", $"H4:{last_column}{row_index - 1}", 0));
                        // The conditional format is written after SheetData is closed, because the
                        // worksheet schema places conditionalFormatting after sheetData.
                        writer.WriteEndElement();
                    }
                    // Sheet ids are 1-based and follow the input order.
                    sheets_element.Append(new Sheet { Id = workbook_part.GetIdOfPart(worksheet_part), SheetId = (uint)i + 1, Name = names[i] });
                }
                workbook_part.Workbook = new Workbook(sheets_element);
            }
        }

        /// <summary>
        /// Each sheet of an earlier file with its cells and the text they show (the shared string,
        /// the value, or a formula's text where no value was saved).
        /// </summary>
        static List<OldFileCellsList> ReadOldFile(string path)
        {
            using (var document = SpreadsheetDocument.Open(path, false))
            {
                var workbook_part = document.WorkbookPart;
                // A workbook with no shared string table leaves strings null, so shared-string
                // cells then read as null.
                var strings = workbook_part.SharedStringTablePart?.SharedStringTable.Elements<SharedStringItem>().Select(item => item.InnerText).ToList();
                return workbook_part.Workbook.Descendants<Sheet>().Select(sheet => new OldFileCellsList(sheet.Name,
                    OpenXMLHelper.GetAllSheetCells((WorksheetPart)workbook_part.GetPartById(sheet.Id)).Select(cell => new RealCell(cell,
                        cell.DataType?.Value == CellValues.SharedString ? strings?[int.Parse(cell.CellValue.Text)] : cell.CellValue?.Text ?? cell.CellFormula?.Text)))).ToList();
            }
        }

        static void WriteHeader(OpenXmlWriter writer, uint columns_count, int start_graph_column)
        {
            {
                DateTime monday;
                {
                    var today_data = DateTime.Now;
                    var today = new DateTime(today_data.Year, today_data.Month, today_data.Day);
                    // 24192000000000 ticks is 28 days, so the graph starts on the Monday on or
                    // before the date four weeks ago.
                    monday = new DateTime(today.Ticks - 24192000000000L);

                    for (; monday.DayOfWeek != DayOfWeek.Monday; monday = monday.AddDays(-1)) { }
                }

                writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, "1"), });
                writer.WriteElement(OpenXMLHelper.CreateCell(1, 2, 35, (object)"Дата начала графика"));
                writer.WriteElement(OpenXMLHelper.CreateCell(1, 3, 38, (object)monday.ToString("dd.MM.yyyy")));
                writer.WriteElement(OpenXMLHelper.CreateCell(1, 4, 46, (object)"изменяйте значение чтобы смещать график"));
                writer.WriteEndElement();
            }

            writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, "2"), });
            writer.WriteElement(OpenXMLHelper.CreateCell(2, 2, 35, (object)"Дней в столбце"));
            // Seven days per column makes the 53 columns cover about a year.
            writer.WriteElement(OpenXMLHelper.CreateCell(2, 3, 35, 7));
            writer.WriteElement(OpenXMLHelper.CreateCell(2, 4, 46, (object)"изменяйте значение чтобы масштабировать график"));
            writer.WriteEndElement();

            writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, "3"), new OpenXmlAttribute("ht", null, "60"), new OpenXmlAttribute("customHeight", null, "1"), });
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 1, 45, (object)"Тип"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 2, 45, (object)"Проект"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 3, 45, (object)"Этап"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 4, 45, (object)"Комплект"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 5, 45, (object)"ГИП"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 6, 45, (object)"Начало"));
            writer.WriteElement(OpenXMLHelper.CreateCell(3, 7, 45, (object)"Завершение"));

            for (var i = start_graph_column; i < columns_count; i++)
                writer.WriteElement(OpenXMLHelper.CreateCell(3, i, 44, $"=(COLUMN()-{start_graph_column})*$C$2+$C$1", CellValues.Date));
            writer.WriteEndElement();
        }

        /// <summary>
        /// Column order 1–7 must match the columns Write reads back from an earlier file. Dates are
        /// written as rounded whole-number serials, and a null date gives a null value.
        /// </summary>
        static void WriteRow(OpenXmlWriter writer, uint row_index, string type, string project, string stage, string kit, string gip, DateTime? start, DateTime? end, uint start_style = 40, uint end_style = 40)
        {
            writer.WriteStartElement(new Row(), new[] { new OpenXmlAttribute("r", null, row_index.ToString()), });
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 1, 42, (object)type));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 2, 42, (object)project));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 3, 42, (object)stage));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 4, 42, (object)kit));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 5, 42, (object)gip));

            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 6, start_style, start?.ToOADate().ToString("0"), CellValues.Date));
            writer.WriteElement(OpenXMLHelper.CreateCell(row_index, 7, end_style, end?.ToOADate().ToString("0"), CellValues.Date));
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// One row of the exported graph.
    /// </summary>
    record GraphRow(string Type, string Project, string Stage, string Kit, string Gip, DateTime? Start, DateTime? End);
}
