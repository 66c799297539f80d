namespace ClientExtensions.Helpers.MessageConverter
{
	/// <summary>
	/// What a chat window knows to decide which reply links its user may follow: the projects the
	/// user belongs to and the user's id, with the chat's kind, owner and receiver.
	/// </summary>
	public record RReplyLinkPayload(int[] ProjectsId, int MyId, bool IsChannel, int OwnerId, int RecieverId);
}
