using System.Linq;
using System.Text.RegularExpressions;

namespace Client3.ViewModels.Items
{
	/// <summary>
	/// Checks chat text for a mention of the user: "@" followed by the surname, the name and
	/// surname, or the user's department, as a whole word and in any case.
	/// </summary>
	internal static class MessageHelper
	{
		internal static bool IsMention(string text, string surname, string name, string department)
		{
			if (string.IsNullOrEmpty(text)) return false;

			return new[] { surname, $"{name} {surname}", department }
				.Where(mention => !string.IsNullOrWhiteSpace(mention))
				.Any(mention => Regex.IsMatch(text, "@" + Regex.Escape(mention.Trim()) + @"(?!\w)", RegexOptions.IgnoreCase));
		}
	}
}
