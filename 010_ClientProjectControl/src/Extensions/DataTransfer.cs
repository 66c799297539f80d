/*
 * Exports project-control data to files: one approval-sheet PDF per kit, plus two Excel workbooks.
 * ProjectControlToPdf writes either a single PDF at the given path or, for each key of the
 * dictionary, a folder holding one PDF per kit. It cleans the names first, and reports problems
 * through dialogs posted to the UI dispatcher instead of throwing them. Each PDF is built by
 * CreateOneKitPdf, which calls the title, project, spacer, kit-info, spacer and approver builders
 * in a fixed order; all of them use the shared static fonts. Each Excel method creates a workbook
 * with CreateNewExcelFile, fills its first worksheet through CreateColumns and InsertCell, then
 * saves and disposes it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ClientLogic;
using ClientProjectControl.CommonItems;
using CoreLogicC;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using Extensions;
using Extensions.CommonTypes.ProjectType;
using iTextSharp.text;
using iTextSharp.text.pdf;
using Font = iTextSharp.text.Font;
using HeaderFooter = DocumentFormat.OpenXml.Spreadsheet.HeaderFooter;
using StringValue = DocumentFormat.OpenXml.StringValue;
using Extensions.GlobalVariables;
using static ClientExtensions.Helpers.OpenXMLHelper;
using Application = System.Windows.Application;


namespace ClientProjectControl.Extensions
{
    class DataTransfer
    {
        /// <summary>
        /// Read once and reused to clean stage names, kit names and kit codes before they become
        /// folder and file names.
        /// </summary>
        private static readonly char[] invalid_file_name_chars = Path.GetInvalidFileNameChars();

        /// <summary>
        /// The base font is loaded from Arial in the system fonts folder when the class is first
        /// used. IDENTITY_H maps text as Unicode, which lets the Cyrillic labels and data below be
        /// drawn.
        /// </summary>
        private static readonly string arial = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "Arial.ttf");
        private static readonly BaseFont base_font = BaseFont.CreateFont(arial, BaseFont.IDENTITY_H, BaseFont.NOT_EMBEDDED);
        /// <summary>
        /// All three fonts share the one base font and differ only in size and weight: 16 bold for
        /// the title, 14 for table column captions and 12 for all other text.
        /// </summary>
        private static readonly Font header_font = new Font(base_font, 16, Font.BOLD);
        private static readonly Font column_header_font = new Font(base_font, 14, Font.NORMAL);
        private static readonly Font regular_font = new Font(base_font, 12, Font.NORMAL);


        /// <summary>
        /// Returns false only when the root path is too long or an I/O or access exception stops
        /// the export; it returns true even if some stages or kits were skipped with a dialog. When
        /// one_kit is set, path is the full PDF file path; otherwise it is a root folder that gets
        /// one subfolder per dictionary key.
        /// </summary>
        public static bool ProjectControlToPdf(Dictionary<string,List<ProjectControlKit>> ordered_dictionary,CommonProject project, string path, bool one_kit = false)
        {
            // This check runs before anything is created, so an over-long root path writes nothing
            // at all.
            if (path.Length > 250)
            {
                // InvokeAsync is not awaited, so the dialog is queued on the UI thread and the
                // method returns at once without waiting for the user.
                Application.Current.Dispatcher.InvokeAsync(
                    () => LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                    "Слишком длинный путь: " + path + ". Вывод данного комплекта отменен."));
                return false;
            }

            try
            {

                if (one_kit)
                {
                    // For an empty dictionary, FirstOrDefault yields a default pair whose Value is
                    // null. The ?. turns that, or an empty first list, into a null kit, so nothing
                    // is written and the method still returns true.
                    var control_kit =
                        ordered_dictionary.FirstOrDefault().Value?.FirstOrDefault();
                    if (control_kit != null)
                        CreateOneKitPdf(path, control_kit, project);
                }
                else
                {
                    foreach (var pair in ordered_dictionary)
                    {
                        // Only the cleaned copy is used for the folder; the dialogs further down
                        // show pair.Key, the original name.
                        var stage_name = pair.Key;

                        // A stage name becomes a folder name, so every invalid file name character is
                        // replaced with '_' before the reserved-name check.
                        foreach (var invalid_char in invalid_file_name_chars)
                        {
                            stage_name = stage_name.Replace(invalid_char, '_');
                        }

                        var is_reserved_stage_name = false;
                        // A stage whose name matches a Windows reserved name is skipped whole.
                        foreach (var file_name in WindowsReservedNames.Names)
                        {
                            // A stage is rejected only on an exact, case-sensitive match after
                            // cleaning.
                            if (stage_name != file_name) continue;

                            Application.Current.Dispatcher.InvokeAsync(
                                () => LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                    "Недопустимое имя этапа: " + stage_name + ". " +
                                    "Вывод этого этапа будет пропущен."));
                            is_reserved_stage_name = true;
                            break;
                        }

                        if (is_reserved_stage_name) continue;

                        // The folder name is the cleaned stage name cut with TruncateRight(50) and
                        // trimmed; it is joined to the root with a backslash.
                        var stage_path = path + "\\" + stage_name.TruncateRight(50).Trim();

                        // An existing folder is reused. If creation fails with an IOException or
                        // UnauthorizedAccessException, control jumps to the catch blocks below and
                        // the whole export stops, not just this stage.
                        var stage_directory_info = Directory.Exists(stage_path)
                            ? new DirectoryInfo(stage_path)
                            : Directory.CreateDirectory(stage_path);

                        var valid_path = true;
                        // This limit is checked on the resolved full name after the folder exists.
                        // Going over 150 characters skips all kits of this stage, but the empty
                        // folder stays on disk.
                        if (stage_directory_info.FullName.Length > 150)
                        {
                            Application.Current.Dispatcher.InvokeAsync(
                                () => LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                    "Вывод для комплектов этапа " + pair.Key + " отменен. " +
                                    "Слишком длинный путь: " + stage_directory_info.FullName));
                            valid_path = false;
                        }

                        if (!valid_path) continue;


                        foreach (var control_kit in pair.Value)
                        {
                            // A null kit name becomes empty; the code is used as is.
                            var kit_name = control_kit.Kit.Name ?? string.Empty;
                            var kit_code = control_kit.Kit.Code;
                            // Each kit has its own cleaning pass, separate from the stage name,
                            // because the code and the name both go into the file name.
                            foreach (var invalid_char in invalid_file_name_chars)
                            {
                                kit_name = kit_name.Replace(invalid_char, '_').TruncateRight(50);
                                kit_code = kit_code.Replace(invalid_char, '_').TruncateRight(50);
                            }

                            var is_reserved_kit_name = false;
                            // Each reserved name is compared first with the kit name and then with
                            // the code. A match on either posts a dialog that names the field that
                            // failed and skips the kit. If both match, the name is reported.
                            foreach (var file_name in WindowsReservedNames.Names)
                            {
                                if (kit_name != file_name)
                                {
                                    if (kit_code != file_name) continue;

                                    Application.Current.Dispatcher.InvokeAsync(
                                        () => LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                            "Недопустимый шифр комплекта: " + kit_code + ". " +
                                            "Вывод этого комплекта будет пропущен."));
                                    is_reserved_kit_name = true;
                                    break;
                                }

                                Application.Current.Dispatcher.InvokeAsync(
                                    () => LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                        "Недопустимое имя комплекта: " + kit_name + ". " +
                                        "Вывод этого комплекта будет пропущен."));
                                is_reserved_kit_name = true;
                                break;
                            }

                            if (is_reserved_kit_name) continue; // one of the names is not valid, skip this kit

                            // The file is named "<code> <name>.pdf" inside the stage folder. Two
                            // kits whose cleaned code and name are the same write to the same
                            // file, and the later kit wins because the file is created in Create
                            // mode.
                            var path_to_file = stage_path + "\\" + kit_code + " " + kit_name + ".pdf";
                            // PDFs already written for earlier kits or stages stay on disk if a
                            // later kit throws.
                            CreateOneKitPdf(path_to_file, control_kit, project);

                        }
                    }
                }
            }
            catch (IOException)
            {
                // Every IOException is reported with this one message about a busy file, including
                // one raised while creating a stage folder. The message names the root path, not
                // the file that actually failed.
                Application.Current.Dispatcher.InvokeAsync(
                    () => LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                                    "Не удалось получить доступ к файлу: " + path + ". Файл занят другим процессом. " +
                                    "Вывод данного комплекта отменен."));
                return false;
            }
            catch (UnauthorizedAccessException e)
            {
                // An access denial shows the exception's own text instead of a fixed message.
                Application.Current.Dispatcher.InvokeAsync(() => 
                    LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds one approval sheet on an A4 page with margins of 30 left, 15 right and 20 top and
        /// bottom. The sections are added top to bottom in the order of the calls below, so
        /// reordering the calls reorders the page.
        /// </summary>
        private static void CreateOneKitPdf(string path, ProjectControlKit kit,CommonProject project)
        {
            var document = new Document(PageSize.A4, 30, 15, 20, 20);

            // FileMode.Create truncates an existing file. FileShare.ReadWrite lets other readers
            // and writers open the file while it is written. A file held open elsewhere without
            // sharing raises IOException, which is caught in ProjectControlToPdf.
            using (var stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite))
            {
                // The writer has to be attached to the document before Open, and Open has to come
                // before any content is added.
                var writer = PdfWriter.GetInstance(document, stream);
                document.Open();

                AddHeader(document);
                SetProject(document, project);
                SetEmptyRow(document);
                SetKitInfo(document, kit);
                SetEmptyRow(document);
                SetMatchingUsers(document, kit);


                // Close finishes the PDF and writes its closing structures into the stream, so it
                // must run before the stream is disposed.
                document.Close();
                document.Dispose();
                writer.Dispose();
                stream.Dispose();
            }
        }

        /// <summary>
        /// A spacer: a single borderless cell with empty text and a fixed height of 40 points,
        /// spread over the full table width.
        /// </summary>
        private static void SetEmptyRow(Document document)
        {
            var table = new PdfPTable(1);
            table.WidthPercentage = 100;
            var cap1 = new Phrase(string.Empty, header_font);
            var cell1 = new PdfPCell(cap1)
            {
                BorderWidth = 0, HorizontalAlignment = 1, Colspan = 1, FixedHeight = 40
            };


            table.AddCell(cell1);
            document.Add(table);
        }

        private static void SetMatchingUsers(Document document, ProjectControlKit kit)
        {
            // The three columns hold approver, comment and approval date.
            var table = new PdfPTable(3);
            table.LockedWidth = false;
            // The widths are 30, 50 and 20 percent of the page width. Since they add up to the
            // full page width, SetWidthPercentage gives the table 100 percent width with those
            // proportions. On A4, which is 595 points wide, they come to 178.5, 297.5 and 119
            // points.
            float[] width =
            {
                (document.PageSize.Width / 100) * 30,
                (document.PageSize.Width / 100) * 50,
                (document.PageSize.Width / 100) * 20
            };
            table.SetWidthPercentage(width, document.PageSize);
            table.HorizontalAlignment = 1;

            // The caption row comes first; the following cells fill the table three at a time, one
            // row each.
            var cell1 = new PdfPCell(new Phrase("Согласующий", column_header_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell2 = new PdfPCell(new Phrase("Комментарий", column_header_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell3 = new PdfPCell(new Phrase("Дата согласования", column_header_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };

            table.AddCell(cell1);
            table.AddCell(cell2);
            table.AddCell(cell3);


            // Recorded decisions come first. History entries whose IsConfirm is null are skipped,
            // and a null comment prints as empty. The date prints as day, month and two-digit year
            // joined by hyphens.
            foreach (var history in kit.ApprovalHistoryList)
            {
                if (history.IsConfirm == null) continue;
                var cell7 = new PdfPCell(new Phrase(history.CommonUser.FullNameLong, regular_font))
                {
                    BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
                };
                var cell8 = new PdfPCell(new Phrase(history.Comment ?? string.Empty, regular_font))
                {
                    BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
                };
                var cell9 = new PdfPCell(new Phrase(history.DateTime.ToString("dd-MM-yy"), regular_font))
                {
                    BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
                };

                table.AddCell(cell7);
                table.AddCell(cell8);
                table.AddCell(cell9);
            }


            // Approvers still waiting (IsConfirmed null) are listed after the recorded decisions,
            // with a fixed "no decision yet" text and an empty date cell.
            foreach (var user in kit.AllMatchingUsers.Where(user => user.IsConfirmed == null))
            {
                var cell4 = new PdfPCell(new Phrase(user.User.FullNameLong, regular_font))
                {
                    BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
                };
                var cell5 = new PdfPCell(new Phrase("Решение не принято", regular_font))
                {
                    BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
                };
                var cell6 = new PdfPCell(new Phrase(string.Empty, regular_font))
                {
                    BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
                };

                table.AddCell(cell4);
                table.AddCell(cell5);
                table.AddCell(cell6);
            }

            document.Add(table);
        }

        private static void SetKitInfo(Document document, ProjectControlKit kit)
        {
            // A label/value table with widths of 20 and 80 percent of the page. Cells are added in
            // label-then-value order, so each pair fills one row, six rows in all.
            var table = new PdfPTable(2);
            table.LockedWidth = false;
            float[] width = { (document.PageSize.Width / 100) * 20, (document.PageSize.Width / 100) * 80 };
            table.SetWidthPercentage(width, document.PageSize);
            table.HorizontalAlignment = 1;

            var cell1 = new PdfPCell(new Phrase("Шифр комплекта", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell2 = new PdfPCell(new Phrase(kit.Kit.Code, regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell3 = new PdfPCell(new Phrase("Название комплекта", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell4 = new PdfPCell(new Phrase(kit.Kit.Name, regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell5 = new PdfPCell(new Phrase("Этап", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell6 = new PdfPCell(new Phrase(kit.Stage.StageName, regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell7 = new PdfPCell(new Phrase("Статус комплекта", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell8 = new PdfPCell(new Phrase(kit.Kit.KitStat.Name, regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell9 = new PdfPCell(new Phrase("Дата начала", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            // When the kit has no start date, the value cell says that no files were added and the
            // start date is unknown.
            var cell10 = new PdfPCell(new Phrase(kit.DateOfCreation.HasValue
                                          ? kit.DateOfCreation.Value.ToString("dd-MM-yy")
                                          : "Файлы не добавлены. Дата начала неизвестна", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var cell11 = new PdfPCell(new Phrase("Дата согласования", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            // When the kit has no full-approval date, the value cell says that this date is
            // unknown.
            var cell12 = new PdfPCell(new Phrase(kit.DateOfEnd.HasValue
                                          ? kit.DateOfEnd.Value.ToString("dd-MM-yy")
                                          : "Дата полного согласования неизвестна", regular_font))
            {
                BorderWidth = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };

            table.AddCell(cell1);
            table.AddCell(cell2);
            table.AddCell(cell3);
            table.AddCell(cell4);
            table.AddCell(cell5);
            table.AddCell(cell6);
            table.AddCell(cell7);
            table.AddCell(cell8);
            table.AddCell(cell9);
            table.AddCell(cell10);
            table.AddCell(cell11);
            table.AddCell(cell12);

            document.Add(table);
        }

        private static void SetProject(Document document, CommonProject project)
        {
            // A single row with widths of 10, 30, 5 and 55 percent: the label, the project code, a
            // comma and the project name.
            var table = new PdfPTable(4);
            table.LockedWidth = false;
            float[] width =
            {
                (document.PageSize.Width / 100) * 10, (document.PageSize.Width / 100) * 30,
                (document.PageSize.Width / 100) * 5, (document.PageSize.Width / 100) * 55
            };
            table.SetWidthPercentage(width, document.PageSize);
            table.HorizontalAlignment = 1;

            var phrase1 = new Phrase("Проект:", regular_font);
            var cell1 = new PdfPCell(phrase1)
            {
                BorderWidth = 0, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var phrase2 = new Phrase(project.Code, regular_font);
            // The initializer sets BorderWidth = 0 first, which clears every side, and then
            // BorderWidthBottom = 1. The result is an underline under the code. Swapping the two
            // settings would remove the underline.
            var cell2 = new PdfPCell(phrase2)
            {
                BorderWidth = 0, BorderWidthBottom = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };
            var phrase3 = new Phrase(",", regular_font);
            var cell3 = new PdfPCell(phrase3)
            {
                BorderWidth = 0, HorizontalAlignment = 1, Colspan = 1, Padding = 5
            };
            var phrase4 = new Phrase(project.Name, regular_font);
            var cell4 = new PdfPCell(phrase4)
            {
                BorderWidth = 0, BorderWidthBottom = 1, HorizontalAlignment = 0, Colspan = 1, Padding = 5
            };

            table.AddCell(cell1);
            table.AddCell(cell2);
            table.AddCell(cell3);
            table.AddCell(cell4);

            document.Add(table);
        }

        private static void AddHeader(Document document)
        {
            // A centred single-cell title, 40 points high, with no border.
            var table = new PdfPTable(1);
            table.HorizontalAlignment = 1;
            var cap1 = new Phrase("Лист согласования", header_font);
            var cell1 = new PdfPCell(cap1)
            {
                BorderWidth = 0, HorizontalAlignment = 1, Colspan = 1, FixedHeight = 40
            };

            table.AddCell(cell1);
            document.Add(table);
        }


        /// <summary>
        /// Writes a flat table: row 1 has eight captions, and then the kits follow in list order. A
        /// merged stage row is inserted each time the stage order number differs from that of the
        /// previous written kit. The list should therefore be grouped by stage; a stage that comes
        /// back after another stage gets a second header row.
        /// </summary>
        public static async Task CreateExcelFromProjectControlTableAsync(
            List<ProjectControlKit> kits_collection, string path)
        {
            try
            {
                var document = CreateNewExcelFile(path, new[] {"Разделы проекта"});
                var workbook_part = document.WorkbookPart;
                var stage_worksheet = workbook_part.WorksheetParts.First().Worksheet;
                // The merge list is added to the worksheet now and filled with one merge entry per
                // stage row as rows are written.
                var merge_cells = new MergeCells();
                stage_worksheet.AppendChild(merge_cells);

                var sheet_data = stage_worksheet.GetFirstChild<SheetData>();

                // Eight columns, matching the eight captions and the A–H range of the stage merge.
                CreateColumns(stage_worksheet, 8);

                for (var i = 1; i < 9; i++)
                {
                    string cell_value;
                    switch (i)
                    {
                        case 1:
                            cell_value = "Обозначение";
                            break;
                        case 2:
                            cell_value = "Название";
                            break;
                        case 3:
                            cell_value = "Изменение";
                            break;
                        case 4:
                            cell_value = "Планируемый срок";
                            break;
                        case 5:
                            cell_value = "Ответственные";
                            break;
                        case 6:
                            cell_value = "Исполнители";
                            break;
                        case 7:
                            cell_value = "Статус";
                            break;
                        case 8:
                            cell_value = "Согласующие";
                            break;
                        default:
                            cell_value = string.Empty;
                            break;
                    }

                    // Captions use style index 8, stage rows use 7 and kit cells use 3.
                    InsertCell(1, i, sheet_data, 8, cell_value);
                }


                uint row_index = 2;
                // The tracker starts at 0, so a first stage whose OrderNumber is 0 gets no stage
                // row.
                var current_stage_index = 0;
                foreach (var control_kit in kits_collection)
                {
                    // Obsolete kits are skipped before the stage check, so a stage whose kits are
                    // all obsolete gets no stage row at all.
                    if (control_kit.IsObsolete) continue;

                    if (current_stage_index != control_kit.Stage.OrderNumber)
                    {
                        current_stage_index = control_kit.Stage.OrderNumber;
                        // A stage without an end date gets an empty term in its header.
                        var stage_name = control_kit.Stage.StageName + " (Срок этапа - " +
                                         control_kit.Stage.EndDate?.ToShortDateString() + ")";

                        // All eight cells of the stage row get style 7, but only column A holds
                        // the text, so the merged A–H cell shows the stage name across the full
                        // width.
                        for (var i = 1; i < 9; i++)
                        {
                            if (i == 1)
                                InsertCell(row_index, 1, sheet_data, 7, stage_name);
                            else
                                InsertCell(row_index, i, sheet_data, 7);
                        }

                        // The reference spans columns 1 to 8 of the current row; for row 5, for
                        // example, it is "A5:H5".
                        var merge_stage_cell = new MergeCell
                        {
                            Reference = new StringValue(GetExcelColumnName(1) + row_index + ":" +
                                                        GetExcelColumnName(8) +
                                                        row_index)
                        };
                        merge_cells.AppendChild(merge_stage_cell);
                        row_index++;
                    }

                    // An empty kit still starts its stage's row, so a stage made only of empty
                    // kits appears as a stage row alone.
                    if (control_kit.IsEmpty) continue;

                    InsertCell(row_index, 1, sheet_data, 3, control_kit.Kit.Code);
                    InsertCell(row_index, 2, sheet_data, 3, control_kit.Kit.Name);
                    InsertCell(row_index, 3, sheet_data, 3, control_kit.Kit.ChangeNumber);
                    InsertCell(row_index, 4, sheet_data, 3, control_kit.Kit.PlannedTerm.ToShortDateString());
                    // Aggregate puts a space before each full name, so two users A and B give " A
                    // B" with a leading space, and an empty list gives an empty string.
                    InsertCell(row_index, 5, sheet_data, 3,
                        control_kit.AllResponsibleUsers.Aggregate(string.Empty,
                            (s, user) => s + " " + user.User.FullName));
                    InsertCell(row_index, 6, sheet_data, 3,
                        control_kit.AllExecutorUsers.Aggregate(string.Empty,
                            (s, user) => s + " " + user.User.FullName));
                    InsertCell(row_index, 7, sheet_data, 3, control_kit.Kit.KitStat.Name);
                    InsertCell(row_index, 8, sheet_data, 3,
                        control_kit.AllMatchingUsers.Aggregate(string.Empty,
                            (s, user) => s + " " + user.User.FullName));


                    row_index++;
                }


                // The workbook is saved and then disposed. Only UnauthorizedAccessException is
                // caught, and its message is shown through an awaited dialog; any other exception
                // goes to the caller.
                workbook_part.Workbook.Save();
                document.Dispose();
            }
            catch (UnauthorizedAccessException ex)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(ex.Message);
            }
        }
        



        /// <summary>
        /// Builds a list sheet for the main kits: set column widths, one caption row, numbered kit
        /// rows, a GIP signature line, a printed page header, an autofilter over A–H and a print
        /// area.
        /// </summary>
        public static async Task CreateListOfMainKitsAsync(string path, List<MainKitDescription> main_kits_list,
            CommonProject project)
        {
            // The method returns to its caller at this await before any file work. The rest runs
            // as a continuation on the captured context.
            await Task.Delay(1);

            var document = CreateNewExcelFile(path, new[] {"Перечень"});
            var workbook_part = document.WorkbookPart;
            var stage_worksheet = workbook_part.WorksheetParts.First().Worksheet;
            var sheet_data = stage_worksheet.GetFirstChild<SheetData>();

            // The widths 5, 20, 50, 7, 25, 20, 20 and 30 apply to columns A to H in that order.
            CreateColumns(stage_worksheet, 0, new List<double> {5, 20, 50, 7, 25, 20, 20, 30});

            var columns = stage_worksheet.GetFirstChild<Columns>();
            var column_list = columns.Descendants<Column>().ToArray();
            // Columns D to G, indexes 3 to 6, get outline level 1 so they can be collapsed as a
            // group. Number, code, name and note stay visible when they are.
            column_list[3].OutlineLevel = 1;
            column_list[4].OutlineLevel = 1;
            column_list[5].OutlineLevel = 1;
            column_list[6].OutlineLevel = 1;

            for (var i = 1; i < 9; i++)
            {
                string cell_value;
                switch (i)
                {
                    case 1:
                        cell_value = "№ п/п";
                        break;
                    case 2:
                        cell_value = "Обозначение";
                        break;
                    case 3:
                        cell_value = "Наименование комплекта";
                        break;
                    case 4:
                        cell_value = "Марка";
                        break;
                    case 5:
                        cell_value = "Раздел";
                        break;
                    case 6:
                        cell_value = "Срок выдачи на согласование";
                        break;
                    case 7:
                        cell_value = "Статус";
                        break;
                    case 8:
                        cell_value = "Примечание";
                        break;
                    default:
                        cell_value = string.Empty;
                        break;
                }

                InsertCell(1, i, sheet_data, 3, cell_value);
            }

            ushort row_index = 2;

            var counter = 1;
            foreach (var kit in main_kits_list)
            {
                // The counter gives the 1-based position in main_kits_list, written as a number in
                // column A.
                InsertCell(row_index, 1, sheet_data, style_index: 0, cell_value: counter);
                InsertCell(row_index, 2, sheet_data, style_index: 0, cell_value: kit.Code);
                InsertCell(row_index, 3, sheet_data, style_index: 0, cell_value: kit.Name);
                InsertCell(row_index, 4, sheet_data, style_index: 0, cell_value: kit.Mark);
                InsertCell(row_index, 5, sheet_data, style_index: 0, cell_value: kit.MarkDescription);
                InsertCell(row_index, 6, sheet_data, style_index: 0, cell_value: kit.AgreeTime);
                InsertCell(row_index, 7, sheet_data, style_index: 0, cell_value: kit.Status);
                // The note column gets an empty cell, so every kit row covers A to H.
                InsertCell(row_index, 8, sheet_data, style_index: 0, cell_value: null);
                row_index++;
                counter++;
            }

            // Two blank rows are left after the last kit, so with N kits the GIP line falls on row
            // N + 4 (rows 2 to N + 1 hold the kits).
            row_index += 2;

            // The user is fetched with project.IdUserGIP, and FullName is read from the result
            // directly.
            var gip = await CoreLogicFactory.Instance.GeneralInfoLogic.GetUserByIdAsync(project.IdUserGIP);
            InsertCell(row_index, 6, sheet_data, style_index: 0, cell_value: $"ГИП: {gip.FullName}");
            // Column G next to the GIP line gets style 56 and no value.
            InsertCell(row_index, 7, sheet_data, style_index: 56);

            var header_footer = new HeaderFooter();

            // In the header codes, &C centres the project code with the suffix "-ПОК" and puts the
            // name on the line below. &R right-aligns the page field, where &P is the page number
            // and &N the total page count, for example "2/5".
            var odd_header = new OddHeader
            {
                Text = "&C" + project.Code + "-ПОК" + Environment.NewLine + project.Name + "&R&P/&N"
            };
            header_footer.AddChild(odd_header);

            stage_worksheet.AddChild(header_footer);
            // SummaryRight = false places the outline summary of the grouped columns on their left
            // side.
            stage_worksheet.AddChild(new SheetProperties
            {
                OutlineProperties = new OutlineProperties {SummaryRight = false}
            });
            // The autofilter covers whole columns A to H, which includes the caption row and the
            // GIP line.
            stage_worksheet.AddChild(new AutoFilter {Reference = "A:H"});

            var defined_names = workbook_part.Workbook.DefinedNames;
            // A workbook without a DefinedNames collection gets one, and the collection is then
            // read again so the new element is used.
            if (defined_names is null)
            {
                workbook_part.Workbook.AddChild(new DefinedNames());
                defined_names = workbook_part.Workbook.DefinedNames;
            }

            // LocalSheetId is the number of defined names already present, which is 0 for the
            // collection just created and matches the only sheet. The interpolated text becomes
            // the sheet name followed by "!$A:$H", so the print area covers whole columns A to H.
            var defined_name = new DefinedName
            {
                Name = "_xlnm.Print_Area",
                LocalSheetId = (uint) defined_names?.Descendants<DefinedName>().ToList().Count,
                Text = $@"{@"Перечень"}!{"$A"}:{"$H"}"
            };
            defined_names?.AddChild(defined_name);

            // Saving writes the header, the filter and the defined name together; disposing the
            // document then finishes the file.
            workbook_part.Workbook.Save();

            document.Dispose();
        }
    }
}
