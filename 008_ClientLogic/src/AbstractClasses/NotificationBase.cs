using ClientExtensions.Models;
using ClientExtensions.Types;
using ClientLogic.PublicLogic.Notification;
using Extensions.Classes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using System;
using System.Collections.Generic;

namespace ClientLogic.AbstractClasses
{
    /// <summary>
    /// Base of the per-kind notifiers. sources holds the ids (chat partner, channel, project,
    /// mailbox) that have unread notifications; each id counts once in the main menu counter and
    /// in the tray icon status until it is read.
    /// </summary>
    public abstract class NotificationBase
    {
        protected readonly NotificationLogic notification_logic;

        protected readonly HashSet<int> sources = new HashSet<int>();

        protected NotificationBase(NotificationLogic notification_logic)
        {
            this.notification_logic = notification_logic ?? throw new ArgumentNullException(nameof(notification_logic));
        }

        /// <summary>
        /// A new id raises the event, adds one to the page's main menu counter and sets the tray
        /// status. The push, with the window flash, is shown only while the main window is not in
        /// view.
        /// </summary>
        protected void NewNotification(int id, MainPageName main_page_name, NotificationType notification_type,
            EventHandler<CommonEventArgs<int>> event_handler, PushCommonMessage push_common_message = null)
        {
            if (id < 0) throw new ArgumentOutOfRangeException($"{id} out of range");

            if (!sources.Contains(id))
            {
                event_handler?.Invoke(this, new CommonEventArgs<int>(id));
                int main_notification_counter = notification_logic.main_menu_notification.IncreaseCounter(main_page_name);
                notification_logic.SetMainMenuNotification(main_page_name, main_notification_counter);
                sources.Add(id);
            }

            notification_logic.taskbar_notification_area.AddStatus(notification_type, id);

            if (push_common_message != null && !LANROTOGeneral.Instace.MainWindowStateLogic.IsVisible)
            {
                FlashWindow.Flash(3);
                notification_logic.push_notification.Push(main_page_name, push_common_message);
            }
        }

        /// <summary>
        /// Shows the push and raises the event without recording the id, so no counter or tray
        /// status is left to read.
        /// </summary>
        protected void NewClearPushNotification(int id, MainPageName main_page_name, NotificationType notification_type,
            EventHandler<CommonEventArgs<int>> event_handler, PushCommonMessage push_common_message)
        {
            if (id < 0) throw new ArgumentOutOfRangeException($"{id} out of range");
            if (push_common_message is null) throw new ArgumentNullException(nameof(push_common_message));

            event_handler?.Invoke(this, new CommonEventArgs<int>(id));
            FlashWindow.Flash(3);
            notification_logic.push_notification.Push(main_page_name, push_common_message);
        }

        /// <summary>
        /// Undoes NewNotification for the id: counter down by one, tray status removed. The event
        /// is raised in any case.
        /// </summary>
        protected void ReadNotification(int id, MainPageName main_page_name, NotificationType notification_type,
            EventHandler<CommonEventArgs<int>> event_handler)
        {
            if (id < 0) throw new ArgumentOutOfRangeException($"{id} out of range");

            if (sources.Remove(id))
            {
                int main_notification_counter = notification_logic.main_menu_notification.DecreaseCounter(main_page_name);
                notification_logic.SetMainMenuNotification(main_page_name, main_notification_counter);
                notification_logic.taskbar_notification_area.RemoveStatus(notification_type, id);
            }

            event_handler?.Invoke(this, new CommonEventArgs<int>(id));
        }

        protected bool HasEvents(int id) => sources.Contains(id);
    }
}
