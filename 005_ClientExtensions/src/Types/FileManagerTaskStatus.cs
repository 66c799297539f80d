namespace ClientExtensions.Types
{
	/// <summary>
	/// State of a file manager task.
	/// </summary>
	public enum FileManagerTaskStatus
	{
		None,
		Run,
		Paused,
		HasError,
		Complited,
		Close
	}
}
