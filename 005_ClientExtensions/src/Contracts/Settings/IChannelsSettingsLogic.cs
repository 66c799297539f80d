/*
 * Channel settings kept locally. They cover message drafts per item id, saved and read
 * asynchronously, the channel list width, the user list width per channel, mutes with a duration
 * and start date, pinned ids, and the list filters.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Extensions.LocalSettingsModels;
using ChannelsSettingsV3 = Extensions.LocalSettingsModels.ChannelsSettingsV3;

namespace ClientExtensions.Contracts.Settings
{
	public interface IChannelsSettingsLogic
	{
		Task SaveMessageToDraftAsync(int id_item, string message);
		Task<string> GetMessageDraftAsync(int id_item);
		void RemoveMessageDraft(int id_item);
		/// <summary>
		/// Takes a set of item ids in one call, unlike the single-id draft methods above.
		/// </summary>
		void ClearMessageDraftsOnLoad(IEnumerable<int> id_items);

		void SaveChannelsListWidth(double width);
		double GetChannelsListWidth();

		void AddOrUpdateUsersListWidth(int id_channel, double width);
		double GetUsersListWidth(int id_channel);

		IDictionary<int, ChannelsSettingsV3.MuteChannelInfo> GetAllMutes();

		/// <summary>
		/// A mute stores both its length and its start date, so its end is start plus time.
		/// </summary>
		void AddOrUpdateMute(int id_channel, TimeSpan time, DateTime mute_start_date);
		void RemoveMute(int id_channel);

		IList<int> GetAllPins();

		void AddOrUpdatePin(int id);
		void RemovePin(int id);

		#region Filters
		void SaveFilters(
			List<string> search_options,
			List<int> gip_filters,
			List<string> creation_time_filters,
			List<string> status_change_time_filters,
			List<string> project_status_filters
		);

		/// <summary>
		/// The tuple has the same list types, in the same order, as SaveFilters' five parameters.
		/// </summary>
		Tuple<
			List<string>,
			List<int>,
			List<string>,
			List<string>,
			List<string>
		> LoadFilters();
		#endregion
	}
}
