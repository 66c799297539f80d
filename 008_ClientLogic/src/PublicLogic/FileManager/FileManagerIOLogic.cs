/*
 * Runs the file manager's user actions (create, rename, open, open-with, copy, move, delete, paste
 * and clipboard copy) against the active panel's active tab. Each action shows an input or
 * confirmation dialog and then either calls the core file manager logic directly or raises
 * OnOpenRequest, OnDeleteRequest or OnCopyMoveRequest for subscribers to carry out. Paths are
 * built by putting the shared drive label and a colon in front of entry or tab paths. Cancellable
 * dialogs take their token from selected_changed_or_navigating_cts, which each such action
 * replaces and which a main-page change cancels. Most actions end by publishing
 * CostilDljaObnovlenii with true, and extension icons are cached per lower-cased extension.
 */
using ClientCommand;
using ClientDialogControl;
using ClientDialogControl.Extentions;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Types;
using CoreLogicC;
using Extensions.CommonTypes.FileType;
using Extensions.Enums.FrontEnd;
using Prism.Events;
using Prism.Ioc;
using Prism.Services.Dialogs;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using Extensions;

namespace ClientLogic.PublicLogic.FileManager
{
    /// <summary>
    /// Panel, tab and selection state comes from the injected client logic. Filesystem create,
    /// rename and icon calls go to the core file manager logic taken from CoreLogicFactory.
    /// </summary>
    public sealed class FileManagerIOLogic : IFileManagerIOLogic
    {
        #region Fields
        /// <summary>
        /// Holds the panels, the active panel, its active tab and that tab's selection. These are
        /// read again on every call, so results always follow the current UI state.
        /// </summary>
        private readonly IFileManagerClientLogic file_manager_client_logic;
        private readonly Extensions.Interfaces.Logic.MainServer.IFileManagerLogic file_manager_logic;
        /// <summary>
        /// Keyed by lower-cased extension. It is concurrent because the constructor fills it from a
        /// thread-pool task while UI callers may read it at the same time.
        /// </summary>
        private readonly ConcurrentDictionary<string, BitmapFrame> files_icons;

        /// <summary>
        /// The one field shared by all cancellable dialogs. Each dialog-opening method puts a fresh
        /// source here before showing its dialog, and the page-change handler cancels whichever
        /// source is current at that moment.
        /// </summary>
        private CancellationTokenSource selected_changed_or_navigating_cts = new CancellationTokenSource();

        private readonly IEventAggregator event_aggregator;
        #endregion
        #region Ctors
        public FileManagerIOLogic(IFileManagerClientLogic file_manager_client_logic)
        {
            // Resolved through Prism's ContainerLocator, so the container must be initialised
            // before this class is constructed.
            event_aggregator = ContainerLocator.Current.Resolve<IEventAggregator>();
            file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;
            this.file_manager_client_logic = file_manager_client_logic ?? throw new ArgumentNullException(nameof(file_manager_client_logic));
            files_icons = new();
            // Warms the cache with the empty-string extension on a background task. The task is
            // not awaited, so the constructor returns before that lookup finishes.
            Task.Run(async () => await GetFileIconAsync(string.Empty)).ForgetSafely();
            // After this subscription, every main-page change cancels the current dialog token.
            LANROTONavigation.Instace.NavigationLogic.OnChangeMainPage += NavigationLogic_OnChangeMainPage;
        }
        #endregion
        #region Events
        private void NavigationLogic_OnChangeMainPage(object sender, Extensions.CommonTypes.GeneralType.CommonEventArgs<MainPageName> e)
        {
            // Only the source held right now is cancelled. Sources that earlier calls already
            // replaced are left untouched.
            selected_changed_or_navigating_cts.Cancel();
        }
        /// <summary>
        /// Carries one drive-prefixed path per item to open; actually opening it is left to
        /// subscribers.
        /// </summary>
        public event EventHandler<string> OnOpenRequest;
        public event EventHandler<string[]> OnDeleteRequest;
        /// <summary>
        /// The tuple is (source paths, destination path, move flag), where true means move and
        /// false means copy.
        /// </summary>
        public event EventHandler<(string[], string, bool)> OnCopyMoveRequest;
        #endregion
        #region Private
        ///<summary><paramref name="is_directory"/> = true -> Create directory, false -> Create file</summary>
        private async Task CreateEntryAsync(bool is_directory)
        {
            // A new source is needed because, once a page change has cancelled the previous one,
            // reusing it would cancel this dialog straight away.
            selected_changed_or_navigating_cts = new CancellationTokenSource();

            string? entry_name;
            string title;
            string message;
            string entry_type;

            if (is_directory)
            {
                title = "Создание директории";
                message = "Введите имя папки";
                entry_type = "Папка";

                // The forbidden-character set for folders lacks the backslash that the file dialog
                // below includes, so a backslash typed here passes the input filter.
                IDialogResult result = await LANROTODialog.Instace.PrismDialogLogic.ShowInputEditTextBlackDialog(message, title, selected_changed_or_navigating_cts.Token, string.Empty, TextSelectionType.All, "/^*?\"<>|", 8000, false, "Создать", "Отмена", false);

                // A false Boolean1 is taken as the user declining. The method then returns without
                // creating anything and without publishing a refresh.
                if (result.Parameters.GetValue<bool>("Boolean1") is false)
                {
                    return;
                }

                entry_name = result.Parameters.GetValue<string>("String1");
            }
            else
            {
                title = "Создание файла";
                message = "Введите имя файла и расширение";
                entry_type = "Файл";

                IDialogResult result = await LANROTODialog.Instace.PrismDialogLogic.ShowInputEditTextBlackDialog(message, title, selected_changed_or_navigating_cts.Token, string.Empty, TextSelectionType.All, "\\/^*?\"<>|", 8000, false, "Создать", "Отмена", false);

                if (result.Parameters.GetValue<bool>("Boolean1") is false)
                {
                    return;
                }

                entry_name = result.Parameters.GetValue<string>("String1");
            }

            // A missing String1 also ends the call with no creation and no refresh.
            if (entry_name is null) return;

            char drive_lable = LANROTOGeneral.Instace.DriveLable;
            // The path is assembled with ":\\" and "\\" separators. For example, drive D, tab path
            // Docs and name New give D:\Docs\New.
            string full_path = file_manager_client_logic.ActivePanel.ActiveTab.FullPath;

            // Each handled failure becomes an info dialog using CancellationToken.None, so
            // navigation does not close these messages. The derived IOException types are caught
            // before IOException itself, as C# requires.
            try
            {
                if (is_directory) await file_manager_logic.CreateDirAsync($"{drive_lable}:\\{full_path}\\{entry_name}");
                else await file_manager_logic.CreateFileAsync($"{drive_lable}:\\{full_path}\\{entry_name}");
            }
            catch (UnauthorizedAccessException)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"Не удалось создать \"{entry_name}\".\r\nВ текущем каталоге установлен доступ только на чтение.", CancellationToken.None, title, "Ок");
            }
            catch (ArgumentException)
            {
                // Every ArgumentException is reported with the fixed empty-name message, whatever
                // its actual text.
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Имя не может быть пустым", CancellationToken.None, title, "Ок");
            }
            catch (PathTooLongException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (DirectoryNotFoundException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (NotSupportedException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (IOException)
            {
                // Any IOException not caught above is reported as an entry of this type with that
                // name already existing.
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog($"{entry_type} с именем \"{entry_name}\" уже существует", CancellationToken.None, title, "Ок");
            }

            // Runs after success and after any handled failure. Exception types not caught above
            // propagate and skip this refresh.
            event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
        }
        /// <summary>
        /// Sources and destination are passed on exactly as given, with no drive prefix added, so
        /// callers must supply complete paths.
        /// </summary>
        private async Task CopyMoveAsync(string[] sources, string destination, bool move)
        {
            string message = move ? "Перенести" : "Копировать";

            selected_changed_or_navigating_cts = new CancellationTokenSource();

            // The prompt shows only a count; three sources with move set read "Перенести 3 шт.?".
            bool? copy_move_confirm = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"{message} {sources.Length} шт.?", selected_changed_or_navigating_cts.Token, "Внимание", message, "Отмена");

            // Both null and false abort, and in that case no refresh is published.
            if (copy_move_confirm is null || copy_move_confirm is false) return;

            // The refresh is published right after the event is raised; whether the copy or move
            // has finished by then depends on the subscribers.
            OnCopyMoveRequest?.Invoke(this, (sources, destination, move));
            event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
        }
        /// <summary>
        /// Copies or moves the active tab's selection into the active tab of the first panel whose
        /// IsActive is false.
        /// </summary>
        private async Task CopyMoveAsync(bool move)
        {
            int selected_entries_count = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries.Count;

            // An empty selection gets an info message and a refresh, and no confirmation is shown.
            if (selected_entries_count == 0)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Выберите элементы.", CancellationToken.None, "Внимание", "Ок");
                event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
                return;
            }

            string copy_move_message = move ? "Перенести" : "Копировать";

            selected_changed_or_navigating_cts = new CancellationTokenSource();

            if (selected_entries_count == 1)
            {
                IFileManagerFilesListItemLogic selected_entry = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries.First();
                string entry_type = selected_entry.CommonEntry.IsDirectory ? "папку" : "файл";

                bool? copy_move_confirm = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"{copy_move_message} {entry_type} \"{selected_entry.CommonEntry.Name}\"?", selected_changed_or_navigating_cts.Token, "Внимание", copy_move_message, "Отмена");

                if (copy_move_confirm is not null && copy_move_confirm is true)
                {
                    char drive_lable = LANROTOGeneral.Instace.DriveLable;

                    // Enumerable.First throws InvalidOperationException if no panel reports
                    // IsActive as false. Entry and tab paths are joined to the drive with just a
                    // colon here, unlike CreateEntryAsync.
                    string destination_path = file_manager_client_logic.Panels.First(p => p.Value.IsActive is false).Value.ActiveTab.FullPath;

                    OnCopyMoveRequest?.Invoke(this, (new string[] { $"{drive_lable}:{selected_entry.CommonEntry.FullPath}" }, $"{drive_lable}:{destination_path}", move));
                }

                // The refresh is published whether the user confirmed or declined.
                event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);

                return;
            }

            if (selected_entries_count > 1)
            {
                bool? copy_move_confirm = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"{copy_move_message} {selected_entries_count} шт.?", selected_changed_or_navigating_cts.Token, "Внимание", copy_move_message, "Отмена");

                if (copy_move_confirm is not null && copy_move_confirm is true)
                {
                    char drive_lable = LANROTOGeneral.Instace.DriveLable;

                    // The selection is read again after the awaited dialog, so the array reflects
                    // what is selected when the user confirms.
                    string[] selected_paths = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries.Select(selected_entry => $"{drive_lable}:{selected_entry.CommonEntry.FullPath}").ToArray();

                    string destination_path = file_manager_client_logic.Panels.First(p => p.Value.IsActive is false).Value.ActiveTab.FullPath;

                    OnCopyMoveRequest?.Invoke(this, (selected_paths, $"{drive_lable}:{destination_path}", move));
                }
            }

            event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
        }
        #endregion
        #region Protected
        #endregion
        #region Public
        public async Task CreateDirAsync()
        {
            await CreateEntryAsync(is_directory: true);
        }
        public async Task CreateFileAsync()
        {
            await CreateEntryAsync(is_directory: false);
        }
        /// <summary>
        /// With exactly one selected entry, the path_to_file argument is raised, not the selected
        /// entry. With several, the argument is ignored and each selected entry's path is raised
        /// instead. This method never publishes a refresh.
        /// </summary>
        public async Task OpenFileAsync(string path_to_file)
        {
            int selected_entries_count = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries.Count;

            if (selected_entries_count == 0)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Выберите элементы.", CancellationToken.None, "Внимание", "Ок");
                return;
            }

            if (selected_entries_count == 1)
            {
                char drive_lable = LANROTOGeneral.Instace.DriveLable;

                // A null or whitespace argument throws only in the single-selection branch; the
                // multi-selection branch never checks it.
                if (string.IsNullOrWhiteSpace(path_to_file)) throw new ArgumentNullException("FileManagerIOLogic: path_to_file can not be null");

                OnOpenRequest?.Invoke(this, $"{drive_lable}:{path_to_file}");
            }

            if (selected_entries_count > 1)
            {
                foreach (IFileManagerFilesListItemLogic file_manager_files_list_item_logic in file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries)
                {
                    char drive_lable = LANROTOGeneral.Instace.DriveLable;

                    // Throws on the first blank path, after earlier entries have already been
                    // raised.
                    if (string.IsNullOrWhiteSpace(file_manager_files_list_item_logic.CommonEntry.FullPath)) throw new ArgumentNullException("FileManagerIOLogic: FullPath can not be null");

                    OnOpenRequest?.Invoke(this, $"{drive_lable}:{file_manager_files_list_item_logic.CommonEntry.FullPath}");
                }
            }
        }
        /// <summary>
        /// Starts rundll32 with shell32's OpenAs_RunDLL to bring up the Windows "Open with" chooser
        /// for the drive-prefixed path. The argument check runs before the try block, so a blank
        /// path throws instead of showing a dialog.
        /// </summary>
        public async Task OpenFileWithAsync(string path_to_file)
        {
            if (string.IsNullOrWhiteSpace(path_to_file)) throw new ArgumentNullException("FileManagerIOLogic: path_to_file can not be null");

            char drive = LANROTOGeneral.Instace.DriveLable;

            try
            {
                using Process process = new();
                process.StartInfo.FileName = "rundll32.exe";
                process.StartInfo.Arguments = $"shell32.dll, OpenAs_RunDLL {drive}:{path_to_file}";
                process.StartInfo.WindowStyle = ProcessWindowStyle.Normal;
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
            catch (InvalidOperationException)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Файл не найден", CancellationToken.None, "Внимание", "Ок");
            }
            catch (Win32Exception)
            {
                // Win32Exception from Process.Start is always reported as access denied.
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Доступ запрещен", CancellationToken.None, "Внимание", "Ок");
            }
            catch (FileNotFoundException)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Файл не найден", CancellationToken.None, "Внимание", "Ок");
            }
        }
        /// <summary>
        /// Uses the tab's single SelectedEntry instead of the selection list and passes it to the
        /// overload below.
        /// </summary>
        public async Task RenameAsync()
        {
            CommonFileSystemEntryFileManager? selected_entry = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntry?.CommonEntry;

            if (selected_entry is null)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Выберите элементы.", CancellationToken.None, "Внимание", "Ок");
                return;
            }

            // Entries whose Id is zero or negative are skipped silently, with no message and no
            // refresh.
            if (selected_entry.Id <= 0) return;

            await RenameAsync(selected_entry);
        }
        public async Task RenameAsync(CommonFileSystemEntry? entry)
        {
            if (entry is null)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Выберите элементы.", CancellationToken.None, "Внимание", "Ок");
                return;
            }

            if (entry.Id <= 0) return;

            selected_changed_or_navigating_cts = new CancellationTokenSource();

            string title = "Переименование";

            // The dialog is pre-filled with the current name, and its text-selection mode differs
            // between directories and files.
            IDialogResult result = await LANROTODialog.Instace.PrismDialogLogic.ShowInputEditTextBlackDialog("Имя", title, selected_changed_or_navigating_cts.Token, entry.Name, entry.IsDirectory is true ? TextSelectionType.Word : TextSelectionType.NameFile, "\\/^*?\"<>|", 8000, false, "Ок", "Отмена", false);

            if (result.Parameters.GetValue<bool>("Boolean1") is false)
            {
                event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
                return;
            }

            string? new_entry_name = result.Parameters.GetValue<string>("String1");

            // A blank name, or one equal to the current name, returns without a refresh. The
            // comparison uses the input before trailing spaces are trimmed.
            if (string.IsNullOrWhiteSpace(new_entry_name) || new_entry_name == entry.Name) return;

            // Only trailing spaces are removed; leading spaces are kept.
            new_entry_name = new_entry_name.TrimEnd(' ');

            char drive_lable = LANROTOGeneral.Instace.DriveLable;

            string parent_dir = entry.FullPath.Remove(entry.FullPath.Length - entry.Name.Length);

            try
            {
                // The old entry is given as a full drive-prefixed path, while the new name is
                // passed on its own.
                await file_manager_logic.RenameAsync($"{drive_lable}:{entry.FullPath}", new_entry_name);

                event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
            }
            catch (ArgumentException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (UnauthorizedAccessException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (PathTooLongException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (DirectoryNotFoundException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (NotSupportedException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }
            catch (IOException e)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog(e.Message, CancellationToken.None, title, "Ок");
            }

            event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
        }
        public async Task CopyAsync()
        {
            await CopyMoveAsync(move: false);
        }
        /// <summary>
        /// These explicit-path overloads skip the selection checks and ask only the count
        /// confirmation in CopyMoveAsync.
        /// </summary>
        public async Task CopyAsync(string[] sources, string destination)
        {
            await CopyMoveAsync(sources, destination, move: false);
        }
        public async Task MoveAsync(string[] sources, string destination)
        {
            await CopyMoveAsync(sources, destination, move: true);
        }
        public async Task MoveAsync()
        {
            await CopyMoveAsync(move: true);
        }
        public async Task DeleteAsync()
        {
            // This check runs first, so while that dialog is open there is no message, no
            // confirmation and no refresh.
            if (LANROTODialog.Instace.PrismDialogLogic.DialogsList.Any(locator => locator.ViewName == "DialogFolderPropertiesView"))
            {
                return; // Не реагировать на удаление в окне свойств папки - оно само знает что делать
            }

            int selected_entries_count = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries.Count;

            if (selected_entries_count == 0)
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Выберите элементы.", CancellationToken.None, "Внимание", "Ок");
                return;
            }

            if (selected_entries_count == 1)
            {
                IFileManagerFilesListItemLogic selected_entry = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries.First();
                string entry_type = selected_entry.CommonEntry.IsDirectory ? "папку" : "файл";

                // Only the single-entry confirmation uses the cancellable token. The multi-entry
                // confirmation below uses CancellationToken.None, so a page change does not cancel
                // it.
                selected_changed_or_navigating_cts = new CancellationTokenSource();

                bool? delete_confirm = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Удалить {entry_type} \"{selected_entry.CommonEntry.Name}\"?", selected_changed_or_navigating_cts.Token, "Внимание", "Удалить", "Отмена");

                if (delete_confirm is not null && delete_confirm is true)
                {
                    char drive_lable = LANROTOGeneral.Instace.DriveLable;

                    OnDeleteRequest?.Invoke(this, new string[] { $"{drive_lable}:{selected_entry.CommonEntry.FullPath}" });
                }

                event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);

                return;
            }

            if (selected_entries_count > 1)
            {
                bool? delete_confirm = await LANROTODialog.Instace.PrismDialogLogic.ShowConfirmationBlackDialog($"Удалить {selected_entries_count} шт.?", CancellationToken.None, "Внимание", "Удалить", "Отмена");

                if (delete_confirm is not null && delete_confirm is true)
                {
                    char drive_lable = LANROTOGeneral.Instace.DriveLable;

                    // The selection is read again after confirmation, the same way as in
                    // CopyMoveAsync.
                    string[] selected_paths = file_manager_client_logic.ActivePanel.ActiveTab.SelectedEntries.Select(selected_entry => $"{drive_lable}:{selected_entry.CommonEntry.FullPath}").ToArray();

                    OnDeleteRequest?.Invoke(this, selected_paths);
                }
            }

            event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
        }
        /// <summary>
        /// Collects paths from the clipboard and copies them into the active tab's directory
        /// through the count-confirmed copy flow. A file-drop list takes precedence over text.
        /// </summary>
        public async Task PasteAsync()
        {
            List<string> copied_files = new List<string>();

            string drive_label = LANROTOGeneral.Instace.DriveLable.ToString();

            if (Clipboard.ContainsFileDropList())
            {
                foreach (string path in Clipboard.GetFileDropList())
                {
                    copied_files.Add(path);
                }
            }
            else if (Clipboard.ContainsText())
            {
                copied_files.AddRange(Clipboard.GetText().Split('\r', '\n').Where(str => str.Contains("taldanex://path")).Select(str => str.Trim('\\', '"').Replace("taldanex://path", $"{drive_label}:").Replace('/', '\\')).Where(path => Directory.Exists(path) || File.Exists(path)));
            }

            if (copied_files.Count > 0)
            {
                string destination_directory = $"{drive_label}:{file_manager_client_logic.ActivePanel.ActiveTab.FullPath}";

                // Called through the global file manager singleton rather than this instance, and
                // only when at least one path was collected.
                await LANROTOFileManager.Instace.FileManagerIOLogic.CopyAsync(copied_files.ToArray(), destination_directory);
            }

            // The refresh is published even when nothing was pasted.
            event_aggregator.GetEvent<ClientLogic.Events.CostilDljaObnovlenii>().Publish(true);
        }
        /// <summary>
        /// Reads the selection through the global singleton's client logic, not the injected one.
        /// It writes drive-prefixed paths as a clipboard file-drop list, the same format PasteAsync
        /// reads first. An empty selection writes an empty list.
        /// </summary>
        public async Task CtrlCopyAsync()
        {
            List<IFileManagerFilesListItemLogic> active_tab_selected_entries = LANROTOFileManager.Instace.FileManagerClientLogic.ActivePanel.ActiveTab.SelectedEntries;

            System.Collections.Specialized.StringCollection collection_for_clipboard = new System.Collections.Specialized.StringCollection();

            foreach (IFileManagerFilesListItemLogic entry in active_tab_selected_entries)
            {
                collection_for_clipboard.Add(LANROTOGeneral.Instace.DriveLable.ToString() + ":" + entry.CommonEntry.FullPath);
            }

            Clipboard.SetFileDropList(collection_for_clipboard);
        }
        ///<summary>Puts the icon for <paramref name="extension"/> in cache <see cref="files_icons"/> if not exist.</summary>
        public async Task<BitmapFrame?> GetFileIconAsync(string extension)
        {
            // Lower-casing makes ".TXT" and ".txt" share one cache entry.
            extension = extension.ToLower(); // lower case is important!

            // Checking and adding are separate steps. Two concurrent calls for a new extension can
            // both fetch an icon; TryAdd keeps the first, and the second call returns its own
            // frame.
            if (files_icons.ContainsKey(extension))
            {
                return files_icons[extension];
            }

            BitmapFrame? bitmap_frame;

            using (System.Drawing.Bitmap bmp = await file_manager_logic.GetAssociatedFileIconAsync(extension))
            {
                // The System.Drawing bitmap is re-encoded as PNG into memory and decoded into a
                // WPF BitmapFrame; the bitmap is disposed when the using block ends.
                MemoryStream stream = new MemoryStream();
                bmp.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                bitmap_frame = BitmapFrame.Create(stream);
            }

            // TryAdd does not overwrite an entry another call has already stored.
            files_icons.TryAdd(extension, bitmap_frame);

            return bitmap_frame;
        }
        #endregion
    }
}
