/*
 * A WPF context menu for links in messages. It holds menu captions and two helpers that add
 * command-bound items. Static actions open the target in the application's own navigation, through
 * the shell or Explorer, or copy it to the clipboard as a file. After each navigation it records
 * the navigation type it used in the message-sender settings.
 */
using ClientCommand;
using ClientLogic;
using Extensions.LocalSettingsModels;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ClientUserControls.ViewModels.MessageManager {
	internal class HyperlinkContextMenu : ContextMenu {
		private const string OpenInTALDANEXItem = "Открыть в СДП";
		private const string OpenItem = "Открыть";
		private const string CopyItem = "Копировать";
		private const string CopyFolderItem = "Копировать папку";
		/// <summary>
		/// Builds an item whose SyncCommand runs the action with no command parameter.
		/// </summary>
		private void AddItem(string header, Action action) {
			this.Items.Add(new MenuItem() {
				Header = header,
				Command = new SyncCommand(action)
			});
		}
		/// <summary>
		/// The string given here becomes CommandParameter, so the AsyncCommand passes it to func
		/// when the item is clicked.
		/// </summary>
		private void AddItem(string header, Func<string, Task> func, string parameter) {
			this.Items.Add(new MenuItem() {
				Header = header,
				Command = new AsyncCommand<string>(func),
				CommandParameter = parameter
			});
		}
		private static void NavigateInTALDANEX(string arg) {
			LANROTONavigation.Instace.NavigationLogic.OpenTaldanexUrl(arg);
			// Records FileManager as the navigation type after the link is handed to the
			// application's navigation logic.
			MessageSenderSettings.Settings.SetNavigateType(Extensions.LocalSettingsModels.MessageSenderSettings.NavigateTypes.FileManager);
		}
		private static async Task NavigateAsync(string arg) {
			try {
				// Only absolute http/https addresses go to the shell; any other text is treated as a
				// local path and shown selected in Explorer.
				if(Uri.TryCreate(arg, UriKind.Absolute, out var uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)) {
					Process.Start(new ProcessStartInfo(arg));
				} else {
					// Quotes are stripped so the path stays inside one quoted /select argument.
					// For example, C:\a b\c.txt becomes /select, "C:\a b\c.txt".
					Process.Start(new ProcessStartInfo("explorer.exe", "/select, \"" + arg.Replace("\"", string.Empty) + "\""));
				}
			} catch {
				// Any launch failure is turned into an error dialog instead of propagating.
				await LANROTODialog.Instace.PrismDialogLogic.ShowInfoBlackDialog("Ссылка не действительна либо не удалось запустить связанное со ссылкой приложение, приложение не найдено или оно отсутствует в списке программ по умолчанию.", CancellationToken.None, "Ошибка перехода по ссылке", "Ок", true);
			}
			// Sits after the try/catch, so DefaultProgram is recorded even when the launch failed.
			MessageSenderSettings.Settings.SetNavigateType(Extensions.LocalSettingsModels.MessageSenderSettings.NavigateTypes.DefaultProgram);
		}
		private static void CopyFileToClipboard(string path) {
			var data_object = new DataObject();
			// Stores the path both as a one-element file list and as plain text, so a file-drop
			// target receives the file and a text target receives the path.
			data_object.SetData(DataFormats.FileDrop, new string[] { path });
			data_object.SetData(DataFormats.UnicodeText, path);
			Clipboard.SetDataObject(data_object);
		}
	}
}
