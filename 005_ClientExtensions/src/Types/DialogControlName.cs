namespace ClientExtensions.Types
{
	/// <summary>
	/// Dialog shown by the dialog host, with Empty for none.
	/// </summary>
	public enum DialogControlName
	{
		Empty,
		Application,
		ImageViewer,
		DialogInDialog,
		Feedback,
		DialogAbsenceHours,
		DialogInDialogAbsenceHours
	}
}
