using System;
using System.ComponentModel.DataAnnotations;

namespace ClientExtensions.Helpers.Attributes
{
	/// <summary>
	/// Valid when the text contains none of the forbidden characters. Empty text is valid.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class ExcludeCharAttribute : ValidationAttribute
	{
		public string Chars { get; }

		public ExcludeCharAttribute(string chars)
		{
			Chars = chars ?? string.Empty;
		}

		public override bool IsValid(object value)
			=> !(value is string text) || text.IndexOfAny(Chars.ToCharArray()) < 0;
	}
}
