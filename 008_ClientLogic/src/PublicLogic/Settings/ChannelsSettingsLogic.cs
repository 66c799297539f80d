/*
 * Keeps the channel view's local settings in a ChannelsSettingsV3 object. These cover per-item
 * message drafts, the channel list width, user list widths per channel, mutes, pins and filter
 * lists. Every method loads the state through GetState, repairs any null collection it uses with
 * an empty one, changes it and saves the whole object with SaveState. Drafts are turned into bytes
 * by CryptographicClass with the CurrentUser protection scope and stored as Base64 text, and
 * reading a draft reverses both steps. Only saving a draft is serialized by the instance's
 * semaphore.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Settings;
using ClientExtensions.Helpers.Collections;
using Extensions;
using Extensions.LocalSettingsModels;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ClientLogic.PublicLogic.Settings
{
	internal sealed class ChannelsSettingsLogic : IChannelsSettingsLogic, IMessageDraftSettings
	{
		#region Construction
		private readonly ILocalSettingsLogic local_settings;
		/// <summary>
		/// Has a count of one, so only one SaveMessageToDraftAsync call on this instance runs its
		/// load-change-save at a time.
		/// </summary>
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);


		internal ChannelsSettingsLogic()
		{
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
		}


		/// <summary>
		/// Over the given settings store rather than the session's.
		/// </summary>
		internal ChannelsSettingsLogic(ILocalSettingsLogic local_settings)
		{
			this.local_settings = local_settings;
		}


		private ChannelsSettingsV3 GetState() => local_settings.GetState<ChannelsSettingsV3>(typeof(ChannelsSettingsV3));


		private void SaveState(ChannelsSettingsV3 settings) => local_settings.SaveState(settings);
		#endregion


		#region Save and get state methods

		public async Task SaveMessageToDraftAsync(int id_item, string message)
		{
			// The load and the save are split by an await. Without the lock, two overlapping saves
			// could each load the same state, and the later save would drop the other's draft.
			await semaphore.WaitAsync();
			try
			{
				// These checks sit inside the try, so a rejected argument still releases the
				// semaphore in the finally block.
				if (message == null) throw new ArgumentNullException(nameof(message));
				if (id_item <= 0) throw new ArgumentOutOfRangeException(nameof(id_item));

				ChannelsSettingsV3 settings = GetState();
				settings.MessageDrafts ??= new System.Collections.Generic.Dictionary<int, string>();

				// Only trailing line breaks are removed, for example "hi\r\n\n" becomes "hi". An
				// empty string is accepted and stored.
				message = message.TrimEnd('\r', '\n');

				// The bytes are held as Base64 text because the draft dictionary maps item ids to
				// strings.
				byte[] message_bytes = await CryptographicClass.SecureSerializationAsync(message, CryptographicClass.ProtectionScope.CurrentUser);
				string bytes_as_string = Convert.ToBase64String(message_bytes);

				// Replaces any draft already stored for this item id, so each item keeps at most
				// one draft.
				GeneralClass.AddOrUpdate(settings.MessageDrafts, id_item, bytes_as_string);
				SaveState(settings);
			}
			finally
			{
				semaphore.Release();
			}
		}


		/// <summary>
		/// Reverses the save path by decoding the Base64 text and passing the bytes back through
		/// CryptographicClass. This call does not take the semaphore.
		/// </summary>
		public async Task<string> GetMessageDraftAsync(int id_item)
		{
			if (id_item <= 0) throw new ArgumentOutOfRangeException(nameof(id_item));

			ChannelsSettingsV3 settings = GetState();
			settings.MessageDrafts ??= new System.Collections.Generic.Dictionary<int, string>();

			if (settings.MessageDrafts.TryGetValue(id_item, out string crypt_message))
			{
				byte[] message_bytes = Convert.FromBase64String(crypt_message);
				string open_message = await CryptographicClass.SecureDeSerializationAsync<string>(message_bytes, CryptographicClass.ProtectionScope.CurrentUser);
				return open_message;
			}

			// An item with no stored draft yields an empty string, not null.
			return string.Empty;
		}


		public void RemoveMessageDraft(int id_item)
		{
			if (id_item <= 0) throw new ArgumentOutOfRangeException(nameof(id_item));

			ChannelsSettingsV3 settings = GetState();

			settings.MessageDrafts ??= new System.Collections.Generic.Dictionary<int, string>();
			settings.MessageDrafts.Remove(id_item);

			SaveState(settings);
		}


		public void ClearMessageDraftsOnLoad(System.Collections.Generic.IEnumerable<int> id_items)
		{
			if (id_items == null) throw new ArgumentNullException(nameof(id_items));

			ChannelsSettingsV3 settings = GetState();

			settings.MessageDrafts ??= new System.Collections.Generic.Dictionary<int, string>();
			// Passes the given ids and the draft dictionary to
			// CollectionsHelper.RemoveMissingValues, then saves the result.
			CollectionsHelper.RemoveMissingValues(id_items, settings.MessageDrafts);

			SaveState(settings);
		}


		public void SaveChannelsListWidth(double width)
		{
			if (width <= 0) throw new ArgumentOutOfRangeException(nameof(width));

			ChannelsSettingsV3 settings = GetState();

			// A positive width outside 100 to 600 is stored as 350. For example, 50 or 700 become
			// 350, while 100, 450 and 600 are kept as given.
			if (width > 600 || width < 100)
			{
				settings.ChannelsListWidth = 350;
			}
			else
			{
				settings.ChannelsListWidth = width;
			}

			SaveState(settings);
		}


		public double GetChannelsListWidth()
		{
			ChannelsSettingsV3 settings = GetState();

			// A stored width outside the range is corrected to 350 and saved back, so reading can
			// write to the store.
			if (settings.ChannelsListWidth > 600 || settings.ChannelsListWidth < 100)
			{
				settings.ChannelsListWidth = 350;
				SaveState(settings);
				return 350;
			}
			else
			{
				return settings.ChannelsListWidth;
			}
		}


		public void AddOrUpdateUsersListWidth(int id_channel, double width)
		{
			if (width <= 0) throw new ArgumentOutOfRangeException(nameof(width));
			if (id_channel <= 0) throw new ArgumentOutOfRangeException(nameof(id_channel));

			ChannelsSettingsV3 settings = GetState();
			settings.ChannelsUsersListWidthAndExpandedState ??= new System.Collections.Generic.Dictionary<int, ChannelsSettingsV3.ElementWidthAndExpandedState>();
			// Every call stores the expanded state as false along with the new width, replacing
			// any earlier entry for the channel.
			GeneralClass.AddOrUpdate(settings.ChannelsUsersListWidthAndExpandedState, id_channel, new ChannelsSettingsV3.ElementWidthAndExpandedState(width, false));
			SaveState(settings);
		}


		public double GetUsersListWidth(int id_channel)
		{
			if (id_channel <= 0) throw new ArgumentOutOfRangeException(nameof(id_channel));

			ChannelsSettingsV3 settings = GetState();
			settings.ChannelsUsersListWidthAndExpandedState ??= new System.Collections.Generic.Dictionary<int, ChannelsSettingsV3.ElementWidthAndExpandedState>();

			// A channel with no entry yields a width of 0.
			return settings.ChannelsUsersListWidthAndExpandedState.TryGetValue(id_channel, out var result) ? result.Width : 0;
		}


		/// <summary>
		/// Returns the dictionary held by the loaded settings object, with an empty one substituted
		/// if it was null.
		/// </summary>
		public System.Collections.Generic.IDictionary<int, ChannelsSettingsV3.MuteChannelInfo> GetAllMutes()
		{
			ChannelsSettingsV3 settings = GetState();
			settings.ChannelsMuteState ??= new System.Collections.Generic.Dictionary<int, ChannelsSettingsV3.MuteChannelInfo>();

			return settings.ChannelsMuteState;
		}


		/// <summary>
		/// The channel id is not validated here. Any earlier mute for the channel is replaced by
		/// the new duration and start date.
		/// </summary>
		public void AddOrUpdateMute(int id_channel, TimeSpan time, DateTime mute_start_date)
		{
			ChannelsSettingsV3 settings = GetState();
			settings.ChannelsMuteState ??= new System.Collections.Generic.Dictionary<int, ChannelsSettingsV3.MuteChannelInfo>();

			var mute_info = new ChannelsSettingsV3.MuteChannelInfo(time, mute_start_date);
			GeneralClass.AddOrUpdate(settings.ChannelsMuteState, id_channel, mute_info);

			SaveState(settings);
		}


		public void RemoveMute(int id_channel)
		{
			ChannelsSettingsV3 settings = GetState();
			settings.ChannelsMuteState ??= new System.Collections.Generic.Dictionary<int, ChannelsSettingsV3.MuteChannelInfo>();

			settings.ChannelsMuteState.Remove(id_channel);

			SaveState(settings);
		}


		public System.Collections.Generic.IList<int> GetAllPins()
		{
			ChannelsSettingsV3 settings = GetState();
			settings.PinnedItemsList ??= new System.Collections.Generic.List<int>();

			return settings.PinnedItemsList;
		}


		public void AddOrUpdatePin(int id)
		{
			ChannelsSettingsV3 settings = GetState();
			settings.PinnedItemsList ??= new System.Collections.Generic.List<int>();

			// Add appends without checking for an existing entry, so the same id can be listed
			// more than once.
			settings.PinnedItemsList.Add(id);

			SaveState(settings);
		}


		public void RemovePin(int id)
		{
			ChannelsSettingsV3 settings = GetState();
			settings.PinnedItemsList ??= new System.Collections.Generic.List<int>();

			// List.Remove drops only the first matching id and does nothing if the id is absent.
			settings.PinnedItemsList.Remove(id);

			SaveState(settings);
		}


		public void SaveFilters(System.Collections.Generic.List<string> search_options, System.Collections.Generic.List<int> gip_filters, System.Collections.Generic.List<string> creation_time_filters, System.Collections.Generic.List<string> status_change_time_filters, System.Collections.Generic.List<string> project_status_filters)
		{
			ChannelsSettingsV3 settings = GetState();
			settings.SearchOptionsFilters ??= new System.Collections.Generic.List<string>();
			settings.GipFilters ??= new System.Collections.Generic.List<int>();
			settings.CreationTimeFilters ??= new System.Collections.Generic.List<string>();
			settings.StatusLastChangeFilters ??= new System.Collections.Generic.List<string>();
			settings.ProjectStatusFilters ??= new System.Collections.Generic.List<string>();

			// Each list is stored as passed and replaces the previous list whole. A null argument
			// is stored as null.
			settings.SearchOptionsFilters = search_options;
			settings.GipFilters = gip_filters;
			settings.CreationTimeFilters = creation_time_filters;
			settings.StatusLastChangeFilters = status_change_time_filters;
			settings.ProjectStatusFilters = project_status_filters;

			SaveState(settings);
		}


		/// <summary>
		/// No list is replaced with an empty one here, so the tuple carries whatever the loaded
		/// settings hold, null included.
		/// </summary>
		public System.Tuple<System.Collections.Generic.List<string>, System.Collections.Generic.List<int>, System.Collections.Generic.List<string>, System.Collections.Generic.List<string>, System.Collections.Generic.List<string>> LoadFilters()
		{
			ChannelsSettingsV3 settings = GetState();
			return new System.Tuple<System.Collections.Generic.List<string>, System.Collections.Generic.List<int>, System.Collections.Generic.List<string>, System.Collections.Generic.List<string>, System.Collections.Generic.List<string>>(settings.SearchOptionsFilters, settings.GipFilters, settings.CreationTimeFilters, settings.StatusLastChangeFilters, settings.ProjectStatusFilters);
		}
		#endregion

	}

}
