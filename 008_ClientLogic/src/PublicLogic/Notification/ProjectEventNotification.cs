/*
 * Handles project notifications keyed by project id, using the Project main page and type with
 * NotificationBase. Besides new and read events, it reports removal from a project through the
 * base's clear-push path with its own event. It also answers whether a project still has events.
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
	public sealed class ProjectEventNotification : NotificationBase, IProjectEventNotification {

		public event EventHandler<CommonEventArgs<int>> OnNewProjectEventNotification;
		public event EventHandler<CommonEventArgs<int>> OnReadProjectEventNotification;
		public event EventHandler<CommonEventArgs<int>> OnRemovedFromProjectEventNotification;

		public ProjectEventNotification(NotificationLogic notification_logic)
			: base(notification_logic) {
		}

		public void NewProjectEvent(int project_id) {
			NewNotification(project_id, MainPageName.Project, NotificationType.Project, OnNewProjectEventNotification);
		}

		public void NewProjectEvent(int project_id, PushCommonMessage push_common_message)
			=> NewNotification(project_id, MainPageName.Project, NotificationType.Project, OnNewProjectEventNotification, push_common_message);

		/// <summary>
		/// Uses NewClearPushNotification rather than NewNotification, and raises
		/// OnRemovedFromProjectEventNotification instead of the new-event one.
		/// </summary>
		public void RemovedFromProjectEvent(int project_id, PushCommonMessage push_common_message)
			=> NewClearPushNotification(project_id, MainPageName.Project, NotificationType.Project, OnRemovedFromProjectEventNotification, push_common_message);
		public void ReadProjectEvent(int project_id) {
			ReadNotification(project_id, MainPageName.Project, NotificationType.Project, OnReadProjectEventNotification);
		}

		/// <summary>
		/// Answers from the base's HasEvents for the id; unlike the other calls, no page or type is
		/// given.
		/// </summary>
		public bool HasProjectEvents(int project_id)
			=> HasEvents(project_id);
	}
}
