/*
 * View model for a dialog that asks the user to enter or edit text. Its options arrive as dialog
 * parameters in InitializeContent. Every write to InputText, whether from binding, from Paste or
 * from initialization, passes through ReplaceForbiddenSymbols. Accepting checks the text again
 * and, if it passes, closes with "Boolean1" true and the text in "String1"; cancelling returns the
 * same keys with false.
 */
using ClientCommand;
using ClientDialogControl.Extentions;
using ClientExtensions.Helpers.MessageConverter;
using ClientExtensions.Types;
using Prism.Services.Dialogs;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;

namespace ClientDialogControl.ViewModels
{
	public sealed class DialogInputEditTextViewModel : PrismDialogBase
	{
		#region [ P u b l i c   p r o p e r t i e s ]

		public string Message
		{
			get => message;
			set => SetProperty(ref message, value);
		}


		public string AcceptButtonName
		{
			get => accept_button_name;
			set => SetProperty(ref accept_button_name, value);
		}

		public string CancelButtonName
		{
			get => cancel_button_name;
			set => SetProperty(ref cancel_button_name, value);
		}

		public string InputText
		{
			get => input_text;
			// The filtered value is what gets stored: with ForbiddenSymbols "#", " a#b" becomes
			// "ab". The value must not be null, because the filter reads its Length.
			set => SetProperty(ref input_text, ReplaceForbiddenSymbols(value));
		}

		public bool AllowEmptyText
		{
			get => allow_empty_text;
			set => SetProperty(ref allow_empty_text, value);
		}

		public int TextAmount
		{
			get => text_amount;
			set => SetProperty(ref text_amount, value);
		}

		public TextSelectionType SelectionType
		{
			get => selection_type;
			set => SetProperty(ref selection_type, value);
		}

		public string ErrorMessage
		{
			get => error_message;
			set => SetProperty(ref error_message, value);
		}

		public string ForbiddenSymbols
		{
			get => forbidden_symbols;
			set => SetProperty(ref forbidden_symbols, value);
		}

		public bool AllowMultiline
		{
			get => allow_multiline;
			set => SetProperty(ref allow_multiline, value);
		}

		public bool ShowHeader
		{
			get => show_header;
			set => SetProperty(ref show_header, value);
		}

		public SyncCommand<TextBox> PasteCommand { get; }
		#endregion

		#region [ P r i v a t e   F i e l d s ]

		private string message;
		private string accept_button_name;
		private string cancel_button_name;
		private string input_text;
		private bool allow_empty_text;
		private int text_amount;
		private string forbidden_symbols;
		private bool allow_multiline;
		private bool show_header;

		private TextSelectionType selection_type;

		private string error_message;


		#endregion

		#region [ C o n s t r u c t o r ]

		public DialogInputEditTextViewModel()
		{
			InputText = String.Empty;
			this.DesiredSizePercentage = new Tuple<Double, Double>(30, 20);

			// CanAccept always returns true, so the accept command is always enabled; empty or
			// forbidden text is rejected inside AcceptAsync instead.
			AcceptAsyncCommand = new AsyncCommand(_ => AcceptAsync(), e => CanAccept());
			CancelAsyncCommand = new AsyncCommand(_ => CancelAsync(), null);
			PasteCommand = new SyncCommand<TextBox>(this.Paste);
		}


		/// <summary>
		/// Inserts the cleaned clipboard text at the caret without replacing any selection in the
		/// box. The result goes through the InputText setter, so forbidden symbols are still
		/// removed.
		/// </summary>
		private void Paste(TextBox text_box)
		{
			if (Clipboard.ContainsText())
			{
				var value = Clipboard.GetText();

				int selectionIndex = text_box.CaretIndex;

				var cleanedString = MessageConverter.CleanStringToUserSyntaxString(value, false, true, null);
				InputText = InputText.Insert(selectionIndex, cleanedString);

			}
		}
		#endregion

		#region [ P r i v a t e   M e t h o d s ]

		/// <summary>
		/// Has no await, so it runs synchronously; the current text is returned even on cancel.
		/// </summary>
		private async Task CancelAsync()
		{
			DialogParameters dialog_parameters = new DialogParameters();
			dialog_parameters.Add("Boolean1", false);
			dialog_parameters.Add("String1", InputText);
			this.Cancel(dialog_parameters);
		}

		private async Task AcceptAsync()
		{
			// Whitespace-only text counts as empty here; the error message is set and the dialog
			// stays open.
			if(string.IsNullOrWhiteSpace(InputText) && !AllowEmptyText)
			{
				ErrorMessage = "Заполните поле";
				return;
			}


			// Each character of ForbiddenSymbols is tested on its own, not the string as a whole.
			if (!String.IsNullOrEmpty(ForbiddenSymbols) && ForbiddenSymbols.Any(s => InputText.Contains(s)))
			{
				ErrorMessage = $"Удалите запрещенные символы {ForbiddenSymbols}";
				return;
			}
			DialogParameters dialog_parameters = new DialogParameters();
			dialog_parameters.Add("Boolean1", true);
			dialog_parameters.Add("String1", InputText);
			this.Accept(dialog_parameters);
		}

		protected override bool CanAccept()
		{
			return true;
		}

		protected override void InitializeContent()
		{
			Message = Parameters.GetValue<string>("Message");
			AcceptButtonName = Parameters.GetValue<string>("AcceptButton");
			CancelButtonName = Parameters.GetValue<string>("CancelButton");
			// InputText is set before ForbiddenSymbols, so here the setter only drops a leading
			// space. Forbidden characters in the incoming text stay until edited and are caught by
			// AcceptAsync. The ?? keeps null out of the setter.
			InputText = Parameters.GetValue<string>("InputText") ?? String.Empty;

			SelectionType = Parameters.GetValue<TextSelectionType>("TextSelectionType");

			ForbiddenSymbols = Parameters.GetValue<string>("ForbiddenSymbols");
			TextAmount = Parameters.GetValue<int>("TextAmount");

			AllowEmptyText = Parameters.GetValue<bool>("AllowEmptyText");
			AllowMultiline = Parameters.GetValue<bool>("AllowMultiline");

			ShowHeader = Parameters.GetValue<bool>("ShowTitle");

		}

		/// <summary>
		/// Only the first character is dropped when it is a space, so "  ab" becomes " ab"; then
		/// every occurrence of each character in ForbiddenSymbols is removed.
		/// </summary>
		private String ReplaceForbiddenSymbols(String text)
		{
			string replaced_text = text;

			if(text.Length > 0)
			{
				if(text[0] == ' ')
				{
					replaced_text = text.Remove(0, 1);
				}
			}

			if (String.IsNullOrEmpty(ForbiddenSymbols))
			{
				return replaced_text;
			}

			foreach(var symbol in ForbiddenSymbols)
			{
				replaced_text = replaced_text.Replace(symbol.ToString(), "");
			}

			return replaced_text;
		}
		#endregion
	}
}
