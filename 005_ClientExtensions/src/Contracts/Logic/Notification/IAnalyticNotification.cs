/*
 * Tracks analytic notifications by id, with one event for new notifications and one for read ones.
 * It also keeps a count of unread warnings, which callers raise or lower by a given amount.
 */
using System;
using Extensions.CommonTypes.GeneralType;

namespace ClientExtensions.Contracts.Logic.Notification
{
	public interface IAnalyticNotification
	{
		int NotReadWarningCount { get; }

		void NewAnalyticNotification(int analytic_id);
		void ReadAnalyticNotification(int analytic_id);
		void IncrementWarningCount(int count);
		void DecrementWarningCount(int count);

		event EventHandler<CommonEventArgs<int>> OnNewAnalyticNotification;
		event EventHandler<CommonEventArgs<int>> OnReadAnalyticNotification;
	}
}
