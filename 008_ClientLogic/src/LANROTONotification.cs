/*
 * Lazily created singleton around one NotificationLogic created in the constructor. Each
 * notification property returns the matching member of that object, so all callers reach the same
 * underlying notification objects through this class.
 */
using ClientExtensions.Contracts.Logic.Notification;
using ClientLogic.PublicLogic.Notification;
using System;

namespace ClientLogic
{
    public sealed class LANROTONotification
    {
        private static readonly Lazy<LANROTONotification> instance = new Lazy<LANROTONotification>(() => new LANROTONotification());

        private readonly NotificationLogic notification_logic;

        public static LANROTONotification Instace => instance.Value;

        public INotificationLogic NotificationLogic => notification_logic;

        /// <summary>
        /// These are read through notification_logic on every access rather than copied into
        /// fields, so they reflect whatever NotificationLogic exposes at that moment.
        /// </summary>
        public IPrivateMessageNotification PrivateMessageNotification => notification_logic.PrivateMessageNotification;

        public IChannelMessageNotification ChannelMessageNotification => notification_logic.ChannelMessageNotification;

        public IProjectEventNotification ProjectEventNotification => notification_logic.ProjectEventNotification;

        public IMailboxNotification MailboxNotification => notification_logic.MailboxNotification;

        public IAnalyticNotification AnalyticNotification => notification_logic.AnalyticNotification;

        public INotificationCenterNotification NotificationCenterNotification => notification_logic.NotificationCenterNotification;

        public LANROTONotification()
        {
            notification_logic = new NotificationLogic();
        }
    }
}
