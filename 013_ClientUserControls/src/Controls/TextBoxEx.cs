using Extensions;
using System.Windows.Controls;

namespace ClientUserControls.Controls
{
    /// <summary>
    /// The text box the search fields and templates name (PART_TextBoxExSearch); TextBoxExBehavior
    /// attaches focus-on-show and Enter-runs-command to it. As the code editor of a message it takes
    /// pasted text and turns text typed in the wrong keyboard layout into the other one.
    /// </summary>
    public class TextBoxEx : TextBox
    {
        /// <summary>
        /// Puts the text in place of the selection (at the caret when nothing is selected) and
        /// leaves the caret after it.
        /// </summary>
        public void Paste(string text)
        {
            if (string.IsNullOrEmpty(text)) return;

            int start = SelectionStart;
            SelectedText = text;
            Select(start + text.Length, 0);
        }

        /// <summary>
        /// Retypes the selection, or the whole text when nothing is selected, in the other keyboard
        /// layout (Latin and Cyrillic).
        /// </summary>
        public void ReverseTextMessage()
        {
            if (SelectionLength > 0)
            {
                int start = SelectionStart;
                string converted = SelectedText.KeymapConverter();
                SelectedText = converted;
                Select(start, converted.Length);
            }
            else if (!string.IsNullOrEmpty(Text))
            {
                Text = Text.KeymapConverter();
                CaretIndex = Text.Length;
            }
        }
    }
}
