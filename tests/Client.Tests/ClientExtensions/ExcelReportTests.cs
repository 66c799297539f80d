/*
 * Checks the Excel report builder and the OpenXML helpers by building workbooks in memory and
 * reading them back with the OpenXML SDK. Row classes marked with Excel attributes set the column
 * order, number formats, nested values and excluded columns. Read opens the bytes, requires a
 * single sheet named as the report, and returns the header texts, the first data row's cells and
 * the stylesheet's cell-format count. Report tests go through ExcelProvider.Generate and then its
 * File property, or through WorksheetUtilities.CreateGenericReport, which returns the bytes
 * directly. Helper tests build small documents or worksheets by hand and call OpenXMLHelper on
 * them.
 */
using System;
using System.IO;
using System.Linq;
using ClientExtensions.ExcelReporting.Utilities;
using ClientExtensions.Helpers;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Xunit;

namespace Client.Tests.ClientExtensions
{
    public class ExcelReportTests
    {
        /// <summary>
        /// Nested target reached through the path in Row.Inner's attribute; it has no Excel
        /// attribute of its own.
        /// </summary>
        public class Inner
        {
            public string Code { get; set; }
        }

        /// <summary>
        /// Each property tests one column feature: order by the first attribute argument, OnlyDate,
        /// WithPercent with a ManualOrder override, a nested path with a fixed style, and a column
        /// the tests remove with the lowercase exclusion entry "hidden".
        /// </summary>
        public class Row
        {
            [Excel(2, ColumnName = "Имя")]
            public string Name { get; set; }

            [Excel(1, ColumnName = "Дата", OnlyDate = true)]
            public DateTime Day { get; set; }

            [Excel(3, ColumnName = "Доля", WithPercent = true, ManualOrder = 1)]
            public double Share { get; set; }

            /// <summary>
            /// The nested path starts with the property's own name and continues into Inner.Code;
            /// CellStyleIndex fixes the style of this column's cells.
            /// </summary>
            [Excel(4, ColumnName = "Код", NestedDataPropertyName = "Inner.Code", CellStyleIndex = 114)]
            public Inner Inner { get; set; }

            [Excel(5, ColumnName = "Скрыто")]
            public int Hidden { get; set; }
        }

        public class Address
        {
            [Excel(2, ColumnName = "Город")]
            public string City { get; set; }
        }

        /// <summary>
        /// Home and Work carry no attribute, yet the test expects one City column for each, filled
        /// in declaration order.
        /// </summary>
        public class Person
        {
            [Excel(1, ColumnName = "Имя")]
            public string Name { get; set; }

            public Address Home { get; set; }

            public Address Work { get; set; }
        }

        /// <summary>
        /// A and B both claim ManualOrder 1, C claims 3 and D has none, so the column placement
        /// must settle a collision and still fill every slot.
        /// </summary>
        public class Ordered
        {
            [Excel(3, ColumnName = "C", ManualOrder = 3)]
            public int C { get; set; }

            [Excel(1, ColumnName = "A", ManualOrder = 1)]
            public int A { get; set; }

            [Excel(2, ColumnName = "B", ManualOrder = 1)]
            public int B { get; set; }

            [Excel(4, ColumnName = "D")]
            public int D { get; set; }
        }

        /// <summary>
        /// A decimal without WithPercent; the test expects it stored as a fraction in style 115, so
        /// 12.5 becomes 0.125.
        /// </summary>
        public class Rate
        {
            [Excel(1, ColumnName = "Ставка")]
            public decimal Share { get; set; }
        }

        /// <summary>
        /// Needs at least two rows: rows[0] is the header row and rows[1] the first data row, so an
        /// empty report would throw here, which is why the empty-list test opens its document
        /// itself. Header texts are read from CellValue, so this only works when header cells carry
        /// a CellValue.
        /// </summary>
        private static (string[] headers, Cell[] cells, int formats) Read(byte[] bytes)
        {
            using var document = SpreadsheetDocument.Open(new MemoryStream(bytes), false);
            var workbook_part = document.WorkbookPart;
            // Single fails if the workbook holds more or fewer than one sheet.
            var sheet = workbook_part.Workbook.Descendants<Sheet>().Single();
            Assert.Equal("Отчёт", sheet.Name.Value);
            var worksheet = ((WorksheetPart)workbook_part.GetPartById(sheet.Id)).Worksheet;
            var rows = worksheet.Descendants<DocumentFormat.OpenXml.Spreadsheet.Row>().ToArray();
            var headers = rows[0].Elements<Cell>().Select(c => c.CellValue.Text).ToArray();
            // The count lets a caller check that each StyleIndex written points inside the
            // CellFormats list.
            var formats = workbook_part.WorkbookStylesPart.Stylesheet.CellFormats.Elements<CellFormat>().Count();
            return (headers, rows[1].Elements<Cell>().ToArray(), formats);
        }

        [Fact]
        public void Report_orders_columns_reads_nested_values_and_styles_cells()
        {
            var day = new DateTime(2024, 2, 3);
            var provider = new ExcelProvider();
            // Generate gets the rows, the exclusion list and the sheet name; File is read only
            // afterwards, so Generate has to run first.
            provider.Generate(new[] { new Row { Name = "Иванов", Day = day, Share = 12.5, Inner = new Inner { Code = "К-1" }, Hidden = 7 } },
                new[] { "hidden" }, "Отчёт");

            var (headers, cells, formats) = Read(provider.File);

            // ManualOrder 1 puts the share first; the rest follow Order; the excluded column is gone.
            Assert.Equal(new[] { "Доля", "Дата", "Имя", "Код" }, headers);
            // 12.5 with WithPercent is stored as a fraction, 12.5 / 100 = 0.125, written with a
            // dot.
            Assert.Equal("0.125", cells[0].CellValue.Text);
            Assert.Equal(115U, cells[0].StyleIndex.Value);
            // The date is stored as its OLE Automation serial number in invariant format, so the
            // cell text does not depend on the machine's culture.
            Assert.Equal(day.ToOADate().ToString(System.Globalization.CultureInfo.InvariantCulture), cells[1].CellValue.Text);
            // The OnlyDate column is expected in style 24.
            Assert.Equal(24U, cells[1].StyleIndex.Value);
            Assert.Equal("Иванов", cells[2].CellValue.Text);
            Assert.Equal("К-1", cells[3].CellValue.Text);
            // CellStyleIndex on the attribute is written straight into the cell: 114.
            Assert.Equal(114U, cells[3].StyleIndex.Value);
            // Every style index the report writes exists in the stylesheet.
            Assert.True(formats > 118);
        }

        [Fact]
        public void Decimal_that_is_no_currency_is_shown_as_the_percent_it_holds()
        {
            // A null exclusion list is accepted and leaves every column in place.
            var (_, cells, _) = Read(WorksheetUtilities.CreateGenericReport(new[] { new Rate { Share = 12.5m } }, null, "Отчёт"));

            // 0.125 in the percent style reads 12.50%.
            Assert.Equal(("0.125", 115U), (cells[0].CellValue.Text, cells[0].StyleIndex.Value));
        }

        [Fact]
        public void Null_nested_object_gives_an_empty_cell()
        {
            var bytes = WorksheetUtilities.CreateGenericReport(new[] { new Row { Name = "Иванов", Inner = null } }, new[] { "hidden" }, "Отчёт");

            var (headers, cells, _) = Read(bytes);

            Assert.Equal("Код", headers[3]);
            // A null Inner may give no CellValue or an empty one; both count as an empty cell,
            // while the header at index 3 still exists.
            Assert.Equal("", cells[3].CellValue?.Text ?? "");
        }

        [Fact]
        public void Two_nested_properties_of_one_type_keep_a_cell_each()
        {
            var person = new Person { Name = "Иванов", Home = new Address { City = "Москва" }, Work = new Address { City = "Тула" } };
            var (headers, cells, _) = Read(WorksheetUtilities.CreateGenericReport(new[] { person }, null, "Отчёт"));

            // Both address columns share the same header text; the values come in Home, then Work
            // order.
            Assert.Equal(new[] { "Имя", "Город", "Город" }, headers);
            Assert.Equal(new[] { "Иванов", "Москва", "Тула" }, cells.Select(c => c.CellValue.Text));
        }

        [Fact]
        public void Colliding_manual_orders_keep_every_column_once()
        {
            // Values stay at zero; only the header order is checked.
            var (headers, _, _) = Read(WorksheetUtilities.CreateGenericReport(new[] { new Ordered() }, null, "Отчёт"));

            // B takes the first place and pushes A right into the free second one; D fills the last.
            Assert.Equal(new[] { "B", "A", "C", "D" }, headers);
        }

        [Fact]
        public void Empty_list_gives_a_readable_workbook_without_headers()
        {
            // With no rows the workbook still opens with one worksheet holding no cells at all,
            // not even a header row.
            var bytes = WorksheetUtilities.CreateGenericReport(new Row[0], null, "Отчёт");
            using var document = SpreadsheetDocument.Open(new MemoryStream(bytes), false);
            Assert.Empty(document.WorkbookPart.WorksheetParts.Single().Worksheet.Descendants<Cell>());
        }

        [Fact]
        public void Cell_value_of_a_formula_cell_is_its_cached_value()
        {
            // Builds a one-sheet workbook by hand; the sheet name is bound to its part through the
            // rId1 relationship.
            using var document = SpreadsheetDocument.Create(new MemoryStream(), DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);
            var workbook_part = document.AddWorkbookPart();
            workbook_part.Workbook = new Workbook(new Sheets(new Sheet { Name = "Лист", SheetId = 1, Id = "rId1" }));
            workbook_part.AddNewPart<WorksheetPart>("rId1").Worksheet = new Worksheet(new SheetData(new DocumentFormat.OpenXml.Spreadsheet.Row(
                new Cell(new CellFormula("SUM(1,2)"), new CellValue("3")) { CellReference = "A1" },
                new Cell(new CellFormula("\"a\"&\"b\""), new CellValue("ab")) { CellReference = "B1", DataType = CellValues.String }) { RowIndex = 1 }));

            // GetCellValue returns the cached CellValue text, not the formula, for both a number
            // cell and a String-typed cell.
            Assert.Equal(("3", "ab"), (OpenXMLHelper.GetCellValue(workbook_part, "Лист", "A1"), OpenXMLHelper.GetCellValue(workbook_part, "Лист", "B1")));
        }

        [Fact]
        public void Freezing_a_sheet_with_a_view_from_Excel_keeps_one_valid_view()
        {
            // Excel writes a sheet view with a selection in every sheet it saves.
            var worksheet = new Worksheet(new SheetViews(new SheetView(new Selection { ActiveCell = "A1" }) { WorkbookViewId = 0 }),
                new SheetData(new DocumentFormat.OpenXml.Spreadsheet.Row(new Cell { CellReference = "A2" }, new Cell { CellReference = "B2" }) { RowIndex = 2 }));

            // The sheet already has a view, so freezing at B2 must reuse it: Single below fails if
            // a second view is added, and the existing A1 selection must stay.
            OpenXMLHelper.FreezeRowsAndColumns(worksheet, "B2", "A1:B2");

            var view = worksheet.SheetViews.Elements<SheetView>().Single();
            Assert.Equal(("B2", "A1"), (view.Pane.TopLeftCell.Value, view.Elements<Selection>().First().ActiveCell.Value));
            // Schema validation also catches child elements in the wrong order, such as a pane
            // after a selection, which the schema forbids.
            Assert.Empty(new DocumentFormat.OpenXml.Validation.OpenXmlValidator().Validate(worksheet));
        }

        [Fact]
        public void Created_cells_keep_their_values()
        {
            // The object overload is chosen by the cast; the ampersand must come back unchanged.
            Assert.Equal("Иванов & Ко", OpenXMLHelper.CreateCell(1, 1, 0, (object)"Иванов & Ко").CellValue.Text);
            // A time span is a number of days, as Excel keeps times.
            var time = OpenXMLHelper.CreateCell(1, 2, 0, TimeSpan.FromHours(6));
            // Six hours is 6 / 24 = 0.25 of a day, stored with the Number data type.
            Assert.Equal((CellValues.Number, "0.25"), (time.DataType.Value, time.CellValue.Text));
            // With is_inline_string the text goes into an InlineString and no CellValue is set.
            var inline = OpenXMLHelper.CreateCell(1, 3, 0, (object)"Тула", is_inline_string: true);
            Assert.Equal(("Тула", false), (inline.InlineString?.Text?.Text, inline.CellValue != null));
        }

        [Fact]
        public void Each_created_column_spans_only_itself()
        {
            var by_amount = new Worksheet(new SheetData());
            var by_widths = new Worksheet(new SheetData());
            // By count, 3 gives three columns; by widths, amount 0 and two widths give two. Each
            // Column must have Min equal to Max at its own index.
            OpenXMLHelper.CreateColumns(by_amount, 3);
            OpenXMLHelper.CreateColumns(by_widths, 0, new System.Collections.Generic.List<double> { 5, 20 });

            Assert.Equal(new[] { "1:1", "2:2", "3:3" }, by_amount.Descendants<Column>().Select(c => c.Min + ":" + c.Max));
            Assert.Equal(new[] { "1:1", "2:2" }, by_widths.Descendants<Column>().Select(c => c.Min + ":" + c.Max));
            // AutoSize builds its columns from the texts of A1 and B1 and returns them as one
            // Columns element, whose entries must also span one index each.
            var auto_sized = OpenXMLHelper.AutoSize(new SheetData(new DocumentFormat.OpenXml.Spreadsheet.Row(
                new Cell(new CellValue("Иванов")) { CellReference = "A1" }, new Cell(new CellValue("Тула")) { CellReference = "B1" }) { RowIndex = 1 }), 11);
            Assert.Equal(new[] { "1:1", "2:2" }, auto_sized.Elements<Column>().Select(c => c.Min + ":" + c.Max));
        }

        [Fact]
        public void Table_from_column_B_takes_its_headers_from_its_own_columns()
        {
            using var document = SpreadsheetDocument.Create(new MemoryStream(), DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);
            var worksheet_part = document.AddWorkbookPart().AddNewPart<WorksheetPart>();
            worksheet_part.Worksheet = new Worksheet(new SheetData(new DocumentFormat.OpenXml.Spreadsheet.Row(
                new Cell(new CellValue("Заметка")) { CellReference = "A1", DataType = CellValues.String },
                new Cell(new CellValue("Имя")) { CellReference = "B1", DataType = CellValues.String },
                new Cell(new CellValue("Город")) { CellReference = "C1", DataType = CellValues.String }) { RowIndex = 1 }));

            // The expected table takes its column names from B1 and C1, skipping A1, and its Count
            // must match those two columns.
            OpenXMLHelper.DefineTable(worksheet_part, 1, 1, 3, 2, 3);

            var columns = worksheet_part.TableDefinitionParts.Single().Table.TableColumns;
            Assert.Equal(new[] { "Имя", "Город" }, columns.Elements<TableColumn>().Select(c => c.Name.Value));
            Assert.Equal(2U, columns.Count.Value);
        }

        [Fact]
        public void Sheet_name_of_a_cell_is_the_name_of_its_own_sheet()
        {
            using var document = SpreadsheetDocument.Create(new MemoryStream(), DocumentFormat.OpenXml.SpreadsheetDocumentType.Workbook);
            var workbook_part = document.AddWorkbookPart();
            workbook_part.Workbook = new Workbook(new Sheets(new Sheet { Name = "Январь", SheetId = 1, Id = "rId1" }, new Sheet { Name = "Февраль", SheetId = 2, Id = "rId2" }));
            foreach (var id in new[] { "rId1", "rId2" })
                workbook_part.AddNewPart<WorksheetPart>(id).Worksheet = new Worksheet(new SheetData(new DocumentFormat.OpenXml.Spreadsheet.Row(new Cell { CellReference = "A1" }) { RowIndex = 1 }));
            // Both sheets hold a cell at A1, so the reference alone cannot tell them apart; the
            // cell from the second part must still give its own sheet's name.
            var february_cell = ((WorksheetPart)workbook_part.GetPartById("rId2")).Worksheet.Descendants<Cell>().Single();

            Assert.Equal("Февраль", february_cell.GetSheetNameByCell(workbook_part.Workbook));
            // A cell that belongs to no worksheet gives null.
            Assert.Null(new Cell { CellReference = "B7" }.GetSheetNameByCell(workbook_part.Workbook));
        }
    }
}
