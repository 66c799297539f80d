/*
 * Reports a new letter with its push message, and a read letter, per mailbox id. Each has its own
 * event carrying an int.
 */
using System;
using ClientExtensions.Models;
using Extensions.CommonTypes.GeneralType;

namespace ClientExtensions.Contracts.Logic.Notification
{
	public interface IMailboxNotification
	{
		void NewMailboxLetter(int mailbox_id, PushCommonMessage push_common_message);
		void ReadMailboxLetter(int mailbox_id);

		event EventHandler<CommonEventArgs<int>> OnNewMailboxNotification;
		event EventHandler<CommonEventArgs<int>> OnReadMailboxNotification;
	}
}
