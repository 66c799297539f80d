namespace ClientExtensions.Types
{
	/// <summary>
	/// Which entries the file manager tree shows.
	/// </summary>
	public enum TreeViewFileManagerVisibilityMods
	{
		/// <summary>
		/// Folders and files are shown.
		/// </summary>
		ShowFiles,
		/// <summary>
		/// Files only are shown.
		/// </summary>
		OnlyFiles,
		/// <summary>
		/// Folders only are shown.
		/// </summary>
		OnlyDirectories
	}
}
