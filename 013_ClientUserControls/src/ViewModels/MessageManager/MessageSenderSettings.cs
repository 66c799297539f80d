/*
 * Static access point for the message-sender settings logic and a bool redirection property. Both
 * are resolved once, when the type initializes, from shared singletons.
 */
using ClientExtensions;
using ClientExtensions.Contracts.Settings;
using Extensions.LocalSettingsModels;
using Prism.Ioc;

namespace ClientUserControls.ViewModels.MessageManager {
	internal static class MessageSenderSettings {
		private static readonly IMessageSenderSettingsLogic settings = ClientLogic.LANROTOSettings.Instance.MessageSenderSettingsLogic;
		/// <summary>
		/// The property is looked up under the key "IsCodeMessageEditor", taken from nameof.
		/// </summary>
		private static readonly RedirectionProperty<bool> is_code_message_editor = CompositionContainerContainer.Instance.Resolve<IRedirectionPropertyManager<bool>>().GetProperty(nameof(IsCodeMessageEditor));
		/// <summary>
		/// Хранилище настроек для сообщений.
		/// </summary>
		public static IMessageSenderSettingsLogic Settings { get => settings; }

		public static RedirectionProperty<bool> IsCodeMessageEditor { get => is_code_message_editor; }
	}
}
