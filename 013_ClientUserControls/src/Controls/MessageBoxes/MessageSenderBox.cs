using ClientExtensions.Helpers.MessageConverter;
using Extensions;
using System.Linq;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Input;

namespace ClientUserControls.Controls.MessageBoxes
{
    /// <summary>
    /// The formatted editor of a message: a MessageViewerBox that can be edited, where pictures and
    /// quotes are put as elements of the document and copied or pasted text keeps its markup.
    /// </summary>
    public class MessageSenderBox : MessageViewerBox
    {
        /// <summary>
        /// Unlike the viewer, editing commands are let through; copy keeps the markup and paste takes
        /// the markup back when the clipboard has it.
        /// </summary>
        public override void PreviewCommandExecuted(object sender, ExecutedRoutedEventArgs e)
        {
            if (e.Command == ApplicationCommands.Copy)
            {
                SelectionCopyToClipboard(Document, Selection);
                e.Handled = true;
            }
            else if (e.Command == ApplicationCommands.Paste && Clipboard.GetData(typeof(ClipboardTALDANEXSyntaxObject).FullName) is ClipboardTALDANEXSyntaxObject syntax)
            {
                InsertSyntax(syntax.TALDANEXSyntaxString);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Puts plain text in place of the selection and leaves the caret after it.
        /// </summary>
        public void InsertText(string text)
        {
            if (string.IsNullOrEmpty(text)) return;

            Selection.Text = text;
            CaretPosition = Selection.End;
            Selection.Select(CaretPosition, CaretPosition);
        }

        /// <summary>
        /// Builds the element T (a picture, a quote) from its markup and puts it at the caret; markup
        /// that gives no such element goes in as text.
        /// </summary>
        public void InsertObject<T>(string syntax) where T : TextElement
        {
            FlowDocument parsed = ParseSyntax(syntax);
            T element = MessageConverter.GetVisuals(parsed).OfType<T>().FirstOrDefault();
            if (element is null)
            {
                InsertText(syntax);
                return;
            }

            switch (element)
            {
                case Inline inline:
                    ((Paragraph)inline.Parent).Inlines.Remove(inline);
                    if (!Selection.IsEmpty) Selection.Text = string.Empty;
                    var span = new Span(inline, CaretPosition.GetInsertionPosition(LogicalDirection.Forward));
                    CaretPosition = span.ElementEnd;
                    break;
                case Block block:
                    parsed.Blocks.Remove(block);
                    Block current = CaretPosition.Paragraph;
                    if (current != null && current.SiblingBlocks == Document.Blocks) Document.Blocks.InsertAfter(current, block);
                    else Document.Blocks.Add(block);
                    CaretPosition = block.ElementEnd;
                    break;
            }
        }

        /// <summary>
        /// Retypes the selection, or the whole text when nothing is selected, in the other keyboard
        /// layout (Latin and Cyrillic); the formatting of the text stays.
        /// </summary>
        public void ReverseTextMessage()
        {
            if (!Selection.IsEmpty)
            {
                Selection.Text = Selection.Text.KeymapConverter();
                return;
            }

            var whole = new TextRange(Document.ContentStart, Document.ContentEnd);
            bool is_latin = whole.Text.KeymapConverterCheckIsLatin();
            foreach (Run run in MessageConverter.GetVisuals(Document).OfType<Run>().ToList())
                run.Text = run.Text.KeymapConverter(is_latin);
        }

        /// <summary>
        /// The markup goes in place of the selection: the document is rebuilt from the markup before
        /// the selection, the pasted markup and the markup after it.
        /// </summary>
        private void InsertSyntax(string syntax)
        {
            string before = SelectionToTALDANEXSyntax(Document, new TextRange(Document.ContentStart, Selection.Start)) ?? string.Empty;
            string after = SelectionToTALDANEXSyntax(Document, new TextRange(Selection.End, Document.ContentEnd)) ?? string.Empty;
            Text = before + syntax + after;
        }
    }
}
