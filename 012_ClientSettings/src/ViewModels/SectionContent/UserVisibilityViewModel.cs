/*
 * Edits whether the bot is shown in chat lists. The flag is loaded from freshly read local
 * settings and written back only by an explicit command.
 */
using ClientCommand;
using ClientSettings.CommonItems;
using System.Threading.Tasks;

namespace ClientSettings.ViewModels.SectionContent
{
	public class UserVisibilityViewModel : SettingsContentBase
	{
		bool bot_visibility_in_chats;
		/// <summary>
		/// Показывать ли бота в списке чата и напоминаниях о непрочитанных сообщениях
		/// </summary>		
		public bool BotVisibilityInChats { get => bot_visibility_in_chats; set => SetProperty(ref bot_visibility_in_chats, value); }

		public SyncCommand ChangeBotVisibilityCommand { get; }

		public UserVisibilityViewModel()
		{
			ChangeBotVisibilityCommand = new SyncCommand(ChangeBotVisibility);
		}

		private void ChangeBotVisibility()
		{						
			// Compared with the stored value so an unchanged flag does not trigger a save.
			if (BotVisibilityInChats != Model.settings_panel_local_settings.BotVisibilityInChat)
			{
				Model.settings_panel_local_settings.BotVisibilityInChat = BotVisibilityInChats;

				Model.SaveSettings();
			}
		}

		void LoadUserVisibilitySettings()
		{
			// Re-reads the store first, since the shared model may hold an older settings object.
			Model.UpdateSettingsState();

			BotVisibilityInChats = Model.settings_panel_local_settings.BotVisibilityInChat;
		}

		internal override async Task InitializeAsync()
		{
			LoadUserVisibilitySettings();
		}
	}
}
