using ClientExtensions.Contracts.Letters;

namespace ClientExtensions.Models
{
	/// <summary>
	/// Push about a letter: opening it goes to the letter in its mailbox folder instead of the
	/// sender.
	/// </summary>
	public class PushCommonLetter : PushCommonMessage
	{
		public int MailboxId { get; }
		public IFolder Folder { get; }
		public int LetterId { get; }

		public PushCommonLetter(int mailbox_id, IFolder folder, int letter_id, string title, string sub_title, string message)
			: base(mailbox_id, title, sub_title, message, false)
		{
			MailboxId = mailbox_id;
			Folder = folder;
			LetterId = letter_id;
		}
	}
}
