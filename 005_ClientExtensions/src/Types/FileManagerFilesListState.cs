namespace ClientExtensions.Types
{
	/// <summary>
	/// Files list states. None, value 0, is the default.
	/// </summary>
	public enum FileManagerFilesListState
	{
		None,
		OpenEntry,
		SelectedEntriesChanged
	}
}
