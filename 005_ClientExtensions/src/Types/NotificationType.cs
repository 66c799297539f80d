namespace ClientExtensions.Types
{
	/// <summary>
	/// Notification kinds numbered 0 to 7. Analytic and DefaultNew both equal System (7).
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
		System,
		NoErrors = Main,
		EasySequenceDiagrams = Main,
		DefaultNew = System,
		Analytic = System,
		ChannelMessage = Channel,
		ChannelMessageReceived = Channel,
		PrivateMessage = Privat,
		PrivatMessageReceived = Privat,
		Mailbox = Letter,
		LetterReceived = Letter,
		ProjectMessageReceived = Project
	}
}
