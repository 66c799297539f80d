/*
 * Handles the toolbar actions of the project composition table: exporting kits to Excel or PDF,
 * copying kit links, deleting, rolling back, suspending, resuming, setting planned dates,
 * approving, and opening a kit's folder. Most actions start from GetSelectedKits and ask the user
 * through LANROTODialog Prism dialogs. They then call kit logic on Model.kit_logic or helper
 * overloads, often without awaiting them, through GeneralClass.ForgetSafelyLimit. The PDF path
 * runs from TransferStageToPdf or TransferTableToPdf, which pick a variant code, to
 * ExportSelectedVariantToPdf, which picks the kit set, to ExportToPdf, which picks the
 * destination, loads history, groups kits by stage and writes the report. The exports share
 * Model.AccessRights.IsPdfCreationInProcess, which is raised while an export runs and lowered on
 * its cancel, error and finish paths.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using CoreLogicC;
using Extensions.CommonTypes.FileType;
using Microsoft.WindowsAPICodePack.Dialogs;
using Prism.Services.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Extensions;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientLogic.PublicLogic;
using ClientProjectControl.CommonItems;
using ClientProjectControl.Models;
using Extensions.AbstractClasses;
using Extensions.CommonTypes.ProjectKit;
using Extensions.CommonTypes.ProjectType;
using Extensions.Enums.FrontEnd;
using MessageBox = System.Windows.MessageBox;
using SaveFileDialog = System.Windows.Forms.SaveFileDialog;
using GlobalVariables = Extensions.GlobalVariables;

namespace ClientProjectControl.Extensions
{
    /// <summary>
    /// Класс с функциями основного окна конструктора состава проекта.
    /// </summary>
    public partial class ProjectControlMethods
    {
        /// <summary>
        /// Открыть виджет с данными о возможных шаблонах комплектов.
        /// </summary>
        private async Task OpenKitPatterns()
        {
            // The dialog receives the whole Model under the key "Object1". Nothing else is passed.
            DialogParameters parameters = new DialogParameters
            {
                {
                    "Object1",
                    Model
                }
            };

            // The call is awaited, so the method finishes only when the dialog call returns.
            // CancellationToken.None means nothing here can cancel it.
            await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogKitPatternsView",
                CancellationToken.None, parameters);
        }

        /// <summary>
        /// Выгрузить таблицу в Excel.
        /// </summary>
        private async Task TransferTableToExcel(ProjectControlKit kit)
        {
            // The flag is raised before the folder picker opens and lowered in both branches
            // below, on OK and on cancel.
            Model.AccessRights.IsPdfCreationInProcess = true;

            System.Windows.Forms.FolderBrowserDialog fb_dialog = new System.Windows.Forms.FolderBrowserDialog();
            System.Windows.Forms.DialogResult result = fb_dialog.ShowDialog();

            // Only OK writes a file. Any other result goes to the else branch, which just clears
            // the flag.
            if (result == System.Windows.Forms.DialogResult.OK)
            {
                // Colons and slashes in the current culture's date and time are replaced with dots
                // because ':' and '/' are not allowed in file names. For example, "12:30:05" becomes
                // "12.30.05".
                string path = fb_dialog.SelectedPath + "\\" +
                              "Разделы проекта(" + Model.Project.ShortName + ")(" +
                              DateTime.Now.ToString(CultureInfo.CurrentCulture).Replace(':', '.').Replace('/', '.') + ")" + ".xlsx";

                // Every kit in Model.Kits is exported, sorted by stage OrderNumber and then by
                // KitIndex. For example, stage 1 kits with indexes 2 and 1 come out as 1, 2,
                // followed by the stage 2 kits.
                List<ProjectControlKit> ordered_kits = Model.Kits.OrderBy(p => p.Stage.OrderNumber).ThenBy(p => p.KitIndex).ToList();

                await DataTransfer.CreateExcelFromProjectControlTableAsync(ordered_kits, path);

                // The flag is cleared once the file exists and before the question, so a pending
                // answer does not keep exports blocked.
                Model.AccessRights.IsPdfCreationInProcess = false;

                bool? confirmation_dialog = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationDialog("Отчёт сформирован. Открыть файл?",
                    CancellationToken.None, "Внимание", "Да", "Нет");

                // Only an explicit "Да" (true) opens the file. False and null both do nothing.
                if (confirmation_dialog == true)
                {
                    // Passing a file path to explorer.exe opens the file in the application
                    // Windows associates with .xlsx.
                    Process.Start("explorer.exe", path);
                }
            }
            else
            {
                Model.AccessRights.IsPdfCreationInProcess = false;
            }
        }

        /// <summary>
        /// Выгрузить таблицу в Pdf.
        /// </summary>
        private async Task TransferStageToPdf(string? stage_name)
        {
            // The selection is read before any dialog, so it reflects the table at the moment of
            // the click.
            List<ProjectControlKit> selected_kits = GetSelectedKits(false, true);

            // Returns true for "Этап" (variant 1, whole stage), false for "Комплекты" (variant 2,
            // selected kits), and null when the dialog is closed by an outside click.
            bool? action = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Выгрузить весь этап или выбранные комплекты?",
                CancellationToken.None, "Внимание", "Этап", "Комплекты", close_on_outside_click: true);

            // A dismissed dialog returns before the flag is raised, so nothing needs resetting.
            if (action == null)
            {
                return;
            }

            Model.AccessRights.IsPdfCreationInProcess = true;

            // With no stage name given and "Этап" chosen, the stage comes from the first selected
            // kit. If nothing is selected, stage_name stays null and variant 1 shows "Не удалось
            // выгрузить этап".
            if (stage_name == null && action.Value)
            {
                ProjectControlKit? kit = selected_kits.FirstOrDefault();

                if (kit != null)
                {
                    stage_name = kit.StageName;
                }
            }

            // Maps the answer to the variant codes of ExportSelectedVariantToPdf: true gives 1,
            // false gives 2.
            await ExportSelectedVariantToPdf((byte) (action.Value ? 1 : 2), stage_name, selected_kits);
        }
        
        /// <summary>
        /// Выгрузить таблицу в Pdf.
        /// </summary>
        private async Task TransferTableToPdf()
        {
            List<ProjectControlKit> selected_kits = GetSelectedKits(false, true);

            // Here true means the whole project (variant 0) and false means the selected kits
            // (variant 2).
            bool? action = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Выгрузить весь проект или выбранные комплекты?",
                CancellationToken.None, "Внимание", "Проект", "Комплекты", close_on_outside_click: true);

            if (action == null)
            {
                return;
            }

            // The named argument leaves stage_name at its default "", which only variant 1 reads.
            await ExportSelectedVariantToPdf((byte) (action.Value ? 0 : 2), kits: selected_kits);
        }

        
        /// <summary>
        /// Выгрузить таблицу в Pdf, основываясь на выбор типа выгрузки.
        /// </summary>
        private async Task ExportSelectedVariantToPdf(byte variant, string? stage_name = "", List<ProjectControlKit>? kits = null)
        {
            // Only codes 0, 1 and 2 are handled. Any other value does nothing and leaves the flag
            // as it is.
            switch (variant)
            {
                case 0: // Выгружен весь проект
                {
                    // Empty kits are dropped here. Obsolete kits stay in the array and are
                    // filtered out later in ExportToPdf.
                    await ExportToPdf(Model.Kits.Where(base_kit => !base_kit.IsEmpty).ToArray());
                    break;
                }
                case 1: // Выгружен весь этап
                {
                    if (!string.IsNullOrWhiteSpace(stage_name))
                    {
                        // Stage kits are matched by StageName text equality, skipping empty kits.
                        var stage_kits = Model.Kits.Where(base_kit => !base_kit.IsEmpty && base_kit.StageName == stage_name).ToList();

                        await ExportToPdf(stage_kits.ToArray());
                    }
                    else
                    {
                        // A null, empty or whitespace stage name shows a message and lowers the
                        // flag, so the export controls unlock.
                        await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не удалось выгрузить этап",
                            CancellationToken.None, "Внимание", "Ок", close_on_outside_click: true);
                        Model.AccessRights.IsPdfCreationInProcess = false;
                    }                 
                    break;
                }
                case 2: // Выгружены выбранные комплекты
                {
                    // GetSelectedKits returns a list, so an empty selection still arrives here.
                    // ExportToPdf then reaches its default branch with a zero length.
                    if (kits != null)
                    {
                        await ExportToPdf(kits.ToArray());
                    }
                    else
                    {
                        await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Комплекты не выбран",
                            CancellationToken.None, "Внимание", "Ок", close_on_outside_click: true);
                    }
                
                    break;
                }
            }
        }

        /// <summary>
        /// Сохранить выбранный отдел/выбранное/проект в PDF.
        /// </summary>
        private async Task ExportToPdf(ProjectControlKit[] exported_kits)
        {
            if (exported_kits == null)
            {
                return;
            }

            string path;

            // The number of kits decides the destination: one kit gives a single PDF file from a
            // save dialog, two or more give a folder of files, and zero cancels with a message.
            switch (exported_kits.Length)
            {
                case 1: // Выбран один комплект
                {
                    // The code is only trimmed. The name becomes empty when it is null or
                    // whitespace, so the suggested file name never contains "null".
                    string code = exported_kits.First().Kit.Code.Trim();
                    string name = string.IsNullOrWhiteSpace(exported_kits.First().Kit.Name) ? string.Empty : exported_kits.First().Kit.Name.Trim();

                    char[] invalid_chars = Path.GetInvalidFileNameChars();                
                    
                    // Every character Windows forbids in file names is replaced with '_' in both
                    // parts. For example, the code "АР/1" becomes "АР_1".
                    foreach (char inv_char in invalid_chars)
                    {
                        name = name.Replace(inv_char, '_');
                        code = code.Replace(inv_char, '_');
                    }

                    // Suggests "Согласование <code> <name>". AddExtension appends ".pdf" when the
                    // user types a name without an extension.
                    SaveFileDialog save_file_dialog = new SaveFileDialog
                    {
                        DefaultExt = "pdf",
                        FileName = "Согласование " + code + " " + name,
                        AddExtension = true,
                        ValidateNames = true,
                        Filter = ("PDF файл(.pdf)|*.pdf")
                    };

                    System.Windows.Forms.DialogResult result_save = save_file_dialog.ShowDialog();

                    if (result_save == System.Windows.Forms.DialogResult.OK)
                    {
                        // If the chosen FileName equals any entry of WindowsReservedNames.Names,
                        // the export stops with a message and the flag is cleared.
                        foreach (string reserved_name in GlobalVariables.WindowsReservedNames.Names)
                        {
                            if (save_file_dialog.FileName == reserved_name)
                            {
                                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Недопустимое имя проекта",
                                    CancellationToken.None, "Внимание", "Ок", close_on_outside_click: true);

                                Model.AccessRights.IsPdfCreationInProcess = false;

                                return;
                            }
                        }

                        // In the single-kit case, path is the full path of the PDF file itself.
                        path = save_file_dialog.FileName.Trim();
                    }
                    else
                    {
                        Model.AccessRights.IsPdfCreationInProcess = false;

                        return;
                    }

                    break;
                }
                case > 1: // Выбрано два и более комплекта
                {
                    // The WindowsAPICodePack dialog in folder-picker mode, where FileName holds
                    // the chosen folder.
                    CommonOpenFileDialog fb_dialog = new CommonOpenFileDialog
                    {                        
                        IsFolderPicker = true,
                        RestoreDirectory = true
                    }; // В папку записываются файлы комплектов

                    var result = fb_dialog.ShowDialog();

                    if (result == CommonFileDialogResult.Ok)
                    {
                        // Every invalid file-name character is replaced, so a '\' in the short name
                        // does not split the folder path.
                        char[] invalid_file_name_chars = Path.GetInvalidFileNameChars();
                        // TruncateRight(50, "") shortens the project short name before it becomes
                        // part of a folder name.
                        string project_name = Model.Project.ShortName.TruncateRight(50, "");                        

                        foreach (char inv_char in invalid_file_name_chars)
                        {
                            project_name = project_name.Replace(inv_char, '_');
                        }

                        // The sanitized project name is checked against the reserved names,
                        // because it becomes a folder name below.
                        foreach (string reserved_name in GlobalVariables.WindowsReservedNames.Names)
                        {
                            if (project_name == reserved_name)
                            {
                                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Недопустимое имя проекта",
                                    CancellationToken.None, "Внимание", "Ок", close_on_outside_click: true);

                                Model.AccessRights.IsPdfCreationInProcess = false;

                                return;
                            }
                        }

                        // For example, the folder D:\Out and the name "ЖК-1" give
                        // D:\Out\Согласования проекта ЖК-1. The folder is created when missing and
                        // reused when it exists.
                        path = fb_dialog.FileName + "\\Согласования проекта " + project_name.Trim();

                        if (!Directory.Exists(path))
                        {
                            Directory.CreateDirectory(path);
                        }
                    }
                    else
                    {
                        Model.AccessRights.IsPdfCreationInProcess = false;

                        return;
                    }

                    break;
                }
                default:
                {
                    await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Не выбраны комплекты. Операция отменена",
                        CancellationToken.None, "Внимание", "Ок", close_on_outside_click: true);

                    Model.AccessRights.IsPdfCreationInProcess = false;

                    return;
                }
            }

            // Holds one outer task per exported kit plus the history task each outer task adds. It
            // is a concurrent bag because those adds run on thread-pool threads while this loop is
            // still adding.
            ConcurrentBag<Task> creation_dates_list = new ConcurrentBag<Task>();

            // Only non-empty, non-obsolete kits load their creation date and approval history, the
            // same filter the grouping step uses.
            foreach (var kit in exported_kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete))
            {
                creation_dates_list.Add(Task.Run(() =>
                {
                    creation_dates_list.Add(kit.GetCreationDateAndApprovalHistory());
                }));
            }

            // The history loads are awaited before grouping and PDF generation start.
            await Task.WhenAll(creation_dates_list);

            // Keys are stage names and values are the kits of each stage. Keys are added in
            // ascending stage Id order.
            Dictionary<string, List<ProjectControlKit>> ordered_dictionary = new Dictionary<string, List<ProjectControlKit>>();

            // Заполнение списка по этапам
            var ordered_stages_list = new List<CommonProjectStage>(Model.Stages.OrderBy(stage => stage.Id));

            foreach (var stage in ordered_stages_list)
            {
                // A key is created for every stage that has at least one exported kit, including
                // empty or obsolete kits. Such a stage can therefore end up with an empty list.
                var control_base = exported_kits.FirstOrDefault(base_kit => base_kit.Stage.Id == stage.Id);

                if (control_base != null)
                {
                    ordered_dictionary.Add(control_base.Stage.StageName, new List<ProjectControlKit>());
                }
            }

            foreach (var kit in exported_kits.Where(kit => !kit.IsEmpty && !kit.IsObsolete))
            {
                // Every exported kit's stage must be in Model.Stages under the same name.
                // Otherwise this indexer throws KeyNotFoundException.
                ordered_dictionary[kit.Stage.StageName].Add(kit);
            }

            // Aborts when no stage matched, or when every stage's list is empty, for example when
            // all selected kits are obsolete.
            if (ordered_dictionary.Values.Count == 0 ||
                ordered_dictionary.Values.All(kits => kits == null || kits.Count == 0))
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(
                    "Не выбраны комплекты, либо выбраны аннулированые комплекты. Операция прервана.",
                    CancellationToken.None, "Внимание", "Ок", close_on_outside_click: true);

                Model.AccessRights.IsPdfCreationInProcess = false;

                return;
            }

            // The last argument is true for exactly one kit, matching the file-or-folder path
            // chosen above. The returned value decides whether the user is offered to open the
            // result.
            bool show_ending = DataTransfer.ProjectControlToPdf(ordered_dictionary,
                Model.Project, path, exported_kits.ToList().Count == 1);            

            if (show_ending)
            {
                // More than one kit means a folder was written. One kit means a single file.
                string message = exported_kits.ToList().Count > 1
                    ? "Отчёты сформированы. Открыть папку?"
                    : "Отчёт сформирован. Открыть файл?";

                bool? open_folder =
                    await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(message,
                        CancellationToken.None, "Внимание", "Да", "Нет", close_on_outside_click: true);

                // Only an explicit "Да" opens the result. Null from an outside click counts as no.
                if (open_folder != null && (bool) open_folder)
                {
                    // path is the PDF file for one kit and the created subfolder for several.
                    Process.Start(path);
                }
            }
            
            // The flag is lowered after the optional question, whether or not DataTransfer
            // reported success.
            Model.AccessRights.IsPdfCreationInProcess = false;
        }

        /// <summary>
        /// Скопировать ссылку на комплект.
        /// </summary>
        private void CreateKitPath()
        {
            // The clipboard is cleared first, so old content does not remain when the new text is
            // set.
            Clipboard.Clear();

            List<ProjectControlKit> selected_kits = GetSelectedKits(false, true);

            string message = selected_kits.Aggregate(string.Empty, (current, kit) => current +
                                                                                     "taldanex://kit/" +
                                                                                     Model.Project.ShortName + "/" +
                                                                                     kit.Stage.StageName + "/" +
                                                                                     kit.Kit.Code + Environment.NewLine);

            Clipboard.SetText(message.Trim());

            ShortTooltipMessageOnMouse.CreateShortPopup("Ссылки на выбранные комплекты скопированы.");
        }

        /// <summary>
        /// Удаляет выбранные комплекты.
        /// </summary>
        private async Task DeleteKit()
        {
            // Deletion happens in two rounds. Kits whose folders hold no files are removed after
            // the first confirmation, and kits with files need a second confirmation.
            List<ProjectControlKit> selected_kits = GetSelectedKits();

            bool? confirmation_delete_dialog = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(
                $"Удалить комплекты?",
                CancellationToken.None, "Подтвердите действие", "Ок", "Отмена", close_on_outside_click: true);

            // Both "Отмена" (false) and an outside click (null) cancel the whole operation.
            if (confirmation_delete_dialog == null || confirmation_delete_dialog != true)
            {
                return;
            }

            var fm_logic = CoreLogicFactory.Instance.FileManagerLogic;

            List<ProjectControlKit> with_files = new List<ProjectControlKit>();
            List<ProjectControlKit> without_files = new List<ProjectControlKit>();

            foreach (ProjectControlKit kit in selected_kits)
            {
                // The kit's finished-documentation folder is resolved one kit at a time, and its
                // size counts are queried for the classification below.
                string folder_name = await ClientExceptionHandler.HandleMethodExceptions<string>(Model.kit_logic.GetPathToFinishedDocumentationAsync(kit.Kit.Id, CancellationToken.None));

                (long folder_size, long num_files, long num_dirs) = await ClientExceptionHandler.HandleMethodExceptions<(long folder_size, long num_files, long num_dirs)>(fm_logic.GetDirSize(folder_name, CancellationToken.None));

                // No files and no subfolders means an empty kit. Any files mean a kit with files.
                // Subfolders alone are walked with CheckForAvailableNestings to see whether
                // something is nested inside.
                if (num_files == 0)
                {
                    if (num_dirs == 0)
                    {
                        without_files.Add(kit);
                    }
                    else
                    {
                        CommonFileSystemEntryFileManager base_entry = await fm_logic.GetFileSystemEntryAsync(folder_name, CancellationToken.None);
                        bool have_files = await CheckForAvailableNestings(fm_logic, base_entry);

                        if (have_files)
                        {
                            with_files.Add(kit);
                        }
                        else
                        {
                            without_files.Add(kit);
                        }
                    }
                }
                else
                {
                    with_files.Add(kit);
                }
            }

            foreach (var deleted_kit in without_files)
            {
                // Each deletion starts without being awaited. The kit leaves Model.Kits only after
                // its DeleteKit overload completes, and the widget hides once the list becomes
                // empty.
                GeneralClass.ForgetSafelyLimit(async () =>
                {
                    await DeleteKit(deleted_kit);
           
                    Model.Kits.Remove(deleted_kit);

                    if (Model.Kits.Count == 0)
                    {
                        Model.Widgets.IsWidgetVisible = false;
                    }
                });
            }

            // When every selected kit was empty, nothing more is asked and CheckMaxKitIndex is not
            // called here.
            if (!with_files.Any())
            {
                return;
            }


            string message = $"В комплектах есть файлы. Все равно удалить?";

            // If some empty kits were already sent for deletion, the wording says so and asks only
            // about the kits with files.
            if (without_files.Any())
            {
                message = $"Комплекты без файлов удалены. Удалить комплекты с файлами?";
            }

            bool? confirmation_dialog = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog(message,
                CancellationToken.None, "Подтвердите действие", "Ок", "Отмена", close_on_outside_click: true);

            if (confirmation_dialog == null || confirmation_dialog != true)
            {
                // CheckMaxKitIndex runs on the cancel path too, because the empty kits may already
                // be deleted.
                Model.CheckMaxKitIndex();

                return;
            }

            foreach (var deleted_kit in with_files)
            {
                // The same fire-and-forget deletion as the first round, applied to the kits the
                // user confirmed despite their files.
                GeneralClass.ForgetSafelyLimit(async () =>
                {
                    await DeleteKit(deleted_kit);

                    Model.Kits.Remove(deleted_kit);

                    if (Model.Kits.Count == 0)
                    {
                        Model.Widgets.IsWidgetVisible = false;
                    }
                });
            }

            Model.CheckMaxKitIndex();
        }

        /// <summary>
        /// Откат изменений комплекта.
        /// </summary>
        private async Task ReturnToPreviousVersion()
        {
            // Uses the (false, false) selection, the same variant as ResumeKit, unlike the default
            // call in DeleteKit.
            List<ProjectControlKit> kits = GetSelectedKits(false, false);

            bool? confirmation = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Откатить изменение комплектов?",
                CancellationToken.None, "Подтвердите действие", "Ок", "Отмена", close_on_outside_click: true);

            // Anything other than an explicit "Ок" stops before any rollback starts.
            if (confirmation == null || confirmation != true)
            {
                return;
            }

            foreach (ProjectControlKit kit in kits)
            {
                GeneralClass.ForgetSafelyLimit(async () =>
                {
                    // The server rolls back by kit id alone; it keeps the kit's status itself.
                    await RollBackChanges(kit);
                });
            }
        }

        /// <summary>
        /// Возобновить в работу.
        /// </summary>
        private void ResumeKit()
        {
            List<ProjectControlKit> kits = GetSelectedKits(false, false);

            foreach (ProjectControlKit kit in kits)
            {
                // Only frozen kits are resumed.
                if (kit.Kit.KitStat.Uid != CommonProjectKit.KitStatus.UID.Suspended)
                {
                    continue;
                }

                // Each resume is started without waiting, so several selected kits are processed
                // concurrently.
                GeneralClass.ForgetSafelyLimit(async () =>
                {
                    await ResumeKit(kit);
                });
            }
        }

        /// <summary>
        /// Приостановить в работе.
        /// </summary>
        private void StopKit()
        {
            List<ProjectControlKit> kits = GetSelectedKits();

            foreach (ProjectControlKit kit in kits)
            {
                // Mirrors ResumeKit. Kits that are already Suspended are skipped, and the rest are
                // suspended without awaiting.
                if (kit.Kit.KitStat.Uid == CommonProjectKit.KitStatus.UID.Suspended)
                {
                    continue;
                }

                GeneralClass.ForgetSafelyLimit(async () =>
                {
                    await SetStatusSuspended(kit);
                });
            }
        }

        /// <summary>
        /// Установить дату согласования.
        /// </summary>
        private async Task SetPlannedDate()
        {
            // DateTime.MinValue means no date has been picked yet, so nothing is sent.
            if (RecentlySelectedDate == DateTime.MinValue)
            {
                return;
            }

            List<ProjectControlKit> selected_kits = GetSelectedKits();

            foreach (ProjectControlKit kit in selected_kits)
            {
                // Only the short date strings are compared, so the time of day is ignored. A kit
                // already on 05.03 at 10:00 is skipped when 05.03 at 00:00 is picked.
                if (RecentlySelectedDate.ToShortDateString() == kit.Kit.PlannedTerm.ToShortDateString())
                {
                    continue;
                }

                // Only years 1761 to 9000 are accepted. The date is the same for every kit, so the
                // first kit that is not skipped shows the message and break stops all further
                // edits.
                if (RecentlySelectedDate.Year < 1761 || RecentlySelectedDate.Year > 9000)
                {
                    await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Неверно выбрана дата(Неправильный год)",
                        CancellationToken.None, "Внимание", "Ок", close_on_outside_click: true);

                    break;
                }

                // Each planned-date edit runs without being awaited, wrapped in
                // ClientExceptionHandler.
                GeneralClass.ForgetSafelyLimit(async () =>
                {
                    await ClientExceptionHandler.HandleMethodExceptions(Model.kit_logic.EditPlannedTermAsync(kit.Kit.Id, RecentlySelectedDate, CancellationToken.None));
                });
            }
        }
        
        /// <summary>
        /// Согласовать комплект с/без комментарием.
        /// </summary>
        private async Task MatchKit(bool is_matched)
        {
            List<ProjectControlKit> project_control_kits = GetSelectedKits();

            ProjectControlKit? kit = project_control_kits.FirstOrDefault();

            // Approval works on exactly one kit. Both an empty selection and a multiple selection
            // show the same message.
            if (kit == null || project_control_kits.Count > 1)
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog("Выберите один комплект.",
                    CancellationToken.None, "Внимание", "Ок");

                return;
            }

            string comment = string.Empty;
            // The title shows the kit name shortened with TruncateRight(50). The result carries
            // the confirmation flag under "Boolean1" and the entered text under "String1".
            var result = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowExternalInputEditTextDialog(
                $"Комментарий к комплекту: " + kit.Kit.Name.TruncateRight(50),
                "Добавление комментария", CancellationToken.None, comment, allow_empty_text: true);

            bool confirmation = result.Parameters.GetValue<bool>("Boolean1");
            comment = result.Parameters.GetValue<string>("String1");

            // Defaults to true, so a non-empty comment goes ahead without the extra question.
            bool? continue_without_comment = true;

            // Only a confirmed dialog with a blank comment asks again. Declining or dismissing
            // that question stops the approval.
            if (string.IsNullOrWhiteSpace(comment) && confirmation)
            {
                continue_without_comment = await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog("Не введен комментарий. Согласовать комплект?",
                    CancellationToken.None, "Внимание", "Ок", "Отмена", close_on_outside_click: true);
            }

            if (continue_without_comment == true && confirmation)
            {
                // The kit is looked up again in the live Model.Kits by stage Id and KitIndex with
                // CanMatchKit set. This catches a kit that was changed, removed or lost the user's
                // approver rights while the dialogs were open.
                ProjectControlKit? project_control_kit = Model.Kits.FirstOrDefault(base_kit => base_kit.CanMatchKit && base_kit.Stage.Id ==
                    kit.Stage.Id && base_kit.KitIndex == kit.KitIndex);

                if (project_control_kit == null || !project_control_kit.CanMatchKit)
                {
                    await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog("Операция отменена. Комплект был изменен, удален или вы убраны из согласующих.",
                        CancellationToken.None, "Внимание", "Ок");

                    return;
                }

                GeneralClass.ForgetSafelyLimit(async () =>
                {
                    // The approval runs without being awaited. It uses the originally selected
                    // kit, the is_matched choice and the comment entered above.
                    await ApproveKit(kit, is_matched, comment);
                });
            }
        }

        /// <summary>
        /// Переходит в папку комплекта.
        /// </summary>
        private async Task GoToKitFolder()
        {
            List<ProjectControlKit> selected_kits = GetSelectedKits();

            // Exactly one kit is required. Zero or several show the same message.
            if (selected_kits.Count != 1)
            {
                await ClientLogic.LANROTODialog.Instace.PrismDialogLogic.ShowInfoDialog("Комплекты не выбраны, либо выбрано несколько. Выберите один комплект.",
                    CancellationToken.None, "Внимание", "Ок");

                return;
            }

            // The folder path is fetched before the page switch. It is the same
            // finished-documentation path that DeleteKit inspects.
            string folder_name = await Model.kit_logic.GetPathToFinishedDocumentationAsync(selected_kits.First().Kit.Id, CancellationToken.None);

            // The main page switches to the file placement page first, and then a new tab at the
            // kit folder opens in its active panel.
            LANROTONavigation.Instace.NavigationLogic.ChangeMainPage(MainPageName.FilePlacementPage);

            LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.CreateTab(folder_name);
        }
    }
}
