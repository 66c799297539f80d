/*
 * Persists private-chat UI state in a PrivateSettingsV2 record from the local settings store:
 * encrypted message drafts, list width, pins and the set of open chats. Each write loads the
 * record, creates any null collection, changes it and saves it back, while reads load and return.
 * Only draft saving is serialized by the semaphore; the other methods run without it.
 * OnClosePrivate combines three removals for one id.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Settings;
using Extensions;
using Extensions.LocalSettingsModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ClientLogic.PublicLogic.Settings {
	internal sealed class PrivatesSettingsLogic : IPrivatesSettingsLogic, IMessageDraftSettings {
		private readonly ILocalSettingsLogic local_settings;
		/// <summary>
		/// A count of one lets only one SaveMessageToDraftAsync run its load-encrypt-save at a
		/// time, so two overlapping draft saves cannot both load the same record and lose one
		/// draft.
		/// </summary>
		private readonly SemaphoreSlim semaphore = new SemaphoreSlim(1);

		public PrivatesSettingsLogic() {
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
		}
		/// <summary>
		/// Over the given settings store rather than the session's.
		/// </summary>
		internal PrivatesSettingsLogic(ILocalSettingsLogic local_settings) {
			this.local_settings = local_settings;
		}
		private PrivateSettingsV2 GetState() => local_settings.GetState<PrivateSettingsV2>(typeof(PrivateSettingsV2));
		private void SaveState(PrivateSettingsV2 settings) => local_settings.SaveState(settings);
		public async Task SaveMessageToDraftAsync(int id_item, string message) {
			await semaphore.WaitAsync();
			// The argument checks sit inside the try so the semaphore is still released when they
			// throw.
			try {
				if(message is null) throw new ArgumentNullException(nameof(message));

				if(id_item <= 0) throw new ArgumentOutOfRangeException(nameof(id_item));

				var settings = GetState();
				if(settings.MessageDrafts is null) settings.MessageDrafts = new Dictionary<int, string>();
				// Only trailing CR and LF characters are dropped. For example, hi followed by two
				// CR LF pairs is stored as hi, while leading breaks and trailing spaces remain.
				message = message.TrimEnd('\r', '\n');
				// The text is protected for the current user and kept as Base64 so it fits the
				// string dictionary; GetMessageDraftAsync reverses both steps.
				byte[] message_bytes = await CryptographicClass.SecureSerializationAsync(message, CryptographicClass.ProtectionScope.CurrentUser);
				string bytes_as_string = Convert.ToBase64String(message_bytes);
				settings.MessageDrafts.AddOrUpdate(id_item, bytes_as_string);
				SaveState(settings);
			}
			finally {
				semaphore.Release();
			}
		}
		public async Task<string> GetMessageDraftAsync(int id_item) {
			if(id_item <= 0) throw new ArgumentOutOfRangeException(nameof(id_item));

			var settings = GetState();
			// The dictionary created here is not saved. A missing draft yields string.Empty rather
			// than null.
			if(settings.MessageDrafts is null) settings.MessageDrafts = new Dictionary<int, string>();
			if(settings.MessageDrafts.TryGetValue(id_item, out var crypt_message)) {
				byte[] message_bytes = Convert.FromBase64String(crypt_message);
				string open_message = await CryptographicClass.SecureDeSerializationAsync<string>(message_bytes, CryptographicClass.ProtectionScope.CurrentUser);
				return open_message;
			}
			else return string.Empty;
		}
		public void RemoveMessageDraft(int id_item) {
			if(id_item <= 0) throw new ArgumentOutOfRangeException(nameof(id_item));

			var settings = GetState();
			if(settings.MessageDrafts is null) settings.MessageDrafts = new Dictionary<int, string>();
			settings.MessageDrafts.Remove(id_item);
			SaveState(settings);
		}
		public void SavePrivatesListWidth(double width) {
			if(width <= 0d) throw new ArgumentOutOfRangeException(nameof(width));
			var settings = GetState();
			// Values outside 100 to 600 are replaced by 350 rather than rejected: 650 saves 350,
			// while 250 saves 250.
			if(width > 600d || width < 100d) {
				settings.PrivatesListWidth = 350d;
			}
			else {
				settings.PrivatesListWidth = width;
			}
			SaveState(settings);
		}
		public double GetPrivatesListWidth() {
			var settings = GetState();
			// A stored value outside 100 to 600 is reset to 350 and written back before it is
			// returned.
			if(settings.PrivatesListWidth > 600d || settings.PrivatesListWidth < 100d) {
				settings.PrivatesListWidth = 350d;
				SaveState(settings);
				return 350d;
			}
			else {
				return settings.PrivatesListWidth;
			}
		}
		public IDictionary<int, DateTime> GetAllPins() {
			var settings = GetState();
			if(settings.SavedPins is null) settings.SavedPins = new Dictionary<int, DateTime>();
			return settings.SavedPins;
		}
		public void SavePin(int id) {
			var settings = GetState();
			if(settings.SavedPins is null) settings.SavedPins = new Dictionary<int, DateTime>();
			// The pin time is taken from DateTime.Now, which is local time.
			settings.SavedPins.Add(id, DateTime.Now);
			SaveState(settings);
		}
		public void RemovePin(int id) {
			var settings = GetState();
			if(settings.SavedPins is null) settings.SavedPins = new Dictionary<int, DateTime>();
			settings.SavedPins.Remove(id);
			SaveState(settings);
		}
		public void SaveOpenedPrivate(int id_user) {
			var settings = GetState();
			if(settings.OpenedPrivates is null) settings.OpenedPrivates = new HashSet<int>();
			settings.OpenedPrivates.Add(id_user);
			SaveState(settings);
		}
		public void RemoveOpenedPrivate(int id_user) {
			var settings = GetState();
			if(settings.OpenedPrivates is null) settings.OpenedPrivates = new HashSet<int>();
			settings.OpenedPrivates.Remove(id_user);
			SaveState(settings);
		}
		public int[] GetOpenedPrivates() {
			var settings = GetState();
			if(settings.OpenedPrivates is null) settings.OpenedPrivates = new HashSet<int>();
			return settings.OpenedPrivates.ToArray();
		}
		/// <summary>
		/// Each removal loads and saves separately, so for an id of 0 or less the first two
		/// removals are saved before RemoveMessageDraft throws.
		/// </summary>
		public void OnClosePrivate(int id) {
			RemoveOpenedPrivate(id);
			RemovePin(id);
			RemoveMessageDraft(id);
		}
	}
}
