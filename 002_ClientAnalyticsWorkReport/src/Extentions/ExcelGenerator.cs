/*
 * Builds two Open XML spreadsheet reports and saves them under a given directory. The first lists
 * labour reports per user on one sheet: one row per report, plus an unallocated-hours row and a
 * total row per user. Beside it sits a side table for pasted timesheet hours, which the total
 * row's formulas look up by personnel number. The second writes one sheet per department: a header
 * block, then for each user one row per labour reason with hours per date, followed by a per-user
 * total row. Both fill cells through OpenXMLHelper by one-based row and column numbers, then save
 * the workbook and dispose the file.
 */
using ClientAnalyticsWorkReport.CommonItems;
using ClientExtensions.Helpers;
using CoreLogicC;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.BackEnd;
using Extensions.Interfaces.Logic.MainServer;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientAnalyticsWorkReport.Extentions
{
    public static class ExcelGenerator
    {
        /// <summary>
        /// Writes the workbook in one pass with a running row_index. Header is row 1, report rows
        /// start at row 2, each user's block ends with an unallocated row and a total row, and a
        /// grand total follows the last block. The side table from FillAdditionalTable shares the
        /// same rows in columns S to U. A GIP name lookup is awaited for each report that has a
        /// project, so the call costs one service request per such report.
        /// </summary>
        public static async Task CreateExcelFromWorkReportsTableAsync([NotNull][ItemNotNull] string directory,
                                                                 [NotNull] List<WorkReportUser> report_users,
                                                                 [NotNull] string name_additions)
        {
            await Task.Delay(1);
            // The file name holds name_additions and the creation time to the minute; directory is
            // concatenated as is, so it must already end with a path separator.
            var path = directory + $"Распределение трудозатрат на проекты {name_additions} (создан {DateTime.Now:dd-MM-yy HH.mm}).xlsx";

            // A single worksheet is created, so worksheet_parts[0] below is that sheet.
            var excel_file = OpenXMLHelper.CreateNewExcelFile(path, new string[] { "Лист" });
            var workbook_part = excel_file.WorkbookPart;
            var worksheet_parts = new List<WorksheetPart>(workbook_part.WorksheetParts);
            var worksheet_list = worksheet_parts[0].Worksheet;
            var sheet_data = worksheet_list.GetFirstChild<SheetData>();

            // Rows covered by the table: one header row, one row per report, and two summary rows
            // per user. Example: two users with 3 and 1 reports give 4 + 4 + 1 = 9. row_index ends
            // the user loop at this value plus one, which is where the grand total row is placed.
            var row_count = report_users.Sum(user => user.Reports.Count) + report_users.Count * 2 + 1;

            OpenXMLHelper.CreateColumns(worksheet_list, 12, new List<double>() { 40, 20, 20, 20, 20, 90, 40, 120, 20, 13, 13, 13, 13, 5, 5, 5, 5, 5, 20, 50, 15 });

            // S1 to U1 hold the hint text written by FillAdditionalTable into S1.
            OpenXMLHelper.MergingCells(worksheet_list, "S1", "U1");

            // Writes the 13 column headings into row 1, columns A to M, with style 7.
            for (var i = 0; i < 13; i++)
            {
                var cell_value = i switch
                {
                    0 => "ФИО",
                    1 => "Отдел",
                    2 => "Табельный номер",
                    3 => "Заказ",
                    4 => "Подзаказ",
                    5 => "ГИП проекта",
                    6 => "Короткое имя проекта",
                    7 => "Полное имя проекта",
                    8 => "Статус проекта",
                    9 => "Чел-час",
                    10 => "Часы по СДП",
                    11 => "Часы по СДП с учетом НТз",
                    12 => "Часы по табелю",
                    _ => "",
                };

                OpenXMLHelper.InsertCell(1, i + 1, sheet_data, 7, cell_value);
            }

            // Data starts under the header row; every InsertCell below uses this counter, so each
            // row is written exactly once before it advances.
            uint row_index = 2;
            foreach (var user in report_users)
            {
                // First report row of this user, used as the start of the K and L sums in the
                // user's total row.
                var formula_start_index = row_index;
                foreach (var work_report in user.Reports)
                {
                    // Reports whose project is in work or closed get style 19; reports without a
                    // project or with any other status get style 3.
                    uint style_index = work_report.LaborCosts.CommonProject != null &&
                    (work_report.LaborCosts.CommonProject.ProjectStatus.ProjectStatus == ProjectStatuses.InTheWork ||
                    work_report.LaborCosts.CommonProject.ProjectStatus.ProjectStatus == ProjectStatuses.Closed) ? 19u : 3u;

                    OpenXMLHelper.InsertCell(row_index, 1, sheet_data, style_index, work_report.LaborCosts.CommonUser.FullNameLong);
                    OpenXMLHelper.InsertCell(row_index, 2, sheet_data, style_index, work_report.LaborCosts.CommonUser.CommonDepartment != null ?
                        work_report.LaborCosts.CommonUser.CommonDepartment.Name : "");
                    OpenXMLHelper.InsertCell(row_index, 3, sheet_data, style_index, work_report.LaborCosts.CommonUser.PersonnelNumber);
                    OpenXMLHelper.InsertCell(row_index, 4, sheet_data, style_index, work_report.Order);
                    OpenXMLHelper.InsertCell(row_index, 5, sheet_data, style_index, work_report.SubOrder);

                    if (work_report.LaborCosts.CommonProject != null)
                    {
                        // The GIP is resolved by user id through the shared logic factory, with no
                        // cancellation, and only its long full name is written.
                        IGeneralInfoLogic general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;
                        var project_gip = await general_info_logic.GetUserByIdAsync(work_report.LaborCosts.CommonProject.IdUserGIP, CancellationToken.None);
                        OpenXMLHelper.InsertCell(row_index, 6, sheet_data, style_index, project_gip.FullNameLong);
                    }
                    else
                    {
                        OpenXMLHelper.InsertCell(row_index, 6, sheet_data, style_index, "");
                    }

                    OpenXMLHelper.InsertCell(row_index, 7, sheet_data, style_index, work_report.WorkReasonName);
                    OpenXMLHelper.InsertCell(row_index, 8, sheet_data, style_index, work_report.FullWorkReasonName);

                    if (work_report.LaborCosts.CommonProject != null)
                    {
                        OpenXMLHelper.InsertCell(row_index, 9, sheet_data, style_index, work_report.LaborCosts.CommonProject.ProjectStatus.Name);
                    }
                    else
                    {
                        OpenXMLHelper.InsertCell(row_index, 9, sheet_data, style_index, "");
                    }

                    // Column J holds the report's labour cost; the K, L and grand total formulas
                    // all sum this column.
                    OpenXMLHelper.InsertCell(row_index, 10, sheet_data, style_index, work_report.LaborCosts.TotalLaborCosts);

                    row_index++;
                }
                // Unallocated row: its J cell is the difference between timesheet hours and
                // reported hours, both taken from the total row directly below.
                OpenXMLHelper.InsertCell(row_index, 1, sheet_data, 20, user.User.FullNameLong);
                // Department is taken from the first report that has one, or left empty.
                OpenXMLHelper.InsertCell(row_index, 2, sheet_data, 20, user.Reports.FirstOrDefault(report => report.LaborCosts.CommonUser.CommonDepartment != null)?.LaborCosts.CommonUser.CommonDepartment.Name ?? "");
                OpenXMLHelper.InsertCell(row_index, 3, sheet_data, 20, user.User.PersonnelNumber);
                OpenXMLHelper.InsertCell(row_index, 4, sheet_data, 20, "Счет 25");
                OpenXMLHelper.InsertCell(row_index, 5, sheet_data, 20, "");
                OpenXMLHelper.InsertCell(row_index, 6, sheet_data, 20, "");
                OpenXMLHelper.InsertCell(row_index, 7, sheet_data, 20, "Нераспределенные трудозатраты");
                OpenXMLHelper.InsertCell(row_index, 8, sheet_data, 20, "");
                OpenXMLHelper.InsertCell(row_index, 9, sheet_data, 20, "");
                // Refers to row_index + 1, the total row written next. If that row's M (timesheet
                // hours) is above zero the result is M minus K, otherwise 0; IFERROR turns lookup
                // errors into 0. Example: K = 150, M = 168 gives 18 unallocated hours.
                OpenXMLHelper.InsertCellFormula(sheet_data, row_index, 10, 20, $"IFERROR(IF(M{row_index + 1} > 0,M{row_index + 1} - K{row_index + 1},0),0)");
                row_index++;

                // Total row for the user, style 10, with K, L and M formulas.
                OpenXMLHelper.InsertCell(row_index, 1, sheet_data, 10, user.User.FullNameLong);
                OpenXMLHelper.InsertCell(row_index, 2, sheet_data, 10, user.Reports.FirstOrDefault(report => report.LaborCosts.CommonUser.CommonDepartment != null)?.LaborCosts.CommonUser.CommonDepartment.Name ?? "");
                OpenXMLHelper.InsertCell(row_index, 3, sheet_data, 10, user.User.PersonnelNumber);
                OpenXMLHelper.InsertCell(row_index, 4, sheet_data, 10, "");
                OpenXMLHelper.InsertCell(row_index, 5, sheet_data, 10, "");
                OpenXMLHelper.InsertCell(row_index, 6, sheet_data, 10, "");
                OpenXMLHelper.InsertCell(row_index, 7, sheet_data, 10, "ИТОГО");
                OpenXMLHelper.InsertCell(row_index, 8, sheet_data, 10, "");
                OpenXMLHelper.InsertCell(row_index, 9, sheet_data, 10, "");
                OpenXMLHelper.InsertCell(row_index, 10, sheet_data, 10, "");
                // K sums J from the user's first report row to row_index - 2, the last report row,
                // leaving out the unallocated row above. Example: reports in rows 2 to 4,
                // unallocated row 5, total row 6: SUM(J2:J4).
                OpenXMLHelper.InsertCellFormula(sheet_data, row_index, 11, 10, $"IFERROR(SUM(J{formula_start_index}:J{row_index - 2}),0)");
                // L sums down to row_index - 1, so it adds the unallocated hours to K; in the
                // example above SUM(J2:J5).
                OpenXMLHelper.InsertCellFormula(sheet_data, row_index, 12, 10, $"IFERROR(SUM(J{formula_start_index}:J{row_index - 1}),0)");
                // M finds this row's personnel number (column C) in column S of the side table and
                // returns the hours from U, the third column, by exact match; if not found it
                // shows 0.
                OpenXMLHelper.InsertCellFormula(sheet_data, row_index, 13, 10, $"IFERROR(VLOOKUP(C{row_index},S:U,3,0),0)");
                row_index++;
            }

            // The table spans rows 1 to row_count and columns A to M, which excludes the grand
            // total row below it.
            OpenXMLHelper.DefineTable(worksheet_list.WorksheetPart, 1, 1, row_count, 1, 13, "TableStyleLight1");

            // The grand total row is added as its own Row element at row_index, right after the
            // last user block.
            var row = new Row
            {
                RowIndex = row_index
            };
            sheet_data.AppendChild(row);

            OpenXMLHelper.InsertCell(row_index, 9, sheet_data, 7, "Итого:");
            // SUBTOTAL with function 9 sums column J while ignoring rows hidden by the table's
            // filter. J holds both report hours and unallocated hours, so the grand total includes
            // both.
            OpenXMLHelper.InsertCellFormula(sheet_data, row_index, 10, 7, $"IFERROR(SUBTOTAL(9,J2:J{row_index - 1}),0)");

            var full_sheet_reference = "A1:M" + row_index;
            // D2 is passed as the split cell, with the header row above and the name, department
            // and personnel number columns to its left.
            OpenXMLHelper.FreezeRowsAndColumns(worksheet_list, "D2", full_sheet_reference);

            // Runs after the main table so its cells are added into rows that already exist.
            FillAdditionalTable(report_users, sheet_data);

            // The workbook is saved before the package is disposed.
            workbook_part.Workbook.Save();
            excel_file.Dispose();
        }

        /// <summary>
        /// Lays out the timesheet side table in columns S (19) to U (21): a hint in row 1, a title
        /// in row 3, column headings in row 4, and one blank styled row per user from row 5 on.
        /// Values pasted there are read by the VLOOKUP in each user's total row, which matches
        /// personnel number in S and takes hours from U.
        /// </summary>
        static void FillAdditionalTable(List<WorkReportUser> report_users, SheetData sheet_data)
        {
            var start_rows = 1;

            OpenXMLHelper.InsertCell((uint)start_rows, 19, sheet_data, 6, "Подсказка: в таблицу необходимо вставить данные из табеля по итогам месяца, после чего информация о табельном времени автоматически перенесется в таблицу.");
            // T1 and U1 are filled with empty strings so the merged S1:U1 area carries style 6
            // across all three cells.
            OpenXMLHelper.InsertCell((uint)start_rows, 20, sheet_data, 6, "");
            OpenXMLHelper.InsertCell((uint)start_rows, 21, sheet_data, 6, "");

            // Row 2 stays empty as a gap between the hint and the title.
            start_rows++;
            start_rows++;

            OpenXMLHelper.InsertCell((uint)start_rows, 20, sheet_data, 21, "Табель по итогам месяца");

            start_rows++;

            OpenXMLHelper.InsertCell((uint)start_rows, 19, sheet_data, 3, "Табельный номер");
            OpenXMLHelper.InsertCell((uint)start_rows, 20, sheet_data, 3, "ФИО");
            OpenXMLHelper.InsertCell((uint)start_rows, 21, sheet_data, 3, "Часы");

            start_rows++;

            // Only the count of users matters here: each gets one empty, styled input row, so the
            // space matches the number of people exported.
            foreach (var user in report_users)
            {
                OpenXMLHelper.InsertCell((uint)start_rows, 19, sheet_data, 15, "");
                OpenXMLHelper.InsertCell((uint)start_rows, 20, sheet_data, 15, "");
                OpenXMLHelper.InsertCell((uint)start_rows, 21, sheet_data, 15, "");

                start_rows++;
            }
        }

        /// <summary>
        /// Creates one worksheet per department, named after the department, and fills each sheet
        /// that maps back to a collector with users. Sheets are matched to collectors by name; when
        /// two departments share a name, the first matching collector is used. Sheets without a
        /// collector or without users stay empty. Each filled sheet gets a header, user rows, an
        /// autofilter, a merged legend cell and frozen panes.
        /// </summary>
        public static async Task CreateExcelFromDepartmentsUserInfo([NotNull][ItemNotNull] string directory,
                                                              [NotNull] List<DepartmentUsersCollector> departments_with_users,
                                                              [NotNull] List<DateTime> date_times,
                                                              [NotNull][ItemNotNull] (DateTime time, bool isHoliday)[] holidays,
                                                              DateTime start_period,
                                                              DateTime end_period)
        {
            await Task.Delay(1);
            // The file name carries the reported period by day and the creation time to the
            // minute; directory must end with a separator because it is concatenated directly.
            var path = directory + $"Учёт рабочего времени с {start_period:dd-MM-yy} по {end_period:dd-MM-yy} (создан {DateTime.Now:dd-MM-yy HH.mm}).xlsx";
            var departments_names = departments_with_users.Select(collector => collector.Department.Name).ToArray();
            var excel_file = OpenXMLHelper.CreateNewExcelFile(path, departments_names);
            var workbook_part = excel_file.WorkbookPart;
            var table_no = 0;

            if (workbook_part?.WorksheetParts == null)
                return;

            foreach (var part in workbook_part.WorksheetParts)
            {
                var sheet = workbook_part.GetSheetFromWorkSheet(part)
                                         .FirstOrDefault();

                if (sheet == null)
                    continue;

                var current_collector = departments_with_users.FirstOrDefault(collector => collector.Department.Name.Equals(sheet.Name));

                if (current_collector == null || current_collector.DepartmentUsers.Count < 1)
                    continue;

                // Last used row: three header rows, one row per labour reason, and one total row
                // per user. Example: two users with 3 and 2 reasons give 2 + 3 + 5 = 10, which
                // matches data rows 4 to 10.
                var rows_amount = current_collector.DepartmentUsers.Count + 3;

                foreach (var user in current_collector.DepartmentUsers)
                    rows_amount += user.CurrentUserLaborCostReasons.Count;

                // Nine fixed columns, one per date, and three total columns. Example: 30 dates
                // give 42 columns, A to AP.
                var columns_count = date_times.Count + 12;
                var worksheet = part.Worksheet;
                var sheet_data = worksheet.GetFirstChild<SheetData>();
                // The widths follow the same layout: nine fixed widths, 4 for each date column,
                // and 10 for each of the three totals.
                var widths = new List<double> { 10, 40, 15, 15, 50, 20, 20, 20, 11 };
                foreach (var _ in date_times)
                    widths.Add(4);
                widths.AddRange(new double[] { 10, 10, 10 });
                OpenXMLHelper.CreateColumns(worksheet, (uint)columns_count, widths);

                // Legend for the vacation and sick-leave markers written into date cells; A1 is
                // merged with B1 below.
                OpenXMLHelper.InsertCell(1, 1, sheet_data, 0, "От - Отпуск, Б - Больничный");

                SetHeaderDepartmentUsersExcelFile(sheet_data, start_period, end_period, date_times, holidays);
                FillDepartmentUsersExcelFile(current_collector, sheet_data, date_times, holidays);

                if (!part.TableDefinitionParts.Any())
                    table_no += 1;
                else
                    table_no += part.TableDefinitionParts.Count();
                
                // The filter starts at the heading row 3 and reaches the last column and the last
                // row computed above.
                var filter_reference = "A3:" + OpenXMLHelper.GetExcelColumnName(columns_count) + rows_amount;

                worksheet.AppendChild(new AutoFilter
                {
                    Reference = filter_reference,
                });

                OpenXMLHelper.MergingCells(worksheet, "A1", "B1");

                var full_sheet_reference = "A1:" + OpenXMLHelper.GetExcelColumnName(columns_count) + rows_amount;
                // I4 is passed as the split cell, just below the three header rows.
                OpenXMLHelper.FreezeRowsAndColumns(worksheet, "I4", full_sheet_reference);
            }

            workbook_part.Workbook.Save();
            excel_file.Dispose();
        }

        /// <summary>
        /// Fills the first three rows of a department sheet. D1 holds the period, E1 the
        /// working-day count and E2 the matching hours. Row 3 has the fixed headings, one dd/MM
        /// heading per date from column J on, and the three total headings. E1 is the denominator
        /// of the percentage formulas written by FillDepartmentUsersExcelFile.
        /// </summary>
        private static void SetHeaderDepartmentUsersExcelFile(SheetData sheet_data,
                                                              DateTime start_period,
                                                              DateTime end_period,
                                                              List<DateTime> date_times,
                                                              (DateTime time, bool isHoliday)[] holidays)
        {
            var period_time = start_period.ToString("dd/MM/yy", CultureInfo.CurrentCulture) + " - " + end_period.ToString("dd/MM/yy", CultureInfo.CurrentCulture);
            OpenXMLHelper.InsertCell(1, 4, sheet_data, 4, period_time);

            // Working days are the holiday entries not flagged as holidays, so E1 depends on
            // holidays listing every day of the period. Example: 21 non-holiday entries give E1 =
            // 21 and E2 = 168.
            var labourDays = holidays.Where(tuple => !tuple.isHoliday)
                                     .Select(tuple => tuple.time)
                                     .ToList();

            OpenXMLHelper.InsertCell(1, 5, sheet_data, 4, labourDays.Count);
            OpenXMLHelper.InsertCell(2, 5, sheet_data, 4, labourDays.Count * 8);

            OpenXMLHelper.InsertCell(3, 1, sheet_data, 4, "Отдел");
            OpenXMLHelper.InsertCell(3, 2, sheet_data, 4, "Фамилия И.О.");
            OpenXMLHelper.InsertCell(3, 3, sheet_data, 4, "Табельный номер");
            OpenXMLHelper.InsertCell(3, 4, sheet_data, 4, "Должность");
            OpenXMLHelper.InsertCell(3, 5, sheet_data, 4, "Проект");
            OpenXMLHelper.InsertCell(3, 6, sheet_data, 4, "Статус проекта");
            OpenXMLHelper.InsertCell(3, 7, sheet_data, 4, "Заказ");
            OpenXMLHelper.InsertCell(3, 8, sheet_data, 4, "Подзаказ");
            OpenXMLHelper.InsertCell(3, 9, sheet_data, 4, "Комплект");
            // Takes the third child of SheetData as row 3, expecting rows 1, 2 and 3 to exist in
            // order after the cells above. The null check skips the height change if that child is
            // not a Row.
            var status_row = sheet_data.ChildElements[2] as Row;

            if (status_row != null)
            {
                status_row.CustomHeight = true;
                status_row.Height = 50;
            }

            for (var i = 0; i < date_times.Count; i++)
            {
                var date = date_times[i];
                uint style_index = 11;

                // A date that appears in holidays with the holiday flag gets style 12, every other
                // date style 11.
                if (holidays.Any(tuple => tuple.time.Date.Equals(date.Date) && tuple.isHoliday))
                    style_index = 12;

                // Date headings start at column J (10), so the date at position i lands in column
                // 10 + i.
                OpenXMLHelper.InsertCell(3, i + 10, sheet_data, style_index, date.ToString("dd/MM", CultureInfo.CurrentCulture));
            }
            // Total headings follow right after the last date column, matching the columns where
            // the per-row formulas are placed.
            OpenXMLHelper.InsertCell(3, date_times.Count + 10, sheet_data, 4, "Кол-во раб дней");
            OpenXMLHelper.InsertCell(3, date_times.Count + 11, sheet_data, 4, "% к итогу");
            OpenXMLHelper.InsertCell(3, date_times.Count + 12, sheet_data, 4, "Всего часов");
        }

        /// <summary>
        /// Writes one row per labour reason for each user from row 4, then a total row for that
        /// user. Date cells start in column J; after them come three formulas: days (hours / 8),
        /// percent of the E1 working days, and hours (days * 8). Reasons with ReasonId -1 get their
        /// own styles and show their recorded hours even on vacation or sick days.
        /// </summary>
        private static void FillDepartmentUsersExcelFile(DepartmentUsersCollector current_collector,
                                                         SheetData sheet_data,
                                                         List<DateTime> date_times,
                                                         (DateTime time, bool isHoliday)[] holidays)
        {
            uint row_index = 4;
            
            foreach (var user in current_collector.DepartmentUsers)
            {
                foreach (var labor_cost in user.CurrentUserLaborCostReasons)
                {
                    uint style_index;

                    // Row style: 15 for the ReasonId -1 reason, 19 for projects in work or closed,
                    // 6 otherwise.
                    if (labor_cost.ReasonId == -1)
                    {
                        style_index = 15;
                    }
                    else if (labor_cost.Project != null && 
                    (labor_cost.Project.ProjectStatus.ProjectStatus == ProjectStatuses.InTheWork ||
                    labor_cost.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Closed))
                    {
                        style_index = 19;
                    }
                    else
                    {
                        style_index = 6;
                    }

                    OpenXMLHelper.InsertCell(row_index, 1, sheet_data, style_index, current_collector.Department.Name);
                    OpenXMLHelper.InsertCell(row_index, 2, sheet_data, style_index, user.User.CommonUser.FullNameLong);

                    // Personnel numbers that parse as integers are written as numbers, others as
                    // text.
                    if (int.TryParse(user.User.CommonUser.PersonnelNumber, out var number))
                        OpenXMLHelper.InsertCell(row_index, 3, sheet_data, style_index, number);
                    else
                        OpenXMLHelper.InsertCell(row_index, 3, sheet_data, style_index, user.User.CommonUser.PersonnelNumber);

                    OpenXMLHelper.InsertCell(row_index, 4, sheet_data, style_index, user.User.CommonUser.JobTitle);
                    OpenXMLHelper.InsertCell(row_index, 5, sheet_data, style_index, labor_cost.ReasonName);

                    if (labor_cost.Project != null)
                    {
                        OpenXMLHelper.InsertCell(row_index, 6, sheet_data, style_index, labor_cost.Project.ProjectStatus.Name);
                    }
                    else
                    {
                        OpenXMLHelper.InsertCell(row_index, 6, sheet_data, style_index, "");
                    }

                    OpenXMLHelper.InsertCell(row_index, 7, sheet_data, style_index, labor_cost.Order);
                    OpenXMLHelper.InsertCell(row_index, 8, sheet_data, style_index, labor_cost.SubOrder);
                    OpenXMLHelper.InsertCell(row_index, 9, sheet_data, style_index, "");

                    var time_index = 10;
                    // style_index is recomputed for every date because a holiday sets it to 9;
                    // without the reset, that style would carry into the following dates.
                    foreach (var date_time in date_times)
                    {
                        if (labor_cost.ReasonId == -1)
                        {
                            style_index = 15;
                        }
                        else if (labor_cost.Project != null &&
                        (labor_cost.Project.ProjectStatus.ProjectStatus == ProjectStatuses.InTheWork ||
                        labor_cost.Project.ProjectStatus.ProjectStatus == ProjectStatuses.Closed))
                        {
                            style_index = 19;
                        }
                        else
                        {
                            style_index = 6;
                        }

                        if (holidays.Any(tuple => tuple.time.Date.Equals(date_time.Date) && tuple.isHoliday))
                            style_index = 9;

                        if (labor_cost.ReasonId == -1)
                        {
                            // For the ReasonId -1 reason the first entry on that date is shown and
                            // vacation or sick days are not checked.
                            var find_labor_cost = labor_cost.CurrentUserReasonLaborCosts.FirstOrDefault(ex => ex.Time.Date == date_time.Date);

                            if (find_labor_cost != null)
                            {
                                OpenXMLHelper.InsertCell(row_index, time_index, sheet_data, style_index,
                                    find_labor_cost.Amount);
                            }
                            else
                            {
                                OpenXMLHelper.InsertCell(row_index, time_index, sheet_data, style_index, "");
                            }
                        }
                        else
                        {
                            // For other reasons a vacation or sick-leave day replaces the hours
                            // with "Б" for sick leave or "От" for vacation, as the legend in A1
                            // says.
                            var vacation_and_sick_list_labors = user.VacationAndSickList.FirstOrDefault(ex => ex.Time.Date == date_time.Date);
                            if (vacation_and_sick_list_labors != null)
                            {
                                OpenXMLHelper.InsertCell(row_index, time_index, sheet_data, style_index,
                                vacation_and_sick_list_labors.IsSickLeaveStatementTime ? "Б" : "От");
                            }
                            else
                            {
                                // SingleOrDefault throws InvalidOperationException if a reason has
                                // more than one entry on the same date.
                                var find_labor_cost = labor_cost.CurrentUserReasonLaborCosts.SingleOrDefault(tuple => tuple.Time.Date.Equals(date_time.Date));

                                if (find_labor_cost != null)
                                {
                                    OpenXMLHelper.InsertCell(row_index, time_index, sheet_data, style_index,
                                        find_labor_cost.Amount);
                                }
                                else
                                {
                                    OpenXMLHelper.InsertCell(row_index, time_index, sheet_data, style_index, "");
                                }
                            }
                        }

                        time_index++;
                    }

                    // After the date loop time_index points to the first total column. Example:
                    // three dates fill J to L, so time_index is 13 and the formulas go into M, N
                    // and O.
                    var first_letters = OpenXMLHelper.GetExcelColumnName(10);
                    var end_letters = OpenXMLHelper.GetExcelColumnName(time_index - 1);
                    var sick_letters = OpenXMLHelper.GetExcelColumnName(time_index);

                    // Days = SUM(J:L)/8 in the example; 40 hours give 5.
                    OpenXMLHelper.InsertCellFormula(sheet_data, row_index, time_index, (uint)(labor_cost.ReasonId == -1 ? 16 : 13), $"SUM({first_letters}{row_index}:{end_letters}{row_index})/8");
                    // Percent = days divided by the E1 working days times 100; 5 days over 20
                    // gives 25. The $ keeps the reference on row 1.
                    OpenXMLHelper.InsertCellFormula(sheet_data, row_index, time_index + 1, (uint)(labor_cost.ReasonId == -1 ? 16 : 13), $"{sick_letters}{row_index}/E$1*100");
                    // Hours are rebuilt as days times 8, which returns the summed hours of the
                    // row.
                    OpenXMLHelper.InsertCellFormula(sheet_data, row_index, time_index + 2, (uint)(labor_cost.ReasonId == -1 ? 15 : 6), $"{sick_letters}{row_index}*8");

                    row_index++;
                }

                OpenXMLHelper.InsertCell(row_index, 1, sheet_data, 10, null);
                OpenXMLHelper.InsertCell(row_index, 2, sheet_data, 10, user.User.CommonUser.FullNameLong);
                OpenXMLHelper.InsertCell(row_index, 3, sheet_data, 10, null);
                OpenXMLHelper.InsertCell(row_index, 4, sheet_data, 10, null);
                OpenXMLHelper.InsertCell(row_index, 5, sheet_data, 10, "Итого");
                OpenXMLHelper.InsertCell(row_index, 6, sheet_data, 10, null);
                OpenXMLHelper.InsertCell(row_index, 7, sheet_data, 10, null);
                OpenXMLHelper.InsertCell(row_index, 8, sheet_data, 10, null);
                OpenXMLHelper.InsertCell(row_index, 9, sheet_data, 10, null);
                // The total row sums each column over this user's reason rows, from row_index
                // minus the reason count upward.
                var timeIndex = 10;
                var offset_row_index = row_index;

                // When the user has a ReasonId -1 reason, the end row moves up by one, leaving the
                // last reason row out of every sum. Example: reasons in rows 4 to 6 and total row
                // 7 give SUM(J4:J6), or SUM(J4:J5) with that reason.
                if (user.CurrentUserLaborCostReasons.Any(reason => reason.ReasonId == -1))
                    offset_row_index--;

                foreach (var _ in date_times)
                {
                    var end_letters = OpenXMLHelper.GetExcelColumnName(timeIndex) + (offset_row_index - 1);
                    var start_letters = OpenXMLHelper.GetExcelColumnName(timeIndex) + (row_index - user.CurrentUserLaborCostReasons.Count);

                    OpenXMLHelper.InsertCellFormula(sheet_data, row_index, timeIndex, 10, $"SUM({start_letters}:{end_letters})");
                    timeIndex++;
                }

                // After the date loop timeIndex is the days column; it is summed over the same row
                // range as the date columns.
                var last_end_letters = OpenXMLHelper.GetExcelColumnName(timeIndex) + (offset_row_index - 1);
                var last_start_letters = OpenXMLHelper.GetExcelColumnName(timeIndex) + (row_index - user.CurrentUserLaborCostReasons.Count);

                OpenXMLHelper.InsertCellFormula(sheet_data, row_index, timeIndex, 14, $"SUM({last_start_letters}:{last_end_letters})");
                var column_number_percentage_to_the_total = OpenXMLHelper.GetExcelColumnName(timeIndex + 1) + (offset_row_index - 1);
                var column_number_hours_to_the_total = OpenXMLHelper.GetExcelColumnName(timeIndex + 1) + (row_index - user.CurrentUserLaborCostReasons.Count);
                // The percentage column is summed over the same range.
                OpenXMLHelper.InsertCellFormula(sheet_data, row_index, timeIndex + 1, 14, $"SUM({column_number_hours_to_the_total}:{column_number_percentage_to_the_total})");

                var letters = OpenXMLHelper.GetExcelColumnName(timeIndex) + row_index;
                // The hours column of the total row is its summed days times 8 rather than a sum
                // of the rows' hours.
                OpenXMLHelper.InsertCellFormula(sheet_data, row_index, timeIndex + 2, 10, $"{letters}*8");

                row_index++;
            }
        }
    }
}
