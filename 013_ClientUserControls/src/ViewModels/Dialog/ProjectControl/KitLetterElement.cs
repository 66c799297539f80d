/*
 * Represents one letter in a checkable list. It keeps the letter, a direction label, a short
 * plain-text preview of the body and whether a detail window is open. The preview is loaded after
 * construction without being awaited. OpenLetterCommand opens a window built on
 * ElementShowLetterContentViewModel for this letter and watches that window's OnShutdown event to
 * reset IsOpened.
 */
using ClientCommand;
using ClientExtensions.Contracts.ExternalWindow;
using ClientExtensions.Contracts.Logic;
using ClientExtensions.Helpers;
using ClientLogic;
using ClientUserControls.Views.Dialog.ProjectControl;
using ClientWebConverter;
using CoreLogicC;
using Extensions;
using Extensions.CommonTypes.LetterType;
using Extensions.Interfaces.Logic.MainServer;
using Prism.Mvvm;
using System;
using System.Threading.Tasks;
using System.Windows.Documents;

namespace ClientUserControls.ViewModels.Dialog.ProjectControl
{
	public class KitLetterElement : BindableBase
	{
		private CommonLetter mail;
		private bool is_checked;
		private bool is_visible;
		private string body;
		private readonly IExternalWindowLogic external_window_logic;
		private string direction_name;
		private bool is_opened;

		public CommonLetter Mail
		{
			get => mail;
			set
			{
				mail = value;
				RaisePropertyChanged(nameof(Mail));
			}
		}
		public bool IsChecked
		{
			get => is_checked;
			set
			{
				is_checked = value;
				RaisePropertyChanged(nameof(IsChecked));
			}
		}
		public bool IsVisible
		{
			get => is_visible;
			set
			{
				is_visible = value;
				RaisePropertyChanged(nameof(IsVisible));
			}
		}
		public string Body
		{
			get => body;
			set
			{
				// Every assigned value goes through TruncateRight(7500, "...") before it is stored
				// and announced.
				body = value.TruncateRight(7500,"...");
				RaisePropertyChanged(nameof(Body));
			}
		}
		public string DirectionName
		{
			get => direction_name;
			set
			{
				direction_name = value;
				RaisePropertyChanged(nameof(DirectionName));
			}
		}
		public bool IsOpened
		{
			get => is_opened;
			set
			{
				is_opened = value;
				RaisePropertyChanged(nameof(IsOpened));
			}
		}
		public SyncCommand OpenLetterCommand { get; }
		public KitLetterElement(CommonLetter letter, bool is_checked)
		{
			IsOpened = false;
			external_window_logic = LANROTOExternalWindow.Instace.GetNewLogic(1);
			IsVisible = true;
			Mail = letter;
			// Only LDirection.Incoming gets the incoming label; every other direction is shown as
			// outgoing.
			DirectionName = Mail.Direction == CommonLetter.LDirection.Incoming ? "Входящее" : "Исходящее";
			IsChecked = is_checked;
			GetLetterBodyAsync().ForgetSafely();
			OpenLetterCommand = new SyncCommand(() =>
			{
				// Each execution creates a new window through the logic obtained in the
				// constructor, passing Mail. The handler is attached after Open, so closing the
				// window clears IsOpened.
				IExternalWindow window = external_window_logic.CreateExternalWindow<ElementShowLetterContentView, ElementShowLetterContentViewModel>(Mail);
				window.Open();
				IsOpened = true;
				window.OnShutdown += External_window_OnShutdown;
			});
		}

		private void External_window_OnShutdown(object sender, Guid e)
		{
			// The handler detaches itself from the closing window so that window no longer
			// references this element, then clears IsOpened.
			if (sender is IExternalWindow window)
			{
				window.OnShutdown -= External_window_OnShutdown;
			}
			IsOpened = false;
		}

		private async Task GetLetterBodyAsync()
		{
			ILettersLogic letter_logic = CoreLogicFactory.Instance.LettersLogic;
			// The HTML body is converted to XAML and parsed into a FlowDocument. It is then
			// reduced to plain text with trailing newlines trimmed, and TruncateRight(50, "...")
			// shortens it into a preview.
			string body = (await letter_logic.GetBodyLetterByIdAsync(Mail.Id)).ConvertHtmlToXaml(true);
			FlowDocument doc = body.FormatedStringToFlowDocument();
			Body = new TextRange(doc.ContentStart, doc.ContentEnd).Text.TrimEndNewLine().TruncateRight(50,"...");
		}
	}
}
