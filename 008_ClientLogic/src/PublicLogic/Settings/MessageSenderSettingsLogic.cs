/*
 * Stores message sender preferences in a MessageSenderSettings object from the shared local
 * settings store. These are twelve quick-answer slots, the code editor flag and the navigation
 * type. Each method loads the state, and setters change one field before saving the whole object.
 */
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Contracts.Settings;
using Extensions.LocalSettingsModels;

namespace ClientLogic.PublicLogic.Settings
{
	internal sealed class MessageSenderSettingsLogic : IMessageSenderSettingsLogic
	{
		private readonly ILocalSettingsLogic local_settings;


		internal MessageSenderSettingsLogic()
		{
			local_settings = LANROTOGeneral.Instace.LocalSettingsLogic;
		}


		private MessageSenderSettings GetState() => local_settings.GetState<MessageSenderSettings>(typeof(MessageSenderSettings));


		private void SaveState(MessageSenderSettings settings) => local_settings.SaveState(settings);


		public string[] GetQuickAnswers()
		{
			MessageSenderSettings settings = GetState();
			// With nothing stored, the caller gets a new array of twelve null slots that is not
			// saved.
			return settings.QuickAnswers ?? new string[12];
		}


		public void SetQuickAnswer(int index, string value)
		{
			MessageSenderSettings settings = GetState();
			settings.QuickAnswers ??= new string[12];

			// An index outside the array is ignored without an error, and the state is saved only
			// when the slot's value actually changes. For example, index 12 on a twelve-slot
			// array, or writing the same text again, saves nothing.
			if (index >= 0 && index < settings.QuickAnswers.Length && settings.QuickAnswers[index] != value)
			{
				settings.QuickAnswers[index] = value;
				SaveState(settings);
			}
		}


		public bool GetIsCodeMessageEditor()
		{
			MessageSenderSettings settings = GetState();
			return settings.IsCodeMessageEditor;
		}


		public void SetIsCodeMessageEditor(bool is_code_message_editor)
		{
			MessageSenderSettings settings = GetState();
			settings.IsCodeMessageEditor = is_code_message_editor;
			SaveState(settings);
		}


		public MessageSenderSettings.NavigateTypes GetNavigateType()
		{
			MessageSenderSettings settings = GetState();
			// The type is stored as an int and cast back. A stored number that matches no enum
			// member passes through the cast unchanged.
			return (MessageSenderSettings.NavigateTypes)settings.NavigateType;
		}


		public void SetNavigateType(MessageSenderSettings.NavigateTypes type)
		{
			MessageSenderSettings settings = GetState();
			settings.NavigateType = (int)type;
			SaveState(settings);
		}

	}

}
