namespace ClientExtensions.Types
{
	/// <summary>
	/// Notification kind; also keys the tray icons.
	/// </summary>
	public enum NotificationType
	{
		None,
		Empty,
		Main,
		Channel,
		Privat,
		Letter,
		Project,
		System
	}
}
