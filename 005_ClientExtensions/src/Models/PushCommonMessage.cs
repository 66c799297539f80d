using System.Windows.Media;

namespace ClientExtensions.Models
{
	/// <summary>
	/// Content of a push window: whom it comes from (SenderId is the item navigation opens, such
	/// as the chat partner or the channel), its title and subtitle, the text and whether the
	/// current user is mentioned.
	/// </summary>
	public class PushCommonMessage
	{
		public int SenderId { get; }
		public string Title { get; }
		public string SubTitle { get; }
		public string Message { get; }
		public bool IsMentionMe { get; }
		public ImageSource Avatar { get; }

		public PushCommonMessage(int sender_id, string title, string sub_title, string message, bool is_mention_me, ImageSource avatar = null)
		{
			SenderId = sender_id;
			Title = title;
			SubTitle = sub_title;
			Message = message;
			IsMentionMe = is_mention_me;
			Avatar = avatar;
		}
	}
}
