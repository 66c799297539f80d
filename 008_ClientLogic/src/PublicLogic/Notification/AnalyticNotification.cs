/*
 * Handles analytic-page notifications. New and read calls pass the analytic id, the Analytic main
 * page, the Analytic notification type and this class's own event into the shared NotificationBase
 * logic. A separate unread-warning counter is raised and lowered directly by callers.
 */
using ClientLogic.AbstractClasses;
using ClientExtensions.Contracts.Logic.Navigation;
using ClientExtensions.Contracts.Logic.Notification;
using ClientExtensions.Types;
using Extensions.CommonTypes.GeneralType;
using Extensions.Enums.FrontEnd;
using System;

namespace ClientLogic.PublicLogic.Notification {
	public sealed class AnalyticNotification : NotificationBase, IAnalyticNotification {

		public event EventHandler<CommonEventArgs<int>> OnNewAnalyticNotification;
		public event EventHandler<CommonEventArgs<int>> OnReadAnalyticNotification;

		private volatile int not_read_warning_count;
		public int NotReadWarningCount {
			get => not_read_warning_count;
			private set {
				// Assigning the current value returns early, so adding or subtracting zero leaves
				// the field untouched.
				if(not_read_warning_count == value) return;
				not_read_warning_count = value;
			}
		}

		public AnalyticNotification(NotificationLogic notification_logic)
			: base(notification_logic) {
		}

		public void NewAnalyticNotification(int analytic_id) {
			NewNotification(analytic_id, MainPageName.Analytic, NotificationType.Analytic, OnNewAnalyticNotification);
		}
		public void ReadAnalyticNotification(int analytic_id) {
			ReadNotification(analytic_id, MainPageName.Analytic, NotificationType.Analytic, OnReadAnalyticNotification);
		}
		/// <summary>
		/// No bounds are applied: from 2, IncrementWarningCount(3) gives 5, and
		/// DecrementWarningCount(1) then gives 4.
		/// </summary>
		public void IncrementWarningCount(int count) => NotReadWarningCount += count;
		public void DecrementWarningCount(int count) => NotReadWarningCount -= count;
	}
}
