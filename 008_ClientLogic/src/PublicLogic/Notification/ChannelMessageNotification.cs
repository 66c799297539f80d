/*
 * Routes channel-message notifications through NotificationBase with the Channel main page and the
 * ChannelMessage type, with or without a push message. One path is handled here instead of through
 * the base NewNotification: it raises the new-message event and bumps the Channel main-menu
 * counter through the shared NotificationLogic.
 */
using ClientLogic.AbstractClasses;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using System;
using System.Linq;

namespace ClientLogic.PublicLogic.Notification {
	public sealed class ChannelMessageNotification : NotificationBase, IChannelMessageNotification {

		public event EventHandler<CommonEventArgs<int>> OnNewChanneleMessageNotification;
		public event EventHandler<CommonEventArgs<int>> OnReadChannelMessageNotification;

		public ChannelMessageNotification(NotificationLogic notification_logic)
			: base(notification_logic) {
		}

		public void NewChannelMessage(int channel_id) {
			NewNotification(channel_id, MainPageName.Channel, NotificationType.ChannelMessage, OnNewChanneleMessageNotification);
		}
		/// <summary>
		/// Negative ids throw and zero passes. An id already in sources is ignored, so repeated
		/// calls for one channel raise the event and increase the counter once.
		/// </summary>
		private void NewNotificationWithoutMainNotification(int id, MainPageName main_page_name, NotificationType notification_type) {
			if(id < 0) throw new ArgumentOutOfRangeException($"{id} out of range");
			if(!sources.Contains(id)) {
				OnNewChanneleMessageNotification?.Invoke(this, new CommonEventArgs<int>(id));
				// The value returned by IncreaseCounter is forwarded as the count in the main-menu
				// event.
				int main_notification_counter = notification_logic.main_menu_notification.IncreaseCounter(main_page_name);
				notification_logic.SetMainMenuNotification(main_page_name, main_notification_counter);
				sources.Add(id);
			}
		}

		public void NewChannelMessage(int channel_id, PushCommonMessage push_common_message) => base.NewNotification(channel_id, MainPageName.Channel, NotificationType.ChannelMessage, OnNewChanneleMessageNotification, push_common_message);
		public void NewChannelMessageWithoutMainNotification(int channel_id) {
			NewNotificationWithoutMainNotification(channel_id, MainPageName.Channel, NotificationType.ChannelMessage);						
		}
		public void ReadChannelMessage(int channel_id) {
			ReadNotification(channel_id, MainPageName.Channel, NotificationType.ChannelMessage, OnReadChannelMessageNotification);
		}
	}
}
