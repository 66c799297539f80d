/*
 * Drives a file manager tab's address bar. It keeps the current path and rebuilds the clickable
 * crumbs from it, and it exposes commands that move the tab to the parent, to home or to a chosen
 * crumb. Other commands copy or paste a drive-qualified link, switch to a typed address and open
 * or close the search panel. Every move goes through `tab.OpenDirectoryAsync`. `SetAddressAsync`
 * checks a path with the server and then refreshes `FullPath`, `Address` and the tab header. The
 * view model listens to its own `FullPath` changes so that the search panel closes at the root
 * `\`.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using ClientCommand;
using ClientExtensions.Contracts.FileManager;
using ClientUserControls.AbstractClasses;
using Extensions.CommonTypes.FileType;
using ClientExtensions.Contracts.Logic.FileManager;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientLogic.PublicLogic;
using Extensions;
using ClientExtensions.Types;
using Extensions.Enums.BackEnd;

namespace ClientUserControls.ViewModels.FileManager
{
    public sealed class FileManagerAddressBarViewModel : FileManagerBase
    {
        private readonly IFileManagerTab tab;
        private readonly FileManagerSearchViewModel search;

        private IFileManagerPanelLogic panel_logic;

        private bool manual_address_bar_visible;
        private string manual_address;

        private string full_path;
        private bool has_hidden_address_items;

        public IFileManagerPanelLogic PanelLogic
        {
            get => panel_logic;
            private set => SetProperty(ref panel_logic, value);
        }

        public ObservableCollection<FileManagerAddressBarItemViewModel> Address { get; private set; }

        public string FullPath
        {
            get => full_path;
            private set => SetProperty(ref full_path, value);
        }

        public bool ManualAddressBarVisible
        {
            get => manual_address_bar_visible;
            private set => SetProperty(ref manual_address_bar_visible, value);
        }

        public string ManualAddress
        {
            get => manual_address;
            set => SetProperty(ref manual_address, value);
        }

        public bool HasHiddenAddressItems
        {
            get => has_hidden_address_items;
            private set => SetProperty(ref has_hidden_address_items, value);
        }

        public IAsyncCommand GoToParentDirectoryAsyncCommand { get; }
        public IAsyncCommand GoToHomeDirectoryAsyncCommand { get; }
        public IAsyncCommand<string> GoToDirectoryAsyncCommand { get; }
        public SyncCommand<bool> HasHiddenAddressItemsCommand { get; }
        public SyncCommand CopyLinkCommand { get; }
        public IAsyncCommand PasteLinkAsyncCommand { get; }
        public SyncCommand ShowHideSearchCommand { get; }
        public SyncCommand<bool> ShowManualAddressBarCommand { get; }
        public IAsyncCommand SetAddressManualAsyncCommand { get; }


        public FileManagerAddressBarViewModel(IFileManagerPanelLogic panel_logic, IFileManagerTab tab, FileManagerSearchViewModel search)
        {
            Address = new ObservableCollection<FileManagerAddressBarItemViewModel>();

            PanelLogic = panel_logic ?? throw new ArgumentNullException(nameof(panel_logic));
            this.tab = tab ?? throw new ArgumentNullException(nameof(tab));
            this.search = search ?? throw new ArgumentNullException(nameof(search));

            // This subscription is what lets `On_PropertyChanged` react to the assignment of
            // `FullPath` in `UpdateAddress`.
            PropertyChanged += On_PropertyChanged;

            ShowHideSearchCommand = new SyncCommand(() =>
            {
                if (search.IsOpen)
                {
                    search.Close();
                    return;
                }
                
                search.Open();
            }, () => !String.Equals(FullPath,@"\"));
            GoToParentDirectoryAsyncCommand = new AsyncCommand(async (_, token) =>
            {
                // For example, `\a\b` gives `\a` and `\a` gives `\`. The command is disabled at
                // `\`, where the parent would be null.
                string parent_path = Path.GetDirectoryName(FullPath);
                
                await tab.OpenDirectoryAsync(parent_path, true);
            }, _ => !String.Equals(FullPath, @"\"));
            GoToHomeDirectoryAsyncCommand = new AsyncCommand(async (_, token) =>
            {
                await tab.OpenDirectoryAsync(@"\", true);
            });
            GoToDirectoryAsyncCommand = new AsyncCommand<string>(async (parameters, token) =>
            {
                await tab.OpenDirectoryAsync(parameters, true);
            });
            HasHiddenAddressItemsCommand = new SyncCommand<bool>(b => HasHiddenAddressItems = b);

            CopyLinkCommand = new SyncCommand(() =>
            {
                // Produces text such as `X:\a\b`, with the drive label in front of the
                // backslash-rooted `FullPath`.
                string path = $"{LANROTOGeneral.Instace.DriveLable}:{FullPath}";
                var obj = new DataObject();
                obj.SetData(DataFormats.UnicodeText, path);
                Clipboard.SetDataObject(obj);
            });
            PasteLinkAsyncCommand = new AsyncCommand(async _ =>
            {
                string path = Clipboard.GetText();
          
                await SetAddressManualAsync(path);
            }, _ => Clipboard.ContainsText());
            ShowManualAddressBarCommand = new SyncCommand<bool>(show =>
            {
                // The prefilled text is wrapped in quotes. `SetAddressManualAsync` strips them
                // again, so submitting it unchanged reopens the same directory.
                ManualAddress = $"\"{LANROTOGeneral.Instace.DriveLable}:{FullPath}\"";
                ManualAddressBarVisible = show;
            });

            SetAddressManualAsyncCommand = new AsyncCommand(async asyncValue =>
            {
                await SetAddressManualAsync(ManualAddress);

                ManualAddressBarVisible = false;
            });

        }

        /// <summary>
        /// Normalises free text before asking the server about it. Surrounding whitespace and
        /// double quotes are removed, and a Taldanex URL is converted to a local path. A directory
        /// is opened directly, a file opens its parent directory, and an unknown path reloads the
        /// current directory and shows an info dialog. Exceptions from the lookup go through
        /// `ClientExceptionHandler`.
        /// </summary>
        private async Task SetAddressManualAsync(string path)
        {
            path = path.Trim().Trim(new []{'"'});

            // Trailing backslashes are removed only above three characters, so a root such as
            // `C:\` keeps its slash while `C:\dir\` becomes `C:\dir`.
            if (path.Length > 3)
                path = path.TrimEnd('\\');

            if (TaldanexUrlFormat.IsTaldanexUrl(path,TaldanexUrlType.Local))
                path = TaldanexUrlFormat.ToLocalTaldanexPath(path, LANROTOGeneral.Instace.DriveLable);

            CommonFileSystemEntryFileManager entry = await ClientExceptionHandler.HandleMethodExceptions(tab.ServerLogic.GetFileSystemEntryAsync(path, CancellationToken.None));

            if (entry == null)
            {
                await tab.OpenDirectoryAsync(FullPath, true);

                await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Путь не найден");

                return;
            }

            if (entry.IsDirectory)
            {
                await tab.OpenDirectoryAsync(entry.FullPath, true);

                return;
            }

            string parent_path = Path.GetDirectoryName(entry.FullPath);

            await tab.OpenDirectoryAsync(parent_path, true);
        }

        private void UpdateAddress(string ful_path)
        {
            FullPath = ful_path;

            // Because the crumbs are rebuilt from scratch, a root path leaves `Address` empty.
            FileManagerAddressBarItemViewModel[] address = GetAddress(ful_path);

            Address.Clear();

            if(address != null)
                Address.AddRange(address);

            PanelLogic.ChangeTabHeaderName(tab.Guid, ful_path);
        }

        /// <summary>
        /// Walks up the path once per non-empty segment and inserts each level at the front. For
        /// example, `\a\b` has 2 segments. The first pass adds (`b`, `\a\b`) and moves to `\a`, and
        /// the second adds (`a`, `\a`) in front, giving [`a`, `b`]. Returns null when no segments
        /// exist, as for `\`.
        /// </summary>
        private FileManagerAddressBarItemViewModel[] GetAddress(string address)
        {
            int split_count = address.Split(new[] { '\\' }, StringSplitOptions.RemoveEmptyEntries).Length;
            
            if (split_count == 0)
                return null;

            var list = new List<FileManagerAddressBarItemViewModel>();

            for (var i = 0; i < split_count; i++)
            {
                string file_name = Path.GetFileName(address);
                 
                list.Insert(0, new FileManagerAddressBarItemViewModel(file_name, address));

                address = Path.GetDirectoryName(address);
            }

            return list.ToArray();
        }

        /// <summary>
        /// Unlike the manual path, exceptions from the server call propagate to the caller. A
        /// missing entry returns null and leaves the address unchanged.
        /// </summary>
        public async Task<CommonFileSystemEntryFileManager> SetAddressAsync(string path, CancellationToken cancellation_token)
        {
            if(string.IsNullOrWhiteSpace(path))
                throw new ArgumentException("FileManagerAddressBarViewModel: path cannot be null or whitespace.");

            CommonFileSystemEntryFileManager common_file_system_entry = await tab.ServerLogic.GetFileSystemEntryAsync(path, cancellation_token);

            if (common_file_system_entry == null)
                return null;

            // The entry's `FullPath` from the server is used rather than the requested string.
            UpdateAddress(common_file_system_entry.FullPath);

            return common_file_system_entry;
        }

        public void SetNavigating(bool is_navigating) => Navigating(is_navigating);

        protected override void SafeDispose() => Address.Clear();

        private void On_PropertyChanged(object _, PropertyChangedEventArgs args)
        {
            if (args.PropertyName.Equals(nameof(FullPath)))
            {
                //При перемещении в корнейвую дирректорию автоматически закрывает поиск
                if (FullPath == @"\")
                    if (search.IsOpen)
                        search.Close();
            }
        }
    }
}
