/*
 * Tracks private messages per user id: new ones, with or without a push message, read ones, and
 * sent ones, which take a to_id. Each of the three kinds has its own int event.
 */
using System;
using ClientExtensions.Models;
using Extensions.CommonTypes.GeneralType;

namespace ClientExtensions.Contracts.Logic.Notification
{
	public interface IPrivateMessageNotification
	{
		void NewPrivateMessage(int user_id);
		void NewPrivateMessage(int user_id, PushCommonMessage push_common_message);
		void ReadPrivateMessage(int user_id);
		void MessageSent(int to_id);

		event EventHandler<CommonEventArgs<int>> OnNewPrivateMessageNotification;
		event EventHandler<CommonEventArgs<int>> OnReadPrivateMessageNotification;
		event EventHandler<CommonEventArgs<int>> OnMessageSent;
	}
}
