/*
 * A rich text box that shows a markup string, held in Text, as a flow document and writes the
 * user's edits back into Text. Setting Text rebuilds the document through ParseSyntax. Edits go
 * through OnTextChanged, which sets lock_document_update so the write-back does not rebuild the
 * document, fills in missing pictures from the DataContext and recomputes IsDocumentEmpty. The
 * copy command is intercepted so the clipboard gets both plain text and the markup of the
 * selection. SelectionConverter produces both by walking the document tree.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using Extensions;
using System.Xml.Serialization;
using ClientExtensions.Contracts;
using ClientExtensions.Models;
using ClientLogic;
using ClientExtensions.Helpers.MessageConverter;
namespace ClientUserControls.Controls.MessageBoxes
{
	/// <summary>
	/// Holder for the markup of a copied selection, put on the clipboard next to the plain text by
	/// SelectionCopyToClipboard.
	/// </summary>
	[Serializable]
	public class ClipboardTALDANEXSyntaxObject
	{
		public string TALDANEXSyntaxString;

		public ClipboardTALDANEXSyntaxObject()
		{
		}

		public ClipboardTALDANEXSyntaxObject(string syntax_string)
		{
			TALDANEXSyntaxString = syntax_string;
		}
	}

	public class MessageViewerBox : RichTextBox
	{
		/// <summary>
		/// Starts as true and is recomputed after every text change in OnTextChanged.
		/// </summary>
		public static readonly DependencyProperty IsDocumentEmptyProperty = DependencyProperty.Register(nameof(IsDocumentEmpty), typeof(bool), typeof(MessageViewerBox), new PropertyMetadata(true));

		/// <summary>
		/// Binds two-way by default and pushes to its source only on lost focus; a change runs
		/// TextPropertyChanged.
		/// </summary>
		public static readonly DependencyProperty TextProperty = DependencyProperty.RegisterAttached(
			"Text",
			typeof(string),
			typeof(MessageViewerBox),
			new FrameworkPropertyMetadata()
			{
				BindsTwoWayByDefault = true,
				PropertyChangedCallback = new PropertyChangedCallback(TextPropertyChanged),
				DefaultUpdateSourceTrigger = UpdateSourceTrigger.LostFocus
			});

		public bool IsDocumentEmpty
		{
			get { return (bool) GetValue(IsDocumentEmptyProperty); }
			set { SetValue(IsDocumentEmptyProperty, value); }
		}

		public string Text
		{
			get { return (string) GetValue(TextProperty); }
			set { SetValue(TextProperty, value); }
		}

		// Lock Document Update.
		private bool lock_document_update = false;

		public MessageViewerBox()
		{
			// The preview handler sees each routed command before the box's own handling does.
			CommandManager.AddPreviewExecutedHandler(this, PreviewCommandExecuted);
		}

		private static void TextPropertyChanged(DependencyObject o, DependencyPropertyChangedEventArgs e)
		{
			var box = o as MessageViewerBox;
			// While OnTextChanged writes Text from the document, the flag is set, so the document
			// is not rebuilt from the string that was just derived from it.
			if (box != null && !box.lock_document_update)
			{
				box.Document = box.ParseSyntax(e.NewValue as string);
				// The whole document is replaced, so the caret is moved to its end.
				box.CaretPosition = box.Document.ContentEnd;
			}
		}

		/// <summary>
		/// Builds the document of the markup; pictures are looked up by id in the DataContext.
		/// </summary>
		protected FlowDocument ParseSyntax(string syntax)
		{
			// Without an IMessageImagesCollection DataContext, no picture lookup is passed to the
			// converter.
			return MessageConverter.TALDANEXSyntaxToFlowDocument(
				syntax,
				LANROTOGeneral.Instace.DriveLable,
				null,
				DataContext is IMessageImagesCollection images ? (Func<int, IModelImage>)images.GetImage : null);
		}

		protected virtual void TextChanging(TextChangedEventArgs e)
		{
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			// Lock Document Update.
			lock_document_update = true;
			Text = MessageConverter.FlowDocumentToTALDANEXSyntax(Document);
			TextChanging(e);
			if (this.DataContext is IMessageImagesCollection images)
			{
				// Only containers with no image or no image source get a picture, looked up by
				// their id; a null result leaves the container as it is.
				foreach (var inlineUiContainer in MessageConverter.GetVisuals(Document).OfType<MsgInlineUiContainer>().ToList())
				{
					if (!(inlineUiContainer.Child is System.Windows.Controls.Image image && image.Source != null))
					{
						var model_image = images.GetImage(inlineUiContainer.TryGetId());
						if (model_image != null)
						{
							inlineUiContainer.SetSource(model_image);
						}
					}
				}
			}
			// Unlock Document Update.
			lock_document_update = false;
			// Empty unless a UI container or a Run with text exists; a paragraph holding only an
			// empty Run counts as empty.
			IsDocumentEmpty = MessageConverter.GetVisuals(Document).OfType<FrameworkContentElement>().FirstOrDefault(o => o is InlineUIContainer || (o as Run)?.Text?.Length > 0) == null;
			base.OnTextChanged(e);
		}

		/// <summary>
		/// Copy is replaced by SelectionCopyToClipboard, and every command except the two scroll
		/// commands is marked handled, so the box's default handling never runs for them.
		/// </summary>
		public virtual void PreviewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
		{
			if (e.Command is RoutedUICommand command)
			{
				if (command == ApplicationCommands.Copy)
				{
					SelectionCopyToClipboard(Document, Selection);
				}
			}
			if (e.Command is RoutedCommand routedCommand && (routedCommand.Name == "ScrollToVerticalOffset" || routedCommand.Name == "ScrollToHorizontalOffset"))
			{
				// This prevents the "Exception has been thrown" -> ArgumentOutOfRangeException
			}
			else
			{
				e.Handled = true;
			}
		}

		public static void SelectionCopyToClipboard(FlowDocument document, TextRange selection = null)
		{
			var text = SelectionToString(document, selection);
			// A selection that is only whitespace leaves the clipboard unchanged.
			if (text != null && !string.IsNullOrWhiteSpace(text))
			{
				var syntax = new ClipboardTALDANEXSyntaxObject(SelectionToTALDANEXSyntax(document, selection));
				DataObject data = new DataObject();
				data.SetText(text);
				data.SetData(syntax);
				Clipboard.SetDataObject(data);
			}
		}

		public static string SelectionToString(FlowDocument document, TextRange selection = null)
		{
			return SelectionConverter(document, selection);
		}

		public static string SelectionToTALDANEXSyntax(FlowDocument document, TextRange selection = null)
		{
			return SelectionConverter(document, selection, true);
		}

		private static string SelectionConverter(FlowDocument document, TextRange selection, bool to_syntax_string = false)
		{
			if (document == null)
				return null;

			if (selection == null)
				selection = new TextRange(document.ContentStart, document.ContentEnd);

			// A collapsed selection yields null, and so does a missing document.
			if (selection.Start == selection.End)
				return null;

			var start_pointer = selection.Start;
			var end_pointer = selection.End;
			// Each end is moved inward to the nearest Run or InlineUIContainer; its text is the
			// part of that inline lying inside the selection from that end.
			var start_element = get_item(ref start_pointer, LogicalDirection.Forward, out var start_text);
			var end_element = get_item(ref end_pointer, LogicalDirection.Backward, out var end_text);

			// When both ends fall in one inline, the selection length is cut from both sides. For
			// example, with "hello world" selected from 3 to 7, the offset is 4: "lo world"
			// becomes "lo w", and "hello w" becomes "lo w".
			if (start_element == end_element)
			{
				// A selection within one picture or with no inline gives no text.
				if (start_element is MsgInlineUiContainer || start_element == null)
				{
					start_text = "";
				}
				else
				{
					var offset = start_pointer.GetOffsetToPosition(end_pointer);
					if (offset > start_text.Length || offset > end_text.Length)
						return null;

					start_text = start_text.Substring(0, offset);
					end_text = end_text.Substring(end_text.Length - offset);
				}
			}

			var found_start = false;
			var found_end = false;

			// The end element is tested first, so a selection inside one inline returns end_text
			// once. Inlines between the ends give their full text only if their end lies in the
			// selection, and anything else gives null, which join drops.
			string handle_item(Inline item)
			{
				if (!found_end && item == end_element)
				{
					found_end = true;
					return end_text;
				}
				else if (found_start && !found_end && selection.Contains(item.ContentEnd))
				{
					return get_item_text(item);
				}
				else if (!found_start && item == start_element)
				{
					found_start = true;
					return start_text;
				}

				return null;
			}

			// Blocks and table rows are joined with newlines, and cells with tabs. Inline content
			// is concatenated, and branches with no selected text come back as null.
			string handle_item_find(DependencyObject item)
			{
				switch (item)
				{
				case FlowDocument flowDocument:
					return join("\n", flowDocument.Blocks.Select(handle_item_find));
				case Paragraph paragraph:
					return join(default, paragraph.Inlines.Select(handle_item_find));
				case Run run:
					return handle_item(run);
				case Table table:
					return join("\n", table.RowGroups.SelectMany(rg => rg.Rows).Select(handle_item_find));
				case TableRow tableRow:
					return join("\t", tableRow.Cells.Select(handle_item_find));
				case TableCell tableCell:
					return join(default, tableCell.Blocks.Select(handle_item_find));
				case InlineUIContainer iuic:
					return handle_item(iuic);
				// In markup mode a link becomes its Code if any of its content is selected, and
				// otherwise an empty string.
				case MsgHyperlink to_process when to_syntax_string:
				{
					return join("", to_process.Inlines.Select(handle_item_find)).IsNullOrEmpty() ? "" : to_process.Code;
				}
				case Span span:
					return join(default, span.Inlines.Select(handle_item_find));
				default:
					return null;
				}
			}

			return handle_item_find(document);
		}

		private static string join(string sep, IEnumerable<string> col)
		{
			// Returns null rather than an empty string when nothing is left, so parents drop the
			// whole branch; a null separator joins with nothing.
			var items = col?.ToArray().Where(s => s != null);
			return items != null && items.Any() ? string.Join(sep, items) : null;
		}

		private static string get_item_text(Inline item)
		{
			switch (item)
			{
			case Run run:
				return run.Text;
			case MsgInlineUiContainer inlineUi:
				return inlineUi.Text ?? "";
			default:
				return null;
			}
		}

		private static Inline get_item(ref TextPointer pointer, LogicalDirection direction, out string text)
		{
			text = "";
			var item = get_item(ref pointer, direction);
			if (item != null)
			{
				// When the pointer sits directly in a paragraph or table, the inline's whole text
				// is used rather than the run text in one direction.
				if (pointer.Parent is TableRow || pointer.Parent is Table || pointer.Parent is Paragraph)
				{
					text = get_item_text(item);
				}
				else
				{
					switch (item)
					{
					case Run _:
						text = pointer.GetTextInRun(direction);
						break;
					case MsgInlineUiContainer inlineUi:
						text = inlineUi.Text ?? "";
						break;
					}
				}
				return item;
			}

			return null;
		}

		/// <summary>
		/// Steps through context positions until the pointer is inside a Run or InlineUIContainer.
		/// The pointer is updated by reference so the caller sees where it stopped, and null is
		/// returned if it runs off the document.
		/// </summary>
		private static Inline get_item(ref TextPointer pointer, LogicalDirection direction)
		{
			while (pointer != null)
			{
				if (pointer.Parent is Run || pointer.Parent is InlineUIContainer)
				{
					return pointer.Parent as Inline;
				}

				pointer = pointer.GetNextContextPosition(direction);
			}

			return null;
		}
	}
}
