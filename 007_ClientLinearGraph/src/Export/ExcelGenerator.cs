/*
 * Exports the linear graph to an .xlsx file. CreateExcelAsync asks for a path and checks it,
 * copies an existing file at that path to a "(Оригинал)"-prefixed sibling, and fetches the export
 * tree from the model. It then hands the tree to a Creator delegate, queued after per-kit loads or
 * run on a pool thread. Create runs that builder and then the caller's callback.
 * SheetNamesFormatter rewrites sheet names in place so they contain none of the characters Excel
 * forbids, are not blank, and are unique.
 */
using Extensions;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ClientExtensions.Helpers;
using ClientLinearGraph.TimeGraph;
using TimeGraphItems = ClientLinearGraph.TimeGraph.TimeGraphItems;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;

namespace ClientLinearGraph.Export
{
    static class ExcelGenerator
    {
        public const double ColumnWidthK = 0.7109375;
        /// <summary>
        /// Signature of a workbook builder: the chosen path, the project → stage → kit tree, and a
        /// comparison file path that CreateExcelAsync passes through unchanged.
        /// </summary>
        public delegate void Creator(string file_name, IList<ExportItemContainer<TimeGraphItems.Project, ExportItemContainer<TimeGraphItems.Stage, TimeGraphItems.Kit>>> items, string comparing_file_path = "");

        static async Task ShowMessageAsync(string message)
        {
            await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(message);
        }

        /// <summary>
        /// Runs the workbook builder and then the callback on the same thread, so the callback
        /// fires only after the builder ends. A builder exception still runs the callback, then
        /// faults the returned task.
        /// </summary>
        static Task Create(Action creator, Action callback)
        {
            try
            {
                creator();
            }
            finally
            {
                callback();
            }

            // All work is done synchronously before this line, so the returned task is already
            // complete.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Asks for a target path, then either queues one data load per document set plus a final
        /// build task, or starts the build directly. The callback also runs on cancel, on errors
        /// caught here and on early returns after a message, so the caller's busy state is released.
        /// </summary>
        public static async Task CreateExcelAsync(TimeGraphModel model, string file_name, Creator creator, TaskManager task_manager, Action callback, string comparing_file_path)
        {
            SaveFileDialog dlg = new SaveFileDialog
            {
                FileName = file_name, // Default file name
                DefaultExt = ".xlsx", // Default file extension
                Filter = "Excel documents (.xlsx)|*.xlsx" // Filter files by extension
            };

            // Show save file dialog box
            if (dlg.ShowDialog() == true)
            {
                // Save document
                file_name = dlg.FileName;

                try
                {
                    if (string.IsNullOrWhiteSpace(file_name))
                    {
                        await ShowMessageAsync("Не допустимое имя файла");
                        callback();
                        return;
                    }

                    {
                        var directory = Path.GetDirectoryName(file_name);
                        if (!Directory.Exists(directory))
                        {
                            await ShowMessageAsync("Папка не существует, либо находится в процессе редактирования");
                            callback();
                            return;
                        }
                    }

                    if (File.Exists(file_name))
                    {
                        // The file name is the last backslash-separated part, so C:\out\plan.xlsx
                        // is copied to C:\out\(Оригинал)plan.xlsx, overwriting any earlier copy,
                        // before the new workbook replaces the original.
                        var strings = file_name.Split('\\').ToList();
                        var index_of_last = strings.IndexOf(strings.Last());
                        strings[index_of_last] = "(Оригинал)" + strings[index_of_last];

                        // The path is rejoined with backslashes, and only the leading one added
                        // by Aggregate is dropped, so a network path keeps its two.
                        var replacement = strings.Aggregate("", (current, s) => current + ("\\" + s)).Substring(1);
                        File.Copy(file_name, replacement, true);
                    }

                    // Items are fetched only after the path checks and the backup copy have
                    // succeeded.
                    var items = await model.GetExportItemsAsync();
                    if (!items.Any())
                    {
                        await ShowMessageAsync("Данные для экспорта не найдены");
                        callback();
                        return;
                    }

                    {
                        TaskQueueItem task;

                        if (task_manager != null)
                        {
                            foreach (var kit in items.SelectMany(project => project.children.SelectMany(stage => stage.children.Select(kit => kit))))
                            {
                                task = new TaskQueueItem(kit.LoadCreateFirstFileAsync, 8, kit.Id);
                                // Queued tasks are not awaited, so this method returns while they
                                // are pending, and the callback then comes from the build task
                                // rather than from here.
                                task_manager.Add(task).ForgetSafely();
                            }

                            // The closure captures file_name after it was set to the dialog's
                            // path, and the same items list whose kits the queued loads work on.
                            task = new TaskQueueItem(() => Create(() => creator(file_name, items, comparing_file_path), callback), 9, 0);
                            task_manager.Add(task).ForgetSafely();
                        }
                        else
                        {
                            // Without a task manager, the sets are not loaded first; builder
                            // exceptions are logged as in the queued build.
                            Task.Run(() => Create(() => creator(file_name, items, comparing_file_path), callback)).ForgetSafely();
                        }
                    }
                }
                catch (Exception e)
                {
                    // Covers the path checks, the backup copy (for example, a file held open
                    // elsewhere) and the model fetch, but not the queued or pool-thread build.
                    await ShowMessageAsync(e.Message);
                    callback();
                }
            }
            else
            {
                callback();
            }
        }

        /// <summary>
        /// Works in three passes over the same list, and its entries keep their positions, so
        /// callers can match results to inputs by index.
        /// </summary>
        public static void SheetNamesFormatter(IList<string> sheet_names)
        {
            for (var i = 0; i < sheet_names.Count; i++)
            {
                sheet_names[i] = sheet_names[i].Replace(@"/", " ")
                    .Replace(@"\", " ")
                    .Replace(@"?", " ")
                    .Replace(@"*", " ")
                    .Replace(@":", " ")
                    .Replace(@"[", " ")
                    .Replace(@"]", " ");

                while (sheet_names[i].Contains("  ")) sheet_names[i] = sheet_names[i].Replace("  ", " ");
                // Truncating to 28 characters leaves room for a duplicate suffix of up to three
                // characters within Excel's 31-character limit.
                if (sheet_names[i] != null && (sheet_names[i].Length >= 28)) sheet_names[i] = sheet_names[i].Substring(0, 28);
            }

            // j carries over between blanks: ["", "1", " "] becomes ["2", "1", "3"], because "1"
            // is already taken.
            var j = 0;

            for (var i = 0; i < sheet_names.Count; i++)
            {
                if (!string.IsNullOrWhiteSpace(sheet_names[i])) continue;

                string new_name;

                do
                {
                    new_name = $"{++j}";
                } while (sheet_names.FirstOrDefault(n => object.Equals(n, new_name)) != null);

                sheet_names[i] = new_name;
            }

            // Iterates over a snapshot because entries are renamed during the loop. Every copy of
            // a repeated name gets a suffix, the first included, so ["A", "A"] becomes ["A 1", "A
            // 2"], and the later snapshot entry for "A" then finds no repeats.
            foreach (var name in sheet_names.ToList())
            {
                if (sheet_names.Count(n => object.Equals(n, name)) > 1)
                {
                    var suffix = 1;

                    for (var i = 0; i < sheet_names.Count; i++)
                        if (object.Equals(sheet_names[i], name))
                        {
                            string new_name;

                            do
                            {
                                new_name = $"{sheet_names[i]} {suffix++}";

                                // The highest suffix used is 98; reaching 99 throws instead.
                                if (suffix > 99)
                                {
                                    throw new Exception("Превышен диапазон одинаковых имен для листов");
                                }
                            } while (sheet_names.FirstOrDefault(n => object.Equals(n, new_name)) != null);

                            sheet_names[i] = new_name;
                        }
                }
            }
        }
    }

    /// <summary>
    /// One node of the export tree, nested twice to give projects, their stages and each stage's
    /// kits.
    /// </summary>
    class ExportItemContainer<TItemType, TChildrenType>
    {
        public readonly TItemType item;
        public readonly IEnumerable<TChildrenType> children;

        public ExportItemContainer(TItemType item, IEnumerable<TChildrenType> children)
        {
            this.item = item;
            this.children = children;
        }
    }
}
