/*
 * Tracks events per project id: new ones, with or without a push message, removal from a project,
 * which always takes a push message, and reads. Each of these has its own event. HasProjectEvents
 * answers whether a project currently has any events.
 */
using System;
using ClientExtensions.Models;
using Extensions.CommonTypes.GeneralType;

namespace ClientExtensions.Contracts.Logic.Notification
{
	public interface IProjectEventNotification
	{
		void NewProjectEvent(int project_id);
		void NewProjectEvent(int project_id, PushCommonMessage push_common_message);
		void RemovedFromProjectEvent(int project_id, PushCommonMessage push_common_message);
		void ReadProjectEvent(int project_id);
		bool HasProjectEvents(int project_id);

		event EventHandler<CommonEventArgs<int>> OnNewProjectEventNotification;
		event EventHandler<CommonEventArgs<int>> OnReadProjectEventNotification;
		event EventHandler<CommonEventArgs<int>> OnRemovedFromProjectEventNotification;
	}
}
