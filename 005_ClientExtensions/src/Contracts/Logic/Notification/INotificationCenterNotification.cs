/*
 * Adds a notification center entry from a push message, an action and an icon type that defaults
 * to Bell. OnNewNotificationCenterNotification carries no payload.
 */
using System;
using ClientExtensions.Models;
using ClientExtensions.Types;

namespace ClientExtensions.Contracts.Logic.Notification
{
	public interface INotificationCenterNotification
	{
		void NewNotificationInNotificationCenter(PushCommonMessage push_common_message, Action action, IconType icon_type = IconType.Bell);

		event EventHandler OnNewNotificationCenterNotification;
	}
}
