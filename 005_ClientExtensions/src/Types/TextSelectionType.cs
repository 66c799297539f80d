namespace ClientExtensions.Types
{
	/// <summary>
	/// Initial selection of the text in an edit-text dialog.
	/// </summary>
	public enum TextSelectionType
	{
		/// <summary>
		/// Nothing is selected; the caret stands at the end.
		/// </summary>
		None,
		/// <summary>
		/// The whole text is selected.
		/// </summary>
		All,
		/// <summary>
		/// The file name without its extension is selected.
		/// </summary>
		NameFile,
		/// <summary>
		/// The first word is selected.
		/// </summary>
		Word
	}
}
