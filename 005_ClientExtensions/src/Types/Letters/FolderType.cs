namespace ClientExtensions.Types.Letters
{
	/// <summary>
	/// Folders of a mailbox.
	/// </summary>
	public enum FolderType
	{
		Входящие,
		Исходящие,
		ОснованиеДляИзменений
	}
}
