using System.Windows;
using System.Windows.Controls;

namespace ClientExtensions.Helpers.TextBoxHelper
{
	public static class TextBoxExtensions
	{
		/// <summary>
		/// Puts the caret at the character boundary nearest to the point, given relative to the
		/// text box; a point past the text puts it at the end.
		/// </summary>
		public static void SetCaretUnderCursorPositionClick(this TextBox text_box, Point point)
		{
			if (text_box == null) return;
			var index = text_box.GetCharacterIndexFromPoint(point, true);
			if (index < 0)
			{
				text_box.CaretIndex = text_box.Text?.Length ?? 0;
				return;
			}
			var char_rect = text_box.GetRectFromCharacterIndex(index);
			var next_rect = text_box.GetRectFromCharacterIndex(index, true);
			// Past the middle of the character the caret goes after it.
			if (point.X > (char_rect.Left + next_rect.Right) / 2)
				index++;
			text_box.CaretIndex = System.Math.Min(index, text_box.Text?.Length ?? 0);
		}
	}
}
