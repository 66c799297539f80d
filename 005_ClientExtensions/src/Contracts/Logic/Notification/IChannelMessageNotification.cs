/*
 * Reports new and read channel messages by channel id, each with its own event. A new message may
 * come with a push message. There is also a variant whose name says it skips the main
 * notification.
 */
using System;
using ClientExtensions.Models;
using Extensions.CommonTypes.GeneralType;

namespace ClientExtensions.Contracts.Logic.Notification
{
	public interface IChannelMessageNotification
	{
		void NewChannelMessage(int channel_id);
		void NewChannelMessage(int channel_id, PushCommonMessage push_common_message);
		void NewChannelMessageWithoutMainNotification(int channel_id);
		void ReadChannelMessage(int channel_id);

		event EventHandler<CommonEventArgs<int>> OnNewChanneleMessageNotification;
		event EventHandler<CommonEventArgs<int>> OnReadChannelMessageNotification;
	}
}
