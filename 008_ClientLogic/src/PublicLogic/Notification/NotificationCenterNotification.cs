/*
 * Reports new notification-center entries. When the main window is not visible, it flashes the
 * window and shows a custom push through the shared NotificationLogic's push notification; in
 * every case it then raises the new-notification event.
 */
using ClientExtensions.Contracts.ControlConstructor;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Models;
using ClientExtensions.Types;
using Extensions.Classes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using System;

namespace ClientLogic.PublicLogic.Notification {
	public sealed class NotificationCenterNotification : INotificationCenterNotification {

		public event EventHandler OnNewNotificationCenterNotification;
		public event EventHandler OnReadNotificationCenterNotification;

		private readonly NotificationLogic notification_logic;

		public NotificationCenterNotification(NotificationLogic notification_logic) {
			this.notification_logic = notification_logic;
		}

		public void NewNotificationInNotificationCenter(PushCommonMessage push_common_message, Action action, IconType icon_type = IconType.Feed) {
			// A null message throws before any flash, push or event happens.
			if(push_common_message is null) throw new ArgumentNullException(nameof(push_common_message));
			if(!LANROTOGeneral.Instace.MainWindowStateLogic.IsVisible) {
				FlashWindow.Flash(3);
				// icon_type defaults to Feed, and action is handed to the push as given.
				notification_logic.push_notification.CustomPush(push_common_message, icon_type, action);
			}
			OnNewNotificationCenterNotification?.Invoke(this, EventArgs.Empty);
		}

		public void ReadNotificationInNotificationCenter(int mailbox_id) {
		}
	}
}
