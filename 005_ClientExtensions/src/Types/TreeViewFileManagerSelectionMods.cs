namespace ClientExtensions.Types
{
	/// <summary>
	/// What a check in the file manager tree selects, and how far the check spreads.
	/// </summary>
	public enum TreeViewFileManagerSelectionMods
	{
		/// <summary>
		/// Files and folders are checked, a folder's check spreads to all it holds.
		/// </summary>
		CascadeMultipleFilesAndFolders,
		/// <summary>
		/// Several objects may be checked at once.
		/// </summary>
		ContainsMultiSelectedObjects,
		/// <summary>
		/// One file is selected.
		/// </summary>
		FileSelected,
		/// <summary>
		/// One folder is selected.
		/// </summary>
		DirectorySelected,
		/// <summary>
		/// A check spreads to the direct child files only.
		/// </summary>
		OnlyFiles,
		/// <summary>
		/// A check spreads to the direct child folders only.
		/// </summary>
		OnlyFolders,
		/// <summary>
		/// A check spreads to all direct children.
		/// </summary>
		OnlyVisibleAll,
		/// <summary>
		/// A check spreads to the folders at every loaded level.
		/// </summary>
		OnlyAllFoldersCascade,
		/// <summary>
		/// A check spreads to everything at every loaded level.
		/// </summary>
		OnlyAllCascade,
		/// <summary>
		/// Only one file stays checked.
		/// </summary>
		AllFiles,
		/// <summary>
		/// Only one folder stays checked.
		/// </summary>
		AllFolders,
		/// <summary>
		/// Only one entry stays checked.
		/// </summary>
		AutoFile
	}
}
