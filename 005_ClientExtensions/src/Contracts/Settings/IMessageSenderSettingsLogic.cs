/*
 * Message sender settings: quick answers, read as a whole array and written one index at a time, a
 * code editor flag and a navigate type.
 */
using Extensions.LocalSettingsModels;

namespace ClientExtensions.Contracts.Settings
{
	public interface IMessageSenderSettingsLogic
	{
		string[] GetQuickAnswers();
		void SetQuickAnswer(int index, string value);
		bool GetIsCodeMessageEditor();
		void SetIsCodeMessageEditor(bool is_code_message_editor);
		MessageSenderSettings.NavigateTypes GetNavigateType();
		void SetNavigateType(MessageSenderSettings.NavigateTypes type);
	}
}
