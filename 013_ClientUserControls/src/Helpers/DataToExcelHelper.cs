using ClientExtensions.Helpers;
using ClientLogic;
using ClientUserControls.ViewModels.Analytics.ByMonthTab;
using ClientUserControls.ViewModels.Analytics.MainEngineersTab;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;

namespace ClientUserControls.Helpers
{
    /// <summary>
    /// Хелпер для совместной работы с коллекцией данных и Excel
    /// </summary>
    public static class DataToExcelHelper
    {
        #region Const

        /// <summary>
        /// Sheet names are passed to OpenXMLHelper.CreateNewExcelFile, and the first worksheet part
        /// is then taken as the one to fill, so each export relies on creating exactly one sheet.
        /// </summary>
        private const string analytics_by_month_sheet_name = "Аналитика по месяцам";
        private const string analytics_by_gips_sheet_name = "Аналитика по Гипам";

        #endregion Const

        #region Public support methods

        /// <summary>
        /// Создание таблицы Excel из таблицы <see cref="ByMonthTab"/>
        /// </summary>
        /// <param name="years">Колекция годов со вложенными месяцами для таблицы</param>
        /// <param name="directory">Директория для файлов приложения</param>
        /// <returns></returns>
        public static async Task CreateExcelFromByMonthTableAsync(ListCollectionView years, string directory)
        {
            //если выбранной директории вдруг не существует или она готовилась к редактированию
            if (!Directory.Exists(directory))
            {
                // The dialog is awaited before returning, so the caller's task finishes only after
                // the user closes the message and no file is created.
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    "Папка не существует либо находилась в процессе редактирования",
                    System.Threading.CancellationToken.None,
                    "Внимание",
                    "Ок", true);
                // An early return here means nothing is written at all; the try block below is
                // never entered when the folder is missing.
                return;
            }

            // Only UnauthorizedAccessException is caught; any other failure while creating or
            // filling the file reaches the caller, and the document is then not disposed.
            try
            {
                // The directory is joined by plain concatenation, so it must already end with a
                // path separator. Colons and slashes from the current-culture timestamp become dots
                // because neither is allowed in a Windows file name.
                string path = directory + "Аналитика по месяцам("
                    + DateTime.Now.ToString(CultureInfo.CurrentCulture).Replace(':', '.').Replace('/', '.') + ").xlsx";

                //создание файла
                SpreadsheetDocument document =
                    OpenXMLHelper.CreateNewExcelFile(path, new string[] { analytics_by_month_sheet_name });

                //получение первые(созданой при открытии) ворсхит-страницы
                WorkbookPart workbook_part = document.WorkbookPart;
                // The workbook was created with one sheet name, so the first worksheet part is the
                // "Аналитика по месяцам" sheet.
                Worksheet worksheet = workbook_part.WorksheetParts.First().Worksheet;

                //одбавление возможности соединить ячейки
                MergeCells merge_cells = new MergeCells();
                // MergeCells is appended before any merge is known and is filled while the loops
                // run. Excel reads an empty MergeCells element as invalid, so this export assumes
                // at least one month is present.
                worksheet.AppendChild(merge_cells);

                //получение таблицы "SheetData" из Excel-ячеек(для последующего их заполнения)
                SheetData sheet_data = worksheet.GetFirstChild<SheetData>();

                //подсчет количество нужных колонок под месяца всех переданных годов
                int months_columns_count = years.Cast<ByMonthYearElement>().Aggregate(0, (current, year) => current + (year.MonthsCollection.Count * 5));

                //создание нужного количества колонок
                OpenXMLHelper.CreateColumns(worksheet, (uint)months_columns_count);

                #region Rows:

                //первые две строки - для записи года и месяца
                Row years_row = new Row { RowIndex = 1 };
                // Rows 1 and 2 are created up front and the stage rows are looked up by RowIndex,
                // so SheetData receives rows 1, 2, 3, 4, 5, ... in rising order, which is the
                // order the Open XML format requires.
                Row months_row = new Row { RowIndex = 2 };

                //добавление их в начало таблицы
                sheet_data.AppendChild(years_row);
                sheet_data.AppendChild(months_row);

                #endregion Rows:

                #region Value

                #region Columns start:

                //**начиная с этих порядковых номеров колонок будут идти определённые значения
                int year_start_column = 1;//колонка с годом
                // Every month gets a block of five columns: four for data and a fifth left empty
                // as a separator. For the first month the block is columns 1 to 5 (A to E), and
                // every offset below moves forward by 5 for each month.
                int month_start_column = 1;//колонка с месяцом
                // Each label and value goes at a fixed column inside the block: labels in column
                // 1, names and dates in 2, agreement, "ГИП" label and kit count in 3, delay,
                // engineer and note count in 4.
                int stage_header_start_column = 1;//колонка с заголовком "Этап"
                int date_header_start_column = 1;//колонка с заголовком - даты выдачи комплектов
                int project_header_start_column = 1;//колонка с заголовком "Проект"
                int stage_start_column = 2;//колонка с действительным названием этапа
                int date_start_column = 2;//колонка с действительной датой окончания этапа
                int project_start_column = 2;//колонка с действительным названием проекта
                int agreed_start_column = 3;//колонка с согласованностью этапа
                int gip_header_start_column = 3;//колонка с заголовком "ГИП проекта"
                int kits_start_column = 3;//колонка с количеством выданных комплектов
                int delay_start_column = 4;//колонка с кол-вом просроченных дней
                int gip_start_column = 4;//колонка с имененем гипа проекта
                int notes_start_column = 4;//колонка с количеством записей в примечаниях к этапу

                #endregion Columns start

                #region Rows index:

                // #в первую строку записываются года, во вторую - месяца

                //строка с записями об этапе(для всех этапов одного заполняется на одинаковой строке(следом за строкой с месяцом))
                uint stage_row_index = 3;

                //след строка будет заполнятся этими значениями
                uint date_row_index = 4;//строка с датами
                // Each stage occupies three rows (stage, date, project). Together with the +4 step
                // below this leaves one blank row between stages.
                uint project_row_index = 5;//строка с проектами

                #endregion Rows index:

                #endregion Value

                //цикл по годам
                foreach (ByMonthYearElement year_element in years)
                {
                    //цикл по месяцам
                    foreach (ByMonthOneMonthElement month_element in year_element.MonthsCollection)
                    {
                        //цикл по этапам
                        foreach (ByMonthStageElement stage_element in month_element.StagesCollection)
                        {
                            //строка в которой хранится заголовок "Этап" и имя одного из этапов текущего проекта
                            Row stage_row = sheet_data.Elements<Row>()
                                .FirstOrDefault(r => r.RowIndex == stage_row_index);

                            //если строки ещё не существует - создание новой
                            if (stage_row == null)
                            {
                                // The row is made only the first time any month needs this depth.
                                // A month with more stages than every earlier month appends rows
                                // at the end, so the row order stays rising.
                                stage_row = new Row { RowIndex = stage_row_index };
                                sheet_data.AppendChild(stage_row);
                            }

                            //строка в которой хранится заголовок "Срок выдачи комплектов:" 
                            //и дата ближайшей выдачи комплектов)
                            Row date_row = sheet_data.Elements<Row>()
                                .FirstOrDefault(r => r.RowIndex == date_row_index);

                            //если строки ещё не существует - создание новой
                            if (date_row == null)
                            {
                                date_row = new Row { RowIndex = date_row_index };
                                sheet_data.AppendChild(date_row);
                            }

                            //строка в которой хранится заголовок "Проект:" и "Имя одного из проектов текущего раздела"
                            Row project_row = sheet_data.Elements<Row>()
                                .FirstOrDefault(r => r.RowIndex == project_row_index);

                            //если строки ещё не существует - создание новой
                            if (project_row == null)
                            {
                                project_row = new Row { RowIndex = project_row_index };
                                sheet_data.AppendChild(project_row);
                            }

                            #region Labels:

                            //добавление заголовка этапа
                            OpenXMLHelper.InsertCell(stage_row_index, stage_header_start_column, sheet_data, 2,
                                "Этап:");

                            //добавление заголовка даты
                            OpenXMLHelper.InsertCell(date_row_index, date_header_start_column, sheet_data, 2,
                                "Срок выдачи комплектов:");

                            //добавление заголовка проекта
                            OpenXMLHelper.InsertCell(project_row_index, project_header_start_column, sheet_data, 2,
                                "Проект:");

                            #endregion Labels

                            #region Datas:

                            //этап
                            OpenXMLHelper.InsertCell(stage_row_index, stage_start_column, sheet_data,3,stage_element.Stage.StageName);

                            //дата этапа
                            OpenXMLHelper.InsertCell(date_row_index, date_start_column, sheet_data,3,stage_element.EndDate);

                            //проект
                            OpenXMLHelper.InsertCell(project_row_index, project_start_column, sheet_data,3,stage_element.ProjectName);

                            //согласован
                            OpenXMLHelper.InsertCell(stage_row_index, agreed_start_column, sheet_data,4,stage_element.Stage.AllAgreed?"Согласовано:Да":"Согласовано:Нет");

                            #endregion Datas:

                            #region Other:

                            // Row 4, column 3 of the block holds the "ГИП проекта:" label and
                            // column 4 holds the name, so the engineer's name sits on the same row
                            // as the deadline date.
                            OpenXMLHelper.InsertCell(date_row_index, gip_header_start_column, sheet_data, 5,
                                "ГИП проекта:");

                            OpenXMLHelper.InsertCell(project_row_index, kits_start_column, sheet_data, 6,
                                $"Комплекты выдачи:{stage_element.DeliveryKitsCollection.Count}");

                            // The label reads "Просрочка", but the value shown is DaysLeftAmount
                            // as it stands, with no conversion.
                            OpenXMLHelper.InsertCell(stage_row_index, delay_start_column, sheet_data,4, $"Просрочка:{stage_element.DaysLeftAmount}");

                            // MainEngineer is dereferenced without a check, so a stage without an
                            // engineer throws NullReferenceException, and that exception is not
                            // caught here.
                            OpenXMLHelper.InsertCell(date_row_index, gip_start_column, sheet_data,5,stage_element.MainEngineer.FullName);

                            OpenXMLHelper.InsertCell(project_row_index, notes_start_column, sheet_data,6, $"Примечания:{stage_element.Notes.Count}");

                            #endregion Other

                            //след строки, с информацией о след этапах(текущего проекта), будем записывать
                            //на 4 строки ниже(3-7-11-15 и тд)
                            stage_row_index += 4;
                            // With the rows moving 4 at a time, the second stage of a month uses
                            // rows 7, 8 and 9 and the third uses rows 11, 12 and 13.
                            date_row_index += 4;
                            project_row_index += 4;
                        }

                        //следующий месяц - запись сначала
                        stage_row_index = 3;
                        // Row indices reset for every month because months sit side by side in
                        // columns, and each month's stages start again from row 3.
                        date_row_index = 4;
                        project_row_index = 5;

                        //объединение колонки месяца(четыре колонки с информацией месяца, пятая - разделитель)
                        MergeCell merge_month = new MergeCell
                        {
                            Reference = new StringValue(OpenXMLHelper.GetExcelColumnName(month_start_column)
                            + months_row.RowIndex + ":"
                            + OpenXMLHelper.GetExcelColumnName(month_start_column + 3) + months_row.RowIndex)
                        };

                        // The month merge spans only the four data columns; for the first month
                        // that is A2:D2, which leaves the separator column E unmerged.
                        merge_cells.AppendChild(merge_month);

                        //запись месяца
                        OpenXMLHelper.InsertCell(months_row.RowIndex, month_start_column,
                            sheet_data, 1, month_element.Month);

                        #region Columns #next month start:

                        // All thirteen column counters have to move by the same 5. If one is left
                        // out, its value ends up in another month's block.
                        month_start_column += 5;
                        stage_header_start_column += 5;
                        date_header_start_column += 5;
                        project_header_start_column += 5;
                        stage_start_column += 5;
                        date_start_column += 5;
                        project_start_column += 5;
                        agreed_start_column += 5;
                        gip_header_start_column += 5;
                        kits_start_column += 5;
                        delay_start_column += 5;
                        gip_start_column += 5;
                        notes_start_column += 5;

                        #endregion Columns #next month start
                    }

                    //объединение колонки с годом(ровно определнное количество месяцев на пять колонок каждый)
                    MergeCell merge_year = new MergeCell
                    {
                        Reference = new StringValue(OpenXMLHelper.GetExcelColumnName(year_start_column)
                        + years_row.RowIndex + ":"
                        + OpenXMLHelper.GetExcelColumnName
                        (year_start_column + (year_element.MonthsCollection.Count * 5) - 2)
                        + years_row.RowIndex)
                    };

                    // The year merge ends at year_start_column + months*5 - 2, which is the last
                    // data column of the year's final month. For example, 3 months starting at
                    // column 1 give A1:N1, with column O left as the separator.
                    merge_cells.AppendChild(merge_year);

                    //запись года в строку с годами
                    OpenXMLHelper.InsertCell(years_row.RowIndex, year_start_column,
                        sheet_data, 7, year_element.Year);

                    //следующий год - вычисляем след стартовую за годом -колонку
                    year_start_column += year_element.MonthsCollection.Count * 5;
                }

                //сохранение таблицы
                workbook_part.Workbook.Save();
                // Dispose is what writes the package to disk. It is only reached when no exception
                // occurs inside the try block.
                document.Dispose();
            }
            catch (UnauthorizedAccessException exception)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    exception.Message,
                    System.Threading.CancellationToken.None,
                    "Внимание",
                    "Ок",
                    true);
            }
        }

        /// <summary>
        /// Создание таблицы Excel из таблицы аналитики по ГИПам
        /// </summary>
        /// <param name="gip_collection">Колекция гипов со вложенными проектами для таблицы</param>
        /// <param name="directory">Директория для файлов приложения</param>
        /// <returns></returns>
        public static async Task CreateExcelFromByGipTableAsync(ListCollectionView gip_collection, string directory)
        {
            //если выбранной директории вдруг не существует или она готовилась к редактированию
            if (!Directory.Exists(directory))
            {
                // This is the same missing-folder guard as in the month export: the user is shown
                // a notice and no file is created.
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    "Папка не существует либо находилась в процессе редактирования",
                    System.Threading.CancellationToken.None,
                    "Внимание",
                    "Ок",
                    true);
                // The export returns without writing anything.
                return;
            }

            // The path is built outside the try block, but string concatenation and date
            // formatting do not throw UnauthorizedAccessException. The directory must end with a
            // separator.
            string path = directory + "Аналитика по Гипам("
                + DateTime.Now.ToString(CultureInfo.CurrentCulture).Replace(':', '.').Replace('/', '.') + ").xlsx";

            // Only access-denied errors are turned into a dialog; any other exception goes up to
            // the caller.
            try
            {
                //создание файла
                SpreadsheetDocument document =
                    OpenXMLHelper.CreateNewExcelFile(path, new string[] { analytics_by_gips_sheet_name });

                //получение первые(созданой при открытии) ворсхит-страницы
                WorkbookPart workbook_part = document.WorkbookPart;
                // The only sheet is "Аналитика по Гипам", which was created just above.
                Worksheet worksheet = workbook_part.WorksheetParts.First().Worksheet;

                //одбавление возможности соединить ячейки
                MergeCells merge_cells = new MergeCells();
                // Merges are added once per engineer. If the collection is empty, this MergeCells
                // element stays empty.
                worksheet.AppendChild(merge_cells);

                //получение таблицы "SheetData" из Excel-ячеек(для последующего их заполнения)
                SheetData sheet_data = worksheet.GetFirstChild<SheetData>();

                //создание нужного количества колонок (каждый гип занимает пять колонок + одну на разделение)
                OpenXMLHelper.CreateColumns(worksheet, 400);

                #region Columns start:

                //начиная с этих порядковых номеров колонок будут идти определённые значения
                int gip_start_column = 1;//колонка с именем гипа
                // Each engineer gets six columns: five with data and a sixth as a separator. For
                // the first engineer the data is in columns 1 to 5 (A to E).
                int project_header_start_column = 2;//колонка с заголовком "Проект"
                int project_start_column = 3;//колонка с именем проекта
                int notes_start_column = 4;//колонка с количеством примечаний
                int notifications_start_column = 5;//колонка с количеством уведомлений

                #endregion Columns start:

                #region Rows index:

                //в первую строку записывается имя гипа, со второй идут проекты
                //для след гипа строки заполняются заново сначала в следующих колонках
                uint project_row_start_index = 2;

                //строка с заголовками этапов проекта
                uint headers_row_start_index = 3;

                #endregion Rows index

                //цикл по всем гипам
                foreach (MainEngineerElement engineer_element in gip_collection)
                {
                    //объединение ячеек - 5 колонок первой строки с именем гипа
                    MergeCell merge_gip = new MergeCell
                    {
                        Reference = new StringValue(OpenXMLHelper.GetExcelColumnName(gip_start_column)
                        + 1 + ":"
                        + OpenXMLHelper.GetExcelColumnName(gip_start_column + 4) + 1)
                    };

                    // The engineer's name is merged across the five data columns on row 1, which
                    // gives A1:E1 for the first engineer.
                    merge_cells.AppendChild(merge_gip);

                    //запись в первую ячейку гипа
                    OpenXMLHelper.InsertCell(1, gip_start_column,
                        sheet_data, 8, engineer_element.MainEngineerName);

                    //цикл по проектам
                    foreach (MainEngineerProjectElement project_element in engineer_element.ProjectsList)
                    {
                        #region test

                        //проекта
                        OpenXMLHelper.InsertCell(project_row_start_index, project_header_start_column,
                            sheet_data, 8, "Проект:");

                        // Several rows are written per project, so project N starts at row 2 plus
                        // (stage count + 3) for every earlier project.
                        OpenXMLHelper.InsertCell(project_row_start_index, project_start_column,
                            sheet_data, 8, project_element.ProjectName);

                        //примечания проекта

                        OpenXMLHelper.InsertCell(project_row_start_index, notes_start_column,
                            sheet_data, 4, $"Примечаний:{project_element.Notes.Count}");

                        //уведомлений по проекту
                        OpenXMLHelper.InsertCell(project_row_start_index, notifications_start_column,
                            sheet_data, 2, $"Уведомлений:{project_element.Notifications.Count}");

                        //последняя строка со всеми headers
                        //этап
                        OpenXMLHelper.InsertCell(headers_row_start_index, gip_start_column,
                            sheet_data, 9, "Этап");

                        //дата этапа
                        OpenXMLHelper.InsertCell(headers_row_start_index, project_header_start_column,
                            sheet_data, 9, "Срок этапа");

                        //документация отправлена
                        OpenXMLHelper.InsertCell(headers_row_start_index,
                            project_start_column, sheet_data, 9, "Документация отправлена?");

                        //согласован
                        OpenXMLHelper.InsertCell(headers_row_start_index,
                            notes_start_column, sheet_data, 9, "Этап согласован?");

                        //акты подписаны
                        OpenXMLHelper.InsertCell(headers_row_start_index,
                            notifications_start_column, sheet_data, 9, "Акты подписаны?");

                        //строки с этапами - сразу под строкой с заголовками
                        uint stage_row_start_index = headers_row_start_index + 1;
                        // Stages are written directly under the header row. For a project that
                        // starts at row 2 with 2 stages, the header is on row 3, the stages are on
                        // rows 4 and 5, and the next project begins at row 7, leaving row 6 blank.
                        foreach (var stage in project_element.Stages)
                        {
                            //этап
                            OpenXMLHelper.InsertCell(stage_row_start_index, gip_start_column,
                                sheet_data, 3, stage.StageName);

                            //дата этапа
                            OpenXMLHelper.InsertCell(stage_row_start_index, project_header_start_column,
                                sheet_data,
                                3,
                                stage.EndDate.HasValue ? stage.EndDate.Value.ToShortDateString() : "");

                            //документация отправлена
                            OpenXMLHelper.InsertCell(stage_row_start_index,
                                project_start_column, sheet_data, 3,
                                stage.DocumentationSent ? "Да" : "Нет");

                            //согласован
                            OpenXMLHelper.InsertCell(stage_row_start_index,
                                notes_start_column, sheet_data, 3,
                                stage.Confirm ? "Да" : "Нет");

                            //акты подписаны
                            OpenXMLHelper.InsertCell(stage_row_start_index,
                                notifications_start_column, sheet_data, 3,
                                stage.ActsSigned ? "Да" : "Нет");

                            //увеличение кол-ва строк
                            stage_row_start_index++;
                        }

                        //пропуск строки для след проектов
                        project_row_start_index += (uint)project_element.Stages.Count + 3;

                        //пропуск строки для след проектов
                        headers_row_start_index += (uint)project_element.Stages.Count + 3;

                        #endregion test
                    }

                    //переход к след гипа - вычисление след стартовой колонки
                    gip_start_column += 6;
                    // Every column counter moves by 6, so the next engineer's block starts right
                    // after the separator column. The second engineer's block therefore begins at
                    // column G.
                    project_header_start_column += 6;
                    project_start_column += 6;
                    notes_start_column += 6;
                    notifications_start_column += 6;

                    // The row indices go back to the top for each engineer because engineers are
                    // laid out side by side in columns, not one under another.
                    project_row_start_index = 2;

                    //строка с заголовками этапов проекта
                    headers_row_start_index = 3;
                }

                //сохранение таблицы
                workbook_part.Workbook.Save();
                // The file is written here when the document is disposed. This line is not reached
                // if an exception is thrown above.
                document.Dispose();
            }
            catch (UnauthorizedAccessException exception)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    exception.Message,
                    System.Threading.CancellationToken.None,
                    "Внимание",
                    "Ок",
                    true);
            }
        }

        #endregion Public support methods
    }
}
