using System;
using System.Collections.Generic;

namespace ClientExtensions.Types.Records.Chat
{
	/// <summary>
	/// The message a reply refers to, as read from a reply link or sent to the chat input.
	/// IsChannel, Sender, Reciever, IdMessage, Message, MessageOwnerName and Date name the same
	/// values for the readers.
	/// </summary>
	public record RReplyMessagePayload(
		int MessageID,
		bool IsMessageInProject,
		int AuthorID,
		int ReceiverID,
		string MessageText,
		string AuthorName,
		DateTime MessageTime,
		IEnumerable<int> AttachmentIds)
	{
		public int IdMessage => MessageID;
		public bool IsChannel => IsMessageInProject;
		public int Sender => AuthorID;
		public int Reciever => ReceiverID;
		public string Message => MessageText;
		public string MessageOwnerName => AuthorName;
		public DateTime Date => MessageTime;
	}
}
