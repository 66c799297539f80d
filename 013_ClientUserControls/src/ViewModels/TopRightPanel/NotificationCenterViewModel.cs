/*
 * Builds the notification center list from server system notifications and keeps it current
 * through three inputs: an initial load, a pushed event for each new notification, and a reload
 * every five seconds. All three inputs pass through ConvertSystemMessageToNotification, which
 * skips keys already in known_notifications and inserts the rest at the top.
 * SetHasUnreadedNotifications then recomputes the unread flag from each item's IsRead. Commands
 * let the view close one item, clear all, mark all read or reload by hand. A pushed notification
 * is also shown as a popup whose action shows the main window and navigates the top-right region
 * to this center.
 */
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes;
using Extensions.CommonTypes.GeneralType;
using Extensions.Interfaces.Logic;
using Extensions.Interfaces.Logic.MainServer;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Mvvm;
using Prism.Ioc;
using ClientCommand;
using ClientLogic;
using ClientUserControls.ViewModels.TopRightPanel.TopRightPanelItems;
using ClientExtensions.AbstractClasses;
using Prism.Regions;
using ClientExtensions.Types;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Models;

namespace ClientUserControls.ViewModels.TopRightPanel
{
    public sealed class NotificationCenterViewModel : DefaultBase
    {
        #region Public properties

        /// <summary>
        /// Turned on by OnNavigatedTo; the view can set it back to false.
        /// </summary>
        public bool ShowNotificationList
        {
            get => show_notification_list;
            set
            {
                if (show_notification_list == value)
                    return;

                show_notification_list = value;

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Only SetHasUnreadedNotifications writes this, after every change to the list or to read
        /// marks.
        /// </summary>
        public bool HasNewNotifications
        {
            get => has_new_notifications;
            private set
            {
                if (has_new_notifications == value)
                    return;

                has_new_notifications = value;

                RaisePropertyChanged();
            }
        }

        public ObservableCollection<NotificationCenterItemViewModel> Notifications { get; private set; }

        public SyncCommand<NotificationCenterItemViewModel> CloseNotificationCommand { get; private set; }

        public SyncCommand ClearNotificationListCommand { get; private set; }

        public SyncCommand ReadAllNotificationsCommand { get; private set; }

        public AsyncCommand GetNotificationsAsyncCommand { get; private set; }

        #endregion

        //=====================================================================

        private readonly IGeneralInfoLogic general_info_logic;

        /// <summary>
        /// Used both for list items and for the popup, chosen by TypeSn.
        /// </summary>
        private const string InformationTitle = "Информационное сообщение";
        private const string WarningTitle = "Внимание!";

        private readonly INotificationCenterNotification center_notification;
        private readonly IRegionManager region_manager;

        private bool show_notification_list;
        private bool has_new_notifications;

        /// <summary>
        /// Holds the key of every notification ever converted; nothing removes keys, so the set
        /// grows with each distinct notification received.
        /// </summary>
        private readonly HashSet<string> known_notifications = new HashSet<string>();

        //=====================================================================

        public NotificationCenterViewModel()
        {
            general_info_logic = CoreLogicFactory.Instance.GeneralInfoLogic;

            center_notification = LANROTONotification.Instace.NotificationCenterNotification;

            // Resolved from the current Prism container, so the container must be ready before
            // this view model is created.
            region_manager = ContainerLocator.Current.Resolve<IRegionManager>();

            Notifications = new ObservableCollection<NotificationCenterItemViewModel>();

            // The initial load, the timer reloads and pushed notifications all go through the same
            // key check, so an equal notice arriving by two paths is listed once.
            GeneralClass.ForgetSafely(GetSystemNotificationsAsync());

            general_info_logic.OnNewSystemNotification += OnNewSystemNotification;

            // Five-second interval; each tick starts another reload without waiting for the
            // previous one to finish.
            var time_event_logic = CoreLogicFactory.Instance.CreateTimeEvent(new TimeSpan(0, 0, 5));
            time_event_logic.OnTimeEvent += OnTimeEvent;

            GeneralClass.ForgetSafely(time_event_logic.StartAsync());

            CloseNotificationCommand = new SyncCommand<NotificationCenterItemViewModel>(item =>
            {
                // The Contains guard makes closing an item that is already gone do nothing.
                if (Notifications.Contains(item))
                {
                    Notifications.Remove(item);

                    SetHasUnreadedNotifications();
                }
            });

            // Clearing is only allowed while the list has items.
            ClearNotificationListCommand = new SyncCommand(() =>
            {
                Notifications.Clear();

                SetHasUnreadedNotifications();
            }, () => Notifications.Count > 0);

            ReadAllNotificationsCommand = new SyncCommand(() =>
            {
                foreach (var notification in Notifications)
                {
                    notification.IsRead = true;
                }
                // The flag is recomputed once, after every item is marked, so it ends up false.
                SetHasUnreadedNotifications();
            });

            GetNotificationsAsyncCommand = new AsyncCommand(async o =>
            {
                // The manual refresh runs the same reload.
                await GeneralClass.ExecuteWithDelay(GetSystemNotificationsAsync());
            });
        }

        //=====================================================================

        private void OnTimeEvent(object sender, EventArgs e)
        {
            GeneralClass.ForgetSafely(GetSystemNotificationsAsync());
        }

        private void OnNewSystemNotification(object sender, CommonEventArgs<CommonSystemNotification> e)
        {
            // The pushed item is added to the list first; if its key was seen already it is not
            // inserted again, but the popup below is still shown.
            ConvertSystemMessageToNotification(new CommonSystemNotification[] { e.UserObject });
            
            // Warning gets WarningTitle and every other type gets InformationTitle; the subtitle
            // is empty and the message text becomes the body.
            var message = new PushCommonMessage(1, e.UserObject.TypeSn == CommonSystemNotification.TypeSN.Warning ? WarningTitle : InformationTitle, string.Empty,
                     e.UserObject.Message, false);

            // The callback shows the main window and requests navigation of TopRightPanelRegion to
            // the notification center view.
            center_notification.NewNotificationInNotificationCenter(message,
            () =>
            {
                LANROTOGeneral.Instace.MainWindowStateLogic.Show();

                region_manager.RequestNavigate("TopRightPanelRegion", TopRightPanelElementName.NotificationCenter.ToString());
            },
            IconType.Notification);

            SetHasUnreadedNotifications();
        }

        private async Task GetSystemNotificationsAsync()
        {
            // CancellationToken.None means the request cannot be cancelled from here.
            var common_system_notifications = await general_info_logic.GetSystemNotificationsAsync(CancellationToken.None);

            // Each reload adds only notices not seen before, so local closes, clears and read
            // marks are kept.
            // An empty answer adds nothing and only recomputes the unread flag.
            if (common_system_notifications.Length != 0)
            {
                ConvertSystemMessageToNotification(common_system_notifications);
            }

            SetHasUnreadedNotifications();
        }

        private void ConvertSystemMessageToNotification(IEnumerable<CommonSystemNotification> system_notifications)
        {
            foreach (var system_notification in system_notifications)
            {
                // The key joins the type name, the UTC time in round-trip "o" format and the
                // message with "|". HashSet.Add returns false for a key already present, so two
                // notices that differ only in time both appear.
                if (!known_notifications.Add($"{system_notification.TypeSn}|{system_notification.UtcDateTime:o}|{system_notification.Message}"))
                    continue;

                // Only Warning gets the warning title and icon; Information, None and any other
                // value share the information title and check icon. Insert(0) puts the newest at
                // the top, so a batch [A, B] ends up listed as B, A above older items.
                switch (system_notification.TypeSn)
                {
                    case CommonSystemNotification.TypeSN.Information:
                        Notifications.Insert(0, new NotificationCenterItemViewModel(InformationTitle, system_notification.Message, IconType.Check, system_notification.UtcDateTime));
                        break;

                    case CommonSystemNotification.TypeSN.Warning:
                        Notifications.Insert(0, new NotificationCenterItemViewModel(WarningTitle, system_notification.Message, IconType.Warning, system_notification.UtcDateTime));
                        break;

                    case CommonSystemNotification.TypeSN.None:
                        Notifications.Insert(0, new NotificationCenterItemViewModel(InformationTitle, system_notification.Message, IconType.Check, system_notification.UtcDateTime));
                        break;

                    default:
                        Notifications.Insert(0, new NotificationCenterItemViewModel(InformationTitle, system_notification.Message, IconType.Check, system_notification.UtcDateTime));
                        break;
                }
            }
        }

        private void SetHasUnreadedNotifications()
        {
            // An empty list gives false.
            HasNewNotifications = Notifications.Any(n => !n.IsRead);
        }

        //=====================================================================

        public override void OnNavigatedTo(NavigationContext navigation_context)
        {
            // Navigation opens the list each time; the navigation context is not read.
            ShowNotificationList = true;
        }
    }
}
