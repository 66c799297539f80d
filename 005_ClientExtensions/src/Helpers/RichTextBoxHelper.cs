/*
 * Tests whether a WPF RichTextBox holds no editable content.
 */
using System.Windows.Controls;
using System.Windows.Documents;

namespace ClientExtensions.Helpers
{
    public static class RichTextBoxHelper
    {
        public static bool IsRichTextBoxEmpty(this RichTextBox rtb)
        {
            //Empty TextBox
            if (rtb.Document.Blocks.Count == 0)
                return true;

            // An empty paragraph has a single caret position, so stepping inward from both ends
            // meets there and CompareTo gives 0.
            TextPointer start_document = rtb.Document.ContentStart.GetNextInsertionPosition(LogicalDirection.Forward);
            TextPointer full_text_end = rtb.Document.ContentEnd.GetNextInsertionPosition(LogicalDirection.Backward);

            return 0 == start_document.CompareTo(full_text_end);
        }
    }
}
