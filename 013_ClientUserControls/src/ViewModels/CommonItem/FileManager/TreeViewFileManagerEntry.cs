using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Imaging;
using ClientExtensions.Contracts.FileManager;
using ClientExtensions.Types;
using ClientLogic;
using Extensions.CommonTypes.FileType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;

namespace ClientUserControls.ViewModels.CommonItem.FileManager
{
    /// <summary>
    /// Node of the file manager tree (TreeViewFileManager). A folder with contents holds one dummy
    /// child until ExploreEntry loads its entries. In FileSelected mode folders cannot be checked,
    /// in DirectorySelected mode files cannot; in CascadeMultipleFilesAndFolders mode new children
    /// take their folder's check.
    /// </summary>
    public class TreeViewFileManagerEntry : BindableBase, ITreeViewFileManagerEntry
    {
        private BitmapFrame icon;
        private bool is_selected;
        private bool is_enabled = true;
        private Visibility entry_visibility = Visibility.Visible;
        private bool is_explored;
        /// <summary>
        /// Unchecked by default; null is the indeterminate state of a three-state check.
        /// </summary>
        private bool? is_checked = false;
        private bool is_expanded;

        public BitmapFrame Icon { get => icon; private set => SetProperty(ref icon, value); }
        public CommonFileSystemEntryFileManager BaseEntry { get; }
        public ObservableCollection<ITreeViewFileManagerEntry> Children { get; } = new ObservableCollection<ITreeViewFileManagerEntry>();
        public ITreeViewFileManagerEntry Parent { get; }
        public bool IsDummy { get; }
        /// <summary>
        /// The root is level 0 and each child one more. The level is held in a byte, so depths run
        /// 0 to 255.
        /// </summary>
        public byte EntryLevel { get; }
        public bool IsSelected { get => is_selected; set => SetProperty(ref is_selected, value); }
        public bool IsEnabled { get => is_enabled; set => SetProperty(ref is_enabled, value); }
        public Visibility EntryVisibility { get => entry_visibility; set => SetProperty(ref entry_visibility, value); }
        public bool IsExplored { get => is_explored; set => SetProperty(ref is_explored, value); }
        public bool? IsChecked { get => is_checked; set => SetProperty(ref is_checked, value); }
        public bool IsExpanded { get => is_expanded; set => SetProperty(ref is_expanded, value); }

        /// <summary>
        /// The root entry of a tree.
        /// </summary>
        public TreeViewFileManagerEntry(CommonFileSystemEntryFileManager base_entry, TreeViewFileManagerSelectionMods selection_mod)
            : this(base_entry, selection_mod, null)
        {
        }

        private TreeViewFileManagerEntry(CommonFileSystemEntryFileManager base_entry, TreeViewFileManagerSelectionMods selection_mod, TreeViewFileManagerEntry parent)
        {
            BaseEntry = base_entry;
            Parent = parent;
            EntryLevel = (byte)(parent == null ? 0 : parent.EntryLevel + 1);
            // && binds before ||: in FileSelected mode folders are disabled, and in
            // DirectorySelected mode files are. Every other mode enables all entries.
            IsEnabled = !(selection_mod == TreeViewFileManagerSelectionMods.FileSelected && base_entry.IsDirectory
                          || selection_mod == TreeViewFileManagerSelectionMods.DirectorySelected && !base_entry.IsDirectory);

            // A folder with contents gets a placeholder child, so the tree shows it as expandable
            // before it is explored. An empty or null content list gives no placeholder.
            if (base_entry.IsDirectory && base_entry.CommonFileSystemEntriesFileManager?.Length > 0)
                Children.Add(new TreeViewFileManagerEntry(parent: this));
        }

        private TreeViewFileManagerEntry(TreeViewFileManagerEntry parent)
        {
            // A dummy has no BaseEntry, so code reading children must check IsDummy first.
            IsDummy = true;
            Parent = parent;
            IsEnabled = false;
        }

        /// <summary>
        /// Loads the folder's entries once each (hidden, system, temporary and "~" entries are left
        /// out): folders by name, then files by extension and name. With OnlyDirectories files are
        /// collapsed. The dummy child is removed.
        /// </summary>
        public async Task ExploreEntry(IFileManagerLogic file_manager_logic,
            TreeViewFileManagerSelectionMods selection_mod = TreeViewFileManagerSelectionMods.CascadeMultipleFilesAndFolders,
            TreeViewFileManagerVisibilityMods visibility_mod = TreeViewFileManagerVisibilityMods.ShowFiles)
        {
            // Dummies, files and folders whose contents are unknown have nothing to load.
            if (IsDummy || !BaseEntry.IsDirectory || BaseEntry.CommonFileSystemEntriesFileManager == null)
                return;

            // An entry with any of the System, Hidden or Temporary flags is left out. Folders come
            // first because false sorts before true. They share an empty extension key, so they
            // sort by name. Files sort by extension, then name: "b.doc" comes before "a.txt".
            var entries = BaseEntry.CommonFileSystemEntriesFileManager
                .Where(e => (e.FileAttributes & (FileAttributes.System | FileAttributes.Hidden | FileAttributes.Temporary)) == 0 && e.Name != "~")
                .OrderBy(e => !e.IsDirectory).ThenBy(e => e.IsDirectory ? "" : Path.GetExtension(e.FullPath)).ThenBy(e => e.Name)
                .ToList();

            foreach (var entry in entries)
            {
                // Entries already shown are matched by Id, so exploring again adds only new ones.
                if (Children.Any(child => !child.IsDummy && child.BaseEntry.Id == entry.Id))
                    continue;

                // A folder is fetched again for its own contents, so the new child gets its
                // placeholder. If the fetch returns null, the entry from the list is used.
                var full_entry = entry.IsDirectory ? await file_manager_logic.GetFileSystemEntryAsync(entry.FullPath, CancellationToken.None) ?? entry : entry;
                var child = new TreeViewFileManagerEntry(full_entry, selection_mod, this);
                // Only a fully checked folder passes its check on; an indeterminate one does not.
                if (selection_mod == TreeViewFileManagerSelectionMods.CascadeMultipleFilesAndFolders && IsChecked == true)
                    child.IsChecked = true;
                if (visibility_mod == TreeViewFileManagerVisibilityMods.OnlyDirectories && !entry.IsDirectory)
                    child.EntryVisibility = Visibility.Collapsed;
                // Only files get an icon, looked up by extension.
                if (!entry.IsDirectory)
                    child.Icon = await LANROTOFileManager.Instace.FileManagerIOLogic.GetFileIconAsync(Path.GetExtension(entry.FullPath));
                Children.Add(child);
            }

            // The placeholder is removed only after the real children are added, so the folder
            // stays expandable while they load.
            foreach (var dummy in Children.Where(child => child.IsDummy).ToList())
                Children.Remove(dummy);
            IsExplored = true;
        }
    }
}
