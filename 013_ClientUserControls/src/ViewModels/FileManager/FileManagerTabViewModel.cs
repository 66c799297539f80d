/*
 * Backs one file-manager tab. When Prism navigates to it with a request whose Guid differs from
 * the current one, it builds new search, files-list, history and address-bar view models, which
 * share the request's panel logic and refer back to this tab. It then opens the requested path.
 * Opening a path asks the server logic for the entry, turns a file into its containing folder, and
 * sets the address bar; if that fails it tries history entries and then the root. SetNavigating
 * switches the busy state of all four child view models together while this runs.
 */
using ClientCommand;
using ClientExtensions;
using ClientExtensions.AbstractClasses;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Helpers;
using ClientExtensions.Models;
using ClientLogic;
using CoreLogicC;
using Extensions;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Common;
using Prism.Regions;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerTabViewModel : BindableDisposableBase, IFileManagerTab, INavigationAware
    {
        /// <summary>
        /// Identifies which navigation request this instance serves; it stays Guid.Empty until the
        /// first OnNavigatedTo.
        /// </summary>
        private Guid guid;
        public Guid Guid
        {
            get => guid;
            private set => SetProperty(ref guid, value);
        }

        /// <summary>
        /// These pass-throughs read the child view models, so they are only usable after
        /// OnNavigatedTo has created Files and AddressBar; before that both are null.
        /// </summary>
        public int? FolderId => Files.CurrentFolderId;
        public string FullPath => AddressBar.FullPath;
        public IFileManagerFilesListItemLogic SelectedEntry => Files.SelectedEntry;
        public List<IFileManagerFilesListItemLogic> SelectedEntries => Files.SelectedEntries;

        private FileManagerAddressBarViewModel address_bar;
        public FileManagerAddressBarViewModel AddressBar
        {
            get => address_bar;
            private set => SetProperty(ref address_bar, value);
        }

        private FileManagerNavigationHistoryViewModel navigation_history;
        public FileManagerNavigationHistoryViewModel NavigationHistory
        {
            get => navigation_history;
            private set => SetProperty(ref navigation_history, value);
        }

        private FileManagerFilesListViewModel files;
        public FileManagerFilesListViewModel Files
        {
            get => files;
            private set => SetProperty(ref files, value);
        }

        private FileManagerSearchViewModel search_bar;
        public FileManagerSearchViewModel SearchBar
        {
            get => search_bar;
            private set => SetProperty(ref search_bar, value);
        }

        /// <summary>
        /// Set once in the constructor; OpenDirectoryAsync asks the factory for the logic again and
        /// disposes whatever that call returns, not this field.
        /// </summary>
        private IFileManagerLogic server_logic;
        public IFileManagerLogic ServerLogic
        {
            get => server_logic;
            private set => server_logic = value;
        }

        public FileManagerTabViewModel()
        {
            ServerLogic = CoreLogicFactory.Instance.FileManagerLogic;
        }

        public void OnNavigatedTo(NavigationContext navigation_context)
        {
            FileManagerTabItemNavigationRequestModel request = navigation_context.GetParameter<FileManagerTabItemNavigationRequestModel>("FileManagerTabItem");

            // A repeat navigation with the same Guid keeps the existing children and listing; only
            // a new Guid rebuilds them. Since the field starts as Guid.Empty, the first request
            // with a non-empty Guid always builds.
            if (!Guid.Equals(request.Guid))
            {
                Guid = request.Guid;

                IFileManagerPanelLogic panel_logic = request.FileManagerPanelLogic;
                // SearchBar must exist first because the files-list and address-bar constructors
                // take it.
                SearchBar = new FileManagerSearchViewModel(this);
                Files = new FileManagerFilesListViewModel(panel_logic, this, SearchBar);
                NavigationHistory = new FileManagerNavigationHistoryViewModel(this);
                AddressBar = new FileManagerAddressBarViewModel(panel_logic, this, SearchBar);
                // Started without awaiting so navigation returns at once; save_to_history is true,
                // so the first folder shown becomes a history entry.
                GeneralClass.ForgetSafely(OpenDirectoryAsync(request.FullPath, true));
            }
        }

        /// <summary>
        /// Prism reuses this instance only for a request carrying the same Guid, so each tab Guid
        /// gets its own view model.
        /// </summary>
        public bool IsNavigationTarget(NavigationContext navigation_context)
        {
            FileManagerTabItemNavigationRequestModel request = navigation_context.GetParameter<FileManagerTabItemNavigationRequestModel>("FileManagerTabItem");
            return request.Guid == Guid;
        }

        public void OnNavigatedFrom(NavigationContext navigation_context)
        {

        }

        /// <summary>
        /// Decided by IsImage on the full path: images open in the image-viewer dialog with the
        /// entry passed as "Object1", and every other file goes to the IO logic's OpenFileAsync.
        /// </summary>
        private async Task OpenFileAsync(Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager entry)
        {
            if (entry.FullPath.IsImage())
            {
                DialogParameters parameters = new DialogParameters();
                parameters.Add("Object1", entry);
                await LANROTODialog.Instace.PrismDialogLogic.ShowExternalDialog("DialogImageViewerView", System.Threading.CancellationToken.None, parameters);
            }
            else
                await LANROTOFileManager.Instace.FileManagerIOLogic.OpenFileAsync(entry.FullPath);
        }

        /// <summary>
        /// Puts all four children into or out of the busy state together; only the files list also
        /// receives the target path.
        /// </summary>
        private void SetNavigating(bool is_navigating, string full_path)
        {
            Files.SetNavigating(is_navigating, full_path);
            AddressBar.SetNavigating(is_navigating);
            NavigationHistory.SetNavigating(is_navigating);
            SearchBar.SetNavigating(is_navigating);
        }

        /// <summary>
        /// Puts both a FileDrop list and newline-joined Unicode text on the clipboard, so a paste
        /// can receive files or text. Each path is prefixed with the drive letter, e.g. drive 'Z'
        /// and "\docs\a.txt" give "Z:\docs\a.txt". An empty selection leaves the clipboard
        /// untouched.
        /// </summary>
        public void CopyAsFilePaths()
        {
            if (SelectedEntries.Count == 0)
                return;

            char drive_lable = LANROTOGeneral.Instace.DriveLable;
            string[] file_paths = SelectedEntries.Select(e => $"{drive_lable}:{e.CommonEntry.FullPath}").ToArray();
            string text_paths = file_paths.ToStringExt(Environment.NewLine);

            DataObject data = new DataObject();
            data.SetData(DataFormats.FileDrop, file_paths);
            data.SetData(DataFormats.UnicodeText, text_paths);
            Clipboard.SetDataObject(data);
        }

        /// <summary>
        /// Same drive-prefixed paths as CopyAsFilePaths, but only as plain text.
        /// </summary>
        public void CopyAsTextPaths()
        {
            if (SelectedEntries.Count == 0)
                return;

            char drive_lable = LANROTOGeneral.Instace.DriveLable;
            string[] paths = SelectedEntries.Select(e => $"{drive_lable}:{e.CommonEntry.FullPath}").ToArray();
            string text = paths.ToStringExt(Environment.NewLine);
            Clipboard.SetText(text);
        }

        /// <summary>
        /// Folders navigate in this tab and are saved to history; files are opened through
        /// OpenFileAsync.
        /// </summary>
        public async Task OpenEntryAsync(Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager entry)
        {
            if (entry.IsDirectory)
                await OpenDirectoryAsync(entry.FullPath, true);
            else
                await OpenFileAsync(entry);
        }

        /// <summary>
        /// Shows the entry at full_path. A file path shows its parent folder. If the address cannot
        /// be set, it tries history entries in order, then the root. When save_to_history is true,
        /// the folder finally shown is stored in history.
        /// </summary>
        public async Task OpenDirectoryAsync(string full_path, bool save_to_history)
        {
            // A blank path shows an info dialog, then falls back to the drive root, e.g. 'Z' gives
            // "Z:\".
            if (string.IsNullOrWhiteSpace(full_path))
            {
                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Путь не найден. Будет открыта начальная папка", System.Threading.CancellationToken.None);
                full_path = LANROTOGeneral.Instace.DriveLable + ":" + @"\";
            }

            // The busy state is set before the server call and cleared at the end of whichever
            // branch runs below.
            SetNavigating(true, full_path);

            IFileManagerLogic file_manager_logic = CoreLogicFactory.Instance.FileManagerLogic;

            // The using block disposes the logic when the method leaves, including when an awaited
            // call throws.
            using (file_manager_logic)
            {
                // HandleMethodExceptions wraps the server call; the lambda clears the busy state
                // when the call fails. A null result skips everything below.
                Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager result_entry = await ClientLogic.PublicLogic.ClientExceptionHandler.HandleMethodExceptions(file_manager_logic.GetFileSystemEntryAsync(full_path, System.Threading.CancellationToken.None), null, async () => { SetNavigating(false, full_path); });

                if (result_entry != null)
                {

                    string result_path = "";
                    // For a file, the last path segment is dropped to get its folder. For example,
                    // "\docs\a.txt" splits into "", "docs", "a.txt"; after removing "a.txt" the
                    // result is "\docs\".
                    if (result_entry.IsDirectory == false)
                    {
                        List<string> substrings = full_path.Split('\\').ToList();
                        substrings.Remove(substrings.Last());
                        foreach (var substring in substrings)
                        {
                            result_path += substring + "\\";
                        }

                        // A path with no separator leaves "", and the original path is then kept
                        // as it was. A path directly under the root leaves "\", the root folder.
                        if (result_path == "")
                        {
                            result_path = full_path;
                        }
                        else if (result_path == @"\")
                        {
                            result_path = @"\";
                        }

                        // SetAddressAsync returns the resolved entry, or null when the address
                        // could not be set.
                        Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager entry = await AddressBar.SetAddressAsync(result_path, System.Threading.CancellationToken.None);
                        if (entry == null)
                        {
                            // The first history entry whose address resolves is used; later
                            // entries are not tried.
                            foreach (var history_entry in NavigationHistory.HistoryEntries)
                            {
                                entry = await AddressBar.SetAddressAsync(history_entry.FullPath, System.Threading.CancellationToken.None);
                                if (entry != null)
                                    break;
                            }
                        }

                        // The root is the last fallback; if it also returns null, that null
                        // reaches Save and Update as it is.
                        if (entry == null)
                            entry = await AddressBar.SetAddressAsync(@"\", System.Threading.CancellationToken.None);

                        if (save_to_history)
                            NavigationHistory.Save(entry);

                        // The listing is refreshed with the resolved folder before the busy state
                        // is cleared, so the list is never idle while it shows the old folder.
                        Files.Update(entry);
                        SetNavigating(false, full_path);
                    }
                    else
                    {
                        // A directory is addressed by its own path, with the same history and root
                        // fallbacks as the file branch.
                        Extensions.CommonTypes.FileType.CommonFileSystemEntryFileManager entry = (await AddressBar.SetAddressAsync(full_path, System.Threading.CancellationToken.None));

                        if (entry == null)
                        {
                            foreach (var history_entry in NavigationHistory.HistoryEntries)
                            {
                                entry = await AddressBar.SetAddressAsync(history_entry.FullPath, System.Threading.CancellationToken.None);
                                if (entry != null)
                                    break;
                            }
                        }

                        if (entry == null)
                            entry = await AddressBar.SetAddressAsync(@"\", System.Threading.CancellationToken.None);

                        if (save_to_history)
                            NavigationHistory.Save(entry);

                        Files.Update(entry);
                        SetNavigating(false, full_path);
                    }
                }

            }
        }

        /// <summary>
        /// Path.GetDirectoryName drops the last segment, e.g. "\docs\sub" gives "\docs". For a root
        /// it returns null or empty, and then nothing happens.
        /// </summary>
        public async Task GoToParentAddressAsync()
        {
            string parent_directory_address = Path.GetDirectoryName(AddressBar.FullPath);
            if (string.IsNullOrWhiteSpace(parent_directory_address))
                return;

            await OpenDirectoryAsync(parent_directory_address, true);
        }

        /// <summary>
        /// Disposes the four children created in OnNavigatedTo.
        /// </summary>
        protected override void SafeDispose()
        {
            AddressBar.Dispose();
            Files.Dispose();
            SearchBar.Dispose();
            NavigationHistory.Dispose();
        }
    }
}
