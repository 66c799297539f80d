/*
 * Handles mailbox notifications. New letters are reported only together with a push message, and
 * both new and read calls hand the mailbox id, the Mailbox main page, the Mailbox type and this
 * class's event to NotificationBase.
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
	public sealed class MailboxNotification : NotificationBase, IMailboxNotification {

		public event EventHandler<CommonEventArgs<int>> OnNewMailboxNotification;
		public event EventHandler<CommonEventArgs<int>> OnReadMailboxNotification;

		public MailboxNotification(NotificationLogic notification_logic)
			: base(notification_logic) {
		}

		public void NewMailboxLetter(int mailbox_id, PushCommonMessage push_common_message) {
			NewNotification(mailbox_id, MainPageName.Mailbox, NotificationType.Mailbox, OnNewMailboxNotification, push_common_message);
		}

		/// <summary>
		/// Unlike NewMailboxLetter, no push message is involved when a letter is read.
		/// </summary>
		public void ReadMailboxLetter(int mailbox_id) {
			ReadNotification(mailbox_id, MainPageName.Mailbox, NotificationType.Mailbox, OnReadMailboxNotification);
		}
	}
}
