/*
 * Marks private messages, channel messages and project events as read, each by its id. It is set
 * up with taskbar icons keyed by NotificationType and with a control constructor.
 * OnMainMenuNotification carries a main page name and an int.
 */
using System.Collections.Generic;
using System.Drawing;
using ClientExtensions.Contracts.ControlConstructor;
using ClientExtensions.Types;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;

namespace ClientExtensions.Contracts.Logic.Notification
{
	public interface INotificationLogic
	{
		void ReadPrivateMessage(int user_id);
		void ReadChannelMessage(int channel_id);
		void ReadProjectEvent(int project_id);
		/// <summary>
		/// Icon here is System.Drawing.Icon, so the dictionary holds GDI icons rather than WPF
		/// image sources.
		/// </summary>
		void InitializeTaskbarNotificationArea(Dictionary<NotificationType, Icon> icons);
		void InitializeControlConstructor(IControlConstructor control_constructor);

		event System.EventHandler<CommonEventArgs<MainPageName, int>> OnMainMenuNotification;
	}
}
