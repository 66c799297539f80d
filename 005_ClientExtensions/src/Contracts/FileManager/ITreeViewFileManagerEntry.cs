/*
 * Describes one node of a file manager tree view. It wraps a CommonFileSystemEntryFileManager,
 * links to its parent and holds its children in an observable list, and carries selection,
 * enablement, visibility, check and expansion state that a caller can set. ExploreEntry loads
 * content asynchronously through the file manager logic it is given. By default it cascades
 * selection over multiple files and folders and shows files.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using Extensions.CommonTypes.FileType;
using ClientExtensions.Types;
using Extensions.Interfaces.Logic.MainServer;

namespace ClientExtensions.Contracts.FileManager
{
	public interface ITreeViewFileManagerEntry
	{
		BitmapFrame Icon { get; }

		CommonFileSystemEntryFileManager BaseEntry { get; }

		ObservableCollection<ITreeViewFileManagerEntry> Children { get; }

		ITreeViewFileManagerEntry Parent { get; }

		bool IsDummy { get; }

		bool IsSelected { get; set; }

		bool IsEnabled { get; set; }

		Visibility EntryVisibility { get; set; }

		byte EntryLevel { get; }

		bool IsExplored { get; set; }

		/// <summary>
		/// Being a nullable bool, this can hold a third, indeterminate state beside checked and
		/// unchecked.
		/// </summary>
		bool? IsChecked { get; set; }

		bool IsExpanded { get; set; }

		Task ExploreEntry(
			IFileManagerLogic file_manager_logic,
			TreeViewFileManagerSelectionMods selection_mod = TreeViewFileManagerSelectionMods.CascadeMultipleFilesAndFolders,
			TreeViewFileManagerVisibilityMods visibility_mod = TreeViewFileManagerVisibilityMods.ShowFiles);
	}
}
