namespace ClientExtensions.Types
{
	/// <summary>
	/// File manager task states numbered 0 to 5. Vanish and EndOperation both equal Complited (4).
	/// </summary>
	public enum FileManagerTaskStatus
	{
		None,
		Run,
		Paused,
		HasError,
		Complited,
		Close,
		Active = Run,
		Pause = Paused,
		Error = HasError,
		EndOperation = Complited,
		End = Close,
		Closed = Close,
		Vanish = Complited
	}
}
