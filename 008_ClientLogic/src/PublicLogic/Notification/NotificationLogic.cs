/*
 * Acts as the central hub for client notifications. It owns the main-menu counter, the taskbar
 * area and the push notification objects, and it creates each per-category notifier on first
 * access, passing itself so the notifiers can reach those shared objects and raise
 * OnMainMenuNotification. The two Initialize methods forward icons and the control constructor to
 * the taskbar area and the push object. The Read methods are shortcuts that go through the lazily
 * created notifiers.
 */
using ClientExtensions.Contracts.ControlConstructor;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Types;
using ClientLogic.PrivateLogic.Notification;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using System;
using System.Collections.Generic;
using System.Drawing;
using Type_Notification = ClientExtensions.Types.NotificationType;

namespace ClientLogic.PublicLogic.Notification {
	public sealed class NotificationLogic : INotificationLogic {
		/// <summary>
		/// These are internal so that notifiers in this assembly, such as
		/// ChannelMessageNotification and NotificationCenterNotification, can use the counter and
		/// push objects directly.
		/// </summary>
		internal readonly MainMenuNotification main_menu_notification;
		internal readonly TaskbarNotificationArea taskbar_notification_area;
		internal readonly PrivateLogic.Notification.PushNotification push_notification;

		private IPrivateMessageNotification private_message_notification;
		private IChannelMessageNotification channel_message_notification;
		private IProjectEventNotification project_event_notification;
		private IMailboxNotification mailbox_notification;
		private IAnalyticNotification analytic_notification;
		private INotificationCenterNotification notification_center_notification;

		public event EventHandler<CommonEventArgs<MainPageName, int>> OnMainMenuNotification;

		/// <summary>
		/// Each notifier is created on the first read and reused after that. The type name is
		/// namespace-qualified because the property of the same name would otherwise hide it.
		/// </summary>
		public IPrivateMessageNotification PrivateMessageNotification
			=> private_message_notification ?? (private_message_notification = new Notification.PrivateMessageNotification(this));
		public IChannelMessageNotification ChannelMessageNotification
			=> channel_message_notification ?? (channel_message_notification = new Notification.ChannelMessageNotification(this));
		public IProjectEventNotification ProjectEventNotification
			=> project_event_notification ?? (project_event_notification = new Notification.ProjectEventNotification(this));
		public IMailboxNotification MailboxNotification
			=> mailbox_notification ?? (mailbox_notification = new Notification.MailboxNotification(this));
		public IAnalyticNotification AnalyticNotification
			=> analytic_notification ?? (analytic_notification = new PublicLogic.Notification.AnalyticNotification(this));
		public INotificationCenterNotification NotificationCenterNotification
			=> notification_center_notification ?? (notification_center_notification = new PublicLogic.Notification.NotificationCenterNotification(this));

		public NotificationLogic() {
			main_menu_notification = new MainMenuNotification();
			taskbar_notification_area = new TaskbarNotificationArea();
			push_notification = new PrivateLogic.Notification.PushNotification();
		}

		/// <summary>
		/// Hands the icon table, keyed by notification type, to the taskbar area.
		/// </summary>
		public void InitializeTaskbarNotificationArea(Dictionary<Type_Notification, Icon> icons) {
			taskbar_notification_area.Initialize(icons);
		}
		public void InitializeControlConstructor(IControlConstructor control_constructor) {
			push_notification.InitializeControlConstructor(control_constructor);
		}

		/// <summary>
		/// Calling one of these before the matching property has been read creates that notifier.
		/// </summary>
		public void ReadPrivateMessage(int user_id) {
			PrivateMessageNotification.ReadPrivateMessage(user_id);
		}
		public void ReadChannelMessage(int channel_id) {
			ChannelMessageNotification.ReadChannelMessage(channel_id);
		}
		public void ReadProjectEvent(int project_id) {
			ProjectEventNotification.ReadProjectEvent(project_id);
		}
		/// <summary>
		/// Raises OnMainMenuNotification with the page and the count the caller computed; nothing
		/// is stored here.
		/// </summary>
		internal void SetMainMenuNotification(MainPageName main_page_name, int count) {
			OnMainMenuNotification?.Invoke(this, new CommonEventArgs<MainPageName, int>(main_page_name, count));
		}
	}
}
