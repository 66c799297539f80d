namespace ClientExtensions.Types
{
	/// <summary>
	/// Event of the chat input that RichTextBoxBehavior passes to its command.
	/// </summary>
	public enum RichTextBoxBehaviorEventStateType
	{
		SendMessage,
		UpdateFlowDocument,
		PasteImageFromClipboard,
		SetReadMessages,
		SaveMessageToDraft,
		RemoveMessageDraft
	}
}
