using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientAnalyticsWorkReport.CommonItems;
using ClientAnalyticsWorkReport.Extentions;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Extensions.CommonTypes;
using Extensions.CommonTypes.Analytics;
using Extensions.CommonTypes.LaborCostsType;
using Extensions.Enums.BackEnd;
using Xunit;
using static Client.Tests.Analytics.AnalyticsData;

namespace Client.Tests.Analytics
{
    public class WorkReportExcelTests
    {
        /// <summary>Opens the only workbook in the folder and gives each cell's value, or its formula, by reference.</summary>
        private static Dictionary<string, string> ReadSheet(string directory, string sheet_name, out string file_name)
        {
            // Single throws when the folder holds no workbook or more than one, so each test
            // writes to a fresh folder.
            file_name = Path.GetFileName(Directory.GetFiles(directory, "*.xlsx").Single());
            using var document = SpreadsheetDocument.Open(Path.Combine(directory, file_name), false);
            var sheet = document.WorkbookPart.Workbook.Descendants<Sheet>().Single(s => s.Name == sheet_name);
            var worksheet = ((WorksheetPart)document.WorkbookPart.GetPartById(sheet.Id)).Worksheet;
            // A formula wins over the cached value; a cell with neither maps to null, and a
            // repeated reference would throw.
            return worksheet.Descendants<Cell>().ToDictionary(c => c.CellReference.Value, c => c.CellFormula?.Text ?? c.CellValue?.Text);
        }

        private static string NewDirectory()
        {
            var directory = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(directory);
            return directory + Path.DirectorySeparatorChar;
        }

        [Fact]
        public async Task Work_report_writes_a_block_per_employee_with_unallocated_and_total_rows()
        {
            var ivanov = User(1, "Иванов", Department(1, "ОКС"), "101");
            // A row with neither project nor reason; its name and order are set by hand.
            var statement_row = new WorkReport(new LaborCostsTotal(ivanov, null, null, 8)) { WorkReasonName = "Отпуск", Order = "Заявление" };
            var user = new WorkReportUser { User = ivanov };
            user.Reports.Add(new WorkReport(new LaborCostsTotal(ivanov, null, new Bill25Reason(5, "Обучение", "Обучение сотрудников"), 4)));
            user.Reports.Add(statement_row);
            var directory = NewDirectory();

            await ExcelGenerator.CreateExcelFromWorkReportsTableAsync(directory, new List<WorkReportUser> { user }, "с 01-03-24 по 31-03-24");

            var cells = ReadSheet(directory, "Лист", out var file_name);
            Assert.StartsWith("Распределение трудозатрат на проекты с 01-03-24 по 31-03-24", file_name);
            Assert.Equal(("ФИО", "Часы по табелю"), (cells["A1"], cells["M1"]));
            // Row 2 is the reason row, whose order is "Счет 25".
            Assert.Equal(new[] { "Иванов Иван", "ОКС", "101", "Счет 25", "Обучение", "Обучение сотрудников", "4" },
                new[] { "A2", "B2", "C2", "D2", "G2", "H2", "J2" }.Select(r => cells[r]));
            Assert.Equal(("Отпуск", "Заявление", "8"), (cells["G3"], cells["D3"], cells["J3"]));
            // Unallocated hours are timesheet hours M5 less allocated K5 when M5 is positive,
            // otherwise 0.
            Assert.Equal(("Нераспределенные трудозатраты", "IFERROR(IF(M5 > 0,M5 - K5,0),0)"), (cells["G4"], cells["J4"]));
            // K5 sums the report rows J2:J3, L5 adds the unallocated row J4, and M5 looks up
            // timesheet hours by personnel number C5 in columns S:U.
            Assert.Equal(new[] { "ИТОГО", "IFERROR(SUM(J2:J3),0)", "IFERROR(SUM(J2:J4),0)", "IFERROR(VLOOKUP(C5,S:U,3,0),0)" },
                new[] { "G5", "K5", "L5", "M5" }.Select(r => cells[r]));
            // SUBTOTAL with 9 sums only the rows a sheet filter leaves visible.
            Assert.Equal(("Итого:", "IFERROR(SUBTOTAL(9,J2:J5),0)"), (cells["I6"], cells["J6"]));
            Assert.Equal(("Табельный номер", "Часы"), (cells["S4"], cells["U4"]));
        }

        [Fact]
        public async Task Timesheet_counts_hours_per_day_marks_sick_days_and_keeps_day_offs_out_of_the_total()
        {
            var department = Department(1, "ОКС");
            var ivanov = User(1, "Иванов", department, "101");
            var project = Project(7, "P1", "В работе", 10, 0, 0);
            var day = new DateTime(2024, 3, 4);
            // Three entries, all at noon of the first day.
            var costs = Enumerable.Range(0, 3).Select(i => new CommonLaborCosts(i, 1, day.AddHours(12), 7, null, default)).ToArray();
            var statements = new List<CommonStatement>
            {
                new CommonStatement(1, 1, default, StatementType.SickLeave, day.AddDays(1), day.AddDays(1).AddHours(23), null, null, null, null, null, null, null, null),
                new CommonStatement(2, 1, default, StatementType.DayOff, day.AddDays(2).AddHours(8), day.AddDays(2).AddHours(17), null, null, null, null, null, null, null, null),
            };
            var collector = new DepartmentUsersCollector(department, new List<LaborCostsUser> { new LaborCostsUser(ivanov, project, null, costs) }, statements);
            var dates = new List<DateTime> { day, day.AddDays(1), day.AddDays(2) };
            var directory = NewDirectory();

            // The third day is flagged true, leaving two working days in the period.
            await ExcelGenerator.CreateExcelFromDepartmentsUserInfo(directory, new List<DepartmentUsersCollector> { collector }, dates,
                new[] { (day, false), (day.AddDays(1), false), (day.AddDays(2), true) }, day, day.AddDays(2));

            var cells = ReadSheet(directory, "ОКС", out _);
            // Two working days in the period, 8 hours each.
            Assert.Equal(("2", "16"), (cells["E1"], cells["E2"]));
            Assert.Equal(new[] { "ОКС", "Иванов Иван", "101", "P1", "З-1", "3", "Б", "" },
                new[] { "A4", "B4", "C4", "E4", "G4", "J4", "K4", "L4" }.Select(r => cells[r]));
            // The day off is its own row: 08:00–17:00 without the lunch hour is 8 hours.
            Assert.Equal(("Отгул", "8"), (cells["E5"], cells["L5"]));
            // The total sums only the employee row J4, not the day-off row 5.
            Assert.Equal(("Итого", "SUM(J4:J4)"), (cells["E6"], cells["J6"]));
        }
    }
}
