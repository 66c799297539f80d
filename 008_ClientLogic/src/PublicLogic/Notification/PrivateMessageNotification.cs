/*
 * Handles private-message notifications keyed by user id. New calls (with or without a push
 * message) and read calls go through NotificationBase with the Private main page and the
 * PrivateMessage type. MessageSent is separate: it only raises OnMessageSent for the recipient,
 * with no counter or push.
 */
using ClientLogic.AbstractClasses;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using System;

namespace ClientLogic.PublicLogic.Notification {
	public sealed class PrivateMessageNotification : NotificationBase, IPrivateMessageNotification {

		public event EventHandler<CommonEventArgs<int>> OnNewPrivateMessageNotification;
		public event EventHandler<CommonEventArgs<int>> OnReadPrivateMessageNotification;
		public event EventHandler<CommonEventArgs<int>> OnMessageSent;

		public PrivateMessageNotification(NotificationLogic notification_logic)
			: base(notification_logic) {
		}

		public void NewPrivateMessage(int user_id) {
			NewNotification(user_id, MainPageName.Private, NotificationType.PrivateMessage, OnNewPrivateMessageNotification);
		}
		/// <summary>
		/// Works like the overload above, but also hands the push message to the base.
		/// </summary>
		public void NewPrivateMessage(int user_id, PushCommonMessage push_common_message) {
			NewNotification(user_id, MainPageName.Private, NotificationType.PrivateMessage, OnNewPrivateMessageNotification, push_common_message);
		}
		public void ReadPrivateMessage(int user_id) {
			ReadNotification(user_id, MainPageName.Private, NotificationType.PrivateMessage, OnReadPrivateMessageNotification);
		}

		/// <summary>
		/// Raised for outgoing messages, with to_id passed through unchecked.
		/// </summary>
		public void MessageSent(int to_id) => OnMessageSent?.Invoke(this, new CommonEventArgs<int>(to_id));
	}
}
